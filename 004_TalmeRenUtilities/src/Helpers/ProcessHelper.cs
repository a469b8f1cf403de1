/*
 * Starts, finds and ends processes by name, and looks up the current user's default web browser in
 * the registry. All process lookups go through GetProcesses, which strips any extension so
 * "app.exe" and "app" match the same processes, and which returns an empty array for a null or
 * empty name. The browser path comes from two steps: the http ProgId under HKCU, then that
 * ProgId's open command under HKCR. When either step yields nothing, the path falls back to
 * Internet Explorer under Program Files. One shared instance is created lazily on first use of
 * Instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 进程的启动、查找与结束，以及默认浏览器的查找
    /// </summary>
    public class ProcessHelper
    {
        private static ProcessHelper instance;

        public static ProcessHelper Instance
        {
            get
            {
                // Created on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new ProcessHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 启动程序或打开文件
        /// </summary>
        public Process Start(string fileName, string arguments)
        {
            // UseShellExecute lets fileName be a document or URL that opens in its associated
            // program; a null arguments is passed as an empty string.
            return Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = true });
        }

        /// <summary>
        /// 名为 processName（不含 .exe）的进程是否在运行
        /// </summary>
        public bool Check(string processName)
        {
            return GetProcesses(processName).Any();
        }

        public Process[] GetProcesses(string processName)
        {
            if (string.IsNullOrEmpty(processName))
            {
                return new Process[0];
            }
            // GetProcessesByName wants the bare name, so Path.GetFileNameWithoutExtension turns
            // "notepad.exe" into "notepad".
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName));
        }

        /// <summary>
        /// 第一个同名进程，没有时返回 null
        /// </summary>
        public Process GetProcess(string processName)
        {
            return GetProcesses(processName).FirstOrDefault();
        }

        /// <summary>
        /// 结束所有同名进程
        /// </summary>
        public void CheckAndKill(string processName)
        {
            foreach (Process process in GetProcesses(processName))
            {
                try
                {
                    process.Kill();
                    // Waits up to five seconds for each process before moving on, so the processes
                    // are ended one after another.
                    process.WaitForExit(5000);
                }
                catch (InvalidOperationException)
                {
                    // 进程已退出
                }
            }
        }

        /// <summary>
        /// 当前用户为 http 选定的默认浏览器的 ProgId，取不到时返回空字符串
        /// </summary>
        public string GetProId()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                // A missing key gives a null key, and a missing or non-string value gives null
                // from the as-cast; both cases end as an empty string.
                return key?.GetValue("ProgId") as string ?? string.Empty;
            }
        }

        /// <summary>
        /// ProgId 对应的浏览器程序路径，取不到时返回空字符串
        /// </summary>
        public string GetBrowserPath(string progId)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
            {
                string command = key?.GetValue(null) as string;
                if (string.IsNullOrEmpty(command))
                {
                    return string.Empty;
                }
                // The command looks like "C:\...\chrome.exe" -- "%1"; only the program is kept.
                command = command.Trim();
                // Quoted form: returns the text between the first quote and the next one, e.g.
                // "D:\Apps\web.exe" -- "%1" yields D:\Apps\web.exe.
                if (command.StartsWith("\""))
                {
                    return command.Substring(1, command.IndexOf('"', 1) - 1);
                }
                // Unquoted form: cuts just after the first ".exe", ignoring case, so
                // D:\Apps\web.EXE %1 gives D:\Apps\web.EXE; with no ".exe" the whole trimmed
                // command is returned.
                int exeEnd = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                return exeEnd < 0 ? command : command.Substring(0, exeEnd + 4);
            }
        }

        /// <summary>
        /// 默认浏览器程序路径；取不到时返回 Internet Explorer
        /// </summary>
        public string DefaultWebBrowserFilePath()
        {
            string progId = GetProId();
            // The HKCR lookup is skipped when no ProgId exists; an empty result from either step
            // leads to the fallback below.
            string path = string.IsNullOrEmpty(progId) ? string.Empty : GetBrowserPath(progId);
            if (string.IsNullOrEmpty(path))
            {
                // The fallback is built from the Program Files folder and is returned without
                // checking whether the file exists.
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\iexplore.exe");
            }
            return path;
        }
    }
}
