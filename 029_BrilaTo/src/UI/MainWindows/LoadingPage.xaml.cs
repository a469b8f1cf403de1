/*
 * Startup splash window that sizes its view box `vbxLoadingPage` from the primary screen's
 * physical width when it loads, and whose `Window_Loaded` handler closes it two seconds later
 * through `TimeHelper`. Wider screens get a damped scale divisor, so the box shrinks less than the
 * full scale ratio would make it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Utilities;

namespace BrilaTo.UI.MainWindows
{
    /// <summary>
    /// LoadingPage.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingPage : System.Windows.Window
    {
        public LoadingPage()
        {
            InitializeComponent();
            Loaded += winEntrance_ViewBox;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(2), () => { Close(); });
        }
        public void winEntrance_ViewBox(object sender, EventArgs e)
        {
            // Logical screen width times the scale ratio gives physical pixels, e.g. 1280 × 1.5 =
            // 1920.
            double width = System.Windows.SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio;
            if (width <= 1920)
            {
                // At or below 1920 px the full ratio divides the base 273×180 size, e.g. 1.5 gives
                // 182×120.
                this.vbxLoadingPage.Height = 180 / ScreenHelper.ScreenScaleRatio;
                this.vbxLoadingPage.Width = 273 / ScreenHelper.ScreenScaleRatio;
            }
            else if (width > 1920 && width <= 3840)
            {
                // Only 30% of the scaling above 1 is applied, e.g. ratio 2 gives divisor 1.3 and a
                // height of about 138.5.
                this.vbxLoadingPage.Height = 180 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
                this.vbxLoadingPage.Width = 273 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
            }
            else
            {
                // Above 3840 px only 10% is applied, e.g. ratio 3 gives divisor 1.2 and a height
                // of 150.
                this.vbxLoadingPage.Height = 180 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
                this.vbxLoadingPage.Width = 273 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
            }
        }
    }
}
