/*
 * Writes an info line and an error through LogManager, both carrying a fresh GUID mark, and reads
 * LogManager.LogFilePath back to find them. The mark keeps lines left by earlier runs from
 * matching.
 */
using System;
using System.IO;
using BrasatorLog;
using Xunit;

namespace TalmeRen.Tests.Stubs
{
    public class BrasatorLogTests
    {
        [Fact]
        public void WrittenLinesCanBeReadBackFromTheLogFile()
        {
            var mark = Guid.NewGuid().ToString("N");
            LogManager.WriteLog("Tests", "BrasatorLogTests", "Write", "info " + mark);
            LogManager.WriteErrorLog("Tests", "BrasatorLogTests", "Write", new InvalidOperationException("error " + mark));

            var text = File.ReadAllText(LogManager.LogFilePath);
            Assert.Contains("[Tests.BrasatorLogTests.Write] info " + mark, text);
            Assert.Contains("error " + mark, text);
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), File.ReadAllLines(LogManager.LogFilePath)[0]);
        }
    }
}
