/*
 * Downloads one URL to the file at StrPath with an HttpWebRequest and reports through five events.
 * StartAsync runs the whole transfer on the calling thread: it asks WebHelper for the size, raises
 * DownloadStart, opens request and response, then copies the response to the file one kilobyte at
 * a time, raising ProgressValue per buffer and DownloadFinish at the end. Stop only sets
 * ExecutionState, which the copy loop checks before each write, so it has effect only while that
 * loop runs. The request, response and streams are fields so Dispose can release them from several
 * exit paths.
 */
using System;
using System.IO;
using System.Net;
using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Utilities.Cloud.Downloader
{
    /// <summary>
    /// 下载资源
    /// </summary>
    public class HttpDownloadTask : IDownloadFileService
    {
        /// <summary>
        /// 连接超时时间
        /// </summary>
        public int Timeout = 60000;

        /// <summary>
        /// 读写超时时间
        /// </summary>
        public int ReadWriteTimeout = 60000;

        /// <summary>
        /// 执行状态
        /// </summary>
        public ExecutionState ExecutionState { get; set; }

        /// <summary>
        /// 是否正在下载
        /// </summary>
        public bool IsDownloading { get; set; }
        #region 节点
        /// <summary>
        /// 开始下载
        /// </summary>
        public event DownloadFileEventHandler DownloadStart;

        /// <summary>
        /// Each raiser passes this task as sender and does nothing when no handler is attached.
        /// </summary>
        public void OnDownloadStart(DownloadFileEventArgs e)
        {
	        DownloadStart?.Invoke(this, e);
        }

        /// <summary>
        /// 进度条显示
        /// </summary>
        public event DownloadFileEventHandler ProgressValue;

        public void OnProgressValue(DownloadFileEventArgs e)
        {
	        ProgressValue?.Invoke(this, e);
        }

        /// <summary>
        /// 下载错误
        /// </summary>
        public event DownloadFileEventHandler DownloadError;

        public void OnDownloadError(DownloadFileEventArgs e)
        {
	        DownloadError?.Invoke(this, e);
        }

        /// <summary>
        /// 下载完成
        /// </summary>
        public event DownloadFileEventHandler DownloadFinish;

        public void OnDownloadFinish(DownloadFileEventArgs e)
        {
	        DownloadFinish?.Invoke(this, e);
        }

        /// <summary>
        /// 停止下载
        /// </summary>
        public event DownloadFileEventHandler DownloadStop;

        public void OnDownloadStop(DownloadFileEventArgs e)
        {
	        DownloadStop?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// 下载任务ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 开始异步下载函数
        /// </summary>
        public void StartAsync()
        {
            IsDownloading = true;
            ExecutionState = ExecutionState.Running;
            //下载数据
            long fileSize = WebHelper.Instance.GetFileSizeByUrl(StrUrl);
            // The five-argument constructor takes percent, last bytes, transferred bytes, then
            // total, so this reports 0 percent with fileSize as the total.
            OnDownloadStart(new DownloadFileEventArgs(this, 0, 0, 0, fileSize));

            try
            {
                myRequest = WebRequest.Create(StrUrl) as HttpWebRequest;

                myRequest.Timeout = Timeout;   //建立连接超时时间
                myRequest.ReadWriteTimeout = ReadWriteTimeout; //读取数据时的超时时间

                if (!string.IsNullOrEmpty(RequestMethods))
                {
                    myRequest.Method = RequestMethods;
                }

                if (!string.IsNullOrEmpty(ContentType))
                {
                    myRequest.ContentType = ContentType;
                }

                // ContentLength is always assigned, so its default of 0 is sent when the caller
                // never sets it.
                myRequest.ContentLength = ContentLength;

                if (CurrentCookie != null)
                {
                    myRequest.CookieContainer = CurrentCookie;
                }

                myResponse = (HttpWebResponse)myRequest.GetResponse();

                if (myResponse.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    OnDownloadError(new DownloadFileEventArgs(this, "下载超时"));
                    return;
                }

                streamInput = myResponse.GetResponseStream();
                // The folder is created first; FileMode.Create then truncates any file already at
                // StrPath.
                var dir = Path.GetDirectoryName(StrPath);
                IOHelper.Instance.CreateDir(dir);
                streamOutput = new FileStream(StrPath, FileMode.Create);

                //已读数
                long already = 0;
                byte[] buffer = new byte[1024];

                //数据包读取
                int readSize = streamInput.Read(buffer, 0, buffer.Length);

                DateTime progressTime= DateTime.Now;
                long bytesSinceReport = 0;
                // An empty first read is reported through DownloadStop, not DownloadError, and
                // leaves an empty file behind.
                if (readSize <= 0)
                {
                    Dispose();
                    OnDownloadStop(new DownloadFileEventArgs(this, "下载失败"));
                    return;
                }

                while (readSize > 0)
                {
                    //只在停止下载情况下有效
                    if (ExecutionState == ExecutionState.Stop)
                    {
                        Dispose();
                        OnDownloadStop(new DownloadFileEventArgs(this, "已停止"));
                        return;
                    }

                    already = readSize + already;
                    //写入文件
                    streamOutput.Write(buffer, 0, readSize);
                    // The next buffer is read before progress is computed, so each event counts
                    // only bytes already written.
                    readSize = streamInput.Read(buffer, 0, buffer.Length);
                    // bytesSinceReport adds up the bytes of each newly read buffer since the last timed event
                    // and is reported as LastTransferByte.
                    bytesSinceReport += readSize;
                    // Percent is a fraction from 0 to 1: 2048 of 4096 bytes gives 0.5. A fileSize
                    // of 0 makes the double division yield infinity or NaN rather than throw.
                    double progress = (double)already / fileSize;
                    // ProgressValue fires on every buffer, but only the first one after a full
                    // second carries LastTransferByte and resets the timer and counter. If reads
                    // finish 0.4, 0.8 and 1.2 seconds after the last reset, the first two events
                    // use the four-argument form and the third carries the byte count.
                    if ((DateTime.Now - progressTime).TotalMilliseconds > 1000)
                    {
                        OnProgressValue(new DownloadFileEventArgs(this, progress, bytesSinceReport, already, fileSize));
                        progressTime = DateTime.Now;
                        bytesSinceReport = 0;
                    }
                    else
                    {
                        // The four-argument constructor takes total before transferred, the
                        // reverse of the five-argument order, and leaves LastTransferByte at -1.
                        OnProgressValue(new DownloadFileEventArgs(this, progress, fileSize, already));
                    }
                }
                Dispose();

                // The loop ends only when a read returns 0. This check therefore matters only when
                // Stop came after the last in-loop check, and then neither DownloadFinish nor
                // DownloadStop is raised.
                if (ExecutionState != ExecutionState.Stop)
                {
                    //下载完成
                    OnDownloadFinish(new DownloadFileEventArgs(this, 1, fileSize, fileSize));
                }
            }
            catch (Exception ex)
            {
                Dispose();
                OnDownloadError(new DownloadFileEventArgs(this, ex.Message));
            }
            finally
            {
                // Runs on every exit from the try, including the early returns.
                IsDownloading = false;
            }
        }

        /// <summary>
        /// 停止下载
        /// </summary>
        public void Stop()
        {
            // The running loop sees this flag before its next write and then raises DownloadStop.
            ExecutionState = ExecutionState.Stop;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void Dispose()
        {
            // The file stream is disposed first, which flushes written data to disk. Dispose runs
            // before each DownloadStop and DownloadFinish and in the exception handler.
            DisposeHepler.DisposeObject(streamOutput);
            DisposeHepler.DisposeObject(streamInput);
            DisposeHepler.DisposeObject(receiveStream);
            DisposeHepler.DisposeObject(myRequest);
            DisposeHepler.DisposeObject(myResponse);
            GC.Collect();
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string StrPath { get; set; }

        /// <summary>
        /// 资源Url路径
        /// </summary>
        public string StrUrl { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string RequestMethods { get; set; }

        public string ContentType { get; set; }

        public long ContentLength { get; set; }

        public CookieContainer CurrentCookie { get; set; }

        /// <summary>
        /// 请求对象
        /// </summary>
        private HttpWebRequest myRequest;

        /// <summary>
        /// 响应对象
        /// </summary>
        private HttpWebResponse myResponse;

        /// <summary>
        /// 接收流
        /// </summary>
        private StreamReader receiveStream;

        /// <summary>
        /// 输入流,用于读取已传输数据
        /// </summary>
        private Stream streamInput;

        /// <summary>
        /// 输出流，用于写文件
        /// </summary>
        private Stream streamOutput;
    }
}
