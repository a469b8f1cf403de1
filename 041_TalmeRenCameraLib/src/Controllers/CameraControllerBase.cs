/*
 * Base for per-device controllers. It applies image presets through the VideoCaptureElement of the
 * ICameraController passed to ControllerEnable, and saves a snapshot of the on-screen view as a
 * JPEG. ControllerEnable must run before any mode switch or capture, because every such call reads
 * CurrentCameraController; ControllerDisable clears it again. Photo and Dynamic modes set groups
 * of properties to automatic, while Text mode reads current values asynchronously and makes its
 * adjustments inside the callbacks.
 */
using TalmeRen.CameraLib.ViewMode;
using DirectShowLib;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using TalmeRen.Entity;
using TalmeRen.Utilities;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WPFMediaKit.DirectShow;
using WPFMediaKit.DirectShow.Controls;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace TalmeRen.CameraLib.Controllers
{
    /// <summary>
    /// 摄像头控制器基础信息类
    /// </summary>
    public abstract class CameraControllerBase 
    {
        /// <summary>
        /// ControllerEnable sets this field and ControllerDisable clears it.
        /// </summary>
        protected ICameraController CurrentCameraController;
        public bool IsCapturing { get;  set; }
        public virtual void ControllerEnable(ICameraController cameraController)
        {
            if(cameraController==null)
            {
                throw new ArgumentNullException("cameraController");
            }

            this.CurrentCameraController = cameraController;
        }

        public virtual void ControllerDisable()
        {
            this.CurrentCameraController = null;
        }

        #region 切换相机工作模式
        public void SwitchToSpecificUsageMode(CameraMode mode)
        {
            // The checks are separate, so exactly one branch runs for a defined mode and an
            // undefined value runs none.
            if (mode == CameraMode.Dynamic)
                SwitchDynamicMode();

            if (mode == CameraMode.Text)
                SwitchTextMode();

            if (mode == CameraMode.Photo)
                SwitchPhotoMode();
        }
        /// <summary>
        ///  COMMON:图片模式 完全自动
        /// </summary>
        protected virtual void SwitchPhotoMode()
        {
            // Photo mode also puts saturation on automatic, which Dynamic mode leaves as it is.
            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Brightness);

            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Contrast);

            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Sharpness);

            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Saturation);
        }

        /// <summary>
        /// COMMON :文档模式 YUV调节±
        /// </summary>
        protected virtual void SwitchTextMode()
        {
            // The current saturation arrives in the callback. It first resets saturation to
            // automatic and then sends half the read value as a relative change; for example, a
            // reading of 64 sends 32.
            this.CurrentCameraController.CameraElement.GetVideoProcAmpParameterAsync(VideoProcAmpProperty.Saturation, (x) => {

                //增强饱和度0.5
                this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Saturation);

                this.CurrentCameraController.CameraElement.SetVideoProcAmpParameter(VideoProcAmpProperty.Saturation, x / 2, InputValueType.Relative, null);
            });

            this.CurrentCameraController.CameraElement.GetVideoProcAmpRangeParameterAsync(VideoProcAmpProperty.Contrast, (x) => {

                // A null range skips the contrast change entirely.
                if (x != null)
                {
                    // 增强对比度+0.2
                    this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Contrast);

                    // Sends one fifth of the property's range as an absolute value; for example, a
                    // range of 0 to 100 sends 20. Nothing here orders the saturation and contrast
                    // callbacks relative to each other.
                    this.CurrentCameraController.CameraElement.SetVideoProcAmpParameter(VideoProcAmpProperty.Contrast, (x.MaxValue- x.MinValue)/5, InputValueType.Absolute, null);
                }
            });
        }
        /// <summary>
        /// COMMON :动态模式 完全自动
        /// </summary>
        protected virtual void SwitchDynamicMode()
        {
            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Brightness);

            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Contrast);

            this.CurrentCameraController.CameraElement.SetAutoVideoProcAmpParameter(VideoProcAmpProperty.Sharpness);
        }

        #endregion

        #region 截屏
        public string  CaptureImage()
        {    
            // CurrentCameraController is read before the try block, so calling this before
            // ControllerEnable throws instead of returning null.
            return GetVideoBitmapImage(this.CurrentCameraController.CameraElement);
        }

        private string GetVideoBitmapImage(VideoCaptureElement element)
        {
            // Callers can get three results: the saved file path on success, null when the element
            // has no video or lacks three FrameworkElement ancestors, and an empty string when
            // rendering or saving throws.
            string fileFullPath = "";
            try
            {
                if (element.HasVideo && element.Parent is FrameworkElement && 
                    (element.Parent as FrameworkElement).Parent is FrameworkElement && 
                    ((element.Parent as FrameworkElement).Parent as FrameworkElement).Parent is FrameworkElement)

                {
                    BitmapEncoder encoder = new JpegBitmapEncoder();

                    // Renders the element's grandparent but sizes the bitmap from the
                    // great-grandparent's ActualWidth and ActualHeight, truncated to whole pixels
                    // at 96 DPI.
                    FrameworkElement render = (element.Parent as FrameworkElement).Parent as FrameworkElement;

                    RenderTargetBitmap bitmap = new RenderTargetBitmap((int)((render.Parent as FrameworkElement).ActualWidth),
                        (int)((render.Parent as FrameworkElement).ActualHeight), 96, 96, PixelFormats.Default);

                    bitmap.Render(render);

                    encoder.Frames.Add(BitmapFrame.Create(bitmap));

                    // A new GUID name for each capture gives every snapshot its own file in the
                    // temp folder.
                    string pathCapture = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid().ToString() + ".jpg");

                    FileStream fileStream = new FileStream(pathCapture, FileMode.Create);

                    encoder.Save(fileStream);

                    fileStream.Close();

                    fileFullPath = pathCapture;
                }
                else
                   fileFullPath = null;
            }
            catch (Exception ec)
            {
            }

            return fileFullPath;
        }
        #endregion
    }
}
