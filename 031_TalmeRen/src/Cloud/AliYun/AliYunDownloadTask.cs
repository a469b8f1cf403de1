/*
 * Downloads one storage object to a local file through an OssClient, either resumably with 8 MB
 * parts and checkpoint files in the target's folder, or as a plain stream copy, running each
 * transfer on a background Task. A single TransmissionEventArgs object is shared by every event.
 * It is created by a download call or the detailed constructor, updated in place by the progress
 * callbacks, and set to null once finish has been raised. Each On* method sets State and then
 * raises its event; NormalDownload and its continuation read State to stop copying or to skip
 * finish. Pause, continue and stop act on the stored args, and continue and stop do nothing when
 * none are stored.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Enums;
using System;
using System.Threading.Tasks;
using System.IO;
using System.Windows;

namespace TalmeRen.Cloud.AliYun
{
    public class AliYunDownloadTask : IDownloadTask
    {
        /// <summary>
        /// Created in each constructor; the same client serves the existence checks, both transfer
        /// kinds and the StopDownload calls from pause and stop.
        /// </summary>
        private OssClient _ossClient;
        //传输事件参数
        private TransmissionEventArgs _transmissionEventArgs;
        /// <summary>
        /// 下载任务的Id
        /// </summary>

        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 任务当前状态
        /// </summary>

        public ExecutionState State
        {
            get;
            set;
        }

        #region 触发事件
        /// <summary>
        /// 下载开始触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> DownloadStart;

        /// <summary>
        /// 下载终止时触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> DownloadStop;

        /// <summary>
        /// 下载进度变化触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> ProgressChanged;

        /// <summary>
        /// 下载异常触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> DownloadError;

        /// <summary>
        /// 下载结束触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> DownloadFinish;

        /// <summary>
        /// 下载暂停触发的事件
        /// </summary>
        public event EventHandler<TransmissionEventArgs> DownloadPaused;
        #endregion
        /// <summary>
        /// 下载出现问题的时候通知客户端，提示客户端错误了
        /// </summary>
        /// <param name="e"></param>
        public void OnDownloadError(TransmissionEventArgs e)
        {
            // State is set before handlers run, so they already see ERROR; NormalDownload's copy
            // loop and the NormalDownloadAsyn continuation both read this value.
            this.State = ExecutionState.ERROR;
            if (this.DownloadError != null)
            {
                // Handlers run on the thread that called this method: the dispatcher thread from
                // the catch blocks, or the caller's thread when the object is missing.
                this.DownloadError(this, e);
            }
        }
        /// <summary>
        /// 下载完成的时候通知客户端
        /// </summary>
        /// <param name="e">参数</param>
        public void OnDownloadFinish(TransmissionEventArgs e)
        {
            this.State = ExecutionState.FINISHED;
            if (this.DownloadFinish != null)
            {
                this.DownloadFinish(this, e);
            }

            // Once the args are cleared, ContinueDownloadTask and StopDownloadTask return early
            // until a new download call creates fresh args.
            _transmissionEventArgs = null;
        }

        public void OnDownloadStart(TransmissionEventArgs e)
        {
            // A fresh download and every resume through ContinueDownloadTask pass through
            // ExecuteDownloadTask, so both set RUNNING here.
            this.State = ExecutionState.RUNNING;
            if (this.DownloadStart != null)
            {
                this.DownloadStart(this, e);
            }
        }

        public void OnDownloadPaused(TransmissionEventArgs e)
        {
            this.State = ExecutionState.PAUSED;
            // The client's transfer is stopped before handlers run; ContinueDownloadTask later
            // reissues the same request with the same checkpoint directory.
            _ossClient.StopDownload();
            if (this.DownloadPaused != null)
            {
                // Handlers get the stored args rather than the parameter e; PauseDownloadTask
                // passes that same stored object, so on that path the two are equal.
                this.DownloadPaused(this, _transmissionEventArgs);
            }
        }

        public void OnDownloadStop(TransmissionEventArgs e)
        {
            // Stop leaves State at ERROR, so a plain download stops writing at its next 1024-byte
            // chunk and its continuation does not raise finish.
            this.State = ExecutionState.ERROR;
            if (this.DownloadStop != null)
            {
                this.DownloadStop(this, e);
            }
        }

        public void OnProgressChanged(TransmissionEventArgs e)
        {
            // Raised from the SDK progress callbacks and not marshalled to the dispatcher here, so
            // handlers that touch WPF controls must do their own marshalling.
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, e);
            }
        }

        public AliYunDownloadTask(string id, string endPoint, string accessKeyId, string accessKeySecret)
        {
            this.Id = id;
            // No args are stored, so ContinueDownloadTask and StopDownloadTask return early until
            // a download method has been called.
            this._ossClient = new OssClient(endPoint, accessKeyId, accessKeySecret);
        }

        public AliYunDownloadTask(string endPoint, string accessKeyId, string accessKeySecret,
            string taskId, string objectKey, string bucketName, string localFileName)
        {
            this.Id = taskId;
            this._ossClient = new OssClient(endPoint, accessKeyId, accessKeySecret);
            // Pre-building the args lets ContinueDownloadTask start a resumable download from the
            // stored bucket, key, file and checkpoint directory without calling
            // ResumableDownloadAsyn first.
            _transmissionEventArgs = new TransmissionEventArgs(taskId, localFileName, objectKey, bucketName);

            _transmissionEventArgs.CheckPointDir = IOHelper.Instance.GetDirectoryPath(localFileName);
        }

        /// <summary>
        /// 从Aliyun服务器中异步断点下载文件
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="objectName"></param>
        /// <param name="localFileName"></param>
        /// <returns></returns>
        public void ResumableDownloadAsyn(string bucketName,
            string objectName, string localFileName)
        {
            try
            {
                // Fresh args replace any earlier ones, so the progress and error text of a
                // previous run on this task are not carried over.
                _transmissionEventArgs = new TransmissionEventArgs(this.Id, localFileName, objectName, bucketName);

                //验证云端文件是否存在
                //云端文件不存在，直接取消
                if (!_ossClient.DoesObjectExist(bucketName, objectName))
                {
                    _transmissionEventArgs.ErrorMsg = "云文件不存在";
                    // Returns without raising start, so for a missing object handlers see only the
                    // error.
                    OnDownloadError(_transmissionEventArgs);
                    return;
                }


                //获取有无存放checkpoint的目录，断点下载文件时有用
                string checkPointDir = System.IO.Path.GetDirectoryName(localFileName);

                //如果目录不存在，则创建目录
                if (!System.IO.Directory.Exists(checkPointDir))
                {
                    // CreateDirectory also creates any missing parent folders. A bare file name
                    // gives an empty directory string; CreateDirectory then throws and the catch
                    // below reports it as a download error.
                    System.IO.Directory.CreateDirectory(checkPointDir);
                }

                _transmissionEventArgs.CheckPointDir = checkPointDir;
                //如果存在该文件，则删除
                if (System.IO.File.Exists(localFileName))
                {
                    // The old local copy is removed, so the downloaded data is written to a new
                    // file rather than over older bytes.
                    System.IO.File.Delete(localFileName);
                }

                // Returns as soon as the background task is queued; the outcome is reported later
                // through the events.
                ExecuteDownloadTask(bucketName, objectName, localFileName, checkPointDir);


            }
            catch (Exception ex)
            {
                // Dispatcher.Invoke blocks until the error handlers have run on the UI thread, so
                // they may update WPF controls.
                Application.Current.Dispatcher.Invoke(() =>
                    {
                        _transmissionEventArgs.Exception = ex;
                        _transmissionEventArgs.ErrorMsg = ex.Message;
                        OnDownloadError(_transmissionEventArgs);
                    }
                );
            }
        }

        /// <summary>
        /// 暂停文件任务
        /// </summary>
        public void PauseDownloadTask()
        {
            OnDownloadPaused(_transmissionEventArgs);
        }

        /// <summary>
        /// 继续文件任务
        /// </summary>
        public void ContinueDownloadTask()
        {
            // The args are null after finish or before any download made with the short
            // constructor, and in those cases resuming does nothing.
            if (this._transmissionEventArgs == null) return;
            // This always takes the resumable path, whichever download method started the task.
            ExecuteDownloadTask(_transmissionEventArgs.BucketName, _transmissionEventArgs.AliYunObjectKey, _transmissionEventArgs.LocalFileName, _transmissionEventArgs.CheckPointDir);
        }


        /// <summary>
        /// 停止文件任务
        /// </summary>
        public void StopDownloadTask()
        {
            if (this._transmissionEventArgs == null) return;
            // The transfer is cancelled before stop is raised; OnDownloadStop then sets State to
            // ERROR.
            this._ossClient?.StopDownload();
            OnDownloadStop(_transmissionEventArgs);
        }

        /// <summary>
        /// 执行下载任务
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="objectName"></param>
        /// <param name="localFileName"></param>
        /// <param name="checkPointDir"></param>
        private void ExecuteDownloadTask(string bucketName, string objectName, string localFileName, string checkPointDir)
        {
            try
            {
                // Start is raised before the request is queued, so handlers see RUNNING even if
                // the task later faults. The request uses 8 MB parts (1024 × 1024 × 8 = 8,388,608
                // bytes) on one thread: a 20 MB object is fetched as two full parts and one 4 MB
                // part, in sequence. The checkpoint records finished parts so that a resume can
                // skip them.
                OnDownloadStart(_transmissionEventArgs);
                //初始化下载请求对象
                DownloadObjectRequest uploadRequest = new DownloadObjectRequest(bucketName, objectName, localFileName)
                {
                    PartSize = 1024 * 1024 * 8,
                    ParallelThreadCount = 1,
                    CheckpointDir = checkPointDir,
                    StreamTransferProgress = StreamTransferProgressCallback1
                };

                // For this path, Finish comes from ResumableDownload once the download call has
                // returned. The continuation only handles faults.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    //进行断点下载
                    ResumableDownload(uploadRequest);
                }).ContinueWith(t =>
                {
                    // Only exceptions that escape ResumableDownload fault the task; the ones it
                    // catches itself are reported there, and the task then completes normally.
                    if (t.IsFaulted)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (t.Exception != null)
                            {
                                // t.Exception is an AggregateException wrapping the original, so
                                // ErrorMsg gets the aggregate's message rather than the inner one.
                                _transmissionEventArgs.ErrorMsg = t.Exception.Message;
                                _transmissionEventArgs.Exception = t.Exception;
                            }
                            OnDownloadError(_transmissionEventArgs);
                        });

                    }
                });
            }
            catch (Exception e)
            {
                // Only failures while building or queuing the request land here; they are shown in
                // a message box instead of raising DownloadError.
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        /// <summary>
        /// 从Aliyun服务器中异步非断点下载文件
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="objectName"></param>
        /// <param name="localFileName"></param>
        /// <returns></returns>
        public void NormalDownloadAsyn(string bucketName, string objectName, string localFileName)
        {
            try
            {
                _transmissionEventArgs = new TransmissionEventArgs(this.Id, localFileName, objectName, bucketName);
                // Unlike the resumable path, start is raised before the existence check, so a
                // missing object produces start followed by error.
                OnDownloadStart(_transmissionEventArgs);
                if (!this._ossClient.DoesObjectExist(bucketName, objectName))
                {
                    _transmissionEventArgs.ErrorMsg = "云文件不存在";
                    OnDownloadError(_transmissionEventArgs);
                    return;
                }

                //如果存在文件，则先删除，防止因为文件是只读的原因，导致整个下载操作失败（此时，IsFaulted无法触发）
                if (File.Exists(localFileName))
                {
                    File.Delete(localFileName);
                }

                // The SDK reports progress through StreamTransferProgressCallback as the copy loop
                // reads the response stream.
                GetObjectRequest request = new GetObjectRequest(bucketName, objectName)
                {
                    StreamTransferProgress = StreamTransferProgressCallback
                };

                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // Runs the whole copy on a pool thread; NormalDownload catches its own
                    // exceptions and raises DownloadError, so t is rarely faulted.
                    NormalDownload(request, localFileName);
                }).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (t.Exception != null)
                            {
                                _transmissionEventArgs.ErrorMsg = t.Exception.Message;
                                _transmissionEventArgs.Exception = t.Exception;
                            }
                            OnDownloadError(_transmissionEventArgs);
                        });
                    }
                    else if (this.State != ExecutionState.ERROR)
                    {
                        // Finish is raised only when no error was recorded. A failed or stopped
                        // copy leaves State at ERROR and ends without finish. This runs on the
                        // continuation's thread, not the dispatcher.
                        OnDownloadFinish(_transmissionEventArgs);
                    }
                    // Each time this continuation runs it adds a DownloadStop handler that
                    // disposes the completed task when stop is raised.
                    this.DownloadStop += (obj, e) =>
                     {
                         t.Dispose();
                     };
                });
            }
            catch (Exception e1)
            {
                // Setup failures, such as a failing DoesObjectExist call, are raised as
                // DownloadError on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _transmissionEventArgs.ErrorMsg = e1.Message;
                    _transmissionEventArgs.Exception = e1;
                    OnDownloadError(_transmissionEventArgs);
                });
                return;
            }
        }

        /// <summary>
        /// 下载过程响应，防止回调的方法
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="args"></param>
        private void StreamTransferProgressCallback(object sender, StreamTransferProgressArgs args)
        {
            // The values are copied into the shared args and the same object is passed on each
            // time, so handlers that keep a reference see it change.
            _transmissionEventArgs.FileSize = args.TotalBytes;
            _transmissionEventArgs.TransferedSize = args.TransferredBytes;
            _transmissionEventArgs.LastTransferByte = args.IncrementTransferred;
            _transmissionEventArgs.TransferPercent = args.PercentDone;
            OnProgressChanged(_transmissionEventArgs);
        }

        /// <summary>
        /// The body is the same as StreamTransferProgressCallback; this one is wired to the
        /// resumable request. PercentDone is a whole percentage, so 4,194,304 of 8,388,608 bytes
        /// gives 50.
        /// </summary>
        private void StreamTransferProgressCallback1(object sender, StreamTransferProgressArgs args)
        {
            _transmissionEventArgs.FileSize = args.TotalBytes;
            _transmissionEventArgs.TransferedSize = args.TransferredBytes;
            _transmissionEventArgs.LastTransferByte = args.IncrementTransferred;
            _transmissionEventArgs.TransferPercent = args.PercentDone;
            OnProgressChanged(_transmissionEventArgs);
        }
        private void ResumableDownload(DownloadObjectRequest downloadRequest)
        {
            try
            {
                // Blocks this pool thread until the SDK call returns or throws.
                _ossClient.ResumableDownloadObject(downloadRequest);
                // Finished only once the download call has returned with every byte in.
                if (_transmissionEventArgs.TransferPercent == 100)
                {
                    // If the last reported percentage is below 100, the method returns without
                    // raising finish or error.
                    OnDownloadFinish(_transmissionEventArgs);
                }
            }
            catch (Exception e)
            {
                // Exceptions become DownloadError here, so the continuation in ExecuteDownloadTask
                // does not see them as a fault.
                Application.Current.Dispatcher.Invoke(
                   () =>
                   {
                       _transmissionEventArgs.ErrorMsg = e.Message;
                       _transmissionEventArgs.Exception = e;
                       OnDownloadError(_transmissionEventArgs);
                   }
               );
            }
        }

        private void NormalDownload(GetObjectRequest request, string localFileName)
        {
            try
            {
                using (var stream = _ossClient.GetObject(request).Content)
                {
                    // Copies in 1024-byte chunks: a 3,000-byte object takes reads of 1024, 1024
                    // and 952 bytes, then a read returning 0 ends the loop.
                    byte[] buf = new byte[1024];
                    // OpenOrCreate does not truncate an existing file; NormalDownloadAsyn deletes
                    // any old file first, so the result holds only new bytes.
                    var writer = File.Open(localFileName, FileMode.OpenOrCreate);
                    var length = 0;
                    while ((length = stream.Read(buf, 0, 1024)) != 0)
                    {
                        // State is checked once per chunk, so an error or a stop ends writing and
                        // leaves a partial file.
                        if (State == ExecutionState.ERROR)
                        {
                            writer.Close();
                            break;
                        }
                        writer.Write(buf, 0, length);
                    }
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        _transmissionEventArgs.ErrorMsg = e.Message;
                        _transmissionEventArgs.Exception = e;
                        OnDownloadError(_transmissionEventArgs);


                    }
                );
            }
        }

        /// <summary>
        /// 获取checkpoint 的文件名称
        /// </summary>
        /// <returns></returns>
        public string GetCheckPointFileName()
        {

            // Reads the stored args, which exist only after the detailed constructor or a download
            // call, and only until finish clears them; CommonHelper decides the name format.
            return CommonHelper.GetCheckPointFileName(this._transmissionEventArgs.CheckPointDir,
                this._transmissionEventArgs.BucketName,
               this._transmissionEventArgs.AliYunObjectKey);

        }
    }
}
