/*
 * Checks a caller program for a newer version and launches the matching update window. Update
 * parses the caller's file name into CallerName and fetches the server's JSON config from the
 * given URL. It then compares versions and takes one of four paths: a "latest version" window, a
 * hidden forced update, an "already updated" window, or a tip dialog that leads to the normal
 * update window. The public static fields Caller, ProgramName, NewSoftwarePath and AppConfig are
 * set during a run and read elsewhere. GetUpdateConfig must succeed before any version check, and
 * CheckAlreadyUpdate fills NewSoftwarePath.
 */
using Entity.Model;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using Update.Enumerates;
using Update.Utility;
using Update.View;
using Utility;
using JsonHelper = TalmeRen.Utilities.JsonHelper;

namespace Update.Controller
{
    public class UpdateController
    {
        /// <summary>
        /// Caller is the caller's file name with extension; the part before the extension must be a
        /// CallerName member name. Because the field is static and reassigned on every Update call,
        /// the last call's value is the one in effect.
        /// </summary>
        public static string Caller;
        public static string ProgramName;
        /// <summary>
        /// Set by CheckAlreadyUpdate to the grandparent of the base directory, plus
        /// "&lt;caller&gt;-&lt;server version&gt;", plus the caller file name, whatever the
        /// comparison result.
        /// </summary>
        public static string NewSoftwarePath;
        private string KEY;
        private string CurrentVersion;

        private string ConfigURL;
        /// <summary>
        /// When true, an up-to-date result shows LatestVersionWindow, a failed config fetch shows
        /// the Error window, and forced updates are not run silently.
        /// </summary>
        private bool ShowNewestFlag;

        /// <summary>
        /// Starts as an empty UpdateConfig and is replaced by the deserialized server JSON in
        /// GetUpdateConfig.
        /// </summary>
        private UpdateConfig ServerConfig;
        /// <summary>
        /// Recreated by every constructor call, so settings from an earlier controller instance are
        /// lost.
        /// </summary>
        public static AppConfig AppConfig { get; set; }

        public UpdateController()
        {
            ServerConfig = new UpdateConfig();
            AppConfig = new AppConfig();
        }

