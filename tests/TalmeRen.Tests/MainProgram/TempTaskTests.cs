/*
 * Runs TempTask against a fresh temp folder laid out with ApplicationData/GameCache, TempPPT and
 * UserAppData, and passes the date to Start so which tasks are due does not depend on the clock.
 * Start returns the names of the tasks it ran. A task that runs deletes ApplicationData and
 * TempPPT, keeps UserAppData, and leaves a file named after itself in the folder, which stops it
 * from running again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TalmeRen.Tests.MainProgram
{
    /// <summary>
    /// The temporary-version task that App.Main runs first, with the task list App.ExecuteTempTask
    /// gives it.
    /// </summary>
    public class TempTaskTests : IDisposable
    {
        /// <summary>
        /// Each name is an eight-digit date plus ".tk"; all three fall before the date the first
        /// test passes.
        /// </summary>
        private static readonly List<string> AppTasks = new List<string> { "20181109.tk", "20191212.tk", "20200119.tk" };

        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part015_" + Guid.NewGuid().ToString("N"));

        public TempTaskTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "ApplicationData", "GameCache"));
            File.WriteAllText(Path.Combine(dir, "ApplicationData", "GameCache", "a.png"), "x");
            Directory.CreateDirectory(Path.Combine(dir, "TempPPT"));
            Directory.CreateDirectory(Path.Combine(dir, "UserAppData"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DueTasksClearTheCachesOnceAndLeaveTheirMarks()
        {
            var done = new TempTask(AppTasks, dir).Start(new DateTime(2021, 1, 1));

            Assert.Equal(AppTasks, done);
            Assert.False(Directory.Exists(Path.Combine(dir, "ApplicationData")));
            Assert.False(Directory.Exists(Path.Combine(dir, "TempPPT")));
            Assert.True(Directory.Exists(Path.Combine(dir, "UserAppData")));
            AppTasks.ForEach(t => Assert.True(File.Exists(Path.Combine(dir, t))));

            Directory.CreateDirectory(Path.Combine(dir, "ApplicationData"));
            // The marks from the first run are still there, so a second Start runs nothing and
            // leaves the recreated ApplicationData alone.
            Assert.Empty(new TempTask(AppTasks, dir).Start(new DateTime(2021, 1, 1)));
            Assert.True(Directory.Exists(Path.Combine(dir, "ApplicationData")));
        }

        [Fact]
        public void TasksBeforeTheirDateOrAlreadyMarkedOrMisnamedDoNothing()
        {
            File.WriteAllText(Path.Combine(dir, "20181109.tk"), "");
            // Besides a marked task and one not yet due, the list holds a dashed name, a wrong
            // extension and an impossible month, and Start skips each of them.
            var tasks = new List<string> { "20181109.tk", "20191212.tk", "2019-12-12.tk", "20191212.txt", "20191340.tk" };

            Assert.Empty(new TempTask(tasks, dir).Start(new DateTime(2019, 12, 11)));
            Assert.True(File.Exists(Path.Combine(dir, "ApplicationData", "GameCache", "a.png")));
            // A task that does not run leaves no mark.
            Assert.False(File.Exists(Path.Combine(dir, "20191212.tk")));

            // On its own date the task is due, so the start day itself counts; the marked and
            // misnamed entries still do nothing.
            Assert.Equal(new List<string> { "20191212.tk" }, new TempTask(tasks, dir).Start(new DateTime(2019, 12, 12)));
        }
    }
}
