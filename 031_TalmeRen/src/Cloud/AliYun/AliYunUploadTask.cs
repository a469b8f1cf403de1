/*
 * Wraps an Aliyun OSS resumable upload of one local file as a task that has a state and raises
 * lifecycle events. ResumableUploadAsyn checks the file, sets the checkpoint directory to the
 * file's folder and hands off to ExecuteUploadTask, which raises the start event and runs the SDK
 * upload on a background task; ContinueUploadTask reruns that step from stored arguments. One
 * TransmissionEventArgs instance is shared by all events and updated in place by the progress
 * callback, so handlers see the latest values rather than a snapshot. Each On* method sets State
 * before raising its event.
 */
using Aliyun.OSS;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using TalmeRen.Utilities.Cloud.Enums;
using TalmeRen.Utilities;
using System.Windows;

namespace TalmeRen.Cloud.AliYun
{
    public class AliYunUploadTask : IUploadTask
    {
        /// <summary>
        /// One client per task, built from the constructor's credentials; it runs the upload and is
        /// also what pause and stop call StopUpload on.
        /// </summary>
        private OssClient _ossClient;


        /// <summary>
        /// Null after the five-argument constructor until ResumableUploadAsyn runs, and set back to
        /// null by OnUploadFinished; Continue and Stop return early while it is null.
        /// </summary>
        private TransmissionEventArgs _transmissionEventArgs;


        #region properties
        public string ObjectKey { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="taskId">任务ID，传入上传列表里的GUID</param>
        /// <param name="objectKey"></param>
        public AliYunUploadTask(string endPoint, string accessKeyId, string accessKeySecret, string taskId, string objectKey)
        {
            Id = taskId;
            ObjectKey = objectKey;
            _ossClient = new OssClient(endPoint, accessKeyId, accessKeySecret);
        }

        /// <summary>
        /// Prepares the shared args up front, so ContinueUploadTask can start an upload without a
        /// prior ResumableUploadAsyn call; the checkpoint directory comes from IOHelper here rather
        /// than Path.GetDirectoryName.
        /// </summary>
        public AliYunUploadTask(string endPoint, string accessKeyId, string accessKeySecret, string taskId, string objectKey, string bucketName, string localFileName)
        {
            Id = taskId;
            ObjectKey = objectKey;

            _ossClient = new OssClient(endPoint, accessKeyId, accessKeySecret);
            _transmissionEventArgs = new TransmissionEventArgs(taskId, localFileName, objectKey, bucketName);
            _transmissionEventArgs.CheckPointDir = IOHelper.Instance.GetDirectoryPath(localFileName);
        }

        #endregion


        #region IUploadTask

        public string Id
        {
            get;
            set;
        }

        public ExecutionState State
        {
            get;
            set;
        }

        public event EventHandler<TransmissionEventArgs> UploadStartted;
        public event EventHandler<TransmissionEventArgs> UploadStopped;
        public event EventHandler<TransmissionEventArgs> ProgressChanged;

        public event EventHandler<TransmissionEventArgs> UploadError;
        public event EventHandler<TransmissionEventArgs> UploadFinished;

        /// <summary>
        /// 触发上传任务暂停事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> UploadPaused;

        public void OnProgressChanged(TransmissionEventArgs e)
        {
            this.ProgressChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The checkpoint file kept in CheckPointDir lets the next ResumableUploadObject call,
        /// started by ContinueUploadTask, skip parts already sent.
        /// </summary>
        public void OnUploadPaused(TransmissionEventArgs e)
        {
            this.State = ExecutionState.Paused;
            _ossClient.StopUpload();
            this.UploadPaused?.Invoke(this, _transmissionEventArgs);
        }

        public void OnUploadError(TransmissionEventArgs e)
        {
            this.State = ExecutionState.Failed;
            this.UploadError?.Invoke(this, e);
        }

        /// <summary>
        /// The args are cleared only after handlers have run, so handlers still read them; later
        /// Stop and Continue calls then do nothing.
        /// </summary>
        public void OnUploadFinished(TransmissionEventArgs e)
        {
            this.State = ExecutionState.Successed;
            this.UploadFinished?.Invoke(this, e);
            _transmissionEventArgs = null;
        }

        

        public void OnUploadStartted(TransmissionEventArgs e)
        {
            this.State = ExecutionState.Processing;
            this.UploadStartted?.Invoke(this, e);
        }

        public void OnUploadStopped(TransmissionEventArgs e)
        {
            this.State = ExecutionState.Stopped;            
            this.UploadStopped?.Invoke(this, e);
        }

        /// <summary>
        /// 异步上传文件
        /// </summary>
        /// <param name="bucketName">Bucket名称</param>
        /// <param name="objectKey">上传到OSS的文件路径和名称</param>
        /// <param name="localFileName">本地文件路径和文件名</param>
        public void ResumableUploadAsyn(string bucketName, string objectKey, string localFileName)
        {
            try {
                // A fresh args object per call replaces any earlier one, so progress figures from
                // a previous upload are not carried over.
                _transmissionEventArgs = new TransmissionEventArgs(Id, localFileName, objectKey, bucketName);
                //如果文件不存在                
                if (!File.Exists(localFileName)) {
                    // A missing file is reported through the error event on the caller's thread
                    // and no upload is started.
                    _transmissionEventArgs.ErrorMsg = "本地文件不存在!";
                    this.OnUploadError(_transmissionEventArgs);
                    return;
                }

                //获取本地文件的父目录
                string checkPointDir = Path.GetDirectoryName(localFileName);
                if (!Directory.Exists(checkPointDir)) {
                    Directory.CreateDirectory(checkPointDir);
                }
                // Stored so ContinueUploadTask and GetCheckPointFileName reuse the same directory
                // the SDK writes its checkpoint into.
                _transmissionEventArgs.CheckPointDir = checkPointDir;

                //执行任务
                ExecuteUploadTask(bucketName, objectKey, localFileName, checkPointDir);
            }
            catch (Exception ex) {
                //将当前退出返回到系统的主线程调度器
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    // Covers only the synchronous part above; failures during the background
                    // upload are caught inside ResumableUpload.
                    _transmissionEventArgs.Exception = ex;
                    _transmissionEventArgs.ErrorMsg = ex.Message;
                    this.OnUploadError(_transmissionEventArgs);
                }));
            }
        }

