/*
 * Shows a loading animation or, in its place, a message panel. Play reveals the control with the
 * loading panel and starts the "Jump" storyboard, and Stop hides the whole control. OnShowTips and
 * OnError stop the animation and swap to the message panel with new text. Each method does its
 * work through Dispatcher.Invoke, so it can be called from any thread, and the caller waits until
 * the UI thread has applied the change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcLoading.xaml
    /// </summary>
    public partial class UcLoading : UserControl
    {
        public UcLoading()
        {
            InitializeComponent();
        }

        public void Play()
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Visibility = Visibility.Visible;
                // Collapses any message left by an earlier OnShowTips or OnError, so a replay
                // shows only the loading panel.
                plNetworkTips.Visibility = Visibility.Collapsed;
                plLoading.Visibility = Visibility.Visible;
                var win = (Storyboard)FindResource("Jump");
                win.Begin();
            });
        }

        public void Stop()
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Visibility = Visibility.Collapsed;
                var win = (Storyboard)FindResource("Jump");
                win.Stop();
            });
        }

        /// <summary>
        /// 显示提示消息
        /// </summary>
        /// <param name="msg"></param>
        public void OnShowTips(string msg)
        {
            this.Dispatcher.Invoke(() =>
            {
                lblTips.Text = msg;

                var win = (Storyboard)FindResource("Jump");
                win.Stop();
                plLoading.Visibility = Visibility.Collapsed;
                plNetworkTips.Visibility = Visibility.Visible;
            });
        }

        public void OnError(bool isServerError = true)
        {
            this.Dispatcher.Invoke(() =>
            {
                // True, the default, picks the service message and false picks the network
                // message; either one replaces whatever lblTips held.
                if (isServerError)
                {
                    lblTips.Text = "  无法连接服务，请稍后再试！";
                }
                else
                {
                    lblTips.Text = "  网络开小差，请稍后再试！";
                }
                var win = (Storyboard)FindResource("Jump");
                win.Stop();
                plLoading.Visibility = Visibility.Collapsed;
                plNetworkTips.Visibility = Visibility.Visible;
            });
        }
    }
}
