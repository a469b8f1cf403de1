/*
 * Runs one update check for the BrasatorUpgrade service. It finds the installed service, fetches
 * and parses update.json, works out the new install folder and compares versions. It then either
 * starts the existing service or hands the file list to LoadFileHelper. That download finishes
 * asynchronously, and LoadedCompleted then removes the old service and its folder and installs and
 * starts the new build. Results reach the caller only through the UpdateStart, UpdateCompleted and
 * UpdateError delegates.
 */
using BrasatorServiceLib;
using TalmeRen.Entity.Update;
using TalmeRen.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace GarsaVel.UpdateBAL
{
    public class UpdateControllerBase
    {
        public System.Action UpdateStart;
        public System.Action<string> UpdateCompleted;//完成更新时回调
        public System.Action<string> UpdateError;//出错时回调
        /// <summary>
        /// 从服务器下载的更新配置文件
        /// </summary>
        protected UpdateConfig ServerConfig;

        protected string StrProgramName;//更新程序名称
        private HttpDownloadFileService downloadService;
        private string currentEduPath;
        protected string StrConfigURL { get; set; }//更新配置文件URL
        public string OldProgramPath { get; set; }//当前程序全路径
        public string NewProgramDir { get; set; }
        public string NewProgramPath { get; set; }
        /// <summary>
        /// Set by Initial; GetLocalVersion and LoadFileHelper.GetFileName read it to decide whether
        /// the old install folder can be used.
        /// </summary>
        public bool LocalIsExitst;//本地版本是否存在

        /// <summary>
        /// eduPath is a file path; the new install goes into that file's grandparent directory, as
        /// traced in GetNewPath.
        /// </summary>
        public UpdateControllerBase(string eduPath)
        {
            currentEduPath = eduPath;
            StrProgramName = "BrasatorUpgrade";
            StrConfigURL = "http://127.0.0.1/BrasatorUpgrade/update.json";
        }

        /// <summary>
        /// A missing service path leaves LocalIsExitst false, which later makes the local version
        /// "0.0.0".
        /// </summary>
        protected virtual void Initial()
        {
            OldProgramPath = ServerHelper.Instance.GetServicePathName(serverName);//当前程序全路径
            if (string.IsNullOrEmpty(OldProgramPath))
            {
                Logging.Info("不存在更新服务");
                LocalIsExitst = false;
                return;
            }
            else
            {
                Logging.Info("存在更新服务");
                LocalIsExitst = true;
            }
        }

        //获取更新配置文件
        //1.下载服务器的update.json 文件
        //2.解析并从服务器下载服务文件
        //2.下载完成后就开始更新
        public void CheckVersionAndUpdate()
        {
            // The order matters: GetNewPath needs ServerConfig.VersionCode, and GetLocalVersion
            // needs LocalIsExitst and OldProgramPath from Initial.
            UpdateStart?.Invoke();
            Logging.Info("0.初始化参数");
            Initial();
            Logging.Info("1.从更新服务器下载更新配置文件，并解析");
            ServerConfig = GetUpdateConfig(StrConfigURL);
            if (ServerConfig == null)
            {
                UpdateError?.Invoke("从服务器【" + StrConfigURL + "】获取update.json为NULL");
                return;
            }
            Logging.Info("1.1获取新版本安装目录");
            GetNewPath();
            Logging.Info("2获取本地安装路径的版本号");
            var currentVerion = GetLocalVersion();
            if (string.IsNullOrEmpty(currentVerion))
            {
                UpdateError?.Invoke("本地获取版本号为空");
                return;
            }
            Logging.Info("3.版本比对");
            // int.Parse in CompareVersion throws on non-numeric parts, and that exception
            // propagates out of this method.
            int compareResult = CompareVersion(ServerConfig.VersionCode, currentVerion);
            if (compareResult <= 0)
            {
                StartService();
                UpdateCompleted?.Invoke("版本比对结果【" + compareResult + "】无需更新");
            }
            else
            {
                // Returns immediately while files download; UpdateError also serves as the
                // download failure callback.
                LoadFileHelper.Instance.AutoDownload(ServerConfig, this, UpdateError, LoadedCompleted);
            }
        }

        protected void GetNewPath()
        {
            string curFile = currentEduPath;
            // Example: eduPath C:\A\B\app.exe gives PreproDir C:\A, and version 1.2.3 then gives
            // NewProgramDir C:\A\BrasatorUpgrade-1.2.3 containing BrasatorUpgrade.exe.
            string PreproDir = System.IO.Directory.GetParent(curFile).Parent.FullName;
            NewProgramDir = System.IO.Path.Combine(PreproDir, StrProgramName + "-" + ServerConfig.VersionCode);
            NewProgramPath = System.IO.Path.Combine(NewProgramDir, StrProgramName + ".exe");
        }

        private UpdateConfig GetUpdateConfig(string configURL)
        {
            try
            {
                WebRequest wr = WebRequest.Create(configURL);
                // Six-second timeout. Any exception is logged and turned into null, which
                // CheckVersionAndUpdate reports through UpdateError.
                wr.Timeout = 6000;
                Stream s = wr.GetResponse().GetResponseStream();
                StreamReader sr = new StreamReader(s);
                string json = sr.ReadToEnd();
                return JsonHelper.ToObject<UpdateConfig>(json);
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            return null;
        }

        protected virtual string GetLocalVersion()
        {
            if (!LocalIsExitst)
            {
                return "0.0.0";
            }
            IniFiles ini = new IniFiles(Path.Combine(IOHelper.Instance.GetDirectoryPath(OldProgramPath), "Config.ini"));
            // The value read here must be non-empty, or CheckVersionAndUpdate stops with
            // UpdateError.
            return ini.IniReadValue("Version", "Version");
        }

        /// <summary>
        /// 版本号格式必须为x.x.x类型，支持多级版本
        /// </summary>
        /// <param name="newV">服务器端配置中的版本信息</param>
        /// <param name="currentV">当前客户端的版本信息</param>
        /// <returns>大于0有新版本 0当前版本无需更新 小于0当前版本已经大于服务器版本</returns>
        private int CompareVersion(string newV, string currentV)
        {
            // Missing trailing parts count as 0, so "1.2" against "1.2.0" gives 0. "1.2.10"
            // against "1.2.9" returns 10 − 9 = 1, which triggers a download.
            string[] newParts = newV.Split('.');
            string[] currentParts = currentV.Split('.');
            int maxLength = Math.Max(newParts.Length, currentParts.Length);
            for (int i = 0; i < maxLength; i++)
            {
                int newPart = i < newParts.Length ? int.Parse(newParts[i]) : 0;
                int currentPart = i < currentParts.Length ? int.Parse(currentParts[i]) : 0;
                if (newPart != currentPart)
                {
                    return newPart - currentPart;
                }
            }
            return 0;
        }

        /// <summary>
        /// LoadFileHelper calls this once every file is in place, and the replacement result
        /// decides which callback fires.
        /// </summary>
        private void LoadedCompleted(string info)
        {
            CompletedHandle();
            if (!replaceSucceeded)
            {
                UpdateError?.Invoke("替换服务失败");
                return;
            }
            UpdateCompleted?.Invoke(info);
        }

        private void StartService()
        {
            if (ServerHelper.Instance.IsServiceExisted(serverName))
            {
                ServerHelper.Instance.ServiceStart(serverName);
            }
        }
        /// <summary>
        /// replaceSucceeded starts true and only an exception clears it. If the service still
        /// exists after the removal steps, the method returns with success and does not install the
        /// new build.
        /// </summary>
        protected void CompletedHandle()
        {
            Logging.Info("更新服务新版本下载完毕，即将开始替换服务。。");
            replaceSucceeded = true;
            try
            {
                if (ServerHelper.Instance.IsServiceExisted(serverName))
                {
                    //删除旧服务 
                    //停止运行的服务进程
                    ProcessExtensions.KillProcess(serverName);
                    ServerHelper.Instance.ServiceStop(serverName);
                    ServerHelper.Instance.UninstallService(OldProgramPath);
                    try
                    {
                        IOHelper.Instance.DeleteDir(IOHelper.Instance.GetDirectoryPath(OldProgramPath));
                    }
                    catch (Exception e)
                    {
                        Logging.Error(e);
                    }
                }
                if (ServerHelper.Instance.IsServiceExisted(serverName))
                {
                    Logging.Info("服务已存在");
                    return;
                }
                //安装新服务
                ServerHelper.Instance.InstallService(NewProgramPath);
                //重新启动服务
                ServerHelper.Instance.ServiceStart(serverName);
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                replaceSucceeded = false;
            }
        }
        private bool replaceSucceeded;
        private string serverName = "BrasatorUpgrade";
        private int MaxRetryTimes = 3;
    }
}
