/*
 * Runs a small floating countdown and count-up timer window. One System.Timers.Timer ticks once a
 * second and posts each tick to the UI thread, where timer_Elapsed either counts down the four
 * countdown digit properties (tab index 1) or counts up the hour, minute and second properties
 * (tab index 3). Holding a digit button starts a background thread that repeats a wrap-around step
 * every 200 ms until the button is released. After a drag or resize, the window takes as Owner the
 * window from ScreenHelper.Instance.WinBoards on the same monitor and is clamped inside that
 * monitor. WinMaximization switches between a black view that covers every monitor and the saved
 * normal bounds, and MinimizeSecond counts the ticks before the controls collapse to a compact
 * badge.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System;
using TalmeRen.Utilities;
using System.Threading;
using System.Timers;
using System.Windows.Interop;

namespace TalmeRen.SmallTools.UI.MainWindow
{
    /// <summary>
    /// WinShuttleTimer.xaml 的交互逻辑
    /// </summary>
    public partial class WinShuttleTimer : Window
    {
        #region 动态属性

        /// <summary>
        /// The code sets this false when maximizing and after the idle ticks in timer_Elapsed run
        /// out, and sets it true when restoring or toggling back. It defaults to true.
        /// </summary>
        public static readonly DependencyProperty OperationAreaVisibilityProperty = DependencyProperty.Register(
            "OperationAreaVisibility", typeof(bool), typeof(WinShuttleTimer), new PropertyMetadata(true));
        /// <summary>
        /// 操作区域的显示状态
        /// </summary>
        public bool OperationAreaVisibility
        {
            get { return (bool)GetValue(OperationAreaVisibilityProperty); }
            set { SetValue(OperationAreaVisibilityProperty, value); }
        }

        /// <summary>
        /// The countdown is kept as four separate decimal digits, not as one number.
        /// CurrentMinuteSecond joins them into minutes and seconds, and timer_Elapsed and ResetTime
        /// split them back with / 10 and % 10. TimerSetting keeps this tens digit within 0..5.
        /// </summary>
        public static readonly DependencyProperty MinuteTenProperty = DependencyProperty.Register(
           "MinuteTen", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 倒计时分钟十位
        /// </summary>
        public int MinuteTen
        {
            get { return (int)GetValue(MinuteTenProperty); }
            set { SetValue(MinuteTenProperty, value); }
        }

        public static readonly DependencyProperty MinuteSingleProperty = DependencyProperty.Register(
           "MinuteSingle", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 倒计时分钟个位
        /// </summary>
        public int MinuteSingle
        {
            get { return (int)GetValue(MinuteSingleProperty); }
            set { SetValue(MinuteSingleProperty, value); }
        }

        /// <summary>
        /// This defaults to 1 while the other three digits default to 0, so a new countdown shows
        /// 00:10, which is ten seconds.
        /// </summary>
        public static readonly DependencyProperty SecondTenProperty = DependencyProperty.Register(
           "SecondTen", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(1));
        /// <summary>
        /// 倒计时秒数十位
        /// </summary>
        public int SecondTen
        {
            get { return (int)GetValue(SecondTenProperty); }
            set { SetValue(SecondTenProperty, value); }
        }

        public static readonly DependencyProperty SecondSingleProperty = DependencyProperty.Register(
           "SecondSingle", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 倒计时秒数个位
        /// </summary>
        public int SecondSingle
        {
            get { return (int)GetValue(SecondSingleProperty); }
            set { SetValue(SecondSingleProperty, value); }
        }

        /// <summary>
        /// True while the countdown digits can be edited. btnStarts_Click stores SettingMinute and
        /// SettingSecond only while this is true, so resuming a paused countdown keeps the first
        /// setting as the value that Reset returns to.
        /// </summary>
        public static readonly DependencyProperty EditButtonVisibilityProperty = DependencyProperty.Register(
           "EditButtonVisibility", typeof(bool), typeof(WinShuttleTimer), new PropertyMetadata(true));
        /// <summary>
        /// 按钮时间设置区域的显示
        /// </summary>
        public bool EditButtonVisibility
        {
            get { return (bool)GetValue(EditButtonVisibilityProperty); }
            set { SetValue(EditButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Count-up value for tab 3. timer_Elapsed carries seconds into minutes after 59 and
        /// minutes into hours after 59, and hours have no upper limit.
        /// </summary>
        public static readonly DependencyProperty TimerHourProperty = DependencyProperty.Register(
           "TimerHour", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 计时器的小时数
        /// </summary>
        public int TimerHour
        {
            get { return (int)GetValue(TimerHourProperty); }
            set { SetValue(TimerHourProperty, value); }
        }

        public static readonly DependencyProperty TimerMinuteProperty = DependencyProperty.Register(
          "TimerMinute", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 计时器的分钟数
        /// </summary>
        public int TimerMinute
        {
            get { return (int)GetValue(TimerMinuteProperty); }
            set { SetValue(TimerMinuteProperty, value); }
        }

        public static readonly DependencyProperty TimerSecondProperty = DependencyProperty.Register(
          "TimerSecond", typeof(int), typeof(WinShuttleTimer), new PropertyMetadata(0));
        /// <summary>
        /// 计时器的秒数
        /// </summary>
        public int TimerSecond
        {
            get { return (int)GetValue(TimerSecondProperty); }
            set { SetValue(TimerSecondProperty, value); }
        }

        #endregion

        /// <summary>
        /// 窗体是否开启
        /// </summary>
        public static bool IsLoad { get; set; }

        /// <summary>
        /// Both tabs share this one timer, so starting either tab's clock starts the same ticks.
        /// timer_Elapsed reads the selected tab on each tick to decide which clock moves. Elapsed
        /// is raised on a thread-pool thread.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer();
        Grid grdDefault
        {
            get { return GrdDefault; }
        }
        /// <summary>
        /// Holds only the most recently started repeat thread for the digit buttons. PreviewMouseUp
        /// ends that thread.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Drag state for GrdDefault. startPoint and lastPoint are in Owner's coordinates, and
        /// startCenter is the window centre at the moment of the press. MouseUp compares startPoint
        /// with lastPoint to tell a click from a drag.
        /// </summary>
        bool isStarted = false;
        Point startPoint;
        Point lastPoint;
        System.Drawing.Point startCenter;
        // 定时器定时的分钟
        int SettingMinute = 0;
        // 定时器定时的秒数
        int SettingSecond = 0;
        // 最小化的秒数
        int MinimizeSecond = 0;

        // 窗体的大小和宽高
        System.Windows.Rect? maximizationRect = null;

        // 重置窗体缩放状态
        bool resoume_normal_from_max_sized = false;
        public WinShuttleTimer()
        {
            InitializeComponent();
            // Makes the window itself the binding source for the dependency properties declared
            // above.
            DataContext = this;
            IniEvent();
            // IniData sets IsLoad to true. Until it does, tabTime_SelectionChanged returns early,
            // so a selection change raised before this point resets nothing.
            IniData();
        }

        private void tabTime_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!IsLoad )
            {
                return;
            }
            if (tabTime != null)
            {
                // 重置时间列表
                ResetTime(tabTime.SelectedIndex);
                // Switching to the countdown tab makes the digits editable again. ResetTime has
                // already stopped the timer and restored the saved setting if one exists.
                if (tabTime.SelectedIndex == 1)
                {
                    EditButtonVisibility = true;
                }
            }
        }
        /// <summary>
        /// 计时器界面的最大化程序
        /// </summary>
        private void GrdMaximized_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MaxMinSetting();
        }
        /// <summary>
        /// 定时器的拖动
        /// </summary>
        private void GrdDefault_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press only. The mouse is captured later, once MouseMove sees the left
            // button held down.
            isStarted = true;
            startCenter = GetCenter();
            startPoint = e.GetPosition(Owner);
            lastPoint = e.GetPosition(Owner);
        }

        private void GrdDefault_MouseMove(object sender, MouseEventArgs e)
        {

            Point curPoint = e.GetPosition(Owner);

            // 鼠标移动，定位窗口的位置
            if (isStarted && e.LeftButton == MouseButtonState.Pressed)
            {
                grdDefault.CaptureMouse();
                Point current = e.GetPosition(Owner);
                // The offset is measured from the press point, not from the last move, so each
                // move places the window relative to startCenter instead of adding up small steps.
                double x = current.X - startPoint.X;
                double y = current.Y - startPoint.Y;

                // These bounds span the whole virtual desktop across all monitors. A move that
                // would put the new centre outside it is handled and dropped, so the window stays
                // where it was.
                var bounds = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
                if (!bounds.Contains(new Point(startCenter.X + x, startCenter.Y + y)))
                {
                    e.Handled = true;
                    return;
                }

                // Places the window so its centre lands on startCenter plus the offset. For
                // example, startCenter (500,400), a mouse offset of (30,-20), Width 200 and Height
                // 100 give Left 430 and Top 330.
                Left = startCenter.X + x - Width * 0.5;
                Top = startCenter.Y + y - Height * 0.5;
                // lastPoint changes only on accepted moves. A drag that was rejected at the edge
                // for its whole length therefore still counts as a click on release.
                lastPoint = curPoint;
            }
        }

        private void GrdDefault_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isStarted = false;
            grdDefault.ReleaseMouseCapture();
            // 鼠标未移动，切换显示状态
            if (startPoint.X == lastPoint.X && startPoint.Y == lastPoint.Y)
            {
                // A press and release at the same point counts as a click and toggles between the
                // compact view and the full view.
                MaxMinSetting();
            }

            // 调整当前使用中的屏幕
            var center = GetCenter();
            // Finds the monitor that holds the window centre. The loop then makes the first
            // WinBoards window on that same monitor the Owner. If no window matches, Owner stays
            // unchanged.
            var current = System.Windows.Forms.Screen.FromPoint(center);
            // 确认
            for (int i = 0; i < TalmeRen.Utilities.ScreenHelper.Instance.WinBoards.Count(); ++i)
            {
                Window item = TalmeRen.Utilities.ScreenHelper.Instance.WinBoards[i];
                if (item != null)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(item);
                    var screen = System.Windows.Forms.Screen.FromHandle(wih.Handle);
                    if (current.Equals(screen))
                    {
                        // If the matching window is already the Owner, the loop stops without
                        // assigning it again.
                        if (Owner == item)
                        {
                            break;
                        }
                        Owner = item;
                        break;
                    }
                }
            }
            // Brings this window forward again after Owner may have changed.
            this.Activate();
            // 窗口不能超过屏幕的范围
            AdjustPosition(current);
        }
        /// <summary>
        /// 窗口关闭按钮
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void WinTimer_Closed(object sender, EventArgs e)
        {
            // Clears the static flag that IniData set, so tabTime_SelectionChanged stops acting.
            IsLoad = false;
        }

        #region 定时器

        /// <summary>
        /// 定时器设置时间增减的效果
        /// </summary>
        private void btnTimerSetting_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The cast is direct, so a sender that is not a Button throws. The button's Name is
            // passed on and selects the step in TimerSetting.
            Button btn = (Button)sender;
            if (btn != null)
            {
                // Each press starts a new thread that repeats the step every 200 ms while the
                // button is held. Making it a background thread keeps it from holding the process
                // open.
                thread = new Thread(new ParameterizedThreadStart(threadTimerSetting));
                thread.IsBackground = true;
                thread.Start(btn.Name);
            }
        }
        /// <summary>
        /// 按钮鼠标抬起，关闭多线程线程
        /// </summary>
        private void btnTimerSetting_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thread != null)
            {
                // Ends the repeat loop started on mouse down.
                thread.Abort();
            }
        }

        /// <summary>
        /// 开始按钮
        /// </summary>
        private void btnStarts_Click(object sender, RoutedEventArgs e)
        {
            int Minute, Second;
            // The digits are read before the tag is checked, so the zero test uses the value the
            // display shows now.
            CurrentMinuteSecond(out Minute, out Second);
            // TimerStart and TimerStop write the state string into Tag. Only the value that
            // TimerStop writes means the countdown is idle.
            if (btnStarts.Tag.ToString() == "开始")
            {
                // 当前定时器时间不能为0
                if ((Minute != 0) || (Second != 0))
                {
                    // A start records the setting that Reset returns to only when it begins from
                    // the editable state.
                    if (EditButtonVisibility)
                    {
                        SettingMinute = Minute;
                        SettingSecond = Second;
                    }
                    TimerStart(btnStarts);
                    EditButtonVisibility = false;
                    btnMaximization.IsEnabled = true;
                    return;
                }
            }
            // Runs both when pausing a running countdown and when start is pressed at 00:00. In
            // the second case it only keeps the timer stopped.
            TimerStop(btnStarts);
            btnMaximization.IsEnabled = false;
        }
        /// <summary>
        /// 最大化显示
        /// </summary>
        private void btnMaximization_Click(object sender, RoutedEventArgs e)
        {
            // WinMaximization switches the shared window state to full screen, and then the
            // countdown's own full-screen panel is shown.
            WinMaximization();
            wrpMaximized.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 操作区域的重置
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // ResetTime restores the stored setting only while editing is off, so it must run
            // before EditButtonVisibility becomes true again.
            ResetTime(tabTime.SelectedIndex);
            EditButtonVisibility = true;
        }
        #endregion

        #region 计时器

        /// <summary>
        /// 计时器开始停止按钮
        /// </summary>
        private void btnTimeStarts_Click(object sender, RoutedEventArgs e)
        {
            // The count-up tab has no zero check, so it can start from 0:00:00.
            if (btnTimeStarts.Tag.ToString() == "开始")
            {
                TimerStart(btnTimeStarts);
                btnTimerMaximization.IsEnabled = true;
            }
            else
            {
                TimerStop(btnTimeStarts);
                btnTimerMaximization.IsEnabled = false;
            }
        }
        /// <summary>
        /// 计时器重置按钮
        /// </summary>
        private void btnTimerReset_Click(object sender, RoutedEventArgs e)
        {
            // On tab 3 this stops the timer, sets all three count-up fields to zero and disables
            // its maximize button.
            ResetTime(tabTime.SelectedIndex);
        }
        /// <summary>
        /// 计时器--最大化按钮
        /// </summary>
        private void btnTimerMaximization_Click(object sender, RoutedEventArgs e)
        {
            WinMaximization();
            wrpTimerMaximized.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 倒计时的时间改变
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer raises Elapsed off the UI thread, so reading the tab and writing the
            // dependency properties are posted to the dispatcher. The tab is read again on each
            // tick.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                int Minute;
                int Second;
                int selectIndex = tabTime.SelectedIndex;
                switch (selectIndex)
                {
                    case 1:
                        // 定时器
                        CurrentMinuteSecond(out Minute, out Second);
                        // Countdown step. 01:00 borrows a minute and becomes 00:59. At 00:00 the
                        // timer stops and the window returns to its default look without writing
                        // any digits.
                        if (Second > 0)
                        {
                            Second--;
                        }
                        else
                        {
                            if (Minute > 0)
                            {
                                Minute--;
                                Second = 59;
                            }
                            else
                            {
                                TimerStop(btnStarts);
                                ResetLoad();
                                return;
                            }
                        }
                        // Splits the result back into digits. For example, Minute 12 and Second 5
                        // give 1, 2, 0 and 5.
                        MinuteTen = Minute / 10;
                        MinuteSingle = Minute % 10;
                        SecondTen = Second / 10;
                        SecondSingle = Second % 10;
                        // When not in full screen, MinimizeSecond counts down the ticks the
                        // controls stay visible. TimerStart and MaxMinSetting set it to 3, so the
                        // controls give way to the compact badge on the fourth tick and stay
                        // hidden on later ticks.
                        if (wrpMaximized.Visibility != Visibility.Visible)
                        {
                            if (MinimizeSecond == 0)
                            {
                                OperationAreaVisibility = false;
                                brdMinimize.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                MinimizeSecond -= 1;
                            }
                        }
                        break;
                    case 3:
                        // 计时器
                        if (TimerSecond == 59)
                        {
                            // Count-up carry. 0:59:59 becomes 1:00:00.
                            TimerSecond = 0;
                            if (TimerMinute == 59)
                            {
                                TimerMinute = 0;
                                TimerHour = TimerHour + 1;
                            }
                            else
                            {
                                TimerMinute = TimerMinute + 1;
                            }
                        }
                        else
                        {
                            TimerSecond = TimerSecond + 1;
                        }

                        // The same idle countdown as on the countdown tab, but it shows the
                        // count-up badge and checks the count-up panel.
                        if (wrpTimerMaximized.Visibility != Visibility.Visible)
                        {
                            if (MinimizeSecond == 0)
                            {
                                OperationAreaVisibility = false;
                                brdTimerMinimize.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                MinimizeSecond -= 1;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }));
        }
        /// <summary>
        /// 窗口最大化
        /// </summary>
        private void WinMaximization()
        {
            // The background colour is the full-screen flag. Comparing the brushes' string forms
            // tells whether the background is black now.
            if (Background.ToString() != new SolidColorBrush(Colors.Black).ToString())
            {
                // Saves the normal bounds so the restore branch can centre the window there again.
                maximizationRect = new Rect(Left, Top, Width, Height);
                if (brdMinimize.Visibility != Visibility.Collapsed)
                {
                    brdMinimize.Visibility = Visibility.Collapsed;
                }
                OperationAreaVisibility = false;
                Background = new SolidColorBrush(Colors.Black);
                // Moves the window to the top-left of the virtual desktop and sizes GrdMaximized
                // to cover every monitor.
                Left = SystemParameters.VirtualScreenLeft;
                Top = SystemParameters.VirtualScreenTop;
                GrdMaximized.Width = SystemParameters.VirtualScreenWidth;
                GrdMaximized.Height = SystemParameters.VirtualScreenHeight;
                GetCenter();
            }
            else
            {
                OperationAreaVisibility = true;
                Background = new SolidColorBrush(Colors.Transparent);
                GrdMaximized.Width = 0;
                GrdMaximized.Height = 0;
                // Takes the centre of the saved bounds. maximizationRect must have been set by the
                // maximize branch first, because reading .Value on a null Rect? throws.
                var center = GetCenter(maximizationRect.Value.X, maximizationRect.Value.Y, maximizationRect.Value.Width, maximizationRect.Value.Height);
                // Places the window at fixed offsets left of and above that centre. For example, a
                // saved centre of (800,600) gives Left 459 and Top 350.
                Left = center.X - 341;
                Top = center.Y - 250;
            }
        }
        /// <summary>
        /// 计时器开始效果
        /// </summary>
        private void TimerStart(Button btn)
        {
            // Gives the controls three visible ticks before timer_Elapsed collapses them.
            MinimizeSecond = 3;
            timer.Start();
            // btnStarts_Click and btnTimeStarts_Click read this Tag to choose between starting and
            // stopping.
            btn.Tag = "暂停";
        }
        /// <summary>
        /// 计时器暂停效果
        /// </summary>
        private void TimerStop(Button btn)
        {
            timer.Stop();
            btn.Tag = "开始";
        }

        /// <summary>
        /// 根据当前选项卡的，重置时间列表
        /// </summary>
        /// <param name="SelectIndex">当前选项卡</param>
        private void ResetTime(int SelectIndex)
        {
            // Only tabs 1 and 3 have a clock, and any other index does nothing.
            switch (SelectIndex)
            {
                case 1:
                    // 定时器重置
                    if (!EditButtonVisibility)
                    {
                        // A zero setting is never restored, so in that case the digits keep
                        // whatever the countdown left.
                        if ((SettingMinute != 0) || (SettingSecond != 0))
                        {
                            MinuteTen = SettingMinute / 10;
                            MinuteSingle = SettingMinute % 10;
                            SecondTen = SettingSecond / 10;
                            SecondSingle = SettingSecond % 10;
                        }
                    }
                    // Stops the shared timer and restores the normal look whether or not the
                    // digits were restored.
                    TimerStop(btnStarts);
                    ResetLoad();
                    break;
                case 3:
                    // 计时器重置
                    TimerStop(btnTimeStarts);
                    TimerHour = 0;
                    TimerMinute = 0;
                    TimerSecond = 0;
                    btnTimerMaximization.IsEnabled = false;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 恢复窗口默认的状态
        /// </summary>
        private void ResetLoad()
        {
            // If the countdown panel is in full screen, toggle back first so the window returns to
            // its saved bounds before the panel is hidden.
            if (wrpMaximized.Visibility == Visibility.Visible)
            {
                WinMaximization();
            }
            brdMinimize.Visibility = Visibility.Collapsed;
            Background = new SolidColorBrush(Colors.Transparent);
            OperationAreaVisibility = true;
            wrpMaximized.Visibility = Visibility.Collapsed;
            btnMaximization.IsEnabled = false;
        }
        /// <summary>
        /// 最大最小执行函数
        /// </summary>
        private void MaxMinSetting()
        {
            // Runs on a click of the compact view or the full view. Each branch hides its badge
            // and leaves full screen if it is shown, and otherwise only brings the controls back.
            switch (tabTime.SelectedIndex)
            {
                case 1:
                    brdMinimize.Visibility = Visibility.Collapsed;
                    if (wrpMaximized.Visibility == Visibility.Visible)
                    {
                        WinMaximization();
                        wrpMaximized.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        OperationAreaVisibility = true;
                    }
                    break;
                case 3:
                    brdTimerMinimize.Visibility = Visibility.Collapsed;
                    if (wrpTimerMaximized.Visibility == Visibility.Visible)
                    {
                        WinMaximization();
                        wrpTimerMaximized.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        OperationAreaVisibility = true;
                    }
                    break;
                default:
                    break;
            }
            // Restarts the three-tick grace period, so the controls stay up for a while after each
            // toggle.
            MinimizeSecond = 3;
        }
        /// <summary>
        /// 根据当前的时间列表，得出当前的倒数时间
        /// </summary>
        private void CurrentMinuteSecond(out int Minute, out int Second)
        {
            // Joins the digits as text. For example, MinuteTen 1 and MinuteSingle 2 give "12" and
            // then 12. With single-digit values this equals Ten * 10 + Single.
            Minute = Convert.ToInt32(MinuteTen.ToString() + MinuteSingle.ToString());
            Second = Convert.ToInt32(SecondTen.ToString() + SecondSingle.ToString());
        }
        //==============================================================================
        //==============================================================================

        /// <summary>
        /// 200毫秒执行一次的函数
        /// </summary>
        private void threadTimerSetting(object obj)
        {
            // Loops until the thread is ended on mouse up. The first step is queued before any
            // sleep.
            while (true)
            {
                // TimerSetting only queues the change on the dispatcher, so this worker thread
                // never writes the dependency properties directly.
                TimerSetting(obj.ToString());
                Thread.Sleep(200);
            }
        }
        /// <summary>
        /// 执行函数操作
        /// </summary>
        private void TimerSetting(string type)
        {
            // Each button name maps to one digit. Tens digits wrap within 0..5 and units digits
            // within 0..9, so the value shown stays a valid minute-and-second value up to 59:59.
            // For example, reducing MinuteTen from 0 gives 5. Any other name does nothing.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (type)
                {
                    case "btnMinuteTenPlus":
                        // 分钟十位加
                        if (MinuteTen == 5)
                        {
                            MinuteTen = 0;
                        }
                        else
                        {
                            MinuteTen++;
                        }
                        break;
                    case "btnMinuteSinglePlus":
                        // 分钟个位加
                        if (MinuteSingle == 9)
                        {
                            MinuteSingle = 0;
                        }
                        else
                        {
                            MinuteSingle++;
                        }
                        break;
                    case "btnSecondTenPlus":
                        // 秒数十位加
                        if (SecondTen == 5)
                        {
                            SecondTen = 0;
                        }
                        else
                        {
                            SecondTen++;
                        }
                        break;
                    case "btnSecondSinglePlus":
                        // 秒数个位加
                        if (SecondSingle == 9)
                        {
                            SecondSingle = 0;
                        }
                        else
                        {
                            SecondSingle++;
                        }
                        break;
                    case "btnMinuteTenReduce":
                        // 分钟十位减
                        if (MinuteTen == 0)
                        {
                            MinuteTen = 5;
                        }
                        else
                        {
                            MinuteTen--;
                        }
                        break;
                    case "btnMinuteSingleReduce":
                        // 分钟个位减
                        if (MinuteSingle == 0)
                        {
                            MinuteSingle = 9;
                        }
                        else
                        {
                            MinuteSingle--;
                        }
                        break;
                    case "btnSecondTenReduce":
                        // 秒数十位减
                        if (SecondTen == 0)
                        {
                            SecondTen = 5;
                        }
                        else
                        {
                            SecondTen--;
                        }
                        break;
                    case "btnSecondSingleReduce":
                        // 秒数个位减
                        if (SecondSingle == 0)
                        {
                            SecondSingle = 9;
                        }
                        else
                        {
                            SecondSingle--;
                        }
                        break;
                    default:
                        break;
                }
            }));
        }
        //==============================================================================
        //==============================================================================
        private void IniEvent()
        {
            Closed += WinTimer_Closed;
        }
        private void IniData()
        {
            IsLoad = true;
            // Sets one-second ticks. The timer stays stopped until a start button calls
            // TimerStart.
            timer.Interval = 1000;
            timer.Elapsed += timer_Elapsed;
            timer.Stop();
        }

        #region 窗体移动
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves by the step from the thumb drag, but only if the new centre stays on the
            // virtual desktop. For example, with VirtualScreenLeft at 0, a centre x of 10 and a
            // HorizontalChange of -15 give -5, so the move is dropped.
            var c = GetCenter();
            var nc_x = c.X + e.HorizontalChange;
            var nc_y = c.Y + e.VerticalChange;
            var bounds = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (!bounds.Contains(new Point(nc_x, nc_y)))
            {
                e.Handled = true;
                return;
            }
            Top += e.VerticalChange;
            Left += e.HorizontalChange;
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // 调整当前使用中的屏幕
            var current = System.Windows.Forms.Screen.FromPoint(GetCenter());
            // 确认
            for (int i = 0; i < TalmeRen.Utilities.ScreenHelper.Instance.WinBoards.Count(); ++i)
            {
                // Uses the same matching as GrdDefault_MouseUp: the first WinBoards window on the
                // monitor under the centre becomes the Owner.
                Window item = TalmeRen.Utilities.ScreenHelper.Instance.WinBoards[i];
                if (item != null)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(item);
                    var screen = System.Windows.Forms.Screen.FromHandle(wih.Handle);
                    if (current.Equals(screen))
                    {
                        if (Owner == item)
                        {
                            break;
                        }
                        Owner = item;
                        break;
                    }
                }
            }
            this.Activate();
            // 窗口不能超过屏幕的范围
            AdjustPosition(current);
        }
        #endregion

        #region 窗体工具
        private System.Drawing.Point GetCenter()
        {
            // Gives the window centre as a whole-number point, converted with the ToInt32
            // extension.
            return new System.Drawing.Point((Left + Width * 0.5).ToInt32(), (Top + Height * 0.5).ToInt32());
        }

        private System.Drawing.Point GetCenter(double x, double y, double w, double h)
        {
            return new System.Drawing.Point((x + w * 0.5).ToInt32(), (y + h * 0.5).ToInt32());
        }

        /// <summary>
        /// Clamps the window inside the screen bounds using its current Width and Height. The right
        /// and bottom checks run after the left and top checks, so a window wider than the screen
        /// ends up flush with the right edge and starts left of the screen.
        /// </summary>
        private void AdjustPosition(System.Windows.Forms.Screen s)
        {
            if (Left < s.Bounds.Left)
            {
                Left = s.Bounds.Left;
            }
            if (Left + Width > s.Bounds.Left + s.Bounds.Width)
            {
                Left = s.Bounds.Left + s.Bounds.Width - Width;
            }

            if (Top < s.Bounds.Top)
            {
                Top = s.Bounds.Top;
            }

            if (Top + Height > s.Bounds.Top + s.Bounds.Height)
            {
                Top = s.Bounds.Top + s.Bounds.Height - Height;
            }
        }

        /// <summary>
        /// The same clamp, but with a size the caller supplies. GrdDefault_SizeChanged passes the
        /// grid's new size here instead of the window's Width and Height.
        /// </summary>
        private void AdjustPosition(System.Windows.Forms.Screen s, double w, double h)
        {
            if (Left < s.Bounds.Left)
            {
                Left = s.Bounds.Left;
            }
            if (Left + w > s.Bounds.Left + s.Bounds.Width)
            {
                Left = s.Bounds.Left + s.Bounds.Width - w;
            }

            if (Top < s.Bounds.Top)
            {
                Top = s.Bounds.Top;
            }

            if (Top + h > s.Bounds.Top + s.Bounds.Height)
            {
                Top = s.Bounds.Top + s.Bounds.Height - h;
            }
        }
        #endregion
        /// <summary>
        /// 窗体改变
        /// </summary>
        private void GrdDefault_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This is the WPF instance property IsLoaded, not the static IsLoad, so size changes
            // raised before the window has loaded are ignored.
            if (!IsLoaded)
            {
                return;
            }
            // Uses the window's top-left corner with the grid's new size to find the monitor for
            // the new layout.
            var c = GetCenter(Left, Top, e.NewSize.Width, e.NewSize.Height);
            var current = System.Windows.Forms.Screen.FromPoint(c);
            // 调整所属
            for (int i = 0; i < TalmeRen.Utilities.ScreenHelper.Instance.WinBoards.Count(); ++i)
            {
                Window item = TalmeRen.Utilities.ScreenHelper.Instance.WinBoards[i];
                if (item != null)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(item);
                    var screen = System.Windows.Forms.Screen.FromHandle(wih.Handle);
                    if (current.Equals(screen))
                    {
                        if (Owner == item)
                        {
                            break;
                        }
                        Owner = item;
                        break;
                    }
                }
            }
            this.Activate();
            // 窗口不能超出屏幕的范围
            AdjustPosition(current, e.NewSize.Width, e.NewSize.Height);
        }
        /// <summary>
        /// Keeps this window at the same offset from the corner of its owner's screen when the
        /// owner moves. It acts only when sender is the current Owner. For example, an offset of
        /// 100,50 from the old screen's corner stays 100,50 from the new screen's corner.
        /// </summary>
        public void FollowsOwner(object sender, object e)
        {
            try
            {
                // A sender that is not a Window throws on the cast, and the empty catch below
                // swallows it, so nothing moves.
                Window owner = (Window)sender;
                if (owner != null && Owner == owner)
                {
                    var oc = TalmeRen.Utilities.ScreenHelper.Instance.GetScreen(owner);
                    var mc = TalmeRen.Utilities.ScreenHelper.Instance.GetScreen(this);
                    var mr = new Point(Left - mc.Bounds.Left, Top - mc.Bounds.Top);
                    Left = oc.Bounds.Left + mr.X;
                    Top = oc.Bounds.Top + mr.Y;
                }
            }
            catch { }
        }
    }
}
