using System;
using TalmeRen.Enumerates;
using TalmeRen.Enumerates.EnumBinding;
using Xunit;

namespace TalmeRen.Tests.Enums
{
    public class ToolsTypeNameTests
    {
        [Fact]
        public void EveryToolNameShowsItsDescription()
        {
            // The designer opens tools under other names (Clock, XRayed, ...); the custom toolbar
            // shows them through the converter, which must give the Chinese text for each name.
            var converter = new EnumDescriptionTypeConverter(typeof(ToolsType));
            string[] names = Enum.GetNames(typeof(ToolsType));
            foreach (string name in names)
            {
                string text = (string)converter.ConvertTo(Enum.Parse(typeof(ToolsType), name), typeof(string));
                Assert.False(string.IsNullOrEmpty(text), name);
                Assert.DoesNotContain(text, names);
            }
            Assert.Equal("计时器", converter.ConvertTo(ToolsType.Clock, typeof(string)));
        }
    }
}
