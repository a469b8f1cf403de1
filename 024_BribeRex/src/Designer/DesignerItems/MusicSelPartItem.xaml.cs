/*
 * Hosts a designer item that plays a list of music segments in sequence, waiting before each
 * segment and letting the user reorder, edit and delete segments. PlayMusic resolves the current
 * index on the SWMusicPartList, then queues a background task that counts down the segment's play
 * interval and has the UI thread load and start the player at the segment's start point. The
 * player's end callback advances the index and calls PlayMusic again. A manual reset event lets
 * only one countdown run at a time, and a generation counter drops any queued task that a newer
 * call has replaced. Reorders and edits are renumbered by RefreshList and recorded with the
 * history helper.
 */
using GalaSoft.MvvmLight.CommandWpf;
using BribeRex.Common;
using BribeRex.Common.MusicDrop;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.MusicSelPart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.PreviewMedia;
using TalmeRen.PreviewMedia.UI;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// MusicSelPartItem.xaml 的交互逻辑
    /// </summary>
    public partial class MusicSelPartItem : DesignerItem
    {
        private SWMusicPartList swList;
        /// <summary>
        /// Created signaled, so the first queued playback task passes WaitOne at once; each task
        /// resets it while it runs and sets it again when it finishes or is cancelled.
        /// </summary>
        private ManualResetEvent manualResetEvent = new ManualResetEvent(true);
        private NAudioPlayer player;
        /// <summary>
        /// Cleared by Pause and Stop; the countdown loop polls it every 100 ms, so clearing it
        /// cancels a pending wait.
        /// </summary>
        private bool isPlaying;
        /// <summary>
        /// True once the player holds a loaded segment, so the play button resumes it rather than
        /// starting the current segment again; Stop and PlayEnd clear it.
        /// </summary>
        private bool isInitial;
        /// <summary>
        /// 音乐单元的当前选择项
        /// </summary>
        private ListBoxItem currentDragItem;
        /// <summary>
        /// 拖拽管理
        /// </summary>
        private MusicItemAdornerManager adornerManager;
        /// <summary>
        /// Press position relative to the item's DragView part; null means no drag is pending.
        /// </summary>
        private Point? downPoint;
        private System.Windows.Data.CollectionViewSource MusicViewSource;
        /// <summary>
        /// 记录旧的播放间隔
        /// </summary>
        private decimal oldPlayInterval;
        /// <summary>
        /// Not read or written by the code shown.
        /// </summary>
        private bool isStopWait;
        /// <summary>
        /// Raised by each PlayMusic call; a wait task that finds a newer value has been superseded.
        /// </summary>
        private int playGeneration;

        public MusicSelPartItem(SWMusicPartList sWMusicList)
        {
            InitializeComponent();
            // The adorner manager draws the floating copy of a dragged list item over
            // lstMusicMenu.
            adornerManager = new MusicItemAdornerManager(lstMusicMenu);
            player = new NAudioPlayer();
            // When a segment finishes, PlayEnd moves on to the next one.
            player.PlayEnded = PlayEnd;
            swList=sWMusicList;
            SwElement = sWMusicList;
            // The CollectionViewSource is declared as a XAML resource; its view is refreshed in
            // RefreshList after reordering.
            MusicViewSource = this.FindResource("MusicSource") as CollectionViewSource;


            MusicViewSource.Source = swList.LstSwMusicPart;
            SetBinding();

        }

        /// <summary>
        /// Advances to the next segment and clears isInitial so PlayMusic loads the new file; past
        /// the last segment, PlayMusic stops and clamps the index.
        /// </summary>
        private void PlayEnd(object sender, EventArgs e)
        {
           swList.IntCurrentPlayIndex++;
            isInitial = false;
            PlayMusic();
        }


        #region 重载方法

        public override void ClosePopup()
        {
            base.ClosePopup();
            popMediaVoice.IsOpen = false;
        }

        public override void OnRelease()
        {
            base.OnRelease();
            // The player is nulled after stopping; a countdown task that finishes later checks for
            // null on the UI thread before using it.
            player.StopMedia();
            player = null;

        }


        public override void SetDynamicAssignment()
        {

        }

        public override void Frozen()
        {
            base.Frozen();

            // Only active playback is paused, so a frozen item that was idle is not started by
            // Unfrozen.
            if (isPlaying)
            {
                player.PauseMedia();
            }
        }

        public override void Unfrozen()
        {
            base.Unfrozen();

            if (isPlaying)
            {
                player.PlayMedia(false);
            }
        }

        public override Size GetDefaultSize()
        {
            return new Size(442, 520);
        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            // Shifts or scales the stored position for a page aspect change. For example, with
            // 16:9 to 4:3, DblX 400 and DblY 100 become 300 and (100 + 180) × 0.75 = 210.
            switch (type)
            {
                case PageConvertRatioType.Type16_9_to_16_10:
                    SwElement.DblX = SwElement.DblX - 240;
                    break;
                case PageConvertRatioType.Type16_9_to_4_3:

                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    break;
                case PageConvertRatioType.Type16_9_to_D:
                    SwElement.DblX = SwElement.DblX + 240;
                    break;
                case PageConvertRatioType.Type4_3_to_16_9:
                    SwElement.DblX = SwElement.DblX * (16.0 / 12.0);
                    SwElement.DblY = (SwElement.DblY - 135) * (16.0 / 12.0);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 暂停
        /// </summary>
        void Pause()
        {
            // Clearing isPlaying also stops a running countdown. During a wait nothing is loaded
            // in the player yet, so PauseMedia is skipped.
            isPlaying = false;
            imgPlay.ImageSource = this.FindResource("drawingImage_icon_MusicSelPart_Bofang") as ImageSource;
            if (swList.IsWaiting)
            {
                return;
            }
            player.PauseMedia();
        }

        public void Stop()
        {
            // isInitial is cleared so the next play press reloads the current segment through
            // PlayMusic instead of resuming.
            isInitial = false;
            isPlaying = false;
            player.StopMedia();
            imgPlay.ImageSource = this.FindResource("drawingImage_icon_MusicSelPart_Bofang") as ImageSource; ;
        }

        /// <summary>
        /// 播放音乐
        /// </summary>
        void PlayMusic()
        {
            // An index past the end means the last segment finished; playback stops and the index
            // stays on the last item. With 3 segments, index 3 becomes 2.
            if (swList.IntCurrentPlayIndex >= swList.LstSwMusicPart.Count)
            {
                Stop();
                swList.IntCurrentPlayIndex = swList.LstSwMusicPart.Count - 1;
                return;
            }
            if (swList.IntCurrentPlayIndex < 0)
            {
                Stop();
                swList.IntCurrentPlayIndex = 0;
                return;
            }
            
            SWMusicPart music = swList.LstSwMusicPart[swList.IntCurrentPlayIndex];

            // CurrentPlayMusic is set on the UI thread because PlayMusic can also run from the
            // player's end callback.
            Application.Current.Dispatcher.Invoke(() =>
            {
                swList.CurrentPlayMusic = music;

            });

            imgPlay.ImageSource = this.FindResource("drawingImage_icon_MusicSelPart_Zanting") as ImageSource;
            // The interval is in seconds. For example, 2.5 gives 2500 ms, which is 25 loop passes
            // of 100 ms before the segment starts.
            int waitTime = (int)(music.DecPlayInterval * 1000); //毫秒
            // Each call takes a new generation number. A task compares its number with the latest
            // after waiting, so only the newest queued task plays.
            int generation = Interlocked.Increment(ref playGeneration);

            Task task = new Task(() =>
            {
                // Blocks until any earlier countdown or load has finished and set the event.
                manualResetEvent.WaitOne();
                // A newer PlayMusic call replaced this one while it was queued.
                if (generation != Volatile.Read(ref playGeneration))
                {
                    return;
                }
                // Claims the event so later tasks queue behind this one until it is set again.
                manualResetEvent.Reset();
                isPlaying = true;
                while (waitTime > 0)
                {
                    swList.IsWaiting = true;
                    TimeSpan ts = TimeSpan.FromMilliseconds(waitTime);
                    // Shows only the seconds field of the remaining time. For example, 2500 ms
                    // displays as 02.
                    string seconds = ts.ToString(@"ss");
                    ShowPlayingTitle($"等待下一段( {seconds} s)");
                  
                    Thread.Sleep(100);
                    waitTime -= 100;
                    // A Pause or Stop during the countdown ends the wait, clears the title and
                    // waiting flag, and releases the event for the next task.
                    if (!isPlaying)
                    {
                        ShowPlayingTitle("");
                        swList.IsWaiting = false;
                        manualResetEvent.Set();
                        return;
                    }
                }
                if (isPlaying)
                {
                    // Loading, seeking and starting the player run on the UI thread. The end point
                    // is passed to InitialPlay, and the position is set to the segment's start
                    // before PlayMedia.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        isInitial = true;
                        if (player==null)
                        {
                            return;
                        }
                        player.InitialPlay(music.StrPath, music.DblEndTimePoint);
                        swList.IsWaiting = false;
                        swList.IntCurrentPlayTitle = music.StrFileName;
                        player.SetPosition(music.DblStartTimePoint);
                        player.PlayMedia(false);

                    });
                }

                // Reached after the segment starts or after isPlaying was cleared while the loop
                // finished, so the next queued task can proceed.
                manualResetEvent.Set();
            });
            task.Start();
        }

        /// <summary>
        /// Marshals to the UI thread because the countdown calls it from the background task. The
        /// countdown text reuses the same title property that later shows the file name.
        /// </summary>
        private void ShowPlayingTitle(string title)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                swList.IntCurrentPlayTitle = title;

            });
        }

        /// <summary>
        /// Double-clicking a segment other than the current one stops playback and starts that
        /// segment; double-clicking the current segment does nothing.
        /// </summary>
        private void ThumbAction_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null) return;
            SWMusicPart data = thumb.DataContext as SWMusicPart;
            if (swList.IntCurrentPlayIndex == data.IntIndex)
                return;
            Stop();
            swList.IntCurrentPlayIndex = data.IntIndex;
            PlayMusic();
        }


        /// <summary>
        /// Records where the press landed inside the item's DragView part.
        /// MoveThumb_PreviewMouseMove starts a drag only once the pointer has moved far enough from
        /// this point.
        /// </summary>
        private void MoveThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                SWMusicPart data = (sender as Thumb).DataContext as SWMusicPart;
                int index = swList.LstSwMusicPart.IndexOf(data);
                currentDragItem = lstMusicMenu.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                FrameworkElement dragView = currentDragItem.Template.FindName("DragView", currentDragItem) as FrameworkElement;
                //设置鼠标离子元素的位置
                downPoint = e.GetPosition(dragView);

            }
            else
            {
                downPoint = null;
                currentDragItem = null;
            }
        }

        private void MoveThumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            downPoint = null;
            currentDragItem = null;
        }

        #region 拖拽代码
        /// <summary>
        /// Called repeatedly while DoDragDrop runs. The adorner follows the cursor position read
        /// with GetCursorPos, which is in screen coordinates.
        /// </summary>
        private void Item_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            Win32APIHelper.Point p = new Win32APIHelper.Point();
            Win32APIHelper.GetCursorPos(ref p);
            Point p2 = new Point(p.X, p.Y);
            adornerManager.UpdateAdorner(p2);
        }

        private void MoveThumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {

            // IsDragging stops a nested drag from starting, because DoDragDrop does not return
            // until the drop ends.
            if (e.LeftButton == MouseButtonState.Pressed && downPoint != null && !adornerManager.IsDragging)
            {
                FrameworkElement dragScrollView = currentDragItem.Template.FindName("DragView", currentDragItem) as FrameworkElement;
                //设置鼠标离子元素的位置
                Point mousePoint = e.GetPosition(dragScrollView);

                // A move of more than 5 units from the press point counts as a drag; smaller moves
                // leave clicks and double-clicks to work.
                if ((mousePoint - downPoint.Value).Length > 5)
                {
                    try
                    {
                        currentDragItem.QueryContinueDrag += new QueryContinueDragEventHandler(Item_QueryContinueDrag);
                        //防止分离多个元素
                        downPoint = null;
                        adornerManager.IsDragging = true;
                        //添加拖拽元素
                        adornerManager.AddAdorner(dragScrollView, mousePoint);
                        //设置其他项可放置
                        SetItemAllowDrop(currentDragItem, true);
                        // DoDragDrop blocks until the drop or cancel. The finally block then
                        // restores opacity and drop targets, removes the adorner and unhooks the
                        // handler even if a drop handler throws.
                        DragDrop.DoDragDrop(currentDragItem, currentDragItem, DragDropEffects.Move);

                    }
                    finally
                    {
                        adornerManager.IsDragging = false;
                        SetItemAllowDrop(currentDragItem, false);
                        adornerManager.RemoveAdorner();
                        currentDragItem.QueryContinueDrag -= new QueryContinueDragEventHandler(Item_QueryContinueDrag);
                    }
                }
            }
        }


        /// <summary>
        /// The dragged item is dimmed to 0.4 during the drag and never accepts a drop onto itself.
        /// Containers that ContainerFromIndex returns as null are skipped.
        /// </summary>
        private void SetItemAllowDrop(ListBoxItem currentItem, bool allowDrop)
        {

            //如果是拖拽开始，设置标签项半透明
            currentItem.Opacity = allowDrop ? 0.4 : 1;
            //设置拖拽出来的标签项为不可放置
            currentItem.AllowDrop = false;
            //设置除当前标签项外，其他标签项为可放置，如果是拖拽结束，此设置为可以操作
            for (int i = 0; i < this.lstMusicMenu.Items.Count; i++)
            {
                ListBoxItem item = this.lstMusicMenu.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (item != null && item != currentItem)
                {
                    item.AllowDrop = allowDrop;
                }
            }

        }

        private void DragUpView_PreviewDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            Grid grid = sender as Grid;
            //绘制拖拽的提示框
            (grid.Children[0] as Rectangle).Fill = Application.Current.FindResource("C1_Brush") as SolidColorBrush;

        }

        private void DragUpView_PreviewDragLeave(object sender, System.Windows.DragEventArgs e)
        {
            Grid grid = sender as Grid;
            Rectangle border = grid.Children[0] as Rectangle;
            // DragLeave restores the zone's resting fill: the after zone goes back to its grey,
            // and other zones go back to transparent.
            string color = "Transparent";
            if (grid.Name == "DragAfterView")
                color = "#e5e6e7";

            border.Fill =
                new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString(color));
        }

        private void DragUpView_PreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            // Reorders using the item captured at mouse-down. For example, with A, B, C, D,
            // dropping A on C's DragFirstView removes A and inserts it at 1, giving B, A, C, D
            // with new index 1.
            SWMusicPart data = currentDragItem.DataContext as SWMusicPart;
            int oldindex = swList.LstSwMusicPart.IndexOf(data);

            Grid grid = sender as Grid;
            if (grid.DataContext is SWMusicPart targetData)
            {
                int targetIndex = swList.LstSwMusicPart.IndexOf(targetData);
                var tempNewIndex = targetIndex;
                //放在前
                if (grid.Name == "DragFirstView")
                {
                    // Dropping just before the item that already follows the dragged one would
                    // leave the order unchanged, so nothing moves.
                    if (oldindex != targetIndex - 1)
                    {
                        swList.LstSwMusicPart.Remove(data);

                        // Removing an item that sat before the target shifts the target down one
                        // place, so the insert and recorded index use targetIndex - 1.
                        if (oldindex < targetIndex)
                        {
                            tempNewIndex = targetIndex - 1;
                            swList.LstSwMusicPart.Insert(targetIndex - 1, data);
                        }
                        else
                        {
                            swList.LstSwMusicPart.Insert(targetIndex, data);
                        }
                    }

                }
                else if (grid.Name == "DragAfterView")//放在后
                {
                    // For DragAfterView with A, B, C, D, dragging D after B removes D and inserts
                    // it at 2, giving A, B, D, C. When the item came from before the target, the
                    // target has shifted down, so inserting at targetIndex already lands after it.
                    if (oldindex != targetIndex + 1)
                    {
                        swList.LstSwMusicPart.Remove(data);
                        if (oldindex < targetIndex)
                        {
                            swList.LstSwMusicPart.Insert(targetIndex, data);
                        }
                        else
                        {
                            tempNewIndex = targetIndex + 1;
                            swList.LstSwMusicPart.Insert(targetIndex + 1, data);
                        }
                    }

                }

                // The history entry stores the moved part's ID with its old and new positions.
                ServiceRegistry.HistoryHelper.AddHistory(new UpdateMusicSelPartItemOperaterParam()
                {
                    ID = data.ID,
                    OldIndex = oldindex,
                    NewIndex = tempNewIndex,
                });
            }
            RefreshList();

        }

        /// <summary>
        /// Rewrites each IntIndex to match list order. BtnEdit_Click and double-click selection
        /// rely on IntIndex being the current position.
        /// </summary>
        public void RefreshList()
        {
            for (int i = 0; i < swList.LstSwMusicPart.Count; i++)
            {
                swList.LstSwMusicPart[i].IntIndex = i;
            }
            MusicViewSource.View?.Refresh();
            // With nothing playing, the index is only clamped. An empty list clamps it to -1.
            if (swList.CurrentPlayMusic == null)
            {
                if (swList.IntCurrentPlayIndex >= swList.LstSwMusicPart.Count)
                {
                    swList.IntCurrentPlayIndex = swList.LstSwMusicPart.Count - 1;
                }
            }
            else
            {
                // Keeps the current index on the segment that is playing, wherever the reorder
                // moved it.
                swList.IntCurrentPlayIndex = swList.LstSwMusicPart.IndexOf(swList.CurrentPlayMusic);
            }
        }
        #endregion

        #region 按钮事件

        private void BtnPlay_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Toggles play and pause. A loaded segment resumes in the player; otherwise PlayMusic
            // starts the current segment, treating a negative index as the first.
            if (!isPlaying)
            {
                isPlaying = true;
                if (isInitial)
                {
                    player.PlayMedia(false);
                    imgPlay.Dispatcher.Invoke(() =>
                    {
                        imgPlay.ImageSource = this.FindResource("drawingImage_icon_MusicSelPart_Zanting") as ImageSource;
                    });
                }
                else
                {
                    if (swList.IntCurrentPlayIndex < 0)
                    {
                        swList.IntCurrentPlayIndex = 0;
                    }
                    PlayMusic();
                }
            }
            else
            {
                Pause();
            }
        }

        private void btnMediaVoice_Click(object sender, RoutedEventArgs e)
        {
            popMediaVoice.IsOpen = true;
        }

        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (player != null)
            {
                player.SetVolume((float)swList.DblVolumn);
                // Maps volume 0–1 to a top margin of 100 down to 0 for the volume label, capped at
                // 80. For example, 0.3 gives 70, and 0.1 gives 90, which is capped to 80.
                double value = 100 - swList.DblVolumn * 100 / 1;
                if (value > 80) value = 80;
                tbVolume.Margin = new Thickness(-8, value, 0, 0);
            }
        }

        private void BtnShowPlayInterver_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            // Playback is paused before the part is removed through the designer page.
            Pause();
            SWMusicPart data = btn.DataContext as SWMusicPart;
            if (data == null)
                return;
            ServiceRegistry.DesignerPage.RemoveMusicSelPart(data.ID,true);
        }

        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            Pause();
            SWMusicPart data = btn.DataContext as SWMusicPart;
            if (data == null)
                return;
            // The old start and end are kept so a history entry is added only if the dialog
            // changed them.
            double oldStart = data.DblStartTimePoint;
            double oldEnd = data.DblEndTimePoint;

            WinMusicSelPart win = new WinMusicSelPart(data);
            bool? b = win.ShowDialog();
            
            if (b == true)
            {
                // The dialog's result replaces the list entry at the part's IntIndex, which
                // RefreshList keeps in line with list order.
                swList.LstSwMusicPart[data.IntIndex] = win.VM;

                

                if (oldStart != swList.LstSwMusicPart[data.IntIndex].DblStartTimePoint
                    || oldEnd != swList.LstSwMusicPart[data.IntIndex].DblEndTimePoint)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new UpdateMusicSelPartItemOperaterParam()
                    {
                        ID = data.ID,
                        OldStartTime = oldStart,
                        OldEndTime = oldEnd,
                        NewStartTime = swList.LstSwMusicPart[data.IntIndex].DblStartTimePoint,
                        NewEndTime = swList.LstSwMusicPart[data.IntIndex].DblEndTimePoint,
                    });
                }
            }
            
        }

        private void BtnLast_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // At the first segment the previous button does nothing; it does not wrap.
            if(swList.IntCurrentPlayIndex == 0)
            {
                return;
            }
            Stop();
            swList.IntCurrentPlayIndex--;
            PlayMusic();
        }

        private void BtnNext_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // At the last segment the index is set to -1, so the increment below wraps to 0. With
            // 4 segments, index 3 becomes 0.
            if(swList.IntCurrentPlayIndex== swList.LstSwMusicPart.Count-1)
            {
                swList.IntCurrentPlayIndex = -1;
            }
            Stop();

            swList.IntCurrentPlayIndex++;
            PlayMusic();
        }
        #endregion

        private void PopSetPlayInterver_Closed(object sender, EventArgs e)
        {
            Popup pop = sender as Popup;
            if (pop == null)
                return;
            SWMusicPart data = pop.DataContext as SWMusicPart;
            if (data == null)
                return;
            // Compares with the interval captured when the popup opened, so one history entry
            // covers the whole edit and none is added if the value is unchanged.
            if (oldPlayInterval != data.DecPlayInterval)
            {
                ServiceRegistry.HistoryHelper.AddHistory(new UpdateMusicSelPartItemOperaterParam()
                {
                    ID = data.ID,
                    OldPlayInterval = oldPlayInterval,
                    NewPlayInterval = data.DecPlayInterval,
                });
            }
        }

        private void PopSetPlayInterver_Opened(object sender, EventArgs e)
        {
            Popup pop = sender as Popup;
            if (pop == null)
                return;
            SWMusicPart data = pop.DataContext as SWMusicPart;
            if (data == null)
                return;
            oldPlayInterval = data.DecPlayInterval;
        }

        private void MusicSelPartItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The volume popup is closed whenever the item is resized.
            popMediaVoice.IsOpen = false;
        }
    }
}
