/*
 * Checks for and launches application updates. GetUpdateConfig downloads JSON from a URL and turns
 * it into an UpdateConfig, returning null on failure. CompareVersion and CheckNewestVersion order
 * dotted numeric version strings. StartUpdate stores the AppConfig in a field, starts the updater
 * executable elevated with space-separated arguments, and hooks its exit. When the updater exits,
 * UpgradeProcess_Exited reads that same field, fetches the config again and sets
 * BoolNewestVersion, so StartUpdate must run before the handler can do anything useful.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using TalmeRen.Entity.Update;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using BrasatorLog;

namespace TalmeRen.Update
{
    public class UpdateHelp
    {
        private static UpdateHelp instance;
        private AppConfig appConfig;
        public static UpdateHelp Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpdateHelp();
                }
                return instance;
            }
        }
        /// <summary>
        /// Returns null in two cases: when the response stream is null, or when creating, sending,
        /// reading or parsing throws. A thrown exception is logged and not rethrown.
        /// </summary>
        public UpdateConfig GetUpdateConfig(string ConfigURL)
        {
            UpdateConfig updateconfig = null;
            GC.Collect();
            HttpWebRequest _request = null;
            try
            {
                _request = (HttpWebRequest)WebRequest.Create(ConfigURL);
                // The timeout is in milliseconds, so the request waits up to 50 seconds.
                _request.Timeout = 50000;
                _request.ServicePoint.ConnectionLimit = 50;
                // This changes the process-wide default for ServicePoint objects created later,
                // not only for this request.
                ServicePointManager.DefaultConnectionLimit = 50;
                _request.KeepAlive = false;
                using (WebResponse webResponse = _request.GetResponse())
                using (Stream responseStream = webResponse.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        return null;
                    }
                    using (var sr = new StreamReader(responseStream))
                    {
                        var content = sr.ReadToEnd();
                        updateconfig = JsonHelper.ToObject<UpdateConfig>(content);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("UpdateHelpe", "UpdateHelpe", "GetUpdateConfig", ex);
                return null;
            }
            finally
            {
                // The finally block also runs on the early null return and on the catch path, so
                // the request is aborted on every exit after it was created.
                if (_request != null)
                {
                    _request.Abort();
                }
            }
            _request = null;
            return updateconfig;
        }

        /// <summary>
        /// Returns true when CurrentVersion is equal to or newer than VersionCode. For example,
        /// 1.2.0 against 1.2 gives true, and 1.1 against 1.2 gives false.
        /// </summary>
        public bool CheckNewestVersion(string CurrentVersion, string VersionCode)
        {
            return CompareVersion(CurrentVersion, VersionCode) >= 0;
        }

        /// <summary>
        /// Compares the parts one by one as integers, padding the shorter version with zeros, and
        /// returns the difference of the first unequal pair. For 1.10 against 1.9 the result is 10
        /// - 9 = 1, which is numeric order, not string order. An empty or non-numeric part makes
        /// int.Parse throw, and a null argument throws on Split.
        /// </summary>
        public int CompareVersion(string l, string r)
        {
            string[] vals1 = l.Split('.');
            string[] vals2 = r.Split('.');
            for (int i = 0; i < Math.Max(vals1.Length, vals2.Length); i++)
            {
                int v1 = i < vals1.Length ? int.Parse(vals1[i]) : 0;
                int v2 = i < vals2.Length ? int.Parse(vals2[i]) : 0;
                if (v1 != v2)
                {
                    return v1 - v2;
                }
            }
            return 0;
        }

        public void StartUpdate(AppConfig appConfig,bool showNewest=false)
        {
            try
            {
                this.appConfig = appConfig;
                string arguments = "bumpversion";
                string currentVersion = this.appConfig.Version;
                string exeName = this.appConfig.ProgramName;
                string url = this.appConfig.UpdateConfigUrl;
                string parentProcessName = Process.GetCurrentProcess().ProcessName + ".exe";
                string updateExe = AppDomain.CurrentDomain.BaseDirectory + "TalmeRenUpdate.exe";
                // The values are joined with single spaces and no quoting, so any value containing
                // a space becomes several tokens. showNewest is written as True or False.
                string args = parentProcessName + " " + exeName + " " + arguments + " " + currentVersion + " " + url + " " + showNewest;
                Process procUpgrade = new Process();
                // Exited is raised only when EnableRaisingEvents is true.
                procUpgrade.EnableRaisingEvents = true;
                procUpgrade.Exited += UpgradeProcess_Exited;
                // The runas verb asks the shell for elevation and needs UseShellExecute to be
                // true. If elevation is refused, Start throws and the catch below shows the error.
                procUpgrade.StartInfo.Verb = "runas";
                procUpgrade.StartInfo.UseShellExecute = true;
                procUpgrade.StartInfo.WorkingDirectory = Path.GetDirectoryName(updateExe);
                procUpgrade.StartInfo.FileName = updateExe;
                procUpgrade.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procUpgrade.StartInfo.Arguments = args;
                procUpgrade.Start();
                Win32APIHelper.ActiveWindow(null, "LatestVersionWindow", false);
                Win32APIHelper.ActiveWindow(null, "NewVersionTipWindows", false);
                Win32APIHelper.ActiveWindow(null, "UpdateWin", false);
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs when the updater exits, not on the thread that called StartUpdate. It splits the
        /// recorded arguments and acts only on exactly six tokens. If the fetched config is null,
        /// BoolNewestVersion stays unchanged.
        /// </summary>
        private void UpgradeProcess_Exited(object sender, EventArgs e)
        {
            try
            {
                Process process = (Process)sender;
                if (process != null)
                {
                    string[] args = process.StartInfo.Arguments.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (args.Length == 6)
                    {
                        var updateConfig = GetUpdateConfig(appConfig.UpdateConfigUrl);
                        if (updateConfig != null)
                        {
                            // BoolNewestVersion becomes true when the running version is older
                            // than the published one. For example, Version 1.0 against VersionCode
                            // 1.1 makes CompareVersion return -1, CheckNewestVersion false, and
                            // the flag true.
                            appConfig.BoolNewestVersion = !CheckNewestVersion(appConfig.Version, updateConfig.VersionCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
