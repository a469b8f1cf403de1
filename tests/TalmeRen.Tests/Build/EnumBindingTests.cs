/*
 * Tests the enum binding helpers. EnumDescriptionTypeConverter turns a value into its description,
 * or into its name when there is none. EnumBindingSourceExtension returns the values of an enum
 * type and refuses any other type.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.Enumerates.EnumBinding;
using Xunit;

namespace TalmeRen.Tests.Build
{
    public class EnumBindingTests
    {
        [Fact]
        public void ConverterGivesDescriptionElseName()
        {
            var converter = new EnumDescriptionTypeConverter(typeof(ToolsType));
            Assert.Equal("放大镜", converter.ConvertTo(ToolsType.Magnifier, typeof(string)));
            // A number with no named member converts to an empty string rather than to its digits.
            Assert.Equal(string.Empty, converter.ConvertTo(null, null, (ToolsType)9999, typeof(string)));
            var plain = new EnumDescriptionTypeConverter(typeof(DayOfWeek));
            Assert.Equal("Monday", plain.ConvertTo(DayOfWeek.Monday, typeof(string)));
        }

        [Fact]
        public void BindingSourceListsValuesAndRefusesNonEnums()
        {
            var values = (Array)new EnumBindingSourceExtension(typeof(DayOfWeek)).ProvideValue(null);
            Assert.Equal(7, values.Length);
            var nullable = (Array)new EnumBindingSourceExtension(typeof(DayOfWeek?)).ProvideValue(null);
            // The nullable form of the enum yields one element more than the seven days of the
            // plain enum.
            Assert.Equal(8, nullable.Length);
            Assert.Throws<ArgumentException>(() => new EnumBindingSourceExtension(typeof(string)));
            // With no type given, the extension throws when it is asked for values rather than
            // when it is built.
            Assert.Throws<InvalidOperationException>(() => new EnumBindingSourceExtension().ProvideValue(null));
        }
    }
}
