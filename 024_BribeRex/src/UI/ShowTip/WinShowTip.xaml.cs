/*
 * Shows a reusable floating tip window holding text and, optionally, a progress bar. It is centred
 * horizontally over a target area and hidden by a timer or its close image. ShowTipText stores the
 * text, vertical position, target geometry and auto-close settings. After the window is shown,
 * SetWindowLeftAndStartTimer uses the stored values to compute Left and starts the timer when
 * auto-close is on. Closing is turned into hiding, so one instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace BribeRex.UI.ShowTip
{
    public partial class WinShowTip
    {

        /// <summary>
        /// The timer interval defaults to 5 seconds and is reset from the duration argument on each
        /// auto-closing show.
        /// </summary>
        private DispatcherTimer _tipTimer;
        /// <summary>
        /// This field and _ownerWndLeft are set by ShowTipText and read by
        /// SetWindowLeftAndStartTimer once the width is known.
        /// </summary>
        private double _placementTargetWidth;
        private double _ownerWndLeft;
        private bool _isAutoClose;

        public WinShowTip()
        {
            InitializeComponent();
            InitialTimer();
            this.Closing += delegate(object s, CancelEventArgs e)
            {
                // Cancelling Close and hiding instead keeps this instance usable for later tips.
                e.Cancel = true;
                Visibility = Visibility.Hidden;
            };

        }

        /// <summary>
        ///     需要改动提示这里修改
        /// </summary>
        private void InitialTimer()
        {
            _tipTimer = new DispatcherTimer();
            _tipTimer.Interval = new TimeSpan(0, 0, 0, 5);
            _tipTimer.Tick += TipTimer_Tick;

        }

        private void TipTimer_Tick(object sender, EventArgs e)
        {
            HideWindow();
        }

        /// <summary>
        ///     显示文本悬浮窗"
        /// </summary>
        /// <param name="tip">显示文字</param>
        /// <param name="ownerWndPosition">悬浮窗拥有者位置x,y</param>
        /// <param name="placementTargetWidth">悬浮窗宿主宽度</param>
        /// <param name="top">悬浮窗到拥有者的y位置</param>
        public void ShowTip(string tip, Point ownerWndPosition, double placementTargetWidth, double top,
            bool autoClose = true, int duration = 5, double fontSize = 14)
        {
            // Stopping first keeps an earlier countdown from hiding the new tip early.
            _tipTimer.Stop();
            ShowTipText(tip, ownerWndPosition, placementTargetWidth, top, autoClose, duration, fontSize);
            System.Windows.Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                progressBar.Visibility = Visibility.Collapsed;
                Show();
                SetWindowLeftAndStartTimer();
            });

        }


        /// <summary>
        ///     显示文本和进度的悬浮窗"
        /// </summary>
        /// <param name="tip">显示文字</param>
        /// <param name="ownerWndPosition">悬浮窗拥有者位置x,y</param>
        /// <param name="placementTargetWidth">悬浮窗宿主宽度</param>
        /// <param name="top">悬浮窗到拥有者的y位置</param>
        public void ShowTip(string tip, Point ownerWndPosition, double placementTargetWidth, double top,
            int currentValue, int maxValue, bool autoClose = true, int duration = 5, double fontSize = 14)
        {
            _tipTimer.Stop();
            ShowTipText(tip, ownerWndPosition, placementTargetWidth, top, autoClose, duration, fontSize);
            System.Windows.Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                // The bar's range runs from 0 to maxValue, and its position is set to
                // currentValue.
                progressBar.Visibility = Visibility.Visible;
                progressBar.Maximum = maxValue;
                progressBar.Minimum = 0;
                progressBar.Value = currentValue;
                Show();
                SetWindowLeftAndStartTimer();
            });

        }

        public void HideWindow()
        {
            _tipTimer?.Stop();
            Hide();
        }

        #region 私有方法

        /// <summary>
        ///     显示文本的悬浮窗
        /// </summary>
        /// <param name="tip">显示文字</param>
        /// <param name="ownerWndPosition">悬浮窗拥有者位置x,y</param>
        /// <param name="placementTargetWidth">悬浮窗宿主宽度</param>
        /// <param name="top">悬浮窗到拥有者的y位置</param>
        /// <param name="autoClose">默认自动关闭</param>
        /// <param name="duration">默认关闭时间5s</param>
        private void ShowTipText(string tip, Point ownerWndPosition, double placementTargetWidth, double top,
            bool autoClose = true, int duration = 5, double fontSize = 14)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                txtTip.Text = tip;
                txtTip.FontSize = fontSize;
                // Only Top is set here, because Left depends on the window's rendered width.
                Top = ownerWndPosition.Y + top;
            });
            _placementTargetWidth = placementTargetWidth;
            _ownerWndLeft = ownerWndPosition.X;
            _isAutoClose = autoClose;
            // The close image is shown only for auto-closing tips. When autoClose is false, the
            // interval is left unchanged and the timer is never started.
            if (autoClose)
            {
                imgClose.Visibility = Visibility.Visible;
                // The duration is in seconds, so duration 3 hides the tip after 3 seconds.
                _tipTimer.Interval = new TimeSpan(0, 0, duration);
            }
            else
            {
                imgClose.Visibility = Visibility.Collapsed; //隐藏
            }

        }

        /// <summary>
        ///     计算窗体left并执行计时器
        /// </summary>
        private void SetWindowLeftAndStartTimer()
        {
            // Layout is updated first so ActualWidth reflects the new text and font size.
            this.UpdateLayout();
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Left centres the tip over the target. For example, owner left 100, target width
                // 800 and tip width 200 give 100 + 400 - 100 = 400.
                Left = _ownerWndLeft + _placementTargetWidth / 2 - ActualWidth / 2;
            });

            if (_isAutoClose)
            {
                _tipTimer.Start();
            }
        }

        /// <summary>
        ///     关闭悬浮窗
        /// </summary>
        private void ImgClose_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            HideWindow();
        }

        #endregion

    }
}
