/*
 * Defines the download service contract: a shared event delegate, a three-state ExecutionState,
 * and an interface that pairs each event (start, stop, progress, error, finish) with an On method
 * that raises it, plus a busy flag and a start call.
 */
using Utility;

namespace Update.Utility
{
    public delegate void DownloadFileEventHandler(object sender, DownloadFileEventArgs e);

    public enum ExecutionState
    {
        Stop,
        Running,
        Success
    }

    public interface IDownloadFileService
    {
        ExecutionState ExecutionState { get; set; }

        event DownloadFileEventHandler DownloadStart;
        void OnDownloadStart(DownloadFileEventArgs e);

        event DownloadFileEventHandler DownloadStop;
        void OnDownloadStop(DownloadFileEventArgs e);

        event DownloadFileEventHandler ProgressValue;
        void OnProgressValue(DownloadFileEventArgs e);

        event DownloadFileEventHandler DownloadError;
        void OnDownloadError(DownloadFileEventArgs e);

        event DownloadFileEventHandler DownloadFinish;
        void OnDownloadFinish(DownloadFileEventArgs e);

        bool IsDownloading { get; set; }
        /// <summary>
        /// StartAsync returns void, so progress, completion and errors can be reported only through
        /// the events above.
        /// </summary>
        void StartAsync();
    }   
}
