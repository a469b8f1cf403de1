/*
 * Contract for the running camera instance that CameraService's commands and the controllers
 * drive: playback, focus, brightness and zoom, plus the capture element.
 */
using TalmeRen.CameraLib.Enumerates;
using WPFMediaKit.DirectShow.MediaPlayers;
using WPFMediaKit.DirectShow.Controls;

namespace TalmeRen.CameraLib.Interface
{
    /// <summary>
    /// 摄像头控制器
    /// </summary>
    public interface ICameraController
    {
        /// <summary>
        /// Controllers read this element to change video properties and to take snapshots.
        /// </summary>
        VideoCaptureElement CameraElement { get; set; }

        #region 运行实例

        CameraStatus Status { get; set; }

        void Start();

        void Pause();

        void Stop();
        #endregion

        #region 聚焦处理
        void LockFocus();

        void SetToAutoFocus();
        #endregion

        #region 亮度调整
        void BrightnessPlus();

        void BrightnessMinus();

        void BrightnessAuto();

        void BrightnessTarget(int TargetValue);
        #endregion

        #region 双击放大

        void Zoom(int targetValue);
        #endregion
    }
}
