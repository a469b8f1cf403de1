/*
 * Runs a WPF camera display app as a single instance: the first launch reads up to three
 * command-line arguments, registers shared services and opens a camera window on the main or
 * secondary screen's working area. Later launches are passed to SignalExternalCommandLineArgs in
 * the running instance, which either shuts the app down on a "close" command or maximizes the main
 * window. Closing the window releases the single-instance registration and ends the app, and
 * dispatcher exceptions are shown without stopping it.
 */
using System;
using System.Collections.Generic;
using System.Windows;  
using TalmeRen.Entity.Document;
using BribeRex.Common;
using BrilaTo.UI;
using BrilaTo.UI.MainWindows;
using TalmeRen.CameraLib; 
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using static TalmeRen.ExMessageBox.ShowMessageBox;

namespace BrilaTo

{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, Microsoft.Shell.ISingleInstanceApp
    {

        /// <summary>
        /// True puts the window on the main working area; false, the default, puts it on the
        /// secondary area.
        /// </summary>
        public static bool showScreen { get; set; }
        private const string Unique = "BrilaTo";
        private const string ProgramName = "星辰优课-视频展台";
       
        /// <summary>
        /// Holds the third argument, set only when exactly three arguments are passed.
        /// </summary>
        public static string StartupSource;

        /// <summary>
        /// 从其他工具启动带文件携带新的工具启动的时候的判断标记
        /// </summary>
        internal const string CheckMiniorShow = "CheckMiniorShow"; 
 
        public App()
        {
            base.DispatcherUnhandledException+= App_DispatcherUnhandledException;
        }
   
      
        /// <summary>
        /// Starts the caller's executable with msg as its argument only if a caller path is
        /// configured, the caller process check passes and the file exists; returns whether it was
        /// started.
        /// </summary>
        internal bool SendMessageToCaller(string msg)
        {
            var isok = false;
            if (!string.IsNullOrEmpty(BribeRex.StartupManager.AppConfig.CallerPath)
                && ProcessHelper.Instance.Check(BribeRex.StartupManager.AppConfig.Caller)
                && IOHelper.Instance.ExistsFile(BribeRex.StartupManager.AppConfig.CallerPath))
            {
                ProcessHelper.Instance.Start(BribeRex.StartupManager.AppConfig.CallerPath, msg);
                isok= true;
            }

            return isok;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled after showing it keeps the dispatcher running instead
            // of ending the process.
            ShowMessageBox.ShowError(e.Exception.Message, e.Exception, "", "", "");
            e.Handled = true;//把 Handled 属性设为true，表示此异常已处理，程序可继续运行，不会强制退出
        }


        [STAThread]
        public static void Main(string[] args)
        { 
            // A launch that is not the first instance skips all setup and Main returns at once.
            try
            { 
                //如果是第一个实例
                if (Microsoft.Shell.SingleInstance<App>.InitializeAsFirstInstance(Unique))
                {
                    GlobalEventHandlerManager.RegisterGlobalEventHandler();
                     // The config must exist before the argument branch below writes Caller and
                     // CallerPath into it.
                     BribeRex.StartupManager.AppConfig = new AppConfig(Unique, ProgramName);
                    ServiceRegistry.HistoryByPage = true;
                    ServiceRegistry.Register<ElementManager>(new ElementManager());//注册元素管理器
                    ServiceRegistry.SwDocument = new SWDocument();//初始化SWDocument对象
                    // Expected order is caller, caller path, screen flag; with any other count the
                    // caller stays unset and showScreen stays false.
                    if (args.Length == 3)
                    {
                       
                        BribeRex.StartupManager.AppConfig.Caller = args[0];
                        BribeRex.StartupManager.AppConfig.CallerPath = args[1];
                        StartupSource = args[2];
                        // The flag is trimmed and compared case-insensitively, e.g. " True "
                        // selects the main screen; any value other than true or false leaves
                        // showScreen unchanged.
                        if (StartupSource.ToLower().Trim() == "false")
                        {
                            showScreen = false;
                        }
                        if (StartupSource.ToLower().Trim() == "true")
                        {
                            showScreen = true;
                        }

                    }
                   
                    StartupEntrance();         
                }
            }
            catch (Exception ex)
            {
                // Setup failures are reported with the full exception text and Main then returns
                // without running the app.
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }

           
        }

        //主窗口入口函数
        public static Window StartupEntrance()
        {
            // 定义App类型的app类，调用Run函数方法
            var app = new App();
            app.InitializeComponent();//系统函数，初始化界面  

            var engine = CameraService.Instance;  


            Window win = new WinCamera();

         
            // The two branches cover both values, so the window is always given a manual position
            // and the size of one screen's working area.
            if (!showScreen)
            {
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.WindowState = WindowState.Normal;
                win.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                win.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                win.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                win.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;

            }
            if (showScreen)
            {
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.WindowState = WindowState.Normal;
                win.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                win.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                win.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                win.Height = ScreenHelper.Instance.WorkingMainArea().Height;

            }
            // Maximizing after a 0.1 second delay lets the window first appear on the chosen
            // screen, so it maximizes there.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1),
                () => { win.WindowState = WindowState.Maximized; });


            win.Closed += app.Win_Closed; 
            // Run blocks until the app shuts down, so the window is returned only after it has
            // closed.
            app.Run(win);
            return win;

        }

        /// <summary>
        /// 窗口关闭之后处理操作
        /// </summary>
        private void Win_Closed(object sender, EventArgs e)
        {
            //转移主窗体之后关闭 ，修复系统从大厅启动一直运行的BUG
            Microsoft.Shell.SingleInstance<App>.Cleanup();
            // Cleanup comes first so the single-instance registration is released before the app
            // exits.
            Application.Current.Shutdown();
        }

        //Process实例已经启动，这里解决共享数据问题，后续调用都执行该方法

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            try
            {

                // Indexes 1 and 2 are read, so at least three entries are needed; with fewer
                // nothing happens but true is still returned.
                if (args.Count > 2)
                {
                 string   StartupSource = args[1];
                    var controlmodel = args[2];
                    if (!string.IsNullOrEmpty(controlmodel))
                    {
                        // Only "close", trimmed and in any case, shuts down; an empty or any other
                        // value maximizes the registered main window.
                        if (controlmodel.ToLower().Trim() == "close")
                        {
                            //关闭
                            Microsoft.Shell.SingleInstance<App>.Cleanup();
                            System.Windows.Application.Current.Shutdown();
                        }
                        else
                        {
                            ServiceRegistry.WinBase.Maximized();                        }
                    }
                    else
                    {
                        ServiceRegistry.WinBase.Maximized();                     
                   }


                }
                return true;
            }
            catch
            { 
            }

            // Any exception while handling the arguments is swallowed and reported to the caller
            // only as false.
            return false;

        }

    }
}
