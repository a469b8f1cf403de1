/*
 * Coordinates the camera view model, the per-device controller and the static commands. Building
 * the service, directly or through the lazily created Instance, fills the view model's camera list
 * and binds every CameraCommand to handlers on this instance. SwitchCamera records the chosen
 * device, reloads its resolutions, clears the current resolution and raises CameraSwitched. It
 * then picks a controller by device path and enables it with the view model's CameraInstance,
 * which must already be set. Focus, brightness and playback commands act on CameraInstance, while
 * mode commands act on the controller.
 */
using TalmeRen.CameraLib.ViewMode;
using DirectShowLib;
using Microsoft.Practices.Prism.Commands;
using TalmeRen.CameraLib.Controllers;
using TalmeRen.CameraLib.Enumerates;
using TalmeRen.CameraLib.Helper;
using TalmeRen.CameraLib.Mode;
using TalmeRen.Entity;
using TalmeRen.Utilities;
using System;
using WPFMediaKit.DirectShow.Controls;

namespace TalmeRen.CameraLib
{
    public class CameraService
    {
        /// <summary>
        /// Replaced on every SwitchCamera call and null until the first one, which is why the mode
        /// command handlers test it for null.
        /// </summary>
        public CameraControllerBase currentCameraController;
        /// <summary>
        /// Created in the constructor; the GlobalCameraViewModel constructor enumerates the devices
        /// at once.
        /// </summary>
        public GlobalCameraViewModel CameraViewModel;

        public CameraService()
        {
            CameraViewModel = new GlobalCameraViewModel();
            InitCommand();
        }

        /// <summary>
        /// 暴露外部的摄像头设备切换事件
        /// </summary>
        public event EventHandler<CameraDeviceInfo> CameraSwitched;
        /// <summary>
        /// Raised only by SwitchResolution, which changes no state here, so subscribers must apply
        /// the resolution themselves. Both events pass null as the sender.
        /// </summary>
        public event EventHandler<CameraResolution> ResolutionSwitched;

        /// <summary>
        /// Reflects the device list as last enumerated and does not rescan the devices.
        /// </summary>
        public bool IsCameraExist { get => CameraViewModel.Cameras.Count > 0; }

        /// <summary>
        /// Created on first read. A CameraService built directly with new is a separate object, and
        /// its constructor rebinds the static commands to that object.
        /// </summary>
        public static CameraService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CameraService();
                }

