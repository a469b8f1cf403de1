/*
 * Keeps the GarsaVel Windows service going by starting it if it is stopped or cycling it if it is
 * running, then exiting. The constructor looks the service up. A stopped service is started
 * directly, and the app quits after one second. A running one goes to ReStart, which stops it with
 * a hidden "net stop" process, waits 20 seconds and arms a 20-second timer. The timer handler
 * issues "net start", waits 180 seconds and then shuts the application down.
 */
using BrasatorLog;
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows;


namespace SolveRia
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        ServiceController server = null;
        private int i = 0;

        public MainWindow()
        {
            InitializeComponent();
            i = 0;
            LogManager.WriteLog("SolveRia", "App", "App", "SolveRia 启动成功");
            ServiceController[] services = ServiceController.GetServices();
            // FirstOrDefault yields null when no service has this name, so neither branch below
            // runs and the window simply stays open.
            server = services.FirstOrDefault(service => service.ServiceName == "GarsaVel");
            if (server != null && server.Status != ServiceControllerStatus.Running)
            {
                LogManager.WriteLog("SolveRia", "App", "App", "检测到服务没有打开，则打开服务");
                server.Start();
                // Start only requests the start, so this one-second pause comes before Shutdown
                // ends the app.
                Thread.Sleep(1000);
                Application.Current.Shutdown();
            }
            else if (server != null)
            {
               
                // ReStart runs on the UI thread inside the constructor, so the window is held up
                // for the whole 20-second stop wait.
                ReStart(server);
            }
        }

        /// <summary>
        /// 重启服务
        /// </summary>
        /// <param name="server"></param>
        private void ReStart(ServiceController server)
        {
            try
            {
                LogManager.WriteLog("SolveRia", "App", "App", "检测到服务打开，关闭重启");
                Process p = new Process();
                p.StartInfo = new ProcessStartInfo("net", "stop GarsaVel");
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.ErrorDialog = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                Thread.Sleep(20000);//等待20s关闭
                //开启一个重新启动服务的定时器
                 System.Timers.Timer restartTimer = new System.Timers.Timer(20 * 1000);
                restartTimer.Elapsed += RestartTimer_Elapsed;
                restartTimer.Start();
            }
            catch(Exception ex)
            {
                LogManager.WriteErrorLog("SolveRia", "App", "App", ex);
                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    Application.Current.Shutdown();
                                });
            }
        }

        private void RestartTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                LogManager.WriteLog("SolveRia", "App", "App", "重启");
                Process p = new Process();
                p.StartInfo = new ProcessStartInfo("net", "start GarsaVel");
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.ErrorDialog = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                Thread.Sleep(180000);//等待180s
                (sender as System.Timers.Timer).Stop();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolveRia", "App", "App", ex);
            }
            // Elapsed fires on a thread-pool thread, so Shutdown goes through the dispatcher. It
            // sits outside the try, so the app exits even when the restart step throws.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
           
        }
    }
}
