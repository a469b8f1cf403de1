/*
 * A designer canvas item that plays the tracks of an SWMusicList through the mediaVideo element,
 * with a progress slider, saved locations, previous/next buttons and a small and a large layout.
 * Most playback goes through PlayMedia and PauseMedia, which pair the media call with enabling or
 * disabling a half-second DispatcherTimer that copies the media position into TimePosition, and
 * then set BlMediaPlayState, whose setter swaps the play/pause icon and starts or stops the image
 * rotation. A left-button drag on the slider pauses playback and sets blUserSetPosition, and
 * mouse-up seeks to TimePosition and plays. Track changes write SelectedSwMusic on the shared
 * SWMusicList before loading the Uri, and MediaOpened then resets TimePosition and
 * TotalTimePosition. Window-state changes and location adds or removes push operation parameters
 * to the history helper, and Frozen/Unfrozen pause or resume according to the list's flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.Designer.DesignerItems
{
    public partial class MusicListItemOld : DesignerItem
    {
        /// <summary>
        /// Created once by BeginMediaTimer and afterwards only enabled or disabled, never replaced;
        /// while enabled it ticks every 0.5 seconds.
        /// </summary>
        private DispatcherTimer DtTimePosition;
        /// <summary>
        /// Rotation storyboard for image; RotateChangPian builds a new one each time and Stop
        /// clears and nulls it.
        /// </summary>
        private Storyboard storyChangPian;
        /// <summary>
        /// True from a left-button drag on the progress slider until mouse-up; while set,
        /// ValueChanged keeps the timer off so ticks cannot overwrite the dragged value.
        /// </summary>
        private bool blUserSetPosition;
        /// <summary>
        /// Marquee storyboard for lblName in the small layout; MinWin creates it and MaxWin stops
        /// and nulls it.
        /// </summary>
        private Storyboard MusicNameStoryboard;
        private bool blMediaPlayState;

        /// <summary>
        /// The setter calls ChangePlayActionVisual before storing the value, so every assignment,
        /// even of an unchanged value, resets the icon; setting true twice restarts the rotation
        /// from 0 degrees.
        /// </summary>
        public bool BlMediaPlayState
        {
            get { return blMediaPlayState; }
            set
            {
                ChangePlayActionVisual(value);
                blMediaPlayState = value;
            }
        }

        /// <summary>
        /// True for the large layout; MaxWin and MinWin set it, and Frozen/Unfrozen read it to
        /// decide whether the marquee applies.
        /// </summary>
        public bool ShowMax
        {
            get { return (bool)GetValue(ShowMaxProperty); }
            set { SetValue(ShowMaxProperty, value); }
        }

        public static readonly DependencyProperty ShowMaxProperty =
            DependencyProperty.Register("ShowMax", typeof(bool), typeof(MusicListItemOld), new PropertyMetadata(true));

        /// <summary>
        /// The voice button only ever sets this to true.
        /// </summary>
        public bool OpenVoicePopup
        {
            get { return (bool)GetValue(OpenVoicePopupProperty); }
            set { SetValue(OpenVoicePopupProperty, value); }
        }

        public static readonly DependencyProperty OpenVoicePopupProperty =
            DependencyProperty.Register("OpenVoicePopup", typeof(bool), typeof(MusicListItemOld), new PropertyMetadata(false));

        /// <summary>
        /// Current playback position in milliseconds: the timer tick and MediaOpened write it,
        /// while slider mouse-up, location adding and Unfrozen read it for seeking or storing.
        /// </summary>
        public double TimePosition
        {
            get { return (double)GetValue(TimePositionProperty); }
            set { SetValue(TimePositionProperty, value); }
        }

        public static readonly DependencyProperty TimePositionProperty =
            DependencyProperty.Register("TimePosition", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(0d));

        /// <summary>
        /// Track length in milliseconds, taken from NaturalDuration when media opens.
        /// </summary>
        public double TotalTimePosition
        {
            get { return (double)GetValue(TotalTimePositionProperty); }
            set { SetValue(TotalTimePositionProperty, value); }
        }

        public static readonly DependencyProperty TotalTimePositionProperty =
            DependencyProperty.Register("TotalTimePosition", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(0d));

        public double VolumePosition
        {
            get { return (double)GetValue(VolumePositionProperty); }
            set { SetValue(VolumePositionProperty, value); }
        }

        public static readonly DependencyProperty VolumePositionProperty =
            DependencyProperty.Register("VolumePosition", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(0.5));

        /// <summary>
        /// Holds the icon resource chosen by ChangePlayActionVisual.
        /// </summary>
        public Visual PlayActionVisual
        {
            get { return (Visual)GetValue(PlayActionVisualProperty); }
            set { SetValue(PlayActionVisualProperty, value); }
        }

        public static readonly DependencyProperty PlayActionVisualProperty =
            DependencyProperty.Register("PlayActionVisual", typeof(Visual), typeof(MusicListItemOld), new PropertyMetadata(null));

        /// <summary>
        /// Small-layout width, 202 by default; GetMinSize pairs it with MiniModeHeight (140).
        /// </summary>
        public double MiniModeWidth
        {
            get { return (double)GetValue(MiniModeWidthProperty); }
            set { SetValue(MiniModeWidthProperty, value); }
        }

        public static readonly DependencyProperty MiniModeWidthProperty =
            DependencyProperty.Register("MiniModeWidth", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(202d));

        public double MiniModeHeight
        {
            get { return (double)GetValue(MiniModeHeightProperty); }
            set { SetValue(MiniModeHeightProperty, value); }
        }

        public static readonly DependencyProperty MiniModeHeightProperty =
            DependencyProperty.Register("MiniModeHeight", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(140d));

        /// <summary>
        /// Large-layout width, 480 by default; GetDefaultSize pairs it with MaxModeHeight (520).
        /// </summary>
        public double MaxModeWidth
        {
            get { return (double)GetValue(MaxModeWidthProperty); }
            set { SetValue(MaxModeWidthProperty, value); }
        }

        public static readonly DependencyProperty MaxModeWidthProperty =
            DependencyProperty.Register("MaxModeWidth", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(480d));

        public double MaxModeHeight
        {
            get { return (double)GetValue(MaxModeHeightProperty); }
            set { SetValue(MaxModeHeightProperty, value); }
        }

        public static readonly DependencyProperty MaxModeHeightProperty =
            DependencyProperty.Register("MaxModeHeight", typeof(double), typeof(MusicListItemOld), new PropertyMetadata(520d));

        /// <summary>
        /// SwElement must be set before MinWin runs, because MinWin's finally block writes BlMaxWin
        /// back to it. ChangePlayActionVisual(false) shows the play icon without touching
        /// blMediaPlayState, and the item keeps the large default size unless the stored list says
        /// otherwise.
        /// </summary>
        public MusicListItemOld(SWMusicList sWMusicList)
        {
            InitializeComponent();
            SwElement = sWMusicList;
            SetBinding();
            mediaVideo.MediaOpened += mediaVideo_MediaOpened;
            mediaVideo.MediaEnded += mediaVideo_MediaEnded;
            ChangePlayActionVisual(false);
            if (!sWMusicList.BlMaxWin)
            {
                MinWin();
            }
        }

        /// <summary>
        /// Any mouse move with the left button held counts as a drag; PauseMedia disables the timer
        /// before the flag is raised.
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
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Re-enables the timer, seeks mediaVideo to TimePosition in milliseconds, clears the drag
        /// flag and plays, so playback resumes after every mouse-up even if it was paused before
        /// the drag.
        /// </summary>
        private void sliderMediaProgress_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                BeginMediaTimer();
                mediaVideo.Position = TimeSpan.FromMilliseconds(TimePosition);
                blUserSetPosition = false;
                PlayMedia();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Outside a user drag, value changes come from the timer itself and the timer is left
        /// running.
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
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Does nothing for an empty list. With no source loaded it selects and loads the first
        /// track, then flips BlMediaPlayState before branching; PlayMedia or PauseMedia then
        /// assigns the same value again, so the setter runs twice per click.
        /// </summary>
        private void btnPlayMedia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SWMusicList musicList = SwElement as SWMusicList;
                if (musicList.LstSwMusic.Count > 0)
                {
                    if (mediaVideo.Source == null)
                    {
                        musicList.SelectedSwMusic = musicList.LstSwMusic[0];
                        mediaVideo.Source = new Uri(musicList.SelectedSwMusic.StrPath);
                    }
                    BlMediaPlayState = !BlMediaPlayState;
                    if (BlMediaPlayState)
                    {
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
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Like the play button's first-track loading, but it only starts playback and never
        /// pauses; Unfrozen uses it for auto-play.
        /// </summary>
        private void StartPlayMedia()
        {
            try
            {
                SWMusicList musicList = SwElement as SWMusicList;
                if (musicList.LstSwMusic.Count > 0)
                {
                    if (mediaVideo.Source == null)
                    {
                        musicList.SelectedSwMusic = musicList.LstSwMusic[0];
                        mediaVideo.Source = new Uri(musicList.SelectedSwMusic.StrPath);
                    }
                    if (!BlMediaPlayState)
                    {
                        PlayMedia();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void btnMediaVoice_Click(object sender, RoutedEventArgs e)
        {
            OpenVoicePopup = true;
        }

        /// <summary>
        /// Stops the track and the timer, then advances. With three tracks, ending index 0 plays
        /// index 1, and ending index 2 clears the play state and, when BlLoop is set, reloads index
        /// 0 and plays. If the selected track is not in the list, IndexOf returns -1 and the first
        /// track plays.
        /// </summary>
        private void mediaVideo_MediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                mediaVideo.Stop();
                StopMediaTimer();
                SWMusicList musicList = SwElement as SWMusicList;
                int index = musicList.LstSwMusic.IndexOf(musicList.SelectedSwMusic);
                if (index < musicList.LstSwMusic.Count - 1)
                {
                    SWMusic nextMusic = musicList.LstSwMusic[index + 1];
                    musicList.SelectedSwMusic = nextMusic;
                    SetSource(nextMusic);
                    PlayMedia();
                }
                else
                {
                    BlMediaPlayState = false;
                    if (musicList.BlLoop)
                    {
                        SWMusic firstMusic = musicList.LstSwMusic[0];
                        musicList.SelectedSwMusic = firstMusic;
                        SetSource(firstMusic);
                        PlayMedia();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// NaturalDuration only has a TimeSpan once the length is known; otherwise both positions
        /// keep their old values.
        /// </summary>
        private void mediaVideo_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mediaVideo.NaturalDuration.HasTimeSpan)
                {
                    double totalMilliseconds = mediaVideo.NaturalDuration.TimeSpan.TotalMilliseconds;
                    TimePosition = 0d;
                    TotalTimePosition = totalMilliseconds;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Adds the current TimePosition as a saved location for the selected track. At seven or
        /// more locations it returns without feedback. A duplicate position is not added again, but
        /// a history entry with IsAdd true is still recorded.
        /// </summary>
        private void btnLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SWMusic music = (SwElement as SWMusicList).SelectedSwMusic;
                if (music != null)
                {
                    if (music.LstLocation.Count >= 7)
                    {
                        return;
                    }
                    double location = TimePosition;
                    if (!music.LstLocation.Contains(location))
                    {
                        music.LstLocation.Add(location);
                    }
                    // The history entry carries the list ID, the track file name and the position
                    // in milliseconds.
                    List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
                    operaterParams.Add(new MediaPositionOperaterParam
                    {
                        ID = SwElement.ID,
                        Type = SWElementType.MusicList,
                        Action = SWOperationAction.MediaLocation,
                        IsAdd = true,
                        Location = location,
                        MediaName = music.StrFileName
                    });
                    ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
                }
                else
                {
                    // With no selected track, the user is asked to pick and play a music file
                    // first.
                    ShowMessageBox.Show("请先选择一个音乐文件进行播放");
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// The button's DataContext is the boxed double location; List.Remove drops the first
        /// exactly equal value, which matches because entries were stored straight from
        /// TimePosition. The history entry records IsAdd false.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = sender as Button;
                SWMusic music = (SwElement as SWMusicList).SelectedSwMusic;
                if (button.DataContext != null && music != null)
                {
                    double location = (double)button.DataContext;
                    music.LstLocation.Remove(location);
                    List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
                    operaterParams.Add(new MediaPositionOperaterParam
                    {
                        ID = ID,
                        Type = SWElementType.MusicList,
                        Action = SWOperationAction.MediaLocation,
                        IsAdd = false,
                        Location = location,
                        MediaName = music.StrFileName
                    });
                    ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Clicking a saved location seeks there. If nothing is playing, it first reloads the
        /// selected track's source and plays, then sets Position to the stored milliseconds.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border border = sender as Border;
                if (border.DataContext != null)
                {
                    double location = (double)border.DataContext;
                    SWMusic music = (SwElement as SWMusicList).SelectedSwMusic;
                    if (music != null && !BlMediaPlayState)
                    {
                        mediaVideo.Source = new Uri(music.StrPath);
                        PlayMedia();
                    }
                    mediaVideo.Position = TimeSpan.FromMilliseconds(location);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// The thumb's DataContext is the SWMusic row, which becomes the selected and playing
        /// track.
        /// </summary>
        private void thumbAction_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SWMusic music = (sender as Thumb).DataContext as SWMusic;
            SetSource(music);
            PlayMedia();
        }

        /// <summary>
        /// Does not wrap: at index 0, or when the selection is not in the list (-1), nothing
        /// happens.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            SWMusicList musicList = SwElement as SWMusicList;
            int index = musicList.LstSwMusic.IndexOf(musicList.SelectedSwMusic);
            if (index > 0)
            {
                index--;
                SetSource(musicList.LstSwMusic[index]);
                PlayMedia();
            }
        }

        /// <summary>
        /// At the last index nothing happens; when the selection is not in the list, IndexOf gives
        /// -1 and the first track plays.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SWMusicList musicList = SwElement as SWMusicList;
            int index = musicList.LstSwMusic.IndexOf(musicList.SelectedSwMusic);
            if (index < musicList.LstSwMusic.Count - 1)
            {
                index++;
                SetSource(musicList.LstSwMusic[index]);
                PlayMedia();
            }
        }

        /// <summary>
        /// The history entry always records the change as "min" to "max", whatever the previous
        /// state was.
        /// </summary>
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            MaxWin();
            MediaWinOperaterParam operaterParam = new MediaWinOperaterParam
            {
                ID = ID,
                Type = SWElementType.MusicList,
                Action = SWOperationAction.MediaWinState,
                OldAttribute = "min",
                NewAttribute = "max"
            };
            ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            MinWin();
            MediaWinOperaterParam operaterParam = new MediaWinOperaterParam
            {
                ID = ID,
                Type = SWElementType.MusicList,
                Action = SWOperationAction.MediaWinState,
                OldAttribute = "max",
                NewAttribute = "min"
            };
            ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
        }

        /// <summary>
        /// Selection is written before the new Uri is assigned; opening the new source later fires
        /// MediaOpened, which resets TimePosition to 0.
        /// </summary>
        private void SetSource(SWMusic swMusic)
        {
            (SwElement as SWMusicList).SelectedSwMusic = swMusic;
            mediaVideo.Source = new Uri(swMusic.StrPath);
        }

        /// <summary>
        /// True shows the pause icon and starts the rotation; false shows the play icon and stops
        /// it. FindResource throws when a key cannot be found, so both keys must be reachable from
        /// this element.
        /// </summary>
        private void ChangePlayActionVisual(bool blPlayBegin)
        {
            if (blPlayBegin)
            {
                PlayActionVisual = FindResource("appbar_PauseCircleOutline_new") as Visual;
                RotateChangPian();
                return;
            }
            PlayActionVisual = FindResource("appbar_PlayCircleOutline_new") as Visual;
            Stop();
        }

        /// <summary>
        /// Stopping first keeps a single rotation running. The image's RenderTransform is replaced
        /// by a group holding exactly one RotateTransform, because the property path targets
        /// Children[0]. The angle goes from 0 to 360 every 2 seconds around the centre, forever.
        /// </summary>
        private void RotateChangPian()
        {
            Stop();
            storyChangPian = new Storyboard();
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new RotateTransform());
            image.RenderTransform = transformGroup;
            image.RenderTransformOrigin = new Point(0.5, 0.5);
            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = TimeSpan.FromSeconds(2d);
            animation.From = 0d;
            animation.To = 360d;
            animation.RepeatBehavior = RepeatBehavior.Forever;
            Storyboard.SetTarget(animation, image);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(RotateTransform.Angle)"));
            storyChangPian.Children.Add(animation);
            storyChangPian.Begin();
        }

        /// <summary>
        /// Stops and empties the storyboard, then nulls it so the next rotation builds a fresh one;
        /// when nothing runs, the call does nothing.
        /// </summary>
        private void Stop()
        {
            if (storyChangPian != null)
            {
                storyChangPian.Stop();
                storyChangPian.Children.Clear();
                storyChangPian = null;
            }
        }

        /// <summary>
        /// The state flag is set last; the first tick comes 0.5 seconds after enabling, by which
        /// time the flag is already true.
        /// </summary>
        private void PlayMedia()
        {
            mediaVideo.Play();
            BeginMediaTimer();
            BlMediaPlayState = true;
        }

        private void PauseMedia()
        {
            mediaVideo.Pause();
            StopMediaTimer();
            BlMediaPlayState = false;
        }

        /// <summary>
        /// The first call creates, hooks and starts the timer; later calls only set IsEnabled,
        /// which restarts a disabled DispatcherTimer.
        /// </summary>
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
        /// Copies the position only while playing and while the length is known; for example, 83.5
        /// seconds in gives TimePosition 83500.
        /// </summary>
        private void DtTimePosition_Tick(object sender, EventArgs e)
        {
            if (BlMediaPlayState)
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
        /// Restores the default size and stops the marquee. The finally block runs even after an
        /// error, so the selector decorator is refreshed and BlMaxWin is stored as true in every
        /// case.
        /// </summary>
        public void MaxWin()
        {
            try
            {
                ShowMax = true;
                Size size = GetDefaultSize();
                Width = size.Width;
                Height = size.Height;
                if (MusicNameStoryboard != null)
                {
                    MusicNameStoryboard.Stop();
                    MusicNameStoryboard = null;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
            finally
            {
                CurrentCanvas.SetSelectorDecorator(true);
                (SwElement as SWMusicList).BlMaxWin = true;
            }
        }

        /// <summary>
        /// UpdateLayout forces a layout pass so lblName.ActualWidth is current before the marquee
        /// is built. The name slides from Canvas.Left 170 to minus its width over 4 seconds,
        /// repeating; a 120-wide name travels 290 units per pass.
        /// </summary>
        public void MinWin()
        {
            try
            {
                ShowMax = false;
                Size size = GetMinSize();
                Width = size.Width;
                Height = size.Height;
                lblName.UpdateLayout();
                double nameWidth = lblName.ActualWidth;
                MusicNameStoryboard = new Storyboard();
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 170d;
                animation.To = -nameWidth;
                animation.Duration = new Duration(new TimeSpan(0, 0, 4));
                Storyboard.SetTarget(animation, lblName);
                Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.LeftProperty));
                MusicNameStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                MusicNameStoryboard.Children.Add(animation);
                MusicNameStoryboard.Begin();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
            finally
            {
                // CurrentCanvas is checked for null before the decorator is refreshed; BlMaxWin is
                // stored as false either way.
                if (CurrentCanvas != null)
                {
                    CurrentCanvas.SetSelectorDecorator(true);
                }
                (SwElement as SWMusicList).BlMaxWin = false;
            }
        }

        /// <summary>
        /// Closes the media and clears its source, then forces a garbage collection with
        /// GC.Collect.
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();
            if (mediaVideo != null)
            {
                mediaVideo.Close();
                mediaVideo.Source = null;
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

        /// <summary>
        /// Pauses unless the list has BlKeepPlaying set, and Preview mode always pauses; in the
        /// small layout the marquee is stopped as well.
        /// </summary>
        public override void Frozen()
        {
            base.Frozen();
            if (!(SwElement as SWMusicList).BlKeepPlaying || StartupManager.Instance.Mode == AppStartupMode.Preview)
            {
                PauseMedia();
                if (!ShowMax && MusicNameStoryboard != null)
                {
                    MusicNameStoryboard.Stop();
                }
            }
        }

        /// <summary>
        /// Auto-play needs both BlAutoPlaying and teaching mode, and it returns early, skipping the
        /// seek and the marquee restart. Otherwise it seeks back to the saved TimePosition without
        /// resuming playback and, in the small layout, restarts the marquee from its beginning.
        /// </summary>
        public override void Unfrozen()
        {
            base.Unfrozen();
            if ((SwElement as SWMusicList).BlAutoPlaying && StartupManager.Instance.IsTeaching)
            {
                StartPlayMedia();
                return;
            }
            mediaVideo.Position = TimeSpan.FromMilliseconds(TimePosition);
            if (!ShowMax && MusicNameStoryboard != null)
            {
                MusicNameStoryboard.Begin();
            }
        }
    }
}
