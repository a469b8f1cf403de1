/*
 * Controller that CameraService picks when the device path matches its fixed vid/pid pair. It
 * stores the device info and inherits all base behaviour.
 */
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using WPFMediaKit.DirectShow;

namespace TalmeRen.CameraLib.Controllers
{
    public class SkyCmaera01Controller: CameraControllerBase
    {
        CameraDeviceInfo cameraInfo;

        #region IBrilaToController
        #region Ctor
        public SkyCmaera01Controller(CameraDeviceInfo deviceInfo)
        {
            this.cameraInfo = deviceInfo;
        }
        #endregion
        #endregion

    }
}
