/*
 * Starts the transfer-list program as a single-instance WPF application. Main ends at once if
 * another instance already holds the Unique name. Otherwise it creates the history database,
 * builds a window around a UcTransmissionInfo control that is given the startup arguments, and
 * runs it. Later launches reach SignalExternalCommandLineArgs, which hands their commands to that
 * same control's view model. Closing the window releases the single-instance registration.
 */
using BrasatorLog;
using CyraVo.UserControl;
using CyraVo.ViewModel;
using Microsoft.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Utilities;

namespace CyraVo
{
    /// <summary>
    /// 传输程序。其他程序以 "命令 base64(json)" 或录课的 "LessonRecorder$Split$…" 启动它；
    /// 已在运行时，参数转给第一个实例，加入同一个传输列表。
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        private const string Unique = "CyraVo";

        /// <summary>
        /// 传输历史记录库（TransmissionHistoryService 的 |DataDirectory|\TL.dll）
        /// </summary>
        private const string HistoryDataBase = "TL.dll";

        private UcTransmissionInfo ucTransmissionInfo;

        [STAThread]
        public static void Main(string[] args)
        {
            // A false result means another instance is already running, so this process shows no
            // window.
            if (!SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                return;
            }
            CreateHistoryDataBase();
            var app = new App();
            app.InitializeComponent();
            // The control is created before the window so it can be its Content and can later be
            // reached from SignalExternalCommandLineArgs.
            app.ucTransmissionInfo = new UcTransmissionInfo(args);
            var window = new Window()
            {
                Title = "传输列表",
                Width = 480,
                Height = 600,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = app.ucTransmissionInfo
            };
            window.Closed += (sender, e) => SingleInstance<App>.Cleanup();
            app.Run(window);
        }

        /// <summary>
        /// 后来的启动：args[0] 是程序路径，其后是命令
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            (ucTransmissionInfo.DataContext as UcTransmissionInfoViewModel).ExecuteCommand(args.Skip(1).ToList());
            // MainWindow is the window passed to Run. It is brought forward so the newly added
            // task can be seen.
            MainWindow.Activate();
            return true;
        }

        /// <summary>
        /// 第一次运行时建立空的传输历史记录库：LessonRecorder 表，列为 TransmissionHistoryService 读写的各列
        /// </summary>
        private static void CreateHistoryDataBase()
        {
            // Any failure is logged and swallowed, so startup goes on without the history
            // database.
            try
            {
                AccessDBHelper.Instance.CreateDataBase(HistoryDataBase, "create table LessonRecorder(TaskId text(64), BucketName text(255), ObjectKey text(255), " +
                    "LocalFileName memo, State text(32), UserId text(64), TransferedPercent text(32), TaskName text(255))");
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("CyraVo", "App", "CreateHistoryDataBase", ex);
            }
        }
    }
}
