/*
 * Starts the PowerPoint helper as a WPF process, opens one main window, and shuts the process down
 * when that window closes. Main reads a presentation key and a port from the command line into
 * static fields. It then sets up the PowerPoint COM controller, the app config and the shared
 * services. Only after that does it call StartupEntrance, which blocks inside Run until shutdown.
 * Other classes read App.PPTController and App.PPTKey, so both must be set before any window or
 * view model is created.
 */
using Microsoft.Office.Core;
using BribeRex;
using BribeRex.Common;
using TalmeRen.Entity.Document;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using BrasatorLog;
using BrabeRen.PPTCore;
using BrabeRen.UI;
using System;
using System.Windows;
using Window = System.Windows.Window;

namespace BrabeRen
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 此Key为软件更新包的文件名称和互动PPTHelper.exe的Process名称
        /// </summary>
        private const string Unique = "BrabeRen";
        /// <summary>
        /// 程序名称名称
        /// </summary>
        private const string ProgramName = "创维优课-PPT工具";
        public static string StartupSource = null;

        public static string PPTKey = null;
        public static int PPTHelperPort = 0;
        public static PPTController PPTController = null;
        public static System.Windows.Window mainWindow = null;

        public App()
        {
            // Dispatcher exceptions are logged and marked handled, so the UI keeps running after
            // an error on the UI thread. The AppDomain handler can only log, because the process
            // still terminates after such an exception.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException; ;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.WriteErrorLog(Unique, "App", "App_DispatcherUnhandledException", e.ExceptionObject as Exception);

        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogManager.WriteErrorLog(Unique, "App", "App_DispatcherUnhandledException", e.Exception);
            e.Handled = true;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // With fewer than two arguments nothing is set up and Main returns, so the process
                // exits without a window. args[0] carries the key with spaces written as $Split$,
                // so "a$Split$b" becomes "a b".
                if (args.Length > 1)
                {
                    GlobalEventHandlerManager.RegisterGlobalEventHandler();
                    PPTKey = args[0].Replace("$Split$", " ");
                    PPTHelperPort = args[1].ToInt32();
                    PPTController = new PPTController();
                    // COM setup must come before StartupEntrance because view models such as
                    // PPTPageControllerVM call App.PPTController for slide counts, slide indexes
                    // and exports.
                    PPTController.InitCOM();
                    StartupManager.AppConfig = new AppConfig(Unique,ProgramName);
                    ServiceRegistry.Register(new ElementManager());
                    ServiceRegistry.SwDocument = new SWDocument();
                    StartupEntrance();
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is shown in an error box, after which Main returns
                // and the process ends.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public static Window StartupEntrance()
        {
            var app = new App();
            app.InitializeComponent();
            // IsDoubleScreen picks the multi-monitor window. Both branches hook Win_Closed and set
            // MainWindow in the same way, so closing either kind of window ends the app.
            if (ScreenHelper.Instance.IsDoubleScreen)
            {
                LogManager.WriteLog("双屏启动");
                mainWindow = new WinPPTHelperForMultipleMonitor();
                mainWindow.Closed += app.Win_Closed;
                app.MainWindow = mainWindow;

            }
            else
            {
                LogManager.WriteLog("单屏启动");
                mainWindow = new WinPPTHelper();
                mainWindow.Closed += app.Win_Closed;
                app.MainWindow = mainWindow;
            }
            // Run blocks until Shutdown, so the window is returned only after the application has
            // stopped.
            app.Run(mainWindow);
            return mainWindow;
        }

        /// <summary>
        /// 窗口关闭，退出程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Win_Closed(object sender, EventArgs e)
        {
            try
            {
                LogManager.WriteLog(Unique, "App", "Win_Closed", string.Format("PPTHelper 关闭  端口：{0}", PPTHelperPort));
                // An explicit Shutdown makes Run return, which ends the process once the main
                // window has closed.
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }
    }
}
