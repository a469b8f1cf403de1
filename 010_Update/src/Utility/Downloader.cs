/*
 * Runs one background file download per instance and reports how it ended through events.
 * StartAsync creates an ID and begins the transfer only while ID is still empty, so later calls
 * return the same ID without downloading again. The transfer runs on a DownloadWebClient that
 * sends a fixed User-Agent header. When it ends, the completion handler raises DownloadFail with
 * the error, or DownloadComplete. Exceptions thrown while starting the transfer or while raising
 * these events are logged and not rethrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using Utility;

namespace Update.Utility
{
    public class Downloader
    {
        private const string UserAgent = "Mozilla/5.0 (Windows NT 5.1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.3319.102 Safari/537.36";
        public event EventHandler DownloadComplete;
        public event ErrorEventHandler DownloadFail;
        public Guid ID;
        private Uri downloadurl;
        private string downloadpath;
        public Downloader(string url, string savepath)
        {
            this.downloadurl = new Uri(url);
            this.downloadpath = savepath;
        }
        public Guid StartAsync()
        {
            if (ID == Guid.Empty)
            {
                ID = Guid.NewGuid();
                DownloadFileAsync();
            }
            return ID;
        }
        private DownloadWebClient CreateWebClient()
        {
            var webClient = new DownloadWebClient();
            webClient.Headers.Add("User-Agent", UserAgent);
            return webClient;
        }
        private void DownloadFileAsync()
        {
            try
            {
                var client = CreateWebClient();
                client.DownloadFileCompleted += Http_DownloadFileCompleted;
                client.DownloadFileAsync(downloadurl, downloadpath);
            }
            catch (Exception err)
            {
                Logging.LogUsefulException(err);
            }
        }

        private void Http_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    DownloadFail?.Invoke(this, new ErrorEventArgs(e.Error));
                    return;
                }
                // DownloadComplete passes the Guid ID as its sender, not this object, so a
                // listener matches a finished download by its ID; DownloadFail passes the
                // Downloader itself.
                DownloadComplete?.Invoke(ID, null);
            }
            catch (Exception err)
            {
                Logging.LogUsefulException(err);
            }
        }
    }
}
