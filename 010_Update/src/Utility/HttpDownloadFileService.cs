/*
 * Defines the event arguments and a blocking HTTP downloader that streams one URL into one file
 * and raises lifecycle events along the way. StartAsync does the whole transfer on the calling
 * thread, so callers run it on a task. It raises DownloadStart, then ProgressValue after each
 * chunk written, and then DownloadFinish, DownloadStop or DownloadError; a 408 status returns with
 * none of these. Setting ExecutionState to Stop from another thread ends the read loop. The
 * request, response and streams are kept in fields so that Dispose can close them from every exit
 * path.
 */
using System;
using System.IO;
using System.Net;

namespace Update.Utility
{
    /// <summary>
    /// 下载文件事件参数
    /// </summary>
    public class DownloadFileEventArgs : EventArgs
    {
        private string msg;
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        private int int_value;
        public int Int_value
        {
            get { return int_value; }
            set { int_value = value; }
        }

        /// <summary>
        /// In progress events, Lg_value1 is the total number of bytes written so far and Lg_value2
        /// is the number of bytes read during the last window of just over one second.
        /// </summary>
        private long lg_value1;
        public long Lg_value1
        {
            get { return lg_value1; }
            set { lg_value1 = value; }
        }

        private long lg_value2;
        public long Lg_value2
        {
            get { return lg_value2; }
            set { lg_value2 = value; }
        }

        public object ObjValue { get; set; }

        public bool blShowInBoard { get; set; }

        public DownloadFileEventArgs(int value, string msg)
        {
            this.Int_value = value;
            this.Msg = msg;
        }

        public DownloadFileEventArgs(int value)
        {
            this.Int_value = value;
        }

        public DownloadFileEventArgs(long value1, long value2)
        {
            this.lg_value1 = value1;
            this.lg_value2 = value2;
        }

        public DownloadFileEventArgs(string msg)
        {
            this.Msg = msg;
        }

        public DownloadFileEventArgs()
        {
        }
    }

    public class HttpDownloadFileService : IDownloadFileService
    {
        private HttpWebRequest myRequest;
        private HttpWebResponse myResponse;
        private Stream streamInput;
        private Stream streamOutput;
        private StreamReader receiveStream;
        /// <summary>
        /// StartAsync sets this to Running; another thread can set it to Stop, and the loop checks
        /// it before writing each chunk.
        /// </summary>
        public ExecutionState ExecutionState { get; set; }

        /// <summary>
        /// The finally block clears this whatever the outcome, so it is true only while StartAsync
        /// is running.
        /// </summary>
        public bool IsDownloading { get; set; }

        #region 事件触发方法