                return instance;
            }
        }

        static CameraService instance;

        /// <summary>
        /// 切换摄像头方法
        /// </summary>
        /// <param name="cameraInfo"> 摄像头</param>
        public void SwitchCamera(CameraDeviceInfo cameraInfo)
        {
            try
            {
                // Set before the event is raised, so CameraSwitched handlers see the new device,
                // its fresh resolution list and a null current resolution.
                CameraViewModel.CurrentCameraInfo = cameraInfo;

                //更新摄像头当前分辨率列表
                CameraViewModel.UpdateResolutionList(cameraInfo);

                //切换
                CameraViewModel.CurrentCameraResolution = null;

                if (CameraSwitched != null)
                {
                    CameraSwitched.Invoke(null, cameraInfo);
                }

                // The controller is chosen after subscribers have run. ControllerEnable throws
                // ArgumentNullException if CameraInstance is null, which leaves the new controller
                // in place but not enabled.
                SwitchCameraController(cameraInfo);

                this.currentCameraController.ControllerEnable(this.CameraViewModel.CameraInstance);
            }
            catch (Exception e)
            {
                // Steps already done, such as the new device, the resolution list and the raised
                // event, stay applied when a later step throws.
                throw e;
            }
        }

        #region 切换摄像头分辨率方法

        /// <summary>
        /// Only notifies subscribers; CurrentCameraResolution is not updated here.
        /// </summary>
        public void SwitchResolution(CameraResolution resolution)
        {
            if (ResolutionSwitched != null)
            {
                ResolutionSwitched.Invoke(null, resolution);
            }
        }
        #endregion

        /// <summary>
        /// 切换相机逻辑
        /// </summary>
        public void SwitchCameraController(CameraDeviceInfo cameraDeviceInfo)
        {
            // Device paths that contain the vid/pid pattern for 1234 and 2134 get the dedicated
            // controller. All other paths, including a null or blank one, get the normal
            // controller.
            if(Helper.CameraTypeHelper.IsSpecificCamera(cameraDeviceInfo.DevicePath, 1234, 2134))
            {
                this.currentCameraController = new SkyCmaera01Controller(cameraDeviceInfo);
            }
            else
            {
                this.currentCameraController = new NormalCameraController(cameraDeviceInfo);
            }
        }

        /// <summary>
        /// 初始化Command
        /// </summary>
        private void InitCommand()
        {
            // Each command wraps a handler bound to this instance. No can-execute delegate is
            // given, so Prism treats every command as always executable.
            CameraCommand.SwitchPhotoMode = new DelegateCommand(SwitchPhotoModeExecuted);

            CameraCommand.SwitchTextMode = new DelegateCommand(SwitchTextModeExecuted);

            CameraCommand.SwitchDynamicMode = new DelegateCommand(SwitchDynamicModeExecuted);

            //手晃锁定
            CameraCommand.LockFocus = new DelegateCommand(LockFocusExecuted);

            //手晃解锁
            CameraCommand.SetToAutoFocus = new DelegateCommand(SetToAutoFocusExecuted);

            //亮度自动
            CameraCommand.BrightnessAuto = new DelegateCommand(BrightnessAutoExecuted);

            //亮度减
            CameraCommand.BrightnessMinus = new DelegateCommand(BrightnessMinusExecuted);

            //亮度加
            CameraCommand.BrightnessPlus = new DelegateCommand(BrightnessPlusExecuted);

            //摄像头开启
            CameraCommand.CameraStart = new DelegateCommand(CameraStartExecuted);

            //摄像头关闭
            CameraCommand.CameraStop = new DelegateCommand(CameraStopExecuted);

            //摄像头暂停
            CameraCommand.CameraPause = new DelegateCommand(CameraPauseExecuted);
        }

        /// <summary>
        /// 画面清晰锁定操作 
        /// </summary>
        private void LockFocusExecuted()
        {
            // The null-conditional call makes the focus, brightness and playback commands do
            // nothing while no camera instance is assigned.
            this.CameraViewModel.CameraInstance?.LockFocus();
        }

        /// <summary>
        /// 画面清晰解锁操作
        /// </summary>
        private void SetToAutoFocusExecuted()
        {
            this.CameraViewModel.CameraInstance?.SetToAutoFocus();
        }

        /// <summary>
        /// 亮度自动调节方法
        /// </summary>
        private void BrightnessAutoExecuted()
        {
            this.CameraViewModel.CameraInstance?.BrightnessAuto();
        }

        /// <summary>
        /// 亮度减少方法
        /// </summary>
        private void BrightnessMinusExecuted()
        {
            this.CameraViewModel.CameraInstance?.BrightnessMinus();
        }

        /// <summary>
        /// 亮度增加方法
        /// </summary>
        private void BrightnessPlusExecuted()
        {
            this.CameraViewModel.CameraInstance?.BrightnessPlus();
        }

        /// <summary>
        /// 摄像头打开
        /// </summary>
        private void CameraStartExecuted()
        {
            this.CameraViewModel.CameraInstance?.Start();
        }

        /// <summary>
        /// 摄像头关闭
        /// </summary>
        private void CameraStopExecuted()
        {
            this.CameraViewModel.CameraInstance?.Stop();
        }

        /// <summary>
        /// 摄像头暂停
        /// </summary>
        private void CameraPauseExecuted()
        {
            this.CameraViewModel.CameraInstance?.Pause();
        }

        #region 视频捕获模式

        /// <summary>
        /// 切换图片采集模式
        /// </summary>
        private void SwitchPhotoModeExecuted()
        {
            // The mode commands do nothing until a SwitchCamera call has set
            // currentCameraController.
            currentCameraController?.SwitchToSpecificUsageMode(CameraMode.Photo);
        }

        /// <summary>
        /// 切换文档采集模式
        /// </summary>
        private void SwitchTextModeExecuted()
        {
            currentCameraController?.SwitchToSpecificUsageMode(CameraMode.Text);
        }

        /// <summary>
        /// 切换动态采集模式
        /// </summary>
        private void SwitchDynamicModeExecuted()
        {
            currentCameraController?.SwitchToSpecificUsageMode(CameraMode.Dynamic);
        }
        #endregion
    }
}
