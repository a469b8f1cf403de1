/*
 * Controller that CameraService uses for every device whose path does not match the dedicated
 * vid/pid pair. It stores the device info and keeps the base class behaviour unchanged.
 */
using DirectShowLib;
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using System.Windows;
using WPFMediaKit.DirectShow;
using WPFMediaKit.DirectShow.Controls;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace TalmeRen.CameraLib.Controllers
{
    public class NormalCameraController : CameraControllerBase
    {
        CameraDeviceInfo cameraInfo;

        #region IBrilaToController
        #region Ctor
        public NormalCameraController(CameraDeviceInfo deviceInfo)
        {
            this.cameraInfo = deviceInfo;
        }

        /// <summary>
        /// Only defers to the base preset.
        /// </summary>
        protected override void SwitchDynamicMode()
        {
            base.SwitchDynamicMode();
        }
        #endregion
        #endregion
    }
}
