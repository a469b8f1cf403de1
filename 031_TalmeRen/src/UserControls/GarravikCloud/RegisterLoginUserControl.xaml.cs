/*
 * Drives the cloud login panel, which offers password or verification-code login on tabs, WeChat
 * QR login polled by a timer, and login by a key file on an inserted USB drive. On Loaded the
 * control takes the RegisterLoginViewModel from DataContext and gives it two callbacks. These let
 * the view model refill the password box and report USB login results back. USB listening is
 * switched on and off through DeviceHelper.Instance.Arrival. The QR path shares DTimer and
 * spanPassTime between the toggle, the refresh button and the tick handler.
 */
using System;
using System.IO;
using TalmeRen.Cloud;
using TalmeRen.ExMessageBox;
using TalmeRen.ViewModels.Cloud;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TalmeRen.Utilities;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// RegisterLoginUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterLoginUserControl : UserControl
    {
        /// <summary>
        /// Stays null until Loaded finds a RegisterLoginViewModel in DataContext; handlers that use
        /// it without ?. rely on that having happened.
        /// </summary>
        private RegisterLoginViewModel RegisterLoginVM;
 
        public RegisterLoginUserControl()
        {
            InitializeComponent();
            // InitEvent hooks Loaded, which fetches the view model, and InitData creates DTimer
            // before any QR toggle can start it.
            InitEvent();
            InitData();
        }

        private void RegisterLoginUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first matching DataContext is kept, but the two callbacks are assigned
            // again on every Loaded.
            if (RegisterLoginVM == null && DataContext is RegisterLoginViewModel)
                RegisterLoginVM = (RegisterLoginViewModel)DataContext;

            if (RegisterLoginVM != null)
            {
                RegisterLoginVM.RememberedPasswordCallback = RememberedPassword;
                RegisterLoginVM.USBLoginCallback = USBLoginExcuted;
            }
        }

        /// <summary>
        /// 最小化窗口
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
                window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 回车登录
        /// </summary>
        private void RegisterLoginUserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The selected tab picks the mode string passed to LoginCommand: index 0 means
                // password login, and any other index means verification-code login.
                if (tabLogin.SelectedIndex == 0)
                    RegisterLoginVM?.LoginCommand.Execute("PasswordLogin");
                else
                    RegisterLoginVM?.LoginCommand.Execute("VerificationCodeLogin");
            }
        }

        /// <summary>
        /// 开始监听USB插入
        /// </summary>
        public void InitialUsbEvent()
        {
            DeviceHelper.Instance.Arrival += Instance_Arrival;
        }

        /// <summary>
        /// 停止监听USB插入
        /// </summary>
        public void RemoveUsbEvent()
        {
            DeviceHelper.Instance.Arrival -= Instance_Arrival;
        }

        #region 窗体数据初始化

        /// <summary>
        /// 事件关联
        /// </summary>
        private void InitEvent()
        {
            btnMinimize.Click += btnMinimize_Click;
            Loaded += RegisterLoginUserControl_Loaded;
            KeyDown += RegisterLoginUserControl_KeyDown;
        }


        /// <summary>
        /// 数据初始化
        /// </summary>
        private void InitData()
        {
            // A 3-second interval polls the QR login state about 20 times a minute.
            DTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            DTimer.Tick += DTimer_Tick;
        }
        #endregion
        #region USB登录

        /// <summary>
        /// USB登录
        /// </summary>
        private void USBLoginExcuted(bool BlSuccess)
        {
            // On failure the handler is removed before it is added, so at most one Arrival
            // subscription exists and one insertion cannot start two logins.
            if (BlSuccess)
            {
                //登录成功移除
                DeviceHelper.Instance.Arrival -= Instance_Arrival;
            }
            else
            {
                //登录失败继续监听
                DeviceHelper.Instance.Arrival -= Instance_Arrival;
                DeviceHelper.Instance.Arrival += Instance_Arrival;
            }
        }
        #endregion
        #region 密码框密码处理

        /// <summary>
        /// 显示密码框中的密码数据
        /// </summary>
        public void RememberedPassword()
        {
            // PasswordBox.Password cannot be bound in WPF, so the view model calls this to push
            // the remembered password into the box or to clear it.
            if (RegisterLoginVM != null && RegisterLoginVM.loginModel.BlRemember)
            {
                // Assigning Password raises PasswordChanged, which forwards to
                // PasswordChangedCommand, so the value is written only when it differs.
                if (pbHiddenPwd.Password != RegisterLoginVM.loginModel.StrPassword)
                {
                    pbHiddenPwd.Password = RegisterLoginVM.loginModel.StrPassword;
                }
            }
            else
            {
                pbHiddenPwd.Password = string.Empty;
            }
        }

        /// <summary>
        /// 密码框内容交给PasswordChangedCommand，它按密码框名称取值
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RegisterLoginVM?.PasswordChangedCommand.Execute(sender);
        }

        /// <summary>
        /// 选中记住的账号交给LoginHistorySelectionCommand，它在下拉打开时按选中项填入记住的密码
        /// </summary>
        private void cbxLoginUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RegisterLoginVM?.LoginHistorySelectionCommand.Execute(sender);
        }
        #endregion

        #region USB登录代码

        /// <summary>
        /// 事件驱动
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The device event arguments.</param>
        private void Instance_Arrival(object sender, Utilities.ExEventArgs.DeviceEventArgs e)
        {
            try
            {
                if (e == null || e.DriveInfo == null)
                    return;
                // Listening stops before the drive is read, so another insertion during this
                // attempt cannot start a second login.
                DeviceHelper.Instance.Arrival -= Instance_Arrival;
                USBLogin(e.DriveInfo);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        /// <summary>
        /// USB登录
        /// </summary>
        /// <param name="driveInfo"></param>
        private void USBLogin(System.IO.DriveInfo driveInfo)
        {
            string KEY = "";
            // Looks for a file named EDUKEY at the drive root; its decrypted content is the only
            // credential sent, under the mode "USBLogin".
            string KeyFilePath = IOHelper.Instance.CombinePath(driveInfo.RootDirectory.FullName, "EDUKEY");
            if (IOHelper.Instance.ExistsFile(KeyFilePath))
            {
                KEY = EncryptionHelper.Decrypt(IOHelper.Instance.Read(KeyFilePath));
                //停止监听USB插入
                USBLoginExcuted(true);
                //线程进行数据请求
                new Thread(() =>
                {
                    //0.登录云平台
                    var UserInfo = CloudCenter.Instance.Login(new string[] { KEY }, "USBLogin");
                    // The login call runs on a background thread, and its result is handled
                    // through the Owner window's dispatcher. That puts LoginSuccess, the message
                    // box and the re-subscription on the UI thread. A Code of 200 counts as
                    // success; otherwise the server message is shown if there is one, and
                    // listening resumes.
                    RegisterLoginVM?.Owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (UserInfo != null && UserInfo.Code == 200)
                        {
                            RegisterLoginVM.LoginSuccess();
                        }
                        else
                        {
                            if (UserInfo != null)
                                ShowMessageBox.Show(UserInfo.Msg);
                            USBLoginExcuted(false);
                        }
                    }));
                })
                { IsBackground = true }.Start();
            }
        }
        #endregion
        #region 微信系列代码

        /// <summary>
        /// 计时器
        /// </summary>
        DispatcherTimer DTimer { get; set; }
        /// <summary>
        /// Polling time accumulated since the QR code was shown or refreshed; each tick that does
        /// not log in adds DTimer.Interval to it.
        /// </summary>
        TimeSpan spanPassTime;//超时时间设置
        /// <summary>
        /// 显示二维码
        /// </summary>
        private void togBtnShowImage(object sender, RoutedEventArgs e)
        {
            // Unchecking returns to the password tabs and stops polling. Checking requests a QR
            // code only if none is loaded yet, resets the elapsed time, shows the QR panel and
            // starts polling.
            if (tgbShowImage.IsChecked == false)
            {
                img1.Visibility = Visibility.Visible;
                tabLogin.Visibility = Visibility.Visible;
                img2.Visibility = Visibility.Hidden;
                v_login.Visibility = Visibility.Hidden;
                //关闭定时器
                this.DTimer.Stop();
                return;
            }
            if (RegisterLoginVM.ImageSourceImage == null)
            {
                //2.请求服务器，获取微信登录信息与二维码图片路径
                RegisterLoginVM.LoginByQrCodeWeChat();
            }
            spanPassTime = TimeSpan.Zero;//初始化
            img1.Visibility = Visibility.Hidden;
            tabLogin.Visibility = Visibility.Hidden;
            img2.Visibility = Visibility.Visible;
            v_login.Visibility = Visibility.Visible;
            //开启定时器
            this.DTimer.Start();
        }
        /// <summary>
        /// 刷新二维码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRwfreshNewQr(object sender, RoutedEventArgs e)
        {
            // Used after the timeout. It requests a new code, hides the refresh button, restores
            // full opacity and restarts polling; spanPassTime was already reset when the timeout
            // fired.
            RegisterLoginVM.LoginByQrCodeWeChat();
            btnRefresh.Visibility = Visibility.Hidden;
            this.DTimer.Start();
            imgShowOpacity.Opacity = 1;
        }
        /// <summary>
        /// 定时扫描登录状态，是否已经扫码登录
        /// </summary>
        private void DTimer_Tick(object sender, EventArgs e)
        {
            // Polling runs unless the toggle is checked and the user is already logged in. Each
            // tick asks the view model for the WeChat ticket and replaces SwUserInfo with the user
            // info fetched for it. LoginStatus then decides whether the tick counts as logged in.
            if (tgbShowImage.IsChecked != true || !CloudCenter.Instance.LoginStatus)
            {
                //1.获取微信登录信息
                string ticket = RegisterLoginVM.LoginWeChatState();
                //2.获取登录后用户个人信息
                CloudCenter.Instance.SwUserInfo = CloudCenter.Instance.GetUserInfoByTicket(ticket);
                if (CloudCenter.Instance.LoginStatus)
                {
                    img1.Visibility = Visibility.Visible;
                    tabLogin.Visibility = Visibility.Visible;
                    img2.Visibility = Visibility.Hidden;
                    v_login.Visibility = Visibility.Hidden;
                    tgbShowImage.IsChecked = false;
                    CloudCenter.Instance.SwUserInfo.StrTicket = ticket;
                    spanPassTime = TimeSpan.Zero;//初始化
                    //登录成功
                    RegisterLoginVM.LoginSuccess();
                    //关闭定时器
                    DTimer.Stop();
                    return;
                }
                spanPassTime = spanPassTime.Add(DTimer.Interval);
                // With 3-second ticks, 100 failed ticks make 300 seconds, which is not over 5
                // minutes. The code therefore greys out and the refresh button appears on the
                // 101st tick, at 303 seconds.
                if (spanPassTime > TimeSpan.FromMinutes(5))
                {
                    imgShowOpacity.Opacity = 0.3;
                    btnRefresh.Visibility = Visibility.Visible;
                    spanPassTime = TimeSpan.Zero;//初始化
                    //关闭定时器
                    DTimer.Stop();
                }
            }
        }
        #endregion
    }
}
