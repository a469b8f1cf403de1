/*
 * Checks whether a Flash Player of a given kind is installed by reading its version from the local
 * machine registry, and can run installer files found in a folder beside the program. IsInstalled
 * tries one or more kinds through GetInstalledVersion and stops at the first whose version meets
 * the minimum. Install selects installer files by a name tag from GetInstallerTag and runs them
 * one at a time on a worker task, then calls back. The single instance is created on first use,
 * and InstallerDirectory can be changed before Install is called.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Flash 播放器的安装检查（注册表）与安装（运行程序目录 FlashPlayer 下的安装包）
    /// </summary>
    public class FlashPlayerRegistryHelper
    {
        /// <summary>
        /// 播放器类型
        /// </summary>
        public enum FlashPlayerTypeEnums
        {
            /// <summary>任意一种</summary>
            Any = 0,
            /// <summary>IE 使用的 ActiveX 控件</summary>
            ActiveX = 1,
            ActivX = ActiveX,
            /// <summary>Chromium 使用的 PPAPI 插件</summary>
            PPAPI = 2,
            /// <summary>NPAPI 插件</summary>
            Flash = 3,
            /// <summary>国内版 ActiveX 控件</summary>
            IsFlashPLayerActiveXCNInstalled = 4
        }

        private static FlashPlayerRegistryHelper instance;

        public static FlashPlayerRegistryHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlashPlayerRegistryHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 安装包所在目录
        /// </summary>
        public string InstallerDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlashPlayer");

        /// <summary>
        /// Item1：是否已安装（且不低于 minVersion）；Item2：已安装的版本，未安装时为 null
        /// </summary>
        public Tuple<bool, Version> IsInstalled(FlashPlayerTypeEnums type = FlashPlayerTypeEnums.Any, Version minVersion = null)
        {
            // Any expands to ActiveX, PPAPI and NPAPI in that order, so the first kind found
            // decides the returned version; IsFlashPLayerActiveXCNInstalled is checked only when
            // it is asked for by name.
            FlashPlayerTypeEnums[] types = type == FlashPlayerTypeEnums.Any
                ? new[] { FlashPlayerTypeEnums.ActiveX, FlashPlayerTypeEnums.PPAPI, FlashPlayerTypeEnums.Flash }
                : new[] { type };
            foreach (FlashPlayerTypeEnums item in types)
            {
                Version version = GetInstalledVersion(item);
                if (version != null && (minVersion == null || version >= minVersion))
                {
                    return Tuple.Create(true, version);
                }
            }
            return Tuple.Create(false, (Version)null);
        }

        /// <summary>
        /// 在后台静默运行安装包，结束后调用 finished（在后台线程上）；没有安装包时直接调用
        /// </summary>
        public void Install(Action finished, FlashPlayerTypeEnums type = FlashPlayerTypeEnums.Any)
        {
            Task.Run(() =>
            {
                try
                {
                    foreach (string installer in GetInstallers(type))
                    {
                        using (Process process = Process.Start(new ProcessStartInfo(installer, "-install") { UseShellExecute = true }))
                        {
                            // Waiting here keeps the installers from running at the same time;
                            // Process.Start can return null when the shell reuses an existing
                            // process, hence the null check.
                            process?.WaitForExit();
                        }
                    }
                }
                finally
                {
                    // This sits in finally so the callback still runs when starting an installer
                    // throws.
                    finished?.Invoke();
                }
            });
        }

        private string[] GetInstallers(FlashPlayerTypeEnums type)
        {
            if (!Directory.Exists(InstallerDirectory))
            {
                return new string[0];
            }
            string[] installers = Directory.GetFiles(InstallerDirectory, "*.exe");
            string tag = GetInstallerTag(type);
            // The tag may appear anywhere in the file name and case is ignored; Any has no tag, so
            // every .exe in the folder runs.
            return tag == null ? installers : installers.Where(f => Path.GetFileName(f).IndexOf(tag, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        /// <summary>
        /// 安装包文件名中表示类型的部分，如 install_flash_player_ax.exe
        /// </summary>
        private static string GetInstallerTag(FlashPlayerTypeEnums type)
        {
            switch (type)
            {
                case FlashPlayerTypeEnums.ActiveX:
                case FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled:
                    return "_ax";
                case FlashPlayerTypeEnums.PPAPI:
                    return "_ppapi";
                case FlashPlayerTypeEnums.Flash:
                    return "_npapi";
                default:
                    return null;
            }
        }

        private static Version GetInstalledVersion(FlashPlayerTypeEnums type)
        {
            string subKey;
            switch (type)
            {
                case FlashPlayerTypeEnums.ActiveX:
                case FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled:
                    subKey = @"SOFTWARE\Macromedia\FlashPlayerActiveX";
                    break;
                case FlashPlayerTypeEnums.PPAPI:
                    subKey = @"SOFTWARE\Macromedia\FlashPlayerPepper";
                    break;
                default:
                    subKey = @"SOFTWARE\Macromedia\FlashPlayerPlugin";
                    break;
            }
            // The 64-bit view is read first and then the 32-bit view, so an install in either view
            // is found.
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey key = baseKey.OpenSubKey(subKey))
                {
                    Version version;
                    // A missing key gives null, and a value that is not a string becomes null
                    // through as; TryParse fails on both, and the loop moves on to the next view.
                    if (Version.TryParse(key?.GetValue("Version") as string, out version))
                    {
                        return version;
                    }
                }
            }
            return null;
        }
    }
}
