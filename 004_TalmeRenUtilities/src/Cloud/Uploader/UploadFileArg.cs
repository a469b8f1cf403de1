using TalmeRen.Utilities.Cloud.Enums;
using System.Collections.Generic;

namespace TalmeRen.Utilities.Cloud.Uploader
{
    /// <summary>
    /// Single handler type shared by every upload event; all of them carry UploadFileEventArgs.
    /// </summary>
    public delegate void UploadFileEventHandler(object sender, UploadFileEventArgs e);


    /// <summary>
    /// 云盘上传文件接口
    /// </summary>
    public interface IUploadFileService 
    {
        /// <summary>
        /// 执行状态
        /// </summary>
        ExecutionState ExecutionState { get; set; }

        #region 开始上传事件
        /// <summary>
        /// Each upload event has a paired On method, so state changes can be raised from outside
        /// the implementation.
        /// </summary>
        event UploadFileEventHandler UploadStart;
        /// <summary>
        /// 开始上传事件
        /// </summary>
        /// <param name="e"></param>
        void OnUploadStart(UploadFileEventArgs e);
        #endregion

        #region 上传停止事件
        event UploadFileEventHandler UploadStop;
        /// <summary>
        /// 上传停止事件
        /// </summary>
        /// <param name="e"></param>
        void OnUploadStop(UploadFileEventArgs e);
        #endregion

        #region 进度更新事件
        /// <summary>
        /// Repeated between start and finish while bytes are sent; avoid slow work in handlers.
        /// </summary>
        event UploadFileEventHandler ProgressValue;
        /// <summary>
        /// 进度更新事件
        /// </summary>
        /// <param name="e"></param>
        void OnProgressValue(UploadFileEventArgs e);
        #endregion

        #region 上传出现异常事件
        /// <summary>
        /// Raised in place of UploadFinish when an upload fails.
        /// </summary>
        event UploadFileEventHandler UploadError;
        /// <summary>
        /// 上传出现异常
        /// </summary>
        /// <param name="e"></param>
        void OnUploadError(UploadFileEventArgs e);
        #endregion

        #region 上传完毕事件
        /// <summary>
        /// 上传完毕事件
        /// </summary>
        event UploadFileEventHandler UploadFinish;
        /// <summary>
        /// 上传完毕事件
        /// </summary>
        void OnUploadFinish(UploadFileEventArgs e);
        #endregion

        #region 是否正在上传
        /// <summary>
        /// 是否正在上传
        /// </summary>
        bool IsUploading { get; set; }
        #endregion

        #region 开始上传文件
        /// <summary>
        /// 开始文件上传
        /// </summary>
        /// <param name="startIndex">上传文件起始位置</param>
        /// <param name="param">云盘参数</param>
        /// <param name="timeOut">请求超时时间</param>
        long StartAsync(long startIndex, Dictionary<string, string> param, int timeOut);
        #endregion
        /// <summary>
        /// 获取上传文件起始位置
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        long GetUploadStartIndex(string url, Dictionary<string, string> param, int timeOut);
    }
}
