/*
 * Runs as a single-instance WPF application: it chooses the first window from the command line and
 * then routes arguments forwarded by later launches. Main continues only in the first instance. It
 * cleans up, loads configuration and registers the shared document and services, then picks a
 * start path: an existing .xbdx file, a Login ticket, a screen check, or the plain entrance. Each
 * Startup method builds a new App and blocks in Run with an entrance window. The static Show
 * methods and BackToPrepare swap prepare, teaching, easy-board and desktop windows through
 * StartupManager and ServiceRegistry. SignalExternalCommandLineArgs dispatches forwarded commands,
 * and IsAsking and IsEntrance decide whether a forwarded file may be opened.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Shell;
using BribeRex;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Page;
using TalmeRen.Animation.Entity;
using TalmeRen.Cloud;
using TalmeRen.Comment.UI;
using TalmeRen.Enumerates;
using TalmeRen.Entity;
using TalmeRen.Entity.AppCommunication;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.ToolBar;
using TalmeRen.ExMessageBox;
using TalmeRen.UI.MainWindows;
using TalmeRen.UserControls.ToolBar;
using TalmeRen.Utilities;
using TalmeRen.ViewModels.Cloud;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalmeRen
{
    public partial class App : ISingleInstanceApp
    {
        #region 属性
        /// <summary>
        /// Key given to the single-instance check and to AppConfig. It is also sent as the first
        /// argument of "close false" to another process and used as the first element of
        /// ExportPageToWhiteBoard arguments.
        /// </summary>
        public const string Unique = "TalmeRen";
        /// <summary>
        /// Display name given to AppConfig together with Unique.
        /// </summary>
        private const string ProgramName = "创维优课";
        /// <summary>
        /// Set in every App constructor, so it holds the creation time of the most recently built
        /// App object.
        /// </summary>
        public static DateTime StartupTime;

        /// <summary>
        /// While true and a main window exists, SignalExternalCommandLineArgs returns false instead
        /// of acting on forwarded arguments.
        /// </summary>
        public static bool IsAsking { //是否正在弹窗，用于其他进程传入时候的判断
            get; set;
        }

        //客户端是否已经启动，已经启动时，其他进程打开xbd，执行的直接是打开操作，而不是启动
        public static bool IsEntrance
        {
            // Read only in SignalExternalCommandLineArgs. While it is false and WinBase exists,
            // forwarded arguments are refused with a false return.
            get; set;
        }
        //学情评价list窗口
        public static WinStudentInfo WinStudentInfo;
        /// <summary>
        /// Holds at most one group window. The Closed handler in OpenGroupComment sets it back to
        /// null so the next call creates a fresh window.
        /// </summary>
        public static WinGroupInfo WinGroupInfo;
        //桌面窗口
        public static WinDesktop DesktopWindow;

        #region 客户端打开组评窗口
        /// <summary>
        /// Creates and shows the group window on first use and reactivates it after that. The owner
        /// is reassigned on every call, so the window follows whichever WinBase is current at that
        /// moment. Any failure is shown in an error dialog and is not rethrown.
        /// </summary>
        public static void OpenGroupComment()
        {
            try
            {
                if (WinGroupInfo == null)
                {
                    WinGroupInfo = new WinGroupInfo();
                    // Clearing the field on close stops later calls from touching a closed window.
                    WinGroupInfo.Closed += (sender, e) =>
                    {
                        WinGroupInfo = null;
                    };
                    WinGroupInfo.Show();
                }
                else
                {
                    WinGroupInfo.Active();
                }
                WinGroupInfo.Owner = ServiceRegistry.WinBase;
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion
        /// <summary>
        /// Same reuse-or-create pattern as OpenGroupComment, applied to the student window: it is
        /// created once, cleared when closed, and given the current WinBase as owner on every call.
        /// </summary>
        public static void OpenComment()
        {
            try
            {
                if (WinStudentInfo == null)
                {
                    WinStudentInfo = new WinStudentInfo();
                    WinStudentInfo.Closed += (sender, e) =>
                    {
                        WinStudentInfo = null;
                    };
                    WinStudentInfo.Show();
                }
                else
                {
                    WinStudentInfo.Active();
                }
                WinStudentInfo.Owner = ServiceRegistry.WinBase;
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region 构造

        /// <summary>
        /// Each Startup method builds its own App, so these handlers belong to that instance. Exit
        /// deletes the login tag file. The two exception handlers turn unhandled errors into error
        /// dialogs.
        /// </summary>
        public App()
        {
            Exit += App_Exit;
            DispatcherUnhandledException += App_DispatcherUnhandledException; ;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            StartupTime = DateTime.Now;
        }
        #endregion

        #region 框架方法

        /// <summary>
        /// AppDomain exceptions can be raised on any thread, so the dialog is marshalled to the UI
        /// dispatcher with Invoke before it is shown.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (e.ExceptionObject != null)
                {
                    Exception ex = e.ExceptionObject as Exception;
                    ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
                }
            });
        }

        /// <summary>
        /// Setting Handled after the dialog keeps the dispatcher running, so a UI-thread exception
        /// does not end the application.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ExMessageBox.ShowMessageBox.ShowError(e.Exception.Message, e.Exception);
            });
            e.Handled = true;
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            CheckToDeleteLoginedTagFile();
        }

        /// <summary>
        /// WPF requires the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Only the first process for the Unique key runs this block. In any later process
                // Main simply ends.
                if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
                {
                    ExecuteTempTask();
                    GlobalEventHandlerManager.RegisterGlobalEventHandler();
                    // Runs in the background and is not awaited, so the temp and document folders
                    // are cleared while startup continues.
                    Task.Factory.StartNew(() =>
                    {
                        GlobalVariables.SWAppPath.RmoveTempDirectory();
                        GlobalVariables.SWAppPath.RemoveDocumentDirectory();
                    });
                    StartupManager.AppConfig = new AppConfig(Unique, ProgramName);
                    // The path is the system documents folder followed by a fixed relative path,
                    // and IniUpdateConfig reads from it before any window is created.
                    string configPath = GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini";
                    StartupManager.AppConfig.IniUpdateConfig(configPath);
                    // The shared document and services are registered before the start path is
                    // chosen, because every window created later reads them from ServiceRegistry.
                    ServiceRegistry.SwDocument = new SWDocument();
                    ServiceRegistry.Register<ElementManager>(new ElementManager());
                    ServiceRegistry.Register<DesignerItemDefaltFontFormart>(new DesignerItemDefaltFontFormart());

                    //双击xbdx文件启动
                    if (args.Length == 1 && CheckArgIsXBD(args[0]))
                    {
                        // IsAsking is raised so that forwarded launches cannot open another file
                        // while this one loads. It is cleared by the callback given to
                        // WaitToEndTimeRun, together with a three-second span and a check that
                        // WinBase exists.
                        IsAsking = true;
                        TimeHelper.Instance.WaitToEndTimeRun(TimeSpan.FromSeconds(3), () =>
                        {
                            IsAsking = false;
                        }, () => ServiceRegistry.WinBase != null);
                        // StartupTeachingMode blocks in Run until the application shuts down, so
                        // the return only ends Main.
                        StartupTeachingMode(args[0]);
                        return;
                    }

                    // Handles a path that arrived split across several arguments. Example:
                    // {"C:\a", "b.xbdx"} joins to "C:\a~1b.xbdx", which is used only if
                    // CheckArgIsXBD finds that file.
                    if (args.Any(s => s.EndsWith(".xbdx")))
                    {
                        string filePath = string.Join("~1", args);
                        if (CheckArgIsXBD(filePath))
                        {
                            IsAsking = true;
                            TimeHelper.Instance.WaitToEndTimeRun(TimeSpan.FromSeconds(3), () =>
                            {
                                IsAsking = false;
                            }, () => ServiceRegistry.WinBase != null);
                            StartupTeachingMode(filePath);
                            return;
                        }
                    }

                    // With exactly three arguments, args[2] is the ticket. The four-argument form
                    // below can never match here, so the order of these two checks does not
                    // matter.
                    if (args.Length == 3 && args[0] == "Login")
                    {
                        StartupEntrance(args[2], false);
                        return;
                    }

                    if (args.Length == 4 && args[0] == "Login" && args[3] == "IsSwitchUser")
                    {
                        // The service app is told the switch request was received before the
                        // entrance window starts.
                        SendMsgToEDUServiceApp("SwitchUserReceipt");
                        StartupEntrance(args[2], true);
                        return;
                    }

                    // On machines that pass this screen check, teaching mode starts with an empty
                    // path, meaning no document.
                    if (ScreenHelper.Instance.IsBrasatorMachine())
                    {
                        StartupTeachingMode("");
                        return;
                    }

                    // Fallback when no argument pattern matched: the normal entrance window
                    // without a login flag.
                    StartupEntrance(false);
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion

        #region 外壳程序显示
        /// <summary>
        /// Passes the fixed list of file names unchanged to TempTask and starts it. This runs
        /// before any other startup work.
        /// </summary>
        public static void ExecuteTempTask()
        {
            //临时版本删除临时文件的任务，临时版本特定时间段更新临时文件
            List<string> lst = new List<string>() { "20181109.tk", "20191212.tk", "20200119.tk"};
            TempTask task = new TempTask(lst);
            task.Start();
        }

      

        /// <summary>
        /// Creates the App, loads its XAML resources with InitializeComponent, and runs an entrance
        /// window set to start in teaching mode with docPath. Run blocks, so the window is returned
        /// only after the application exits.
        /// </summary>
        public static Window StartupTeachingMode(string docPath)
        {
            App app = new App();
            app.InitializeComponent();

            var entrance = new WinEntrance(false);
            entrance.SetStartupInfo(AppStartupMode.Teaching, docPath);
            app.Run(entrance);
            return entrance;
        }

        /// <summary>
        /// Same as StartupTeachingMode, but the entrance starts in easy-board mode with no
        /// document.
        /// </summary>
        public static Window StartupEasyBoardMode()
        {
            App app = new App();
            app.InitializeComponent();

            var entrance = new WinEntrance(false);
            entrance.SetStartupInfo(AppStartupMode.EasyBoard, string.Empty);
            app.Run(entrance);
            return entrance;
        }

        /// <summary>
        /// The login flag is passed through to the WinEntrance constructor.
        /// </summary>
        public static Window StartupEntrance(bool BlLogin = false)
        {
            App app = new App();
            app.InitializeComponent();
            var entrance = new WinEntrance(BlLogin);
            app.Run(entrance);
            return entrance;
        }

        /// <summary>
        /// Runs an entrance window that logs in with the ticket. When the window reports its
        /// switch-user result, the service app receives "SwitchUserResult TalmeRen 1" on success
        /// and "SwitchUserResult TalmeRen 0" on failure.
        /// </summary>
        private static void StartupEntrance(string ticket, bool isSwitchUser)
        {
            try
            {
                App app = new App();
                app.InitializeComponent();

                var entrance = new WinEntrance(ticket, isSwitchUser);
                entrance.SwitchUserResultEvent += (resultBool) =>
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("SwitchUserResult ");
                    sb.Append("TalmeRen ");
                    sb.Append(resultBool ? "1" : "0");

                    SendMsgToEDUServiceApp(sb.ToString());
                };
                app.Run(entrance);
            }
            catch (Exception e)
            {
                ExMessageBox.ShowMessageBox.ShowError(e.Message, e);
            }
        }

        #endregion

        #region 窗体
        /// <summary>
        /// Hides wnd and opens the window for the requested mode. Prepare and Teaching without a
        /// file start from a fresh document. In every case the document picture and PDF paths are
        /// cleared. When the new window closes, the document path and element manager are reset and
        /// wnd is shown again. Returns null if creation fails.
        /// </summary>
        public static WinBase ShowEntranceMode(Window wnd, AppStartupMode mode, string strXBDFile = "", string strDocID = "", string strFileCode = "", bool isFromCloud = false)
        {
            wnd.Hide();
            WinBase wcbWin = null;
            try
            {
                switch (mode)
                {
                    case AppStartupMode.Prepare:
                        wcbWin = InitWin(AppStartupMode.Prepare) as WinPrepare;
                        // Prepare mode always starts from a newly initialised document, even when
                        // a file is opened afterwards on Loaded.
                        ServiceRegistry.InitDocument();
                        ServiceRegistry.SwDocument.StrDocumentPicPath = null;
                        ServiceRegistry.SwDocument.StrDocumentPDFPath = null;
                        break;
                    case AppStartupMode.Teaching:
                        wcbWin = InitWin(AppStartupMode.Teaching);
                        if (string.IsNullOrEmpty(strXBDFile))
                        {
                            ServiceRegistry.InitDocument();
                            ServiceRegistry.DocumentVM.ToolBarVM.PenColor = Colors.White;
                            // The pen mode and the pencil button are set on Loaded because they
                            // are reached through the window's own controls.
                            wcbWin.Loaded += (s, e) =>
                            {
                                (wcbWin as WinTeaching).DesignerMode = new DesignerMode(SWOperationType.Certainty_Pen);
                                (wcbWin as WinTeaching).ucBottomToolBar.rdoPencil.IsChecked = true;
                            };
                        }

                        ServiceRegistry.SwDocument.StrDocumentPicPath = null;
                        ServiceRegistry.SwDocument.StrDocumentPDFPath = null;
                        break;
                    case AppStartupMode.EasyBoard:
                        wcbWin = InitWin(AppStartupMode.EasyBoard) as WinEasyBoard;
                        ServiceRegistry.SwDocument.StrDocumentPicPath = null;
                        ServiceRegistry.SwDocument.StrDocumentPDFPath = null;
                        break;
                }

                // Runs for every mode. It clears the shared document path and elements so the next
                // window starts empty.
                wcbWin.Closed += (sender, e) =>
                {
                    ServiceRegistry.SwDocument.DocumentPath = string.Empty;
                    ServiceRegistry.Get<ElementManager>().Clear();
                    // An entrance that is itself closing is not shown again, and the mode is set
                    // back to Entrance only when it is.
                    if (wnd is WinEntrance && !(wnd as WinEntrance).isClose)  
                    {
                        StartupManager.Instance.Mode = AppStartupMode.Entrance;
                        wnd.Show();
                    }
                };

                // The file is opened on Loaded, after Show, using the toolbar that
                // ServiceRegistry.DocumentVM points to at that moment.
                if (strXBDFile != "")
                {
                    wcbWin.Loaded += (sender, e) =>
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenDocument(strXBDFile, strDocID, strFileCode, isFromCloud);
                    };
                }
                wcbWin.Show();
                wcbWin.Activate();
            }
            catch (Exception e)
            {
                ExMessageBox.ShowMessageBox.ShowError(e.Message, e);
            }
            return wcbWin;
        }

        /// <summary>
        /// Opens a teaching window as a copy of the current prepare window. The page size, the
        /// pages sorted by IntPageNumber and the animations are captured, then the selected page is
        /// frozen while teaching runs. Returns the new window, or null after showing an error.
        /// </summary>
        public static WinBase ShowTeachingModeByPrepare(int? pageNum = null)
        {
            try
            {
                (StartupManager.Instance.CurrentWin as WinPrepare).DocumentID = ServiceRegistry.SwDocument.DocumentID;
                ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Default_Pointer);

                StartupManager.Instance.CurrentWin.Minimized(false);

                WinTeaching w = InitWin(AppStartupMode.Teaching) as WinTeaching;

                var width = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.PageWidth;
                var height = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.PageHeight;
                // The size and the ordered page list are read from the prepare window before the
                // teaching window is shown.
                var lstPageVM = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.LstPageVM.OrderBy(p => p.SwPage.IntPageNumber).ToList();

                // Example: when called with no argument, teaching starts on
                // StartupManager.Instance.CurrentPageNum.
                if (pageNum == null) pageNum = StartupManager.Instance.CurrentPageNum;

                StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.Frozen();

                w.FromWin = StartupManager.Instance.CurrentWin;
                // When the teaching window closes normally, the prepare window is restored and its
                // page unfrozen. When it closes with an exit to the entrance, the prepare window
                // is also closed; for an unsaved document it is first restored and unfrozen.
                w.Closed += (sender, e) =>
                {
                    if (!w.IsExitToEntrance)
                    {
                        w.FromWin.Maximized();
                        ServiceRegistry.DesignerPage?.Unfrozen();
                    }
                    else
                    {
                        var prepareWin = w.FromWin as WinPrepare;
                        if (prepareWin != null)//如果文档已保存，则不用放开前景，直接退出备课
                        {
                            if (!ServiceRegistry.SwDocument.IsSaved)
                            {
                                prepareWin.Maximized();
                                ServiceRegistry.DesignerPage.Unfrozen();
                            }
                            prepareWin.Close();
                        }
                    }
                };
                w.Show();
                w.Activate();

                List<SWPage> lst = new List<SWPage>();
                foreach (PageVM pvm in lstPageVM)
                {
                    // Serialising each page to JSON and reading it back produces new SWPage
                    // objects, so teaching edits do not change the prepare pages.
                    SWPage page = JsonHelper.ToObject<SWPage>(JsonHelper.ToJson(pvm.SwPage));
                    lst.Add(page);
                }

                // The animation players are copied by the same JSON round-trip.
                string animJsonStr = JsonHelper.ToJson(w.FromWin.Animation.PlayerList);
                ServiceRegistry.Animation.PlayerList = JsonHelper.ToObject<List<AnimationPlayer>>(animJsonStr);

                w.DocumentVM.PageControllerVM.UpdatePageSize(width, height);
                // The page controller is resized to the prepare page size first, then
                // DocInitEngine loads the copied pages starting at pageNum.
                DocInitEngine enginInit = new DocInitEngine(ServiceRegistry.DocumentVM.PageControllerVM, lst, pageNum.ToInt32());
                enginInit.BeginInit();
                return w;
            }
            catch (Exception e)
            {
                ExMessageBox.ShowMessageBox.ShowError(e.Message, e);
            }
            return null;
        }

        /// <summary>
        /// Returns from teaching to preparation. It does nothing unless teaching is active, a
        /// document is loaded, and any open game page allows leaving. If teaching came from a
        /// prepare window, that window is reused. Otherwise a new prepare window is opened with the
        /// current document.
        /// </summary>
        public static void BackToPrepare()
        {
            try
            {
                if (!StartupManager.Instance.IsTeaching) return;
                if (!ServiceRegistry.DocumentVM.IsDocumentLoaded) return;
                if (ServiceRegistry.DesignerPage.IsGamePage() && !ServiceRegistry.GameService.CanLeaveGame()) return;

                if (ServiceRegistry.WinBase.FromWin != null && ServiceRegistry.WinBase.FromWin is WinPrepare)
                {

                    // Both IDs are read before Close, because closing the teaching window runs its
                    // Closed handler. Example: prepare recorded document A and teaching later
                    // opened B, so needReLoadDoc is true and B is reopened in preparation.
                    var lastPrepareID = (ServiceRegistry.WinBase.FromWin as WinPrepare).DocumentID;
                    var needReLoadDoc = lastPrepareID != ServiceRegistry.SwDocument.DocumentID;
                    ServiceRegistry.WinBase.Close();
                    if (ServiceRegistry.DocumentVM != null && ServiceRegistry.DocumentVM.ToolBarVM != null)
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.PrepareCustomizedToolBar(null);
                    }

                    // A document not saved locally is reopened with the cloud flag set.
                    if (needReLoadDoc)
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenDocument(ServiceRegistry.SwDocument.DocumentPath, ServiceRegistry.SwDocument.StrID, ServiceRegistry.SwDocument.StrFileCode, !ServiceRegistry.SwDocument.IsSavedLocally);
                }
                else
                {
                    // The path is read before Close, because a window opened through
                    // ShowEntranceMode clears SwDocument.DocumentPath in its Closed handler.
                    string filePath = ServiceRegistry.SwDocument.DocumentPath;
                    ServiceRegistry.WinBase.Close();
                    ShowEntranceMode(Application.Current.MainWindow, AppStartupMode.Prepare, filePath, ServiceRegistry.SwDocument.StrID, ServiceRegistry.SwDocument.StrFileCode, !ServiceRegistry.SwDocument.IsSavedLocally);
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region

        /// <summary>
        /// Shows the desktop window over the teaching window. If the checked process is running, it
        /// is started with "&lt;Unique&gt; close false". The teaching window is minimised according
        /// to the screen count. An existing desktop window is reused and may move the teaching
        /// window between screens. FromWin is set on every call.
        /// </summary>
        public static WinBase ShowDesktopMode()
        {
            //打开桌面窗口
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
            }
            //打开桌面
            //初始最大化需求无桌面工具栏，此方法中第一次使用ucdesktoptoolbar，根据用户需求初始化标记改为桌面显示状态
            UcDesktopToolBar.isDesktopHideEntrace = true;
            // CurrentWin is switched to the teaching window so the later minimise and FromWin
            // steps act on it.
            if (StartupManager.Instance.CurrentWin != ServiceRegistry.WinBase.GetWinTeaching())
            {
                StartupManager.Instance.CurrentWin = ServiceRegistry.WinBase.GetWinTeaching();
            }
            ServiceRegistry.WinBase.DesktopHideTeachingCopyAndExtende();
            // With two screens, Minimized is called with false and the desktop is marked hidden.
            // Otherwise it is called with true and marked shown.
            if (ScreenModeHelper.GetScreen() == 2)//判断是否两个屏
            {
                UcDesktopToolBar.isDesktopHide = true;
                StartupManager.Instance.CurrentWin.Minimized(false);
            }
            else
            {
                UcDesktopToolBar.isDesktopHide = false;
                StartupManager.Instance.CurrentWin.Minimized(true);
            }
            if (DesktopWindow == null)
            {
                DesktopWindow = new WinDesktop();
                DesktopWindow.Closed += (s, e) =>
                {
                    DesktopWindow = null;
                };
            }
            else if (DesktopWindow.ucDesktop.btn_Change.Visibility == Visibility.Visible)
            {
                // Example: desktop Left -1930 and main area Left 0 give 1930 - 0 > 10, so the
                // teaching window moves to the main screen. A difference of exactly 10 matches
                // neither branch.
                if (Math.Abs(DesktopWindow.Left) - ScreenHelper.Instance.WorkingMainArea().Left>10)
                {
                    UcDesktopToolBar.isDesktopHide = true;
                    ScreenHelper.Instance.ScreenChangeMain(DesktopWindow.FromWin);
                    DesktopWindow.FromWin.Maximized();
                    DesktopWindow.FromWin.HideMinorTeaching();
                }
                else if (Math.Abs(DesktopWindow.Left) - ScreenHelper.Instance.WorkingMainArea().Left<10 && ScreenModeHelper.GetScreen() == 2)
                {
                    UcDesktopToolBar.isDesktopHide = true;
                    DesktopWindow.FromWin.WindowState = WindowState.Normal;
                    ScreenHelper.Instance.MainChangeScreen(DesktopWindow.FromWin);
                    DesktopWindow.FromWin.HideMinorTeaching();
                }
            }

            // FromWin is refreshed on every call so the desktop window always points at the
            // current teaching window.
            DesktopWindow.FromWin = StartupManager.Instance.CurrentWin.GetWinTeaching();
            DesktopWindow.Show();
            DesktopWindow.Activate();
            return DesktopWindow;
        }

        #endregion

        #region 初始化各种窗口实例

        /// <summary>
        /// Maps a mode to a new window. Entrance and any other unlisted mode throw, which callers
        /// catch and show as an error.
        /// </summary>
        private static WinBase InitWin(AppStartupMode mode)
        {
            WinBase wcbWin = null;
            switch (mode)
            {
                case AppStartupMode.Desktop:
                    wcbWin = new WinDesktop();
                    break;
                case AppStartupMode.Prepare:
                    wcbWin = new WinPrepare();
                    break;
                case AppStartupMode.Teaching:
                    wcbWin = new WinTeaching();
                    break;
                case AppStartupMode.EasyBoard:
                    wcbWin = new WinEasyBoard();
                    break;
                default:
                    throw new Exception("无法识别的启动模式！");
            }
            return wcbWin;
        }
        #endregion

        #region 相关工具方法
        /// <summary>
        /// Both conditions must hold. Example: an existing "a.XBDX" gives true because the
        /// extension is lower-cased, while a missing file or "a.xbd" gives false.
        /// </summary>
        private static bool CheckArgIsXBD(string strArg)
        {
            //只有是xbd文件，并且文件存在，才当成打开的文件，否则可能会有一些误
            if (IOHelper.Instance.ExistsFile(strArg) && IOHelper.Instance.GetExtension(strArg).ToLower() == ".xbdx")
            {
                return true;
            }
            return false;
        }
        #endregion

        #region ISingleInstanceApp 成员
        /// <summary>
        /// 收到外部进程传过来的参数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // Receives the argument list of a later launch. Commands are read from index 1 and
            // index 0 is never inspected. Recognised commands return true. The remaining cases
            // either open a forwarded .xbdx file or bring the main window forward. False means the
            // request was refused or failed.
            try
            {
                if (args.Count == 2)
                {
                    // Always returns true for this command. The minor teaching panel is shown only
                    // outside desktop mode and while the teaching menu is not hidden.
                    if (args[1] == "CheckMiniorShow")
                    {
                        //备课模式下最小化窗体过渡中显示导航时会导致备课窗体卡死，考虑窗体状态。
                        if (StartupManager.Instance.Mode != AppStartupMode.Desktop && !UcTeachingMenu.isHide)
                        {
                            ServiceRegistry.WinBase.ShowMinorTeaching();
                        }
                        return true;
                    }
                }

                // Each command needs its own argument count: subapp more than 5, Login exactly 4,
                // DownloadFile more than 4, ShowMessage, InsertFileToBoard and KeyDown exactly 3,
                // 3 and 4, and LoginByTicket any count above 2.
                if (args.Count > 2)
                {
                    string strCmd = args[1];

                    if (args.Count > 5)
                    {
                        // Matched without regard to case. The notify name is passed as both name
                        // arguments of AddApps.
                        if (strCmd.ToLower() == "subapp")
                        {
                            string strNotifyName = args[2];
                            string strPath = args[3];
                            string strParam = args[4];
                            bool isDettachOnExit = (args[5]).ToBool();

                            StartupManager.AddApps(strNotifyName, strNotifyName, strPath, isDettachOnExit);
                            return true;
                        }
                    }
                    // A subapp command with too few arguments matches none of these branches and
                    // continues into the file and window handling below.
                    if (strCmd == "Login" && args.Count == 4)
                    {
                        SwitchUserByTicket(args);
                        return true;
                    }
                    else if (strCmd == "DownloadFile" && args.Count > 4)
                    {
                        StartDownloadTaskFromRemote(args[3], args[4]);
                        return true;
                    }
                    else if (strCmd == "ShowMessage" && args.Count == 3)
                    {
                        string msg = args[2].Base64ToString();
                        ShowCommunicationMessage(msg);
                    }
                    else if (strCmd == "InsertFileToBoard" && args.Count == 3)
                    {
                        string data = args[2].Base64ToString();
                        // If the payload cannot be decoded into data, the command is still treated
                        // as handled and returns true.
                        InsertFileToBoardData insertData = data == null ? null : JsonHelper.ToObject<InsertFileToBoardData>(data);
                        if (insertData == null) return true;
                        string userId = insertData.UserId;
                        string fileName = insertData.FileName;
                        bool? isTeaching = insertData.IsTeaching;
                        // Each ID is converted to a Guid only when it is present, so an absent ID
                        // stays null.
                        Guid? docId = insertData.DocumentId == null ? (Guid?)null : insertData.DocumentId.ToGuid();
                        Guid? pageId = insertData.PageId == null ? (Guid?)null : insertData.PageId.ToGuid();
                        HandleInsertToWhiteBoardRequest(userId, fileName, isTeaching, docId, pageId, insertData.ExperimentPhaseAndSubject, insertData.ExperimentName, insertData.ExperimentFileNum);
                        return true;
                    }
                    else if (strCmd == "KeyDown" && args.Count == 4)
                    {
                        HandleRemoteKeyDownOperation(args[2]);
                        return true;
                    }
                    else if (strCmd == "LoginByTicket")
                    {
                        // Acts only when nobody is logged in. The ticket in args[2] is stored on
                        // the fetched user, grades are loaded, and the login view is notified. A
                        // failed lookup changes nothing except leaving SwUserInfo null.
                        if (!CloudCenter.Instance.LoginStatus)
                        {
                            CloudCenter.Instance.SwUserInfo = CloudCenter.Instance.GetUserInfoByTicket(args[2]);
                            if (CloudCenter.Instance.SwUserInfo != null)
                            {
                                CloudCenter.Instance.SwUserInfo.StrTicket = args[2];
                                CloudCenter.Instance.GetUserGradeList();
                                RegisterLoginViewModel.UpdateUserInfoCallback?.Invoke(RegisterLoginType.RegisterOrLogin);
                            }
                        }
                        return true;
                    }
                }
                // With a main window present, a forwarded file is handled only when no prompt is
                // open and IsEntrance is true.
                if (ServiceRegistry.WinBase != null)
                {
                    if (IsAsking || !IsEntrance)
                    {
                        return false;
                    }

                    if (args.Count > 1)
                    {
                        var arg = args[1];
                        if (CheckArgIsXBD(arg))
                        {
                            // IsAsking stays true for the whole confirmation dialog, so launches
                            // forwarded during it are refused. The window is restored whatever the
                            // answer, and both answers end in a true return.
                            IsAsking = true;
                            var willOpen = CheckToOpenXbdxFile(arg);
                            IsAsking = false;
                            if (StartupManager.Instance.Mode == AppStartupMode.Desktop)
                            {
                                ServiceRegistry.WinBase.FromWin?.Maximized();
                            }
                            else
                            {
                                ServiceRegistry.WinBase.Maximized();
                            }
                            if (willOpen) return true;
                        }
                        else if (arg.StartsWith("ExportPageToWhiteBoard&"))
                        {
                            // Example: "ExportPageToWhiteBoard&a.png&b.png" leaves ["a.png",
                            // "b.png"], which are inserted with index 0 and 1. A repeated name
                            // gets the index of its first occurrence.
                            string[] imgFileNames = arg.Split('&');
                            var pictureNames = imgFileNames.ToList();
                            pictureNames.Remove(pictureNames[0]);
                            pictureNames.ForEach(p => { ExecuteExeCmd(SWExeCmdType.ExportPageToWhiteBoard, new List<string> { Unique, p }, pictureNames.IndexOf(p)); });

                        }
                    }
                }
                else
                {
                    // No main window yet, so the file opens directly in a teaching window unless a
                    // startup prompt is still active. In that case, or when no file was given, the
                    // main window is restored and activated.
                    if (args.Count > 1)
                    {
                        var arg = args[1];
                        if (CheckArgIsXBD(arg))
                        {
                            if (!IsAsking)
                            {
                                //目前是在加载窗口的过程中就把文件进行打开，因此不需要等窗体加载完毕
                                ShowEntranceMode(MainWindow, AppStartupMode.Teaching, arg);
                                return true;
                            }
                        }
                    }

                    MainWindow.WindowState = WindowState.Normal;
                    MainWindow.Activate();
                }
                return true;
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Handles three remote keys and ignores any others. Magnifier toggles the magnifier during
        /// teaching. EnterOrExit moves from teaching to prepare or from prepare to teaching.
        /// WriteInk toggles between pen and selection during teaching.
        /// </summary>
        private void HandleRemoteKeyDownOperation(string keyType)
        {
            switch (keyType)
            {
                case "Magnifier":
                    if (!StartupManager.Instance.IsTeaching)
                    {
                        return;
                    }
                    if (ServiceRegistry.DocumentVM.ToolBarVM.CheckIsMagnifierOpen())
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.CloseMagnifier();
                    }
                    else
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenMagnifierCommand.Execute();
                    }
                    break;
                case "EnterOrExit":
                    // The key is ignored unless the app is teaching or in Prepare mode.
                    if (!StartupManager.Instance.IsTeaching && StartupManager.Instance.Mode != AppStartupMode.Prepare)
                    {
                        return;
                    }
                    if (StartupManager.Instance.IsTeaching)
                    {
                        BackToPrepare();
                    }
                    else
                    {
                        SwitchPrepareModeToTeachingMode();
                    }
                    break;
                case "WriteInk":
                    if (!StartupManager.Instance.IsTeaching)
                    {
                        return;
                    }
                    // Example: current mode Certainty_Selection passes false. Any other mode, or a
                    // null DesignerMode, passes true.
                    ServiceRegistry.Get<ElementManager>().Get<UcBottomToolBar>().SwitchPenAndSelectionMode(ServiceRegistry.DesignerMode?.OperationType != SWOperationType.Certainty_Selection);
                    break;
            }
        }

        /// <summary>
        /// Checks the mode again because callers may reach it outside Prepare, then clears the
        /// selection and raises the selection-changed notification before copying the document into
        /// teaching.
        /// </summary>
        private void SwitchPrepareModeToTeachingMode()
        {
            try
            {
                if (StartupManager.Instance.Mode != AppStartupMode.Prepare)
                {
                    ServiceRegistry.WinBase.ShowTipMsg("当前不是备课模式，无法切换", true);
                    return;
                }
                ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
                ShowTeachingModeByPrepare();
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 获取到文件相对位置参数
        /// 返回是否该打开新的文件,如果是true，则返回前一个界面，如果是false则返回原界面
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool CheckToOpenXbdxFile(string fileName)
        {
            //根据不同类型窗体做处理
            try
            {
                // The prompt gets an extra line when the easy board is current or sits behind the
                // desktop window. Yes returns true at once, with the open queued at Background
                // priority so it runs after this call returns. No returns false.
                string strDescription = "是否打开文档?";
                //白板还没有做成standard，因此不能使用switch case语句
                if (ServiceRegistry.WinBase is WinEasyBoard || (ServiceRegistry.WinBase is WinDesktop && ServiceRegistry.WinBase.FromWin is WinEasyBoard))
                {
                    strDescription += "\r\n选择 \"是\" 将返回授课模式。";
                }
                // The desktop visibility flag is copied from the half-or-full setting before the
                // dialog appears.
                UcDesktopToolBar.isDesktopHide = UcDesktopToolBar.isHalfOrAllDesktop;

                ExMessageBoxResult result = ShowMessageBox.Show(ServiceRegistry.WinBase, strDescription, ExMessageBoxButton.YesNo, ExMessageBoxImage.Question);
                if (result == ExMessageBoxResult.Yes)
                {
                    if (ServiceRegistry.WinBase is WinDesktop)
                    {
                        ServiceRegistry.WinBase.CloseDesktop();
                    }
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // The easy board is exited first. If that leaves a teaching window
                        // current, the file opens there. Otherwise a new teaching window is
                        // created for it.
                        if (ServiceRegistry.WinBase is WinEasyBoard)
                        {
                            ServiceRegistry.DocumentVM?.ToolBarVM?.ExitEasyBoardCommand.Execute();
                            if (ServiceRegistry.WinBase is WinTeaching)
                            {
                                ServiceRegistry.DocumentVM?.ToolBarVM?.OpenDocument(fileName, "", "", false);
                            }
                            else
                            {
                                ShowEntranceMode(MainWindow, AppStartupMode.Teaching, fileName);
                            }

                        }
                        else
                        {
                            ServiceRegistry.DocumentVM?.ToolBarVM?.OpenDocument(fileName, "", "", false);
                            ServiceRegistry.WinBase.WindowState = WindowState.Maximized;
                        }
                    }));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
            return false;
        }
        private void ShowCommunicationMessage(string arg)
        {
            //根据不同类型窗体做处理
            try
            {
                // The inner message is shown only when both the user ID and the document ID match
                // the current session. Any other parsed or unparsed payload is shown as the raw
                // string.
                CommunicationMessage message = JsonHelper.ToObject<CommunicationMessage>(arg);
                if (message != null && message.UserId == CloudCenter.Instance.SwUserInfo.IntId?.ToString()
                    && message.DocumentId == ServiceRegistry.SwDocument.DocumentID.ToString())
                {
                    ServiceRegistry.WinBase.ShowTipMsg(message.Message, true);
                }
                else
                {
                    ServiceRegistry.WinBase.ShowTipMsg(arg, true);
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// Inserts a remote file only in Prepare or Teaching mode. In Entrance mode the refusal tip
        /// is shown on the entrance window when it is the main window. A non-null isTeaching must
        /// match the current mode. The extra args are passed through to ImportFileToPage.
        /// </summary>
        private void HandleInsertToWhiteBoardRequest(string userId, string fileName, bool? isTeaching, Guid? documentId, Guid? pageId, params string[] args)
        {
            try
            {
                //只在备课和授课模式插入
                if (StartupManager.Instance.Mode != AppStartupMode.Prepare && StartupManager.Instance.Mode != AppStartupMode.Teaching)
                {
                    if (StartupManager.Instance.Mode == AppStartupMode.Entrance)
                    {
                        WinEntrance win = Application.Current.MainWindow as WinEntrance;
                        if (win != null)
                        {
                            win.ShowTip("只有在备课或授课模式下支持文件插入");
                            return;
                        }
                    }
                    ServiceRegistry.WinBase.ShowTipMsg("只有在备课或授课模式下支持文件插入", true);
                    return;
                }
                //备课模式到授课模式的切换受其他模块是直接进手否已经切换影响，授课模式到备课模式需要关闭窗体，所以不存在切换
                if (isTeaching != null)
                {
                    // Example: isTeaching true while in Prepare gives Teaching, which differs from
                    // the current mode, so the insert is refused. A null isTeaching skips this
                    // check.
                    var appMode = isTeaching.Value ? AppStartupMode.Teaching : AppStartupMode.Prepare;
                    if (StartupManager.Instance.Mode != appMode)
                    {
                        if (StartupManager.Instance.Mode == AppStartupMode.Entrance)
                        {
                            WinEntrance win = Application.Current.MainWindow as WinEntrance;
                            if (win != null)
                            {
                                win.ShowTip("显示模式发生改变，无法插入文件");
                                return;
                            }
                        }
                        ServiceRegistry.WinBase.ShowTipMsg("显示模式发生改变，无法插入文件", true);
                        return;
                    }
                }
                AsyncImportFileHelper.ImportFileToPage(fileName, documentId, pageId, args);
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses args[3] as the ticket. An entrance showing its login UI takes the ticket directly.
        /// A ticket equal to the logged-in one only shows a success tip. Anything else closes this
        /// session and passes the switch to the service app.
        /// </summary>
        private void SwitchUserByTicket(IList<string> args)
        {
            try
            {
                if (StartupManager.Instance.Mode == AppStartupMode.Entrance)
                {
                    var winEntrance = (Application.Current.MainWindow as WinEntrance);
                    if (winEntrance != null && winEntrance.IsRegisterLoginUIShowing)
                    {
                        winEntrance.InitialUserInfoByTicketDirectly(args[3]);
                        return;
                    }
                }
                if (CloudCenter.Instance != null && CloudCenter.Instance.LoginStatus && CloudCenter.Instance.SwUserInfo.StrTicket == args[3])
                {
                    if (StartupManager.Instance.Mode == AppStartupMode.Entrance)
                    {
                        WinEntrance win = Application.Current.MainWindow as WinEntrance;
                        if (win != null)
                        {
                            win.ShowTip("登录成功");
                            return;
                        }
                    }
                    ServiceRegistry.WinBase.ShowTipMsg("登录成功", true);
                    return;
                }
                // Switching user: the login tag file is removed, attached apps are closed and the
                // remote logout is recorded. Then the original arguments from index 1 are
                // forwarded. Example: {x, Login, a, T} → "SwitchUser TalmeRen <path> Login a T".
                CheckToDeleteLoginedTagFile();
                CloseAllAttachApp();
                if (CloudCenter.Instance != null && CloudCenter.Instance.SwUserInfo != null)
                {
                    CentralizedControlHelper.AddEnd(OperationInteractiveType.RemotelyLogout, CloudCenter.Instance.SwUserInfo.StrPhone, CloudCenter.Instance.SwUserInfo.GradeNames, CloudCenter.Instance.SwUserInfo.SubjectNames);
                }
                var edupath = StartupManager.AppConfig.TalmeRen.ReplaceSpaceInPath();
                var msg = $"SwitchUser TalmeRen {edupath}";
                for (int i = 1; i < args.Count; i++)
                {
                    msg += $" {args[i]}";
                }
                // Shutdown is called first, and the following line still runs in this call, so the
                // message goes out while the app is ending.
                Shutdown();
                SendMsgToEDUServiceApp(msg);
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// Starts a remote download for insertion. The request is accepted only when the ticket
        /// matches the logged-in user and the app is in Prepare or Teaching mode. The download
        /// itself is handed to the tray process.
        /// </summary>
        private void StartDownloadTaskFromRemote(string ticket, string url)
        {
            try
            {
                // Only "\r\n" pairs are removed. Example: "abc\r\n" becomes "abc", while a lone
                // "\n" stays.
                url = url.Replace("\r\n", "");
                ticket = ticket.Replace("\r\n", "");
                if (ticket != CloudCenter.Instance.SwUserInfo.StrTicket)
                {
                    return;
                }

                if (StartupManager.Instance.Mode != AppStartupMode.Prepare && StartupManager.Instance.Mode != AppStartupMode.Teaching)
                {
                    if (ServiceRegistry.WinBase != null)
                        ServiceRegistry.WinBase.ShowTipMsg("当前不在备课模式或授课模式，无法插入文件", true);
                    else
                    {
                        if (StartupManager.Instance.Mode == AppStartupMode.Entrance)
                        {
                            WinEntrance win = Application.Current.MainWindow as WinEntrance;
                            if (win != null)
                            {
                                win.ShowTip("当前不在备课模式或授课模式，无法插入文件");
                            }
                        }
                    }
                    return;
                }
                ServiceRegistry.WinBase.ShowTipMsg("文件下载中，可在托盘传输列表查看进度", true);

                DownloadAndInsertData data = CreateDownloadAndInsertData(url, errorTip: "文件下载失败");
                SendMsgToEDUTray("DownloadFileAndInsert", JsonHelper.ToJson(data));
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// Each call gets a fresh TaskId. The target is the current document and the currently
        /// selected page, and the optional fields stay null when not given.
        /// </summary>
        private DownloadAndInsertData CreateDownloadAndInsertData(string url, string saveFileName = null, string saveDirectory = null, string errorTip = null)
        {
            DownloadAndInsertData data = new DownloadAndInsertData();
            data.TaskId = Guid.NewGuid().ToString();
            data.UserId = CloudCenter.Instance.SwUserInfo.IntId?.ToString();
            data.Ticket = CloudCenter.Instance.SwUserInfo.StrTicket;
            data.Url = url;
            data.DocumentId = ServiceRegistry.SwDocument.DocumentID.ToString();
            data.PageId = ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.Guid.ToString();
            data.IsTeaching = StartupManager.Instance.IsTeaching;
            data.SaveFileName = saveFileName;
            data.SaveDirectory = saveDirectory;
            data.ErrorTip = errorTip;
            return data;
        }
        /// <summary>
        /// Launches the configured tray program with the command followed by the Base64 form of
        /// args. Example: "DownloadFileAndInsert &lt;Base64 of the JSON&gt;".
        /// </summary>
        private void SendMsgToEDUTray(string command, string args)
        {
            try
            {
                string strTrayPath = StartupManager.AppConfig.CyraVo;
                ProcessHelper.Instance.Start(strTrayPath, command + " " + args.ToBase64String());
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns silently when the configured path is empty or the file does not exist. Otherwise
        /// the service app is started with args as its command line.
        /// </summary>
        private static void SendMsgToEDUServiceApp(string args)
        {
            try
            {
                string edu = StartupManager.AppConfig.TalmeRen;
                if (string.IsNullOrWhiteSpace(edu))
                {
                    return;
                }
                if (!File.Exists(edu))
                {
                    return;
                }
                // Example: a configured C:\X\app.exe gives
                // C:\X\GarsaVel\SolviVo\SolviVo.exe.
                string serviceAppPath = Path.Combine(Path.GetDirectoryName(edu), @"GarsaVel\SolviVo", @"SolviVo.exe");
                Process.Start(serviceAppPath, args);
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// Delegates to StartupManager.ExitApps, which handles the apps registered through the
        /// subapp command.
        /// </summary>
        private void CloseAllAttachApp()
        {
            StartupManager.ExitApps();
        }

        /// <summary>
        /// Handles two command types and ignores any others. For ExportPageToWhiteBoard, args[0] is
        /// Unique, args[1] is a picture name, and index sets its position.
        /// </summary>
        private void ExecuteExeCmd(SWExeCmdType cmdType, IList<string> args, int index)
        {
            try
            {
                switch (cmdType)
                {
                    case SWExeCmdType.ExportPageToWhiteBoard:

                        // Example: "ExportPageToWhiteBoard&&a.png" yields "" at index 0, which is
                        // skipped here, and "a.png" at index 1.
                        if (args[1] == "")
                        {
                            return;
                        }
                        ServiceRegistry.DesignerPage.CreateExternalImage(args[0], args[1], index);

                        break;
                    case SWExeCmdType.EditExternalImage:
                        ServiceRegistry.DesignerPage.EditExternalImage(args[0], args[1]);
                        break;
                }
            }
            catch (Exception e)
            {
                ExMessageBox.ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        /// <summary>
        /// Deletes the login tag file. It is called on App exit and again before a user switch.
        /// </summary>
        private void CheckToDeleteLoginedTagFile()
        {
            IOHelper.Instance.DeleteFile(GlobalVariables.SWAppPath.LoginedTagFileName);
        }
        #endregion
    }
}
