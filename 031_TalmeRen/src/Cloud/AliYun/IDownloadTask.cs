/*
 * Contract for a download task that mirrors the upload one: an id, a state, and paired events with
 * On* raisers for start, pause, stop, progress, error and finish, plus methods to start a
 * resumable download and to pause, stop or continue it.
 */
using TalmeRen.Utilities.Cloud.Enums;
using System;

namespace TalmeRen.Cloud.AliYun
{
    public interface IDownloadTask
    {
        string Id { get; set; }       //任务GUID

        ExecutionState State { get; set; }   //任务执行状态

        #region Events

        event EventHandler<TransmissionEventArgs> DownloadStart;
        void OnDownloadStart(TransmissionEventArgs e);    //开始下载任务


        event EventHandler<TransmissionEventArgs> DownloadPaused;
        void OnDownloadPaused(TransmissionEventArgs e);  //是否暂停下载任务

        event EventHandler<TransmissionEventArgs> DownloadStop;
        void OnDownloadStop(TransmissionEventArgs e);        //是否停止下载任务

        event EventHandler<TransmissionEventArgs> ProgressChanged;
        void OnProgressChanged(TransmissionEventArgs e);          //下载进度变化


        event EventHandler<TransmissionEventArgs> DownloadError;
        void OnDownloadError(TransmissionEventArgs e);       //下载异常


        event EventHandler<TransmissionEventArgs> DownloadFinish;
        void OnDownloadFinish(TransmissionEventArgs e);    //下载任务完成


        #endregion

        #region Methods
        /// <summary>
        /// Starts a download of an object from a bucket into a local file; the name suggests the
        /// call returns before the transfer ends.
        /// </summary>
        void ResumableDownloadAsyn(string bucketName, string objectName, string localFileName);
        void PauseDownloadTask();
        void StopDownloadTask();
        /// <summary>
        /// Resumes a paused download.
        /// </summary>
        void ContinueDownloadTask();

        #endregion
    }
}
