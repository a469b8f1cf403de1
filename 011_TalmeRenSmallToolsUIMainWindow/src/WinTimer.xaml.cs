/*
 * Runs a countdown tab and a count-up stopwatch tab from one shared one-second
 * System.Timers.Timer, whose ticks are sent to the UI thread and applied to whichever tab is
 * selected at that moment. The countdown time is kept as four digit dependency properties, changed
 * by press-and-hold buttons whose worker thread posts one digit step every 200 ms. Starting from
 * edit mode records the entered time in SettingMinute/SettingSecond so a reset can restore it.
 * After a few unattended ticks the operation area hides and a small draggable widget appears;
 * clicking it without dragging brings the controls back or leaves the black full-screen mode. Each
 * start button's Tag text carries the run state, and the window forces itself maximized so the
 * drag area spans the screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading;

namespace TalmeRen.SmallTools.UI.MainWindow
{
    /// <summary>
    /// WinTimer.xaml 的交互逻辑
    /// </summary>
    public partial class WinTimer : Window
    {
        #region 依赖属性

        /// <summary>
        /// 是否显示操作区
        /// </summary>
        public bool OperationAreaVisibility
        {
            get { return (bool)GetValue(OperationAreaVisibilityProperty); }
            set { SetValue(OperationAreaVisibilityProperty, value); }
        }
        /// <summary>
        /// Set to false by the tick handler's auto-hide and by WinMaximization when entering full
        /// screen; set back to true by ResetLoad, MaxMinSetting and WinMaximization when leaving
        /// full screen.
        /// </summary>
        public static readonly DependencyProperty OperationAreaVisibilityProperty =
                DependencyProperty.Register("OperationAreaVisibility", typeof(bool), typeof(WinTimer), new PropertyMetadata(true));

        /// <summary>
        /// 窗口是否已加载
        /// </summary>
        public static bool IsLoad { get; set; } = false;

        /// <summary>
        /// 拖动区域容器
        /// </summary>
        private Grid GrdContainer { get { return grdContainer; } }

        /// <summary>
        /// 拖动控制器
        /// </summary>
        private Grid grdDefault { get { return GrdDefault; } }

        /// <summary>
        /// 拖动控制器的父元素
        /// </summary>
        private Canvas CanDefault { get { return canDefault; } }

        #region 计时器设定界面

        /// <summary>
        /// The four digit properties together form the countdown MM:SS. CurrentMinuteSecond joins
        /// them into numbers, and TimerSetting wraps tens digits within 0–5 and single digits
        /// within 0–9, so button edits keep the value between 00:00 and 59:59.
        /// </summary>
        public int MinuteTen
        {
            get { return (int)GetValue(MinuteTenProperty); }
            set { SetValue(MinuteTenProperty, value); }
        }
        public static readonly DependencyProperty MinuteTenProperty =
                DependencyProperty.Register("MinuteTen", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        public int MinuteSingle
        {
            get { return (int)GetValue(MinuteSingleProperty); }
            set { SetValue(MinuteSingleProperty, value); }
        }
        public static readonly DependencyProperty MinuteSingleProperty =
                DependencyProperty.Register("MinuteSingle", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        public int SecondTen
        {
            get { return (int)GetValue(SecondTenProperty); }
            set { SetValue(SecondTenProperty, value); }
        }
        /// <summary>
        /// The default of 1 here, with the other digits at 0, makes the initial countdown 00:10.
        /// </summary>
        public static readonly DependencyProperty SecondTenProperty =
                DependencyProperty.Register("SecondTen", typeof(int), typeof(WinTimer), new PropertyMetadata(1));

        public int SecondSingle
        {
            get { return (int)GetValue(SecondSingleProperty); }
            set { SetValue(SecondSingleProperty, value); }
        }
        public static readonly DependencyProperty SecondSingleProperty =
                DependencyProperty.Register("SecondSingle", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        /// <summary>
        /// True means the entered time has not been started since the last reset. btnStarts_Click
        /// copies the digits into SettingMinute/SettingSecond only while this is true, so resuming
        /// after a pause keeps the originally entered time for ResetTime.
        /// </summary>
        public bool EditButtonVisibility
        {
            get { return (bool)GetValue(EditButtonVisibilityProperty); }
            set { SetValue(EditButtonVisibilityProperty, value); }
        }
        public static readonly DependencyProperty EditButtonVisibilityProperty =
                DependencyProperty.Register("EditButtonVisibility", typeof(bool), typeof(WinTimer), new PropertyMetadata(true));


        #endregion

        #region 计时界面

        /// <summary>
        /// Stopwatch fields: hours grow without limit, while minutes and seconds carry over at 59
        /// in timer_Elapsed.
        /// </summary>
        public int TimerHour
        {
            get { return (int)GetValue(TimerHourProperty); }
            set { SetValue(TimerHourProperty, value); }
        }
        public static readonly DependencyProperty TimerHourProperty =
                DependencyProperty.Register("TimerHour", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        public int TimerMinute
        {
            get { return (int)GetValue(TimerMinuteProperty); }
            set { SetValue(TimerMinuteProperty, value); }
        }
        public static readonly DependencyProperty TimerMinuteProperty =
                DependencyProperty.Register("TimerMinute", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        public int TimerSecond
        {
            get { return (int)GetValue(TimerSecondProperty); }
            set { SetValue(TimerSecondProperty, value); }
        }
        public static readonly DependencyProperty TimerSecondProperty =
                DependencyProperty.Register("TimerSecond", typeof(int), typeof(WinTimer), new PropertyMetadata(0));

        #endregion

        #endregion


        #region 字段

        /// <summary>
        /// 时间Timer
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// 设置界面事件处理线程
        /// </summary>
        private Thread thread;

        /// <summary>
        /// 开始拖动
        /// </summary>
        private bool isStarted = false;
        /// <summary>
        /// Both points are set on mouse down, and lastPoint advances on every drag step, so at
        /// mouse up equal points mean the pointer never moved.
        /// </summary>
        private Point startPoint;
        private Point lastPoint;

        /// <summary>
        /// 设定面板，记录值
        /// </summary>
        private int SettingMinute = 0;
        /// <summary>
        /// Together with SettingMinute, holds the time last started from edit mode. ResetTime
        /// restores the digits from it; if both are 0, nothing was recorded and the digits are left
        /// unchanged.
        /// </summary>
        private int SettingSecond = 0;

        /// <summary>
        /// 最小化计数
        /// </summary>
        private int MinimizeSecond = 3;

        #endregion

        #region 构造函数

        /// <summary>
        /// InitializeComponent must run first so the named elements exist before IniEvent hooks
        /// window events and IniData sets IsLoad, which enables tabTime_SelectionChanged.
        /// </summary>
        public WinTimer()
        {
            InitializeComponent();
            IniEvent();
            IniData();
        }

        #endregion


        #region 页面事件

        /// <summary>
        /// 页面加载时，初始化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WinTimer_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化拖动按钮
            double left = (GrdContainer.ActualWidth - GrdDefault.Width) / 2;
            // ActualWidth/ActualHeight are only measured after layout, which is why centering
            // happens in Loaded. For example, a 1000x800 container and a 200x100 widget give left
            // 400 and top 350.
            double top = (GrdContainer.ActualHeight - GrdDefault.Height) / 2;
            Canvas.SetLeft(GrdDefault, left);
            Canvas.SetTop(GrdDefault, top);

            //初始化最大化窗口
            left = (GrdContainer.ActualWidth - GrdMaximized.Width) / 2;
            // The full-screen display panel is centered the same way, using its declared
            // Width/Height.
            top = (GrdContainer.ActualHeight - GrdMaximized.Height) / 2;
            Canvas.SetLeft(GrdMaximized, left);
            Canvas.SetTop(GrdMaximized, top);
        }

        /// <summary>
        /// 计时器和计时器之间切换时，状态处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IsLoad only becomes true in IniData, after InitializeComponent, so selection changes
            // raised while the XAML is still being built don't reach ResetTime. IsLoad is static,
            // so it is shared by every WinTimer.
            if (!IsLoad)
            {
                return;
            }
            // The tab now selected is the one that gets reset: its timer is stopped and its
            // display restored.
            ResetTime(tabTime.SelectedIndex);

            // Returning to the countdown tab re-enables digit editing, so the next start records a
            // fresh setting.
            if (tabTime.SelectedIndex == (int)TabTimeStatus.Setting)
            {
                EditButtonVisibility = true;
            }
        }

        /// <summary>
        /// 切换为全屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdMaximized_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MaxMinSetting();
        }

        /// <summary>
        /// 根据开始位置，拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdDefault_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Begins drag tracking. MouseMove acts only while this flag is set and the left button
            // is held.
            isStarted = true;
            startPoint = e.GetPosition(CanDefault);
            lastPoint = e.GetPosition(CanDefault);
        }
        private void GrdDefault_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(CanDefault);
            if (isStarted && e.LeftButton == MouseButtonState.Pressed)
            {
                //绑定鼠标
                GrdDefault.CaptureMouse();

                //可拖动区域
                double maxWidth = 0;
                double minWidth = 0;
                double maxHeight = 0;
                double minHeight = 0;

                // When a minimized border is visible, the bounds let that border, rather than the
                // whole grdDefault, reach the container edges, so the grid may move partly outside
                // the container.
                if (brdMinimize.Visibility == Visibility.Visible || brdTimerMinimize.Visibility == Visibility.Visible)
                {
                    double brdWidth = 0;
                    double brdHeight = 0;

                    if (brdMinimize.Visibility == Visibility.Visible)
                    {
                        brdWidth = brdMinimize.Width;
                        brdHeight = brdMinimize.Height;
                    }
                    else if (brdTimerMinimize.Visibility == Visibility.Visible)
                    {
                        brdWidth = brdTimerMinimize.Width;
                        brdHeight = brdTimerMinimize.Height;
                    }

                    // moveWidth/moveHeight are the margins on each side of the border, with the
                    // border treated as centered inside grdDefault. Example: grid width 200,
                    // border 100, container 1000 gives moveWidth 50, maxWidth 850 and minWidth
                    // -50, so the border itself spans 0 to 1000.
                    double moveWidth = (grdDefault.ActualWidth - brdWidth) / 2;
                    double moveHeight = (grdDefault.ActualHeight - brdHeight) / 2;

                    maxWidth = GrdContainer.ActualWidth - brdWidth - moveWidth;
                    minWidth = brdWidth - grdDefault.ActualWidth + moveWidth;
                    maxHeight = GrdContainer.ActualHeight - brdHeight - moveHeight;
                    minHeight = brdHeight - grdDefault.ActualHeight + moveHeight;
                }
                else
                {
                    // Without a minimized border the whole grid stays inside the container: left
                    // within [0, container − grid] and top the same, since the minimums stay 0.
                    maxHeight = GrdContainer.ActualHeight - grdDefault.ActualHeight;
                    maxWidth = GrdContainer.ActualWidth - grdDefault.ActualWidth;
                }

                //水平
                double moveLeft = currentPoint.X - (this.lastPoint.X - Canvas.GetLeft(grdDefault));
                // lastPoint.X minus the current left is the pointer's offset inside the element,
                // so the element follows the pointer while keeping that offset. Example: left 100,
                // lastPoint.X 130 and current X 150 give moveLeft 120. The result is then clamped
                // to [minWidth, maxWidth].
                if (moveLeft <= minWidth)
                {
                    Canvas.SetLeft(grdDefault, minWidth);
                }
                else if (moveLeft >= maxWidth)
                {
                    Canvas.SetLeft(grdDefault, maxWidth);
                }
                else
                {
                    Canvas.SetLeft(grdDefault, moveLeft);
                }

                //垂直
                double moveTop = currentPoint.Y - (this.lastPoint.Y - Canvas.GetTop(grdDefault));
                // The vertical position uses the same offset rule and is clamped to [minHeight,
                // maxHeight].
                if (moveTop <= minHeight)
                {
                    Canvas.SetTop(grdDefault, minHeight);
                }
                else if (moveTop >= maxHeight)
                {
                    Canvas.SetTop(grdDefault, maxHeight);
                }
                else
                {
                    Canvas.SetTop(grdDefault, moveTop);
                }

                //给控件重新定位
                lastPoint = currentPoint;
            }
        }
        private void GrdDefault_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ending the drag before releasing capture stops any later MouseMove from moving the
            // element.
            isStarted = false;

            //解绑鼠标
            GrdDefault.ReleaseMouseCapture();

            //如果鼠标没有移动
            if (startPoint.X == lastPoint.X && startPoint.Y == lastPoint.Y)
            {
                // A press and release with no drag step between them counts as a click: it
                // restores the controls or leaves full screen. Any drag step changes lastPoint and
                // prevents this.
                MaxMinSetting();
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void WinTimer_Closed(object sender, EventArgs e)
        {
            // Clearing the static flag makes tab selection changes ignored until the next
            // WinTimer's IniData sets it again.
            IsLoad = false;
        }

        /// <summary>
        /// 长按计时器设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimerSetting_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The button's Name is passed to the worker loop and chooses which digit TimerSetting
            // changes.
            Button btn = (Button)sender;
            if (btn != null)
            {
                // The thread is kept in the field so PreviewMouseUp can end it. It is marked as a
                // background thread so it won't keep the process alive.
                thread = new Thread(new ParameterizedThreadStart(threadTimerSetting));
                thread.IsBackground = true;
                thread.Start(btn.Name);
            }
        }

        /// <summary>
        /// 放开计时器设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimerSetting_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // thread stays null until the first press, so a release with no earlier press does
            // nothing.
            if (thread != null)
            {
                thread.Abort();
            }
        }

        /// <summary>
        /// 计时器设置界面开始按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStarts_Click(object sender, RoutedEventArgs e)
        {
            int SetMinute, SetSecond;
            // Reads the displayed digits as numbers, e.g. digits 0,1,3,0 become 1 minute and 30
            // seconds.
            CurrentMinuteSecond(out SetMinute, out SetSecond);

            //如果记录界面，开始按钮状态不变，如果时间不为00:00，计时开始
            if ((btnStarts.Tag.ToString()) == "开始" && (SetMinute != 0 || SetSecond != 0))
            {
                // The time is recorded only on the first start after editing. A resume after a
                // pause finds EditButtonVisibility false and keeps the earlier record.
                if (EditButtonVisibility)
                {
                    SettingMinute = SetMinute;
                    SettingSecond = SetSecond;
                }
                // Hiding the edit buttons while running blocks digit changes mid-count, and
                // enabling maximize allows full-screen display only while counting.
                TimerStart(btnStarts);

                EditButtonVisibility = false;
                btnMaximization.IsEnabled = true;

                return;
            }

            // Reached when the countdown is running, which pauses it, or when the time is 00:00.
            // In the 00:00 case the Tag simply stays 开始 and maximize stays disabled.
            TimerStop(btnStarts);
            btnMaximization.IsEnabled = false;
        }

        /// <summary>
        /// 计时器设置-最大化界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaximization_Click(object sender, RoutedEventArgs e)
        {
            // WinMaximization turns the background black and hides the operation area, while the
            // wrap panel shows the large countdown display.
            WinMaximization();
            wrpMaximized.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 重置计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // EditButtonVisibility is set after ResetTime, which still reads false here and
            // restores the recorded digits first. Editing is then re-enabled for the next start.
            ResetTime(tabTime.SelectedIndex);
            EditButtonVisibility = true;
        }

        /// <summary>
        /// 开始计时计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimeStarts_Click(object sender, RoutedEventArgs e)
        {
            // The Tag text doubles as the run state: 开始 means stopped and 暂停 means running.
            if (btnTimeStarts.Tag.ToString() == "开始")
            {
                TimerStart(btnTimeStarts);
                btnTimerMaximization.IsEnabled = true;
                return;
            }

            TimerStop(btnTimeStarts);
            btnTimerMaximization.IsEnabled = false;
        }

        /// <summary>
        /// 重置计时器计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimerReset_Click(object sender, RoutedEventArgs e)
        {
            // Stops the stopwatch and zeroes hours, minutes and seconds.
            ResetTime(tabTime.SelectedIndex);
        }

        /// <summary>
        /// 计时器-最大化界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimerMaximization_Click(object sender, RoutedEventArgs e)
        {
            WinMaximization();
            wrpTimerMaximized.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 窗口在现实时，自动最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winTimer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any size change that leaves the window un-maximized is undone, so the window keeps
            // covering the screen that the drag bounds are based on.
            if (this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 计时器和计时器的计时计数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //计时器动态绑定UI，需要调取主线程来处理
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The shared timer has no per-tab state, so the tab selected when this posted
                // action runs decides whether the countdown or the stopwatch advances.
                int SetMinute, SetSecond;
                switch (tabTime.SelectedIndex)
                {
                    //计时器设置页面
                    case (int)TabTimeStatus.Setting:
                        CurrentMinuteSecond(out SetMinute, out SetSecond);
                        // Borrow logic, e.g. 01:00 becomes 00:59 and 00:05 becomes 00:04.
                        if (SetSecond > 0)
                        {
                            SetSecond -= 1;
                        }
                        else if (SetMinute > 0)
                        {
                            SetMinute -= 1;
                            SetSecond = 59;
                        }
                        else
                        {
                            // At 00:00 the countdown stops and the window appearance is restored.
                            // The digits stay at 00:00 until the user edits or resets them.
                            TimerStop(btnStarts);
                            ResetLoad();
                            return;
                        }

                        // Splits the values back into digits, e.g. 59 seconds gives SecondTen 5
                        // and SecondSingle 9.
                        MinuteTen = SetMinute / 10;
                        MinuteSingle = SetMinute % 10;
                        SecondTen = SetSecond / 10;
                        SecondSingle = SetSecond % 10;

                        if (wrpMaximized.Visibility != Visibility.Visible)
                        {
                            // Auto-hide countdown: TimerStart sets the counter to 3, and ticks 1
                            // to 3 lower it to 0. On tick 4 the operation area hides and the small
                            // widget shows; later ticks keep it hidden while the counter stays 0.
                            // This is skipped in full screen.
                            if (MinimizeSecond == 0)
                            {
                                OperationAreaVisibility = false;
                                brdMinimize.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                MinimizeSecond--;
                            }
                        }
                        break;
                    //计时器计时页面
                    case (int)TabTimeStatus.Timer:
                        // Carry example: 0:59:59 becomes 1:00:00, and 0:12:59 becomes 0:13:00.
                        if (TimerSecond == 59)
                        {
                            TimerSecond = 0;
                            if (TimerMinute == 59)
                            {
                                TimerMinute = 0;
                                TimerHour += 1;
                            }
                            else
                            {
                                TimerMinute += 1;
                            }
                        }
                        else
                        {
                            TimerSecond += 1;
                        }

                        // The stopwatch uses the same auto-hide countdown, showing its own
                        // minimized border.
                        if (wrpTimerMaximized.Visibility != Visibility.Visible)
                        {
                            if (MinimizeSecond == 0)
                            {
                                OperationAreaVisibility = false;
                                brdTimerMinimize.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                MinimizeSecond--;
                            }
                        }
                        break;
                }
            }));
        }


        /// <summary>
        /// 全屏处理
        /// </summary>
        private void WinMaximization()
        {
            // The current background is compared by string form with a new black brush, so any
            // black SolidColorBrush counts as full screen. Each call flips between black with
            // hidden controls and transparent with visible controls.
            if (this.Background.ToString() != new SolidColorBrush(Colors.Black).ToString())
            {
                OperationAreaVisibility = false;
                this.Background = new SolidColorBrush(Colors.Black);
            }
            else
            {
                OperationAreaVisibility = true;
                this.Background = new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        /// <param name="btn"></param>
        private void TimerStart(Button btn)
        {
            // Each start restarts the auto-hide countdown, so the controls stay visible for a few
            // ticks after pressing start.
            MinimizeSecond = 3;
            timer.Start();
            btn.Tag = "暂停";
        }

        /// <summary>
        /// 暂停计时
        /// </summary>
        /// <param name="btn"></param>
        private void TimerStop(Button btn)
        {
            // The timer is shared by both tabs, so stopping it here halts counting on either tab.
            timer.Stop();
            btn.Tag = "开始";
        }

        /// <summary>
        /// 重置计时器
        /// </summary>
        /// <param name="SelectIndex"></param>
        private void ResetTime(int SelectIndex)
        {
            switch (SelectIndex)
            {
                case (int)TabTimeStatus.Setting: //计时器设置界面时
                    // Digits are restored only after a start from edit mode. Example:
                    // SettingMinute 12 and SettingSecond 5 give digits 1,2,0,5, shown as 12:05.
                    if (EditButtonVisibility == false)
                    {
                        if (SettingMinute != 0 || SettingSecond != 0)
                        {
                            MinuteTen = SettingMinute / 10;
                            MinuteSingle = SettingMinute % 10;
                            SecondTen = SettingSecond / 10;
                            SecondSingle = SettingSecond % 10;
                        }
                    }
                    // Besides stopping, ResetLoad collapses the minimized border and full-screen
                    // panel and disables maximize.
                    TimerStop(btnStarts);
                    ResetLoad();
                    break;
                case (int)TabTimeStatus.Timer: //计时器计时界面时
                    TimerStop(btnTimeStarts);
                    // The stopwatch reset clears all three counters and disables its maximize
                    // button until the next start.
                    TimerHour = 0;
                    TimerMinute = 0;
                    TimerSecond = 0;
                    btnTimerMaximization.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// 初始化界面外观
        /// </summary>
        private void ResetLoad()
        {
            // Leaves the window transparent with the operation area shown, matching the idle state
            // before any start.
            brdMinimize.Visibility = Visibility.Collapsed;
            this.Background = new SolidColorBrush(Colors.Transparent);
            OperationAreaVisibility = true;
            wrpMaximized.Visibility = Visibility.Collapsed;
            btnMaximization.IsEnabled = false;
        }

        /// <summary>
        /// 打开或隐藏
        /// </summary>
        private void MaxMinSetting()
        {
            // Handles a click on the small widget or the full-screen panel. It hides the minimized
            // border, then either shows the controls again or, if full screen is active, calls
            // WinMaximization to toggle back to transparent and collapses the panel.
            switch (tabTime.SelectedIndex)
            {
                case (int)TabTimeStatus.Setting:
                    brdMinimize.Visibility = Visibility.Collapsed;
                    if (wrpMaximized.Visibility != Visibility.Visible)
                    {
                        OperationAreaVisibility = true;
                    }
                    else
                    {
                        WinMaximization();
                        wrpMaximized.Visibility = Visibility.Collapsed;
                    }
                    break;
                case (int)TabTimeStatus.Timer:
                    brdTimerMinimize.Visibility = Visibility.Collapsed;
                    if (wrpTimerMaximized.Visibility != Visibility.Visible)
                    {
                        OperationAreaVisibility = true;
                    }
                    else
                    {
                        WinMaximization();
                        wrpTimerMaximized.Visibility = Visibility.Collapsed;
                    }
                    break;
            }
            // Restarting the auto-hide counter means that, if the timer is running, the controls
            // hide again after another four ticks without interaction.
            MinimizeSecond = 3;
        }

        /// <summary>
        /// 获取计时器设置界面的分秒
        /// </summary>
        /// <param name="Minute"></param>
        /// <param name="Second"></param>
        private void CurrentMinuteSecond(out int Minute, out int Second)
        {
            // The digits are joined as text and parsed, e.g. MinuteTen 2 and MinuteSingle 5 give
            // "25", which is 25, and 0 and 7 give "07", which is 7.
            Minute = Convert.ToInt32(MinuteTen.ToString() + MinuteSingle.ToString());
            Second = Convert.ToInt32(SecondTen.ToString() + SecondSingle.ToString());
        }

        #region   长按计时器设置按钮

        void threadTimerSetting(object obj)
        {
            // The loop has no exit of its own; it repeats until PreviewMouseUp aborts the thread.
            // The first step happens at once, then one every 200 ms, so holding a button for a
            // second changes its digit about five times.
            while (true)
            {
                TimerSetting(obj.ToString());
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// 长按计时器设置按钮
        /// </summary>
        /// <param name="type"></param>
        private void TimerSetting(string type)
        {
            // Dependency properties may only be set on the window's dispatcher thread, so the
            // digit change is posted there from the worker thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (type)
                {
                    case "btnMinuteTenPlus": //分钟十位加
                        // Tens digits wrap within 0–5 and single digits within 0–9 in both
                        // directions, e.g. MinuteTen 5 plus becomes 0, and SecondSingle 0 minus
                        // becomes 9.
                        if (MinuteTen == 5)
                        {
                            MinuteTen = 0;
                        }
                        else
                        {
                            MinuteTen++;
                        }
                        break;
                    case "btnMinuteSinglePlus": //分钟个位加
                        if (MinuteSingle == 9)
                        {
                            MinuteSingle = 0;
                        }
                        else
                        {
                            MinuteSingle++;
                        }
                        break;
                    case "btnSecondTenPlus": //秒数十位加
                        if (SecondTen == 5)
                        {
                            SecondTen = 0;
                        }
                        else
                        {
                            SecondTen++;
                        }
                        break;
                    case "btnSecondSinglePlus": //秒数个位加
                        if (SecondSingle == 9)
                        {
                            SecondSingle = 0;
                        }
                        else
                        {
                            SecondSingle++;
                        }
                        break;
                    case "btnMinuteTenReduce": //分钟十位减
                        if (MinuteTen == 0)
                        {
                            MinuteTen = 5;
                        }
                        else
                        {
                            MinuteTen--;
                        }
                        break;
                    case "btnMinuteSingleReduce": //分钟个位减
                        if (MinuteSingle == 0)
                        {
                            MinuteSingle = 9;
                        }
                        else
                        {
                            MinuteSingle--;
                        }
                        break;
                    case "btnSecondTenReduce": //秒数十位减
                        if (SecondTen == 0)
                        {
                            SecondTen = 5;
                        }
                        else
                        {
                            SecondTen--;
                        }
                        break;
                    case "btnSecondSingleReduce": //秒数个位减
                        if (SecondSingle == 0)
                        {
                            SecondSingle = 9;
                        }
                        else
                        {
                            SecondSingle--;
                        }
                        break;
                }
            }));
        }

        #endregion

        #region 初始化

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void IniEvent()
        {
            // Loaded does the centering once layout sizes exist, Closed clears IsLoad, and
            // SizeChanged keeps the window maximized.
            Loaded += WinTimer_Loaded;
            Closed += WinTimer_Closed;
            SizeChanged += winTimer_SizeChanged;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void IniData()
        {
            // Setting IsLoad after InitializeComponent is what lets tabTime_SelectionChanged start
            // acting.
            IsLoad = true;
            // One tick per second: each Elapsed step moves the countdown down or the stopwatch up
            // by one second.
            timer.Interval = 1000;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // timer_Elapsed posts its work through the Dispatcher.
            timer.Elapsed += timer_Elapsed;
            timer.Stop();
        }

        #endregion

        #endregion
    }

    #region 引用类

    /// <summary>
    /// 计时器/计时器窗口状态
    /// </summary>
    enum TabTimeStatus
    {
        /// <summary>
        /// These values are compared with tabTime.SelectedIndex, so the countdown tab must be at
        /// index 1 and the stopwatch at index 3. Any other index matches no case in ResetTime,
        /// MaxMinSetting or timer_Elapsed.
        /// </summary>
        Setting = 1,
        Timer = 3
    }

    #endregion
}
