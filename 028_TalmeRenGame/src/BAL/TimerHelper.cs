/*
 * Runs a single shared countdown on a WPF DispatcherTimer that ticks once per second on the thread
 * that called Start. DblTime holds the remaining seconds, and each tick lowers it by one until it
 * reaches zero. The four Action fields are callbacks that receive the current DblTime on start, on
 * each decrement, on Stop and on expiry; a null callback is skipped. Start always replaces any
 * running timer, and Pause halts the countdown silently while keeping DblTime, so calling
 * Start(DblTime) resumes it.
 */
using System;
using System.Windows.Threading;

namespace TalmeRen.Game.BAL
{
    /*============================
    *游戏定时器
    *============================*/
    public class TimerHelper
    {
        #region 事件定义和定义
        /// <summary>
        /// These are plain delegate fields, so assigning with = replaces any earlier handler, while
        /// += chains handlers.
        /// </summary>
        public Action<double> TimeStared;
        public Action<double> TimeProgress;
        public Action<double> TimeStop;
        public Action<double> TimesUp;
        #endregion

        #region 字段定义和属性
        private DispatcherTimer timer;
        //剩余进度条时间
        public double DblTime { get; set; }
        #endregion
        #region 构造函数
        private static TimerHelper _instance;
        private TimerHelper()
        {

        }

        public static TimerHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TimerHelper();
                }
                return _instance;
            }
        }
        #endregion

        #region 方法

        /*========开始计时============*/
        public void Start(double dblTime)
        {
            // DblTime is set before the old timer is discarded and before TimeStared fires, so the
            // start callback receives the new value.
            DblTime = dblTime;
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            // A new timer is created each time, and the Tick handler is attached to that new
            // timer.
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
            //通知
            OnStart();
        }
        /*========停止计时============*/
        public void Stop()
        {

            // Stop notifies TimeStop even when no timer is running, passing the current DblTime.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            OnStop();
        }
        /*========暂停计时============*/
        public void Pause()
        {
            // Pause fires no callback and leaves DblTime unchanged.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

       private  void Timer_Tick(object sender, EventArgs e)
        {
            // Expiry is detected one tick after reaching zero. With Start(3), ticks 1–3 report 2,
            // 1 and 0 through TimeProgress, and tick 4 stops the timer and fires TimesUp with 0.
            if (DblTime <= 0)
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }

                OnTimesUp();
            }
            else
            {
                DblTime = DblTime -1;
                OnChanging();
            }

        }


        #endregion


        #region 通知方法

        private void OnStart()
        {
            if (TimeStared != null)
            {
                TimeStared(DblTime);
            }
        }

        private void OnChanging()
        {
            if (TimeProgress != null)
            {
                TimeProgress(DblTime);
            }

        }

        private void OnStop()
        {
            if (TimeStop != null)
            {
                TimeStop(DblTime);
            }
        }

        private void OnTimesUp()
        {
            if (TimesUp != null)
            {
                TimesUp(DblTime);
            }
        }

        #endregion
    }
}
