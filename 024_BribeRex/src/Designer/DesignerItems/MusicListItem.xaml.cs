/*
 * Plays the tracks of an SWMusicList on a designer canvas through NAudio, using one WaveOut device
 * made in the constructor and a new WaveStream reader per track, built by InitialPlay. Play, pause
 * and stop go through PlayMedia, PauseMedia and StopMedia, which start or halt a half-second
 * DispatcherTimer that copies the reader's position into TimePosition in milliseconds, and which
 * set BlMediaPlayState, whose setter swaps the play/pause icon and spins or stops the record
 * image. Slider handlers pause while the thumb is dragged and seek on mouse-up, and
 * PlaybackStopped moves to the next track or loops. Bookmarks and max/min switches are written to
 * the history service, and MaxWin/MinWin switch between two size pairs, scrolling the track name
 * in the small layout.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NAudio.Gui;
using NAudio.Wave;
using BribeRex.Common;
using BribeRex.Common.MusicDecode;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.PreviewMedia.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// MusicListItem.xaml 的交互逻辑
    /// </summary>
    public partial class MusicListItem : DesignerItem
    {
        /// <summary>
        /// Defaults to true, so the item starts in the large layout; the constructor calls MinWin,
        /// which sets it to false, when the element's BlMaxWin is false.
        /// </summary>
        public static readonly DependencyProperty ShowMaxProperty =
        DependencyProperty.Register("ShowMax", typeof(bool), typeof(MusicListItem), new PropertyMetadata(true));

        /// <summary>
        /// Set to true by the volume button; ClosePopup closes popMediaVoice by setting its IsOpen
        /// directly.
        /// </summary>
        public static readonly DependencyProperty OpenVoicePopupProperty =
        DependencyProperty.Register("OpenVoicePopup", typeof(bool), typeof(MusicListItem), new PropertyMetadata(false));

        /// <summary>
        /// Playback position in milliseconds. The timer tick writes it while playing, StopMedia and
        /// InitialPlay reset it to 0, and slider mouse-up, bookmarking and Unfrozen read it to seek
        /// or record a point.
        /// </summary>
        public static readonly DependencyProperty TimePositionProperty =
        DependencyProperty.Register("TimePosition", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(0)));

        /// <summary>
        /// Track length in milliseconds, taken from the reader's TotalTime in InitialPlay and reset
        /// to 0 by StopMedia; a 3-minute file gives 180000.
        /// </summary>
        public static readonly DependencyProperty TotalTimePositionProperty =
        DependencyProperty.Register("TotalTimePosition", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(0)));

        /// <summary>
        /// Default volume 0.5. CallBack has an empty body, so the volume reaches the device only
        /// through VolumeSlider_ValueChanged, which copies this value into WaveOut.Volume, a float
        /// in the 0 to 1 range.
        /// </summary>
        public static readonly DependencyProperty VolumePositionProperty =
        DependencyProperty.Register("VolumePosition", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(0.5), new PropertyChangedCallback(CallBack)));

        private static void CallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 当前PlayActionVisual
        /// </summary>
        public Visual PlayActionVisual
        {
            // Filled by ChangePlayActionVisual with the play or pause icon resource, so it follows
            // BlMediaPlayState.
            get { return (Visual)GetValue(PlayActionVisualProperty); }
            set { SetValue(PlayActionVisualProperty, value); }
        }

        public static readonly DependencyProperty PlayActionVisualProperty =
        DependencyProperty.Register("PlayActionVisual", typeof(Visual), typeof(MusicListItem), new PropertyMetadata(null));



        /// <summary>
        /// Sizes for the small layout (202 x 140 by default), returned by GetMinSize and applied in
        /// MinWin.
        /// </summary>
        public static readonly DependencyProperty MiniModeWidthProperty =
        DependencyProperty.Register("MiniModeWidth", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(202)));

        public static readonly DependencyProperty MiniModeHeightProperty =
        DependencyProperty.Register("MiniModeHeight", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(140)));

        /// <summary>
        /// Sizes for the large layout (480 x 520 by default), returned by GetDefaultSize and
        /// applied in MaxWin.
        /// </summary>
        public static readonly DependencyProperty MaxModeWidthProperty =
        DependencyProperty.Register("MaxModeWidth", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(480)));

        public static readonly DependencyProperty MaxModeHeightProperty =
        DependencyProperty.Register("MaxModeHeight", typeof(double), typeof(MusicListItem), new PropertyMetadata((double)(520)));

        public double MiniModeWidth
        {
            get { return (double)GetValue(MiniModeWidthProperty); }
            set { SetValue(MiniModeWidthProperty, value); }
        }

        public double MiniModeHeight
        {
            get { return (double)GetValue(MiniModeHeightProperty); }
            set { SetValue(MiniModeHeightProperty, value); }
        }

        public double MaxModeWidth
        {
            get { return (double)GetValue(MaxModeWidthProperty); }
            set { SetValue(MaxModeWidthProperty, value); }
        }

        public double MaxModeHeight
        {
            get { return (double)GetValue(MaxModeHeightProperty); }
            set { SetValue(MaxModeHeightProperty, value); }
        }


        /// <summary>
        /// Reader for the loaded track; null means nothing is loaded. StopMedia disposes it, and so
        /// does reaching the end of the list without looping, which makes the play button reload
        /// the first track.
        /// </summary>
        private WaveStream _reader;
        /// <summary>
        /// Created once in the constructor and re-initialised with each new reader; OnRelease
        /// disposes it and sets it to null.
        /// </summary>
        private WaveOut _waveOut;
        /// <summary>
        /// Created on the first BeginMediaTimer call; after that it is switched on and off through
        /// IsEnabled.
        /// </summary>
        private DispatcherTimer DtTimePosition;
        /// <summary>
        /// Storyboard that spins the record image; null whenever it is not spinning.
        /// </summary>
        private Storyboard storyChangPian;
        /// <summary>
        /// True from the first mouse move with the left button held over the slider until mouse-up.
        /// While it is set, ValueChanged stops the timer so ticks do not overwrite the value being
        /// dragged.
        /// </summary>
        private bool blUserSetPosition = false;
        /// <summary>
        /// Storyboard that scrolls the track name in the small layout; MaxWin stops it and clears
        /// it.
        /// </summary>
        private Storyboard MusicNameStoryboard;
        private bool blMediaPlayState = false;
        /// <summary>
        /// 播放状态是否处于播放状态
        /// </summary>
        public bool BlMediaPlayState
        {
            get { return blMediaPlayState; }
            set
            {
                // The visual is updated before the field is stored, and on every assignment,
                // including a repeat of the same value. Setting true again restarts the spin,
                // because RotateChangPian stops the old storyboard first.
                ChangePlayActionVisual(value);
                blMediaPlayState = value;
            }
        }

        /// <summary>
        /// 是否处于放大显示模式
        /// </summary>
        public bool ShowMax
        {
            get { return (bool)GetValue(ShowMaxProperty); }
            set { SetValue(ShowMaxProperty, value); }
        }

        /// <summary>
        /// 控制是不是弹出音量条
        /// </summary>
        public bool OpenVoicePopup
        {
            get { return (bool)GetValue(OpenVoicePopupProperty); }
            set { SetValue(OpenVoicePopupProperty, value); }
        }

        /// <summary>
        /// 当前播放位置
        /// </summary>
        public double TimePosition
        {
            get { return (double)GetValue(TimePositionProperty); }
            set { SetValue(TimePositionProperty, value); }
        }

        /// <summary>
        /// 音乐总时长
        /// </summary>
        public double TotalTimePosition
        {
            get { return (double)GetValue(TotalTimePositionProperty); }
            set { SetValue(TotalTimePositionProperty, value); }
        }

        /// <summary>
        /// 当前音量
        /// </summary>
        public double VolumePosition
        {
            get { return (double)GetValue(VolumePositionProperty); }
            set { SetValue(VolumePositionProperty, value); }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public MusicListItem(SWMusicList sWMusicList)
        {
            InitializeComponent();
            _waveOut = new WaveOut();
            // PlaybackStopped is handled by mediaVideo_MediaEnded, which advances the playlist
            // only when the track has run to its end.
            _waveOut.PlaybackStopped += mediaVideo_MediaEnded;
            SwElement = sWMusicList;
            SetBinding();
            // Shows the play icon at start while the backing field is still false.
            ChangePlayActionVisual(false);
            // Restores the small layout when the element was saved with BlMaxWin false.
            if (!sWMusicList.BlMaxWin)
            {
                MinWin();
            }
        }

        /// <summary>
        /// 媒体文件播放滑动条滑动控制
        /// </summary>
        private void sliderMediaProgress_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Only a drag with the left button counts. PauseMedia runs on every such move, so
                // the reader is stopped while the slider value changes.
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    //经测试，不暂停的话，在执行设置当前播放时间method的时候会报"COMException"异常
                    PauseMedia();
                    // Tells ValueChanged to stop the timer and marks the drag as in progress until
                    // mouse-up.
                    blUserSetPosition = true;
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 滑动条WPF按下鼠标按键后发生
        /// </summary>
        private void sliderMediaProgress_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // With no track loaded there is nothing to seek, so the drag value is dropped.
                if (_reader == null)
                {
                    return;
                }
                // Re-enables the timer, seeks the reader to the slider value (65000 gives 1:05),
                // clears the drag flag, then resumes. Playback resumes after any drag, even if the
                // track was paused before it.
                BeginMediaTimer();
                _reader.CurrentTime = TimeSpan.FromMilliseconds(TimePosition);
                blUserSetPosition = false;
                PlayMedia();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 媒体文件进度滑动条值的变化，设置播放进度
        /// </summary>
        private void sliderMediaProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Only user drags stop the timer; value changes the timer itself makes leave it
                // running.
                if (blUserSetPosition)
                {
                    StopMediaTimer();
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 播放音乐
        /// </summary>
        private void btnPlayMedia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SWMusicList swl = SwElement as SWMusicList;
                // An empty playlist makes the button do nothing.
                if (swl.LstSwMusic.Count > 0)
                {
                    // The state is flipped first, so true here means the user asked to play; the
                    // setter already switches the icon and the spin.
                    BlMediaPlayState = !BlMediaPlayState;
                    if (BlMediaPlayState)
                    {
                        if (swl.SelectedSwMusic == null)
                        {
                            swl.SelectedSwMusic = swl.LstSwMusic[0];
                        }
                        // With no reader loaded (first play, or after the last track ended without
                        // looping), the first track is selected and loaded, replacing any earlier
                        // selection. For example, once track 3 of 3 ends with no loop, play starts
                        // again at track 1.
                        if (_reader == null)
                        {
                            swl.SelectedSwMusic = swl.LstSwMusic[0];
                            InitialPlay(swl.SelectedSwMusic.StrPath);
                        }
                        PlayMedia();
                    }
                    else
                    {
                        PauseMedia();
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Loads the selected track, or the first track if none is selected, from the beginning and
        /// plays it; Unfrozen calls it for auto-playing elements in teaching mode.
        /// </summary>
        private void StartPlayMedia()
        {
            try
            {
                SWMusicList swl = SwElement as SWMusicList;
                if (swl.LstSwMusic.Count > 0)
                {
                    if (swl.SelectedSwMusic == null)
                    {
                        swl.SelectedSwMusic = swl.LstSwMusic[0];
                    }

                    StopMedia();
                    InitialPlay(swl.SelectedSwMusic.StrPath);

                    // StopMedia has just set BlMediaPlayState to false, so this branch runs
                    // whenever InitialPlay returns without throwing.
                    if (!BlMediaPlayState)
                    {
                        PlayMedia();
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 显示音乐播放时的音量
        /// </summary>
        private void btnMediaVoice_Click(object sender, RoutedEventArgs e)
        {
            OpenVoicePopup = true;
        }

        private void mediaVideo_MediaEnded(object sender, EventArgs e)
        {
            try
            {
                // Skipped after OnRelease or once the reader has been disposed.
                if (_waveOut == null || _reader == null)
                {
                    return;
                }
                // The stop counts as a track end only when the reader's position equals its
                // length; a stop at any other point leaves the playlist alone.
                if (_reader.CurrentTime != _reader.TotalTime)
                {
                    return;
                }
                SWMusicList swl = SwElement as SWMusicList;
                // IndexOf gives -1 when the selected track is not in the list, and -1 passes the
                // check below, so the first track plays. With 3 tracks and index 1, index 2 plays
                // next; index 2 falls to the else branch.
                int index = swl.LstSwMusic.IndexOf(swl.SelectedSwMusic);
                if (index < swl.LstSwMusic.Count - 1)
                {
                    index = index + 1;
                    SWMusic swm = swl.LstSwMusic[index];
                    swl.SelectedSwMusic = swm;
                    SetSource(swm);
                    PlayMedia();
                }
                else
                {
                    // Clears the playing state, which switches the icon and stops the spin.
                    // Looping then reloads track 1 and PlayMedia sets the state back to true;
                    // without looping the reader is disposed and set to null.
                    BlMediaPlayState = false;
                    if (swl.BlLoop)
                    {
                        SWMusic swm = swl.LstSwMusic[0];
                        swl.SelectedSwMusic = swm;
                        SetSource(swm);
                        PlayMedia();
                    }
                    else
                    {
                        _reader.Dispose();
                        _reader = null;
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 记录位置点时间
        /// </summary>
        private void btnLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SWMusic swm = (SwElement as SWMusicList).SelectedSwMusic;
                if (swm != null)
                {
                    // Each track holds at most 7 bookmarks; further clicks are ignored.
                    if (swm.LstLocation.Count >= 7)
                    {
                        return;
                    }
                    // TimePosition is refreshed only every 0.5 s while playing, so the mark can
                    // trail the real position by up to that interval.
                    double position = TimePosition;
                    // Duplicate positions are not added again, but the history entry below is
                    // written either way.
                    if (!swm.LstLocation.Contains(position))
                    {
                        swm.LstLocation.Add(position);
                    }
                    //记录历史
                    List<OperaterParamBase> opList = new List<OperaterParamBase>();
                    // IsAdd true, together with the position and file name, lets history remove
                    // this bookmark again.
                    opList.Add(new MediaPositionOperaterParam
                    {
                        ID = SwElement.ID,
                        Type = SWElementType.Music,
                        Action = SWOperationAction.Media,
                        IsAdd = true,
                        Location = position,
                        MediaName = swm.StrFileName
                    });
                    ServiceRegistry.HistoryHelper.AddHistory(opList);
                }
                else
                {
                    TalmeRen.ExMessageBox.ShowMessageBox.Show("请先选择一个音乐文件进行播放");
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 点击删除记录的时间点
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                SWMusic swm = (SwElement as SWMusicList).SelectedSwMusic;
                if (btn.DataContext != null && swm != null)
                {
                    // The button's DataContext is the bookmark value itself; List.Remove takes out
                    // the first equal entry.
                    double location = (double)btn.DataContext;
                    swm.LstLocation.Remove(location);
                    //记录历史
                    List<OperaterParamBase> opList = new List<OperaterParamBase>();
                    // Mirrors the add entry with IsAdd false, so history can put the point back.
                    opList.Add(new MediaPositionOperaterParam
                    {
                        ID = this.ID,
                        Type = SWElementType.Music,
                        Action = SWOperationAction.Media,
                        IsAdd = false,
                        Location = location,
                        MediaName = swm.StrFileName
                    });
                    ServiceRegistry.HistoryHelper.AddHistory(opList);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 双击记录播放点时快速播放
        /// </summary> 
        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Seeks on the mouse-down itself; no click count is checked here. Play state is
                // unchanged, and TimePosition catches up on the next tick only while playing.
                var btn = sender as Border;
                if (btn.DataContext != null)
                {
                    double location = (double)btn.DataContext;
                    SWMusic swm = (SwElement as SWMusicList).SelectedSwMusic;
                    if (null != _reader)
                    {
                        _reader.CurrentTime = TimeSpan.FromMilliseconds(location);
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 当双击播放列表时对所选择的音乐进行播放
        /// </summary>
        private void thumbAction_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Loads the double-clicked playlist row through SetSource and starts it.
            SWMusic swm = (sender as Thumb).DataContext as SWMusic;
            SetSource(swm);
            PlayMedia();
        }

        /// <summary>
        /// 播放媒体文件播放列表上一项
        /// </summary> 
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            SWMusicList swl = SwElement as SWMusicList;
            // An index of 0 (first track) or -1 (selection not in the list) leaves playback as it
            // is.
            int index = swl.LstSwMusic.IndexOf(swl.SelectedSwMusic);
            if (index > 0)
            {
                index = index - 1;
                SetSource(swl.LstSwMusic[index]);
                PlayMedia();
            }
        }

        /// <summary>
        /// 播放媒体文件播放列表下一项
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SWMusicList swl = SwElement as SWMusicList;
            int index = swl.LstSwMusic.IndexOf(swl.SelectedSwMusic);
            // At the last track nothing happens. An index of -1 passes this check and plays the
            // first track.
            if (index < swl.LstSwMusic.Count - 1)
            {
                index = index + 1;
                SetSource(swl.LstSwMusic[index]);
                //通知界面显示为播放状态
                PlayMedia();
            }
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the large layout, then records the change as "min" to "max" so history
            // can undo it.
            MaxWin();

            MediaWinOperaterParam param = new MediaWinOperaterParam
            {
                ID = this.ID,
                Type = SWElementType.Music,
                Action = SWOperationAction.MediaWin,
                OldAttribute = "min",
                NewAttribute = "max"
            };
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the small layout, then records "max" to "min" in history.
            MinWin();
            MediaWinOperaterParam param = new MediaWinOperaterParam
            {
                ID = this.ID,
                Type = SWElementType.Music,
                Action = SWOperationAction.MediaWin,
                OldAttribute = "max",
                NewAttribute = "min"
            };
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        private void BtnSelection_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the part-selection dialog for the clicked track. Only on a true dialog result
            // is a new part created, with a fresh Guid and IntIndex -1.
            WinMusicSelPart win = new WinMusicSelPart((sender as Rectangle).DataContext as SWMusic);
            //如果选取区域成功
            if (win.ShowDialog() == true)
            {
                win.VM.IntIndex = -1;
                win.VM.ID = Guid.NewGuid();
                ServiceRegistry.DesignerPage.CreateMusicSelPart(win.VM, true);
            }
        }

        /// <summary>
        /// Used by next, previous, end-of-track and double-click. It leaves the new track loaded
        /// but not playing, so each caller follows with PlayMedia.
        /// </summary>
        private void SetSource(SWMusic swMusic)
        {
            //更改当前页为最新所选的媒体文件
            (SwElement as SWMusicList).SelectedSwMusic = swMusic;
            //需停止播放后重新播放，否则只会播放第一个媒体文件
            StopMedia();
            //注册媒体文件
            InitialPlay(swMusic.StrPath);
        }

        #region 私有方法

        /// <summary>
        /// 更改播放或停止的状态
        /// </summary> 
        private void ChangePlayActionVisual(bool blPlayBegin)
        {
            // FindResource throws if a key is missing; that exception reaches the catch blocks of
            // the callers that have one.
            if (blPlayBegin)
            {
                PlayActionVisual = this.FindResource("appbar_PauseCircleOutline_new") as Visual;
                RotateChangPian();
            }
            else
            {
                PlayActionVisual = this.FindResource("appbar_PlayCircleOutline_new") as Visual;
                Stop();
            }
        }

        /// <summary>
        /// 开启唱片旋转
        /// </summary> 
        private void RotateChangPian()
        {
            // Stops any running spin first, so only one storyboard exists. A new transform is
            // built each time, so the angle restarts at 0 and turns once every 2 seconds, forever.
            Stop();
            storyChangPian = new Storyboard();
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new RotateTransform());
            image.RenderTransform = transformGroup;
            image.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            DoubleAnimation da = new DoubleAnimation();
            da.Duration = TimeSpan.FromSeconds(2);
            da.From = 0;
            da.To = 360;
            da.RepeatBehavior = RepeatBehavior.Forever;
            Storyboard.SetTarget(da, image);
            // Index [0] must match the single RotateTransform added above; changing the transform
            // group requires changing this path.
            Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(RotateTransform.Angle)"));
            storyChangPian.Children.Add(da);
            storyChangPian.Begin();
        }

        /// <summary>
        /// 关闭唱片旋转
        /// </summary>
        private void Stop()
        {
            if (storyChangPian != null)
            {
                // Stopping the storyboard removes the animation, so the image returns to its
                // unrotated angle.
                storyChangPian.Stop();
                storyChangPian.Children.Clear();
                storyChangPian = null;
            }
        }
        #endregion

        #region 音频媒体计时、设置、播放等方法
        #region NAudio
        /// <summary>
        /// 此处为NAudio中音频播放方法
        /// </summary>

        private void PlayMedia()
        {
            // Order: start the device, resume position updates, then set the state, which switches
            // the icon and starts the spin. It relies on _waveOut having been given a reader by
            // InitialPlay.
            _waveOut.Play();
            BeginMediaTimer();
            BlMediaPlayState = true;
        }

        private void PauseMedia()
        {
            // The reader keeps its position, so the next PlayMedia continues from the same point.
            _waveOut.Pause();
            StopMediaTimer();
            BlMediaPlayState = false;
        }

        public void StopMedia()
        {
            // Every step is null-checked, so this also works when nothing is loaded. Afterwards
            // the reader is gone and both time values read 0.
            if (_waveOut != null)
                _waveOut.Stop();
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
            }
            StopMediaTimer();
            TotalTimePosition = 0;
            TimePosition = 0;
            BlMediaPlayState = false;
        }

        private void InitialPlay(string file)
        {
            try
            {
                // Ogg files are read with VorbisWaveReader and all others with AudioFileReader. A
                // missing file is reported as not Ogg, and AudioFileReader then throws.
                _reader = null;
                if (CheckIsOggFile(file))
                {
                    _reader = new VorbisWaveReader(file);
                }
                else
                {
                    _reader = new AudioFileReader(file);
                }
                TimePosition = 0;
                // For a 3-minute file, TotalTimePosition becomes 180000 and TimePosition starts at
                // 0.
                TotalTimePosition = _reader.TotalTime.TotalMilliseconds;
                _waveOut.Init(_reader);
            }
            catch (Exception ex)
            {
                // A device-open failure with that message gets an extra "no audio device" box. The
                // exception is still rethrown, so the caller's catch shows it too.
                if (ex.Message.IndexOf("BadDeviceId calling waveOutOpen") >= 0)
                {
                    TalmeRen.ExMessageBox.ShowMessageBox.Show("未插入音频设备", "错误", TalmeRen.ExMessageBox.ExMessageBoxButton.OK, TalmeRen.ExMessageBox.ExMessageBoxImage.Error);
                }
                throw ex;
            }
        }

        private void StopPlay()
        {
            _waveOut.Stop();
            _reader = null;
        }

        #endregion

        /// <summary>
        /// 判断是否是ogg文件
        /// </summary> 
        private bool CheckIsOggFile(String fileName)
        {
            // A path that does not exist returns false here.
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }
            System.IO.FileInfo file = new System.IO.FileInfo(fileName);
            // The extension is lower-cased, so ".OGG" and ".ogg" both match.
            if (file.Extension.ToLower() == ".ogg")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //播放计时器，当正在播放且未向编辑器设置音频播放位置时，每0.5s更新当前播放位置
        private void BeginMediaTimer()
        {
            // The timer is created and its Tick handler attached only once. Later calls just set
            // IsEnabled, which also resumes it after StopMediaTimer.
            if (DtTimePosition == null)
            {
                DtTimePosition = new System.Windows.Threading.DispatcherTimer();
                DtTimePosition.Tick += new EventHandler(DtTimePosition_Tick);
                DtTimePosition.Interval = TimeSpan.FromSeconds(0.5);
                DtTimePosition.Start();
            }
            DtTimePosition.IsEnabled = true;
        }

        private void DtTimePosition_Tick(object sender, EventArgs e)
        {
            if (_waveOut == null || _reader == null)
            {
                return;
            }
            // While paused the reader's position does not change, so ticks leave TimePosition
            // alone.
            if (BlMediaPlayState)
            {
                TimePosition = _reader.CurrentTime.TotalMilliseconds;
            }
        }

        private void StopMediaTimer()
        {
            if (DtTimePosition != null)
            {
                // The timer is disabled, not discarded, so BeginMediaTimer can reuse it.
                DtTimePosition.IsEnabled = false;
            }
        }
        #endregion

        /// <summary>
        /// 放大有文字
        /// </summary>
        public void MaxWin()
        {
            try
            {
                // Sets ShowMax, resizes to the large pair and stops the name scroll, which runs
                // only in the small layout.
                this.ShowMax = true;
                Size newSize = GetDefaultSize();
                this.Width = newSize.Width;
                this.Height = newSize.Height;
                if (MusicNameStoryboard != null)
                {
                    MusicNameStoryboard.Stop();
                    MusicNameStoryboard = null;
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // The finally block still updates the selection decorator and the saved BlMaxWin
                // flag if resizing threw.
                this.CurrentCanvas.SetSelectorDecorator(true);
                (SwElement as SWMusicList).BlMaxWin = true;
            }
        }

        /// <summary>
        /// 缩小没有文字
        /// </summary>
        public void MinWin()
        {
            try
            {
                this.ShowMax = false;
                Size newSize = GetMinSize();
                this.Width = newSize.Width;
                this.Height = newSize.Height;
                //先获取文本长度
                lblName.UpdateLayout();
                double lblWidth = lblName.ActualWidth;

                MusicNameStoryboard = new Storyboard();
                DoubleAnimation animaFrom2To1 = new DoubleAnimation();
                // Slides Canvas.Left from 170 to minus the label width over 4 s, repeating
                // forever. A 300-wide label moves 470 units per loop and leaves fully to the left
                // before restarting.
                animaFrom2To1.From = 170;
                animaFrom2To1.To = -lblWidth;
                animaFrom2To1.Duration = new Duration(new TimeSpan(0, 0, 4));
                Storyboard.SetTarget(animaFrom2To1, lblName);
                Storyboard.SetTargetProperty(animaFrom2To1, new PropertyPath(Canvas.LeftProperty));
                MusicNameStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                MusicNameStoryboard.Children.Add(animaFrom2To1);
                MusicNameStoryboard.Begin();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // MinWin is also reached from the constructor, and the canvas is touched only when
                // one is present.
                if (this.CurrentCanvas != null)
                {
                    this.CurrentCanvas.SetSelectorDecorator(true);
                }
                (SwElement as SWMusicList).BlMaxWin = false;
            }
        }

        /// <summary>
        /// 关闭展示窗口
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();
            // Also closes the volume popup opened by btnMediaVoice_Click.
            popMediaVoice.IsOpen = false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();
            StopMediaTimer();
            if (_waveOut != null)
            {
                // The handler is removed before disposal, so no end-of-track logic runs against a
                // disposed device.
                _waveOut.PlaybackStopped -= mediaVideo_MediaEnded;
                _waveOut.Dispose();
                if (_reader != null)
                {
                    _reader.Dispose();
                }
                //资源回收
                _waveOut = null;
                // Nulling both fields makes the timer tick and VolumeSlider_ValueChanged return
                // early from now on.
                _reader = null;
                GC.Collect();
            }
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
        }

        public override Size GetDefaultSize()
        {
            return new Size(MaxModeWidth, MaxModeHeight);
        }

        public Size GetMinSize()
        {
            return new Size(MiniModeWidth, MiniModeHeight);
        }

        public override void Frozen()
        {
            base.Frozen();
            // Pauses unless the element is set to keep playing, and always pauses in question
            // mode. Stopping, rather than pausing, the name storyboard resets the label, and
            // Unfrozen begins it again from 170.
            if (!(this.SwElement as SWMusicList).BlKeepPlaying || StartupManager.Instance.Mode == AppStartupMode.QuestionMode)
            {
                PauseMedia();
                if (!ShowMax)
                {
                    if (this.MusicNameStoryboard != null)
                    {
                        this.MusicNameStoryboard.Stop();
                    }
                }
            }
        }

        public override void Unfrozen()
        {
            base.Unfrozen();
            // Auto-play elements in teaching mode restart the selected track from its beginning.
            // Otherwise the reader is re-seeked to TimePosition without resuming playback.
            if ((this.SwElement as SWMusicList).BlAutoPlaying && StartupManager.Instance.IsTeaching)
            {
                StartPlayMedia();
            }
            else
            {
                if (this._reader == null)
                {
                    return;
                }
                // TimePosition can trail the reader by up to one timer interval, so this seek may
                // step back by up to half a second.
                this._reader.CurrentTime = TimeSpan.FromMilliseconds(this.TimePosition);
                if (!ShowMax)
                {
                    if (this.MusicNameStoryboard != null)
                    {
                        this.MusicNameStoryboard.Begin();
                    }
                }
            }
        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            // Moves the element between page ratios. 16:9 and 4:3 differ by a 240 shift in X; a
            // 1:1 page scales both axes. For example, From16_9To1_1 turns X 400, Y 100 into X 300,
            // Y (100 + 180) * 0.75 = 210. From4_3To1_1 turns X 300, Y 135 into X 400, Y 0. Other
            // types leave the position unchanged.
            switch (type)
            {
                case PageConvertRatioType.From16_9To4_3:
                    this.SwElement.DblX -= 240;
                    break;
                case PageConvertRatioType.From16_9To1_1:
                    this.SwElement.DblY = (this.SwElement.DblY + 180) * 0.75;
                    this.SwElement.DblX = this.SwElement.DblX * 0.75;
                    break;
                case PageConvertRatioType.From4_3To16_9:
                    this.SwElement.DblX += 240;
                    break;
                case PageConvertRatioType.From4_3To1_1:
                    this.SwElement.DblX = this.SwElement.DblX * 4 / 3;
                    this.SwElement.DblY = (this.SwElement.DblY - 135) * 4 / 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // After OnRelease there is no device, so volume changes are ignored.
            if (_waveOut == null)
            {
                return;
            }
            // Reads VolumePosition rather than the event value, then narrows it to float for
            // WaveOut.
            _waveOut.Volume = (float)VolumePosition;
        }
    }
}