        public void Update(string caller, string programName, string key, string version, string url, bool showNewestTip)
        {
            try
            {
                Caller = caller;
                ProgramName = programName;
                KEY = key;
                CurrentVersion = version;
                ConfigURL = url;
                ShowNewestFlag = showNewestTip;
                // Enum.Parse is case-sensitive and throws for a name that is not a member; that
                // exception goes to the outer catch, so nothing is fetched or shown. Example:
                // "BrilaTo.exe" gives "BrilaTo", which maps to CallerName.BrilaTo.
                var callerTemp = (CallerName)Enum.Parse(typeof(CallerName), Path.GetFileNameWithoutExtension(Caller));

                switch (callerTemp)
                {
                    // Only BrilaTo changes AppConfig. Members without a case here, such as
                    // BrasatorRecorder and CyraVo, keep the default settings.
                    case CallerName.BrilaTo:
                        AppConfig.BlDisplayTask = false;
                        AppConfig.OwnerProgramName = callerTemp.ToString();
                        break;
                    case CallerName.TalmeRen:
                        break;
                    case CallerName.GarsaVel:
                        break;
                }
                //获取更新配置文件
                if (!GetUpdateConfig())
                {
                    // If the fetch failed, GetUpdateConfig has already shown the Error window when
                    // ShowNewestFlag is set, so this branch only logs.
                    Logging.Info("获取更新配置失败");
                    return;
                }


                //检查最新版本
                if (CheckNewestVersion())
                {
                    Logging.Info("已经是最新版本");
                    if (ShowNewestFlag)
                    {
                        var app = new App();
                        app.InitializeComponent();
                        LatestVersionWindow window = new LatestVersionWindow(CurrentVersion);
                        // app.Run blocks this thread until the WPF application shuts down, so
                        // Update returns only after the window closes.
                        app.Run(window);

                    }
                }
                else
                {
                    Logging.Info("存在新版本");

                    // A forced update runs hidden only when the caller did not ask for tips. With
                    // tips requested, it goes through the normal prompt path instead.
                    if (ServerConfig.ForcedUpdate && !showNewestTip)
                    {
                        Logging.Info("开始静默更新");
                        StartUpdateWin(UpdateWinStatus.ForceUpdate);
                    }
                    else
                    {
                        // If the registry already records the new versioned path, the user is not
                        // asked again and the AlreadyUpdate window opens.
                        if (CheckAlreadyUpdate())
                        {
                            StartUpdateWin(UpdateWinStatus.AlreadyUpdate);
                        }
                        else
                        {
                            var winUpdateTip = new NewVersionTipWindows();
                            winUpdateTip.SetTips(ServerConfig.VersionCode, ServerConfig.ChangeLog);
                            // ShowDialog returns bool?; only true starts the update, while false
                            // or null ends the run without updating.
                            var dialog = winUpdateTip.ShowDialog();
                            if (dialog == true)
                            {
                                StartUpdateWin(UpdateWinStatus.Normal);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception in the run is logged and swallowed here, including parse,
                // network and WPF errors, so Update never throws to its caller.
                Logging.Error(ex);
            }
        
        }

        /// <summary>
        /// 检查新版本
        /// </summary>
        /// <returns></returns>
        private bool CheckNewestVersion()
        {
            // A missing or empty server version counts as up to date, so no update is offered.
            if (string.IsNullOrEmpty(ServerConfig.VersionCode))
            {
                return true;
            }

            // Equal versions also count as newest. Example: current "1.2.10" against server
            // "1.2.9" compares 10 with 9, gives 1, and so returns true.
            return CompareVersion(this.CurrentVersion, ServerConfig.VersionCode) >= 0;
        }

        private bool CheckAlreadyUpdate()
        {
            try
            {
                // BaseDirectory normally ends with a separator, so GetParent returns the directory
                // itself and .Parent goes one level up. Example: "C:\A\Update\" gives "C:\A", and
                // the new path becomes "C:\A\BrilaTo-2.0\BrilaTo.exe".
                var basePath = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
                var callname = Path.GetFileNameWithoutExtension(Caller);
                var appNewPath = Path.Combine(Path.Combine(basePath, callname + "-" + ServerConfig.VersionCode), Caller);
                string appoldpath = string.Empty;
                NewSoftwarePath = appNewPath;
                // Only these two callers look up the registry. For any other caller appoldpath
                // stays empty, cannot equal the non-empty new path, and the method returns false.
                if (callname== "TalmeRen")
                {
                    // A null registry result makes ToString throw; the catch below logs it and
                    // returns false.
                    appoldpath = GetRegistryValue(callname,@"Software\\TalmeRen\\EDU").ToString();
                }
                if (callname == "BrilaTo")
                {
                    appoldpath = GetRegistryValue(callname, @"Software\\TalmeRen\\Camera").ToString();
                }

                // The comparison is ordinal and case-sensitive, so a path that differs only in
                // letter case does not count as already updated.
                if (appoldpath == appNewPath)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Reads the value named key under HKEY_CURRENT_USER\regkey and returns it, or null on any
        /// failure. When the subkey is missing, the logged error is followed by GetValue on null,
        /// which the inner catch absorbs.
        /// </summary>
        private object GetRegistryValue(string key,string regkey)
        {
            try
            {
                Microsoft.Win32.RegistryKey x64key64 = null;
                object programpath = null;
                try
                {
                    x64key64 = WindowsHelper.OpenRegKey(regkey, true, Microsoft.Win32.RegistryHive.CurrentUser);
                    if (x64key64 == null)
                    {
                        Logging.Error("Cannot find " + regkey);
                    }

                    programpath = x64key64.GetValue(key);
                }
                catch (Exception ex)
                {
                    Logging.LogUsefulException(ex);
                }
                finally
                {
                    // Runs whether or not the read succeeded, so an opened key is always closed.
                    if (x64key64 != null)
                    {
                        try
                        {
                            x64key64.Close();
                            x64key64.Dispose();
                        }
                        catch (Exception ex)
                        {
                            Logging.LogUsefulException(ex);
                        }
                    }
                }
                return programpath;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            return null;
        }
        /// <summary>
        /// 获取更新配置
        /// </summary>
        /// <returns></returns>
        private bool GetUpdateConfig()
        {
            GC.Collect();
            HttpWebRequest request = null;
            WebResponse wr = null;
            Stream s = null;
            StreamReader sr = null;
            try
            {
                Logging.Info("开始获取配置信息");

                request = WebRequest.Create(ConfigURL) as HttpWebRequest;

                // The timeout of 120000 ms (two minutes) applies to GetResponse.
                request.Timeout = 120000;
                request.ServicePoint.ConnectionLimit = 50;
                // This changes the process-wide default, so service points created later also get
                // the limit of 50.
                ServicePointManager.DefaultConnectionLimit = 50;
                request.KeepAlive = false;
                wr = request.GetResponse();
                s = wr.GetResponseStream();
                if (s == null)
                {
                    return false;
                }

                sr = new StreamReader(s);
                var configJson = sr.ReadToEnd();
                ServerConfig = JsonHelper.ToObject<UpdateConfig>(configJson);

                Logging.Info("获取配置信息成功");

                return true;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                // The Error window gets a fresh empty config, since no server data is available.
                // Without ShowNewestFlag the failure stays silent.
                if (ShowNewestFlag)
                {
                    StartUpdateWin(UpdateWinStatus.Error);
                }
                return false;
            }
            finally
            {
                // This runs on every exit, including the early return when the stream is null, and
                // releases the reader, stream and response and aborts the request.
                sr?.Close();
                s?.Dispose();
                s?.Close();
                s?.Dispose();
                wr?.Close();
                wr?.Dispose();
                request?.Abort();
                request = null;

            }
        }

        /// <summary>
        /// 比较版本大小
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static int CompareVersion(string left, string right)
        {
            // Splits on dots and treats missing parts as 0, so "1.2" equals "1.2.0". The result is
            // the difference of the first unequal part, not just its sign: "2.5" against "2.1"
            // gives 4. A non-numeric part throws FormatException.
            string[] leftVersionArray = left.Split('.');
            string[] rightVersionArray = right.Split('.');
            for (int i = 0; i < Math.Max(leftVersionArray.Length, rightVersionArray.Length); i++)
            {
                int leftVersion = i < leftVersionArray.Length ? int.Parse(leftVersionArray[i]) : 0;
                int rightVersion = i < rightVersionArray.Length ? int.Parse(rightVersionArray[i]) : 0;
                if (leftVersion != rightVersion)
                {
                    return leftVersion - rightVersion;
                }
            }

            return 0;
        }

        /// <summary>
        /// 启动更新WIN
        /// </summary>
        /// <param name="status"></param>
        private void StartUpdateWin(UpdateWinStatus status)
        {

            // WPF allows one Application per AppDomain. Each Update run reaches at most one App
            // construction: here, or in the up-to-date branch.
            var app = new App();
            app.InitializeComponent();
            switch (status)
            {
                case UpdateWinStatus.Normal:
                    UpdateWindow window = new UpdateWindow(ServerConfig, status);
                    app.Run(window);
                    break;
                case UpdateWinStatus.AlreadyUpdate:
                    UpdateWindow window3 = new UpdateWindow(ServerConfig, status);                 
                    app.Run(window3);
                    break;
                case UpdateWinStatus.Error:
                    UpdateWindow window1 = new UpdateWindow(new UpdateConfig(), status);
                    app.Run(window1);
                    break;
                case UpdateWinStatus.ForceUpdate:
                    UpdateWindow window2 = new UpdateWindow(ServerConfig, status);
                    // The window is hidden and kept off the taskbar, so the forced update shows no
                    // UI, yet app.Run still blocks until the application shuts down.
                    window2.Visibility = Visibility.Hidden;
                    window2.ShowInTaskbar = false;
                    app.Run(window2);
                    break;
            }
        }
      
    }
}
