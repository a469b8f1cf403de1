/*
 * Runs the update window: it fetches every file listed in the server's UpdateConfig into a version
 * folder beside the running one, then installs the new version. Downloading walks ServerLstFiles
 * one file at a time. A file whose MD5 already matches in the target or running folder is counted
 * or copied; any other file is fetched by an HttpDownloadFileService on a task, and its finish
 * handler moves on to the next file. Failed downloads are retried, then end in UpdateFailure or,
 * for a forced update, an exit. Installing points shortcuts and registry entries at the new
 * executable, or, for GarsaVel, redeploys the service in place.
 */
using Entity.Model;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Threading;
using Update.Controller;
using Update.Enumerates;
using Update.Utility;
using Update.View;
using Utility;
using DTHasher = TalmeRen.Utilities.DTHasher;

namespace Update.ViewModel
{
    public class UpdateWindowViewModel : NotificationObject
    {
        /// <summary>
        /// CloseWin invokes this just before the process exits.
        /// </summary>
        public Action CloseWinCallback;

        /// <summary>
        /// Install sets this to the new version's executable path; CompleteExecuted uses
        /// UpdateController.NewSoftwarePath when it is still null, as it is after the GarsaVel
        /// branch.
        /// </summary>
        string newPath; //安装成功后是否启动新程序

        #region Prop&Field
        /// <summary>
        /// Only one download service is held at a time; DownloadWaitingFile disposes the previous
        /// one before it creates the next.
        /// </summary>
        private HttpDownloadFileService downloadService;

        private string statusInfo;
        public string StatusInfo
        {
            get { return statusInfo; }
            set
            {
                statusInfo = value;
                RaisePropertyChanged("StatusInfo");
            }
        }
        private double currentDownloadSize;
        /// <summary>
        /// Running total for files already finished. CurrentDownloadSize is this total plus the
        /// part of the current file received so far, and it drops back to this total whenever a
        /// file completes.
        /// </summary>
        private double CurrentFileDownloadSize;
        public double CurrentDownloadSize
        {
            get { return currentDownloadSize; }
            set
            {
                currentDownloadSize = value;
                RaisePropertyChanged("CurrentDownloadSize");
            }
        }
        private double totalDownloadSize;
        public double TotalDownloadSize
        {
            get { return totalDownloadSize; }
            set
            {
                totalDownloadSize = value;
                RaisePropertyChanged("TotalDownloadSize");
            }
        }
        private string currentVersion;
        public string CurrentVersion
        {
            get { return currentVersion; }
            set
            {
                if (currentVersion == value) return;
                currentVersion = value;
                RaisePropertyChanged(() => CurrentVersion);
            }
        }


        private UpdateStep updateStep;
        public UpdateStep CurrentStep
        {
            get { return updateStep; }
            set
            {
                try
                {
                    if (updateWinStatus != UpdateWinStatus.ForceUpdate)
                    {
                        // Outside a forced update, entering Downloading or Updating turns the
                        // status text panel on; this class never turns it off again.
                        if (value == UpdateStep.Downloading || value == UpdateStep.Updating)
                        {
                            BoolPalletProcedure = true;
                        }
                    }

                    // The ping runs synchronously inside the setter, so entering UpdateFailure can
                    // block for up to about one second. A missing PingHost setting or any ping
                    // exception leaves result false, which selects the network message.
                    if (value == UpdateStep.UpdateFailure)
                    {
                        bool result = false;
                        try
                        {
                            Ping ping = new Ping();
                            if (ping.Send(ConfigurationManager.AppSettings["PingHost"], 1000).Status == IPStatus.Success)
                            {
                                result = true;
                            }
                        }
                        catch (Exception)
                        {

                        }
                        finally
                        {
                            if (result)
                            {
                                //网络畅通，说明下载错误
                                UpdateFailureText = "版本升级失败，请重试";
                            }
                            else
                            {
                                //网络不通，2种，1.网络配置不正确，导致网络不可用2.断开网后安装，下载文件出错了，根本原因是网络不通了
                                UpdateFailureText = "网络异常，请检查网络设置";
                            }
                        }
                    }
                    // The failure text is recomputed even when the step is already UpdateFailure;
                    // only the change notification is skipped for an equal value.
                    if (updateStep == value) return;
                    updateStep = value;
                    RaisePropertyChanged(() => CurrentStep);
                }
                catch (Exception e)
                {
                    Logging.Error(e);
                }
            }
        }

