/*
 * Downloads the files listed in an UpdateConfig one at a time into the new program directory, then
 * reports success or failure through the callbacks given to AutoDownload. GetNextWaitingFile and
 * DownloadWaitingFile call each other to walk the list and skip files whose MD5 already matches.
 * When a real download is needed, the walk continues later from the HttpDownloadFileService finish
 * or error event. Each file's Status holds its progress, and DownloadID ties a downloader's events
 * back to its file.
 */
using BrasatorServiceLib;
using TalmeRen.Entity.Update;
using TalmeRen.Utilities;
using System;
using System.IO;
using System.Linq;

namespace GarsaVel.UpdateBAL
{
    public class LoadFileHelper
    {
        /// <summary>
        /// Counts retries after the first failure; with 3, a file gets at most four attempts before
        /// LoadError fires.
        /// </summary>
        private int MaxRetryTimes = 3;
        private System.Action<string> LoadError;
        private System.Action<string> LoadCompleted;
        protected UpdateConfig ServerConfig;
        private HttpDownloadFileService downloadService;
        private UpdateControllerBase controllBase;

        /// <summary>
        /// Shared instance, and AutoDownload overwrites its config and callbacks, so each run
        /// replaces the state of the previous one.
        /// </summary>
        private static LoadFileHelper instance;

        private LoadFileHelper()
        {
        }

        public static LoadFileHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoadFileHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ServerConfig"></param>
        /// <param name="controllBase"></param>
        /// <param name="LoadError"></param>
        /// <param name="LoadCompleted"></param>
        public void AutoDownload(UpdateConfig ServerConfig, UpdateControllerBase controllBase, System.Action<string> LoadError, System.Action<string> LoadCompleted)
        {
            // Stored in fields because the download event handlers run later and have no access to
            // these parameters.
            this.ServerConfig = ServerConfig;
            this.controllBase = controllBase;
            this.LoadError = LoadError;
            this.LoadCompleted = LoadCompleted;
            Logging.Info("开始自动下载");
            //开启下载服务
            GetNextWaitingFile();
        }

        /// <summary>
        /// 获取下一个下载的任务
        /// </summary>
        private void GetNextWaitingFile()
        {
            // Takes the first file still in 准备, in list order. When none remain, completion fires
            // only if no file is 下载中; otherwise the running download's finish event re-enters here
            // later.
            FileInfomation nextFile = ServerConfig.LstFiles.FirstOrDefault(a => a.Status == DownloadStatus.准备);
            if (nextFile == null)
            {
                FileInfomation downloadFile = ServerConfig.LstFiles.FirstOrDefault(a => a.Status == DownloadStatus.下载中);
                if (downloadFile == null)
                {
                    DownloadUpdateFileComplete();
                    return;
                }
            }
            else
            {
                DownloadWaitingFile(nextFile);
            }
        }

        /// <summary>
        /// 下载待下载的文件
        /// </summary>
        /// <param name="file"></param>
        private void DownloadWaitingFile(FileInfomation file)
        {
            file.Status = DownloadStatus.下载中;
            // For example, DownloadURL "base" and Name "bin\\a.dll" give "base/bin/a.dll".
            file.DownloadURL = ServerConfig.DownloadURL + "/" + file.Name.Replace("\\", "/");
            Logging.Info("检测待下载的文件:" + file.DownloadURL);
            string currentLocationFile, downloadLocationFile;
            GetFileName(file, out currentLocationFile, out downloadLocationFile);
            // With IsPartUpdate only the downloaded copy is checked; otherwise an identical
            // installed file is copied instead of downloaded.
            if (ServerConfig.IsPartUpdate)
            {
                if (!CheckFileMD5(downloadLocationFile, file.Md5))
                {
                    StartLoadedOneFile(file, downloadLocationFile);
                }
                else
                {
                    Logging.Info("检测结果:无需下载");
                    file.Status = DownloadStatus.下载成功;
                    // Skipped files recurse synchronously through GetNextWaitingFile, adding one
                    // stack level per consecutive match.
                    GetNextWaitingFile();
                }
            }
            else
            {
                if (CheckFileExist(downloadLocationFile) && CheckFileMD5(downloadLocationFile, file.Md5))
                {
                    Logging.Info("检测结果:已经下载");
                    file.Status = DownloadStatus.下载成功;
                    GetNextWaitingFile();
                }
                else if (CheckFileMD5(currentLocationFile, file.Md5))
                {
                    Logging.Info("检测结果:不需要下载,直接拷贝");
                    // Overwrites any stale file at the download path.
                    File.Copy(currentLocationFile, downloadLocationFile, true);
                    file.Status = DownloadStatus.下载成功;
                    GetNextWaitingFile();
                }
                else
                {
                    StartLoadedOneFile(file, downloadLocationFile);
                }
            }
        }

