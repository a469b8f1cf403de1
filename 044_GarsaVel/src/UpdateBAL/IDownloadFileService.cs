/*
 * Contract for a download service: StartAsync begins the work, each stage has an event paired with
 * an On method, and ExecutionState and IsDownloading report where the work stands.
 */
namespace GarsaVel.UpdateBAL
{
    /// <summary>
    /// Coarse state of a download run: stopped, running, or finished successfully.
    /// </summary>
    public enum ExecutionState
    {
        Stop,
        Running,
        Success
    }

    public interface IDownloadFileService
    {
        ExecutionState ExecutionState { get; set; }
        //服务器开始下载的主要方法
        event DownloadFileEventHandler DownloadStart;
        void OnDownloadStart(DownloadFileEventArgs e);

        //服务器结束下载的主要方法
        event DownloadFileEventHandler DownloadStop;
        void OnDownloadStop(DownloadFileEventArgs e);

        //服务器下载进度的主要方法
        event DownloadFileEventHandler ProgressValue;
        void OnProgressValue(DownloadFileEventArgs e);

        //服务器错误的主要方法
        event DownloadFileEventHandler DownloadError;
        void OnDownloadError(DownloadFileEventArgs e);

        //服务器成功下载的主要方法
        event DownloadFileEventHandler DownloadFinish;
        void OnDownloadFinish(DownloadFileEventArgs e);
        bool IsDownloading { get; set; }
        void StartAsync();
    }
}
