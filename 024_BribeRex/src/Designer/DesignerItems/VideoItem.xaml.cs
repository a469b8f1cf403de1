/*
 * A designer-canvas item that holds a video, plays it on demand, and keeps a list of bookmarked
 * positions on the video element. The player is attached lazily by InitMediaControl and detached
 * by OnRelease, and every play path calls InitMediaControl before PlayMedia. Two DispatcherTimers
 * share the work: a 0.5-second timer copies the player position into TimePosition while playing,
 * and a 2-second timer hides the control panel and volume popup after the pointer or touch leaves.
 * Bookmark adds, bookmark removals and snapshots are recorded through
 * ServiceRegistry.HistoryHelper, and the cover thumbnail is produced by running ffmpeg on the
 * source file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using WPFMediaKit.DirectShow.Controls;
using MediaInfoDotNet;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.GlobalVariables;
using Size = System.Windows.Size;
using System.ComponentModel.Design;
using System.Windows.Threading;
using System.IO;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.PreviewMedia.VideoPlayer;
using TalmeRen.PreviewMedia.UI;


namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// VideoItem.xaml 的交互逻辑
    /// </summary>
    public partial class VideoItem : DesignerItem
    {
        /// <summary>
        /// Hide timer for the control panel, created on first BeginMediaToolsTimer; its tick sets
        /// ShowByTimer to 0 and closes the volume popup.
        /// </summary>
        private DispatcherTimer DtTimeToSetMediaTools;
        /// <summary>
        /// Position timer, created on first BeginMediaTimer; every 0.5 s its tick copies the player
        /// position into TimePosition while IsPlay is true.
        /// </summary>
        private DispatcherTimer DtTimePosition;
        /// <summary>
        /// Smallest size this item accepts, fixed at 300.
        /// </summary>
        public override double MinSize
        {
            get
            {
                return 300;
            }
        }

        /// <summary>
        /// Set while the progress slider is being dragged with the left button, so that
        /// ValueChanged keeps the position timer off and the drag is not overwritten; cleared on
        /// mouse up.
        /// </summary>
        private bool blUserSetPosition;
        private bool isPlay;

        public bool IsPlay
        {
            get { return isPlay; }
            // ChangePlayActionVisual runs before isPlay is stored, so on a switch to false the
            // current frame is captured while the player is still attached.
            set
            {
                ChangePlayActionVisual(value);
                isPlay = value;
            }
        }

        /// <summary>
        /// True between InitMediaControl and OnRelease; PlayMedia does nothing while it is false.
        /// </summary>
        private bool isInitialed;

        public bool IsInitialed
        {
            get { return isInitialed; }
            set { isInitialed = value; }
        }

        // Using a DependencyProperty as the backing store for ShowByTimer.  This enables animation, styling, binding, etc...

        public double ShowByTimer
        {
            get { return (double)GetValue(ShowByTimerProperty); }
            set { this.SetValue(ShowByTimerProperty, value); }
        }

        /// <summary>
        /// Set to 1 whenever the tools timer is started or stopped, and to 0 when the tools timer
        /// fires.
        /// </summary>
        public static readonly DependencyProperty ShowByTimerProperty = DependencyProperty.Register("ShowByTimer", typeof(double), typeof(VideoItem), new PropertyMetadata(0.0));

        public bool OpenVoicePopup
        {
            get { return (bool)GetValue(OpenVoicePopupProperty); }
            set { this.SetValue(OpenVoicePopupProperty, value); }
        }

        /// <summary>
        /// Opened by the volume button and closed by the tools timer tick.
        /// </summary>
        public static readonly DependencyProperty OpenVoicePopupProperty =
            DependencyProperty.Register("OpenVoicePopup", typeof(bool), typeof(VideoItem), new PropertyMetadata(false));


        public double TimePosition
        {
            get { return (double)GetValue(TimePositionProperty); }
            set { this.SetValue(TimePositionProperty, value); }
        }

        /// <summary>
        /// Current playback position in the converted units of ConvertToMs; it is written by the
        /// position timer and read back through ToMediaTime when seeking.
        /// </summary>
        public static readonly DependencyProperty TimePositionProperty = DependencyProperty.Register("TimePosition", typeof(double), typeof(VideoItem), new PropertyMetadata(0.0));

        public double TotalTimePosition
        {
            get { return (double)GetValue(TotalTimePositionProperty); }
            set { this.SetValue(TotalTimePositionProperty, value); }
        }

        /// <summary>
        /// Total length, set from MediaHelper in SetSource and again from the player in
        /// MediaOpened.
        /// </summary>
        public static readonly DependencyProperty TotalTimePositionProperty = DependencyProperty.Register("TotalTimePosition", typeof(double), typeof(VideoItem), new PropertyMetadata(0.0));

        public double VolumePosition
        {
            get { return (double)GetValue(VolumePositionProperty); }
            set { this.SetValue(VolumePositionProperty, value); }
        }

        public static readonly DependencyProperty VolumePositionProperty = DependencyProperty.Register("VolumePosition", typeof(double), typeof(VideoItem), new PropertyMetadata(0.0));


        public Visual PlayActionVisual
        {
            get { return (Visual)GetValue(PlayActionVisualProperty); }
            set { this.SetValue(PlayActionVisualProperty, value); }
        }


        /// <summary>
        /// Pause or play glyph from resources, swapped by ChangePlayActionVisual.
        /// </summary>
        public static readonly DependencyProperty PlayActionVisualProperty =DependencyProperty.Register("PlayActionVisual", typeof(Visual), typeof(VideoItem), new PropertyMetadata((object)null));

        /// <summary>
        /// The bookmark list is copied into a new ObservableCollection and assigned back, so list
        /// changes made later by this item can be observed by anything bound to LstLocation.
        /// </summary>
        public VideoItem(SWVideo swVideo)
        {
            InitializeComponent();
            ChangePlayActionVisual(false);
            ObservableCollection<double> videoDots = new ObservableCollection<double>();
            if (swVideo != null)
            {
                if (swVideo.LstLocation != null)
                {
                    swVideo.LstLocation.ToList().ForEach(p => videoDots.Add(p));
                }
            }
            swVideo.LstLocation = videoDots;
            SwElement = swVideo;
            SetBinding();
            // Play button state is set before SwElement exists, so IsInitialed is still false and
            // no frame capture is tried.
            this.SelectionChanged += new EventHandler(ShapeItem_SelectionChanged);
        }

        /// <summary>
        /// When the item is deselected, the tools tick handler runs at once, hiding the panel and
        /// the volume popup without waiting 2 s.
        /// </summary>
        private void ShapeItem_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsSelected)
                {
                    this.DtTimeToSetMediaToolsn_Tick(null, null);
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void volumeSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.StopMediaToolsTimer();
        }

        /// <summary>
        /// Moving over the slider keeps the panel visible; a move with the left button down counts
        /// as a drag, which pauses playback and marks the position as user-set.
        /// </summary>
        private void sliderMediaProgress_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.StopMediaToolsTimer();
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    PauseMedia();
                    blUserSetPosition = true;
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// Ends a drag: the player is attached if released, played, and then sought to the slider
        /// value in TimePosition.
        /// </summary>
        private void sliderMediaProgress_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.BeginMediaTimer();
                InitMediaControl();
                blUserSetPosition = false;
                PlayMedia();
                // ToMediaTime reverses ConvertToMs, so a TimePosition of 2500 seeks to 25,000,000
                // player units.
                this.mediaPlayer.MediaPosition = ToMediaTime(TimePosition);
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// During a drag the position timer is switched off on each value change, so the 0.5 s tick
        /// cannot pull the thumb back to the player position.
        /// </summary>
        private void sliderMediaProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (blUserSetPosition)
                {
                    this.StopMediaTimer();
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// Entering or touching the item stops the hide timer; leaving or lifting starts it, so the
        /// panel hides about 2 s after the last interaction.
        /// </summary>
        private void videoItem_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.StopMediaToolsTimer();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void videoItem_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                this.BeginMediaToolsTimer();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void videoItem_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                this.StopMediaToolsTimer();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void videoItem_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                this.BeginMediaToolsTimer();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// IsPlay is flipped first and the new value selects the branch: true attaches, plays and
        /// seeks to TimePosition, and false pauses.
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
                    this.mediaPlayer.MediaPosition = ToMediaTime(TimePosition);
                }
                else
                {
                    PauseMedia();
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void btnMediaVoice_Click(object sender, RoutedEventArgs e)
        {
            OpenVoicePopup = true;
        }


        /// <summary>
        /// At the end the position returns to 0, the cover is shown again and the player is
        /// released, so the next play goes through InitMediaControl again.
        /// </summary>
        private void mediaVideo_MediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                StopMediaTimer();
                IsPlay = false;
                playButton.Visibility = Visibility.Visible;
                TimePosition = 0;
                ShowVideoCover();
                ReleaseMediaControl();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// Length and volume are only taken when the player reports a positive duration; the
        /// position restarts at 0 and the volume at 0.5.
        /// </summary>
        private void mediaVideo_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.mediaPlayer.MediaDuration > 0)
                {
                    double TotalTime = ConvertToMs(this.mediaPlayer.MediaDuration);
                    TotalTimePosition = TotalTime;
                    TimePosition = 0;
                    VolumePosition = 0.5;
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// While playing, the live player is rendered; otherwise the cover image is rendered. The
        /// PNG goes to the temp folder at the element size and is added to the page as a new image
        /// item.
        /// </summary>
        private void btnCamera_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string imgname = IOHelper.Instance.CreateFilePathByDirectory(SWAppPath.TempFilesPath, ".png");
                Visual vis = mediaPlayer;
                if (vis == null || !IsPlay)
                    vis = videoImage;
                ImageHelper.Instance.SaveVisualToImage(vis, (int)SwElement.DblWidth, (int)SwElement.DblHeight, imgname, ImageHelper.ImageFormat.Png);
                var imageitem = CurrentCanvas.currentPage.CreateImageItem(imgname);

                // A null old element with a cloned new element records the step as a creation in
                // history.
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
                {
                    ID = imageitem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = imageitem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = imageitem.SwElement.Clone(true),
                });
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// Bookmarks the current TimePosition. Duplicates are detected by exact double equality,
        /// and the history entry is added in both cases.
        /// </summary>
        private void btnLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = SwElement as SWVideo;
                var location = TimePosition;
                if (!item.LstLocation.Contains(location))
                {
                    item.LstLocation.Add(location);
                }
                List<OperaterParamBase> lstParam = new List<OperaterParamBase>();
                lstParam.Add(new MediaPositionOperaterParam()
                {
                    ID = item.ID,
                    Type = SWElementType.Video,
                    Action = SWOperationAction.Config,
                    IsAdd = true,
                    Location = location,
                    MediaName = string.Empty
                });
                ServiceRegistry.HistoryHelper.AddHistory(lstParam);
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// The button's DataContext is the bookmark value itself, and Remove drops the first equal
        /// entry.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button.DataContext != null)
                {
                    var item = SwElement as SWVideo;
                    double location = (double)button.DataContext;
                    item.LstLocation.Remove(location);

                    List<OperaterParamBase> lstParam = new List<OperaterParamBase>();
                    lstParam.Add(new MediaPositionOperaterParam()
                    {
                        ID = item.ID,
                        Type = SWElementType.Video,
                        Action = SWOperationAction.Config,
                        IsAdd = false,
                        Location = location,
                        MediaName = string.Empty
                    });
                    ServiceRegistry.HistoryHelper.AddHistory(lstParam);
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// Clicking a bookmark seeks to its position; if paused, playback starts and the seek is
        /// issued again after PlayMedia.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.InitMediaControl();
                var border = sender as Border;
                if (border.DataContext != null)
                {
                    double position = (double)border.DataContext;
                    this.mediaPlayer.MediaPosition = ToMediaTime(position);
                    if (!IsPlay)
                    {
                        PlayMedia();
                        this.mediaPlayer.MediaPosition = ToMediaTime(position);
                    }
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            // The play state is read before the canvas is frozen, so the full-screen window
            // receives the state from before the freeze together with the path, bookmarks and
            // position.
            bool blIsPlay = IsPlay;
            CurrentCanvas.Frozen(); //释放控件
            SWVideo videoInfo = SwElement as SWVideo;
            WinVideo webPlayer = new WinVideo(videoInfo.StrPath, videoInfo.LstLocation, blIsPlay, TimePosition);
            webPlayer.ShowDialog();
        }

        //初始化
        private void InitMediaControl()
        {
            // The IsInitialed guard keeps the event handlers from being attached twice. The
            // binding has no Source, so StrPath is read from the player's DataContext.
            if (!IsInitialed)
            {
                this.mediaPlayer.MediaOpened += mediaVideo_MediaOpened;
                this.mediaPlayer.MediaEnded += mediaVideo_MediaEnded;
                Binding myBinding = new Binding();
                myBinding.Path = new PropertyPath("StrPath");
                myBinding.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(this.mediaPlayer, MediaLAVElement.SourceProperty, myBinding);
                IsInitialed = true;
                // IsInitialed is already true here, so setting IsPlay to false also captures the
                // current player frame into videoImage.
                IsPlay = false;
            }
        }

        private void ReleaseMediaControl()
        {
            this.OnRelease();
        }

        public override void SetSource(string path)
        {
            this.SetSource(path, path);
        }

        /// <summary>
        /// The stored file name comes from the original path, while the cover and length are read
        /// from the playback path.
        /// </summary>
        public void SetSource(string originalPath, string path)
        {
            (SwElement as SWVideo).StrPath = path;
            (SwElement as SWVideo).StrOriginalPath = originalPath;
            (SwElement as SWVideo).StrFileName = IOHelper.Instance.GetFileName(originalPath);
            ShowVideoCover();
            this.TotalTimePosition = MediaHelper.Instance.GetMediaTimeLen((SwElement as SWVideo).StrPath);
        }


        //媒体播放器面板计时开始
        private void BeginMediaToolsTimer()
        {
            // The timer is created and started only once; later calls only re-enable it and reset
            // ShowByTimer to 1.
            if (DtTimeToSetMediaTools == null)
            {
                DtTimeToSetMediaTools = new DispatcherTimer();
                DtTimeToSetMediaTools.Tick += new EventHandler(DtTimeToSetMediaToolsn_Tick);
                DtTimeToSetMediaTools.Interval = TimeSpan.FromSeconds(2);
                DtTimeToSetMediaTools.Start();
            }
            ShowByTimer = 1;
            DtTimeToSetMediaTools.IsEnabled = true;
        }

        //媒体播放器面板计时结束
        private void StopMediaToolsTimer()
        {
            ShowByTimer = 1;
            if (DtTimeToSetMediaTools != null)
            {
                DtTimeToSetMediaTools.IsEnabled = false;
            }
        }

        /// <summary>
        /// Also called directly with null arguments from ShapeItem_SelectionChanged.
        /// </summary>
        private void DtTimeToSetMediaToolsn_Tick(object sender, EventArgs e)
        {
            ShowByTimer = 0;
            OpenVoicePopup = false;
        }

        /// <summary>
        /// Pausing copies the player's current frame into videoImage only when a player is
        /// attached, so a paused item still shows a picture; the name label is hidden only while
        /// playing.
        /// </summary>
        private void ChangePlayActionVisual(bool blPlayBegin)
        {
            if (blPlayBegin)
            {
                PlayActionVisual = this.FindResource("appbar_control_pause") as Visual;
                lblName.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (IsInitialed)
                {
                    var videoImageSource = ImageHelper.Instance.RenderVisaulToBitmap(this.mediaPlayer, (int)SwElement.DblWidth, (int)SwElement.DblHeight);
                    videoImage.Source = videoImageSource;
                }
                lblName.Visibility = Visibility.Visible;
                PlayActionVisual = this.FindResource("appbar_control_play") as Visual;
            }
        }

        //媒体格式检测
        private bool CheckMedia()
        {
            // MediaInfo reads the file at StrPath; a zero size, or no audio and no video streams,
            // shows a message and returns false.
            var mediainfo = SwElement as SWVideo;
            bool blResult = true;
            MediaFile medfil = new MediaInfoDotNet.MediaFile(mediainfo.StrPath);
            if (medfil.General.Size == 0)
            {
                ShowMessageBox.Show("文件内容为空");
                blResult = false;
            }
            else if (medfil.Audio.Count == 0 && medfil.Video.Count == 0)
            {
                ShowMessageBox.Show("播放器在播放文件时出现问题，可能暂不支持此格式，或此文件已损坏！");
                blResult = false;
            }
            return blResult;
        }

        //多媒体默认播放
        private void PlayMedia()
        {
            // Both an attached player and a passing format check are needed; otherwise nothing
            // changes, including the play button and the timer.
            if (IsInitialed && CheckMedia())
            {
                this.mediaPlayer.Play();
                this.BeginMediaTimer();
                IsPlay = true;
                playButton.Visibility = Visibility.Collapsed;
            }
        }


        //多媒体暂停播放
        private void PauseMedia()
        {
            this.mediaPlayer.Pause();
            this.StopMediaTimer();
            IsPlay = false;
            playButton.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// The thumbnail sits next to the video as name plus "_s.png", so a video at C:\v\clip.mp4
        /// gives C:\v\clip_s.png.
        /// </summary>
        private void ShowVideoCover()
        {
            try
            {
                var item = SwElement as SWVideo;
                if (!string.IsNullOrEmpty(item.StrPath) && IOHelper.Instance.ExistsFile(item.StrPath))
                {
                    var btimg = Path.GetFileNameWithoutExtension(item.StrPath) + "_s.png";
                    var imgname = Path.Combine(Path.GetDirectoryName(item.StrPath), btimg);
                    Size size = new Size();
                    // Before the first layout ActualWidth is 0, so the default of half the screen
                    // size is used for the frame.
                    if (this.ActualWidth < 1)
                    {
                        size = GetDefaultSize();
                    }
                    else
                    {
                        size.Width = this.ActualWidth;
                        size.Height = this.ActualHeight;
                    }
                    if (CatchImg(item.StrPath, imgname, (int)size.Width, (int)size.Height) != "")
                    {
                        BitmapImage BitmapImg = new BitmapImage(new Uri(imgname, UriKind.Absolute));
                        videoImage.Source = BitmapImg;
                    }
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        /// <summary>
        /// Runs ffmpeg to write one frame taken 2 seconds in, scaled to width*height (640 and 360
        /// give "640*360"). It returns imgFile if that file exists afterwards and "" on an
        /// exception or a missing file.
        /// </summary>
        string CatchImg(string fileName, string imgFile, int width, int height)
        {
            var frameSize = width.ToString() + "*" + height.ToString();
            // Double quotes are removed from both paths because each path is wrapped in quotes; -y
            // overwrites an existing thumbnail.
            var ffmpegArgs = "   -i   \"" + fileName.Replace("\"", "") + "\"  -y  -f  image2   -ss 2 -vframes 1  -s   " + frameSize + "   \"" + imgFile.Replace("\"", "") + "\"";

            try
            {
                //2秒的时候截图
                FFmpegControler.Instance.StartFFmpeg(ffmpegArgs, false);
            }
            catch
            {
                return "";
            }
            if (File.Exists(imgFile))
                return imgFile;
            else
                return "";
        }

        #region 媒体时间计时器
        /// <summary>
        /// Like the tools timer, it is created and started once and only re-enabled afterwards.
        /// </summary>
        private void BeginMediaTimer()//时间计时开始
        {
            if (DtTimePosition == null)
            {
                DtTimePosition = new DispatcherTimer();
                DtTimePosition.Tick += new EventHandler(DtTimePosition_Tick);
                DtTimePosition.Interval = TimeSpan.FromSeconds(0.5);
                DtTimePosition.Start();
            }
            DtTimePosition.IsEnabled = true;
        }

        /// <summary>
        /// Clearing videoImage removes the cover or paused frame once real playback is being
        /// tracked.
        /// </summary>
        private void DtTimePosition_Tick(object sender, EventArgs e)
        {
            if (IsPlay)
            {
                if (this.mediaPlayer.MediaDuration > 0)
                {
                    videoImage.Source = null;
                    this.TimePosition = ConvertToMs(this.mediaPlayer.MediaPosition);
                }
            }
        }

        private void StopMediaTimer()//时间计时结束
        {

            if (DtTimePosition != null)
            {
                DtTimePosition.IsEnabled = false;
            }
        }
        #endregion

        #region ItemMethod
        /// <summary>
        /// The volume popup is closed along with the base item's popups.
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();
            popMediaVoice.IsOpen = false;
        }

        /// <summary>
        /// The clone is reloaded from its StrPath, so its original path is also set to StrPath.
        /// </summary>
        public override DesignerItem Clone()
        {
            VideoItem item = (VideoItem)base.Clone();
            item.SetSource((item.SwElement as SWVideo).StrPath);
            return item;
        }

        /// <summary>
        /// Both paths are reapplied, which refreshes the file name, cover and total length.
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            var swVideo = SwElement as SWVideo;
            this.SetSource(swVideo.StrOriginalPath, swVideo.StrPath);
        }

        /// <summary>
        /// IsPlay is set to false while IsInitialed is still true, so the last frame is captured
        /// before the player is closed and its source cleared.
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();
            if (IsInitialed)
            {
                IsPlay = false;
                this.mediaPlayer.MediaOpened -= mediaVideo_MediaOpened;
                this.mediaPlayer.MediaEnded -= mediaVideo_MediaEnded;
                this.mediaPlayer.Close();
                mediaPlayer.Source = null;
                IsInitialed = false;
                if (DtTimePosition != null)
                    DtTimePosition.IsEnabled = false;
            }
        }

        public override Size GetDefaultSize()
        {
            return new Size(ScreenHelper.Instance.ScreenWidth / 2, ScreenHelper.Instance.ScreenHeight / 2);
        }

        /// <summary>
        /// With BlKeepPlaying set, the player is left running. In the other branch BlKeepPlaying is
        /// false, so the condition always holds and the player is released.
        /// </summary>
        public override void Frozen()
        {
            base.Frozen();
            var swVideo = SwElement as SWVideo;
            if (swVideo.BlKeepPlaying)
                return;
            else
            {
                if (StartupManager.Instance.Mode == AppStartupMode.TeachClient ||
                    (!swVideo.BlKeepPlaying || (swVideo.BlKeepPlaying && !IsPlay)))
                {
                    ReleaseMediaControl();
                }
            }
        }

        /// <summary>
        /// Autoplay starts only when BlAutoPlaying is set and StartupManager reports teaching; the
        /// volume is set to 0.6 before playback.
        /// </summary>
        public override void Unfrozen()
        {
            base.Unfrozen();
            if ((SwElement as SWVideo).BlAutoPlaying)
            {
                if (StartupManager.Instance.IsTeaching)
                {
                    blFirstLoaded = false;
                    VolumePosition = 0.6;
                    InitMediaControl();
                    PlayMedia();
                }
            }
        }
        #endregion

        #region TypaConvert

        /// <summary>
        /// Divides by 10000; a player value of 25,000,000 becomes 2500.
        /// </summary>
        private double ConvertToMs(double us)
        {
            return us / 10000;
        }

        /// <summary>
        /// The cast binds to ms before the multiplication, so fractions are dropped first: 1234.7
        /// becomes 1234 and then 12,340,000.
        /// </summary>
        private long ToMediaTime(double ms)
        {
            return (long)ms * 10000;
        }
        #endregion

        /// <summary>
        /// Cleared when Unfrozen starts autoplay.
        /// </summary>
        private bool blFirstLoaded = true;

    }
}
