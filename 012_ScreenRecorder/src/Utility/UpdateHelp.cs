/*
 * Checks for application updates and launches them. AutoCheckUpdate downloads a JSON UpdateConfig
 * and compares its version with the running one, and when the remote version is higher it starts
 * an external updater process. CompareVersion does the numeric dotted comparison behind
 * CheckNewestVersion. CheckAlreadyUpdate compares a sibling versioned folder path with a registry
 * value. The URL and current version are copied from App.eduConfig into static fields when the
 * class is first used. Network, registry and process-start errors are swallowed and yield null,
 * false or no action.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace ScreenRecorder.Utility
{
    public class UpdateHelp
    {
        private static string UpdateConfigUrl = App.eduConfig.UpdateConfigUrl;
        private static string Version = App.eduConfig.Version;

        private static UpdateHelp instance;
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
        /// 自动检查更新
        /// </summary>
        public void AutoCheckUpdate()
        {
            // A null config, from a failed request or unparsable JSON, skips the update. Otherwise
            // an update starts only when the running version is lower than config.VersionCode.
            UpdateConfig config = GetUpdateConfig(UpdateConfigUrl);
            if (config != null
                && !CheckNewestVersion(Version, config.VersionCode))
            {
                UpdateHelp.Instance.StartUpdate();
            }
        }

        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="ConfigURL"></param>
        /// <returns></returns>
        public UpdateConfig GetUpdateConfig(string ConfigURL)
        {
            UpdateConfig UpdateConfig = null;
            try
            {
                // The 6000 ms timeout bounds the request, and any failure, including a timeout,
                // returns null.
                WebRequest request = WebRequest.Create(ConfigURL);
                request.Timeout = 6000;
                var jsonConfig = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                UpdateConfig = jsonConfig.ToObject<UpdateConfig>();
            }
            catch (Exception)
            {
                return null;
            }
            return UpdateConfig;
        }

        /// <summary>
        /// 是否是最新版本
        /// </summary>
        /// <param name="VersionCode"></param>
        /// <returns></returns>
        public bool CheckNewestVersion(string CurrentVersion, string VersionCode)
        {
            // Returns true when the current version equals or exceeds the remote one. For example,
            // "1.3" against "1.2.9" returns true.
            return CompareVersion(CurrentVersion, VersionCode) >= 0;
        }

        /// <summary>
        /// 比较版本号
        /// </summary>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public int CompareVersion(string l, string r)
        {
            // Compares dot-separated numeric parts from left to right and pads the shorter list
            // with zeros. For example, "1.2" against "1.10" gives 2 - 10 = -8, and "1.2" against
            // "1.2.0" gives 0. Only the sign is used by CheckNewestVersion. A non-numeric part
            // makes int.Parse throw.
            var ls = l.Split('.');
            var rs = r.Split('.');

            for (int i = 0; i < Math.Max(ls.Length, rs.Length); i++)
            {
                var lp = i < ls.Length ? int.Parse(ls[i]) : 0;
                var rp = i < rs.Length ? int.Parse(rs[i]) : 0;

                if (lp != rp)
                {
                    return lp - rp;
                }
            }

            return 0;
        }

        public bool CheckAlreadyUpdate(string Caller, string VersionCode, out string newPath)
        {
            // Take a base directory such as C:\Apps\Rec\. GetParent yields C:\Apps\Rec and .Parent
            // yields C:\Apps, so the versioned folder is a sibling of the application folder.
            string wookPath = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
            var appName = Path.GetFileNameWithoutExtension(Caller);
            var targetFolder = Path.Combine(wookPath, $"{appName}-{VersionCode}");
            // Continuing that example, Caller "X.exe" with version "2.0" gives
            // C:\Apps\X-2.0\X.exe.
            newPath = Path.Combine(targetFolder, Caller);

            var regPath = string.Empty;
            // The registry is read only for this one app name. For any other caller regPath stays
            // empty, so the method returns false.
            if (appName == "BrasatorRecorder")
            {
                regPath = GetRegistryValue(appName, "Software\\\\TalmeRen\\\\Recorder")?.ToString() ?? string.Empty;
            }
            if (regPath == newPath)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the value named key under HKEY_CURRENT_USER. If the subkey is missing, OpenRegKey
        /// returns null and GetValue then throws. That exception is swallowed, so the result stays
        /// null, and the key is closed whenever it was opened.
        /// </summary>
        private object GetRegistryValue(string key, string regkey)
        {
            Microsoft.Win32.RegistryKey reg = null;
            object result = null;
            try
            {
                reg = OpenRegKey(regkey, true);
                result = reg.GetValue(key);
            }
            catch (Exception)
            {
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
                    catch (Exception)
                    {
                    }
                }
            }

            return result;
        }

        private static Microsoft.Win32.RegistryKey OpenRegKey(
            string name, bool writable,
            Microsoft.Win32.RegistryHive hive = Microsoft.Win32.RegistryHive.CurrentUser
            )
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            try
            {
                // Picks the 64-bit or 32-bit registry view to match the operating system rather
                // than the process. An empty name has already thrown above, and any error while
                // opening returns null.
                return Microsoft.Win32.RegistryKey.OpenBaseKey(
                    hive,
                    Environment.Is64BitOperatingSystem
                        ? Microsoft.Win32.RegistryView.Registry64
                        : Microsoft.Win32.RegistryView.Registry32
                        ).OpenSubKey(name, writable);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Launches the updater from the application's base directory with a hidden window. The
        /// arguments are passed space-separated in this order: executable name, app name, mutex
        /// name, current version, config URL and showNewest. A failed start, such as a missing
        /// updater file, is ignored.
        /// </summary>
        public void StartUpdate(bool showNewest = false)
        {
            try
            {
                string mutex = "bumpversion";
                string VersionCode = Version;
                string appName = "BrasatorRecorder";
                string ConfigURL = UpdateConfigUrl;
                string exeName = "BrasatorRecorder.exe";
                string updaterPath = AppDomain.CurrentDomain.BaseDirectory + "TalmeRenUpdate.exe";
                string startArgs = exeName + " " + appName + " " + mutex + " " + VersionCode + " " + ConfigURL + " " + showNewest.ToString();
                Process up = new Process()
                {
                    EnableRaisingEvents = true,
                    StartInfo =
                    {
                        UseShellExecute = true,
                        WorkingDirectory = Path.GetDirectoryName(updaterPath),
                        FileName =  updaterPath,
                        WindowStyle =   ProcessWindowStyle.Hidden,
                        Arguments = startArgs
                    }
                };
                up.Start();
            }
            catch (Exception)
            {

            }
        }
    }
}
