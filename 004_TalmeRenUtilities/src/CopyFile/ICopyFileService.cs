using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Utilities.CopyFile
{
    /// <summary>
    /// Single handler type shared by every copy event; all of them carry CopyFileEventArgs.
    /// </summary>
    public delegate void CopyFileEventHandler(object sender, CopyFileEventArgs e);


    /// <summary>
    /// 文件拷贝接口
    /// </summary>
    public interface ICopyFileService
    {
        /// <summary>
        /// Uses the shared cloud ExecutionState, so copies report the same states as uploads and
        /// downloads.
        /// </summary>
        ExecutionState ExecutionState { get; set; }

        #region 开始拷贝事件
        event CopyFileEventHandler CopyFileStart;
        /// <summary>
        /// 开始拷贝事件
        /// </summary>
        /// <param name="e"></param>
        void OnCopyFileStart(CopyFileEventArgs e);
        #endregion

        #region 拷贝停止事件
        event CopyFileEventHandler CopyFileStop;
        /// <summary>
        /// 拷贝停止事件
        /// </summary>
        /// <param name="e"></param>
        void OnCopyFileStop(CopyFileEventArgs e);
        #endregion

        #region 进度更新事件
        /// <summary>
        /// Fires repeatedly during a folder copy; handlers should return quickly.
        /// </summary>
        event CopyFileEventHandler ProgressValue;
        /// <summary>
        /// 进度更新事件
        /// </summary>
        /// <param name="e"></param>
        void OnProgressValue(CopyFileEventArgs e);
        #endregion

        #region 拷贝出现异常事件
        event CopyFileEventHandler CopyFileError;
        /// <summary>
        /// 拷贝出现异常
        /// </summary>
        /// <param name="e"></param>
        void OnCopyFileError(CopyFileEventArgs e);
        #endregion

        #region 拷贝完毕事件
        /// <summary>
        /// 拷贝完毕事件
        /// </summary>
        event CopyFileEventHandler CopyFileFinish;
        /// <summary>
        /// 拷贝完毕事件
        /// </summary>
        void OnCopyFileFinish(CopyFileEventArgs e);
        #endregion

        #region 是否正在拷贝
        /// <summary>
        /// 是否正在拷贝
        /// </summary>
        bool IsCopying { get; set; }
        #endregion

        #region 开始拷贝文件夹
        /// <summary>
        /// 开始文件夹拷贝
        /// </summary>
        void StartAsync();
        /// <summary>
        /// Ends a running copy; the outcome is reported through CopyFileStop.
        /// </summary>
        void Stop();
        #endregion
    }
}
