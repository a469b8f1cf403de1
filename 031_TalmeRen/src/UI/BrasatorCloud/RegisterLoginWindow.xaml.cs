/*
 * Hosts the register and login control with a window-login view model. The control's USB handlers
 * are attached on Loaded and removed on Closed, so they exist only while the window is open.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using TalmeRen.Enumerates;
    using TalmeRen.ViewModels.Cloud;
    using System.Windows;

    /// <summary>
    /// 登录注册窗口：登录、注册、找回密码三个界面随 LoginWindowType 切换；登录成功时 DialogResult
    /// 为 true，退出时为 false
    /// </summary>
    public partial class RegisterLoginWindow : Window
    {
        public RegisterLoginWindow()
        {
            this.InitializeComponent();
            this.DataContext = new RegisterLoginViewModel(this, RegisterLoginType.ByWindowLogin);
            this.Loaded += (sender, e) => this.uc_RegisterLogin.InitialUsbEvent();
            this.Closed += (sender, e) => this.uc_RegisterLogin.RemoveUsbEvent();
        }
    }
}
