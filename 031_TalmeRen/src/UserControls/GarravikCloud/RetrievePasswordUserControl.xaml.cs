/*
 * Code-behind for the password-retrieval form bound to RegisterLoginViewModel. On Loaded it
 * subscribes to the view model's ClearDataCallback, so a clear request empties all four password
 * boxes. Each password change is forwarded, with the box as the argument, to the view model's
 * command.
 */
using TalmeRen.ViewModels.Cloud;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// RetrievePasswordUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class RetrievePasswordUserControl : UserControl
    {
        public RetrievePasswordUserControl()
        {
            InitializeComponent();

            // The view model is read in Loaded rather than here because DataContext may not be set
            // yet during construction.
            InitEvent();
        }

        private void InitEvent()
        {
            this.Loaded += RetrievePasswordUserControl_Loaded;
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so the boxes are
        /// cleared directly from this handler.
        /// </summary>
        private void RegisterLoginViewModel_ClearDataCallback(object sender, System.EventArgs e)
        {
            this.pbMailPassword.Password = string.Empty;
            this.pbMailConfirmPassword.Password = string.Empty;

            this.pbRetrievePassword.Password = string.Empty;
            this.pbRetrieveConfirmPassword.Password = string.Empty;
        }

        /// <summary>
        /// 密码框内容交给PasswordChangedCommand，它按密码框名称取值
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as RegisterLoginViewModel)?.PasswordChangedCommand.Execute(sender);
        }

        /// <summary>
        /// Loaded can fire again each time the control re-enters the visual tree. The DataContext
        /// is checked only at that moment.
        /// </summary>
        private void RetrievePasswordUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is RegisterLoginViewModel)
            {
                RegisterLoginViewModel _registerLoginViewModel = (RegisterLoginViewModel)this.DataContext;

                // Removing before adding keeps exactly one subscription, however many times Loaded
                // fires.
                _registerLoginViewModel.ClearDataCallback -= RegisterLoginViewModel_ClearDataCallback;
                _registerLoginViewModel.ClearDataCallback += RegisterLoginViewModel_ClearDataCallback;
            }
        }
    }
}