        /// <summary>
        /// 暂停任务
        /// </summary>
        public void PauseUploadTask()
        {
            OnUploadPaused(_transmissionEventArgs);
        }

        /// <summary>
        /// 继续上传任务
        /// </summary>
        public void ContinueUploadTask()
        {
            // Nothing to resume when the task was never started or has already finished.
            if (_transmissionEventArgs == null)
            {
                return;
            }
            // Goes through the whole ExecuteUploadTask again, so UploadStartted fires again and
            // State returns to Processing.
            ExecuteUploadTask(_transmissionEventArgs.BucketName, _transmissionEventArgs.AliYunObjectKey, _transmissionEventArgs.LocalFileName, _transmissionEventArgs.CheckPointDir);
        }

        /// <summary>
        /// 停止任务
        /// </summary>
        public void StopUploadTask()
        {
            if (_transmissionEventArgs == null)
            {
                return;
            }

            // Stop and pause both halt the client; they differ only in the state set and the event
            // raised.
            _ossClient?.StopUpload();
            OnUploadStopped(_transmissionEventArgs);

        }


        #endregion


        #region Methods

        /// <summary>
        /// 执行上传任务
        /// </summary>
        /// <param name="bucketName">Bucket名称</param>
        /// <param name="objectName">上传到OSS上的文件地址和名称</param>
        /// <param name="localFileName">本地上传文件路径和文件名称</param>
        /// <param name="checkPointDir">本地分块存储文件存储地址</param>
        private void ExecuteUploadTask(string bucketName, string objectName, string localFileName, string checkPointDir)
        {
            // Raised on the caller's thread before the background task exists.
            OnUploadStartted(_transmissionEventArgs);

            // PartSize is 8 × 1024 × 1024 = 8,388,608 bytes; a 20 MiB file splits into 8, 8 and 4
            // MiB parts, sent one at a time because ParallelThreadCount is 1.
            UploadObjectRequest uploadRequest = new UploadObjectRequest(bucketName, objectName, localFileName)
            {
                PartSize = 8 * 1024 * 1024,                                                //分块大小
                ParallelThreadCount = 1,                                                    //并发上传分块数
                CheckpointDir = checkPointDir,                                              //本地分块存储路径
                StreamTransferProgress = StreamTransferProgressCallback,                    //上传进度回调函数
            };

            //扔到后台线程计算
            Task task = Task.Factory.StartNew(() => ResumableUpload(uploadRequest));

            //如果有异常，则触发上传错误事件
            task.ContinueWith(t =>
            {
                // Reached only for an exception that escapes ResumableUpload's own catch block.
                if (t.IsFaulted)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        if (t.Exception != null)
                        {
                            _transmissionEventArgs.ErrorMsg = t.Exception.Message;
                            _transmissionEventArgs.Exception = t.Exception;                           
                        }
                        this.OnUploadError(_transmissionEventArgs);
                    }));
                }
            });
        }

        /// <summary>
        /// 上传进度回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void StreamTransferProgressCallback(object sender, StreamTransferProgressArgs args)
        {
            //UI显示正在处理的任务进度
            _transmissionEventArgs.FileSize = args.TotalBytes;                              //文件大小
            // Values are copied straight from the SDK's progress arguments; PercentDone is a
            // whole-number percentage.
            _transmissionEventArgs.TransferedSize = args.TransferredBytes;                   //已传输大小
            _transmissionEventArgs.LastTransferByte = args.IncrementTransferred;             //最后一次传输字节
            _transmissionEventArgs.TransferPercent = args.PercentDone;                       //当前进度百分比

            // Raised directly from the SDK callback without the dispatcher, so handlers that touch
            // UI have to marshal themselves.
            this.OnProgressChanged(_transmissionEventArgs);

            // Finished is raised by ResumableUpload once the upload call has returned, after the
            // last ProgressChanged.
        }

        private void ResumableUpload(UploadObjectRequest uploadRequest)
        {
            try
            {

                _ossClient.ResumableUploadObject(uploadRequest);
                // Finished fires only when the last progress callback reported 100; if the call
                // returns with, say, 60 recorded, no event is raised and State stays Processing.
                if (_transmissionEventArgs.TransferPercent == 100)
                {
                    OnUploadFinished(_transmissionEventArgs);
                }
            }
            catch (Exception ex)
            {
                // Marshalled to the UI thread, since this runs on the background task.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _transmissionEventArgs.ErrorMsg = ex.Message;
                    _transmissionEventArgs.Exception = ex;
                    this.OnUploadError(_transmissionEventArgs);
                }));
                
            }

        }

        public string GetCheckPointFileName()
        {
            // Needs the shared args to be set; the SDK derives the path from directory, bucket and
            // key, the same inputs the upload used, so callers can find the checkpoint file.
            return Aliyun.OSS.Common.CommonHelper.GetCheckPointFileName(_transmissionEventArgs.CheckPointDir,
                        _transmissionEventArgs.BucketName,
                        _transmissionEventArgs.AliYunObjectKey);
        }

        #endregion
    }
}
