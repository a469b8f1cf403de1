/*
 * Tests CopyFileService against a 1 MiB file written into a fresh temporary folder for each test.
 * Every test asserts right after StartAsync returns, so it expects the copy and its events to be
 * done by then. The tests cover a full copy with progress reaching 1, a Stop called from inside a
 * progress handler, and a missing source that raises an error.
 */
using System;
using System.IO;
using System.Linq;
using TalmeRen.Utilities.Cloud.Enums;
using TalmeRen.Utilities.CopyFile;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class CopyFileServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, which
        /// Dispose removes.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part004Copy_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The byte values are i % 253, so they cycle through 0..252, and a block copied to the
        /// wrong offset would fail the byte-for-byte comparison.
        /// </summary>
        private readonly byte[] content = Enumerable.Range(0, 1024 * 1024).Select(i => (byte)(i % 253)).ToArray();
        private readonly string source;

        public CopyFileServiceTests()
        {
            Directory.CreateDirectory(dir);
            source = Path.Combine(dir, "source.bin");
            File.WriteAllBytes(source, content);
        }

        [Fact]
        public void CopiesFileAndReportsProgressUpToOne()
        {
            var service = new CopyFileService { SourceFile = source, TargetFile = Path.Combine(dir, "target.bin") };
            double lastPercent = 0;
            int finished = 0;
            service.ProgressValue += (s, e) => lastPercent = e.Percent;
            service.CopyFileFinish += (s, e) => finished++;

            service.StartAsync();

            Assert.Equal(content, File.ReadAllBytes(service.TargetFile));
            Assert.Equal(1, finished);
            // The precision of 3 compares to three decimal places, so the last reported fraction
            // must round to 1.000.
            Assert.Equal(1.0, lastPercent, 3);
            Assert.Equal(ExecutionState.Success, service.ExecutionState);
        }

        [Fact]
        public void StopDuringCopyRaisesStopInsteadOfFinish()
        {
            var service = new CopyFileService { SourceFile = source, TargetFile = Path.Combine(dir, "stopped.bin") };
            int stopped = 0, finished = 0;
            // The first progress report stops the copy. This gives one stop event, no finish
            // event, and a target shorter than the 1,048,576-byte source.
            service.ProgressValue += (s, e) => service.Stop();
            service.CopyFileStop += (s, e) => stopped++;
            service.CopyFileFinish += (s, e) => finished++;

            service.StartAsync();

            Assert.Equal(1, stopped);
            Assert.Equal(0, finished);
            Assert.True(new FileInfo(service.TargetFile).Length < content.Length);
            Assert.False(service.IsCopying);
        }

        [Fact]
        public void MissingSourceRaisesError()
        {
            var service = new CopyFileService { SourceFile = Path.Combine(dir, "none.bin"), TargetFile = Path.Combine(dir, "t.bin") };
            int errors = 0;
            service.CopyFileError += (s, e) => errors++;

            service.StartAsync();

            Assert.Equal(1, errors);
            Assert.Equal(ExecutionState.Error, service.ExecutionState);
        }

        public void Dispose()
        {
            // The recursive delete removes the source together with every target the test wrote.
            Directory.Delete(dir, true);
        }
    }
}
