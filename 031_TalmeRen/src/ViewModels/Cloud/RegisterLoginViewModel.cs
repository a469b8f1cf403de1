/*
 * Runs the logic behind a WPF window that handles password login, verification-code login, WeChat
 * QR login, multi-step registration and password recovery against CloudCenter. Each command
 * handler checks the relevant model with CheckData, then makes the network call on a background
 * thread or task and posts results back through Owner.Dispatcher. Remembered accounts are kept in
 * the CloudSettings.xml file, at most eight, with the user name and password encrypted.
 * GetLoginHistory mirrors that file into LoginHistoryList, and GetRememberedPassword copies one
 * entry into loginModel. Registration cascades region, province, city, area and school choices,
 * and each list setter clears the levels below it. Success either raises EntranceLoginSuccess or
 * sets the owner's DialogResult, depending on loginType.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.Entity.RegionInfo;
using TalmeRen.Entity.RegisterLogin;
using TalmeRen.Enumerates;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using BrasatorLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using TalmeRen.Cloud;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Cloud.QrCode;
using TalmeRen.ExMessageBox;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 登录注册界面逻辑
    /// </summary>
    public class RegisterLoginViewModel : NotificationObject
    {
        /// <summary>
        /// 记住的密码记录委托
        /// </summary>
        public Action RememberedPasswordCallback;

        /// <summary>
        /// Raised with a null sender and null arguments each time OpenNewWindow_Excuted switches
        /// pages. It fires before the page-specific clearing runs, so subscribers can reset
        /// view-side state such as password boxes first.
        /// </summary>
        public event EventHandler ClearDataCallback;

        /// <summary>
        /// 更新用户信息
        /// </summary>
        public static Action<RegisterLoginType> UpdateUserInfoCallback;
        /// <summary>
        /// Invoked with true as soon as a login command receives a string parameter, which is
        /// before validation runs. It is invoked with false on the owner's dispatcher when a
        /// password or code login fails. A subscriber can therefore see true followed by nothing
        /// when validation itself rejects the input.
        /// </summary>
        public Action<bool> USBLoginCallback;

        /// <summary>
        /// 登录中委托
        /// </summary>
        public Action LoginingBegin { get; set; }

        /// <summary>
        /// 登录结束委托
        /// </summary>
        public Action LoginingStop { get; set; }

        /// <summary>
        /// 云平台界面关闭回传结果
        /// </summary>
        public event EventHandler<EventArgs> EntranceLoginSuccess;

        /// <summary>
        /// 登录内容
        /// </summary>
        public LoginModel loginModel { get; set; }
        /// <summary>
        /// 登录内容
        /// </summary>
        public LoginModel VerificationCodeloginModel { get; set; }

        /// <summary>
        /// 注册内容
        /// </summary>
        public RegisterModel registerModel { get; set; }

        /// <summary>
        /// 找回密码内容
        /// </summary>
        public SWRetrievePassword SwRetrievePasswordModel { get; set; }

        /// <summary>
        /// 持有窗口句柄
        /// </summary>
        public Window Owner;

        /// <summary>
        /// 登录窗口类型
        /// </summary>
        public RegisterLoginType loginType;


        /// <summary>
        /// 云信息界面ViewModel
        /// </summary>
        public CloudMessageViewModel cloudMessageViewModel { get; set; }

        /// <summary>
        /// 最大记住登录历史次数
        /// </summary>
        const int MaxLoginHistory = 8;

        /// <summary>
        /// 连接学校云平台管理窗口
        /// </summary>
        /// <param name="win">当前窗口句柄</param>
        /// <param name="loginType">窗口类型</param>
        public RegisterLoginViewModel(Window win, RegisterLoginType loginType)
        {
            // Owner and loginType must be set before InitData runs. GetRememberedPassword, reached
            // from InitData, starts a task that later dispatches through Owner.Dispatcher.
            this.Owner = win;
            this.loginType = loginType;

            // Builds the commands and models and loads the remembered accounts, so the fields are
            // filled before the view binds to them.
            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitCommand()
        {
            // The command properties raise no change notification, so they have to exist before
            // the view reads them. InitData calls this first, from the constructor. Calling it
            // again replaces each instance, and a view already bound keeps the old ones.
            LoginCommand = new DelegateCommand<object>(LoginCmd_Excuted);
            LoginHistorySelectionCommand = new DelegateCommand<object>(LoginHistorySelectionCommand_Excuted);
            DeleteLoginHistoryCommand = new DelegateCommand<object>(DeleteLoginHistory_Excuted);
            ExitCommand = new DelegateCommand(ExitCmd_Excuted);
            MinimizedCommand = new DelegateCommand(Minimized_Excuted);
            OpenNewWindowCommand = new DelegateCommand<object>(OpenNewWindow_Excuted);
            NextRememberLoginCommand = new DelegateCommand(NextRememberLogin_Excuted);
            OpenUserProtocolCommand = new DelegateCommand(OpenUserProtocol_Excuted);
            RegisterUserCommand = new DelegateCommand<object>(RegisterUser_Excuted);
            OpenVerificationCodeCommand = new DelegateCommand<object>(OpenVerificationCode_Excuted);

            RetrievePasswordCommand = new DelegateCommand<object>(RetrievePassword_Excuted);
            PasswordChangedCommand = new DelegateCommand<object>(PasswordChanged_Excuted);

            RegionSelectionCommand = new DelegateCommand<object>(RegionSelection_Excuted);
        }

        #region 命令集合

        /// <summary>
        /// 登录命令
        /// </summary>
        public DelegateCommand<object> LoginCommand { get; set; }

        /// <summary>
        /// 退出命令
        /// </summary>
        public DelegateCommand ExitCommand { get; set; }

        /// <summary>
        /// 最小化命令
        /// </summary>
        public DelegateCommand MinimizedCommand { get; set; }

        /// <summary>
        /// 删除登录历史记录命令
        /// </summary>
        public DelegateCommand<object> DeleteLoginHistoryCommand { get; set; }

        /// <summary>
        /// 登录历史记录选择命令
        /// </summary>
        public DelegateCommand<object> LoginHistorySelectionCommand { get; set; }

        /// <summary>
        /// 打开用户协议命令
        /// </summary>
        public DelegateCommand OpenUserProtocolCommand { get; set; }

        /// <summary>
        /// 打开登录、注册、找回密码窗口命令
        /// </summary>
        public DelegateCommand<object> OpenNewWindowCommand { get; set; }

        /// <summary>
        /// 注册命令
        /// </summary>
        public DelegateCommand<object> RegisterUserCommand { get; set; }

        /// <summary>
        /// 获取验证码命令
        /// </summary>
        public DelegateCommand<object> OpenVerificationCodeCommand { get; set; }

        /// <summary>
        /// 找回密码命令
        /// </summary>
        public DelegateCommand<object> RetrievePasswordCommand { get; set; }

        /// <summary>
        /// 密码改变命令
        /// </summary>
        public DelegateCommand<object> PasswordChangedCommand { get; set; }

        /// <summary>
        /// 地区选择命令
        /// </summary>
        public DelegateCommand<object> RegionSelectionCommand { get; set; }

        /// <summary>
        /// 下一步命令
        /// </summary>
        public DelegateCommand NextRememberLoginCommand { get; set; }

        #endregion

        #region 逻辑判断
        /// <summary>
        /// 数据变量值获取命令
        /// </summary>
        /// <param name="obj"></param>
        private void LoginCmd_Excuted(object obj)
        {
            // Any exception from validation or from starting the thread is swallowed, and the
            // command simply returns.
            try
            {
                // The parameter names the login page: "PasswordLogin" or "VerificationCodeLogin".
                // Non-string parameters and other names do nothing.
                if (obj is string)
                {
                    USBLoginCallback?.Invoke(true);

                    string strType = obj.ToString();

                    string strResult = string.Empty;

                    switch (strType)
                    {
                        case "PasswordLogin":
                            loginModel.StrErrorMessage = string.Empty;
                            // CheckData returns the literal "success" or a user-facing message.
                            // Every caller compares against that exact string.
                            strResult = CheckData("PasswordLogin");
                            if (strResult == "success")
                            {
                                // The network login runs off the calling thread. IsBackground lets
                                // the process exit without waiting for it. obj is passed on so
                                // LoginThread takes the same branch.
                                Thread loginThread = new Thread(new ParameterizedThreadStart(LoginThread))
                                {
                                    IsBackground = true
                                };
                                loginThread.Start(obj);
                            }
                            else
                            {
                                loginModel.StrErrorMessage = strResult;

                                // Keeps the typed user name and remember flag but blanks the
                                // password, by routing a rebuilt entry through
                                // GetRememberedPassword.
                                ClearInputValue(obj);
                            }
                            break;
                        case "VerificationCodeLogin":
                            // Stops any running code countdown and restores the button text of the
                            // current page before validating.
                            ResetVerificationCodeText();
                            // The key "VerificationCodelogin" (lower-case l) must match the label
                            // in CheckData exactly, because the switch compares strings
                            // case-sensitively. An unmatched key falls to the default and returns
                            // "success".
                            strResult = CheckData("VerificationCodelogin");
                            // The message is cleared after validation, so a failure below replaces
                            // it and a success leaves it empty.
                            VerificationCodeloginModel.StrErrorMessage = string.Empty;
                            if (strResult == "success")
                            {
                                Thread verificationCodeLoginThread = new Thread(new ParameterizedThreadStart(LoginThread))
                                {
                                    IsBackground = true
                                };
                                verificationCodeLoginThread.Start(obj);
                            }
                            else
                            {
                                VerificationCodeloginModel.StrErrorMessage = strResult;
                            }
                            break;
                        default:
                            return;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 删除登录记录
        /// </summary>
        /// <param name="obj">选中的登录记录参数</param>
        private void DeleteLoginHistory_Excuted(object obj)
        {
            // A direct cast: a null parameter passes through as null and is skipped, while any
            // other type would throw.
            RegisterLoginBase registerLoginHistory = (RegisterLoginBase)obj;
            if (registerLoginHistory != null)
            {
                // With BlDelete set, UpdateXml removes the matching User element and saves without
                // re-adding it. It returns true, or null when anything throws.
                var isSuccess = UpdateXml(registerLoginHistory, XmlHelper.Instance.Load(CloudConfigFile), true);
                if (isSuccess != null)
                {
                    // Rebuilds the list from the file, then fills the login fields from the first
                    // entry. That entry is the most recently written account, or blanks if none
                    // remain.
                    GetLoginHistory();
                    GetRememberedPassword(LoginHistoryList.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// 登录历史记录选择
        /// </summary>
        /// <param name="obj">combobox参数</param>
        private void LoginHistorySelectionCommand_Excuted(object obj)
        {
            // The view passes the ComboBox itself rather than the selected item.
            if (obj != null && obj is ComboBox)
            {
                ComboBox LoginHistoryComboBox = (ComboBox)obj;
                // Only a selection made while the drop-down is open copies an entry into the
                // fields. Selection changes while it is closed, such as those caused by reloading
                // the list, are ignored.
                if (LoginHistoryComboBox.IsDropDownOpen)
                {
                    RegisterLoginBase selRegisterLoginHistory = (RegisterLoginBase)LoginHistoryComboBox.SelectedItem;

                    if (selRegisterLoginHistory != null)
                    {
                        GetRememberedPassword(selRegisterLoginHistory);
                    }
                }
            }
        }

        /// <summary>
        /// 退出按钮关闭
        /// </summary>
        private void ExitCmd_Excuted()
        {
            // In EntranceLogin mode the outcome travels as the boxed sender false with null
            // arguments. The event is raised without a null check, so a subscriber must be
            // attached before this command runs.
            if (loginType == RegisterLoginType.EntranceLogin)
            {
                EntranceLoginSuccess(false, null);
            }
            else
            {
                // Setting DialogResult throws InvalidOperationException when the window was not
                // opened with ShowDialog. The catch then falls back to closing it directly.
                try
                {
                    Owner.DialogResult = false;
                }
                catch (Exception)
                {
                    if (Owner != null)
                    {
                        Owner.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 最小化按钮
        /// </summary>
        private void Minimized_Excuted()
        {
            // Does nothing when no owner window was supplied.
            if (Owner != null)
            {
                Owner.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 打开用户协议窗口
        /// </summary>
        private void OpenUserProtocol_Excuted()
        {
            try
            {
                // The protocol HTML is cached in the temp folder and downloaded only when that
                // file does not exist yet.
                string UserProtocolHtmlPath = GlobalVariables.SWAppPath.TempFilesPath + "\\UserProtocol.html";

                if (!IOHelper.Instance.ExistsFile(UserProtocolHtmlPath))
                {
                    // The file is created before the download. When the download is empty, only a
                    // message is shown, and the window below still opens on the file as created.
                    if (IOHelper.Instance.CreateNewFile(UserProtocolHtmlPath))
                    {
                        string StrUserProtocolHtmlInfo = CloudCenter.Instance.GetUserProtocolData();

                        if (string.IsNullOrEmpty(StrUserProtocolHtmlInfo))
                        {
                            ShowMessageBox.Show("打开用户协议失败");
                        }
                        else
                        {
                            IOHelper.Instance.Write(UserProtocolHtmlPath, StrUserProtocolHtmlInfo);
                        }
                    }
                }

                // Shown modally and owned by the login window, so it stays in front of it.
                Window userProtocolWin = new WinUserProtocol(UserProtocolHtmlPath);
                userProtocolWin.Owner = Owner;
                userProtocolWin.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure, including from file access or the download, is shown with the full
                // exception text.
                ShowMessageBox.ShowError(ex.ToString(), ex);
                return;
            }
        }

        #region 注册

        /// <summary>
        /// 注册命令执行
        /// </summary>
        /// <param name="obj">0:提交注册/-1:上一步/其他:下一步</param>
        private void RegisterUser_Excuted(object obj)
        {
            // The parameter is converted with ToInt32: 0 submits, -1 goes back one page, and any
            // other value tries to go forward.
            int intStep = obj.ToInt32();
            string strResult = string.Empty;
            registerModel.StrErrorMessage = string.Empty;

            if (intStep == 0)
            {
                // Stops the shared code countdown before submitting, and only then validates the
                // phone, code and agreement flag.
                ResetVerificationCodeText();
                strResult = CheckData("RegisterUser");
                if (strResult == "success")
                {
                    // Seconds is captured by the tick closure below. Starting at 3, the display
                    // shows 3S, then 2S, 1S and 0S on successive ticks. At 0 it switches to the
                    // Login page and stops, so the switch happens about three seconds after
                    // success.
                    int Seconds = 3;
                    // A DispatcherTimer belongs to the dispatcher of the thread that creates it.
                    // Creating it here, on the command's thread, means its Tick handlers run there
                    // too.
                    RegisterSuccessWaitTimer = new DispatcherTimer();
                    RegisterSuccessWaitTimer.Interval = TimeSpan.FromSeconds(1);
                    Task.Factory.StartNew(() =>
                    {
                        // The confirm password, equal to the password once RegisterNamePassword
                        // has passed, is hashed by feeding the helper's MD5 output back into it
                        // 10,000 times. Only the final value is sent.
                        string strRegisterPassword = registerModel.StrConfirmPassword;
                        for (int i = 0; i < 10000; i++)
                        {
                            strRegisterPassword = EncryptionHelper.Getmd5(strRegisterPassword);
                        }

                        // The order of this array is the positional contract with RegisterUser,
                        // with 17 entries. They are region id and name, province id and name, city
                        // id and name, area id and name, school id, school name, user name, hashed
                        // password, phone, code, phase id, phase name and school code. The school
                        // id is empty when a new school is created under a typed name; otherwise
                        // both school values come from the selected list item. A null phase yields
                        // null entries.
                        string[] strArrayRegister = new string[]
                        {
                            CurrentSelectionProvince.StrRegionId,
                            CurrentSelectionProvince.StrRegionName,
                            CurrentSelectionProvince.StrProvinceId,
                            CurrentSelectionProvince.StrProvinceName,
                            CurrentSelectionionCity.StrCityId,
                            CurrentSelectionionCity.StrCityName,
                            CurrentSelectionArea.StrAreaId,
                            CurrentSelectionArea.StrAreaName,
                            !string.IsNullOrEmpty(registerModel.StrRegisterSchool) && registerModel.BlCreateSchool ? string.Empty : LstSelectionSchool[registerModel.IntSchoolSelectedIndex].StrSchoolId,
                            !string.IsNullOrEmpty(registerModel.StrRegisterSchool) ? registerModel.StrRegisterSchool : LstSelectionSchool[registerModel.IntSchoolSelectedIndex].StrSchoolName,
                            registerModel.StrUserName,
                            strRegisterPassword,
                            registerModel.StrPhone,
                            registerModel.StrVerificationCode,
                            SelectQueryPhase?.StrId,
                            SelectQueryPhase?.StrPhaseName,
                            registerModel.StrRegisterSchoolCode
                        };

                        // Code 200 means the account was created; any other code carries a message
                        // in Msg.
                        SWResponseMessage responseMessage = CloudCenter.Instance.RegisterUser(strArrayRegister);
                        if (responseMessage != null && responseMessage.Code == 200)
                        {
                            // The result page shown depends on whether the user created a new
                            // school or joined an existing one.
                            if (registerModel.BlCreateSchool)
                            {
                                registerModel.EnumRegisterProcessType = EnumRegisterProcessType.CreateSchoolSuccess;
                            }
                            else
                            {
                                registerModel.EnumRegisterProcessType = EnumRegisterProcessType.JoinSchoolSuccess;
                            }

                            // The countdown is wired and started through the owner's dispatcher,
                            // the thread that owns the timer, because this code runs inside a
                            // task.
                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                registerModel.IntRegisterSuccessWaitTime = Seconds.ToString() + "S";
                                RegisterSuccessWaitTimer.Tick += (o, e) =>
                                {
                                    Seconds--;
                                    registerModel.IntRegisterSuccessWaitTime = Seconds.ToString() + "S";

                                    if (Seconds <= 0)
                                    {
                                        LoginWindowType = RegisterLoginType.Login;
                                        RegisterSuccessWaitTimer.Stop();
                                    }
                                };
                                RegisterSuccessWaitTimer.Start();
                            }));

                            // The school code is cleared so the next registration starts without
                            // it.
                            registerModel.StrRegisterSchoolCode = string.Empty;
                            return;
                        }

                        // A non-200 reply shows its message as an error. A null reply shows
                        // nothing, and the user stays on the page.
                        if (responseMessage != null)
                        {
                            OpenCloudMessageWindow(responseMessage.Msg, false);
                        }
                    });
                    // Returns at once; the outcome arrives later through the task.
                    return;
                }

                // Shows the first validation failure and does not contact the server.
                registerModel.StrErrorMessage = strResult;
                return;
            }

            // Forward path. Page 0 is the region and school step and page 1 is the name and
            // password step. On any other page no case runs, strResult stays empty rather than
            // "success", the page does not advance, and the error text is set to empty.
            if (intStep != -1)
            {
                switch (registerModel.IntRegisterSelectedIndex)
                {
                    case 0:
                        strResult = CheckData("SelectionRegion");
                        // Creating a school also asks the server for permission, synchronously on
                        // this thread. A blank reply means allowed; any other text becomes the
                        // error and blocks the step.
                        if (strResult == "success" && registerModel.BlCreateSchool)
                        {
                            string strAuthResult = CloudCenter.Instance.GetRegisterSchoolAuth(
                                CurrentSelectionProvince.StrRegionId,
                                CurrentSelectionProvince.StrProvinceId,
                                CurrentSelectionionCity.StrCityId,
                                CurrentSelectionArea.StrAreaId,
                                !string.IsNullOrEmpty(registerModel.StrRegisterSchool) ? registerModel.StrRegisterSchool : LstSelectionSchool[registerModel.IntSchoolSelectedIndex].StrSchoolName,
                                SelectQueryPhase?.StrId);
                            if (!string.IsNullOrWhiteSpace(strAuthResult))
                            {
                                strResult = strAuthResult;
                            }
                        }
                        break;
                    case 1:
                        strResult = CheckData("RegisterNamePassword");
                        break;
                }

                if (strResult == "success")
                {
                    // Advances exactly one page when the current page's checks pass.
                    registerModel.IntRegisterSelectedIndex += 1;
                }
                else
                {
                    registerModel.StrErrorMessage = strResult;
                }
            }
            else
            {
                // Only reached when intStep is -1, so this moves back one page.
                registerModel.IntRegisterSelectedIndex += intStep;
            }

            // Clamps the page index so going back from page 0 (0 + -1 = -1) stays on page 0.
            if (registerModel.IntRegisterSelectedIndex < 0)
            {
                registerModel.IntRegisterSelectedIndex = 0;
            }
        }

        #endregion

        /// <summary>
        /// 打开登录、注册、找回密码窗口
        /// </summary>
        /// <param name="obj"></param>
        private void OpenNewWindow_Excuted(object obj)
        {
            // The parameter is the enum member's name as a string, converted by StringToEnum.
            RegisterLoginType RegisterLoginType = obj.ToString().StringToEnum<RegisterLoginType>();
            // Lets the view clear its own state before the target page's data is reset.
            ClearDataCallback?.Invoke(null, null);
            switch (RegisterLoginType)
            {
                case RegisterLoginType.Login:
                    LoginWindowType = RegisterLoginType.Login;

                    // Returning to login clears only the code-login model. The password-login
                    // fields keep the remembered account.
                    VerificationCodeloginModel.ClearData();
                    break;
                case RegisterLoginType.Register:
                    LoginWindowType = RegisterLoginType.Register;

                    // Clears the region, city, area and school selections and the register model,
                    // so every visit starts a new registration.
                    ClearRegisterData();

                    // Region data is fetched at most once per view model while it succeeds. A null
                    // reply leaves SwRegionInfo null, so the next visit to the page tries again.
                    if (SwRegionInfo == null)
                    {
                        Thread thread = new Thread(() =>
                                                   {
                                                       // The network call runs on a background thread. Only
                                                       // the assignments are posted to the owner's
                                                       // dispatcher.
                                                       SWRegionInfo swRegionInfo = CloudCenter.Instance.GetRegionInfo();
                                                       if (swRegionInfo != null)
                                                       {
                                                           Owner.Dispatcher.BeginInvoke(new Action(() =>
                                                           {
                                                               SwRegionInfo = swRegionInfo;
                                                               foreach (var item in SwRegionInfo.LstSwProvince)
                                                               {
                                                                   // Builds a distinct region list from the provinces:
                                                                   // a region id already present is skipped. Two
                                                                   // provinces sharing one region id therefore produce
                                                                   // a single SWRegion entry.
                                                                   if (LstSwRegion.Where(swRegion => swRegion.StrRegionId == item.StrRegionId).Count() <= 0)
                                                                   {
                                                                       LstSwRegion.Add(new SWRegion()
                                                                       {
                                                                           StrRegionId = item.StrRegionId,
                                                                           StrRegionName = item.StrRegionName
                                                                       });
                                                                   }
                                                               }
                                                           }));
                                                       }
                                                   })
                        {
                            IsBackground = true
                        };
                        thread.Start();
                    }
                    break;
                case RegisterLoginType.Retrieve:
                    LoginWindowType = RegisterLoginType.Retrieve;
                    SwRetrievePasswordModel.ClearData();
                    break;
                case RegisterLoginType.WeChatLogin:
                    LoginWindowType = RegisterLoginType.WeChatLogin;
                    break;
                default:
                    break;
            }
            // Runs after LoginWindowType has changed, so it stops the countdown and resets the
            // button text of the page just opened.
            ResetVerificationCodeText();
        }

        #region 协议
        /// <summary>
        /// 下一步
        /// </summary>
        private void NextRememberLogin_Excuted()
        {
            // Validates the password-login fields and, if they pass, writes the account into the
            // history file without contacting the server.
            loginModel.StrErrorMessage = string.Empty;

            string strResult = CheckData("PasswordLogin");

            if (strResult == "success")
            {
                AddLoginHistory();
            }
            else
            {
                loginModel.StrErrorMessage = strResult;
            }

        }
        #endregion

        #region 获取验证码

        /// <summary>
        /// 获取验证码命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void OpenVerificationCode_Excuted(object obj)
        {
            // The view passes the button itself. Its Name selects one of four flows and also keys
            // VerificationCodeTextSetting.
            if (obj is Button)
            {
                Button button = (Button)obj;
                string strMobile = string.Empty;
                string strRegisterMobile = "";
                string strRetrievePasswordMobile = "";
                string strRetrievePasswordEmail = "";
                string strResult = string.Empty;
                switch (button.Name)
                {
                    case "btnLoginVerificationCode":
                        VerificationCodeloginModel.StrErrorMessage = string.Empty;
                        // A button text different from its default means a countdown is running.
                        // Clicks during it are ignored, which limits requests to one per
                        // countdown.
                        if (VerificationCodeloginModel.StrVerificationCodeText != VerificationCodeloginModel.StrDefaultVerificationCodeText)
                        {
                            return;
                        }

                        strResult = CheckData("btnLoginVerificationCode");
                        if (strResult != "success")
                        {
                            VerificationCodeloginModel.StrErrorMessage = strResult;
                            return;
                        }
                        // Only one of the four address variables receives a value per flow; the
                        // rest stay empty. All four are then passed to GetVerifyCode by name.
                        strMobile = VerificationCodeloginModel.StrUserName;
                        break;
                    case "btnRegisterVerificationCode":
                        registerModel.StrErrorMessage = string.Empty;
                        if (registerModel.StrVerificationCodeText != registerModel.StrDefaultVerificationCodeText)
                            return;

                        strResult = CheckData("btnRegisterVerificationCode");
                        if (strResult != "success")
                        {
                            registerModel.StrErrorMessage = strResult;
                            return;
                        }
                        strRegisterMobile = registerModel.StrPhone;
                        break;
                    case "btnRetrieveVerificationCode":
                        if (SwRetrievePasswordModel.StrVerificationCodeText != SwRetrievePasswordModel.StrDefaultVerificationCodeText)
                            return;
                        // The recovery flows reset both recovery buttons after the busy check,
                        // which also stops the shared timer.
                        ResetVerificationCodeText();
                        SwRetrievePasswordModel.StrErrorMessage = string.Empty;
                        strResult = CheckData("btnRetrieveVerificationCode");
                        if (strResult != "success")
                        {
                            SwRetrievePasswordModel.StrErrorMessage = strResult;
                            return;
                        }
                        strRetrievePasswordMobile = SwRetrievePasswordModel.StrPhone;
                        break;
                    case "btnRetrieveMailVerificationCode":
                        if (SwRetrievePasswordModel.StrMailVerificationCodeText != SwRetrievePasswordModel.StrMailDefaultVerificationCodeText)
                            return;
                        ResetVerificationCodeText();
                        SwRetrievePasswordModel.StrMailErrorMessage = string.Empty;
                        strResult = CheckData("btnRetrieveMailVerificationCode");
                        if (strResult != "success")
                        {
                            SwRetrievePasswordModel.StrMailErrorMessage = strResult;
                            return;
                        }
                        strRetrievePasswordEmail = SwRetrievePasswordModel.StrMail;
                        break;
                }
                // The first text, "60s", is set before the request is sent, so the busy check
                // above already blocks repeat clicks while the request is in flight.
                int Seconds = 60;
                VerificationCodeTextSetting(button.Name, Seconds.ToString() + "s");

                // A new timer is created for each request and stored in the shared field.
                // ResetVerificationCodeText can therefore stop only the most recent one.
                VerificationCodeTimer = new DispatcherTimer();
                VerificationCodeTimer.Interval = TimeSpan.FromSeconds(1);
                Task.Factory.StartNew(() =>
                {
                    var responseMessage = CloudCenter.Instance.GetVerifyCode(strMobile: strMobile, strRegisterMobile: strRegisterMobile, strRetrievePasswordMobile: strRetrievePasswordMobile, strRetrievePasswordEmail: strRetrievePasswordEmail);
                    Owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (responseMessage != null)
                        {
                            // On a non-200 reply the error is shown, and the default text is
                            // restored so the button can be used again at once.
                            if (responseMessage.Code != 200)
                            {
                                OpenCloudMessageWindow(responseMessage.Msg, false);
                                VerificationCodeTextSetting(button.Name, string.Empty);
                            }
                            else
                            {
                                // Each tick counts down one second: 60 becomes 59s, 58s and so on.
                                // At 0 the default text is restored and the timer stops, about
                                // sixty seconds after the reply arrives.
                                VerificationCodeTimer.Tick += (o, e) =>
                                {
                                    Seconds--;
                                    VerificationCodeTextSetting(button.Name, Seconds.ToString() + "s");

                                    if (Seconds <= 0)
                                    {
                                        VerificationCodeTextSetting(button.Name, string.Empty);
                                        VerificationCodeTimer.Stop();
                                    }
                                };
                                VerificationCodeTimer.Start();
                            }
                        }
                        else
                        {
                            // A null reply just restores the button, with no message.
                            VerificationCodeTextSetting(button.Name, string.Empty);
                        }
                    }));
                });
            }
        }
        #endregion

        #region 找回密码

        /// <summary>
        /// 找回密码命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void RetrievePassword_Excuted(object obj)
        {
            // The parameter is "Phone" or "Email". Any other value leaves strResult empty, and
            // nothing is sent.
            if (obj is string)
            {
                string strType = obj.ToString();

                string[] strArrayPhone = null;
                string[] strArrayEmail = null;
                string strResult = string.Empty;

                ResetVerificationCodeText();
                switch (strType)
                {
                    case "Phone":
                        SwRetrievePasswordModel.StrErrorMessage = string.Empty;
                        strResult = CheckData("PhoneRetrievePassword");
                        // The payload is phone, code and confirm password, in that order. It is
                        // built before the check but sent only when the check passes.
                        strArrayPhone = new string[] { SwRetrievePasswordModel.StrPhone, SwRetrievePasswordModel.StrVerificationCode, SwRetrievePasswordModel.StrConfirmPassword };
                        if (strResult != "success")
                        {
                            SwRetrievePasswordModel.StrErrorMessage = strResult;
                            return;
                        }
                        break;
                    case "Email":
                        SwRetrievePasswordModel.StrMailErrorMessage = string.Empty;
                        strResult = CheckData("EmailRetrievePassword");
                        // The mail payload has the same layout: address, code and confirm
                        // password.
                        strArrayEmail = new string[] { SwRetrievePasswordModel.StrMail, SwRetrievePasswordModel.StrMailVerificationCode, SwRetrievePasswordModel.StrMailConfirmPassword };
                        if (strResult != "success")
                        {
                            SwRetrievePasswordModel.StrMailErrorMessage = strResult;
                            return;
                        }
                        break;
                }

                if (strResult == "success")
                {
                    // Exactly one of the two arrays is non-null when this thread runs, and that
                    // tells RetrieveUserPassword which channel was used.
                    Thread thread = new Thread(() =>
                     {
                         SWResponseMessage responseMessage = CloudCenter.Instance.RetrieveUserPassword(
                             strArrayPhone: strArrayPhone,
                             strArrayEmail: strArrayEmail);

                         Owner.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            if (responseMessage != null)
                            {
                                if (responseMessage.Code == 200)
                                {
                                    // A one-shot handler: when the success message is closed it
                                    // switches to the Login page, then detaches itself so later
                                    // messages do not navigate.
                                    cloudMessageViewModel.CloseCloudMessageCallback = (Bok) =>
                                    {
                                        LoginWindowType = RegisterLoginType.Login;
                                        cloudMessageViewModel.CloseCloudMessageCallback = null;
                                    };

                                    // BlOK defaults to true, so this is shown as a success
                                    // message.
                                    OpenCloudMessageWindow("找回密码成功");
                                }
                                else
                                {
                                    OpenCloudMessageWindow(responseMessage.Msg, false);
                                }
                            }
                        }));
                     })
                    {
                        IsBackground = true
                    };
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// 将密码强转为string类型取值 
        /// </summary>
        /// <param name="obj"></param>
        private void PasswordChanged_Excuted(object obj)
        {
            // PasswordBox.Password is not a dependency property and cannot be data-bound. The view
            // passes the box, and this copies its text into the matching model.
            if (obj is PasswordBox)
            {
                PasswordBox pbPassword = (PasswordBox)obj;
                // The cases must match the x:Name values in the view; an unknown name is ignored.
                switch (pbPassword.Name)
                {
                    case "pbHiddenPwd":
                        loginModel.StrPassword = pbPassword.Password;
                        break;
                    case "pbPassword":
                        registerModel.StrPassword = pbPassword.Password;
                        break;
                    case "pbConfirmPassword":
                        registerModel.StrConfirmPassword = pbPassword.Password;
                        break;
                    case "pbRetrievePassword":
                        SwRetrievePasswordModel.StrPassword = pbPassword.Password;
                        break;
                    case "pbRetrieveConfirmPassword":
                        SwRetrievePasswordModel.StrConfirmPassword = pbPassword.Password;
                        break;
                    case "pbMailPassword":
                        SwRetrievePasswordModel.StrMailPassword = pbPassword.Password;
                        break;
                    case "pbMailConfirmPassword":
                        SwRetrievePasswordModel.StrMailConfirmPassword = pbPassword.Password;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region 地区选择

        /// <summary>
        /// 地区选择
        /// </summary>
        /// <param name="obj"></param>
        private void RegionSelection_Excuted(object obj)
        {
            // The content type of the clicked item tells which level was picked: province, city or
            // area.
            if (obj is ListBoxItem)
            {
                ListBoxItem listBoxItem = (ListBoxItem)obj;
                if (listBoxItem.Content is SWRegionProvince)
                {
                    CurrentSelectionProvince = (SWRegionProvince)listBoxItem.Content;
                    // Takes the city list of the matching province. Its setter also clears the
                    // area list, the school list and the selected area.
                    LstSelectionSwCity = SwRegionInfo?.LstSwProvince.Where(item => item.StrProvinceId == CurrentSelectionProvince.StrProvinceId).FirstOrDefault().LstSwCity;
                    // The previously selected city belonged to the old province, so it is cleared.
                    if (CurrentSelectionionCity != null)
                    {
                        CurrentSelectionionCity = null;
                    }
                }
                else if (listBoxItem.Content is SWCity)
                {
                    CurrentSelectionionCity = (SWCity)listBoxItem.Content;
                    // Takes the area list of the selected city. Its setter clears the school list.
                    LstSelectionSwArea = LstSelectionSwCity?.Where(item => item.StrCityId == CurrentSelectionionCity.StrCityId).FirstOrDefault().LstSwArea;
                    if (CurrentSelectionArea != null)
                    {
                        CurrentSelectionArea = null;
                    }
                }
                //判断是否为区域
                else if (listBoxItem.Content is SWArea)
                {
                    // Choosing an area fetches that area's schools on a background thread.
                    CurrentSelectionArea = (SWArea)listBoxItem.Content;
                    Thread thread = new Thread(() =>
                                               {
                                                   // CurrentSelectionArea is read when the thread runs,
                                                   // not when it is created.
                                                   SWSchoolByAreaCollection swSchoolByAreaCollection = CloudCenter.Instance.GetAllSchoolByArea(CurrentSelectionArea.StrAreaId);

                                                   if (swSchoolByAreaCollection != null)
                                                   {
                                                       Owner.Dispatcher.BeginInvoke(new Action(() =>
                                                       {
                                                           // Publishes the schools and closes the region picker
                                                           // on the owner's dispatcher. A null reply leaves the
                                                           // previous list and keeps the picker open.
                                                           LstSelectionSchool = swSchoolByAreaCollection.LstSwSchoolByArea;
                                                           registerModel.BlOpenRegion = false;
                                                       }));
                                                   }
                                               })
                    {
                        IsBackground = true
                    };
                    thread.Start();
                }
            }
        }

        #endregion
        #endregion

        #region 方法
        /// <summary>
        /// 初始化各个数据
        /// </summary>
        private void InitData()
        {
            // Order matters. Commands come first, and loginModel must exist before GetLoginHistory
            // and GetRememberedPassword fill it. The register, recovery and message models are
            // created afterwards.
            InitCommand();
            loginModel = new LoginModel();
            VerificationCodeloginModel = new LoginModel();
            GetLoginHistory();
            GetRememberedPassword(LoginHistoryList.FirstOrDefault());
            registerModel = new RegisterModel();
            SwRetrievePasswordModel = new SWRetrievePassword();
            cloudMessageViewModel = new CloudMessageViewModel();
        }

        /// <summary>
        /// 获取验证码显示
        /// </summary>
        public void VerificationCodeTextSetting(string strBtnName, string strText)
        {
            // Maps a button name to its model's display text. An empty text restores the default,
            // which is the idle state the busy checks look for.
            switch (strBtnName)
            {
                case "btnLoginVerificationCode":
                    VerificationCodeloginModel.StrVerificationCodeText = string.IsNullOrEmpty(strText) ? VerificationCodeloginModel.StrDefaultVerificationCodeText : strText;
                    break;
                case "btnRegisterVerificationCode":
                    registerModel.StrVerificationCodeText = string.IsNullOrEmpty(strText) ? registerModel.StrDefaultVerificationCodeText : strText;
                    break;
                case "btnRetrieveVerificationCode":
                    SwRetrievePasswordModel.StrVerificationCodeText = string.IsNullOrEmpty(strText) ? SwRetrievePasswordModel.StrDefaultVerificationCodeText : strText;
                    break;
                case "btnRetrieveMailVerificationCode":
                    SwRetrievePasswordModel.StrMailVerificationCodeText = string.IsNullOrEmpty(strText) ? SwRetrievePasswordModel.StrMailDefaultVerificationCodeText : strText;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取登录历史记录
        /// </summary>
        private void GetLoginHistory()
        {
            // Reads the XML history into LoginHistoryList. Any exception is shown in a message box
            // and the list is left as far as it got.
            try
            {
                // A missing file is created with an empty LoginHistory root, and the list is not
                // changed on this call.
                if (!IOHelper.Instance.ExistsFile(CloudConfigFile))
                {
                    StringBuilder strBulider = new StringBuilder();
                    strBulider.Append("<?xml version='1.0' encoding='UTF-8' ?>");
                    strBulider.Append("<LoginHistory>");
                    strBulider.Append("</LoginHistory>");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(strBulider.ToString());
                    doc.Save(CloudConfigFile);
                }
                else
                {
                    XDocument settingXml;
                    try
                    {
                        // An unreadable file is overwritten with an empty root. settingXml stays
                        // null, so the list is not touched on this call.
                        settingXml = XmlHelper.Instance.Load(CloudConfigFile);
                    }
                    catch
                    {
                        settingXml = null;
                        StringBuilder strBulider = new StringBuilder();
                        strBulider.Append("<?xml version='1.0' encoding='UTF-8' ?>");
                        strBulider.Append("<LoginHistory>");
                        strBulider.Append("</LoginHistory>");
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(strBulider.ToString());
                        doc.Save(CloudConfigFile);
                    }
                    if (settingXml != null)
                    {
                        // Each User element holds one account, with its values stored as
                        // attributes.
                        IEnumerable<XElement> rootNode = XmlHelper.Instance.ReadXDocument(settingXml, "LoginHistory").Elements("User");

                        foreach (var child in rootNode)
                        {
                            RegisterLoginBase history = new RegisterLoginBase();
                            // User name and password are stored encrypted and decrypted here. The
                            // subject name is stored as plain text.
                            history.StrUserName = EncryptionHelper.Decrypt(XmlHelper.Instance.XElementToString(child, "StrUserName").ToString());
                            history.StrPassword = EncryptionHelper.Decrypt(XmlHelper.Instance.XElementToString(child, "StrPassword").ToString());
                            history.StrSubjectName = XmlHelper.Instance.XElementToString(child, "SubjectName").ToString();
                            string strRememberTime = XmlHelper.Instance.XElementToString(child, "dtRememberTime");
                            if (!string.IsNullOrEmpty(strRememberTime))
                            {
                                // The time is written by UpdateXml with ToString and read back
                                // with Convert.ToDateTime, both using the current culture. An
                                // empty attribute leaves the time null.
                                history.dtRememberTime = Convert.ToDateTime(strRememberTime);
                            }
                            history.BlRemember = XmlHelper.Instance.XElementToString(child, "BlRemember").ToBool();
                            // Names already in the list are skipped, so existing entries are not
                            // refreshed from the file. Each new one is appended and then moved to
                            // the front. Starting from an empty list, a file holding A, B, C gives
                            // C, B, A, making the last-written account first.
                            if (LoginHistoryList.Where(a => a.StrUserName == history.StrUserName).Count() <= 0)
                            {
                                LoginHistoryList.Add(history);
                                // The item just appended is the last one, so this index is Count -
                                // 1.
                                int indexAdd = LoginHistoryList.IndexOf(LoginHistoryList.LastOrDefault());
                                LoginHistoryList.Move(indexAdd, 0);
                            }
                        }

                        // Finds list entries whose user names no longer appear in the file. The
                        // inner query decrypts every file element again for each entry.
                        var subEnumerable = LoginHistoryList.Where(a => !(from b in rootNode select EncryptionHelper.Decrypt(XmlHelper.Instance.XElementToString(b, "StrUserName").ToString())).Contains(a.StrUserName));
                        if (subEnumerable.Count() > 0)
                        {
                            // The indexes are collected before removing anything, because changing
                            // the collection while the lazy query still enumerates it would throw.
                            List<int> indexList = new List<int>();
                            foreach (var sub in subEnumerable)
                            {
                                indexList.Add(LoginHistoryList.IndexOf(sub));
                            }

                            foreach (var item in indexList)
                            {
                                LoginHistoryList.RemoveAt(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// 新账号登录修改记住的登录历史
        /// </summary>
        public void NewLoginHistorySetting()
        {
            // Clearing first makes GetLoginHistory rebuild every entry from the file, because it
            // only adds names it has not seen before.
            LoginHistoryList.Clear();

            GetLoginHistory();

            // Refills the login fields from the first rebuilt entry, or blanks them if the file is
            // empty.
            GetRememberedPassword(LoginHistoryList.FirstOrDefault());
        }
        /// <summary>
        /// 更改xml配置文件
        /// </summary>
        /// <param name="history">登录历史记录参数</param>
        /// <param name="doc">更改的xml文件</param>
        /// <param name="BlDelete">更新操作/删除操作</param>
        /// <param name="sWResponseMessage">服务器时间</param>
        /// <returns>成功返回true/失败返回null</returns>
        private object UpdateXml(RegisterLoginBase history, XDocument doc, bool BlDelete = false, SWResponseMessage sWResponseMessage = null)
        {
            // Writes one account into the loaded document, or removes it, and saves the file. It
            // returns true on success and null on any exception, and callers test for non-null.
            try
            {
                IEnumerable<XElement> rootNode = XmlHelper.Instance.ReadXDocument(doc, "LoginHistory").Elements("User");
                // Stored names are compared in encrypted form, so a match depends on Encrypt
                // returning the same text for the same input.
                string strUserName = EncryptionHelper.Encrypt(history.StrUserName);
                string strPassword = EncryptionHelper.Encrypt(history.StrPassword);
                string strSubject = history.StrSubjectName; ;
                IEnumerable<XElement> currrentNode = rootNode.Where(a => XmlHelper.Instance.XElementToString(a, "StrUserName").ToString() == strUserName);
                // An existing entry is removed so it can be re-added at the end. For a new name,
                // when eight are already stored, the first (oldest) element is dropped. Eight
                // entries plus a new user therefore still gives eight.
                if (currrentNode.Count() > 0)
                {
                    // The Remove extension on a sequence of XElement detaches every element in it
                    // from its parent.
                    currrentNode.Remove();
                }
                else
                {
                    if (rootNode.Count() >= MaxLoginHistory)
                    {
                        rootNode.ElementAt(0).Remove();
                    }
                }
                // When a server reply is passed, its Msg is parsed as the time the password was
                // remembered.
                if (sWResponseMessage != null)
                    history.dtRememberTime = TimeHelper.Instance.GetTime(sWResponseMessage.Msg);
                if (!BlDelete)
                {
                    // Re-reads the root, since the earlier variable holds the User children. The
                    // new entry is added to the first LoginHistory element found.
                    rootNode = XmlHelper.Instance.ReadXDocument(doc, "LoginHistory");
                    if (rootNode.Count() > 0)
                    {
                        rootNode.ElementAt(0).Add(new XElement("User",
                                                new XAttribute("StrUserName", strUserName),
                                                new XAttribute("StrPassword", strPassword),
                                                new XAttribute("SubjectName", strSubject),
                                                new XAttribute("dtRememberTime", history.dtRememberTime == null ? string.Empty : history.dtRememberTime.ToString()),
                                                new XAttribute("BlRemember", history.BlRemember)));
                    }
                }
                // The document is saved in both the update and the delete case.
                doc.Save(CloudConfigFile);

                // Returns a boxed true rather than a bool, so that null can signal failure.
                return true;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 更新登录历史记录
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="subjectName">学科名称</param>
        public void UpdateXmlForUserSubjectByUserName(string userName, string subjectName)
        {
            // Moves one account's element to the end of the file with a new subject name, keeping
            // its other values. Any exception is shown in a message box.
            try
            {
                XDocument doc = XmlHelper.Instance.Load(CloudConfigFile);

                var rootNode = XmlHelper.Instance.ReadXDocument(doc, "LoginHistory").Elements("User");

                RegisterLoginBase history = null;

                XElement currentelement = null;
                foreach (var n in rootNode)
                {
                    // Matching uses the decrypted name, unlike UpdateXml, which compares encrypted
                    // strings.
                    string u = (EncryptionHelper.Decrypt(XmlHelper.Instance.XElementToString(n, "StrUserName").ToString()));
                    if (u == userName)
                    {
                        // A decrypted name that is empty stops the search without building an
                        // entry, so nothing is changed below.
                        if (u != "")
                        {
                            history = new RegisterLoginBase();
                            history.StrUserName = u;
                            // The password is kept in its stored encrypted form and written back
                            // unchanged, without being encrypted again.
                            string p = XmlHelper.Instance.XElementToString(n, "StrPassword").ToString();

                            history.StrPassword = p;
                            history.StrSubjectName = XmlHelper.Instance.XElementToString(n, "SubjectName").ToString();
                            string strRememberTime = XmlHelper.Instance.XElementToString(n, "dtRememberTime");
                            if (!string.IsNullOrEmpty(strRememberTime))
                            {
                                history.dtRememberTime = Convert.ToDateTime(strRememberTime);
                            }
                            history.BlRemember = XmlHelper.Instance.XElementToString(n, "BlRemember").ToBool();
                            currentelement = n;
                        }
                        break;
                    }
                }
                // An unknown user name leaves the file untouched.
                if (history == null)
                    return;

                // Removing the element and adding it again puts the account last in the file, the
                // position GetLoginHistory treats as most recent when it rebuilds the list.
                currentelement.Remove();

                rootNode = XmlHelper.Instance.ReadXDocument(doc, "LoginHistory");
                if (rootNode.Count() > 0)
                {
                    rootNode.ElementAt(0).Add(new XElement("User",
                                    new XAttribute("StrUserName", EncryptionHelper.Encrypt(history.StrUserName)),
                                    new XAttribute("StrPassword", history.StrPassword),
                                    new XAttribute("SubjectName", subjectName),
                                    new XAttribute("dtRememberTime", history.dtRememberTime == null ? string.Empty : history.dtRememberTime.ToString()),
                                    new XAttribute("BlRemember", history.BlRemember)));
                }

                doc.Save(CloudConfigFile);
            }
            catch (Exception ex)
            {
                // Shows only the exception message.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 获取记住的密码
        /// </summary>
        public void GetRememberedPassword(RegisterLoginBase loginHistory)
        {
            // A null entry blanks all four login fields and clears the remember flag.
            if (loginHistory != null)
            {
                loginModel.StrUserName = loginHistory.StrUserName;
                loginModel.BlRemember = loginHistory.BlRemember;
                // The password is copied only when the entry was saved with remember set;
                // otherwise it is cleared.
                if (loginModel.BlRemember)
                {
                    loginModel.StrPassword = loginHistory.StrPassword;
                }
                else
                {
                    loginModel.StrPassword = string.Empty;
                }
                loginModel.dtRememberTime = loginHistory.dtRememberTime;
            }
            else
            {
                loginModel.StrUserName = string.Empty;
                loginModel.StrPassword = string.Empty;
                loginModel.dtRememberTime = null;
                loginModel.BlRemember = false;
            }

            // Each call starts a task that polls every 100 ms, while i runs from 0 to 120, for
            // RememberedPasswordCallback to be attached. That waits at most about 12.1 seconds. It
            // then invokes the callback synchronously on the owner's dispatcher. If the callback
            // is still missing, the dispatched call does nothing.
            new Task(() =>
                     {
                         for (int i = 0; (RememberedPasswordCallback == null) && (i <= 120); i++)
                         {
                             Thread.Sleep(100);
                         }

                         Owner.Dispatcher.Invoke(() =>
                         {
                             RememberedPasswordCallback?.Invoke();
                         });
                     }).Start();
        }
        #region check

        /// <summary>
        /// 用户名检查
        /// </summary>
        private string UserNameCheck(string strUserName)
        {
            // Returns "success" or a message. Only the exact empty string gets the empty-field
            // message.
            string strRet = "success";
            if (strUserName == string.Empty)
            {
                strRet = "手机号不能为空";
                return strRet;
            }
            // The number must be exactly 11 digits: a three-digit prefix from the listed groups
            // followed by eight more digits. A number beginning 138 followed by eight digits
            // passes; one beginning 128 fails.
            if (strUserName.Length < 11 || !Regex.IsMatch(strUserName, @"^((13[0-9])|(14[5,7])|(15[0-3,5-9])|(17[0,3,5-8])|(18[0-9])|166|198|199|(147))\d{8}$"))
            {
                strRet = "请输入正确手机号";
                return strRet;
            }
            return strRet;
        }
        /// <summary>
        /// 验证码检查
        /// </summary>
        private string VerificationCodeCheck(string strVerificationCode)
        {
            // Only checks that a code was entered; its length and content are left to the server.
            string strRet = "success";
            if (strVerificationCode == string.Empty)
            {
                strRet = "验证码不能为空";
                return strRet;
            }
            return strRet;
        }
        /// <summary>
        /// 密码检查
        /// </summary>
        private string UserNameCheckPassword(string strPassword, string strConfirmPassword = "", bool BlLogin = false)
        {
            // Rejects null or empty input and any length outside 6 to 16 inclusive. Five
            // characters fail, and sixteen pass. With BlLogin the confirm comparison is skipped,
            // so login needs no second entry.
            string strRet = "success";
            if (string.IsNullOrEmpty(strPassword))
            {
                strRet = "密码不能为空";
                return strRet;
            }
            if (strPassword.Length < 6 || strPassword.Length > 16)
            {
                strRet = "密码必须为6-16位";
                return strRet;
            }
            if (BlLogin) return strRet;
            if (strPassword != strConfirmPassword)
            {
                strRet = "两次密码不一致，请重新输入";
                return strRet;
            }
            return strRet;
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        private string EmailCheck(string strEmail)
        {
            // The empty string gets its own message; anything else must contain an address
            // matching the pattern.
            string strRet = "success";
            if (strEmail == string.Empty)
            {
                strRet = "邮箱不能为空";
                return strRet;
            }
            if (!Regex.IsMatch(strEmail, @"[\w!#$%&'*+/=?^_`{|}~-]+(?:\.[\w!#$%&'*+/=?^_`{|}~-]+)*@(?:[\w](?:[\w-]*[\w])?\.)+[\w](?:[\w-]*[\w])?"))
            {
                strRet = "请输入正确邮箱";
                return strRet;
            }
            return strRet;
        }
        /// <summary>
        /// 检查数据对应显示
        /// </summary>
        private string CheckData(string CheckType)
        {
            // Each key checks one model's fields in a fixed order and returns the first failure
            // message. Keys are case-sensitive, and an unknown key returns "success".
            string strRet = "success";
            switch (CheckType)
            {
                case "PasswordLogin":
                    strRet = UserNameCheck(loginModel.StrUserName);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = UserNameCheckPassword(loginModel.StrPassword, string.Empty, true);
                    break;
                case "VerificationCodelogin":
                    strRet = UserNameCheck(VerificationCodeloginModel.StrUserName);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = VerificationCodeCheck(VerificationCodeloginModel.StrVerificationCode);
                    break;
                case "PhoneRetrievePassword":
                    strRet = UserNameCheck(SwRetrievePasswordModel.StrPhone);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = VerificationCodeCheck(SwRetrievePasswordModel.StrVerificationCode);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = UserNameCheckPassword(SwRetrievePasswordModel.StrPassword, SwRetrievePasswordModel.StrConfirmPassword);
                    break;
                case "EmailRetrievePassword":
                    strRet = EmailCheck(SwRetrievePasswordModel.StrMail);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = VerificationCodeCheck(SwRetrievePasswordModel.StrMailVerificationCode);
                    if (strRet != "success")
                    {
                        return strRet;
                    }
                    strRet = UserNameCheckPassword(SwRetrievePasswordModel.StrMailPassword, SwRetrievePasswordModel.StrMailConfirmPassword);
                    break;
                case "btnLoginVerificationCode":
                    strRet = UserNameCheck(VerificationCodeloginModel.StrUserName);
                    break;
                case "btnRegisterVerificationCode":
                    strRet = UserNameCheck(registerModel.StrPhone);
                    break;
                case "btnRetrieveVerificationCode":
                    strRet = UserNameCheck(SwRetrievePasswordModel.StrPhone);
                    break;
                case "btnRetrieveMailVerificationCode":
                    strRet = EmailCheck(SwRetrievePasswordModel.StrMail);
                    break;
                case "SelectionRegion":
                    // Creating a school needs all three region levels chosen in the picker.
                    if (registerModel.BlCreateSchool)
                    {
                        if (CurrentSelectionProvince == null || CurrentSelectionionCity == null || CurrentSelectionArea == null)
                        {
                            strRet = "请选择地区信息";
                            return strRet;
                        }
                    }

                    // Joining a school needs a school code. With a code entered, the region levels
                    // must also be filled; otherwise the code is reported as wrong.
                    if (!registerModel.BlCreateSchool && string.IsNullOrWhiteSpace(registerModel.StrRegisterSchoolCode))
                    {
                        strRet = "请输入学校代码";
                        return strRet;
                    }
                    if (!registerModel.BlCreateSchool && !string.IsNullOrWhiteSpace(registerModel.StrRegisterSchoolCode))
                    {
                        if (CurrentSelectionProvince == null || CurrentSelectionionCity == null || CurrentSelectionArea == null)
                        {
                            strRet = "学校代码错误，请联系学校管理员";
                            return strRet;
                        }
                    }

                    // An index of -1 means nothing is picked from the list, which is accepted only
                    // when a school name was typed instead.
                    if (registerModel.IntSchoolSelectedIndex <= -1 && string.IsNullOrEmpty(registerModel.StrRegisterSchool))
                    {
                        strRet = "请选择学校";
                        return strRet;
                    }

                    // A school picked from the list whose state is Ban blocks the step.
                    if (LstSelectionSchool != null && registerModel.IntSchoolSelectedIndex >= 0 && LstSelectionSchool[registerModel.IntSchoolSelectedIndex].EnumState == EnumSchoolState.Ban)
                    {
                        strRet = "当前所选学校已被禁用，请联系管理员！";
                        return strRet;
                    }
                    break;
                case "RegisterNamePassword":
                    if (string.IsNullOrEmpty(registerModel.StrUserName))
                    {
                        strRet = "请输入真实姓名";
                        return strRet;
                    }
                    strRet = UserNameCheckPassword(registerModel.StrPassword, registerModel.StrConfirmPassword);
                    break;
                case "RegisterUser":
                    // Phone, then code, then BlRemember, which on the register page is the
                    // user-agreement checkbox. The first failure wins.
                    strRet = UserNameCheck(registerModel.StrPhone);
                    if (strRet == "success")
                    {
                        strRet = VerificationCodeCheck(registerModel.StrVerificationCode);
                        if (strRet == "success")
                        {
                            if (!registerModel.BlRemember)
                            {
                                strRet = "请勾选用户协议";
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return strRet;
        }
        #endregion
        /// <summary>
        /// 登录方法线程
        /// </summary>
        /// <param name="obj"></param>
        private void LoginThread(object obj)
        {
            // Runs on the background thread started by LoginCmd_Excuted. "PasswordLogin" takes the
            // first branch, and any other value takes the code-login branch.
            try
            {
                string[] arr = new string[0];
                SWResponseMessage UserInfo;
                string strType = obj.ToString();
                switch (strType)
                {
                    case "PasswordLogin":
                        // The login button is disabled and shows a busy text while the request
                        // runs. Both are restored after the branch whatever the result, which can
                        // be before the posted success actions execute.
                        loginModel.ActionEnable = false;
                        loginModel.StrLoginMessage = "登录中...";
                        arr = new string[2] { loginModel.StrUserName, loginModel.StrPassword };
                        // Sends the user name, then the plain password as typed, in that order.
                        UserInfo = CloudCenter.Instance.Login(arr, "PasswordLogin");
                        if (UserInfo != null && UserInfo.Code == 200)
                        {
                            // On success the account is written to the history file and then
                            // LoginSuccess runs, both on the owner's dispatcher at Background
                            // priority.
                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AddLoginHistory();
                                LoginSuccess();
                            }), DispatcherPriority.Background);
                        }
                        else
                        {
                            // The error message is set directly from this thread, before the
                            // failure callback is posted.
                            if (UserInfo != null)
                                OpenCloudMessageWindow(UserInfo.Msg, false);

                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            USBLoginCallback?.Invoke(false);

                                            // A reply with code 1001 keeps the typed values. Any
                                            // other failure code clears the password, and a null
                                            // reply keeps everything.
                                            if (UserInfo != null && UserInfo.Code != 1001)
                                            {
                                                ClearInputValue(strType);
                                            }
                                        }), DispatcherPriority.Background);
                        }
                        loginModel.StrLoginMessage = "登录";
                        loginModel.ActionEnable = true;
                        break;
                    default:
                        // Code login writes no history entry, because loginModel is not involved.
                        VerificationCodeloginModel.ActionEnable = false;
                        VerificationCodeloginModel.StrLoginMessage = "登录中...";
                        arr = new string[2] { VerificationCodeloginModel.StrUserName, VerificationCodeloginModel.StrVerificationCode };
                        SWResponseMessage responseMessage = CloudCenter.Instance.Login(arr, "VerificationCodelogin");
                        if (responseMessage != null && responseMessage.Code == 200)
                        {
                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            LoginSuccess();
                                        }), DispatcherPriority.Background);
                        }
                        else
                        {
                            if (responseMessage != null)
                                OpenCloudMessageWindow(responseMessage.Msg, false);
                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            USBLoginCallback?.Invoke(false);
                                        }), DispatcherPriority.Background);
                        }
                        VerificationCodeloginModel.StrLoginMessage = "登录";
                        VerificationCodeloginModel.ActionEnable = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception on this thread is reported in a message box, with only its
                // message.
                ShowMessageBox.ShowError(ex.Message, ex);
            }

        }

        /// <summary>
        /// 更新登录历史记录
        /// </summary>
        private void AddLoginHistory()
        {
            // Builds the history entry from the current password-login fields, with an empty
            // subject.
            RegisterLoginBase history = new RegisterLoginBase();
            history.StrUserName = loginModel.StrUserName;
            history.StrSubjectName = "";
            history.StrPassword = loginModel.StrPassword;
            history.BlRemember = loginModel.BlRemember;
            XDocument doc = XmlHelper.Instance.Load(CloudConfigFile);
            IEnumerable<XElement> rootNode = XmlHelper.Instance.ReadXDocument(doc, "LoginHistory").Elements("User");
            string strUserName = EncryptionHelper.Encrypt(history.StrUserName);
            // Looks up an existing entry for the same phone number by its encrypted name.
            IEnumerable<XElement> samePhoneNode = rootNode.Where(a => XmlHelper.Instance.XElementToString(a, "StrUserName").ToString() == strUserName);
            if (samePhoneNode.Count() > 0)
            {
                string strRememberTime = XmlHelper.Instance.XElementToString(samePhoneNode.ElementAt(0), "dtRememberTime");
                // For an existing account, unticking remember clears its time. Keeping it ticked
                // reuses the stored time, so AutoLogin's seven days count from when the password
                // was first remembered, not from each login.
                if (!history.BlRemember)
                {
                    history.dtRememberTime = null;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strRememberTime))
                    {
                        history.dtRememberTime = Convert.ToDateTime(strRememberTime);
                    }
                }
            }
            // A remembered account with no time yet first fetches the server time on a task and
            // then writes on the owner's dispatcher. Every other case writes at once, with an
            // empty time when remember is off.
            if (history.dtRememberTime == null && history.BlRemember)
            {
                Task.Factory.StartNew(() =>
                                      {
                                          SWResponseMessage responseMessage = CloudCenter.Instance.GetServerTimestamp();
                                          if (responseMessage != null && responseMessage.Code == 200)
                                          {
                                              Owner.Dispatcher.BeginInvoke(new Action(() =>
                                              {
                                                  // Reuses the document loaded above. Passing the
                                                  // reply makes UpdateXml take the remember time from
                                                  // the server.
                                                  var isSuccess = UpdateXml(history, doc, sWResponseMessage: responseMessage);
                                                  if (isSuccess != null)
                                                  {
                                                      GetLoginHistory();
                                                  }
                                              }));
                                          }
                                      });
            }
            else
            {
                var isSuccess = UpdateXml(history, doc);
                if (isSuccess != null)
                {
                    GetLoginHistory();
                }
            }
        }

        /// <summary>
        /// 清楚登录信息的值
        /// </summary>
        /// <param name="obj"></param>
        private void ClearInputValue(object obj)
        {
            // Keyed by the same login page names as the commands.
            switch (obj.ToString())
            {
                case "PasswordLogin":
                    // Blanks only the password while keeping the user name and remember flag.
                    // Going through GetRememberedPassword also triggers
                    // RememberedPasswordCallback, so the view refreshes.
                    RegisterLoginBase loginHistory = new RegisterLoginBase();
                    loginHistory.BlRemember = loginModel.BlRemember;
                    loginHistory.StrPassword = string.Empty;
                    loginHistory.StrUserName = loginModel.StrUserName;
                    GetRememberedPassword(loginHistory);
                    break;
                default:
                    // Code login keeps the phone number and clears only the entered code.
                    VerificationCodeloginModel.StrVerificationCode = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// 重置验证按钮
        /// </summary>
        private void ResetVerificationCodeText()
        {
            // Stops the shared countdown whatever page is shown, then resets the texts of the
            // current page only. Retrieve resets both its phone and mail buttons, and other page
            // types reset none.
            VerificationCodeTimer?.Stop();
            switch (LoginWindowType)
            {
                case RegisterLoginType.Login:
                    VerificationCodeloginModel.StrVerificationCodeText = VerificationCodeloginModel.StrDefaultVerificationCodeText;
                    break;
                case RegisterLoginType.Register:
                    registerModel.StrVerificationCodeText = registerModel.StrDefaultVerificationCodeText;
                    break;
                case RegisterLoginType.Retrieve:
                    SwRetrievePasswordModel.StrVerificationCodeText = SwRetrievePasswordModel.StrDefaultVerificationCodeText;
                    SwRetrievePasswordModel.StrMailVerificationCodeText = SwRetrievePasswordModel.StrMailDefaultVerificationCodeText;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 清除注册信息
        /// </summary>
        private void ClearRegisterData()
        {
            // Clears the chosen province, city, area and school list along with the register
            // model.
            CurrentSelectionProvince = null;
            CurrentSelectionionCity = null;
            CurrentSelectionArea = null;
            LstSelectionSchool = null;
            registerModel.ClearData();
            // Through its setter this also clears the city and area lists, the school list and the
            // selected city and area.
            LstSelectionSwRegion = null;
        }

        /// <summary>
        /// 登录成功
        /// </summary>
        public void LoginSuccess()
        {
            // In EntranceLogin mode the result is raised as the boxed sender true. Otherwise
            // setting DialogResult to true closes the modally shown window.
            if (loginType == RegisterLoginType.EntranceLogin)
            {
                EntranceLoginSuccess(true, null);
            }
            else
            {
                Owner.DialogResult = true;
            }

            // The callback is static, so it is shared by every instance of this view model and
            // receives the mode of the one that logged in.
            UpdateUserInfoCallback?.Invoke(loginType);
        }
        /// <summary>
        /// 云信息界面
        /// </summary>
        /// <param name="StrMessageText">切换的消息内容</param>
        /// <param name="BlOK">消息类型</param>
        private void OpenCloudMessageWindow(string StrMessageText, bool BlOK = true)
        {
            // Shows the message overlay. BlOK picks between the success and error presentation.
            cloudMessageViewModel.BlShowMessage = true;
            cloudMessageViewModel.StrMessageText = StrMessageText;
            cloudMessageViewModel.CloudMessageType = BlOK ? EnumCloudMessageType.OkMessage : EnumCloudMessageType.NgMessage;
        }

        /// <summary>
        /// 是否可以直接登录(云平台导入题目)
        /// </summary>
        public bool AutoLogin()
        {
            // Runs synchronously on the caller's thread and returns true only when a stored
            // password logged in. It acts only when remember is set and a remember time exists.
            // Exceptions are logged, and false is returned.
            bool isAutoSuccess = false;
            try
            {
                if (loginModel.BlRemember)
                {
                    if (loginModel.dtRememberTime != null)
                    {
                        SWResponseMessage responseMessage = CloudCenter.Instance.GetServerTimestamp();
                        if (responseMessage != null && responseMessage.Code == 200)
                        {
                            DateTime currentServerTime = TimeHelper.Instance.GetTime(responseMessage.Msg);

                            // Duration makes the gap absolute, so a remember time ahead of the
                            // server counts the same. Remembered 3 days ago gives 3.0, which is
                            // within 7.00, so it logs in. At 8.0 it does not.
                            var days = currentServerTime.Subtract((DateTime)loginModel.dtRememberTime).Duration();
                            if (days.TotalDays <= 7.00)
                            {
                                // LoginingBegin and LoginingStop bracket the attempt for the view.
                                // An exception thrown between them skips LoginingStop.
                                LoginingBegin?.Invoke();
                                string[] array = new string[2] { loginModel.StrUserName, loginModel.StrPassword };
                                SWResponseMessage UserInfo = CloudCenter.Instance.Login(array, "PasswordLogin");
                                if (UserInfo != null && UserInfo.Code == 200)
                                {
                                    isAutoSuccess = true;

                                    // Runs the user-info update and resets the login tab index
                                    // synchronously on the owner's dispatcher.
                                    Owner.Dispatcher.Invoke(() =>
                                    {
                                        UpdateUserInfoCallback?.Invoke(loginType);
                                        loginModel.IntLoginSelectedIndex = 0;
                                    });
                                }
                                LoginingStop?.Invoke();
                            }
                            else
                            {
                                // Past seven days the remember flag is cleared. AddLoginHistory
                                // then rewrites the entry with no stored time, so later starts do
                                // not try again.
                                loginModel.BlRemember = false;

                                AddLoginHistory();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(nameof(RegisterLoginViewModel), nameof(RegisterLoginViewModel), "AutoLogin", ex);
            }
            return isAutoSuccess;
        }

        /// <summary>
        /// 微信二维码登录
        /// </summary>
        public void LoginByQrCodeWeChat()
        {
            try
            {
                // The random code is stored in imageCode for LoginWeChatState and placed into the
                // QR URL as the user query value, after num=1. The encoded image is published
                // through ImageSourceImage.
                imageCode = CloudCenter.Instance.GetRandomCode();
                StringBuilder sb = new StringBuilder();
                sb.Append(CloudCenter.Instance.getWeChatUrl);
                sb.Append("?num=1&");
                sb.Append("user=");
                sb.Append(imageCode);
                string strQr = sb.ToString();
                ImageSourceImage = QrCodeEncoder.EncodeMsgToQrCodeWithLogo(strQr);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(nameof(RegisterLoginViewModel), nameof(RegisterLoginViewModel), "LoginByQrCodeWeChat", ex);
            }
        }
        /// <summary>
        /// 微信登录状态值
        /// </summary>
        public string LoginWeChatState()
        {
            // Asks the server for the state of the code created by LoginByQrCodeWeChat, so that
            // method must run first. It returns the server's text, or null after a logged
            // exception.
            string strState;
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(CloudCenter.Instance.GetWeChatLoginState(imageCode));
                string strURL = sb.ToString();
                strState = strURL;
            }
            catch (Exception ex)
            {
                strState = null;
                LogManager.WriteErrorLog(nameof(RegisterLoginViewModel), nameof(RegisterLoginViewModel), "LoginWeChatState", ex);
            }

            return strState;
        }
        #endregion

        /// <summary>
        /// 持有的Logo
        /// </summary>
        ImageSource imageSourceImage;

        /// <summary>
        /// 微信图片内容
        /// </summary>
        public ImageSource ImageSourceImage
        {
            get { return imageSourceImage; }
            // Raises change notification so the view redraws the QR image when a new code is
            // generated.
            set { imageSourceImage = value; RaisePropertyChanged("ImageSourceImage"); }
        }

        /// <summary>
        /// 本地缓存区域文件
        /// </summary>
        readonly string CloudConfigFile = GlobalVariables.SWAppPath.GetSystemDocumentPath() + Path.DirectorySeparatorChar + "CloudSettings.xml";

        /// <summary>
        /// 学校地区下拉框绑定数据成员变量
        /// </summary>
        public List<SWRegion> lstSwRegion = new List<SWRegion>();

        /// <summary>
        /// 学校地区二级联下拉框绑定数据成员变量
        /// </summary>
        public List<SWRegionProvince> lstSelectionSwRegion = new List<SWRegionProvince>();

        /// <summary>
        /// 二级联省对应市下拉框绑定数据成员变量
        /// </summary>
        public List<SWCity> lstSelectionSwCity = new List<SWCity>();

        /// <summary>
        /// 二级联市对应区下拉框绑定数据成员变量
        /// </summary>
        public List<SWArea> lstSelectionSwArea = new List<SWArea>();

        /// <summary>
        /// 选中的地区的学校
        /// </summary>
        private List<SWSchoolByArea> lstSelectionSchool = new List<SWSchoolByArea>();

        /// <summary>
        /// 地区模型
        /// </summary>
        SWRegionInfo swRegionInfo;

        /// <summary>
        /// 持有的学校地址信息
        /// </summary>
        public SWRegionInfo SwRegionInfo
        {
            get { return swRegionInfo; }
            // Raises notification so bindings to the region data update once the background fetch
            // completes.
            set { swRegionInfo = value; RaisePropertyChanged("SwRegionInfo"); }
        }

        /// <summary>
        /// 持有的第二次下拉框绑定区域信息
        /// </summary>
        public List<SWRegion> LstSwRegion
        {
            get { return lstSwRegion; }
            // Replacing the list raises a notification; items added to the existing list in place
            // do not.
            set { lstSwRegion = value; RaisePropertyChanged("LstSwRegion"); }
        }

        /// <summary>
        /// 选择的地区二级联的省市
        /// </summary>
        public List<SWRegionProvince> LstSelectionSwRegion
        {
            get { return lstSelectionSwRegion; }
            set
            {
                // Replacing the province list invalidates everything below it. The city and area
                // lists, the school list and the selected city and area are all cleared. The
                // chained setters also clear lower lists a second time.
                lstSelectionSwRegion = value;
                LstSelectionSwCity = null;
                LstSelectionSwArea = null;
                LstSelectionSchool = null;
                CurrentSelectionionCity = null;
                CurrentSelectionArea = null;
                RaisePropertyChanged("LstSelectionSwRegion");
            }
        }

        /// <summary>
        /// 持有的地区省市信息
        /// </summary>
        public List<SWCity> LstSelectionSwCity
        {
            get { return lstSelectionSwCity; }
            set
            {
                // Replacing the city list clears the area list, the schools and the selected area.
                // The selected city is cleared by RegionSelection_Excuted instead.
                lstSelectionSwCity = value;
                LstSelectionSwArea = null;
                LstSelectionSchool = null;
                CurrentSelectionArea = null;
                RaisePropertyChanged("LstSelectionSwCity");
            }
        }

        /// <summary>
        /// 持有地区市区信息
        /// </summary>
        public List<SWArea> LstSelectionSwArea
        {
            get { return lstSelectionSwArea; }
            set
            {
                // A new area list makes the previous area's schools invalid, so they are cleared.
                lstSelectionSwArea = value;
                LstSelectionSchool = null;
                RaisePropertyChanged("LstSelectionSwArea");
            }
        }

        /// <summary>
        /// 持有地区下学校信息
        /// </summary>
        public List<SWSchoolByArea> LstSelectionSchool
        {
            get { return lstSelectionSchool; }
            // Read by index through registerModel.IntSchoolSelectedIndex during checking and
            // registration.
            set { lstSelectionSchool = value; RaisePropertyChanged("LstSelectionSchool"); }
        }

        /// <summary>
        /// 题目绑定领域下拉框
        /// </summary>
        private List<SWQueryPhase> lstQueryAllPhase;

        /// <summary>
        /// 学校勾选的选中项题目绑定领域阶段实体
        /// </summary>
        public List<SWQueryPhase> LstQueryAllPhase
        {
            get { return lstQueryAllPhase; }
            set { lstQueryAllPhase = value; RaisePropertyChanged("LstQueryAllPhase"); }
        }

        /// <summary>
        /// 选中的绑定题目至二级领域
        /// </summary>
        SWQueryPhase selectQueryPhase;

        /// <summary>
        /// 选中的题目绑定领域阶段实体
        /// </summary>
        public SWQueryPhase SelectQueryPhase
        {
            get { return selectQueryPhase; }
            set { selectQueryPhase = value; RaisePropertyChanged("SelectQueryPhase"); }
        }

        /// <summary>
        /// 当前二级联地区
        /// </summary>
        SWRegion currentSelectionRegion;

        /// <summary>
        /// 选择的二级联省市地区
        /// </summary>
        public SWRegion CurrentSelectionRegion
        {
            get { return currentSelectionRegion; }
            set
            {
                // Selecting a region clears the province, city, area and school lists below it,
                // but not the selected province.
                currentSelectionRegion = value;
                LstSelectionSwRegion = null;
                LstSelectionSwCity = null;
                LstSelectionSwArea = null;
                LstSelectionSchool = null;
                RaisePropertyChanged("CurrentSelectionRegion");
            }
        }

        /// <summary>
        /// 当前二级联省
        /// </summary>
        SWRegionProvince currentSelectionProvince;

        /// <summary>
        /// 选择的二级联省
        /// </summary>
        public SWRegionProvince CurrentSelectionProvince
        {
            get { return currentSelectionProvince; }
            // Plain notifying setter; unlike the list setters, choosing a province clears nothing
            // here.
            set { currentSelectionProvince = value; RaisePropertyChanged("CurrentSelectionProvince"); }
        }

        /// <summary>
        /// 当前市
        /// </summary>
        SWCity currentSelectionCity;

        /// <summary>
        /// 选择的市
        /// </summary>
        public SWCity CurrentSelectionionCity
        {
            get { return currentSelectionCity; }
            // Plain notifying setter; the lower levels are cleared by RegionSelection_Excuted.
            set { currentSelectionCity = value; RaisePropertyChanged("CurrentSelectionionCity"); }
        }

        /// <summary>
        /// 当前市区
        /// </summary>
        SWArea currentSelectionArea;

        /// <summary>
        /// 选择的市区
        /// </summary>
        public SWArea CurrentSelectionArea
        {
            get { return currentSelectionArea; }
            // Read on a background thread when the school fetch for the area starts.
            set { currentSelectionArea = value; RaisePropertyChanged("CurrentSelectionArea"); }
        }

        /// <summary>
        /// 当前登录注册界面类型
        /// </summary>
        RegisterLoginType loginWindowType;

        /// <summary>
        /// 选择的登录、注册界面、忘记密码类型
        /// </summary>
        public RegisterLoginType LoginWindowType
        {
            get { return loginWindowType; }
            // Selects which page the view shows. ResetVerificationCodeText also switches on it, so
            // it must be set before that call.
            set { loginWindowType = value; RaisePropertyChanged("LoginWindowType"); }
        }

        /// <summary>
        /// 登录历史记录列表
        /// </summary>
        ObservableCollection<RegisterLoginBase> loginHistoryList = new ObservableCollection<RegisterLoginBase>();

        /// <summary>
        /// 登录历史记录列表
        /// </summary>
        public ObservableCollection<RegisterLoginBase> LoginHistoryList
        {
            // The setter raises no notification. The code only changes the collection in place,
            // and the collection reports those changes itself.
            get { return loginHistoryList; }
            set { loginHistoryList = value; }
        }

        /// <summary>
        /// 获取验证码计时器
        /// </summary>
        private DispatcherTimer VerificationCodeTimer;

        /// <summary>
        /// 注册成功后自动跳转登录界面时间计时器
        /// </summary>
        private DispatcherTimer RegisterSuccessWaitTimer;

        /// <summary>
        /// 验证码
        /// </summary>
        public string imageCode;

    }
}