        /// <summary>
        /// 现在开始触发
        /// </summary>
        public event DownloadFileEventHandler DownloadStart;
        public void OnDownloadStart(DownloadFileEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null handler being invoked.
            DownloadFileEventHandler handler = this.DownloadStart;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 返回进度值
        /// </summary>
        public event DownloadFileEventHandler ProgressValue;
        public void OnProgressValue(DownloadFileEventArgs e)
        {
            DownloadFileEventHandler handler = this.ProgressValue;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 下载错误执行
        /// </summary>
        public event DownloadFileEventHandler DownloadError;
        public void OnDownloadError(DownloadFileEventArgs e)
        {
            DownloadFileEventHandler handler = this.DownloadError;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 下载文件完成
        /// </summary>
        public event DownloadFileEventHandler DownloadFinish;
        public void OnDownloadFinish(DownloadFileEventArgs e)
        {
            DownloadFileEventHandler handler = this.DownloadFinish;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 下载停止
        /// </summary>
        public event DownloadFileEventHandler DownloadStop;
        public void OnDownloadStop(DownloadFileEventArgs e)
        {
            DownloadFileEventHandler handler = this.DownloadStop;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        /// <summary>
        /// 保存的位置
        /// </summary>
        public string StrPath { get; set; }

        /// <summary>
        /// 要下载位置
        /// </summary>
        public string StrUrl { get; set; }

        /// <summary>
        /// 超时设置
        /// </summary>
        public int intTimeOut { get; set; }

        /// <summary>
        /// 设置CookieContainer
        /// </summary>
        public CookieContainer CurrentCookie { get; set; }

        /// <summary>
        /// 实例化对象
        /// </summary>
        public HttpDownloadFileService()
        {
            // Each instance gets its own ID, so a listener can find which file a sender belongs
            // to.
            this.ID = Guid.NewGuid();
        }

        /// <summary>
        /// 下载文件(异步方式)
        /// </summary>
        public void StartAsync()
        {
            IsDownloading = true;
            this.ExecutionState = ExecutionState.Running;
            // Start, finish and stop events pass null arguments; only progress and error events
            // carry data.
            this.OnDownloadStart(null);
            try
            {
                myRequest = WebRequest.Create(this.StrUrl) as HttpWebRequest;
                myRequest.Timeout = 60 * 1000;
                // The response wait is fixed at 60 s, while intTimeOut, which must be set before
                // the call, limits each read in milliseconds.
                myRequest.ReadWriteTimeout = this.intTimeOut;
                myRequest.ContentLength = 0;
                myResponse = myRequest.GetResponse() as HttpWebResponse;
                // On this status the method returns without raising finish, stop or error.
                if (myResponse.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    return;
                }
                streamInput = myResponse.GetResponseStream();
                // The target folder is created first, and FileMode.Create overwrites any file
                // already at StrPath.
                Directory.CreateDirectory(Path.GetDirectoryName(StrPath));
                streamOutput = new FileStream(StrPath, FileMode.Create);
                long intCurrentRec = 0;
                byte[] buffer = new byte[1024];
                // The first read happens before the loop, so an empty body is reported as a stop
                // rather than a finish.
                int reSize = streamInput.Read(buffer, 0, buffer.Length);
                long speedBytes = 0;
                long lastSpeedBytes = 0;
                DateTime datetime = DateTime.Now;
                if (reSize <= 0)
                {
                    this.Dispose();
                    this.OnDownloadStop(null);
                    return;
                }
                while (reSize > 0)
                {
                    // Stop is checked before the write, so the chunk already read is dropped and
                    // the partly written file is left where it is.
                    if (this.ExecutionState == ExecutionState.Stop)
                    {
                        this.Dispose();
                        this.OnDownloadStop(null);
                        return;
                    }
                    intCurrentRec = reSize + intCurrentRec;
                    streamOutput.Write(buffer, 0, reSize);
                    reSize = streamInput.Read(buffer, 0, buffer.Length);
                    // This adds the chunk just read, which is written on the next pass. With full
                    // 1024-byte reads, the event after the third write reports 3072. The second
                    // figure repeats the previous window's count until more than 1000 ms have
                    // passed; then the bytes read in this window are sent and kept for the events
                    // that follow.
                    speedBytes += reSize;
                    if ((DateTime.Now - datetime).TotalMilliseconds > 1000)
                    {
                        OnProgressValue(new DownloadFileEventArgs(intCurrentRec, speedBytes));
                        datetime = DateTime.Now;
                        lastSpeedBytes = speedBytes;
                        speedBytes = 0;
                    }
                    else
                    {
                        OnProgressValue(new DownloadFileEventArgs(intCurrentRec, lastSpeedBytes));
                    }
                }
                // The output file is closed before DownloadFinish is raised, so a listener can
                // open or hash it at once.
                this.Dispose();
                // If Stop is set after the final read, no finish event is raised.
                if (this.ExecutionState != ExecutionState.Stop)
                {
                    this.OnDownloadFinish(null);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a WebException that GetResponse throws for an error
                // status, releases the resources and reports only the exception message in Msg.
                this.Dispose();
                this.OnDownloadError(new DownloadFileEventArgs(e.Message));
            }
            finally
            {
                IsDownloading = false;
            }
        }

        public Guid ID { get; set; }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Closes the output file first, then the input and the reader, then the request and
            // response; after that it forces a full garbage collection.
            DisposeHepler.DisposeObject(streamOutput);
            DisposeHepler.DisposeObject(streamInput);
            DisposeHepler.DisposeObject(receiveStream);
            DisposeHepler.DisposeObject(myRequest);
            DisposeHepler.DisposeObject(myResponse);
            GC.Collect();
        }
    }
}
