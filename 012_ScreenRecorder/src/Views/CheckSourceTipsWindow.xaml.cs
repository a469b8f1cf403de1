/*
 * A tip window whose text is set by SetTips and which can close itself: AutoCloseInMS sleeps on a
 * separate thread, then posts Close back to the window's dispatcher, where the window must be
 * closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace ScreenRecorder.Views
{
    /// <summary>
    /// CheckSourceTipsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckSourceTipsWindow : Window
    {
        public CheckSourceTipsWindow()
        {
            InitializeComponent();
        }

        public void SetTips(String tips)
        {
            this.tbTips.Text = tips;
        }

        public void AutoCloseInMS(int delay)
        {
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(delay);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Close();
                }));
            });
            thread.Start();
        }
    }
}
