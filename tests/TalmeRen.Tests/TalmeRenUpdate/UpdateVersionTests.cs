/*
 * Checks that UpdateController.CompareVersion orders versions part by part as numbers, so 1.10 is
 * above 1.9, pads a missing part so 1.2 equals 1.2.0, and throws FormatException on a non-numeric
 * part.
 */
using System;
using Update.Controller;
using Xunit;

namespace TalmeRen.Tests.TalmeRenUpdate
{
    public class UpdateVersionTests
    {
        [Fact]
        public void CompareVersionComparesNumericPartsAndPadsMissingOnes()
        {
            Assert.True(UpdateController.CompareVersion("1.10", "1.9") > 0);
            Assert.True(UpdateController.CompareVersion("1.9", "1.10") < 0);
            Assert.Equal(0, UpdateController.CompareVersion("1.2", "1.2.0"));
            Assert.Throws<FormatException>(() => UpdateController.CompareVersion("1.2a", "1.2"));
        }
    }
}
