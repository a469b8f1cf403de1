using System;
using System.IO;
using System.Net;

namespace GarsaVel.UpdateBAL
{
    /// <summary>
    /// 通过HTTP下载单个文件到StrPath
    /// </summary>
    public class HttpDownloadFileService : IDownloadFileService
    {
        private WebResponse response;
        private Stream streamInput;
        private Stream streamOutput;

        public Guid ID { get; } = Guid.NewGuid();

        public string StrUrl { get; set; }

        public string StrPath { get; set; }

        public int intTimeOut { get; set; }

        public ExecutionState ExecutionState { get; set; }

        public bool IsDownloading { get; set; }

        public event DownloadFileEventHandler DownloadStart;
        public void OnDownloadStart(DownloadFileEventArgs e) => DownloadStart?.Invoke(this, e);

        public event DownloadFileEventHandler DownloadStop;
        public void OnDownloadStop(DownloadFileEventArgs e) => DownloadStop?.Invoke(this, e);

        public event DownloadFileEventHandler ProgressValue;
        public void OnProgressValue(DownloadFileEventArgs e) => ProgressValue?.Invoke(this, e);

        public event DownloadFileEventHandler DownloadError;
        public void OnDownloadError(DownloadFileEventArgs e) => DownloadError?.Invoke(this, e);

        public event DownloadFileEventHandler DownloadFinish;
        public void OnDownloadFinish(DownloadFileEventArgs e) => DownloadFinish?.Invoke(this, e);

        public void StartAsync()
        {
            IsDownloading = true;
            ExecutionState = ExecutionState.Running;
            OnDownloadStart(new DownloadFileEventArgs());
            try
            {
                WebRequest request = WebRequest.Create(StrUrl);
                request.Timeout = intTimeOut;
                response = request.GetResponse();
                streamInput = response.GetResponseStream();
                Directory.CreateDirectory(Path.GetDirectoryName(StrPath));
                streamOutput = new FileStream(StrPath, FileMode.Create);
                byte[] buffer = new byte[8192];
                int received = 0;
                int size;
                while ((size = streamInput.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (ExecutionState == ExecutionState.Stop)
                    {
                        Dispose();
                        OnDownloadStop(new DownloadFileEventArgs());
                        return;
                    }
                    streamOutput.Write(buffer, 0, size);
                    received += size;
                    OnProgressValue(new DownloadFileEventArgs { TotalDownloadedByte = received });
                }
                Dispose();
                ExecutionState = ExecutionState.Success;
                OnDownloadFinish(new DownloadFileEventArgs { Isok = true });
            }
            catch (Exception ex)
            {
                Dispose();
                OnDownloadError(new DownloadFileEventArgs { Msg = ex.Message });
            }
            finally
            {
                IsDownloading = false;
            }
        }

        public void Dispose()
        {
            streamOutput?.Dispose();
            streamOutput = null;
            streamInput?.Dispose();
            streamInput = null;
            response?.Close();
            response = null;
        }
    }
}
