/*
 * Windows helpers for processes, the registry and folders: killing or starting a process by name
 * or path, opening a registry key in the native view, finding a process's main window, and copying
 * a directory tree. Most helpers log exceptions and return. OpenRegKey's empty-name check,
 * CopyOldLabFilesToNewLab's target-folder creation and the two-argument StartProcess let their
 * exceptions reach the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using Utility;

namespace Update.Utility
{
    /// <summary>
    /// 程序相关帮助类
    /// </summary>
    public class WindowsHelper
    {
        /// <summary>
        /// Matches ProcessName (without ".exe") case-insensitively and kills only the first match.
        /// Kill is asynchronous, so the process may still be exiting when this returns.
        /// </summary>
        public static void KillProcess(string processname)
        {
            try
            {
                foreach (Process p in Process.GetProcesses())
                {
                    if (p.ProcessName.ToUpper() == processname.ToUpper())
                    {
                        p.Kill();
                        p.Close();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        #region 开启进程

        /// <summary>
        /// 开启进程
        /// </summary>
        /// <param name="filePath"></param>
        public static void StartProcess(string filePath)
        {
            try
            {
                Process.Start(filePath);
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        #endregion

        #region 打开注册表对象


        public static RegistryKey OpenRegKey(string name, bool writable, RegistryHive hive = RegistryHive.CurrentUser)
        {
            // This check sits outside the try, so an empty name reaches the caller as an
            // exception, while other failures return null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }
            try
            {
                // On a 64-bit OS the 64-bit view is opened explicitly, so a 32-bit process reads
                // the same keys as native processes instead of WOW64-redirected ones.
                RegistryKey localMachine = RegistryKey.OpenBaseKey(hive, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
                // Returns null when the subkey does not exist.
                return localMachine.OpenSubKey(name, writable);
            }
            catch (Exception exp)
            {
                Logging.LogUsefulException(exp);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 根据进程名获取该进程的Window
        /// </summary>
        /// <param name="ProgramName"></param>
        /// <returns></returns>
        public static IntPtr? GetProcessWindow(string ProgramName)
        {
            // Stays null for an empty name, no matching process or an error. Otherwise it holds
            // the first match's MainWindowHandle, which is IntPtr.Zero when that process has no
            // main window.
            IntPtr? reIntPtr = null;
            try
            {
                if (!string.IsNullOrEmpty(ProgramName))
                {
                    var result = Process.GetProcesses().Where(a => a.ProcessName.ToUpper() == ProgramName.ToUpper());
                    if (result.Count() > 0)
                    {
                        reIntPtr = result.FirstOrDefault().MainWindowHandle;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }

            return reIntPtr;
        }

        #region 拷贝老课堂教材内容到新课堂

        /// <summary>
        /// 拷贝老课堂教材内容到新课堂
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public static bool CopyOldLabFilesToNewLab(string sourcePath, string savePath)
        {
            // Directory creation runs outside the try, so a failure here reaches the caller
            // instead of returning false.
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            try
            {
                // Returns false only if listing sourcePath throws. Example: "C:\old" holding
                // "a.txt" and "sub\b.txt" copied to "C:\new" yields "C:\new\a.txt" and
                // "C:\new\sub\b.txt".
                string[] dirs = Directory.GetDirectories(sourcePath);
                string[] files = Directory.GetFiles(sourcePath);

                if (files.Length > 0)
                {
                    for (int j = 0; j < files.Length; j++)
                    {
                        try
                        {
                            // Existing files are overwritten; one failed file is logged and the
                            // remaining files are still copied.
                            File.Copy(sourcePath + "\\" + Path.GetFileName(files[j]), savePath + "\\" + Path.GetFileName(files[j]), true);
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(ex);
                        }
                    }
                }

                if (dirs.Length > 0)
                {
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        Directory.GetDirectories(sourcePath + "\\" + Path.GetFileName(dirs[i]));
                        // Each subdirectory is copied recursively into the same-named folder under
                        // savePath; a false result from a nested call does not change this call's
                        // result.
                        CopyOldLabFilesToNewLab(sourcePath + "\\" + Path.GetFileName(dirs[i]), savePath + "\\" + Path.GetFileName(dirs[i]));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        public static void StartProcess(string filepath, string args)
        {
            var messageProcess = new Process();
            messageProcess.EnableRaisingEvents = true;
            messageProcess.StartInfo.UseShellExecute = true;
            // The working directory is the file's own folder, so relative paths used by the
            // started program resolve there. Unlike the one-argument overload, start failures are
            // not caught.
            messageProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(filepath);
            messageProcess.StartInfo.FileName = filepath;
            messageProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            messageProcess.StartInfo.Arguments = args;
            messageProcess.Start();
        }
    }
}
