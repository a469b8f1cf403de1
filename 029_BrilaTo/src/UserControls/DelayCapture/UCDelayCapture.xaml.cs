/*
 * Countdown control that is built with a number of seconds, shows that number on `Loaded`, and
 * then counts down once per second with a `DispatcherTimer`. The `Tick` handler lowers and shows
 * the count and raises `TimeUp` on the tick that reaches zero or less. The quit button stops the
 * timer and raises `Quit` instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrilaTo.UserControls.DelayCapture
{
    /// <summary>
    /// UCDelayCapture.xaml 的交互逻辑
    /// </summary>
    public partial class UcDelayCapture : UserControl
    {
        public event DelayTimeUpEventHandler TimeUp;

        public event QuitEventHandler Quit;

        public delegate void DelayTimeUpEventHandler();

        public delegate void QuitEventHandler();

        DispatcherTimer delayTimer;

        int totalTime;

        public UcDelayCapture(int time)
        {
            InitializeComponent();
            totalTime = time;

            this.Loaded += new RoutedEventHandler(UcDelayCapture_Loaded);
        }

        void UcDelayCapture_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbTime.Text = totalTime.ToString();

            // `Loaded` can fire again when the control re-enters the visual tree, so the old timer
            // is stopped first and two timers never tick at once. `totalTime` is not reset, so a
            // reload resumes from the remaining count.
            if (delayTimer != null) 
            {
                delayTimer.Stop();
                delayTimer = null;
            }


            delayTimer = new DispatcherTimer();
            delayTimer.Tick += new EventHandler(DelayTimer_Tick);
            delayTimer.Interval = TimeSpan.FromSeconds(1);
            delayTimer.IsEnabled = true;
            delayTimer.Start();
        }


        void DelayTimer_Tick(object sender, EventArgs e)
        {
            int newTime = totalTime - 1;
            // With a start of 3, ticks show 2, 1 and 0, and the third tick stops the timer and
            // raises `TimeUp`. A start of 0 fires on the first tick and shows -1.
            if (newTime <= 0) 
            {
                DispatcherTimer timmer = sender as DispatcherTimer;
                timmer.Stop();
                if (TimeUp != null)
                {
                    TimeUp();
                }
            }
            // This runs after `TimeUp` handlers return, so the final number is shown after they
            // run.
            this.tbTime.Text = newTime.ToString();
            totalTime = newTime;
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            if (delayTimer!=null)
	        {
                delayTimer.Stop();
                delayTimer = null;
	        }
            if (Quit!=null)
	        {
                Quit();
	        }
        }
    }
}
