/*
 * Non-modal tip window that shows a message with an optional icon, close button and progress bar,
 * then hides itself when a timer fires. Both ShowTip overloads stop the running timer and apply
 * the content through SetValue. They then show the window on the UI dispatcher and restart the
 * countdown when auto-close is on. The window is hidden rather than closed, so one instance, such
 * as the shared Instance, can be shown repeatedly.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TalmeRen.ExMessageBox
{
    /// <summary>
    /// WinShowMessageTip.xaml 的交互逻辑
    /// </summary>
    public partial class WinShowMessageTip : Window
    {
        private static WinShowMessageTip _instance;
        /// <summary>
        /// Created on first read and reused afterwards; TextInputMessageBox creates its own
        /// separate instance instead.
        /// </summary>
        public static WinShowMessageTip Instance
        {
            get
            {
                if (_instance==null)
                {
                    _instance = new WinShowMessageTip();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Written only by the plain ShowTip overload; it keeps the last offsets passed there.
        /// </summary>
        public double? VerticalAlignmentOffset { get; set; }

        public double? HorizontalAlignmentOffset { get; set; }

        public WinShowMessageTip()
        {
            InitializeComponent();
            InitialTimer();
        }
        private DispatcherTimer _tipTimer;
        private bool _isAutoClose;

        /// <summary>
        /// 初始化计时器
        /// </summary>
        private void InitialTimer()
        {
            _tipTimer = new DispatcherTimer();
            // A 5-second default that lasts until SetValue sets a new interval for an auto-closing
            // tip.
            _tipTimer.Interval = new TimeSpan(0, 0, 0, 5);
            _tipTimer.Tick += TipTimer_Tick;
        }

        private void TipTimer_Tick(object sender, EventArgs e)
        {
            HideWindow();
        }

        /// <summary>
        /// 展示提示框
        /// </summary>
        /// <param name="tip">提示文字</param>
        /// <param name="exMessageBoxImage">图标类型</param>
        /// <param name="exMessageBoxButton">按钮</param>
        /// <param name="autoClose">是否自动关闭</param>
        /// <param name="duration">时长</param>
        /// <param name="VOffset">垂直高度</param>
        /// <param name="HOffset">偏移量</param>
        public void ShowTip(string tip,
            ExMessageBoxImage exMessageBoxImage = ExMessageBoxImage.None,
            ExMessageBoxButton exMessageBoxButton = ExMessageBoxButton.None,
            bool autoClose = true,
            int duration = 5,
            double? VOffset = 400,
            double? HOffset = null)
        {
            VerticalAlignmentOffset = VOffset;
            HorizontalAlignmentOffset = HOffset;

            // The offsets become the right and bottom margins of MessageContent: ShowTip("x")
            // gives Margin 5,5,5,400, and passing null for both gives 5,5,5,5.
            MessageContent.Margin = new Thickness(5,5, HorizontalAlignmentOffset??5, VerticalAlignmentOffset?? 5);


            // Stopping first keeps an earlier tip's countdown from hiding this tip early; the
            // later Start begins a full new interval.
            _tipTimer.Stop();
            SetValue(tip, exMessageBoxImage, exMessageBoxButton, autoClose, duration);

            Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                progressBar.Visibility = Visibility.Collapsed;
                this.Show();
                SetWindowLeftAndStartTimer();
            });
        }

        /// <summary>
        /// 展示进度提示框
        /// </summary>
        /// <param name="tip">提示文字</param>
        /// <param name="exMessageBoxImage">图标类型</param>
        /// <param name="exMessageBoxButton">按钮</param>
        /// <param name="autoClose">是否自动关闭</param>
        /// <param name="currentValue">当前值</param>
        /// <param name="maxValue">最大值</param>
        /// <param name="duration">时长</param>
        public void ShowTip(string tip,
            int currentValue, int maxValue,
            ExMessageBoxImage exMessageBoxImage = ExMessageBoxImage.None, ExMessageBoxButton exMessageBoxButton = ExMessageBoxButton.None, bool autoClose = true,
            int duration = 5)
        {
            // The margin is not touched here, so it keeps whatever the last plain ShowTip set.
            _tipTimer.Stop();
            SetValue(tip, exMessageBoxImage, exMessageBoxButton, autoClose, duration);


            Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                progressBar.Visibility = Visibility.Visible;

                // currentValue 3 with maxValue 10 fills 30% of the bar; the ProgressBar keeps
                // Value within 0 to Maximum.
                progressBar.Maximum = maxValue;
                progressBar.Minimum = 0;
                progressBar.Value = currentValue;
                this.Show();

                SetWindowLeftAndStartTimer();
            });
        }

        /// <summary>
        /// 隐藏窗体，重置计时器
        /// </summary>
        public void HideWindow()
        {
            _tipTimer.Stop();
            // Hide keeps the window reusable, whereas a closed WPF window cannot be shown again.
            this.Hide();
        }


        private void SetValue(string tip
            , ExMessageBoxImage exMessageBoxImage = ExMessageBoxImage.None, ExMessageBoxButton exMessageBoxButton = ExMessageBoxButton.None, bool autoClose = true,
            int duration = 5)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtTip.Text = tip;
                // Only Hand and Success show an icon. None leaves the icon's visibility and source
                // as the previous tip left them, and every other value collapses the icon.
                switch (exMessageBoxImage)
                {
                    case ExMessageBoxImage.None:
                        break;
                    case ExMessageBoxImage.Hand:
                        imgIcon.Visibility = Visibility.Visible;
                        imgIcon.Source = this.FindResource("drawingImage_icon_icon_wlsc") as System.Windows.Media.DrawingImage;
                        break;
                    case ExMessageBoxImage.Success:
                        imgIcon.Visibility = Visibility.Visible;
                        imgIcon.Source = this.FindResource("drawingImage_icon_duigou") as System.Windows.Media.DrawingImage;
                        break;
                    default:
                        imgIcon.Visibility = Visibility.Collapsed;
                        break;
                }

                if (exMessageBoxButton == ExMessageBoxButton.None)
                    imgClose.Visibility = Visibility.Collapsed;
                else
                    imgClose.Visibility = Visibility.Visible;
            });

            // With autoClose false, the interval stays unchanged and the timer is not started, so
            // the tip remains until HideWindow runs. TimeSpan(0, 0, duration) counts seconds: 5
            // gives 5 s, and 90 gives 1 min 30 s.
            _isAutoClose = autoClose;
            if (autoClose)
                _tipTimer.Interval = new TimeSpan(0, 0, duration);
        }

        /// <summary>
        /// 展示窗体，计数开始
        /// </summary>
        private void SetWindowLeftAndStartTimer()
        {
            // Forces an immediate layout pass after Show so sizes are current; despite the
            // method's name, it sets no position.
            this.UpdateLayout();

            //计时开始
            if (_isAutoClose)
                _tipTimer.Start();
        }

        private void ImgClose_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            HideWindow();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
