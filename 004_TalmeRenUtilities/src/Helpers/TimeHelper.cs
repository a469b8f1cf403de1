/*
 * Runs actions after a delay or once a condition holds, and converts server time values to local
 * DateTime. The delays use a DispatcherTimer bound to the calling thread's dispatcher, so every
 * action runs on that thread. WaitSomeTimeRun is WaitToEndTimeRun with no condition, so it fires
 * once after one interval. One shared instance is created lazily on first use of Instance.
 */
using System;
using System.Globalization;
using System.Windows.Threading;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 延时执行与时间转换。延时的动作在调用线程的 Dispatcher 上执行。
    /// </summary>
    public class TimeHelper
    {
        private static TimeHelper instance;

        public static TimeHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TimeHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 新课件的默认标题，如 "课件20240105143000"
        /// </summary>
        public string ThemeTitleName
        {
            // Fourteen digits from year through second, taken from the local clock; two calls
            // within the same second give the same title.
            get { return "课件" + DateTime.Now.ToString("yyyyMMddHHmmss"); }
        }

        /// <summary>
        /// 等待 time 后执行一次 action
        /// </summary>
        public void WaitSomeTimeRun(TimeSpan time, Action action)
        {
            WaitToEndTimeRun(time, action, null);
        }

        /// <summary>
        /// 每隔 time 检查一次 condition，条件成立时执行一次 action；condition 为 null 时视为成立
        /// </summary>
        public void WaitToEndTimeRun(TimeSpan time, Action action, Func<bool> condition)
        {
            // Dispatcher.CurrentDispatcher ties the timer to the calling thread, which must run a
            // dispatcher loop for Tick to fire.
            var timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher.CurrentDispatcher) { Interval = time };
            timer.Tick += (s, e) =>
            {
                if (condition != null && !condition())
                {
                    // When the condition is false the timer keeps running, and the check repeats
                    // every interval.
                    return;
                }
                // The timer is stopped before the action runs, so the action runs at most once
                // even if it is slow or throws.
                timer.Stop();
                action();
            };
            timer.Start();
        }

        /// <summary>
        /// 服务器时间：Unix 时间戳（秒或毫秒）或日期文本，转为本地时间
        /// </summary>
        public DateTime GetTime(string time)
        {
            long stamp;
            // Digits only: e.g. 1700000000 is read as seconds and 1700000000000 as milliseconds.
            if (long.TryParse(time, out stamp))
            {
                // Second stamps stay below 10^11 until the year 5138; millisecond stamps are above.
                DateTimeOffset offset = stamp < 100000000000L
                    ? DateTimeOffset.FromUnixTimeSeconds(stamp)
                    : DateTimeOffset.FromUnixTimeMilliseconds(stamp);
                return offset.LocalDateTime;
            }
            // Any other text is parsed with the current culture's date formats and throws
            // FormatException when it does not match.
            return DateTime.Parse(time, CultureInfo.CurrentCulture);
        }
    }
}
