/*
 * Hosts a live camera feed as a designer element and serves as the camera controller for the
 * shared camera service. On construction it registers itself as the service's camera instance and
 * listens for device and resolution switches. A device switch detaches the frame handlers, swaps
 * the capture device and reattaches them, while a resolution switch sizes the element to fit the
 * page. Frame events then report status; the first frame after a switch reads the device's
 * brightness range, and later frames re-fit the element to the stored resolution. Brightness,
 * focus and playback calls are passed through to the video capture element.
 */
using BribeRex.Common;
using TalmeRen.CameraLib;
using TalmeRen.CameraLib.Enumerates;
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// CameraItem.xaml 的交互逻辑
    /// </summary>
    public partial class CameraItem : DesignerItem, ICameraController
    {
        

        public CameraItem(SWCamera swCamera)
        {
            InitializeComponent();

            this.SwElement = swCamera;
            SetBinding();
            // CameraElement is assigned before registering with the service, so the control
            // methods have an element to act on.
            this.CameraElement = this.videoCapture;
            CameraService.Instance.CameraViewModel.CameraInstance = this;
            CameraService.Instance.CameraSwitched += Instance_CameraSwitched;
            CameraService.Instance.ResolutionSwitched += Instance_ResolutionSwitched;
        }
        /// <summary>
        /// Holds the last resolution chosen through the service. It stays zero-sized until a switch
        /// happens, which stops the frame handler from resizing the element.
        /// </summary>
        private Size currentResolution;
        /// <summary>
        /// True from construction and after each device switch until the next frame arrives; that
        /// frame reads the brightness range instead of resizing.
        /// </summary>
        private bool startchangecamera = true;
        private bool sizewillchange = false;

        /// <summary>
        /// 重载GetDefaultSize
        /// </summary>
        /// <returns></returns>
        public override Size GetDefaultSize()
        {
            // The default size is half the designer page in each dimension, for example 640 by 360
            // on a 1280 by 720 page.
            return new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth / 2, ServiceRegistry.DesignerPage.SwPage.DblHeight / 2);
        }

        public override void SetBinding()
        {
            base.SetBinding();
        }
        public void HideCamera()
        {
            Visibility = Visibility.Hidden;
        }
        public void ShowCamera()
        {
            if (Visibility != Visibility.Visible)
            {
                Visibility = Visibility.Visible;
            }
        }
        public void SizeWillChange()
        {
            this.sizewillchange = true;
        }

        private void Instance_CameraSwitched(object sender, CameraDeviceInfo e)
        {
            // Handlers are removed before the device changes and added back after it. Removing
            // them first also keeps them from being attached twice.
            CameraElement.PlayerRenderFrameFailed -= CameraElement_PlayerRenderFrameFailed;
            this.CameraElement.NewVideoFrameCame -= CameraElement_NewVideoFrameCame;
            Status = CameraStatus.Start;
            // Listeners are notified asynchronously through delegate BeginInvoke, with a null
            // sender.
            StatusChanged?.BeginInvoke(null, this.Status, null, null);
            this.CurrentCanvas.currentPage.DeleteAllItem(this);
            CameraElement.VideoCaptureDevice = e.CaptureDevice;
            // Setting the flag again makes the next frame reload the brightness range for the new
            // device.
            this.startchangecamera = true;
            CameraElement.PlayerRenderFrameFailed += CameraElement_PlayerRenderFrameFailed;
            this.CameraElement.NewVideoFrameCame += CameraElement_NewVideoFrameCame;
        }
        private void Instance_ResolutionSwitched(object sender, CameraResolution e)
        {
            // Page scale is reset to 1 before the element is sized against the selected page's
            // content.
            ServiceRegistry.DesignerPage.PageScale = 1;
            this.CameraElement.SetVideoResolution((int)e.Width, (int)e.Height);
            // The resolution is stored so that later frames re-apply the same fit through
            // CheckSize.
            this.currentResolution = new Size((int)e.Width, (int)e.Height); ;
            this.CheckSize(this.currentResolution.Width, this.currentResolution.Height);
            
        }
        private void CameraElement_NewVideoFrameCame(object sender, EventArgs e)
        {
            // Invoke blocks the frame callback until the UI thread has run the parameter or size
            // work, because the element and the page are UI objects.
            this.Dispatcher.Invoke(() =>
            {
                if (this.startchangecamera)
                {
                    this.GetParameter();
                    this.startchangecamera = false;
                }else if (this.currentResolution.Width > 0 && this.currentResolution.Height > 0)
                {
                    this.CheckSize(this.currentResolution.Width, this.currentResolution.Height);
                }
            });
            // Status becomes Playing on every frame, after the UI work has finished.
            Status = CameraStatus.Playing;
            StatusChanged?.BeginInvoke(null, this.Status, null, null);
        }
        
        private void CameraElement_PlayerRenderFrameFailed(object sender, EventArgs e)
        {
            Status = CameraStatus.Failed;
            StatusChanged?.BeginInvoke(null, this.Status, null, null);
        }
        public void ResetCamera()
        {
            // Nothing happens when no device is set.
            if (this.CameraElement.VideoCaptureDevice != null)
            {
                var device = this.CameraElement.VideoCaptureDevice;
                this.CameraElement.Stop();
                // Clearing the device before restoring the same one makes the assignment a real
                // change rather than a same-value set. Playback then restarts.
                this.CameraElement.VideoCaptureDevice = null;
                this.CameraElement.VideoCaptureDevice = device;
                this.CameraElement.Play();
            }
        }
        /// <summary>
        /// Fits a width-by-height frame inside the selected page while keeping its aspect ratio,
        /// then centres it; it only ever shrinks the frame. For example, a 1920 by 1080 frame on a
        /// 1000 by 600 page becomes 1000 by 562.5, passes the height check, and gets X 0 and Y (600
        /// - 562.5 - 60) / 2 = -11.25.
        /// </summary>
        private void CheckSize(double width, double height)
        {
            var w = width;
            var h = height;
            // Rotation is truncated to an integer and folded into 0 to 359 by magnitude, so -90
            // and 450 both give 90. At 90 or 270, the element's width runs along the page's
            // height.
            var angle = Math.Abs((int)this.SwElement.DblRotate % 360);
            bool SwitchWH = (angle == 90 || angle == 270) ? true : false;
            double trueW, trueH, pageWidth, pageHeight, X, Y;
            trueW = w;
            trueH = h;
            pageWidth = ServiceRegistry.WinBase.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.Width;
            pageHeight = ServiceRegistry.WinBase.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.Height;
            X = 0; Y = 0;

            //等比算法
            if (!SwitchWH)
            {
                if (pageWidth <= trueW)
                {
                    trueH = trueH * pageWidth / trueW;
                    trueW = pageWidth;
                }
                if (pageHeight <= trueH)
                {
                    trueW = trueW * pageHeight / trueH;
                    trueH = pageHeight;
                }
            }
            else
            {
                // After a quarter turn the visible width is trueH, so it is compared with the page
                // width, and the visible height trueW is compared with the page height.
                if (pageWidth <= trueH)
                {
                    trueW = trueW * pageWidth / trueH;
                    trueH = pageWidth;
                }

                if (pageHeight <= trueW)
                {
                    trueH = trueH * pageHeight / trueW;
                    trueW = pageHeight;
                }
            }

            // The model keeps the unrotated width and height; only the fit used the swapped sides.
            this.SwElement.DblWidth = trueW;
            this.SwElement.DblHeight = trueH;

            // Centring uses the fitted size. A frame that fills the page height gets Y 0 and skips
            // the upward shift below.
            X = (pageWidth - trueW) / 2;
            Y = (pageHeight - trueH) / 2;

            //摄像头控件需要上移60才能使控件位于画布的正中央
            if (Y > 0)
            {
                Y = (pageHeight - trueH - 60) / 2;
            }
            this.SwElement.DblX = X;
            this.SwElement.DblY = Y;
        }
        #region ICameraController

        public event BrightnessEventHandler BrightnessUpdate;
        public event EventHandler<CameraStatus> StatusChanged;
        public delegate void BrightnessEventHandler(double max, double min, double current, double tick);
        public double MaxBrightness { get; private set; }

        public double MinBrightness { get; private set; }

        public int DefaultStepBrightness { get; set; }

        public double CurrentBrightness { get; private set; }

        public bool CurrentAutoFocus { get; set; }

        #endregion

        private int _originalBirghtness;

        public WPFMediaKit.DirectShow.Controls.VideoCaptureElement CameraElement { get; set; }

        public CameraStatus Status { get; set; }

        private void GetParameter()
        {
            // The brightness range arrives in a callback, and nothing changes if the device
            // returns no range.
            CameraElement.GetVideoProcAmpRangeParameterAsync(DirectShowLib.VideoProcAmpProperty.Brightness, x =>
            {
                if (x != null)
                {
                    // The step is about a twentieth of the span, computed in integers. A range of
                    // -64 to 64 gives 63 + 63 = 126 and a step of 6, while any span of 20 or less
                    // gives a step of 1.
                    var range = Math.Abs(x.MinValue + 1) + Math.Abs(x.MaxValue - 1);
                    this.DefaultStepBrightness = range <= 20 ? 1 : range / 20;
                    this.MinBrightness = x.MinValue;
                    this.MaxBrightness = x.MaxValue;
                    this.CurrentBrightness = x.DefaultValue;
                    // The default value is kept as the brightness that BrightnessAuto restores.
                    this._originalBirghtness = x.DefaultValue;
                    // The update is posted to the UI thread's dispatcher rather than raised
                    // directly from the callback.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BrightnessUpdate?.Invoke(this.MaxBrightness, this.MinBrightness, this.CurrentBrightness, this.DefaultStepBrightness);
                    }));
                }
            });
        }
        public void BrightnessAuto()
        {
            this.CurrentBrightness = this._originalBirghtness;
            //这是一个假的自动亮度用于重置亮度 原始亮度值为开机参数
            CameraElement.SetAutoVideoProcAmpParameter(DirectShowLib.VideoProcAmpProperty.Brightness);
            BrightnessUpdate?.Invoke(this.MaxBrightness, this.MinBrightness, this.CurrentBrightness, this.DefaultStepBrightness);
        }

        public void BrightnessMinus()
        {
            // This is a relative adjustment of one step down. CurrentBrightness is changed locally
            // by the same amount rather than read back from the device.
            this.CameraElement.SetVideoProcAmpParameter(DirectShowLib.VideoProcAmpProperty.Brightness, 0 - this.DefaultStepBrightness, InputValueType.Relative, null);
            this.CurrentBrightness -= this.DefaultStepBrightness;
            BrightnessUpdate?.Invoke(this.MaxBrightness, this.MinBrightness, this.CurrentBrightness, this.DefaultStepBrightness);
        }

        public void BrightnessPlus()
        {
            this.CameraElement.SetVideoProcAmpParameter(DirectShowLib.VideoProcAmpProperty.Brightness, this.DefaultStepBrightness, InputValueType.Relative, null);
            this.CurrentBrightness += this.DefaultStepBrightness;
            BrightnessUpdate?.Invoke(this.MaxBrightness, this.MinBrightness, this.CurrentBrightness, this.DefaultStepBrightness);
        }

        public void BrightnessTarget(int TargetValue)
        {
            // This is an absolute set, and the requested value becomes CurrentBrightness exactly
            // as given.
            this.CameraElement.SetVideoProcAmpParameter(DirectShowLib.VideoProcAmpProperty.Brightness, TargetValue, InputValueType.Absolute, null);
            this.CurrentBrightness = TargetValue;
            BrightnessUpdate?.Invoke(this.MaxBrightness, this.MinBrightness, this.CurrentBrightness, this.DefaultStepBrightness);
        }

        public void LockFocus()
        {
            CurrentAutoFocus = false;
            // Fixes focus at its current value and records auto focus as off.
            CameraElement.LockCurrentCameraControlParameterValue(DirectShowLib.CameraControlProperty.Focus);
        }

        public void SetToAutoFocus()
        {
            CurrentAutoFocus = true;
            this.CameraElement.SetAutoCameraControlParameter(DirectShowLib.CameraControlProperty.Focus);
        }
        public void Zoom(int targetValue)
        {
        }
        public void Start()
        {
            this.CameraElement.Play();
        }
        public void Stop()
        {
            this.CameraElement.Stop();
        }
        public void Pause()
        {
            this.CameraElement.Pause();
        }
    }
}
