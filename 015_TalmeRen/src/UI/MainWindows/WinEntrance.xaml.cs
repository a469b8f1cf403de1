/*
 * Code-behind for the entrance window. It moves between a splash layer (brdDefault), the entrance
 * menu (brdEntrance), an embedded login panel (brdRegisterLogin) and a user-info panel
 * (brdUserInfo). On load it starts a Windows service, checks for updates, loads startup data and
 * tries automatic login on background tasks. Login outcomes come back through a
 * RegisterLoginViewModel and a static callback, and cloud calls run off the UI thread with their
 * results marshalled back through a Dispatcher. Buttons open program modes through
 * App.ShowEntranceMode or launch external programs, several of them behind a modal login. Closing
 * asks StartupManager to confirm, then stops companion apps and shuts down the whole application.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BribeRex;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.ViewModels.Core;
using TalmeRen.Cloud;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Common;
using TalmeRen.Entity;
using TalmeRen.Entity.AppData;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.UI.USBSetting;
using TalmeRen.UserControls.GarravikCloud;
using TalmeRen.Update;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.ViewModels.Cloud;
using TalmeRen.WebBrowser;
using TalmeRen.WebBrowser.UI.ResourceCenter;
using BrasatorLog;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// WinEntrance.xaml 的交互逻辑
    /// </summary>
    public partial class WinEntrance : Window
    {
        /// <summary>
        /// Device-event codes carried in wParam of the device-change message; WndProc compares
        /// against them to forward plug and unplug events to DeviceHelper.
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// 启动方式
        /// </summary>
        public AppStartupMode StartMode { get; set; }

        /// <summary>
        /// 文档路径
        /// </summary>
        public string DocPath { get; set; }

        /// <summary>
        /// Set when the pointer enters imgUser and cleared by IsOutUser once it leaves the hover
        /// area; imgUser_MouseEnter reads it after a 0.1 s delay to decide whether the user menu
        /// opens.
        /// </summary>
        private bool isEnter = false;//鼠标进入标识

        /// <summary>
        /// 退出标识
        /// </summary>
        public bool isClose = false;

        /// <summary>
        /// True only while ResetEntranceUI closes child windows; OpenCLoudCourseware checks it
        /// after showing the window again and skips opening courseware when it is set.
        /// </summary>
        private bool _isSwitchingUser;

        //账号注册登录vm
        private RegisterLoginViewModel registerLoginVM;

        /// <summary>
        /// Saas学习中心
        /// </summary>
        public WinSaasCenter WinSaasCenter;

        /// <summary>
        /// When true, a failed or cancelled login closes the window, which shuts down the
        /// application; when false, the entrance menu is shown again. It also decides whether
        /// AutoLogin without a user shows the login panel.
        /// </summary>
        private bool BlLogin = false;

        /// <summary>
        /// References to the open settings dialogs, so ResetEntranceUI can close them; each one is
        /// set back to null by the dialog's Closed handler.
        /// </summary>
        private TalmeRen.UI.Update.WinUpdateSetting _winSetting;
        private WinUSBKeySetting _winUSBKeySetting;

        private bool _isSwitchUserTimeout;
        /// <summary>
        /// One-shot timer that marks a ticket-based user switch as timed out; it is created anew
        /// for each switch.
        /// </summary>
        private DispatcherTimer _switchUserTimer;

        /// <summary>
        /// Guards OpenEBook against starting a second instance while a ProcessHelper.Instance.Start
        /// call is still in progress.
        /// </summary>
        private bool IsProcessStarted;

        /// <summary>
        /// SendMessage函数实现
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="wMsg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(
            IntPtr hwnd,
            int wMsg,
            int wParam,
            int lParam);

        /// <summary>
        /// 重新登录回调
        /// </summary>
        public event Action<bool> SwitchUserResultEvent;

        /// <summary>
        /// 是否显示注册登录界面
        /// </summary>
        public bool IsRegisterLoginUIShowing => brdRegisterLogin.Visibility == Visibility.Visible;

        /// <summary>
        /// 首页背景图
        /// </summary>
        public ImageSource EntranceLogo
        {
            // Backed by a dependency property so XAML bindings see changes; EntranceLogoSetting
            // assigns it once during construction.
            get { return (ImageSource)GetValue(EntranceLogoProperty); }
            set { SetValue(EntranceLogoProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is null until EntranceLogoSetting picks an
        /// image.
        /// </summary>
        private static readonly DependencyProperty EntranceLogoProperty =
            DependencyProperty.Register("EntranceLogo", typeof(ImageSource), typeof(WinEntrance));

        /// <summary>
        /// 首页当前用户信息
        /// </summary>
        public SWUserInfo SwEntranceUserInfo
        {
            get { return (SWUserInfo)GetValue(SwEntranceUserInfoProperty); }
            set { SetValue(SwEntranceUserInfoProperty, value); }
        }

        /// <summary>
        /// Default is null; code throughout the window treats a null value as "no user logged in on
        /// the entrance".
        /// </summary>
        private static readonly DependencyProperty SwEntranceUserInfoProperty =
            DependencyProperty.Register("SwEntranceUserInfo", typeof(SWUserInfo), typeof(WinEntrance));

        /// <summary>
        /// 是否打开用户菜单
        /// </summary>
        public bool IsOpenUser
        {
            get { return (bool)GetValue(IsOpenUserProperty); }
            set { SetValue(IsOpenUserProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it starts as false.
        /// </summary>
        private static readonly DependencyProperty IsOpenUserProperty =
            DependencyProperty.Register("IsOpenUser", typeof(bool), typeof(WinEntrance));

        /// <summary>
        /// 初始化首页
        /// </summary>
        /// <param name="BlLogin"></param>
        public WinEntrance(bool BlLogin = false)
        {
            try
            {
                // InitializeComponent must run first because InitData and InitEvent use named
                // elements and the LoginingLoading resource.
                this.InitializeComponent();
                this.InitData();
                this.InitEvent();
                // BlLogin is assigned after event wiring; Loaded fires later, so AutoLogin still
                // sees the value passed in.
                this.BlLogin = BlLogin;
            }
            catch (Exception ex)
            {
                // Any failure during setup is reported to the user rather than thrown, so the
                // caller still receives a window object, possibly only partly initialised.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }


        /// <summary>
        /// 启动页main二次进入 Ticket参数化构造
        /// </summary>
        public WinEntrance(string ticket,bool isSwitchUser)
        {
            try
            {
                // Unlike the default constructor, this one does not subscribe WinEntrance_Loaded,
                // so no update check, service start or automatic login happens; the ticket
                // replaces them.
                InitializeComponent();
                InitData();
                Loaded += new RoutedEventHandler(winEntrance_ViewBox);
                btnSaas.Click += new RoutedEventHandler(BtnSaas_Click);
                Closing += new CancelEventHandler(WinEntrance_Closing);
                uc_UserInfo.CloseEvent += new Action(CloseUserInfo);
                // Removing before adding keeps a single Activated subscription even if this code
                // runs twice on the same instance.
                Activated -= WinEntrance_Activated;
                Activated += WinEntrance_Activated;
                this.BlLogin = false;
                // Startup data is loaded and then the ticket login is run on a background thread;
                // InitialUserInfoByTicket marshals its result back to the UI itself.
                Task.Factory.StartNew(() => {
                    InitialDataAsyn();
                    InitialUserInfoByTicket(ticket, isSwitchUser);
                });
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 根据Ticket直接初始化用户信息
        /// </summary>
        public void InitialUserInfoByTicketDirectly(string ticket)
        {
            try
            {
                // The ticket login is a blocking cloud call, so it is moved off the calling
                // thread; its outcome arrives later through the dispatcher.
                Task.Factory.StartNew(() => {
                    this.InitialUserInfoByTicket(ticket, false);
                });
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Shared by both constructors: creates the login view model first, then the random
        /// background, then the custom startup panel.
        /// </summary>
        private void InitData()
        {
            RegisterLoginLoad();
            EntranceLogoSetting();
            CustomStartupSetting();
        }

        /// <summary>
        /// 首页启动项：分组点评打开组评窗口，视频白板进入轻板模式，自定义程序保存在用户目录
        /// </summary>
        private void CustomStartupSetting()
        {
            // Wires the custom-startup panel's group-comment and easy-board actions to App, then
            // loads its saved entries from CustomStartup.xml in the user's document folder.
            this.ucCustomStartup.OpenGroupCommentAction = App.OpenGroupComment;
            this.ucCustomStartup.OpenEasyBoardAction = () => App.ShowEntranceMode(this, AppStartupMode.EasyBoard);
            this.ucCustomStartup.LoadCustomStartupInfo(Path.Combine(GlobalVariables.SWAppPath.DocumentUserPath, "CustomStartup.xml"));
        }

        /// <summary>
        /// Event wiring for the default constructor; it differs from the ticket constructor only by
        /// also hooking WinEntrance_Loaded.
        /// </summary>
        private void InitEvent()
        {
            Loaded += new RoutedEventHandler(winEntrance_ViewBox);
            Loaded += new RoutedEventHandler(WinEntrance_Loaded);
            btnSaas.Click += new RoutedEventHandler(BtnSaas_Click);
            Closing += new CancelEventHandler(WinEntrance_Closing);
            uc_UserInfo.CloseEvent += new Action(CloseUserInfo);
            Activated -= WinEntrance_Activated;
            Activated += WinEntrance_Activated;
        }

        /// <summary>
        /// Runs on a background thread. It logs in with a ticket, then on the login view model
        /// owner's dispatcher reports success or failure either as a tip (normal login) or through
        /// SwitchUserResultEvent (user switch). If registerLoginVM is null, no result is handled at
        /// all.
        /// </summary>
        private void InitialUserInfoByTicket(string ticket, bool isSwitchUser)
        {
            if (isSwitchUser)
            {
                _isSwitchUserTimeout = false;
                // For a user switch a 20-second timer starts before the blocking cloud call; if it
                // fires first, the result is discarded below.
                StartSwitchUserTimeOutTimer();
            }
            SWResponseMessage result = CloudCenter.Instance.InitialUserInfoByTicket(ticket);

            registerLoginVM?.Owner.Dispatcher.BeginInvoke(new Action(() => {
                // A timed-out switch is reported as failed even if the cloud call later returned
                // 200, and the flag is reset for the next switch.
                if (isSwitchUser && _isSwitchUserTimeout)
                {
                    _isSwitchUserTimeout = false;
                    SwitchUserResultEvent?.Invoke(false);
                    return;
                }

                // Stops the timer so a late Tick cannot mark the next switch as timed out.
                _switchUserTimer?.Stop();
                // Only a non-null response with code 200 counts as success; a null response is a
                // failure that writes nothing to the log.
                if (result != null && result.Code == 200)
                {
                    if (!isSwitchUser)
                    {
                        this.ShowTip("登录成功");

                    }
                    else
                    {
                        SwitchUserResultEvent?.Invoke(true);
                    }
                    registerLoginVM.LoginSuccess();
                }
                else 
                {
                    if (!isSwitchUser)
                    {
                        this.ShowTip("登录失败");
                    }
                    else
                    {
                        SwitchUserResultEvent?.Invoke(false);
                    }
                    // On failure the splash layer is hidden and the embedded login panel is opened
                    // so the user can log in by hand.
                    this.brdDefault.Visibility = Visibility.Hidden;

                    EntranceMenuSetting(RegisterLoginType.EntranceLogin);
                    if (result != null)
                    {
                        LogManager.WriteLog(null, "WinEntrance", "InitialUserInfoByTicket", result.Msg);
                    }
                }
            }), null);
        }

        /// <summary>
        /// 切换用户超时定时器，超时后标记为超时
        /// </summary>
        private void StartSwitchUserTimeOutTimer()
        {
            // TimeSpan(0, 0, 0, 20) is days, hours, minutes, seconds, so the interval is 20
            // seconds.
            _switchUserTimer = new DispatcherTimer();
            _switchUserTimer.Interval = new TimeSpan(0, 0, 0, 20);
            // The handler stops the timer on its first Tick, so it fires once;
            // InitialUserInfoByTicket reads the flag when its result arrives.
            _switchUserTimer.Tick += delegate (object s, EventArgs e) {
                _switchUserTimer.Stop();
                _isSwitchUserTimeout = true;
            };
            _switchUserTimer.Start();
        }

        /// <summary>
        /// Called when the window closes; a confirmed close ends the whole application, not only
        /// this window.
        /// </summary>
        private void WinEntrance_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Check lists running companion apps and asks the user; the close is cancelled
                // only when apps were listed and the user chose to cancel.
                SWCheckAppResult result = StartupManager.Check("关闭创维优课将同时关闭", false);
                if (result.AppDatas != null && result.AppDatas.Count > 0)
                {
                    if (result.IsCancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // Reports the time since App.StartupTime in seconds, e.g. 125.5 after two minutes
                // and five and a half seconds.
                CloudCenter.Instance.SendUseDuration((DateTime.Now - App.StartupTime).TotalSeconds);

                // Companion apps are stopped and the single-instance registration removed before
                // Shutdown, so they run while the application is still alive.
                StartupManager.ExitApps();
                Microsoft.Shell.SingleInstance<App>.Cleanup();
                Application.Current.Shutdown();

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // In finally, so the embedded browser runtime is shut down even when a step above
                // throws.
                if (CefSharpHelper.IsInit)
                    CefSharpHelper.Shutdown();
            }
        }

        /// <summary>
        /// 设置启动信息
        /// </summary>
        /// <param name="startMode"></param>
        /// <param name="docPath"></param>
        public void SetStartupInfo(AppStartupMode startMode, string docPath)
        {
            // Stored values are read by OpenReadyMode after automatic login to decide which mode
            // to open.
            this.StartMode = startMode;
            this.DocPath = docPath;
        }

        /// <summary>
        /// 首页菜单设置
        /// </summary>
        public void EntranceMenuSetting(RegisterLoginType? type)
        {

            // A null type returns to the normal menu and detaches the login panel's USB events;
            // any value opens the login panel and attaches them.
            if (type is null)
            {//恢复正常菜单
                this.brdRegisterLogin.Visibility = Visibility.Hidden;
                this.uc_RegisterLogin.RemoveUsbEvent();
                this.brdEntrance.Visibility = Visibility.Visible;

            }
            else
            {//打开登录相关菜单
                if (this.registerLoginVM != null)
                {
                    // The requested type goes into loginType, but the view model's command is
                    // always run with RegisterLoginType.Login.
                    this.registerLoginVM.NewLoginHistorySetting();
                    this.registerLoginVM.loginType = (RegisterLoginType)type;
                    this.registerLoginVM.OpenNewWindowCommand.Execute(RegisterLoginType.Login);
                }

                this.brdRegisterLogin.Visibility = Visibility.Visible;
                this.uc_RegisterLogin.InitialUsbEvent();
                this.brdEntrance.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Hides the entrance while the cloud courseware picker runs, then opens teaching mode and
        /// imports the chosen file. A file with a StrID is imported through XBDHelper with progress
        /// events; one without is imported from its local path through the toolbar view model.
        /// </summary>
        private void OpenCLoudCourseware()
        {
            this.Hide();
            SWCloudFile cloudFile = ToolBarVM.OpenCLoudCourseware();

            this.Show();

            // A user switch in progress means the picker was closed by ResetEntranceUI, so nothing
            // is opened.
            if (_isSwitchingUser)
            {
                return;
            }

            if (cloudFile != null)
            {
                XBDHelper helper = new XBDHelper();
                if (!string.IsNullOrEmpty(cloudFile.StrID))
                {
                    // Progress handlers are attached before Import so its start, end and error
                    // events reach the progress overlay.
                    helper.ProgressStarted += new EventHandler<ProgressHandleEventArgs>(this.ImportHelper_ProgressStarted);
                    helper.ProgressEnd += new EventHandler<ProgressHandleEventArgs>(ToolBarVM.ImportHelper_ProgressEnd);
                    helper.ProgressError += new EventHandler<ProgressHandleEventArgs>(this.Helper_ProgressError);
                }

                // Teaching mode is opened before the import so the document view model and toolbar
                // exist for the imported file.
                App.ShowEntranceMode(this, AppStartupMode.TeachingMode, "", "", "", false);

                if (!string.IsNullOrEmpty(cloudFile.StrID))
                {
                    helper.Import(cloudFile.StrXBDPath, cloudFile.StrID, cloudFile.StrFileCode, true);
                    if (!string.IsNullOrEmpty(cloudFile.StrID))
                    {
                        helper.ProgressEnd += delegate (object o, ProgressHandleEventArgs ex) {
                            string fileName = cloudFile.StrCoursewareName;
                            // The title is set only for names longer than four characters
                            // containing ".xbdx" (case-insensitive), and is the name without its
                            // last four characters.
                            if ((fileName.Length > 4) && (fileName.ToLower().IndexOf(".xbdx") > -1))
                            {
                                ServiceRegistry.SwDocument.StrTitle = fileName.Substring(0, fileName.Length - 4);
                                ServiceRegistry.SwDocument.StrID = cloudFile.StrID;
                            }
                        };
                    }
                }
                else
                {
                    ServiceRegistry.DocumentVM.ToolBarVM.ImportTeachingDocument(cloudFile.StrXBDPath);
                }
            }
        }

        /// <summary>
        /// 账号注册登录载入
        /// </summary>
        private void RegisterLoginLoad()
        {
            // The storyboard is looked up once, and the view-model actions below close over it.
            var LoginingLoading = this.FindResource("LoginingLoading") as Storyboard;

            //账号注册登录vm
            this.registerLoginVM = new RegisterLoginViewModel(this, RegisterLoginType.EntranceLogin);
            // Both actions go through Dispatcher.Invoke so the view model may call them from any
            // thread; the stop action also resets the login button text.
            registerLoginVM.LoginingBegin = new Action(() => { this.Dispatcher.Invoke(LoginingLoading.Begin); });
            registerLoginVM.LoginingStop = new Action(() =>
            {
                this.Dispatcher.Invoke(LoginingLoading.Stop);
                this.Dispatcher.Invoke(new Action(() => { this.btnLoginMessage.Text = "请登录"; }));
            });


            if (this.registerLoginVM != null)
            {
                this.uc_RegisterLogin.DataContext = this.registerLoginVM;
                // Removing before adding keeps one EntranceLoginSuccess subscription.
                this.registerLoginVM.EntranceLoginSuccess -= RegisterLoginViewModel_EntranceLoginSuccess;
                this.registerLoginVM.EntranceLoginSuccess += RegisterLoginViewModel_EntranceLoginSuccess;

                // UpdateUserInfoCallback is static on RegisterLoginViewModel, so each new
                // WinEntrance replaces the callback set by an earlier one.
                RegisterLoginViewModel.UpdateUserInfoCallback = (loginType) =>
                {
                    this.SwEntranceUserInfo = CloudCenter.Instance.SwUserInfo;
                    // Only this login type also leaves the login panel and reloads the user's
                    // toolbar; every login type refreshes SwEntranceUserInfo.
                    if (loginType == RegisterLoginType.教材点讲)
                    {
                        this.EntranceMenuSetting(null);
                        this.GetUserCurrentToolBar();
                    }
                    //录课程序运行中时通知其登录
                    if (StartupManager.DictApps.ContainsKey("BrasatorRecorder") && ProcessHelper.Instance.GetProcesses("BrasatorRecorder").Any())
                    {
                        // Starts the configured recorder with arguments "BrasatorRecorder  login
                        // <ticket> <id>"; a missing user gives empty ticket and id parts.
                        ProcessHelper.Instance.Start(StartupManager.AppConfig.BrasatorRecorder, "BrasatorRecorder  login  " + CloudCenter.Instance.SwUserInfo?.StrTicket + " " + CloudCenter.Instance.SwUserInfo?.IntId);
                    }
                };
            }
        }

        /// <summary>
        /// 入口首页随机背景
        /// </summary>
        private void EntranceLogoSetting()
        {
            // Random.Next(1, 3) excludes the upper bound, so the index is 1 or 2 and one of the
            // two cases always runs.
            var index = new Random().Next(1, 3);
            switch (index)
            {
                case 1:
                    this.EntranceLogo = new BitmapImage(new Uri(@"/TalmeRen;component/Images/Background/StartupEntrance/img_qidong_bg1.png", UriKind.Relative));
                    break;
                case 2:
                    this.EntranceLogo = new BitmapImage(new Uri(@"/TalmeRen;component/Images/Background/StartupEntrance/img_qidong_bg2.png", UriKind.Relative));
                    break;
            }
        }

        /// <summary>
        /// 异步初始化方法
        /// </summary>
        private void InitialDataAsyn()
        {
            // The progress handler is attached before InitialData starts so the first progress
            // report updates the bar.
            EntranceInitialDataManager.Instance.ProgressChangedEvent += new Action<double>(Instance_ProgressChangedEvent);
            EntranceInitialDataManager.Instance.InitialData();
        }

        /// <summary>
        /// 自动登录
        /// </summary>
        private void AutoLogin()
        {
            // Runs on a background thread: the view model's automatic login is awaited here, then
            // the UI is updated through a blocking Dispatcher.Invoke.
            this.registerLoginVM?.AutoLogin();
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A non-null SwEntranceUserInfo means UpdateUserInfoCallback ran during AutoLogin,
                // i.e. the automatic login succeeded.
                if (this.SwEntranceUserInfo != null)
                {
                    LoginSuccessSetting(false);
                    OpenReadyMode(true);
                }
                else
                {
                    if (this.BlLogin)
                    {
                        //首页不显示登录时且已暂存本地账号则弹出登录UI
                        this.brdDefault.Visibility = Visibility.Hidden;

                        EntranceMenuSetting(RegisterLoginType.EntranceLogin);
                    }
                    else
                    {
                        // Without a user and with BlLogin false, the window still opens the
                        // requested mode and shows the normal menu without login.
                        OpenReadyMode(true);
                        LoginSuccessSetting(false);
                    }
                }
            }));
        }

        /// <summary>
        /// 初始化首页界面
        /// </summary>
        private void ResetEntranceUI()
        {
            // The flag stays true only while this method runs; OpenCLoudCourseware reads it to
            // skip opening after its picker window is closed here.
            _isSwitchingUser = true;
            tbtnUser.IsChecked = false;
            if (this.brdUserInfo.Visibility == Visibility.Visible)
            {
                this.CloseUserInfo();
            }
            this.WinSaasCenter?.Close();
            this._winSetting?.Close();
            this._winUSBKeySetting?.Close();

            this.brdEntrance.Visibility = Visibility.Visible;
            // Only the first open WinCloudCourseware is closed.
            var list = App.Current.Windows.OfType<WinCloudCourseware>().ToList();
            if (list.Any())
            {
                list[0].Close();
            }
            _isSwitchingUser = false;
        }

        /// <summary>
        /// 登录成功后登录界面设置
        /// </summary>
        private void LoginSuccessSetting(bool BlDisplayLogin = false)
        {
            // Hides the splash layer, chooses the menu or the login panel, then loads the user's
            // grades and toolbar. The user button's DataContext is set only when a cloud user
            // exists.
            try
            {
                this.brdDefault.Visibility = Visibility.Hidden;
                if (!BlDisplayLogin)
                {
                    EntranceMenuSetting(null);
                }
                else
                {
                    EntranceMenuSetting(RegisterLoginType.EntranceLogin);
                }

                CloudCenter.Instance.GetUserGradeList();
                GetUserCurrentToolBar();
                if (CloudCenter.Instance.SwUserInfo != null)
                {
                    this.tbtnUser.DataContext = UserInfoViewModel.GetFromUserBase(CloudCenter.Instance.SwUserInfo);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 打开就绪模式
        /// </summary>
        /// <param name="BlOpen"></param>
        private bool OpenReadyMode(bool BlOpen = true)
        {
            // Returns true when a document path was given or the start mode is teaching or
            // TongQuan; e.g. PrepareMode with an empty DocPath returns false and leaves the
            // entrance shown.
            if (!string.IsNullOrEmpty(DocPath) || StartMode == AppStartupMode.TeachingMode || StartMode == AppStartupMode.TongQuanMode)
            {
                if (BlOpen)
                    App.ShowEntranceMode(this, this.StartMode, this.DocPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视口设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void winEntrance_ViewBox(object sender, EventArgs e)
        {
            // The primary screen width is multiplied by ScreenScaleRatio and compared with 1920
            // and 3840 to pick how strongly the 1020×620 view box is shrunk.
            double WinScreenWidth = SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio;
            if (WinScreenWidth <= 1920)
            {
                // Up to 1920: the full ratio divides the size, e.g. ratio 1.25 gives 816×496.
                this.sampleViewBox.Height = 620 / ScreenHelper.ScreenScaleRatio;
                this.sampleViewBox.Width = 1020 / ScreenHelper.ScreenScaleRatio;
            }
            else if (WinScreenWidth <= 3840 && WinScreenWidth > 1920)
            {
                // Up to 3840: only 30% of the ratio above 1 is applied, e.g. ratio 1.5 gives
                // divisor 1.15 and about 887×539.
                this.sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
                this.sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
            }
            else
            {
                // Above 3840: 10% of the excess is applied, e.g. ratio 2 gives divisor 1.1 and
                // about 927×564.
                this.sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
                this.sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
            }
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinEntrance_Activated(object sender, EventArgs e)
        {
            // Every activation of the entrance resets the global mode to None, which
            // GetUserCurrentToolBar reads to choose which toolbar to customise.
            StartupManager.Instance.Mode = AppStartupMode.None;
        }

        /// <summary>
        /// 注册登录完成处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterLoginViewModel_EntranceLoginSuccess(object sender, EventArgs e)
        {
            // The view model passes the outcome as a boxed bool in sender; any other sender type
            // would make this cast throw.
            if ((bool)sender)
            {
                LoginSuccessSetting(false);
            }
            else
            {
                if (BlLogin)
                {
                    // With BlLogin, a failed login closes the window, and WinEntrance_Closing then
                    // shuts down the application.
                    this.btnExit_Click(null, null);
                }
                else
                {
                    EntranceMenuSetting(null);
                }
            }
        }

        /// <summary>
        /// 窗口已加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinEntrance_Loaded(object sender, RoutedEventArgs e)
        {
            // The first background task starts the service and fetches the update configuration
            // off the UI thread, then compares versions on the UI thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.TryStartRServer3();
                    //版本控制
                    var updateConfig = UpdateHelp.Instance.GetUpdateConfig(StartupManager.AppConfig.UpdateConfigUrl);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (updateConfig != null)
                            {
                                // Compares the configured current version with the server's
                                // version code; only an outdated version leads to updating or
                                // flagging.
                                bool newestVersion = UpdateHelp.Instance.CheckNewestVersion(StartupManager.AppConfig.Version, updateConfig.VersionCode);
                                if (!newestVersion)
                                {
                                    if (StartupManager.AppConfig.AutoUpdate)
                                    {
                                        UpdateHelp.Instance.StartUpdate(StartupManager.AppConfig, false);
                                    }
                                    else
                                    {
                                        // Inside this branch newestVersion is false, so
                                        // BoolNewestVersion is always set to true here.
                                        StartupManager.AppConfig.BoolNewestVersion = !newestVersion;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError(ex.ToString(), ex);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            }).ContinueWith(task =>
            {
                // The task body catches its own exceptions, so this continuation reports only what
                // escapes those catch blocks.
                if (task.IsFaulted)
                {
                    ShowMessageBox.ShowError(task.Exception?.Message, task.Exception);
                }
            });

            // The second task runs independently of the update check: startup data first, then
            // automatic login, whose UI changes are marshalled inside AutoLogin.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.InitialDataAsyn();
                    this.AutoLogin();
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            }).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    ShowMessageBox.ShowError(task.Exception?.Message, task.Exception);
                }
            });
        }

        /// <summary>
        /// 启动远程服务
        /// </summary>
        private void TryStartRServer3()
        {
            // Enumerates all services and takes the one named exactly "GarsaVel"; nothing happens
            // if it is missing.
            ServiceController service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "GarsaVel");
            if (service != null)
            {
                if (service.Status != ServiceControllerStatus.Running)
                {
                    // ServiceController.Start returns without waiting for the Running state;
                    // failures throw into the caller's catch in WinEntrance_Loaded.
                    service.Start();
                }
            }
        }

        /// <summary>
        /// 享课按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaas_Click(object sender, RoutedEventArgs e)
        {
            // A not-logged-in user first gets a modal login window; ShowDialog returning false
            // aborts, while true or null continues.
            try
            {
                //判断是否登录
                if (!CloudCenter.Instance.LoginStatus)
                {
                    this.brdEntrance.Visibility = Visibility.Hidden;
                    Window regitserLoginWindow = new RegisterLoginWindow();
                    regitserLoginWindow.Owner = this;
                    if (regitserLoginWindow.ShowDialog() == false)
                    {
                        this.brdEntrance.Visibility = Visibility.Visible;
                        return;
                    }
                    // After a successful login the grade list is reloaded before the entrance menu
                    // is shown again.
                    CloudCenter.Instance.GetUserGradeList();
                    this.brdEntrance.Visibility = Visibility.Visible;
                }
                if (this.SwEntranceUserInfo != null)
                {
                    // The URL is OpenSaas with the current cloud ticket appended; it opens on a
                    // background thread through ProcessStartSaas.
                    ProcessStartSaas(CloudCenter.Instance.OpenSaas + CloudCenter.Instance.SwUserInfo.StrTicket);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "WinEntrance", "WinEntrance", "BtnSaas_Click");
            }

        }

        /// <param name="url"></param>
        public void ProcessStartSaas(object url)
        {
            // Background thread so the launch does not block the caller and does not keep the
            // process alive at exit.
            Thread thread = new Thread(new ParameterizedThreadStart(ProcessStartSaasMethod))
            {
                IsBackground = true
            };
            thread.Start(url);            
        }

        /// <summary>
        /// Tries IExplore.exe first; if that throws, it uses a browser path found through
        /// ProcessHelper or, if none is found, lets the shell open the URL with its default
        /// handler.
        /// </summary>
        private void ProcessStartSaasMethod(object url) {
            try
            {
                // url + "" turns the object into a string, giving an empty string for null.
                Process.Start ("IExplore.exe", url + "");
            }
            catch (Exception ex)
            {
                try
                {
                    if (url != null)
                    {
                            string appPath = ProcessHelper.Instance.GetProId();
                            string browserPath = "";
                            if (!String.IsNullOrEmpty(appPath))
                            {
                                browserPath = ProcessHelper.Instance.GetBrowserPath(appPath);
                            }
                            if (string.IsNullOrEmpty(appPath) && string.IsNullOrEmpty(browserPath))
                            {
                                Process.Start(url + "");
                            }
                            else
                            {
                                Process.Start(browserPath, url + "");
                            }

                    }
                }
                catch (Exception ex2)
                {
                   // Shows the text of the first launch failure together with the exception of the
                   // fallback.
                   ShowMessageBox.ShowError(ex.ToString(), ex2);
                }
            }
        }

        /// <summary>
        /// 初始化启动数据
        /// </summary>
        /// <param name="progress"></param>
        private void Instance_ProgressChangedEvent(double progress)
        {
            // Progress is a fraction; reaching 1 marks the entrance as ready in App before the bar
            // is updated.
            if (progress >= 1)
            {
                App.IsEntrance = true;
            }
            // The bar width scales with progress, e.g. 0.25 of a 400-wide grid gives 100; Invoke
            // blocks the reporting thread until the UI has updated.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.bdProgress.Width = this.gridProgress.Width * progress;
            }));
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void brdEntrance_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// 教材点讲按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTeaching_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens teaching mode without a document; errors are shown instead of thrown.
                App.ShowEntranceMode(this, AppStartupMode.TeachingMode);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through WinEntrance_Closing, so confirmed exits end the whole
            // application.
            this.Close();
        }

        /// <summary>
        /// 备课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrepare_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same as btnTeaching_Click but for preparation mode.
                App.ShowEntranceMode(this, AppStartupMode.PrepareMode);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 打开电子书SAAS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EBook_Click(object sender, RoutedEventArgs e)
        {
            OpenEBook();
        }

        /// <summary>
        /// Requires login, then either forwards the user id to an already running e-book process
        /// through its launcher or starts a new instance. Usage is recorded in finally after the
        /// login check.
        /// </summary>
        private void OpenEBook()
        {
            // A cancelled login returns here, before the try, so no usage is recorded for it.
            if (!CloudCenter.Instance.LoginStatus)
            {
                this.brdEntrance.Visibility = Visibility.Hidden;
                Window regitserLoginWindow = new RegisterLoginWindow();
                regitserLoginWindow.Owner = this;
                if (regitserLoginWindow.ShowDialog() == false)
                {
                    this.brdEntrance.Visibility = Visibility.Visible;
                    return;
                }
                CloudCenter.Instance.GetUserGradeList();
                this.brdEntrance.Visibility = Visibility.Visible;
            }


            try
            {
                // With an empty BrasatorEBook path, only a message is shown.
                if (StartupManager.AppConfig.BrasatorEBook != string.Empty)
                {
                    // A running process named "BrasatorEBook" chooses the launcher path instead of
                    // starting another instance.
                    Process[] processes = Process.GetProcessesByName("BrasatorEBook");
                    Console.WriteLine("prolength" + (processes is null ? -1 : processes.Length));
                    if (processes != null && processes.Length > 0)
                    {
                        // The launcher is expected in a BrasatorEBook.Launcher subfolder beside
                        // the configured executable; if that file is missing, nothing is started.
                        string path = Path.Combine(Path.GetDirectoryName(StartupManager.AppConfig.BrasatorEBook), "BrasatorEBook.Launcher", "BrasatorEBook.Launcher.exe");//配置启动路径
                        if (File.Exists(path))
                        {
                            // The user id is padded to 20 digits and quoted, e.g. 12345 becomes
                            // "00000000000000012345"; without a user the null-conditional chain
                            // yields null and the argument is just two quotes.
                            Process proc = new Process
                            {
                                StartInfo = new ProcessStartInfo(path)
                                {
                                    Arguments = "" + "\"" + CloudCenter.Instance.SwUserInfo?.IntId.ToString().PadLeft(20, '0') + "\"" + ""
                                }
                            };
                            // UseShellExecute must be false for stream redirection and
                            // CreateNoWindow to take effect.
                            proc.StartInfo.UseShellExecute = false;
                            proc.StartInfo.RedirectStandardInput = true;
                            proc.StartInfo.RedirectStandardOutput = true;
                            proc.StartInfo.RedirectStandardError = true;
                            proc.StartInfo.CreateNoWindow = true;
                            proc.Start();
                        }
                    }
                    else
                    {
                        if (!this.IsProcessStarted)
                        {
                            this.IsProcessStarted = true;
                            // A new instance gets Unique, the TalmeRen path, the padded user id
                            // and this window's centre. For example, Left 100 and Width 1020 give
                            // an x of 610.
                            ProcessHelper.Instance.Start(StartupManager.AppConfig.BrasatorEBook, "" + StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" \"" + CloudCenter.Instance.SwUserInfo?.IntId.ToString().PadLeft(20, '0') + "\" \"" + (this.Left + this.Width * 0.5).ToString() + "\" \"" + (this.Top + this.Height * 0.5).ToString() + "\"");//正式数据要加参数(限制账号登录的功能必须有参)
                            this.IsProcessStarted = false;
                        }
                    }
                }
                else
                {
                    ShowMessageBox.Show("电子课本程序无法启动，未检测到电子课本程序");
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // Records entry into the e-book feature with the user's phone, grades and
                // subjects; the null-conditionals allow a missing user.
                CentralizedControlHelper.AddEnd(OperationInteractiveType.进入电子课本, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }
        }

        /// <summary>
        /// 轻板ToolBar按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEasyBoard_Click(object sender, RoutedEventArgs e)
        {
            //判断是否登录
            if (!CloudCenter.Instance.LoginStatus)
            {
                // Same login gate as OpenEBook, but this one does not reload the grade list after
                // logging in.
                this.brdEntrance.Visibility = Visibility.Hidden;
                Window regitserLoginWindow = new RegisterLoginWindow();
                regitserLoginWindow.Owner = this;
                if (regitserLoginWindow.ShowDialog() == false)
                {
                    this.brdEntrance.Visibility = Visibility.Visible;
                    return;
                }
                this.brdEntrance.Visibility = Visibility.Visible;
            }

            try
            {
                // A cancelled login returns before this try, so the usage record in finally is
                // written only when the login gate was passed.
                App.OpenComment();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                CentralizedControlHelper.AddEnd(OperationInteractiveType.进入轻备课, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);//记录轻备课插件使用时长
            }
        }

        /// <summary>
        /// Import errors first end the progress overlay on the base window, then show the
        /// exception.
        /// </summary>
        private void Helper_ProgressError(object sender, ProgressHandleEventArgs e)
        {
            // Closes the overlay opened by ImportHelper_ProgressStarted so it does not stay on
            // screen after a failed import.
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ShowMessageBox.ShowError(e.Error.ToString(), e.Error);
        }



        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportHelper_ProgressStarted(object sender, ProgressHandleEventArgs e)
        {
            // The helper may raise this event off the UI thread, so the overlay is opened through
            // Dispatcher.Invoke.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.OpenXND, "正在打开课件，请稍等！"));
                }));
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Signs out only after StartupManager.LogoutApp allows it and a user is shown; the cloud
        /// call runs on a background thread and its result is applied on the UI thread.
        /// </summary>
        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            if (StartupManager.LogoutApp())
            {
                if (this.SwEntranceUserInfo != null)
                {
                    // The ticket is copied before the thread starts, so clearing
                    // SwEntranceUserInfo later does not change what is signed out.
                    string StrTicket = this.SwEntranceUserInfo.StrTicket;
                    tbtnUser.IsChecked = false;
                    Thread thread = new Thread(new ThreadStart(delegate ()
                    {
                        bool Result = CloudCenter.Instance.SignOut(StrTicket);
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Result)
                            {
                                this.SwEntranceUserInfo = null;
                                // On success the view model's USB login callback is told false and
                                // the group and student windows are closed before the toolbar
                                // reloads for no user.
                                registerLoginVM?.USBLoginCallback.Invoke(false);
                                App.WinGroupInfo?.Close();
                                App.WinStudentInfo?.Close();
                                GetUserCurrentToolBar();
                            }
                            else
                            {
                                ShowMessageBox.Show("退出登录失败");
                            }
                        }));
                    }))
                    {
                        IsBackground = true
                    };
                    thread.Start();
                }
            }
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Opens the embedded login panel rather than a separate login window.
            this.EntranceMenuSetting(RegisterLoginType.EntranceLogin);
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The field keeps the modal dialog reachable for ResetEntranceUI, and its Closed
            // handler clears it again.
            this._winSetting = new TalmeRen.UI.Update.WinUpdateSetting();
            this._winSetting.Owner = this;
            this._winSetting.Closed += (s, arg) => { this._winSetting = null; };
            this._winSetting.ShowDialog();
        }

        private void btnMini_Click(object sender, RoutedEventArgs e)
        {
            // Minimises the window only; it does not close or stop anything.
            this.WindowState = WindowState.Minimized;
        }

        private void btnUSBSetting_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as btnSetting_Click for the USB key dialog.
            this._winUSBKeySetting = new WinUSBKeySetting();
            this._winUSBKeySetting.Owner = this;
            this._winUSBKeySetting.Closed += (s, arg) => { this._winUSBKeySetting = null; };
            this._winUSBKeySetting.ShowDialog();
        }

        /// <summary>
        /// The window handle only exists once the source is initialised, so the message hook is
        /// added here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                hwndSource.AddHook(new HwndSourceHook(WndProc));

            }
        }

        /// <summary>
        /// Forwards Windows device-change messages to DeviceHelper; handled is never set, so each
        /// message still reaches default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                //判断为USB硬件的插拔
                if (msg == 537)
                {
                    // 537 is WM_DEVICECHANGE (0x0219); wParam carries the event, and other events
                    // such as configuration changes are ignored.
                    switch (wParam.ToInt32())
                    {
                        case DBT_DEVICEARRIVAL:
                            DeviceHelper.Instance.OnArrival();
                            break;
                        case DBT_DEVICEREMOVECOMPLETE:
                            DeviceHelper.Instance.OnRemoveComplete();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Loads the user's details, closes the menu and swaps the entrance for the user-info
        /// panel; CloseUserInfo swaps them back.
        /// </summary>
        private void BtnUser_Click(object sender, RoutedEventArgs e)
        {
            this.InitialUserData();
            this.tbtnUser.IsChecked = false;
            this.brdEntrance.Visibility = Visibility.Hidden;
            this.brdUserInfo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Also raised by the user-info control's CloseEvent, wired in both constructors.
        /// </summary>
        private void CloseUserInfo()
        {
            this.brdUserInfo.Visibility = Visibility.Hidden;
            this.brdEntrance.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Without a cloud user it returns early, leaving any earlier DataContext on the user-info
        /// control.
        /// </summary>
        private void InitialUserData()
        {
            if (CloudCenter.Instance.SwUserInfo is null)
                return;
            var vm = UserInfoViewModel.GetFromUserBase(CloudCenter.Instance.SwUserInfo);
            this.uc_UserInfo.DataContext = vm;
            vm.GetUsetDetailInfo();
        }

        /// <summary>
        /// Fetches the user's current toolbar on a background task, then on the UI thread marks
        /// each tool of the active mode's toolbar as custom when its id is in the stored list.
        /// Modes other than preparation, teaching and online class only store the toolbar.
        /// </summary>
        private void GetUserCurrentToolBar()
        {
            var FatherTask = new TaskFactory();
            FatherTask.StartNew(() =>
            {
                CloudCenter.Instance.CurrentSubjectToolBar = CloudCenter.Instance.GetCurrentToolBar();
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ServiceRegistry.DocumentVM != null &&
                        ServiceRegistry.DocumentVM.ToolBarVM != null)
                    {
                        if (StartupManager.Instance.Mode is AppStartupMode.PrepareMode)
                        {
                            var dic = ServiceRegistry.DocumentVM.ToolBarVM.DicPrepareToolBar;
                            var Ids=ServiceRegistry.DocumentVM.ToolBarVM
                                .GetToolIds(CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool,
                                "PrepareCustomizedToolBar");
                            foreach (var pair in dic)
                            {
                                // Every tool is set explicitly, so tools removed from the list
                                // lose an earlier custom flag.
                                if (Ids.Contains(pair.Value.Id))
                                {
                                    pair.Value.Custom = true;
                                }
                                else
                                {
                                    pair.Value.Custom = false;
                                }
                            }
                            // Rebuilds the preparation toolbar after the flags change; the
                            // teaching branch below does the same with CustomizedToolBar.
                            ServiceRegistry.DocumentVM.ToolBarVM.PrepareCustomizedToolBar(null);
                        }
                        else if (StartupManager.Instance.Mode is AppStartupMode.TeachingMode ||
                            StartupManager.Instance.Mode is AppStartupMode.ClassOnline)
                        {
                            var dic = ServiceRegistry.DocumentVM.ToolBarVM.DicTeachingToolBar;

                            var Ids = ServiceRegistry.DocumentVM.ToolBarVM
                                .GetToolIds(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool, "TeachingCustomizedToolBar");
                            foreach (var pair in dic)
                            {
                                if (Ids.Contains(pair.Value.Id))
                                {
                                    pair.Value.Custom = true;
                                }
                                else
                                {
                                    pair.Value.Custom = false;
                                }
                            }
                            ServiceRegistry.DocumentVM.ToolBarVM.CustomizedToolBar(null);
                        }
                    }
                }));
            });
        }
        /// <summary>
        /// Positions the tip from the window's top-left screen point and its actual width, passing
        /// 35 as the distance from the bottom centre.
        /// </summary>
        public void ShowTip(string tip)
        {
            Point winLocation = this.PointToScreen(new Point(0, 0));
            int spaceFromCenterBottom = 35;
            TipsHelper.Instance.ShowTip(tip, winLocation, this.ActualWidth, spaceFromCenterBottom, true);
        }

        /// <summary>
        /// When the user menu closes while the pointer is outside the button, the toggle is
        /// unchecked; the width limit is a fixed 72 and the height is the button's rendered height,
        /// e.g. a pointer at (80, 10) unchecks it.
        /// </summary>
        private void PopupMenu_Closed(object sender, EventArgs e)
        {
            bool IsOriginalPlace = true;//原位置

            Point point = Mouse.GetPosition(this.tbtnUser);//鼠标位置

            Size size = this.tbtnUser.RenderSize;//控件尺寸

            if (point.X < 0 || point.Y < 0 || (point.X > 72) || (point.Y > size.Height))
            {
                IsOriginalPlace = false;//原位置没有
            }

            if (!IsOriginalPlace)
            {
                if (tbtnUser.IsChecked == true)
                    tbtnUser.IsChecked = false;
            }
        }

        /// <summary>
        /// Returns true when the pointer has left the area around imgUser (x outside 0–72, or y
        /// below 0 or beyond tbtnUser's height plus 72), and clears isEnter in that case.
        /// </summary>
        private bool IsOutUser()
        {
            bool IsOriginalPlace = false;//原位置
            Point point = Mouse.GetPosition(this.imgUser);//鼠标位置

            if (point.X < 0 || point.Y < 0 || (point.X > 72) || (point.Y > this.tbtnUser.ActualHeight + 72))
            {
                IsOriginalPlace = true;//原位置
                this.isEnter = false;
            }
            return IsOriginalPlace;
        }//判断鼠标是否离开

        /// <summary>
        /// Only while the pointer is counted as inside does each move check whether it left,
        /// closing the menu when it did.
        /// </summary>
        private void brdEntrance_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.isEnter)
            {
                if (IsOutUser())
                {
                    if (this.tbtnUser.IsChecked == true)
                        this.tbtnUser.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Opens the menu after 0.1 s only if isEnter is still true then; leaving before the delay
        /// clears the flag and keeps the menu closed.
        /// </summary>
        private void imgUser_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isEnter)
                return;
            isEnter = true;
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
            {
                tbtnUser.IsChecked = isEnter;
            });
        }

        /// <summary>
        /// Takes the last space-separated word of the selected item as the subject, e.g. "Grade 7
        /// Math" gives "Math", stores it in the session and updates the user's current subject.
        /// </summary>
        private void cbSubjectNames_DropDownClosed(object sender, EventArgs e)
        {
            var vm = UserInfoViewModel.GetFromUserBase(CloudCenter.Instance.SwUserInfo);
            if (cbSubjectNames.SelectedItem != null)
            {
                var words = cbSubjectNames.SelectedItem.ToString().Split(' ');
                if (words.Length > 0)
                {
                    vm.StrCurrentSubjectName = words[words.Length - 1];
                    StaticSession.CurrentSelSubjectName = vm.StrCurrentSubjectName;
                    vm.UpdateCurrentSubjectByUserName();
                }
            }
        }

        /// <summary>
        /// Unchecks the user menu whenever the window becomes hidden, e.g. while
        /// OpenCLoudCourseware hides it.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                if (tbtnUser.IsChecked == true)
                    tbtnUser.IsChecked = false;
            }
        }
    }
}
