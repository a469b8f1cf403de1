/*
 * Code-behind for a small recording toolbar window that sits on top of a ScreenRecorderViewModel,
 * moving itself around the recording region and the screen and reacting to the model's start, stop
 * and audio-peak events. The constructor first shows a modal LoadingPage and keeps its position,
 * then wires the model's events. Loaded places the window on the same screen and hooks the window
 * procedure, so device-change messages trigger RefreshDevice. The uploadenable flag is shared
 * between RefreshDevice and the stop handler: it decides whether a finished recording opens the
 * player or only rechecks devices. A dispatcher timer fades the recording panel while the pointer
 * is away from it.
 */
using ScreenRecorder.Utility;
using ScreenRecorder.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using TalmeRen.Utilities;
using ScreenRecorder.Models;
using ScreenRecorder.Bizlogic.Services;
using System.Windows.Media.Animation;

namespace ScreenRecorder.Views
{
    /// <summary>
    /// ScreenRecorderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenRecorderWindow : Window
    {
        /// <summary>
        /// Idle time before the recording panel fades; used as the OpacityTimer interval.
        /// </summary>
        private static readonly TimeSpan TimerDelay = TimeSpan.FromMilliseconds(3000f);
        private ScreenRecorderViewModel recorderViewModel;

        /// <summary>
        /// Screen coordinates of the LoadingPage when it closed, used in the Loaded handler to
        /// choose the screen on which to place this window.
        /// </summary>
        private int StartX { get; set; }
        private int StartY { get; set; }

        private DateTime startTimeDate;
        private DateTime endTimeDate;
        private DispatcherTimer OpacityTimer;
        /// <summary>
        /// True when a stopped recording should go to Upload; RefreshDevice sets it false when the
        /// active device disappears mid-recording, and each RecordStarted sets it back to true.
        /// </summary>
        private bool uploadenable = true;

        public ScreenRecorderWindow()
        {
            // ShowDialog blocks until the loading page closes, so its final Left and Top are read
            // after it is gone and before this window's own components exist.
            LoadingPage loadingPage = new LoadingPage();
            loadingPage.ShowDialog();
            StartX = (int)loadingPage.Left;
            StartY = (int)loadingPage.Top;
            InitializeComponent();
            recorderViewModel = new ScreenRecorderViewModel();
            recorderViewModel.RecordStarted += RecorderViewModel_RecordStarted;
            recorderViewModel.RecordStopped += RecorderViewModel_RecordStopped;
            recorderViewModel.AudioLastPeak += RecorderViewModel_AudioLastPeak;
            // Lets the view model move this window when the recording region changes; ReLocation
            // ignores the call unless region mode is checked.
            recorderViewModel.ReLocationOwner = ReLocation;
            this.DataContext = recorderViewModel;
            this.Loaded += ScreenRecorderWindow_Loaded;
        }

        /// <summary>
        /// 区域录制时根据录制区域调整窗口位置
        /// </summary>
        /// <param name="paramX"></param>
        /// <param name="paramY"></param>
        /// <param name="paramWidth"></param>
        /// <param name="paramHeight"></param>
        private void ReLocation(double paramX, double paramY, double paramWidth,double paramHeight)
        {
            // Places the toolbar just outside the region if room allows, otherwise inside it.
            // Vertical example: Y=100, height=400, toolbar 60 high on a 1080 screen gives
            // 100+400+60=560<1080, so Top=500, directly below the region.
            if (Rect.IsChecked == true)
            {
                if (paramY + paramHeight + this.ActualHeight < SystemParameters.PrimaryScreenHeight)
                {
                    this.Top = paramY + paramHeight;
                }
                else if (paramY > this.ActualHeight)
                {
                    this.Top = paramY - this.ActualHeight;
                }
                else if (paramY + paramHeight < SystemParameters.PrimaryScreenHeight)
                {
                    this.Top = paramY + paramHeight- this.ActualHeight - 5;
                }
                else if (paramY > 0)
                {
                    this.Top = paramY + 5;
                }
                else
                {
                    this.Top = SystemParameters.PrimaryScreenHeight - this.ActualHeight;
                }

                // Right-aligns with the region when the region ends on screen: X=200, width=800,
                // toolbar 630 wide on 1920 gives Left=1000-630=370; a negative result is clamped
                // to 0.
                if (paramX + paramWidth < SystemParameters.PrimaryScreenWidth)
                {
                    this.Left = paramX + paramWidth - this.ActualWidth;
                    this.Left = this.Left>0? this.Left:0;
                }
                else
                {
                    // The region reaches the right screen edge, so the toolbar starts at the
                    // region's left edge, or is pinned to the screen's right edge if it would
                    // overflow.
                    this.Left = paramX + this.ActualWidth < SystemParameters.PrimaryScreenWidth ? paramX : SystemParameters.PrimaryScreenWidth - this.ActualWidth;
                }
            }
        }

        //窗口加载完毕
        private void ScreenRecorderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Integer division picks which screen-sized column the loading page was in. Example:
            // StartX=2100 on a 1920 screen gives 2100/1920=1, so Left=1920+(1920-630)/2=2565.
            // StartY=300 on 1080 gives row 0, so Top=0+540+50=590.
            Left = StartX / (int)SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenWidth + (SystemParameters.PrimaryScreenWidth - 630) / 2;
            Top = StartY / (int)SystemParameters.PrimaryScreenHeight * SystemParameters.PrimaryScreenHeight + SystemParameters.PrimaryScreenHeight / 2 + 50;
            RefreshDevice();
            // The hook needs the window's HwndSource, which exists only after the window is
            // loaded.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        private void Grid_LeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Called on load, on device-change messages and after a forced stop. While recording, a
        /// lost device shows a tip and stops the recording; otherwise the device list is reloaded
        /// and the UI shows the single selected device or a warning. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void RefreshDevice()
        {
            try
            {
                if (recorderViewModel.RecordStatus == RecordStatus.Start && !recorderViewModel.CheckRecordingDeviceExist())//录制中
                {
                    tbSelectAudioName.Text = "未选择设备";
                    CheckSourceTipsWindow checkSourceTipsWindow = new CheckSourceTipsWindow();
                    checkSourceTipsWindow.Owner = this;
                    checkSourceTipsWindow.SetTips("录音设备断开连接，请检查录音设备连接后继续录制");
                    checkSourceTipsWindow.Show();
                    checkSourceTipsWindow.AutoCloseInMS(3000);

                    // Cleared before stopping so that the stop handler skips Upload for this
                    // recording and calls RefreshDevice instead.
                    uploadenable = false;
                    recorderViewModel.StopCommand.Execute();
                }
                else
                {
                    recorderViewModel.UpdateDeviceList();
                    var dList = recorderViewModel.SelectedAudioDevice;
                    // Exactly one selected device counts as a valid choice; zero or several both
                    // lead to the no-device tip.
                    if (dList.Count == 1)//默认录制声音所选设备
                    {
                        NoAudioRedTips.Visibility = Visibility.Hidden;
                        UpdateAudioUI(dList[0].DeviceName);
                    }
                    else
                    {
                        tbSelectAudioName.Text = "未选择设备";
                        CheckSourceTipsWindow checkSourceTipsWindow = new CheckSourceTipsWindow();
                        checkSourceTipsWindow.Owner = this;
                        checkSourceTipsWindow.SetTips("未连接录音设备！");
                        checkSourceTipsWindow.Show();
                        checkSourceTipsWindow.AutoCloseInMS(3000);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        /// <summary>
        /// 录制中更新录音设备音量值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecorderViewModel_AudioLastPeak(object sender, float e)
        {
            // Peak value from the model drives the volume meter directly.
            this.deviceVolumeChange.Value = e;
        }

        //录制工具已开始录制
        private void RecorderViewModel_RecordStarted(object sender, EventArgs e)
        {
            try
            {
                // In corner display mode the toolbar jumps to the bottom-right; the +40 puts part
                // of it below the screen's bottom edge, which the stop handler undoes.
                if (App.DisplayCorner)
                {
                    this.Left = SystemParameters.PrimaryScreenWidth - this.ActualWidth - 50;
                    this.Top = SystemParameters.PrimaryScreenHeight - this.ActualHeight + 40;
                }
               
                // Hover handlers exist only while recording, so the fade logic is inactive outside
                // a recording.
                this.plRecording.MouseEnter += Border_MouseEnter;
                this.plRecording.MouseLeave += Border_MouseLeave;

                // Start time, later formatted by Upload into the label given to MediaPlayerWindow.
                startTimeDate = DateTime.Now;//录制开始时间

                StartOpacityTimer();

                uploadenable = true;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        //录制工具已停止
        private void RecorderViewModel_RecordStopped(object sender, string filename)
        {
            try
            {
                // Stops fading and restores full opacity before the hover handlers are removed.
                StopOpacityTimer();
                if (App.DisplayCorner)
                {
                    // Pulls the toolbar back fully on screen after the partly off-screen corner
                    // position used during recording.
                    double max = SystemParameters.PrimaryScreenHeight - this.ActualHeight;

                    if (this.Top > max)
                    {
                        this.Top = max;
                    }
                }

                this.plRecording.MouseEnter -= Border_MouseEnter;
                this.plRecording.MouseLeave -= Border_MouseLeave;

                if (uploadenable)
                {
                    Upload(filename);
                }else
                {
                    RefreshDevice();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        /// <summary>
        /// Builds a label in the form "yyyyMMdd HH:mm:ss-HH:mm:ss" from the start date and both
        /// times, then opens the player modally, so this handler returns only after that window
        /// closes.
        /// </summary>
        private void Upload(string filename)
        {
            endTimeDate = DateTime.Now;//录制结束时间

            string time = startTimeDate.ToString("yyyyMMdd");
            string ts = startTimeDate.ToString("HH:mm:ss");
            string te = endTimeDate.ToString("HH:mm:ss");

            time = time + " " + ts + "-" + te;

            MediaPlayerWindow media = new MediaPlayerWindow(filename, time);
            media.ShowDialog();
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Release();
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            finally
            {
                // In finally so the process ends even if releasing the model or FFmpeg throws.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 根据设备名称修改录音控件状态
        /// </summary>
        /// <param name="audioname"></param>
        private void UpdateAudioUI(string audioname)
        {
            NoAudioRedTips.Visibility = Visibility.Hidden;
            tbSelectAudioName.Text = audioname;

            // The system-sound source has no per-device peak meter, so the meter is hidden; any
            // other device starts peak updates in the model and shows it.
            if (audioname == "系统声音")
            {
                this.deviceVolumeChange.Visibility = Visibility.Collapsed;
            }
            else
            {
                recorderViewModel.UpdateAudioDevicePeak();
                this.deviceVolumeChange.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 点击录音列表选中录音控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbAudioSelect_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The device name is carried in the radio button's Tag; buttons without a Tag are
            // ignored.
            if (rb != null && rb.Tag != null)
            {
                string name = rb.Tag.ToString();
                UpdateAudioUI(name);
            }
        }

        /// <summary>
        /// 系统声音音量滑块初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemAudioSlider_Loaded(object sender, RoutedEventArgs e)
        {
            Slider slider = sender as Slider;
            try
            {
                //更新系统声音控件状态
                slider.Value = SystemVolume.GetMasterVolume();
                // Subscribed only after the initial value is set, so loading the current master
                // volume does not write it back.
                slider.ValueChanged += SystemAudioSlider_ValueChanged;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        /// <summary>
        /// 系统声音值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemAudioSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                var sliderValue = e.NewValue;
                // The new value is captured before queuing, and the volume is set later through
                // the dispatcher queue instead of inside the change event.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SystemVolume.SetMasterVolume((float)sliderValue);
                }));
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        /// <summary>
        /// 暂停/继续按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PauseResumeButton_Click(object sender, RoutedEventArgs e)
        {
            // Swaps which of the two buttons is visible.
            if (this.btnPause.Visibility == Visibility.Visible)
            {
                this.btnPause.Visibility = Visibility.Hidden;
                this.btnResume.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnPause.Visibility = Visibility.Visible;
                this.btnResume.Visibility = Visibility.Hidden;
            }
        }

        //录制中-录制工具无遮挡
        private void StartOpacityTimer()
        {
            // Creates the timer lazily; StopOpacityTimer discards it, so each start after a stop
            // builds a new one with a fresh Tick subscription.
            if (OpacityTimer == null)
            {
                OpacityTimer = new DispatcherTimer();
                OpacityTimer.Interval = TimerDelay;
                OpacityTimer.Tick += OpacityTimer_Tick;
            }
            OpacityTimer.Start();
        }

        private void StopOpacityTimer()
        {
            if (OpacityTimer != null)
            {
                OpacityTimer.Stop();
                OpacityTimer.Tick -= OpacityTimer_Tick;
                OpacityTimer = null;
            }
            // Restores full opacity whether or not a timer existed.
            this.plRecording.Opacity = 1;
        }

        private void OpacityTimer_Tick(object sender, EventArgs e)
        {
            this.plRecording.Opacity = 0.3;
            // Stops after one tick, so the panel fades once and stays faded until the pointer
            // enters and leaves again.
            OpacityTimer?.Stop();
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Pointer over the panel: cancel the pending fade and show it fully.
            StopOpacityTimer();
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            StartOpacityTimer();
        }

        /// <summary>
        /// 监听-录音设备被移除和添加
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Handles message 537 by waiting one second and then rechecking devices; the return
            // value is always zero and handled is never set, so other handlers still see the
            // message.
            if (msg == 537)
            {
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(1), () =>
                  {
                      RefreshDevice();
                  });
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Releases the view model, then closes FFmpeg through the service manager; called by the
        /// close button before the process exits.
        /// </summary>
        public void Release()
        {
            recorderViewModel.Release();
            ServiceManager.FFmpegControlerService.CloseFFmpeg();
        }
    }
}
