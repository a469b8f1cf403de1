/*
 * Gathers a program's identity, version, update settings and the install paths of related programs
 * at construction. The constructor reads Config.ini in the program folder and falls back to the
 * assembly version when the file gives no Version. It then reads the update section and takes each
 * path from a value under the current user's registry. ReadUpdateConfig only overwrites settings
 * that are present and non-empty, so a later IniUpdateConfig call lays a second file over the
 * values already read.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 程序的公共配置：标识、名称、版本、更新设置，以及各程序的安装路径（由安装与更新程序写在
    /// HKCU\Software\TalmeRen 下）。The version and update settings come from Config.ini beside
    /// the program ([Version] Version, [Update] UpdateConfigUrl/AutoUpdate); IniUpdateConfig reads
    /// the update settings again from the user's Config.ini.
    /// </summary>
    public class AppConfig
    {
        public AppConfig(string unique, string programName)
        {
            Unique = unique;
            ProgramName = programName;

            var ini = new IniFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini"));
            Version = ini.IniReadValue("Version", "Version");
            if (string.IsNullOrEmpty(Version))
            {
                // GetEntryAssembly can be null when the code is loaded from an unmanaged host, so
                // the executing assembly is used then.
                Version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
            }
            ReadUpdateConfig(ini);

            // Each path comes from its own subkey and value name under the current user's hive;
            // nothing here checks that the path exists on disk.
            TalmeRen = RegistHelper.GetRegistData(Registry.CurrentUser, @"Software\TalmeRen\EDU", "TalmeRen");
            BrilaTo = RegistHelper.GetRegistData(Registry.CurrentUser, @"Software\TalmeRen\Camera", "BrilaTo");
            BrasatorRecorder = RegistHelper.GetRegistData(Registry.CurrentUser, @"Software\TalmeRen\Recorder", "BrasatorRecorder");
            CyraVo = RegistHelper.GetRegistData(Registry.CurrentUser, @"Software\TalmeRen\Tray", "CyraVo");
            BrasatorEBook = RegistHelper.GetRegistData(Registry.CurrentUser, @"Software\TalmeRen\EBook", "BrasatorEBook");
        }

        /// <summary>
        /// 程序标识（单实例名）
        /// </summary>
        public string Unique { get; private set; }

        /// <summary>
        /// 程序名称
        /// </summary>
        public string ProgramName { get; private set; }

        /// <summary>
        /// 当前版本，如 "2.1.0"
        /// </summary>
        public string Version { get; private set; }

        public string DisplayVersion
        {
            // Example: Version 2.1.0 shows as V2.1.0.
            get { return "V" + Version; }
        }

        /// <summary>
        /// 更新描述文件的地址
        /// </summary>
        public string UpdateConfigUrl { get; private set; }

        /// <summary>
        /// 有新版本时是否直接更新
        /// </summary>
        public bool AutoUpdate { get; private set; }

        /// <summary>
        /// 有比当前更新的版本
        /// </summary>
        public bool BoolNewestVersion { get; set; }

        #region 各程序的路径，未安装时为空字符串
        public string TalmeRen { get; private set; }

        public string BrilaTo { get; private set; }

        public string BrasatorRecorder { get; private set; }

        public string CyraVo { get; private set; }

        public string BrasatorEBook { get; private set; }
        #endregion

        /// <summary>
        /// 启动本程序的程序标识
        /// </summary>
        public string Caller { get; set; }

        /// <summary>
        /// 启动本程序的程序路径
        /// </summary>
        public string CallerPath { get; set; }

        /// <summary>
        /// 从指定的 Config.ini 读取更新设置；文件中没有的项保持原值
        /// </summary>
        public void IniUpdateConfig(string path)
        {
            // Only the update settings are read again; Version and the program paths stay as the
            // constructor set them.
            ReadUpdateConfig(new IniFiles(path));
        }

        private void ReadUpdateConfig(IniFiles ini)
        {
            string url = ini.IniReadValue("Update", "UpdateConfigUrl");
            // An empty or missing value leaves the earlier UpdateConfigUrl in place.
            if (!string.IsNullOrEmpty(url))
            {
                UpdateConfigUrl = url;
            }
            string autoUpdate = ini.IniReadValue("Update", "AutoUpdate");
            if (!string.IsNullOrEmpty(autoUpdate))
            {
                // Any non-empty value other than true, ignoring case and outer spaces, sets false;
                // for example, 1 or yes turns AutoUpdate off.
                AutoUpdate = autoUpdate.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
