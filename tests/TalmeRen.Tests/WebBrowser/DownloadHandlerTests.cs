/*
 * Drives DownloadHandler.OnBeforeDownload with a fake CefSharp callback that records each Continue
 * call and whether it was disposed. A name with a file in it is saved under its bare file name on
 * the desktop with the dialog shown, and the callback is then disposed. Names with no file, and
 * callbacks that are already disposed, produce no Continue call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CefSharp;
using TalmeRen.WebBrowser.UI;
using Xunit;

namespace TalmeRen.Tests.WebBrowser
{
    public class DownloadHandlerTests
    {
        /// <summary>
        /// IsDisposed has a setter so a test can hand over a callback that already counts as
        /// disposed.
        /// </summary>
        private class Callback : IBeforeDownloadCallback
        {
            public readonly List<Tuple<string, bool>> Continued = new List<Tuple<string, bool>>();

            public bool IsDisposed { get; set; }

            public void Continue(string downloadPath, bool showDialog)
            {
                Continued.Add(Tuple.Create(downloadPath, showDialog));
            }

            public void Dispose()
            {
                IsDisposed = true;
            }
        }

        private static readonly string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

        private static Callback Download(string suggestedFileName, bool disposed = false)
        {
            var callback = new Callback { IsDisposed = disposed };
            var item = new DownloadItem { OriginalUrl = "blob:resource", Url = "blob:resource", SuggestedFileName = suggestedFileName };
            // A null browser is passed, so the handler is expected to work from the item and the
            // callback alone.
            new DownloadHandler().OnBeforeDownload(null, item, callback);
            return callback;
        }

        [Theory]
        [InlineData("report.pdf")]
        [InlineData("folder/sub/report.pdf")]
        public void ADownloadGoesToTheDesktopUnderItsFileNameWithTheDialog(string suggested)
        {
            var callback = Download(suggested);

            // The folder parts are dropped, so "folder/sub/report.pdf" is saved as
            // Desktop\report.pdf, the same as the bare name, and the dialog flag is true.
            Assert.Equal(new[] { Tuple.Create(Path.GetFullPath(Desktop + "\\report.pdf"), true) }, callback.Continued);
            Assert.True(callback.IsDisposed);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData(".")]
        [InlineData("..")]
        [InlineData("folder/")]
        public void ANameWithoutAFileIsNotDownloaded(string suggested)
        {
            var callback = Download(suggested);

            Assert.Empty(callback.Continued);
            // When nothing is continued the handler must also leave the callback undisposed.
            Assert.False(callback.IsDisposed);
        }

        [Fact]
        public void ADisposedCallbackIsLeftAlone()
        {
            // A callback marked disposed must not receive Continue, even for a valid name.
            Assert.Empty(Download("report.pdf", disposed: true).Continued);
        }
    }
}
