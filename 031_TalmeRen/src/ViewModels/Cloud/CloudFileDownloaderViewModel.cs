/*
 * Drives a modal window that downloads one cloud file to a local path and shows its progress. Each
 * constructor starts a background thread, which builds an AliYunDownloadTask, subscribes this
 * class's three handlers and starts the download. Progress events update the bound properties. The
 * finish and error events close the window through its Dispatcher. Cancelling closes the window
 * and raises BlStopDownload, which the handlers check so that the task is stopped, the partial
 * file is deleted and no later result reaches the UI.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity.Cloud;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Enums;
using System;
using System.Windows;

namespace TalmeRen.ViewModels.Cloud
{
    public class CloudFileDownloaderViewModel : NotificationObject
    {
        /// <summary>
        /// 窗口句柄
        /// </summary>
        public WinCloudFileDownloader Owner { get; set; }
        /// <summary>
        /// Local target path, used both as the download destination and as the file deleted on
        /// cancel.
        /// </summary>
        public string StrDownLoadPath;

        /// <summary>
        /// Cancel flag set only by CloseCommandExcuted; every event handler checks it before
        /// touching the task or the UI.
        /// </summary>
        bool BlStopDownload;

        SWCloudFile swCloudFile;
        /// <summary>
        /// 文件实体
        /// </summary>
        public SWCloudFile SwCloudFile
        {
            get { return swCloudFile; }
            set
            {
                swCloudFile = value;
                RaisePropertyChanged("SwCloudFile");
            }
        }

        long lgFileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public long LgFileSize
        {
            get { return lgFileSize; }
            set 
            {
                lgFileSize = value;
                RaisePropertyChanged("LgFileSize");
            }
        }

        long lgProgress;
        /// <summary>
        /// 进度
        /// </summary>
        public long LgProgress
        {
            get { return lgProgress; }
            set 
            { 
                lgProgress = value;
                RaisePropertyChanged("LgProgress");
            }
        }

        long lgSpeed;
        /// <summary>
        /// 文件下载速度
        /// </summary>
        public long LgSpeed
        {
            get { return lgSpeed; }
            set
            {
                lgSpeed = value;
                RaisePropertyChanged("LgSpeed");
            }
        }

        string strResidualTime;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public string StrResidualTime
        {
            get { return strResidualTime; }
            set 
            {
                strResidualTime = value;
                RaisePropertyChanged("StrResidualTime");
            }
        }

        /// <summary>
        /// Starts at "0%" so the view has text before the first progress event arrives.
        /// </summary>
        string strPercentageSpeed = "0%";
        /// <summary>
        /// 下载百分比
        /// </summary>
        public string StrPercentageSpeed
        {
            get { return strPercentageSpeed; }
            set
            {
                strPercentageSpeed = value;
                RaisePropertyChanged("StrPercentageSpeed");
            }
        }

        /// <summary>
        /// 取消响应事件
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Downloads an SWCloudFile whose size comes from LgCoursewareSize; if that is null,
        /// GetValueOrDefault leaves LgFileSize at 0.
        /// </summary>
        public CloudFileDownloaderViewModel(WinCloudFileDownloader owner, SWCloudFile swCloudFile, string StrDownLoadPath)
        {
            this.Owner = owner;
            this.SwCloudFile = swCloudFile;
            this.LgFileSize = this.SwCloudFile.LgCoursewareSize.GetValueOrDefault();
            this.StrDownLoadPath = StrDownLoadPath;

            this.BlStopDownload = false;

            this.CloseCommand = new DelegateCommand(CloseCommandExcuted);
            this.InitDownloadService();
        }

        /// <summary>
        /// Downloads an SWWebCloudFile; SwCloudFile stays unset here, so the web file is passed
        /// straight to the matching InitDownloadService overload.
        /// </summary>
        public CloudFileDownloaderViewModel(WinCloudFileDownloader owner, SWWebCloudFile swCloudFile, string StrDownLoadPath)
        {
            this.Owner = owner;
            this.LgFileSize = swCloudFile.File_size;
            this.StrDownLoadPath = StrDownLoadPath;

            this.BlStopDownload = false;

            this.CloseCommand = new DelegateCommand(CloseCommandExcuted);
            this.InitDownloadService(swCloudFile);
        }

        #region Methods
        //阿里云下载网页云文件
        void InitDownloadService(SWWebCloudFile sWWebCloudFile)
        {
            // The task is created and started off the UI thread; IsBackground lets the process
            // exit without waiting for it.
            System.Threading.Thread th1 = new System.Threading.Thread(() =>
            {
                AliYunDownloadTask BatchDownloadService = new AliYunDownloadTask(Guid.NewGuid().ToString(),
                   "http://oss-cn-beijing.aliyuncs.com", AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);

                //监听下载事件
                BatchDownloadService.ProgressChanged += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_ProgressChanged);
                BatchDownloadService.DownloadFinish += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_DownloadFinish);
                BatchDownloadService.DownloadError += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_DownloadError);

                // The object key is the prefix plus File_code, so web files are read from a folder
                // inside another bucket than in the other overload.
                BatchDownloadService.NormalDownloadAsyn("brasator-cloud-sys", "brasator-cloud-cour/" + sWWebCloudFile.File_code, StrDownLoadPath);
            });

            th1.IsBackground = true;
            th1.Start();
        }
        //阿里云下载文件
        void InitDownloadService()
        {
            System.Threading.Thread th1 = new System.Threading.Thread(() =>
            {
                //创建阿里云下载实例
                AliYunDownloadTask BatchDownloadService = new AliYunDownloadTask(Guid.NewGuid().ToString(),
                    "http://oss-cn-beijing.aliyuncs.com", AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);

                //监听下载事件
                BatchDownloadService.ProgressChanged += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_ProgressChanged);
                BatchDownloadService.DownloadFinish += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_DownloadFinish);
                BatchDownloadService.DownloadError += new EventHandler<TransmissionEventArgs>(AliYunDownloadService_DownloadError);

                // Reads SwCloudFile on the worker thread, so the first constructor must set it
                // before calling this method, as it does.
                BatchDownloadService.NormalDownloadAsyn("brasator-cloud-cour", SwCloudFile.StrFileCode, StrDownLoadPath);
            });

            th1.IsBackground = true;
            th1.Start();
        }

        /// <summary>
        /// Shows the task's ErrorMsg, then sets DialogResult to false to close the window as
        /// failed.
        /// </summary>
        private void AliYunDownloadService_DownloadError(object sender, TransmissionEventArgs e)
        {
            // After a cancel the window is already closed, so the warning is suppressed.
            if (BlStopDownload)
                return;
            //弹出提示
            Owner.Dispatcher.Invoke(new Action(() =>
            {
                ExMessageBox.ShowMessageBox.Show(e.ErrorMsg, "系统提示", ExMessageBox.ExMessageBoxButton.OK, ExMessageBox.ExMessageBoxImage.Warning);
                Owner.DialogResult = false;
            }));
         
        }

        /// <summary>
        /// Setting DialogResult to true on the window's thread closes the modal window and reports
        /// success to the caller.
        /// </summary>
        private void AliYunDownloadService_DownloadFinish(object sender, TransmissionEventArgs e)
        {
            if (BlStopDownload)
                return;

            Owner.Dispatcher.Invoke(new Action(() =>
                {
                    Owner.DialogResult = true;
                }));
        }

        /// <summary>
        /// Also serves as the cancel hook, because progress events are the only place this class
        /// gets the running task, as sender.
        /// </summary>
        private void AliYunDownloadService_ProgressChanged(object sender, TransmissionEventArgs e)
        {
            if (BlStopDownload && sender is AliYunDownloadTask)
            {
                (sender as AliYunDownloadTask).State = ExecutionState.Stopped;
                //取消任务后直接删除文件。
                System.Threading.Thread th = new System.Threading.Thread(() =>
                {
                    // Deletion runs on its own background thread so the download callback is not
                    // held up while the file is removed.
                    IOHelper.Instance.ForceToDeleteFile(StrDownLoadPath, 60);                       
                });
                th.IsBackground = true;
                th.Start();
                
                return;
            }

            // Cancellation returns above, so progress values are never updated after the user
            // closes the window.
            LgProgress = e.TransferedSize;
            LgSpeed = e.LastTransferByte;


            double current = e.TransferedSize;
            double total = e.FileSize;
            // Rounded to two decimals before scaling, so 512 of 2048 bytes gives 0.25 and then
            // "25%". The percentage uses the event's FileSize, while the remaining time below uses
            // LgFileSize.
            StrPercentageSpeed = Math.Round(current / total, 2) * 100 + "%";

            // A zero speed would make the division fail, so the remaining-time text keeps its last
            // value until bytes are reported again.
            if (LgSpeed > 0)
            {
                // The remaining bytes divided by LgSpeed are taken as seconds and truncated. For
                // example, (10,000,000 − 8,000,000) / 50,000 gives 40.
                TimeSpan ts = TimeSpan.FromSeconds((int)((LgFileSize - LgProgress) / LgSpeed));
                // Exactly 60 seconds counts as a whole minute ("1分钟"). 40 seconds shows as "40秒";
                // minutes are truncated, so 119 seconds shows as 1 minute.
                if (ts.TotalMinutes >= 1)
                    StrResidualTime = "剩余约" + (int)ts.TotalMinutes + "分钟";
                else
                    StrResidualTime = "剩余约" + (int)ts.TotalSeconds + "秒";
            }
        }

        #endregion

        /// <summary>
        /// Closes the window first, then flags the cancel. The running task is stopped and its file
        /// deleted at its next progress event.
        /// </summary>
        void CloseCommandExcuted()
        {
            Owner.DialogResult = false;

            // The flag is the only link to the worker thread, which has no other reference to this
            // command.
            BlStopDownload = true;
        }
    }
}
