/*
 * Entry point and process-wide handlers for the recorder. Main runs only when this process wins
 * the single-instance check under a fixed key: it loads shared config, opens a per-day log file,
 * reads optional upload arguments into static fields, starts an update check in the background and
 * then runs the recorder window. SignalExternalCommandLineArgs reacts to forwarded argument lists
 * by shutting down, filling a missing upload ticket and user ID, or bringing the main window
 * forward. The exit and unhandled-exception handlers all close FFmpeg through the service manager
 * and log the error.
 */
using Microsoft.Shell;
using ScreenRecorder.Bizlogic.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ScreenRecorder
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Serves both as the single-instance key in Main and as the config identity passed to
        /// AppConfig.
        /// </summary>
        private const string Unique = "BrasatorRecorder";
        private const string ProgramName = "录屏";

        /// <summary>
        /// 上传token
        /// </summary>
        public static string UploadTicket = string.Empty;

        /// <summary>
        /// 主播老师编号
        /// </summary>
        public static string UploadUserID = string.Empty;

        /// <summary>
        ///上传文件名
        /// </summary>
        public static string UploadFileName = string.Empty;

        /// <summary>
        ///右上角显示 上传录制文件
        /// </summary>
        public static bool DisplayCorner = false;

        /// <summary>
        ///教师端公共配置
        /// </summary>
        public static TalmeRen.Utilities.AppConfig eduConfig ;

        /// <summary>
        /// Handlers are attached here, before Run, so exceptions from the first window and the
        /// final exit are covered.
        /// </summary>
        public App()
        {
            Exit += App_Exit;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += 
                CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// Releases the recorder window, then closes FFmpeg; if either step throws, the error is
        /// logged and the process is forced to end with exit code 0.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (Application.Current.MainWindow != null
                    && Application.Current.MainWindow is Views.ScreenRecorderWindow)
                {
                    (Application.Current.MainWindow as Views.ScreenRecorderWindow).Release();
                }

                Bizlogic.Services.ServiceManager.FFmpegControlerService.CloseFFmpeg();
            }
            catch (Exception ex)
            {
                global::Utility.Logging.Error(ex);
                Application.Current.Shutdown();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Setting Handled keeps the dispatcher exception from ending the app, after FFmpeg has
        /// been closed and the exception logged.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(()=> {
                Bizlogic.Services.ServiceManager.FFmpegControlerService.CloseFFmpeg();
                global::Utility.Logging.Error(e.Exception);
            });
            e.Handled = true;
        }
        /// <summary>
        /// This event can fire on any thread, so the cleanup is marshalled onto the UI dispatcher;
        /// an ExceptionObject that is not an Exception reaches Logging.Error as null through the as
        /// cast.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => {
                Bizlogic.Services.ServiceManager.FFmpegControlerService.CloseFFmpeg();

                if (e.ExceptionObject != null)
                {
                    var ex = e.ExceptionObject as Exception;
                    global::Utility.Logging.Error(ex);
                }
            });
        }

        [STAThread]
        public static void Main(string[] args)
        {

            if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                //教师端公共配置
                eduConfig = new TalmeRen.Utilities.AppConfig(Unique, ProgramName);


                // Logs go under the user's Personal folder and are named by date in yyyyMMdd form,
                // so runs on the same day share one file name.
                var logsave = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\TalmeRen\\Logs\\Recorder\\";
                if (!System.IO.Directory.Exists(logsave))
                {
                    System.IO.Directory.CreateDirectory(logsave);
                }
                var logname = System.IO.Path.Combine(logsave, @DateTime.Now.ToString("yyyyMMdd") + ".log");



                global::Utility.Logging.OpenLogFile(logname);

                // Exactly three arguments are read as file name, ticket and user ID in that order;
                // an empty file name or the literal "null" leaves the corner upload prompt hidden.
                if (args.Count() == 3)
                {
                    UploadFileName = args[0];
                    UploadTicket = args[1];
                    UploadUserID = args[2];

                    global::Utility.Logging.Info(UploadFileName + " " + UploadUserID);

                    if (UploadFileName != string.Empty && UploadFileName != "null")
                    {
                        DisplayCorner = true;
                    }
                }
                else
                {
                    UploadFileName = string.Empty;
                    UploadTicket = string.Empty;
                }

                // Runs on the thread pool so the update check does not delay showing the window.
                System.Threading.Tasks.Task.Factory.StartNew(() => {
                    Utility.UpdateHelp.Instance.AutoCheckUpdate();
                });

                // InitializeComponent loads the App.xaml resources before the window that uses
                // them is created.
                App app = new App();
                app.InitializeComponent();
                var main = new Views.ScreenRecorderWindow();
                app.Run(main);
            }
        }

        /// <summary>
        /// With more than two entries, args[2] is the command: "close" (any case, trimmed) shuts
        /// down, then the ticket is filled only while blank, so one set at startup is never
        /// replaced. Example: five entries with command "login" take ticket and user from args[3]
        /// and args[4]; four entries take them from args[2] and args[3]. Two or fewer entries only
        /// bring the main window forward. It returns false on every path, including a swallowed
        /// exception.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            try
            {
                if (args.Count > 2)
                {
                    string tem = args[1];
                    string command = args[2];
                    if (command.ToLower().Trim() == "close")
                    {
                        Microsoft.Shell.SingleInstance<App>.Cleanup();
                        Current.Shutdown();
                    }

                    if (string.IsNullOrWhiteSpace(UploadTicket))
                    {
                        if (string.Equals(command.Trim(), "login") && args.Count == 5)
                        {
                            UploadTicket = args[3];
                            UploadUserID = args[4];
                        }
                        else if (args.Count == 4)
                        {
                            UploadTicket = args[2];
                            UploadUserID = args[3];
                        }
                    }
                }
                else
                {
                    Utility.WinHelper.ShowAndFocus(Application.Current.MainWindow);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
