/*
 * Defines a file download task that callers drive with StartAsync and Stop and observe through
 * five events, each paired with an On method that raises it. All five events share one handler
 * shape carrying DownloadFileEventArgs, so a single handler method can serve several of them.
 * Progress is reported as a state twice, through ExecutionState and IsDownloading, and callers can
 * set both.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Utilities.Cloud.Downloader
{
    /// <summary>
    /// One handler shape shared by every download event.
    /// </summary>
    public delegate void DownloadFileEventHandler(object sender, DownloadFileEventArgs e);

    public interface IDownloadFileService 
    {
        string Id { get; set; }

        /// <summary>
        /// The full namespace pins this to the Cloud.Enums state, whatever other namespaces are
        /// imported.
        /// </summary>
        TalmeRen.Utilities.Cloud.Enums.ExecutionState ExecutionState { get; set; }

        #region 文件开始下载事件
        event DownloadFileEventHandler DownloadStart;
        /// <summary>
        /// 开始下载事件
        /// </summary>
        /// <param name="e"></param>
        void OnDownloadStart(DownloadFileEventArgs e);
        #endregion

        #region 下载停止事件
        event DownloadFileEventHandler DownloadStop;
        /// <summary>
        /// 下载停止事件
        /// </summary>
        /// <param name="e"></param>
        void OnDownloadStop(DownloadFileEventArgs e);
        #endregion

        #region 进度更新事件
        event DownloadFileEventHandler ProgressValue;
        /// <summary>
        /// 进度更新事件
        /// </summary>
        /// <param name="e"></param>
        void OnProgressValue(DownloadFileEventArgs e);
        #endregion

        #region 下载出现异常事件
        event DownloadFileEventHandler DownloadError;
        /// <summary>
        /// 下载出现异常
        /// </summary>
        /// <param name="e"></param>
        void OnDownloadError(DownloadFileEventArgs e);
        #endregion

        #region 下载完毕事件
        /// <summary>
        /// 下载完毕事件
        /// </summary>
        event DownloadFileEventHandler DownloadFinish;
        /// <summary>
        /// 下载完毕事件
        /// </summary>
        void OnDownloadFinish(DownloadFileEventArgs e);
        #endregion
        /// <summary>
        /// 是否正在下载
        /// </summary>
        bool IsDownloading { get; set; }
        
        void StartAsync();
        void Stop();
    }
}
