/*
 * IsSpecificCamera takes its ids as numbers and matches them as four hex digits in either letter
 * case. 1234 is 04D2 and 2134 is 0856, so only paths with vid_04d2 and pid_0856 match. A path
 * spelling the decimal digits, another pid, a non-USB path, or blank or null input does not match.
 */
using TalmeRen.CameraLib.Helper;
using Xunit;

namespace TalmeRen.Tests.CameraLib
{
    public class CameraTypeHelperTests
    {
        [Theory]
        [InlineData(@"\\?\usb#vid_04d2&pid_0856&mi_00#6&1a2b3c&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global", true)]
        [InlineData(@"\\?\USB#VID_04D2&PID_0856#5&2F&0&1#{65E8773D-8F56-11D0-A3B9-00A0C9223196}", true)]
        [InlineData(@"\\?\usb#vid_04d2&pid_0857#5&2f&0&1", false)]
        [InlineData(@"\\?\usb#vid_1234&pid_2134#5&2f&0&1", false)]
        [InlineData(@"\\?\root#image#0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}", false)]
        [InlineData("", false)]
        [InlineData("   ", false)]
        [InlineData(null, false)]
        public void MatchesTheVendorAndProductIdsAsFourHexDigits(string devicePath, bool expected)
        {
            Assert.Equal(expected, CameraTypeHelper.IsSpecificCamera(devicePath, 1234, 2134));
        }
    }
}