        /// <summary>
        /// Set once in the constructor; it decides between exiting and showing UpdateFailure, and
        /// whether the status panel is shown.
        /// </summary>
        private UpdateWinStatus updateWinStatus { get; set; }
        private int progress;
        public int Progress
        {
            get { return progress; }
            set
            {
                // The status text is rebuilt on every assignment, before the equality check, and
                // only for Downloading and Updating. For example, value 42 while downloading ends
                // the text with "( 42% )".
                switch (CurrentStep)
                {
                    case UpdateStep.Downloading:
                        PalletProcedureText = string.Format("{0}正在下载文件 ( {1}% )", UpdateController.ProgramName, value);
                        break;
                    case UpdateStep.Updating:
                        PalletProcedureText = string.Format("{0}正在安装更新 ( {1}% )", UpdateController.ProgramName, value);
                        break;
                    case UpdateStep.FindNewVersion:
                        break;
                    case UpdateStep.UpdateSuccess:
                        break;
                    case UpdateStep.UpdateFailure:
                        break;
                    case UpdateStep.LastVersion:
                        break;
                    default:
                        break;
                }
                if (progress == value) return;
                progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }
        private string updateFailureText;
        public string UpdateFailureText
        {
            get { return updateFailureText; }
            set
            {
                updateFailureText = value;
                RaisePropertyChanged(() => UpdateFailureText);
            }
        }
        private string palletProcedureText;
        public string PalletProcedureText
        {
            get { return palletProcedureText; }
            set
            {
                palletProcedureText = value;
                RaisePropertyChanged(() => PalletProcedureText);
            }
        }

        private bool boolPalletProcedure;
        public bool BoolPalletProcedure
        {
            get { return boolPalletProcedure; }
            set
            {
                boolPalletProcedure = value;
                RaisePropertyChanged(() => BoolPalletProcedure);
            }
        }

        private List<Entity.Model.FileInfomation> ServerLstFiles;
        private UpdateConfig ServerConfig;

        public DelegateCommand StartUpdateCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand InstallCommand { get; set; }
        public DelegateCommand CompleteCommand { get; set; }
        #endregion

        /// <summary>
        /// 下载文件最大重试次数
        /// </summary>
        private int MaxRetryTimes = 3;

        /// <summary>
        /// Error and AlreadyUpdate windows open directly on the failure or success step, so for
        /// Error the ping check runs during construction; other statuses keep the default step.
        /// </summary>
        public UpdateWindowViewModel(UpdateConfig config, UpdateWinStatus winStatus)
        {
            try
            {
                ServerConfig = config;
                ServerLstFiles = new List<FileInfomation>(config.LstFiles);
                StatusInfo = config.ChangeLog;
                CurrentVersion = config.VersionCode;
                updateWinStatus = winStatus;
                if (winStatus == UpdateWinStatus.Error)
                {
                    CurrentStep = UpdateStep.UpdateFailure;
                }
                else if (winStatus == UpdateWinStatus.AlreadyUpdate)
                {
                    CurrentStep = UpdateStep.UpdateSuccess;
                }
                // TotalDownloadSize is the sum of Size over all listed files and is the
                // denominator of every progress percentage.
                foreach (var item in ServerLstFiles)
                {
                    TotalDownloadSize += item.Size;
                }
                CurrentDownloadSize = 0;
                StartUpdateCommand = new DelegateCommand(StartUpdateExecuted);
                CancelCommand = new DelegateCommand(CancelExecuted);
                InstallCommand = new DelegateCommand(InstallExecuted);
                CompleteCommand = new DelegateCommand(CompleteExecuted);
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWin()
        {
            // The process exits even if the callback throws, because the catch calls
            // Environment.Exit too.
            try
            {
                CloseWinCallback?.Invoke();
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                Logging.Error(e);
                Environment.Exit(0);
            }
        }

        private void DownloadUpdateFileComplete()
        {
            try
            {
                // A forced update installs and exits without asking the user; otherwise the
                // Downloaded step waits for InstallCommand.
                if (ServerConfig.ForcedUpdate)
                {
                    Install();
                    CloseWin();
                }
                else
                {
                    CurrentStep = UpdateStep.Downloaded;
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        #region Command的实现

        private void StartUpdateExecuted()
        {
            try
            {
                // The step is set before the download starts so that Progress updates already use
                // the downloading text.
                CurrentStep = UpdateStep.Downloading;
                AutoDownload();
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void CancelExecuted()
        {
            try
            {
                if (CurrentStep == UpdateStep.UpdateSuccess || CurrentStep == UpdateStep.UpdateFailure)
                {
                    Application.Current.Shutdown();
                }
                // Any step other than success or failure asks for confirmation, and only a true
                // dialog result closes the window and exits.
                var win = new MessageWindow();
                win.Owner = Application.Current.MainWindow;
                var isConfirm = win.ShowDialog();
                if (isConfirm == true)
                {
                    CloseWin();
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void CompleteExecuted()
        {
            try
            {
                if (CurrentStep == UpdateStep.UpdateFailure)
                {
                    Application.Current.Shutdown();
                }
                else if (CurrentStep == UpdateStep.UpdateSuccess)
                {
                    // The running copy, named after UpdateController.Caller, is killed before the
                    // new executable starts, so that both versions do not run at once; a failed
                    // kill is logged and the launch goes on.
                    string softName = global::System.IO.Path.GetFileNameWithoutExtension(UpdateController.Caller);
                    try
                    {
                        WindowsHelper.KillProcess(softName);
                    }
                    catch (Exception err1)
                    {
                        Logging.Error(err1);
                    }
                    if (newPath == null)
                        newPath = UpdateController.NewSoftwarePath;
                    Logging.Info("完成升级，启动新程序");
                    WindowsHelper.StartProcess(newPath);
                    CloseWin();
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void InstallExecuted()
        {
            try
            {
                CurrentStep = UpdateStep.Updating;
                // The timer only animates progress: it adds 10 every 0.2 s, so nine ticks reach 90
                // and the tenth sets 100 and UpdateSuccess, about 2 s in all.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(0.2);
                Progress = 0;
                timer.Tick += (s, e) =>
                {
                    if (Progress < 90)
                    {
                        Progress += 10;
                    }
                    else
                    {
                        Progress = 100;
                        CurrentStep = UpdateStep.UpdateSuccess;
                        timer.Stop();
                    }
                };
                // Install runs synchronously on this same dispatcher thread right after Start, so
                // the ticks only begin once it returns.
                timer.Start();
                Install();
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }
        #endregion

        private void Install()
        {
            try
            {
                Logging.Info("开始安装");
                string folderPath = AppDomain.CurrentDomain.BaseDirectory;

                // BaseDirectory ends with a separator, so the first GetParent returns the running
                // folder itself and Parent gives the folder above it. For example, with base
                // C:\Apps\Foo-1.0\, Caller Foo.exe and VersionCode 2.0, the result is
                // C:\Apps\Foo-2.0\Foo.exe.
                var rootDir = Directory.GetParent(folderPath).Parent.FullName;
                var versionFolder = Path.GetFileNameWithoutExtension(UpdateController.Caller);
                var newVersionDir = Path.Combine(rootDir, versionFolder + "-" + ServerConfig.VersionCode);
                var newShortcutLinkPath = Path.Combine(newVersionDir, UpdateController.Caller);
                // The GarsaVel caller is updated in place. The service and related processes are
                // stopped, files from the new version folder are copied back into the running
                // folder, and its reinstall.bat is started. Shortcuts, registry and newPath are
                // left untouched.
                if (global::System.IO.Path.GetFileNameWithoutExtension(UpdateController.Caller) == "GarsaVel")//安装服务
                {
                    try
                    {
                        Logging.Info("开始安装新服务");
                        Logging.Info("停止旧服务");
                        try
                        {
                            var svr = new ServiceController("GarsaVel");
                            if (svr.Status != ServiceControllerStatus.Stopped)
                            {
                                svr.Stop();
                                // WaitForStatus has no timeout here, so Install waits until the
                                // service reports Stopped; errors from the service are logged and
                                // the steps continue.
                                svr.WaitForStatus(ServiceControllerStatus.Stopped);
                                Logging.Info($"旧服务状态：{svr.Status}");
                            }
                        }
                        catch (Exception err)
                        {
                            Logging.Error(err);
                        }

                        try
                        {
                            WindowsHelper.KillProcess(global::System.IO.Path.GetFileNameWithoutExtension(UpdateController.Caller));
                        }
                        catch (Exception err)
                        {
                            Logging.Error(err);
                        }
                        // These two kills are not caught one by one, so an exception from either
                        // skips the copy and the reinstall and is logged by the outer catch.
                        Logging.Info("停止SolviVo");
                        WindowsHelper.KillProcess("SolviVo");
                        Logging.Info("停止BrabeRen");
                        WindowsHelper.KillProcess("BrabeRen");

                        Logging.Info("拷贝文件回GarsaVel目录");
                        WindowsHelper.CopyOldLabFilesToNewLab(newVersionDir, folderPath);
                        Logging.Info("重新部署服务");
                        WindowsHelper.StartProcess(Path.Combine(folderPath, "reinstall.bat"));
                    }
                    catch (Exception err)
                    {
                        Logging.Error(err);
                    }
                    return;
                }
                #region 更新桌面快捷方式
                UpdateDesktopShortcut(newShortcutLinkPath);
                #endregion

                #region 更新注册表
                // Each known caller writes the new executable path under its own HKEY_CURRENT_USER
                // key, with the caller name as the value name; other names change only the desktop
                // shortcut.
                if (versionFolder == "TalmeRen")
                {
                    Logging.Info("将注册表中TalmeRen路径指向新的版本文件夹");
                    UpdateRegistry(versionFolder, newShortcutLinkPath, @"Software\\TalmeRen\\EDU");
                }
                if (versionFolder == "BrilaTo")
                {
                    Logging.Info("将注册表中BrilaTo路径指向新的版本文件夹");
                    UpdateRegistry(versionFolder, newShortcutLinkPath, @"Software\\TalmeRen\\Camera");
                }
                if (versionFolder == "BrasatorRecorder")
                {
                    Logging.Info("将注册表中BrasatorRecorder路径指向新的版本文件夹");
                    UpdateRegistry(versionFolder, newShortcutLinkPath, @"Software\\TalmeRen\\Recorder");
                }
                if (versionFolder == "GarsaVel")
                {
                    Logging.Info("设置注册表，让GarsaVel开机启动");
                    UpdateRegistry("EDUService", newShortcutLinkPath, @"Software\\Microsoft\\Windows\\CurrentVersion\\Run");
                    UpdateRegistry(versionFolder, newShortcutLinkPath, @"Software\\TalmeRen\\EDUService");
                }
                if (versionFolder == "CyraVo")
                {
                    Logging.Info("将注册表中CyraVo路径指向新的版本文件夹");
                    UpdateRegistry(versionFolder, newShortcutLinkPath, @"Software\\TalmeRen\\Tray");
                }
                #endregion
                // This is reached only on the non-service path; CompleteExecuted starts this path
                // after a successful install.
                newPath = newShortcutLinkPath;
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        /// <summary>
        /// Opens regkey under HKEY_CURRENT_USER for writing and sets key to value. Every failure,
        /// including a key that cannot be opened, is logged and swallowed, so a registry problem
        /// never stops Install.
        /// </summary>
        private void UpdateRegistry(string key, string value, string regkey)
        {
            try
            {
                Microsoft.Win32.RegistryKey reg = null; ;
                try
                {
                    reg = WindowsHelper.OpenRegKey(regkey, true, Microsoft.Win32.RegistryHive.CurrentUser);
                    if (reg == null)
                    {
                        Logging.Error("Cannot find " + regkey);
                    }
                    reg.SetValue(key, value);
                }
                catch (Exception err)
                {
                    Logging.LogUsefulException(err);
                }
                finally
                {
                    if (reg != null)
                    {
                        try
                        {
                            reg.Close();
                            reg.Dispose();
                        }
                        catch (Exception e)
                        {
                            Logging.LogUsefulException(e);
                        }
                    }
                }

            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void UpdateDesktopShortcut(string newShortcutLinkPath)
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // Shortcuts for the caller on the desktop are pointed at the new executable; any
                // failure is only logged.
                Shortcut.UpdateDirectShortcutInFolder(path, UpdateController.Caller, newShortcutLinkPath);
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void AutoDownload()
        {
            Logging.Info("开始自动下载");
            GetNextWaitingFile();
        }
        private void GetNextWaitingFile()
        {
            try
            {
                // Takes the first file still Waiting, in the order of the server list.
                var file = ServerLstFiles.FirstOrDefault(a => a.Status == DownloadStatus.Waiting);
                if (file == null)
                {
                    // No file is waiting, but one is Pending: a download is still running, and its
                    // finish handler will call back here. The update counts as complete only when
                    // no file is Waiting or Pending.
                    if (ServerLstFiles.FirstOrDefault(a => a.Status == DownloadStatus.Pending) != null)
                    {
                        return;
                    }

                    DownloadUpdateFileComplete();
                }
                else
                {
                    DownloadWaitingFile(file);
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }
        private void DownloadWaitingFile(Entity.Model.FileInfomation file)
        {
            try
            {
                Logging.Info("检测待下载的文件:" + file.Name);
                // Marking the file Pending first keeps GetNextWaitingFile from picking it again,
                // or from reporting completion, while it downloads.
                file.Status = DownloadStatus.Pending;
                // Server names use backslashes, which become URL path separators. For example, a
                // base of .../v2 and the name bin\a.dll give .../v2/bin/a.dll.
                file.DownloadURL = ServerConfig.DownloadURL + "/" + file.Name.Replace("\\", "/");
                Logging.Info("下载路径:" + file.DownloadURL);
                string currentlocationfile = string.Empty;
                string downloadlocationfile = string.Empty;
                GetFileName(file, out currentlocationfile, out downloadlocationfile);
                // A file already in the new version folder with the expected MD5 is counted as
                // done, so an interrupted update resumes without fetching it again.
                if (CheckFileExist(downloadlocationfile, file.Md5))
                {
                    //已经下载过，则直接下一个文件
                    Logging.Info("检测待下载的文件:已经下载");
                    file.Status = DownloadStatus.Finish;
                    // Example: with a total of 400 and 100 already finished, a file of Size 50
                    // sets both totals to 150, and Progress becomes (int)(150 / 400 * 100) = 37.
                    CurrentDownloadSize = CurrentFileDownloadSize + file.Size;
                    CurrentFileDownloadSize = CurrentDownloadSize;
                    Progress = (int)(CurrentDownloadSize / TotalDownloadSize * 100);
                    GetNextWaitingFile();
                }
                else
                {
                    //新建线程去下载，然后直接下一个文件
                    if (CheckFileExist(currentlocationfile, file.Md5))//本机检测到一致文件则直接复制到下载目录
                    {
                        Logging.Info("检测待下载的文件:不需要下载,直接拷贝");
                        // The local file is reused only when its MD5 matches the server's; Copy
                        // overwrites any file already at the target.
                        File.Copy(currentlocationfile, downloadlocationfile, true);
                        file.Status = DownloadStatus.Finish;
                        CurrentDownloadSize = CurrentFileDownloadSize + file.Size;
                        CurrentFileDownloadSize = CurrentDownloadSize;
                        Progress = (int)(CurrentDownloadSize / TotalDownloadSize * 100);
                        GetNextWaitingFile();
                    }
                    else
                    {
                        Logging.Info("检测待下载的文件:需要下载");
                        // The previous service is disposed before a new one is created, because
                        // only the current download is tracked in this field.
                        if (downloadService != null)
                        {
                            downloadService.Dispose();
                            downloadService = null;
                        }
                        Logging.Info("开始线程下载");

                        downloadService = new HttpDownloadFileService();
                        downloadService.DownloadFinish += DownloadService_DownloadFinish;
                        downloadService.DownloadError += DownloadService_DownloadError;
                        downloadService.ProgressValue += DownloadService_ProgressValue;
                        downloadService.StrPath = downloadlocationfile;
                        downloadService.StrUrl = file.DownloadURL;
                        downloadService.intTimeOut = 20000;
                        file.DownloadID = downloadService.ID;
                        // StartAsync blocks for the whole transfer, so it runs on a separate task,
                        // and its events arrive on that task's thread.
                        System.Threading.Tasks.Task.Factory.StartNew(downloadService.StartAsync);
                    }
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void DownloadService_ProgressValue(object sender, DownloadFileEventArgs e)
        {
            try
            {
                var downloader = sender as HttpDownloadFileService;
                var file = ServerLstFiles.Find(i => i.DownloadID == downloader.ID);
                // This runs on the download thread and adds the received bytes, divided by 1024,
                // to the finished total. For example, 300 finished plus 51200 bytes received gives
                // 350.
                CurrentDownloadSize = CurrentFileDownloadSize + e.Lg_value1 / 1024d;
                Progress = (int)(CurrentDownloadSize / TotalDownloadSize * 100);
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        private void DownloadService_DownloadError(object sender, DownloadFileEventArgs e)
        {
            try
            {
                var downloader = sender as HttpDownloadFileService;
                var file = ServerLstFiles.Find(i => i.DownloadID == downloader.ID);
                Logging.Error(file.Name + " " + file.RetryTimes + "  " + e.Msg);
                // Each retry increments file.RetryTimes; retries continue while it is below
                // MaxRetryTimes.
                if (file.RetryTimes < MaxRetryTimes)
                {
                    file.RetryTimes++;
                    // The retry is sent to the dispatcher so that DownloadWaitingFile, which
                    // disposes this service and starts a new one, runs on the UI thread and not on
                    // the failing download's thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        DownloadWaitingFile(file);
                    }));
                }
                else
                {
                    // With no retries left, a forced update exits the program, and any other
                    // window shows UpdateFailure with the ping-based text.
                    if (updateWinStatus == UpdateWinStatus.ForceUpdate)
                    {
                        CloseWin();
                    }
                    else
                    {
                        CurrentStep = UpdateStep.UpdateFailure;
                    }
                }
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }

        }

        private void DownloadService_DownloadFinish(object sender, DownloadFileEventArgs e)
        {
            try
            {
                var downloader = sender as HttpDownloadFileService;
                var file = ServerLstFiles.Find(i => i.DownloadID == downloader.ID);
                // Status is set on the download thread before the dispatcher call, so when
                // GetNextWaitingFile runs, this file is no longer Pending.
                file.Status = DownloadStatus.Finish;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    CurrentDownloadSize = CurrentFileDownloadSize + file.Size;
                    CurrentFileDownloadSize = CurrentDownloadSize;
                    Progress = (int)(CurrentDownloadSize / TotalDownloadSize * 100);
                    GetNextWaitingFile();
                }));
            }
            catch (Exception err)
            {
                Logging.Error(err);
            }
        }

        /// <summary>
        /// Maps a server-relative name to its path in the running folder and in the new version
        /// folder. It rejects any name that resolves outside either folder and creates the target
        /// file's parent directory.
        /// </summary>
        private void GetFileName(Entity.Model.FileInfomation infomation, out string currentlocationfile, out string downloadlocationfile)
        {
            //获取当前的AppBase (AppBase = 根目录 + 当前版本的目录)
            string folderPath = AppDomain.CurrentDomain.BaseDirectory;

            var rootDir = Directory.GetParent(folderPath).Parent.FullName;
            var versionFolder = Path.GetFileNameWithoutExtension(UpdateController.Caller);
            var newVersionDir = Path.Combine(rootDir, versionFolder + "-" + ServerConfig.VersionCode);
            //定位到本地文件的路径
            currentlocationfile = Path.Combine(folderPath, infomation.Name);
            //定位到要安装的相关文件的路径
            downloadlocationfile = Path.Combine(newVersionDir, infomation.Name);

            // GetFullPath collapses .. segments before the prefix test, so a name such as ..\x.dll
            // is rejected here; DownloadWaitingFile catches the exception and logs it.
            if (!IsPathInsideFolder(folderPath, currentlocationfile) || !IsPathInsideFolder(newVersionDir, downloadlocationfile))
            {
                throw new InvalidDataException("文件路径超出版本目录: " + infomation.Name);
            }

            // newVersionDir now holds the target file's own parent, so a nested name such as
            // bin\a.dll gets its subfolder created.
            newVersionDir = Directory.GetParent(downloadlocationfile).FullName;
            if (!Directory.Exists(newVersionDir))
            {
                try
                {
                    Directory.CreateDirectory(newVersionDir);
                }
                catch (UnauthorizedAccessException)
                {

                }
            }
        }

        private static bool IsPathInsideFolder(string baseDir, string filePath)
        {
            // Adding exactly one separator to the trimmed base keeps a sibling such as
            // C:\Apps\Foo-2.0x from matching the base C:\Apps\Foo-2.0. The test ignores case.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private bool CheckFileExist(string filepath, string md5)
        {
            if (System.IO.File.Exists(filepath))
            {
                // The result is true only when the file exists and its hash string equals md5
                // exactly; == is an ordinal, case-sensitive comparison.
                if (DTHasher.GetMD5Hash(filepath) == md5)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