        /// <summary>
        /// 开始下载单个文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="downloadPath"></param>
        private void StartLoadedOneFile(FileInfomation file, string downloadPath)
        {
            Logging.Info("检测结果:需要下载");
            // Keeps only one downloader at a time; the previous one is disposed before the next is
            // created.
            if (downloadService != null)
            {
                downloadService.Dispose();
                downloadService = null;
            }
            Logging.Info("单个文件下载开始");
            downloadService = new HttpDownloadFileService();

            downloadService.DownloadFinish += DownloadService_DownloadFinish;
            downloadService.DownloadError += DownloadService_DownloadError;
            downloadService.ProgressValue += DownloadService_ProgressValue;
            downloadService.StrPath = downloadPath;
            downloadService.StrUrl = file.DownloadURL;
            downloadService.intTimeOut = 20000;
            // The finish and error handlers use this ID to find the file again.
            file.DownloadID = downloadService.ID;
            // Starts the download on a task so the caller, often a previous download's event
            // handler, returns at once.
            System.Threading.Tasks.Task.Factory.StartNew(downloadService.StartAsync);
        }
        private void DownloadService_ProgressValue(object sender, DownloadFileEventArgs e)
        {
        }

        /// <summary>
        /// 下载出错
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadService_DownloadError(object sender, DownloadFileEventArgs e)
        {
            HttpDownloadFileService downloader = (HttpDownloadFileService)sender;
            // Find returns null for a downloader not started by StartLoadedOneFile, and file.Name
            // would then throw.
            FileInfomation file = ServerConfig.LstFiles.Find(i => i.DownloadID == downloader.ID);
            Logging.Error(new Exception(file.Name + " " + file.RetryTimes.ToString() + "  " + e.Msg));
            // Example: a file that always fails goes through RetryTimes 0→1→2→3 and is retried
            // each time via DownloadWaitingFile, which re-checks the MD5 first. The fourth failure
            // calls LoadError, and the walk stops with the file left in 下载中.
            if (file.RetryTimes < MaxRetryTimes)
            {
                file.RetryTimes += 1;
                DownloadWaitingFile(file);
            }
            else
            {
                LoadError?.Invoke(file.Name + "下载失败次数已达最大值，程序升级失败");
            }
        }
        private void DownloadService_DownloadFinish(object sender, DownloadFileEventArgs e)
        {
            HttpDownloadFileService downloader = (HttpDownloadFileService)sender;
            var file = ServerConfig.LstFiles.Find(i => i.DownloadID == downloader.ID);
            file.Status = DownloadStatus.下载成功;
            Logging.Info("单个文件下载完成");
            // Continues the walk on the downloader's event thread.
            GetNextWaitingFile();
        }
        private void DownloadUpdateFileComplete()
        {
            LoadCompleted?.Invoke("下载完成");
        }

        /// <summary>
        /// currentlocationfile points into the installed program's folder, or is empty when
        /// LocalIsExitst is false. The target's parent directory is created if missing, and a
        /// permission failure is only logged.
        /// </summary>
        protected virtual void GetFileName(FileInfomation infomation, out string currentlocationfile, out string downloadlocationfile)
        {
            if (controllBase.LocalIsExitst)
            {
                currentlocationfile = Path.Combine(IOHelper.Instance.GetDirectoryPath(controllBase.OldProgramPath), infomation.Name);
            }
            else
            {
                currentlocationfile = "";
            }
            downloadlocationfile = Path.Combine(controllBase.NewProgramDir, infomation.Name);
            string downloadfiledir = Directory.GetParent(downloadlocationfile).FullName;
            if (!Directory.Exists(downloadfiledir))
            {
                Logging.Info("目录不存在,创建目录");
                try
                {
                    Directory.CreateDirectory(downloadfiledir);
                }
                catch (UnauthorizedAccessException)
                {
                    Logging.Info("当前用户无权限创建目录");
                }
            }
        }

        private bool CheckFileExist(string filepath)
        {
            return File.Exists(filepath);
        }

        /// <summary>
        /// Returns false for a missing file; otherwise it does an exact, case-sensitive string
        /// comparison, so the config's Md5 must match the format DTHasher produces.
        /// </summary>
        private bool CheckFileMD5(string filePath, string md5)
        {
            if (File.Exists(filePath) && DTHasher.GetMD5Hash(filePath) == md5)
            {
                return true;
            }
            return false;
        }

    }
}
