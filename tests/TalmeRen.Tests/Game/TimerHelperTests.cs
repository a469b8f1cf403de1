using System;
using System.Collections.Generic;
using System.Windows.Threading;
using TalmeRen.Game.BAL;
using Xunit;

namespace TalmeRen.Tests.Game
{
    /// <summary>
    /// The game countdown (TimerHelper) ticks on a DispatcherTimer, so each test pumps a
    /// dispatcher frame on its own thread until the events it waits for have come. TimerHelper is
    /// one shared instance, so its tests stay in this one class and run in order.
    /// </summary>
    public class TimerHelperTests
    {
        private readonly List<string> events = new List<string>();

        private TimerHelper NewTimer()
        {
            var timer = TimerHelper.Instance;
            timer.TimeStared = t => events.Add("start " + t);
            timer.TimeProgress = t => events.Add("progress " + t);
            timer.TimeStop = t => events.Add("stop " + t);
            timer.TimesUp = t => events.Add("up " + t);
            return timer;
        }

        /// <summary>
        /// Pumps the dispatcher until the condition holds, or for at most the given time.
        /// </summary>
        private static void Pump(Func<bool> until, double seconds)
        {
            var frame = new DispatcherFrame();
            var end = DateTime.Now.AddSeconds(seconds);
            var poll = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            poll.Tick += (s, e) =>
            {
                if (until() || DateTime.Now >= end)
                {
                    poll.Stop();
                    frame.Continue = false;
                }
            };
            poll.Start();
            Dispatcher.PushFrame(frame);
        }

        [Fact]
        public void Start_CountsDownOncePerSecond_ThenTimesUp()
        {
            var timer = NewTimer();

            timer.Start(3);
            Pump(() => events.Contains("up 0"), 10);

            Assert.Equal(new[] { "start 3", "progress 2", "progress 1", "progress 0", "up 0" }, events);
        }

        [Fact]
        public void Pause_KeepsTheRemainingTime_StartGoesOnFromIt_StopRaisesTimeStop()
        {
            var timer = NewTimer();
            timer.Start(5);
            Pump(() => events.Contains("progress 4"), 5);

            timer.Pause();
            Pump(() => false, 1.5);
            Assert.Equal(new[] { "start 5", "progress 4" }, events);
            Assert.Equal(4, timer.DblTime);

            timer.Start(timer.DblTime);
            Pump(() => events.Contains("progress 3"), 5);
            timer.Stop();
            Pump(() => false, 1.5);

            Assert.Equal(new[] { "start 5", "progress 4", "start 4", "progress 3", "stop 3" }, events);
        }
    }
}
