/*
 * The test passes only if all three mode commands return without throwing after a CameraService
 * exists and before any camera switch.
 */
using TalmeRen.CameraLib;
using Xunit;

namespace TalmeRen.Tests.CameraLib
{
    public class CameraServiceTests
    {
        [Fact]
        public void ModeCommandsBeforeAnyCameraSwitchDoNothing()
        {
            new CameraService();

            CameraCommand.SwitchPhotoMode.Execute();
            CameraCommand.SwitchTextMode.Execute();
            CameraCommand.SwitchDynamicMode.Execute();
        }
    }
}
