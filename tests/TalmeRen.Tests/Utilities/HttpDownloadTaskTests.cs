/*
 * Tests HttpDownloadTask against an HttpListener that Answer serves. The listener offers a 300 KiB
 * /file.bin and gives 404 for any other path. Each test starts the task and asserts as soon as
 * StartAsync returns, checking the written bytes, the progress values and the event counts.
 * Dispose closes the listener and removes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using TalmeRen.Utilities.Cloud.Downloader;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class HttpDownloadTaskTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly byte[] content = Enumerable.Range(0, 300 * 1024).Select(i => (byte)(i * 31 % 251)).ToArray();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part004Download_" + Guid.NewGuid().ToString("N"));

        public HttpDownloadTaskTests()
        {
            baseUrl = Loopback.Serve(listener, Answer) + "/";
        }

        /// <summary>
        /// Only /file.bin is served. A HEAD request gets the Content-Length header without a body,
        /// so a size check gets the length without the data.
        /// </summary>
        private void Answer(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath != "/file.bin")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            context.Response.ContentLength64 = content.Length;
            if (context.Request.HttpMethod != "HEAD")
            {
                context.Response.OutputStream.Write(content, 0, content.Length);
            }
            context.Response.Close();
        }

        [Fact]
        public void DownloadsWholeFileWithRisingProgressAndOneFinish()
        {
            // Neither dir nor its "sub" folder is created by the test, so the download has to
            // create the target folders itself.
            var task = new HttpDownloadTask { StrUrl = baseUrl + "file.bin", StrPath = Path.Combine(dir, "sub", "file.bin") };
            var percents = new List<double>();
            int finished = 0, errors = 0;
            task.ProgressValue += (s, e) => percents.Add(e.Percent);
            task.DownloadFinish += (s, e) => finished++;
            task.DownloadError += (s, e) => errors++;

            task.StartAsync();

            Assert.Equal(content, File.ReadAllBytes(task.StrPath));
            Assert.Equal(1, finished);
            Assert.Equal(0, errors);
            Assert.NotEmpty(percents);
            // Zip pairs each progress value with the one after it, so the check passes only if the
            // percentages never go down.
            Assert.True(percents.Zip(percents.Skip(1), (a, b) => b >= a).All(x => x));
            Assert.Equal(1.0, percents.Last(), 3);
            Assert.False(task.IsDownloading);
        }

        [Fact]
        public void MissingFileRaisesErrorAndNoFinish()
        {
            var task = new HttpDownloadTask { StrUrl = baseUrl + "missing.bin", StrPath = Path.Combine(dir, "missing.bin") };
            var errors = new List<string>();
            int finished = 0;
            task.DownloadError += (s, e) => errors.Add(e.Msg);
            task.DownloadFinish += (s, e) => finished++;

            task.StartAsync();

            Assert.Single(errors);
            // The error message must carry the HTTP status, so the 404 from Answer shows up in the
            // reported text.
            Assert.Contains("404", errors[0]);
            Assert.Equal(0, finished);
        }

        public void Dispose()
        {
            listener.Close();
            // A failed or skipped download may never create dir, so the test checks that it exists
            // before deleting it.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
