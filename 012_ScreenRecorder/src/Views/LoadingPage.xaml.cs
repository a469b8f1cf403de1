/*
 * A loading window that sizes its Viewbox to the primary screen once loaded, and whose
 * Window_Loaded handler closes it two seconds later through TimeHelper.
 */
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace ScreenRecorder.Views
{
    /// <summary>
    /// LoadingPage.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingPage : Window
    {
        public LoadingPage()
        {
            InitializeComponent();

            this.Loaded += winEntrance_ViewBox; //等待框体加载完毕才进行缩放，否则不会缩放  
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(2), () => {
                this.Close();
            });
        }

        /// <summary>
        /// 动态调整控件的大小,适应不同的分辨率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void winEntrance_ViewBox(object sender, EventArgs e)
        {
            // The scaled width picks the band. Up to 1920 the base 180x273 size is divided by the
            // full ratio; e.g. ratio 1.25 gives 144x218.4. Up to 3840 only 30% of the extra ratio
            // is divided out; e.g. ratio 1.5 gives 180/1.15 and 273/1.15, about 156.5x237.4. Above
            // that only 10% of it is.
            var width = (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio);
            var height = (SystemParameters.PrimaryScreenHeight);
            var ratio = ScreenHelper.ScreenScaleRatio;
            if (width <= 1920)
            {
                vbxLoadingPage.Height = 180 / ScreenHelper.ScreenScaleRatio;
                vbxLoadingPage.Width = 273 / ScreenHelper.ScreenScaleRatio;
            }
            else if (width > 1920 && width <= 3840)
            {
                vbxLoadingPage.Height = 180 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
                vbxLoadingPage.Width = 273 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
            }
            else
            {
                vbxLoadingPage.Height = 180 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
                vbxLoadingPage.Width = 273 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
            }
        }
    }
}
