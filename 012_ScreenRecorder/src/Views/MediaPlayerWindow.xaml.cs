/*
 * Plays one recorded video in a draggable window and offers saving a copy, uploading through an
 * external program, a full-screen toggle and closing. On Loaded, InitMediaControl creates the
 * MediaElement and PlayMedia starts it. PlayMedia and PauseMedia toggle a half-second
 * DispatcherTimer that copies the playback position, in milliseconds, into TimePosition. Dragging
 * the progress slider pauses playback and stops that timer; releasing the mouse restarts playback
 * and seeks to the slider value. Every play-state change goes through the IsPlay setter, which
 * refreshes the play/pause icon and the title label.
 */
using System;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using ScreenRecorder.Bizlogic.Services;
using ScreenRecorder.Utility;
using TalmeRen.Cloud;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;

namespace ScreenRecorder.Views
{
    /// <summary>
    /// MediaPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MediaPlayerWindow : Window
    {
        /// <summary>
        /// Plain CLR property with no change notification. The setter passes the new value to
        /// ChangePlayActionVisual before storing it, so that method sees the new state through its
        /// argument while isPlay still holds the old one.
        /// </summary>
        public bool IsPlay
        {
            get { return isPlay; }
            set
            {
                ChangePlayActionVisual(value);
                isPlay = value;
            }
        }
        public bool OpenVoicePopup
        {
            get { return (bool)GetValue(OpenVoicePopupProperty); }
            set { SetValue(OpenVoicePopupProperty, value); }
        }
        /// <summary>
        /// Playback position in milliseconds, from 0 up to TotalTimePosition; for a 90-second clip
        /// it runs from 0 to 90000.
        /// </summary>
        public double TimePosition
        {
            get { return (double)GetValue(TimePositionProperty); }
            set { SetValue(TimePositionProperty, value); }
        }
        public double TotalTimePosition
        {
            get { return (double)GetValue(TotalTimePositionProperty); }
            set { SetValue(TotalTimePositionProperty, value); }
        }
        /// <summary>
        /// Bound two-way to MediaElement.Volume, whose range is 0 to 1, and reset to 0.5 each time
        /// media opens.
        /// </summary>
        public double VolumePosition
        {
            get { return (double)GetValue(VolumePositionProperty); }
            set { SetValue(VolumePositionProperty, value); }
        }
        /// <summary>
        /// Holds the pause icon resource while playing and the play icon otherwise.
        /// </summary>
        public Visual PlayActionVisual
        {
            get { return (Visual)GetValue(PlayActionVisualProperty); }
            set { SetValue(PlayActionVisualProperty, value); }
        }
        public static readonly DependencyProperty OpenVoicePopupProperty =
   DependencyProperty.Register("OpenVoicePopup", typeof(bool), typeof(MediaPlayerWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty TimePositionProperty =
DependencyProperty.Register("TimePosition", typeof(double), typeof(MediaPlayerWindow), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TotalTimePositionProperty =
DependencyProperty.Register("TotalTimePosition", typeof(double), typeof(MediaPlayerWindow), new PropertyMetadata(0.0));
        public static readonly DependencyProperty VolumePositionProperty =
DependencyProperty.Register("VolumePosition", typeof(double), typeof(MediaPlayerWindow), new PropertyMetadata(0.0));
        public static readonly DependencyProperty PlayActionVisualProperty =
DependencyProperty.Register("PlayActionVisual", typeof(Visual), typeof(MediaPlayerWindow), new PropertyMetadata());
        /// <summary>
        /// Created once and then only re-enabled; each 2-second tick closes the volume popup.
        /// </summary>
        private DispatcherTimer DtTimeToSetMediaTools = null;
        /// <summary>
        /// Created on the first BeginMediaTimer call; after that it is only enabled and disabled,
        /// never recreated.
        /// </summary>
        private DispatcherTimer DtTimePosition = null;
        /// <summary>
        /// True while the user drags the slider with the left button. While it is set, ValueChanged
        /// disables the position timer so ticks cannot overwrite the dragged value.
        /// </summary>
        private bool blUserSetPosition = false;
        /// <summary>
        /// Null until InitMediaControl runs and null again after ReleaseMediaControl; PlayMedia and
        /// the seek handlers dereference it without a check.
        /// </summary>
        private MediaElement mediaVideo = null;
        /// <summary>
        /// Empty until the first upload builds the argument string, which later uploads reuse;
        /// btnClose_Click also checks whether it is empty.
        /// </summary>
        private string uploadParam = string.Empty;
        private bool isPlay;
        private string MediaPath;
        private string MediaName;
        private Process separateProcess;
        /// <summary>
        /// Private, so callers must use the constructor that supplies a path and a name.
        /// </summary>
        private MediaPlayerWindow()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// filepath later becomes new Uri(MediaPath), which throws for a relative path, so it must
        /// be absolute. Playback is deferred to Loaded so the media container already exists.
        /// </summary>
        public MediaPlayerWindow(string filepath, string filename)
        {
            this.InitializeComponent();
            this.MediaPath = filepath;
            MediaName = filename;
            lblName.Text = MediaName;
            this.Loaded += MediaPlayerWindow_Loaded;
        }
        #region UI事件
        /// <summary>
        /// DragMove is valid only while the left button is down, hence the state check.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// Runs FFmpeg to grab one frame 2 seconds in, scaled to 320x180, and writes it to imgFile;
        /// -y overwrites any existing file. Returns the image path if the file exists afterwards,
        /// otherwise an empty string, including when the service call throws.
        /// </summary>
        private string CatchImg(string fileName, string imgFile)
        {
            string picName = imgFile;
            string scale = "320*180";
            string para = "   -i   \"" + fileName + "\"  -y  -f  image2   -ss 2 -vframes 1  -s   " + scale + "   \"" + picName + "\"";
            try
            {
                ServiceManager.FFmpegControlerService.StartFFmpeg(para, false);
            }
            catch (Exception ex)
            {
                return "";
            }
            if (File.Exists(picName))
            {
                return picName;
            }
            return "";
        }
        private void SeparateAudio(string filename, string audioname)
        {
            string para = "-i   " + MediaPath + "   " + audioname;
        }
        /// <summary>
        /// Builds the element and starts playing as soon as the window is shown.
        /// </summary>
        private void MediaPlayerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitMediaControl();
            PlayMedia();
        }
        /// <summary>
        /// Fires on every mouse move with the left button held, so PauseMedia runs repeatedly
        /// during a drag; it tolerates repeated calls.
        /// </summary>
        private void sliderMediaProgress_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    PauseMedia();
                    blUserSetPosition = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Runs on any mouse-up over the slider, even a plain click. The steps re-enable the timer,
        /// make sure the element exists, clear the drag flag and play, then seek to the slider's
        /// TimePosition after Play.
        /// </summary>
        private void sliderMediaProgress_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                BeginMediaTimer();
                InitMediaControl();
                blUserSetPosition = false;
                PlayMedia();
                mediaVideo.LoadedBehavior = MediaState.Manual;
                mediaVideo.Position = TimeSpan.FromMilliseconds(TimePosition);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Only disables the timer during a user drag, so position ticks during normal playback are
        /// left running.
        /// </summary>
        private void sliderMediaProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (blUserSetPosition)
                {
                    StopMediaTimer();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Flips IsPlay first so the icon updates at once. When resuming, it seeks to TimePosition,
        /// so after the media ends (TimePosition 0) playback starts from the beginning.
        /// </summary>
        private void btnPlayMedia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsPlay = !IsPlay;
                if (IsPlay)
                {
                    InitMediaControl();
                    PlayMedia();
                    mediaVideo.Position = TimeSpan.FromMilliseconds(TimePosition);
                }
                else
                {
                    if (mediaVideo != null)
                    {
                        PauseMedia();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Stop rewinds the element. Resetting TimePosition to 0 moves the slider back and makes
        /// the next Play start from the start.
        /// </summary>
        private void mediaVideo_MediaEnded(object sender, RoutedEventArgs e)
        {
            mediaVideo.Stop();
            StopMediaTimer();
            IsPlay = false;
            playButton.Visibility = Visibility.Visible;
            TimePosition = 0;
        }
        /// <summary>
        /// If the duration is unknown, nothing is set and TotalTimePosition keeps its previous
        /// value.
        /// </summary>
        private void mediaVideo_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (mediaVideo.NaturalDuration.HasTimeSpan)
            {
                double total = mediaVideo.NaturalDuration.TimeSpan.TotalMilliseconds;
                TimePosition = 0;
                TotalTimePosition = total;
                
                VolumePosition = 0.5;
            }
        }
        /// <summary>
        /// The border's DataContext must be a boxed double in milliseconds, or the cast throws.
        /// When playback is paused it is started, and the same position is applied again after
        /// Play.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border bord = sender as Border;
            if (bord.DataContext != null)
            {
                double position = (double)bord.DataContext;
                mediaVideo.Position = TimeSpan.FromMilliseconds(position);
                if (!IsPlay)
                {
                    InitMediaControl();
                    PlayMedia();
                    mediaVideo.Position = TimeSpan.FromMilliseconds(position);
                }
            }
        }
        /// <summary>
        /// Does nothing once the element exists. LoadedBehavior Close keeps the element from
        /// playing on its own when added to the container; PlayMedia switches it to Manual, which
        /// MediaElement needs before Play and Pause calls take effect.
        /// </summary>
        private void InitMediaControl()
        {
            if (mediaVideo == null)
            {
                mediaVideo = new MediaElement();
                mediaVideo.LoadedBehavior = MediaState.Close;
                mediaVideo.UnloadedBehavior = MediaState.Close;
                mediaVideo.MediaOpened += mediaVideo_MediaOpened;
                mediaVideo.MediaEnded += mediaVideo_MediaEnded;
                mediaVideo.Source = new Uri(MediaPath); ;


                // Binds to the window by its Name, two-way, so the volume slider and the
                // MediaOpened reset both reach the element.
                Binding bindingVolume = new Binding();
                bindingVolume.ElementName = this.Name;
                bindingVolume.Path = new PropertyPath("VolumePosition");
                bindingVolume.Mode = BindingMode.TwoWay;
                BindingOperations.SetBinding(mediaVideo, MediaElement.VolumeProperty, bindingVolume);
                mediaContent.Children.Add(mediaVideo);
                // Refreshes the icon to play and shows the title until PlayMedia sets IsPlay to
                // true.
                IsPlay = false;
            }
        }
        /// <summary>
        /// After OnRelease closes the media, the element is removed and the field cleared, so a
        /// later InitMediaControl would build a new one.
        /// </summary>
        private void ReleaseMediaControl()
        {
            IsPlay = false;
            this.OnRelease();
            mediaContent.Children.Clear();
            mediaVideo = null;
        }
        /// <summary>
        /// Ignores its argument. It hides the media area, which the next position-timer tick makes
        /// visible again, and clears the preview image.
        /// </summary>
        public void SetSource(string originalPath)
        {
            mediaContent.Opacity = 0;
            videoImage.Source = null;
        }
        /// <summary>
        /// Start runs only on creation; later calls set IsEnabled to turn the existing timer back
        /// on.
        /// </summary>
        private void BeginMediaToolsTimer()
        {
            if (DtTimeToSetMediaTools == null)
            {
                DtTimeToSetMediaTools = new DispatcherTimer();
                DtTimeToSetMediaTools.Tick += DtTimeToSetMediaToolsn_Tick;
                DtTimeToSetMediaTools.Interval = TimeSpan.FromSeconds(2.0);
                DtTimeToSetMediaTools.Start();
            }
            DtTimeToSetMediaTools.IsEnabled = true;
        }
        private void DtTimeToSetMediaToolsn_Tick(object sender, EventArgs e)
        {
            OpenVoicePopup = false;
        }
        /// <summary>
        /// FindResource throws if the key is missing. When playback stops, the title is shifted to
        /// 20 px inside the video's left edge: a container 800 wide with a 640-wide video gives
        /// (800 - 640) / 2 + 20 = 100.
        /// </summary>
        private void ChangePlayActionVisual(bool blPlayBegin)
        {
            if (blPlayBegin)
            {
                PlayActionVisual = this.FindResource("appbar_control_pause") as Visual;
                lblName.Visibility = Visibility.Hidden;
            }
            else
            {
                if (mediaVideo != null)
                {
                    double left = (mediaContent.ActualWidth - mediaVideo.ActualWidth) / 2 + 20;

                    lblName.Margin = new Thickness(left, 20, 0, 0);
                }
                lblName.Visibility = Visibility.Visible;
                PlayActionVisual = this.FindResource("appbar_control_play") as Visual;
            }
        }
        private bool CheckMedia()
        {
            return true;
        }
        /// <summary>
        /// Expects mediaVideo to be non-null. It switches the element to Manual before Play, starts
        /// position polling, and hides the overlay play button.
        /// </summary>
        private void PlayMedia()
        {
            if (CheckMedia())
            {
                mediaVideo.LoadedBehavior = MediaState.Manual;
                mediaVideo.Play();
                BeginMediaTimer();
                IsPlay = true;
                playButton.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Checks the element for null but always stops the timer and shows the overlay button.
        /// </summary>
        private void PauseMedia()
        {
            if (mediaVideo != null)
            {
                mediaVideo.Pause();
            }
            StopMediaTimer();
            IsPlay = false;
            playButton.Visibility = Visibility.Visible;
        }
        private void BeginMediaTimer()
        {
            if (DtTimePosition == null)
            {
                DtTimePosition = new DispatcherTimer();
                DtTimePosition.Tick += DtTimePosition_Tick;
                DtTimePosition.Interval = TimeSpan.FromSeconds(0.5);
                DtTimePosition.Start();
            }
            DtTimePosition.IsEnabled = true;
        }
        /// <summary>
        /// Opacity is set on every tick, which undoes SetSource. The position is copied only while
        /// playing and the duration is known, so the display can lag by up to half a second.
        /// </summary>
        private void DtTimePosition_Tick(object sender, EventArgs e)
        {
            mediaContent.Opacity = 1;
            if (IsPlay && mediaVideo != null)
            {
                if (mediaVideo.NaturalDuration.HasTimeSpan)
                {
                    TimePosition = mediaVideo.Position.TotalMilliseconds;
                }
            }
        }
        private void StopMediaTimer()
        {
            if (DtTimePosition != null)
            {
                DtTimePosition.IsEnabled = false;
            }
        }
        /// <summary>
        /// UnloadedBehavior becomes Manual so that removing the element from the tree does not
        /// trigger another behavior. Detaching the handlers keeps late MediaOpened or MediaEnded
        /// events from reaching this window.
        /// </summary>
        public void  OnRelease()
        {
            if (mediaVideo != null)
            {
                IsPlay = false;
                mediaVideo.UnloadedBehavior = MediaState.Manual;
                mediaVideo.MediaOpened -= mediaVideo_MediaOpened;
                mediaVideo.MediaEnded -= mediaVideo_MediaEnded;
                mediaVideo.Close();
                mediaVideo.Source = null;
                GC.Collect();
            }
        }
        #endregion
        #region 工具栏独立出来
        private void btnMediaVoice_Click(object sender, RoutedEventArgs e)
        {
            OpenVoicePopup = true;
        }
        #endregion
        #region 顶部按钮栏
        /// <summary>
        /// Nothing is copied if the chosen file already exists, and exceptions are dropped
        /// silently.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "视频文件(*.mp4)|*.MP4|视频文件(*.AVI)|*.AVI|视频文件(*.MPEG)|*.MPEG|视频文件(*.MOV)|*.MOV|视频文件(*.FLV)|*.FLV";
                sfd.Title = "保存视频";
                // Colons are not allowed in Windows file names, so "Lesson 12:30" becomes "Lesson
                // 12-30".
                sfd.FileName = MediaName.Replace(':', '-');
                if (sfd.ShowDialog() == true)
                {
                    if (!File.Exists(sfd.FileName))
                    {
                        File.Copy(MediaPath, sfd.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }

        /// <summary>
        /// With no ticket, a login dialog is shown, and cancelling it ends the upload. Otherwise
        /// the argument string is built once, with a PNG thumbnail prepared beside the video, and
        /// the program at App.eduConfig.CyraVo is launched with those arguments.
        /// </summary>
        private void BtnUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.UploadTicket == string.Empty)
                {
                    RegisterLoginWindow wnd = new RegisterLoginWindow();
                    wnd.Topmost = true;
                    if (wnd.ShowDialog() == true)
                    {
                        // The null-conditional gives null for both values when no user info is
                        // present.
                        App.UploadTicket = CloudCenter.Instance.SwUserInfo?.StrTicket;
                        App.UploadUserID = CloudCenter.Instance.SwUserInfo?.IntId.ToString();

                        // If the TalmeRen process is running, it is started with the ticket so
                        // it logs in too. The executable path comes from the registry key named
                        // under [Regedit] EDU in Config.ini.
                        var list = ProcessHelper.Instance.GetProcesses("TalmeRen");
                        if (list.Any())
                        {
                            IniFiles iniFile = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "Config.ini");

                            ProcessHelper.Instance.Start(RegistHelper.GetRegistData(Microsoft.Win32.Registry.CurrentUser, iniFile.IniReadValue("Regedit", "EDU"), "TalmeRen"), "LoginByTicket " + App.UploadTicket);

                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // Expected to be a full path to an executable: the file name and its folder become
                // FileName and WorkingDirectory.
                string path = App.eduConfig.CyraVo;

                
                if (this.uploadParam == string.Empty)
                {
                    string oldDic = Path.GetDirectoryName(MediaPath);
                    try
                    {
                        // The literal "null" also counts as no prepared thumbnail.
                        if (App.UploadFileName != string.Empty && App.UploadFileName != "null")
                        {
                            string f = Path.GetFileName(oldDic);
                            // For C:\rec\Lesson1\video.mp4, the file is named after the folder,
                            // C:\rec\Lesson1\Lesson1.png; the else branch would produce
                            // C:\rec\Lesson1\video.png. Copy throws if the target exists, and the
                            // outer catch then leaves the source in place.
                            string newPath = Path.Combine(oldDic, f + ".png");
                            File.Copy(App.UploadFileName, newPath);
                            File.Delete(App.UploadFileName);
                        }
                        else
                        {
                            string f = Path.GetFileNameWithoutExtension(MediaPath);
                            string newPath = Path.Combine(oldDic, f + ".png");
                            CatchImg(MediaPath, newPath);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // Fields are joined with "$Split$", with the folder and media name in quotes,
                    // e.g.
                    // LessonRecorder$Split$ticket$Split$"C:\rec\Lesson1"$Split$42$Split$"name".
                    this.uploadParam = "LessonRecorder$Split$" + App.UploadTicket + "$Split$\"" + oldDic + "\"$Split$" + App.UploadUserID + "$Split$\"" + MediaName + "\"";
                    // The ticket is replaced with *** before logging.
                    Logging.Info(string.IsNullOrEmpty(App.UploadTicket) ? this.uploadParam : this.uploadParam.Replace(App.UploadTicket, "***"));
                }

                // Disposing releases only the Process object; the launched program keeps running.
                using (Process exep = new Process())
                {
                    exep.StartInfo.FileName = Path.GetFileName(path);
                    exep.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                    exep.StartInfo.Arguments = this.uploadParam;
                    exep.Start();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }
        #endregion
        #region 右侧按钮栏
        /// <summary>
        /// Saved when entering full screen and restored by btnNormalScreen_Click.
        /// </summary>
        private double normalLeft;
        private double normalTop;
        /// <summary>
        /// Resizes plRoot to the primary screen's size instead of changing WindowState, and swaps
        /// which of the two buttons is visible.
        /// </summary>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            //全屏
            double Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            double Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            this.plRoot.Width = Width;
            this.plRoot.Height = Height;
            normalLeft = this.Left;
            normalTop = this.Top;
            this.Left = -8;
            this.Top = -8;

            btnNormalScreen.Visibility = Visibility.Visible;
            btnFullScreen.Visibility = Visibility.Hidden;
        }
        private void btnNormalScreen_Click(object sender, RoutedEventArgs e)
        {
            //正常
            this.Left = normalLeft;
            this.Top = normalTop;
            // Restores the fixed normal size of plRoot.
            this.plRoot.Width = 810;
            this.plRoot.Height = 410;

            btnNormalScreen.Visibility = Visibility.Hidden;
            btnFullScreen.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The media is released first so the element closes the file. When uploadParam is still
        /// empty, File.Delete is called on the recording's folder path; any exception is ignored so
        /// the window always closes.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //关闭
            this.ReleaseMediaControl();
            try
            {
                if (uploadParam == string.Empty)
                {
                    File.Delete(Path.GetDirectoryName(MediaPath));
                }
            }
            catch (Exception ex)
            { }
            this.Close();
        }
        #endregion
    }
}
