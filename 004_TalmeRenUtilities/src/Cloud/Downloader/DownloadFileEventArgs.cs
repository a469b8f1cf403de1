using System;
namespace TalmeRen.Utilities.Cloud.Downloader
{
    /// <summary>
    /// 下载事件数据
    /// </summary>
    public class DownloadFileEventArgs : System.EventArgs
    {
        /// <summary>
        /// 下载任务
        /// </summary>
        public IDownloadFileService DownloadTask { get; set; }

        /// <summary>
        /// 任务信息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 下载百分比 0-1范围
        /// </summary>
        public double Percent { get; set; } = -1;

        /// <summary>
        /// 任务总大小
        /// </summary>
        public long TotalBytes { get; set; } = -1;

        /// <summary>
        /// 已传输数量
        /// </summary>
        public long TransferedBytes { get; set; } = -1;

        /// <summary>
        /// 上一次传输数据大小 向后端服务器反馈使用
        /// </summary>
        public long LastTransferByte { get; set; } = -1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="task"></param>
        /// <param name="percent"></param>
        /// <param name="totalBytes"></param>
        /// <param name="transferedBytes"></param>
        public DownloadFileEventArgs(IDownloadFileService task,double percent,long totalBytes,long transferedBytes)
        {
            // Fields left unset keep -1, so -1 means "not reported". Percent runs from 0 to 1.
            DownloadTask = task;
            Percent = percent;
            TotalBytes = totalBytes;
            TransferedBytes = transferedBytes;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="task"></param>
        /// <param name="msg"></param>
        public DownloadFileEventArgs(IDownloadFileService task,string msg)
        {
            // Only the message is set here. Every numeric field stays -1.
            DownloadTask = task;
            Msg = msg;
        }

        /// <summary>
        /// The argument order differs from the four-argument overload: lastTransferedBytes comes
        /// before transferedBytes, and totalBytes is last rather than third.
        /// </summary>
        public DownloadFileEventArgs(IDownloadFileService task, double percent, long lastTransferedBytes, long transferedBytes, long totalBytes)
        {
            DownloadTask = task;
            Percent = percent;
            TotalBytes = totalBytes;
            TransferedBytes = transferedBytes;
            LastTransferByte = lastTransferedBytes;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DownloadFileEventArgs()
        { }
    }
}
