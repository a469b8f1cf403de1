/*
 * Entry point for an updater that runs as a single instance, relaunches itself with administrator
 * rights when needed, opens a daily log file and passes six command-line arguments to
 * UpdateController.Update. Main first claims the single-instance key, and only the first holder
 * continues. RunasAdmin then either returns inside an elevated process or starts an elevated copy
 * with the same quoted arguments and exits, so the copy runs Main again from the start. Unhandled
 * exceptions from the UI dispatcher and from the AppDomain are both sent to Logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Interop;
using System.Windows.Threading;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Update.Controller;
using Update.View;
using Microsoft.Shell;
using Utility;

namespace Update
{
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Key passed to InitializeAsFirstInstance; a second launch with the same key fails that
        /// check, and its Main does nothing further.
        /// </summary>
        const string Unique = "Update";
        public App()
        {
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case the cast yields null and null
            // is what gets logged.
            Logging.Error(e.ExceptionObject as Exception);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logging.Error(e.Exception);
            // Marking it handled stops a UI-thread exception from ending the application; it is
            // logged and the dispatcher keeps running.
            e.Handled = true;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                //检查是否为首个实例
                if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
                {
                    // Must come before any update work: a non-admin process exits inside this call
                    // after launching the elevated copy, so the lines below run only when elevated
                    // or when the relaunch failed.
                    RunasAdmin(args);

                    string webUpdatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateLog");
                    if (!Directory.Exists(webUpdatePath))
                    {
                        Directory.CreateDirectory(webUpdatePath);
                    }
                    // The file name is the current date in yyyyMMdd form, so every run on the same
                    // day appends to one file.
                    Logging.OpenLogFile(Path.Combine(webUpdatePath, DateTime.Now.ToString("yyyyMMdd") + ".log"));

                    string argsStr = string.Empty;
                    foreach (var item in args)
                    {
                        argsStr += "   " + item;
                    }
                    Logging.Info($"收到消息 args个数：{args.Length}    args:{string.Join(",", args)}");
                    // With fewer than six arguments no update runs. The sixth must read "true" or
                    // "false" in any letter case; anything else makes bool.Parse throw, and the
                    // catch below logs it.
                    if (args.Length >= 6)
                    {
                        var uController = new UpdateController();
                        uController.Update(args[0], args[1], args[2], args[3], args[4], bool.Parse(args[5]));
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }


        #region ISingleInstanceApp 成员

        /// <summary>
        /// Called in the first instance when a later launch forwards its arguments; with more than
        /// one entry it restores a minimized main window. If there is no main window, the access
        /// throws and the catch logs it. It always returns false.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            try
            {
                //处理传入或传出的命令行参数
                if (args.Count > 1)
                {
                    if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                    {
                        Application.Current.MainWindow.WindowState = WindowState.Normal;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }

            return false;
        }
        #endregion

        //使用管理员权限的方式启动当前应用程序，已启动请退出
        public static void RunasAdmin(string[] args)
        {
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();

            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            // Under UAC, an administrator account running without elevation is not in this role,
            // so it too is relaunched.
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                info.FileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                //当前进程路径
                string cmbdStr = string.Empty;
                foreach (var item in args)
                {
                    // Each argument is quoted and escaped so the elevated copy gets the same list;
                    // for example, a path with spaces stays one argument.
                    cmbdStr += QuoteArgument(item) + " ";
                }
                info.Arguments = cmbdStr;//指定命令行参数  
                // The "runas" verb asks Windows for elevation through the UAC prompt; if the user
                // declines, Process.Start throws.
                info.Verb = "runas";//指定以管理员身份执行  

                try
                {
                    System.Diagnostics.Process.Start(info);//启动进程  
                    // Reached only after the elevated copy has started, so two copies never run
                    // the update at once. The key is released right away rather than at process
                    // exit, so the elevated copy, still starting up, can claim it.
                    SingleInstance<App>.Cleanup();
                    System.Environment.Exit(0);
                }
                catch (Exception ex)
                {
                    // If the launch fails, the error is logged and this non-elevated process goes
                    // on with the rest of Main.
                    Logging.Error(ex);
                }
            }
        }

        //为命令行参数加引号并转义
        private static string QuoteArgument(string arg)
        {
            // Backslashes before a quote are doubled and the quote is escaped, for example a\"b
            // becomes a\\\"b. A null argument becomes an empty string.
            string escaped = Regex.Replace(arg ?? string.Empty, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so the last one cannot escape the closing quote,
            // for example C:\dir\ becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
    }
}
