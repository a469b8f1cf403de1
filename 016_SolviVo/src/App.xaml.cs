/*
 * Runs the program as a single-instance WPF application. The constructor reads three executable
 * paths from the registry, hooks exception logging and exit cleanup, and starts keyboard
 * monitoring, the transport layer, a PowerPoint scan, a 5-second timer for PowerPoint's
 * DisplayMonitor registry value, and a socket listener on port 9092. Arguments arriving through
 * SignalExternalCommandLineArgs can launch the TalmeRen executable, start a user switch, or report
 * that switch's receipt and result. A user switch shows WinSwitchUserTip, kills one process,
 * restarts another, and marks the tip failed if no receipt arrives within 15 seconds. Socket
 * messages carry a two-character id, a payload and a "#ss#" terminator.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Shell;
using Microsoft.Win32;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using GarsaVel.TransportLayer;
using SolviVo.Common;
using SolviVo.Server.SocketMsgServer;
using SolviVo.Service;
using SolviVo.Utils;
using SolviVo.Windows;
using BrasatorLog;
using BrasatorServiceLib;
using BrasatorServiceLib.HttpLib;
using BrasatorServiceLib.Sockets;

namespace SolviVo
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Tip window for the current user switch. RestartExe sets it, and the window's Closed
        /// handler clears it, so null means no tip is showing and the null-conditional calls that
        /// update it do nothing.
        /// </summary>
        private static WinSwitchUserTip _winSwitchUserTip;
        /// <summary>
        /// Socket messages begin with one of these two-character ids: "02" sends the payload to the
        /// PowerPoint animation handling and "05" sends it to ServerBizlogic.Analysis.
        /// </summary>
        private const string PPTHelperMessageId = "02";
        private const string EDUServiceMessageId = "05";
        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs on a thread-pool thread rather than
        /// the UI thread.
        /// </summary>
        private System.Timers.Timer timer_for_office_ppt_options = new System.Timers.Timer();
        /// <summary>
        /// Field separator inside PowerPoint helper payloads, for example
        /// "ClosePPTSlideAnimation$xx$7".
        /// </summary>
        private const string Split = "$xx$";
        /// <summary>
        /// Receipt timeout for a user switch. StartSwitchUserReceiptTimer replaces it, and a
        /// "SwitchUserReceipt" argument stops it before it can mark the switch failed.
        /// </summary>
        private static DispatcherTimer _switchUserReceiptTimer;
        /// <summary>
        /// This and the next two paths are set in the constructor and stay null if reading the
        /// registry fails.
        /// </summary>
        public static string TalmeRenPath;
        public static string TalmeRenRecordPath;
        public static string TalmeRenTeacherAssistantPath;
        
        public App()
        {
            LogManager.WriteLog("SolviVo", "App", "App", "SolviVo 启动成功");

            try
            {
                // All three reads share one try block, so a failure in any read logs the error and
                // leaves that path and every later one null.
                TalmeRenPath = RegistHelper.GetRegistData(Registry.CurrentUser,
                    ConfigurationManager.AppSettings["EDU"],"TalmeRen");
                TalmeRenRecordPath = RegistHelper.GetRegistData(Registry.CurrentUser,
                    ConfigurationManager.AppSettings["Recorder"], "BrasatorRecorder");
                // OpenSubKey returns null when the App Paths key is missing, so the chained
                // GetValue throws and the catch below logs it.
                TalmeRenTeacherAssistantPath = Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\teacherAssistant.exe", false)
                    .GetValue("")
                    .ToString();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "App", "注册表读取", ex);
            }


            try
            {
                // The dispatcher handler marks exceptions as handled, so UI-thread exceptions are
                // only logged and the application keeps running; the AppDomain handler can only
                // log.
                DispatcherUnhandledException += App_DispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Current.Exit += Current_Exit;
                // A second Exit handler stops the 5-second PowerPoint timer so no more registry
                // passes are queued during shutdown.
                Current.Exit += (ss, ee) =>
                {
                    timer_for_office_ppt_options.Stop();
                    timer_for_office_ppt_options = null;
                };
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "App", "事件注册", ex);
            }


            // Keyboard monitoring starts only when ScreenHelper identifies the machine;
            // Current_Exit calls StopMonitor in every case.
            if (ScreenHelper.Instance.IsBrasatorMachine())
            {
                LogManager.WriteLog("检测到一体机，开始监视按键");
                KeyboardListenerService.Instance.StartMonitor();
            }

            // The delegates are assigned before Start, so the transport layer already has
            // ServerBizlogic's Analysis and SendToBoard in place when it begins running.
            TransportManager.Instance.Analysis = ServerBizlogic.Instance.Analysis;
            TransportManager.Instance.SendToBoard = ServerBizlogic.Instance.SendToBoard;
            TransportManager.Instance.Start();

            // Created here, on the UI thread, where its dispatcher timers run.
            var pptComService = PPTComService.Instance;
            // Scan runs on a worker task. Nothing awaits that task, so its exceptions are caught
            // and logged here.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    pptComService.Scan();
                }
                catch (Exception ex)
                {
                    LogManager.WriteErrorLog("SolviVo", "App", "App", ex);
                }
            });
            try
            {
                // 5000 ms means the DisplayMonitor check repeats every 5 seconds.
                timer_for_office_ppt_options.Interval = 5000;
                timer_for_office_ppt_options.Elapsed += delegate { SetPPTRegistryOptions(); };
                // One direct call applies the setting at startup instead of waiting for the first
                // 5-second interval.
                SetPPTRegistryOptions();
                timer_for_office_ppt_options.Start();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "App", "timer_for_office_ppt_options", ex);
            }

            // The listener is created and started on a worker task; each string it receives goes
            // to Instance_ReceiveSocketDataEvent.
            Task.Factory.StartNew(() =>
            {
                LogManager.WriteLog("开始监听Socket");
                var asynchronousSocketListener = new AsynchronousSocketListener(9092);
                asynchronousSocketListener.RecivedData += Instance_ReceiveSocketDataEvent;
                asynchronousSocketListener.StartListening();
            });
        }

        /// <summary>
        /// Points PowerPoint's DisplayMonitor value at a chosen screen, but only on a two-screen
        /// setup. The screen lookup and registry writes run on a Task.Run worker, so each timer
        /// tick returns at once.
        /// </summary>
        private void SetPPTRegistryOptions()
        {
            if (!ScreenHelper.Instance.IsDoubleScreen)
            {
                return;
            }
            Task.Run(() =>
            {
                System.Windows.Forms.Screen screen = null;

                try
                {
                    // Picks the screen after the last one whose top-left corner equals the
                    // primary's. With two screens and the primary at index 0, screenIndex is 1, so
                    // the second screen is used.
                    int screenIndex = 0;
                    for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                    {
                        System.Windows.Forms.Screen tempScreen = System.Windows.Forms.Screen.AllScreens[i];
                        if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.X == tempScreen.Bounds.X &&
                            System.Windows.Forms.Screen.PrimaryScreen.Bounds.Y == tempScreen.Bounds.Y)
                        {
                            screenIndex = i + 1;
                        }
                    }
                    // Wraps past the end. With two screens and the primary at index 1, screenIndex
                    // becomes 2, which is set back to 0.
                    if (screenIndex >= System.Windows.Forms.Screen.AllScreens.Length)
                    {
                        screenIndex = 0;
                    }
                    screen = System.Windows.Forms.Screen.AllScreens[screenIndex];
                }
                catch
                {

                }

                // If the screen lookup threw, screen stays null and no registry value is touched.
                if (screen != null)
                {
                    string owner = @"SOFTWARE\Microsoft\Office\{0}\PowerPoint\Options";
                    // Each listed Office version is tried in turn. A missing Options key is
                    // skipped, and an error on one version is logged without stopping the others.
                    string[] versionArray = new string[] { "11.0", "12.0", "14.0", "15.0", "16.0" };
                    for (int i = 0; i < versionArray.Length; i++)
                    {
                        try
                        {
                            var registryPath = string.Format(owner, versionArray[i]);
                            var myKey = Registry.CurrentUser.OpenSubKey(registryPath, true);
                            if (myKey != null)
                            {
                                var names = myKey.GetValueNames();
                                // The value is only updated when it already exists and is never
                                // created. The test is a substring match on the value names joined
                                // with commas.
                                if (names != null && string.Join<string>(",", names).Contains("DisplayMonitor"))
                                {
                                    // The value is written only when it differs from the screen's
                                    // device name, so repeated ticks do not rewrite it or log
                                    // again.
                                    if (myKey.GetValue("DisplayMonitor").ToString() != screen.DeviceName)
                                    {
                                        myKey.SetValue("DisplayMonitor", screen.DeviceName, RegistryValueKind.String);
                                        Logging.Info("update DisplayMonitor value: " + screen.DeviceName);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(ex);
                        }
                    }
                }


            });
        }

        /// <summary>
        /// Runs on application exit: it stops the keyboard monitor and disposes the PowerPoint COM
        /// service before the final log line.
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            KeyboardListenerService.Instance.StopMonitor();
            PPTComService.Instance.Dispose();
            LogManager.WriteLog("SolviVo", "App", "Current_Exit", "SolviVo 关闭");
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.WriteErrorLog("SolviVo", "App", "CurrentDomain_UnhandledException",
                e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Setting Handled to true stops WPF from ending the process after the exception is logged.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogManager.WriteErrorLog("SolviVo", "App", "CurrentDomain_UnhandledException", e.Exception);
            e.Handled = true;
        }

        #region ISingleInstanceApp Members

        [STAThread]
        public static void Main(string[] args)
        {
            // Process entry point. Only the first instance clears the temporary PPT folder,
            // removes the EDUService registry key and runs the application.
            try
            {
                if (SingleInstance<App>.InitializeAsFirstInstance("SolviVo"))
                {
                    // The temporary PPT folder is deleted recursively on a worker task, so startup
                    // does not wait for it.
                    Task.Factory.StartNew(() =>
                    {
                        if (Directory.Exists(AppPathData.TempPPTPath))
                        {
                            Directory.Delete(AppPathData.TempPPTPath, true);
                        }
                    });

                    RemoveReg();

                    // Expected layout: args[0] "SwitchUser", args[1] the process to kill, args[2]
                    // the path to start, and args[3] onward the arguments to pass on. RestartExe
                    // needs Application.Current.MainWindow, which exists only after
                    // StartupEntrance creates it.
                    if (args.Length != 0 && args[0] == "SwitchUser" && args.Length >= 3)
                    {
                        // Runs once the application below has started.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => RestartExe(args)));
                    }
                    StartupEntrance();
                }
            }
            catch (Exception ex)
            {
                // Uses the DispatcherExtension Invoke overload, which runs the message box
                // directly when the call is already on the application's thread.
                Application.Current.Invoke(() => { ShowMessageBox.ShowError(ex.Message, ex); });
            }
        }

        /// <summary>
        /// app.Run blocks until the application shuts down, so the window is returned only after it
        /// has closed.
        /// </summary>
        public static Window StartupEntrance()
        {
            var app = new App();
            app.InitializeComponent();
            var mainWindow = new MainWindow();
            // Closing the main window runs Win_Closed, which ends the whole application.
            mainWindow.Closed += app.Win_Closed;
            app.Run(mainWindow);
            return mainWindow;
        }

        private void Win_Closed(object sender, EventArgs e)
        {
            // Releases the single-instance registration before shutdown, so a later launch can
            // become the first instance again.
            SingleInstance<App>.Cleanup();
            Current.Shutdown();
        }

        /// <summary>
        /// Handles forwarded arguments. The command word is read at index 1 here, while Main reads
        /// it at index 0. Returns true for each recognised command and false for anything else or
        /// after an exception is shown.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            try
            {
                if (args.Count > 1 && args[1] == "LaunchEdu")
                {
                    if (TalmeRenPath != null && File.Exists(TalmeRenPath))
                    {
                        if (args.Count == 2)
                        {
                            Process.Start(TalmeRenPath);
                        }
                        else
                        {
                            // Joins the remaining arguments with single spaces. For example, ["x",
                            // "LaunchEdu", "a", "b"] starts TalmeRenPath with "a b".
                            var path = new StringBuilder();
                            for (int i = 2; i < args.Count; i++)
                            {
                                path.Append(i != args.Count - 1 ? args[i] + " " : args[i]);
                            }

                            Process.Start(TalmeRenPath, path.ToString());
                        }
                    }

                    // Returns true even when TalmeRenPath is null or the file is missing, so
                    // nothing is started in that case.
                    return true;
                }
                if (args.Count > 1)
                {
                    if (args[1] == "SwitchUser" && args.Count >= 4)
                    {
                        // Removing the first entry gives RestartExe the same layout Main passes
                        // it. That is why at least 4 entries are needed here, compared with 3 in
                        // Main.
                        args.RemoveAt(0);
                        RestartExe(args.ToArray());
                        return true;
                    }
                    if (args[1] == "SwitchUserReceipt")
                    {
                        // A receipt only cancels the 15-second failure timeout; the tip keeps
                        // showing "Switching" until a result arrives.
                        _switchUserReceiptTimer?.Stop();
                        return true;
                    }

                    if (args[1] == "SwitchUserResult" && args.Count == 4)
                    {
                        // Exactly four entries are required, and only a fourth value of "1" counts
                        // as success.
                        HandleSwitchUserResult(args[3] == "1");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

            return false;
        }

        /// <summary>
        /// 接收socket消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void Instance_ReceiveSocketDataEvent(object sender, string message)
        {
            // Ignores empty messages and any message without the "#ss#" terminator.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            if (!message.Contains("#ss#"))
            {
                return;
            }
            // The payload runs from index 2 up to the first "#ss#". For example,
            // "02ClosePPTSlideAnimation$xx$7#ss#" gives "ClosePPTSlideAnimation$xx$7".
            var data = message.Substring(2, message.IndexOf("#ss#") - 2);

            // Messages whose prefix matches neither id are dropped.
            if (message.StartsWith(EDUServiceMessageId))
            {
                ServerBizlogic.Instance.Analysis(data);
            }
            else if (message.StartsWith(PPTHelperMessageId))
            {
                if (data.StartsWith("ClosePPTSlideAnimation") && data.Contains(Split))
                {
                    // For the example above, par is ["ClosePPTSlideAnimation", "7"], so loading
                    // window 7 is closed. Any other part count is ignored.
                    var par = data.Split(new[] { Split }, StringSplitOptions.RemoveEmptyEntries);
                    if (par.Length != 2)
                    {
                        return;
                    }
                    PPTComService.Instance.ClosePPTLoadingWindow(par[1].ToInt32());
                }
                else if (data.StartsWith("StartSavePPTWaitAnimation") && data.Contains(Split))
                {
                    // RemoveEmptyEntries drops empty fields, so an empty field moves every later
                    // value one position forward.
                    var par = data.Split(new[] { Split }, StringSplitOptions.RemoveEmptyEntries);
                    if (par.Length < 2)
                    {
                        return;
                    }
                    double? positionX = null;
                    double? positionY = null;
                    double? width = null;
                    double? height = null;
                    // Position and size are read only when at least six parts are present (parts 2
                    // to 5). A part that does not parse stays null.
                    if (par.Length > 5)
                    {
                        double x;
                        if (double.TryParse(par[2], out x))
                        {
                            positionX = x;
                        }

                        double y;
                        if (double.TryParse(par[3], out y))
                        {
                            positionY = y;
                        }

                        double w;
                        if (double.TryParse(par[4], out w))
                        {
                            width = w;
                        }

                        double h;
                        if (double.TryParse(par[5], out h))
                        {
                            height = h;
                        }
                    }

                    // Each double? is cast to int?, which truncates toward zero, and null becomes
                    // 0. For example, "12.7" gives 12 and "abc" gives 0.
                    PPTComService.Instance.StartSavePPTWaitAnimation(par[1].ToInt32(), (int?) positionX ?? 0,
                        (int?) positionY ?? 0, (int?) width ?? 0, (int?) height ?? 0);
                }
            }
        }
#endregion

#region SwitchUser

        /// <summary>
        /// Starts a user switch. It shows the tip in the Switching state, kills the process named
        /// in args[1], starts the receipt timeout, and then starts the executable from args[2] with
        /// the forwarded arguments.
        /// </summary>
        private static void RestartExe(string[] args)
        {
            _winSwitchUserTip = new WinSwitchUserTip(SwitchUserStatus.Switching)
            {
                Owner = Application.Current.MainWindow
            };
            _winSwitchUserTip.Closed += (s, e) => { _winSwitchUserTip = null; };
            _winSwitchUserTip.Show();

            ProcessHelper.Instance.CheckAndKill(args[1]);
            //监听回执消息
            StartSwitchUserReceiptTimer();

            // Each argument from args[3] on is followed by a space, and "IsSwitchUser" is always
            // added last. For example, ["SwitchUser", "p", "path", "a", "b"] gives "a b
            // IsSwitchUser", and three entries give just "IsSwitchUser".
            var argsSb = new StringBuilder();
            if (args.Length > 3)
            {
                for (int i = 3; i < args.Length; i++)
                {
                    argsSb.Append(args[i]);
                    argsSb.Append(" ");
                }
            }

            argsSb.Append("IsSwitchUser");
            // args[2] goes through RestorePath before it is used as the executable path.
            var path = args[2].RestorePath();
            ProcessHelper.Instance.Start(path, argsSb.ToString());
        }

        private static void StartSwitchUserReceiptTimer()
        {
            // Stops any earlier timer first, so an earlier switch's timeout cannot mark this
            // switch failed.
            _switchUserReceiptTimer?.Stop();
            _switchUserReceiptTimer = new DispatcherTimer();
            _switchUserReceiptTimer.Interval = new TimeSpan(0, 0, 0, 15);
            // The timer is not stopped on Tick, so it keeps firing every 15 seconds until a
            // receipt stops it.
            _switchUserReceiptTimer.Tick += (s, e) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _winSwitchUserTip?.ChangeSwitchUserStatus(SwitchUserStatus.Failed);
                });
            };
            _switchUserReceiptTimer.Start();
        }

        /// <summary>
        /// Shows the outcome on the tip, if one is open, and the tip then closes itself after its
        /// delay.
        /// </summary>
        private void HandleSwitchUserResult(bool isSuccess)
        {
            _winSwitchUserTip?
                .ChangeSwitchUserStatus(isSuccess ? SwitchUserStatus.Success : SwitchUserStatus.Failed);
        }

        private static void RemoveReg()
        {
            try
            {
                // Deletes the EDUService subkey under the current user's Software\TalmeRen key. A
                // missing key or subkey is not an error, and any exception is ignored.
                Registry.CurrentUser.OpenSubKey(@"Software\TalmeRen", true)?.DeleteSubKey("EDUService", false);
            }
            catch (Exception)
            {
                // ignored
            }
        }
#endregion
    }
}
