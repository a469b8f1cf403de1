/*
 * Tests IniFiles by writing several keys across two sections into a Config.ini in folders that do
 * not exist yet. It then reads them back through a new IniFiles instance, so the values must have
 * reached the file. Missing keys and a missing file both read as an empty string.
 */
using System;
using System.IO;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class IniFilesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part004Ini_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void ReadsBackWhatItWroteAndKeepsOtherEntries()
        {
            // Neither the TalmeRen folder nor dir is created here, so the first write has to
            // create them.
            string path = Path.Combine(dir, "TalmeRen", "Config.ini");
            var ini = new IniFiles(path);

            ini.IniWriteValue("Screenshot", "SavePath", @"D:\shots");
            ini.IniWriteValue("TestQuestion", "PhaseID", "3");
            ini.IniWriteValue("Screenshot", "Default", "false");
            // Writing SavePath a second time must replace the value without disturbing Default or
            // the TestQuestion section.
            ini.IniWriteValue("Screenshot", "SavePath", @"E:\new");

            var reread = new IniFiles(path);
            Assert.Equal(@"E:\new", reread.IniReadValue("Screenshot", "SavePath"));
            Assert.Equal("false", reread.IniReadValue("Screenshot", "Default"));
            Assert.Equal("3", reread.IniReadValue("TestQuestion", "PhaseID"));
            // A key that was never written reads as string.Empty, and so does any key in a file
            // that does not exist.
            Assert.Equal(string.Empty, reread.IniReadValue("TestQuestion", "SubjectID"));
            Assert.Equal(string.Empty, new IniFiles(Path.Combine(dir, "none.ini")).IniReadValue("Version", "Version"));
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
