/*
 * Drives the screen-recording UI. Commands choose full-screen or region capture, start recording
 * through RecordHelper, and pause, resume or stop it through ScreenRecorderService. The service's
 * started, paused and stopped events set RecordStatus, which is forwarded to the region selector,
 * and they run a one-second DispatcherTimer that feeds UsedTime. The audio device list is rebuilt
 * from AudioInputService while keeping earlier selections. When exactly one device is selected and
 * nothing is recording, its input is opened so its peak levels are re-raised as AudioLastPeak.
 */
namespace ScreenRecorder.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.ViewModel;
    using static ScreenRecorder.MediaDevice.DeviceManager;
    using ScreenRecorder.Models;
    using ScreenRecorder.Views;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using ScreenRecorder.Bizlogic.Models;
    using ScreenRecorder.Bizlogic;
    using ScreenRecorder.Bizlogic.Services;
    using ScreenRecorder.MediaDevice.Models;

    /// <summary>
    /// 录屏功能的视图模型
    /// </summary>
    public class ScreenRecorderViewModel : NotificationObject
    {
        /// <summary>
        /// This is the chosen capture mode; FullScreenExecuted and RegionExecuted return early when
        /// it already matches.
        /// </summary>
        private RecordType recordType;
        /// <summary>
        /// This is the area passed to StartRecordScreen: the virtual screen in full-screen mode, or
        /// the selector's region copied at start in region mode.
        /// </summary>
        private Rect recordRect;
        private RecordStatus recordStatus;
        /// <summary>
        /// Holds the file name returned by StartRecordScreen, which is later passed out through
        /// RecordStopped.
        /// </summary>
        private string savefilename;
        private RegionSelectorViewModel regionVM;
        /// <summary>
        /// Receives the left, top, width and height of the region selector window whenever that
        /// window moves or is resized.
        /// </summary>
        public System.Action<double, double, double, double> ReLocationOwner;
        /// <summary>
        /// Counts elapsed whole seconds, adding one per timer tick. It is kept during a pause and
        /// reset to zero on start and stop.
        /// </summary>
        private int second = 0;
        private DispatcherTimer timer;
        private TimeSpan usedtime;
        private ObservableCollection<DeviceItem> audioDevices;
        private RegionSelectorWindow selectorWindow;

        public event EventHandler RecordStarted;
        public event EventHandler<string> RecordStopped;
        public event EventHandler<float> AudioLastPeak;
        #region property
        public ObservableCollection<DeviceItem> AudioDevices
        {
            get { return audioDevices; }
            set { audioDevices = value; }
        }

        public List<DeviceItem> SelectedAudioDevice
        {
            get
            {
                // Built on each read from the IsSelected flags, so each read gives a new list in
                // AudioDevices order, and the list is empty when nothing is selected.
                return AudioDevices.Where(i => i.IsSelected).ToList();
            }
        }

        /// <summary>
        /// 录制状态
        /// </summary>
        public RecordStatus RecordStatus
        {
            get { return this.recordStatus; }
            set
            {
                this.recordStatus = value;
                // regionVM must already exist here, which is why the constructor creates it before
                // init sets the first status.
                this.regionVM.UpdateStatus(recordStatus);//更新选择区域状态
                this.RaisePropertyChanged(() => this.RecordStatus);
            }
        }

        /// <summary>
        /// 时常
        /// </summary>
        public TimeSpan UsedTime
        {
            get
            {
                return usedtime;
            }
            set
            {
                usedtime = value;
                RaisePropertyChanged("UsedTime");
            }
        }
        #endregion property
        #region Command
        public DelegateCommand JumpBackCommand { get; set; }

        public DelegateCommand MinimizeCommand { get; set; }

        public DelegateCommand HideCommand { get; set; }

        public DelegateCommand VideoCommand { get; set; }

        public DelegateCommand AudioCommand { get; set; }

        public DelegateCommand RotateCommand { get; set; }

        public DelegateCommand StartCommand { get; set; }

        public DelegateCommand StopCommand { get; set; }

        public DelegateCommand PauseCommand { get; set; }

        public DelegateCommand ResumeCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }

        /// <summary>
        /// 全屏
        /// </summary>
        public DelegateCommand FullScreenCommand { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public DelegateCommand RegionCommand { get; set; }


        #endregion Command

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScreenRecorderViewModel()
        {
            this.AudioDevices = new ObservableCollection<DeviceItem>();
            this.FullScreenCommand = new DelegateCommand(() => this.FullScreenExecuted());
            this.RegionCommand = new DelegateCommand(() => this.RegionExecuted());
            // Start is enabled only while at least one audio device is listed, and
            // UpdateDeviceList re-evaluates this after rebuilding the list.
            this.StartCommand = new DelegateCommand(() => this.StartExecuted(), () => this.AudioDevices.Any());
            this.StopCommand = new DelegateCommand(() => this.StopExecuted());
            this.PauseCommand = new DelegateCommand(() => this.PauseExecuted());
            this.ResumeCommand = new DelegateCommand(() => this.ResumeExecuted());
            this.DeleteCommand = new DelegateCommand(() => this.DeleteExecuted());

            this.regionVM = new RegionSelectorViewModel();

            // 绑定录制服务事件
            ServiceManager.ScreenRecorderService.RecordStarted += ScreenRecorderService_RecordStarted;
            ServiceManager.ScreenRecorderService.RecordPaused += ScreenRecorderService_RecordPaused;
            ServiceManager.ScreenRecorderService.RecordStopped += ScreenRecorderService_RecordStopped;

            // Runs after regionVM and the commands exist; it selects full-screen mode and resets
            // the status and the elapsed time.
            this.init();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            this.FullScreenExecuted();
            this.RecordStatus = RecordStatus.Stop;
            UsedTime = TimeSpan.FromSeconds(0);
        }

        #region 录制服务

        private void ScreenRecorderService_RecordStarted(object sender, RecordEventArgs e)
        {
            this.RecordStatus = RecordStatus.Start;
            // StartTimer does not reset the seconds count; StartExecuted resets it before a new
            // recording.
            this.StartTimer();
            RecordStarted?.Invoke(null,null);
        }

        private void ScreenRecorderService_RecordPaused(object sender, RecordEventArgs e)
        {
            this.RecordStatus = RecordStatus.Pause;
            // The seconds count is left unchanged, so the elapsed time stays on display while
            // paused.
            this.StopTimer();
        }

        private void ScreenRecorderService_RecordStopped(object sender, RecordEventArgs e)
        {
            this.RecordStatus = RecordStatus.Stop;
            // The elapsed time goes back to zero before RecordStopped hands out the saved file
            // name.
            second = 0;
            UsedTime = TimeSpan.FromSeconds(second);
            this.StopTimer();
            RecordStopped?.Invoke(null, savefilename);
        }

        #endregion 录制服务
        #region Timer
        private void StartTimer()
        {
            if (this.timer == null)
            {
                // The timer is created on first start. A DispatcherTimer ticks on the UI
                // dispatcher thread, so UsedTime is set on that thread.
                this.timer = new DispatcherTimer();
            }
            this.timer.Stop();
            this.timer.Interval = TimeSpan.FromMilliseconds(1000);//定时器间隔为1秒
            // Removing the handler before adding it keeps exactly one subscription, so repeated
            // starts still add one second per tick.
            this.timer.Tick -= this.Timer_Tick;
            this.timer.Tick += this.Timer_Tick;
            this.timer.Start();
        }

        private void StopTimer()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            second ++;
            // For example, after 75 ticks UsedTime is 00:01:15.
            UsedTime = TimeSpan.FromSeconds(second);
        }
        #endregion Timer


         void FullScreenExecuted()
        {
            // Closes the region selector window, if one was created, before the mode check.
            this.Release();

            if (this.recordType == RecordType.Screen)
            {
                return;
            }

            this.recordType = RecordType.Screen;
            // Covers the virtual screen size starting at (0,0), in WPF device-independent units.
            this.recordRect = new Rect(0, 0, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
        }

        /// <summary>
        /// 选择区域按钮
        /// </summary>
        void RegionExecuted()
        {
            if (this.recordType == RecordType.Region)
            {
                return;
            }

            this.recordType = RecordType.Region;

            // The selector window is created once, and both its move and resize events report back
            // through ReLocationOwner.
            if (this.selectorWindow == null)
            {
                this.selectorWindow = new RegionSelectorWindow(this.regionVM);
                this.selectorWindow.LocationChanged += SelectorWindow_LocationChanged;
                this.selectorWindow.SizeChanged += SelectorWindow_LocationChanged;
            }

            this.selectorWindow.Visibility = Visibility.Visible;
            this.selectorWindow.Show();
        }


        //区域窗口移动时，监控改变
        private void SelectorWindow_LocationChanged(object sender, EventArgs e)
        {
            if (sender is Window w)
            {
                this.ReLocationOwner?.Invoke(w.Left, w.Top, w.ActualWidth, w.ActualHeight);
            }
        }


        /// <summary>
        /// 录制按钮
        /// </summary>
        void StartExecuted()
        {
            // Closes the level-meter input opened by UpdateAudioDevicePeak before recording
            // begins.
            AudioInputService.StopAudioInput();
            if (this.recordType == RecordType.Region)
            {
                // Region mode reads the selector's region at start, so moving the selector later
                // does not change this recording's area.
                this.recordRect = new Rect(this.regionVM.SelectedRegion.Left, this.regionVM.SelectedRegion.Top, this.regionVM.SelectedRegion.Width, this.regionVM.SelectedRegion.Height);
            }

            // The returned file name is kept for RecordStopped. The status and the timer change
            // only when the service raises RecordStarted.
            savefilename =  RecordHelper.Instance.StartRecordScreen(this.recordRect, this.SelectedAudioDevice);
            second = 0;
        }

        void StopExecuted()
        {
            ServiceManager.ScreenRecorderService.StopRecord();
            // The level meter is reopened only if exactly one device is selected and the status is
            // already Stop here. That requires the stopped event to have been handled during
            // StopRecord, or no recording to have been running.
            if (SelectedAudioDevice.Count == 1 && recordStatus == RecordStatus.Stop)
            {
                AudioInputService.InitialAudioInput(SelectedAudioDevice[0].DeviceName);
                AudioInputService.AudioDataAvailable -= AudioInputService_AudioDataAvailable;
                AudioInputService.AudioDataAvailable += AudioInputService_AudioDataAvailable;
            }
        }

        void PauseExecuted()
        {
            ServiceManager.ScreenRecorderService.PauseRecord();
        }

        void ResumeExecuted()
        {
            ServiceManager.ScreenRecorderService.ResumeRecord();
        }

        void DeleteExecuted()
        {
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        public void Release()
        {
            // 释放“区域录制”使用的窗体
            if (this.selectorWindow != null)
            {
                this.selectorWindow.Visibility = Visibility.Hidden;
                this.selectorWindow.Close();
            }
        }

        public void UpdateDeviceList()
        {
            this.UpdateAudioDevice();
            this.UpdateAudioDevicePeak();
            // Start's availability depends on AudioDevices, so it is re-checked after the list is
            // rebuilt.
            this.StartCommand.RaiseCanExecuteChanged();
        }

        public void UpdateAudioDevicePeak()
        {
            // Monitoring is opened only for a single selected device while not recording; with
            // several devices selected, nothing is reopened.
            if (SelectedAudioDevice.Count == 1 && recordStatus == RecordStatus.Stop)
            {
                AudioInputService.StopAudioInput();
                AudioInputService.InitialAudioInput(SelectedAudioDevice[0].DeviceName);
                // Unsubscribing first avoids a duplicate handler when this method runs repeatedly.
                AudioInputService.AudioDataAvailable -= AudioInputService_AudioDataAvailable;
                AudioInputService.AudioDataAvailable += AudioInputService_AudioDataAvailable;
            }
        }

        private void AudioInputService_AudioDataAvailable(object sender, AudioEventArgs e)
        {
            AudioLastPeak?.Invoke(null, e.LastPeak);
        }

        private void UpdateAudioDevice()
        {
            IList<IDeviceInfo> audioDevices = AudioInputService.GetDevicesInfo();
            // The selection is captured before Clear because SelectedAudioDevice is computed from
            // AudioDevices and would be empty afterwards.
            List<DeviceItem> currentDevices = SelectedAudioDevice;

            this.AudioDevices.Clear();

            DeviceItem systemdevice = null;
            foreach (var item in audioDevices)
            {
                // This device is left out of the list entirely.
                if (item.DeviceName == "CorelAudioRecorder")//屏蔽CorelAudioRecorder
                {
                    continue;
                }

                //系统声音
                if (item.DeviceName == "virtual-audio-capturer")
                {
                    // The virtual-audio-capturer device is shown under a fixed system-sound name
                    // in group "1". It is held back so it is added after all other devices.
                    systemdevice = new DeviceItem
                    {
                        DeviceName = "系统声音",
                        DevicePath = item.DevicePath,
                        GroupName = "1"
                    };
                    // Selection is restored by comparing each new item with the previously
                    // selected items through DeviceItem.Equals.
                    systemdevice.IsSelected = currentDevices.Any(deviceItem => deviceItem.Equals(systemdevice));
                    continue;
                }

                DeviceItem deviceItem = new DeviceItem
                {
                    DeviceName = item.DeviceName,
                    DevicePath = item.DevicePath,
                    GroupName = "0"
                };

                deviceItem.IsSelected = currentDevices.Any(deviceItem_ => deviceItem_.Equals(deviceItem));

                this.AudioDevices.Add(deviceItem);
            }
            
            //系统声音
            if (systemdevice != null)
            {
                this.AudioDevices.Add(systemdevice);
            }

            // 如果有元素并且没有被选择，则默认选择第一个元素
            if (this.AudioDevices.Any())
            {
                // Falls back to the first item. For example, with devices [Mic A,
                // virtual-audio-capturer, Mic B] and nothing selected before, the list becomes Mic
                // A, Mic B, system sound, and Mic A is selected.
                if (!this.AudioDevices.Any(deviceItem_ => deviceItem_.IsSelected))
                {
                    this.AudioDevices[0].IsSelected = true;
                }
            }

            // 界面更新
            this.RaisePropertyChanged(() => this.SelectedAudioDevice);
        }

        /// <summary>
        /// 录制前检查声道是否发生变化
        /// </summary>
        /// <returns></returns>
        public bool CheckRecordingDeviceExist()
        {
            // Blocks the calling thread for one second before re-reading the devices. If this is
            // called on the UI thread, the interface does not respond during that time.
            Thread.Sleep(1000);
            //等待检查设备，已重新获取设备
            IList<IDeviceInfo> audioDevices = AudioInputService.GetDevicesInfo();
            List<DeviceItem> currentDevices = SelectedAudioDevice;
            // Returns true only when exactly one device is selected and its DevicePath is among
            // the current devices; no selection or several selections return false.
            if (currentDevices.Count == 1)
            {
                foreach (IDeviceInfo item in audioDevices)
                {
                    if (item.DevicePath == currentDevices[0].DevicePath)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
