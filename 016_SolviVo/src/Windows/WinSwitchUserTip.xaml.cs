/*
 * Small draggable window that shows the state of a user switch. Setting Status shows the matching
 * grid, Switching, Success or Failed, and reprograms a single DispatcherTimer. While the status is
 * Switching, a tick every 100 ms widens one of four ellipses in turn. After Success or Failed, the
 * next tick, 2 s later, stops the timer and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SolviVo.Utils;

namespace SolviVo.Windows
{
    /// <summary>
    /// WinSwitchUserTip.xaml 的交互逻辑
    /// </summary>
    public partial class WinSwitchUserTip : Window
    {
        /// <summary>
        /// Switching animation step, in milliseconds.
        /// </summary>
        private const int SwitchingTimerInterval = 100;
        /// <summary>
        /// Milliseconds that a result stays on screen before the window closes.
        /// </summary>
        private const int DelayInterval = 2000;
        /// <summary>
        /// Status passed to the constructor; it is applied only when the window has loaded, so
        /// Status holds the field's default value until then.
        /// </summary>
        private readonly SwitchUserStatus _statusToSet;
        private DispatcherTimer _timer;
        /// <summary>
        /// Ellipse counter; its value modulo 4 picks which ellipse is widened.
        /// </summary>
        private int _animationIndex = 0;
        private SwitchUserStatus status;

        public WinSwitchUserTip(SwitchUserStatus status)
        {
            InitializeComponent();

            _timer = new DispatcherTimer();
            _timer.Tick += _timer_Tick;
            _statusToSet = status;
            this.Loaded += WinSwitchUserTip_Loaded;
        }

        private void WinSwitchUserTip_Loaded(object sender, RoutedEventArgs e)
        {
            Status = _statusToSet;
        }

        public void ChangeSwitchUserStatus(SwitchUserStatus status)
        {
            Status = status;
        }

        public SwitchUserStatus Status
        {
            get => status;
            // Switches the visible grid and reprograms the timer. For Success and Failed, calling
            // Stop before Start restarts the 2000 ms countdown from zero, so a new result always
            // gets its full delay.
            set
            {
                status = value;
                switch (value)
                {
                    case SwitchUserStatus.Switching:
                        gridSwitching.Visibility = Visibility.Visible;
                        gridSuccess.Visibility = Visibility.Collapsed;
                        gridFailed.Visibility = Visibility.Collapsed;
                        _timer.Interval = new TimeSpan(0, 0, 0, 0, SwitchingTimerInterval);
                        _timer.Start();
                        break;
                    case SwitchUserStatus.Failed:
                        gridSwitching.Visibility = Visibility.Collapsed;
                        gridSuccess.Visibility = Visibility.Collapsed;
                        gridFailed.Visibility = Visibility.Visible;
                        _timer.Interval = new TimeSpan(0, 0, 0, 0, DelayInterval);
                        _timer.Stop();
                        _timer.Start();
                        break;
                    case SwitchUserStatus.Success:
                        gridSwitching.Visibility = Visibility.Collapsed;
                        gridSuccess.Visibility = Visibility.Visible;
                        gridFailed.Visibility = Visibility.Collapsed;
                        _timer.Interval = new TimeSpan(0, 0, 0, 0, DelayInterval);
                        _timer.Stop();
                        _timer.Start();
                        break;
                }
            }
        }

        /// <summary>
        /// One handler serves both purposes: while the status is Switching it animates, and under
        /// any other status it closes the window.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (Status == SwitchUserStatus.Switching)
            {
                Application.Current.Invoke(() =>
                {
                    Ellipse1.Width = Ellipse2.Width = Ellipse3.Width = Ellipse4.Width = 14;
                    // All four ellipses are reset to width 14 before one is set to 27. For
                    // example, index 5 gives 5 % 4 = 1, so Ellipse2 is the wide one.
                    switch (_animationIndex % 4)
                    {
                        case 0:
                            Ellipse1.Width = 27;
                            break;
                        case 1:
                            Ellipse2.Width = 27;
                            break;
                        case 2:
                            Ellipse3.Width = 27;
                            break;
                        case 3:
                            Ellipse4.Width = 27;
                            break;
                    }
                    _animationIndex++;
                });
            }
            else
            {
                // The timer is stopped before the window closes, so it does not tick again.
                _timer.Stop();
                Application.Current.Invoke(() => { Close(); });

            }
        }

        private void ImgClose_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Stops the timer first, so a pending tick cannot call Close on a window that has
            // already closed.
            _timer.Stop();
            Close();
        }

        private void WinSwitchUserTip_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, so the drag starts only on a
            // left-button press.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
