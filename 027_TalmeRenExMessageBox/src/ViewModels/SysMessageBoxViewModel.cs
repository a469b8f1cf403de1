/*
 * Holds the text, title, button set and icon for SysMessageBox and records which command closed
 * it. Each command stores a MessageBoxResult in DialogResult and then closes the owner window.
 * ShowMessageBox later reads that value through SysMessageBox.GetDialogResult. No command has a
 * can-execute condition, so every button is always enabled.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace TalmeRen.ExMessageBox.ViewModels
{
    public class SysMessageBoxViewModel : NotificationObject
    {
        /// <summary>
        /// Must be set before MbImage, because that setter resolves the icon through Owner.
        /// </summary>
        public SysMessageBox Owner { get; set; }

        /// <summary>
        /// Starts as MessageBoxResult.None and stays None if the window is closed without running
        /// one of the commands.
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        private string strMessage;
        public string StrMessage
        {
            get
            {
                return this.strMessage;
            }
            set
            {
                this.strMessage = value;
                this.RaisePropertyChanged("StrMessage");
            }
        }

        private string strTitle;
        public string StrTitle
        {
            get
            {
                return this.strTitle;
            }
            set
            {
                this.strTitle = value;
                this.RaisePropertyChanged("StrTitle");
            }
        }

        private object systemTipsIcon;
        public object SystemTipsIcon
        {
            get
            {
                return this.systemTipsIcon;
            }
            set
            {
                this.systemTipsIcon = value;
                this.RaisePropertyChanged("SystemTipsIcon");
            }
        }

        private MessageBoxImage mbImage;
        public MessageBoxImage MbImage
        {
            get
            {
                return this.mbImage;
            }
            set
            {
                // Exclamation and Hand give JINGGAO, Question gives WENHAO, and every other value
                // gives ZHENGCHANG. Warning shares Exclamation's value, and Error and Stop share
                // Hand's value, so those map to JINGGAO as well.
                string iconString = "ZHENGCHANG";
                if (value == MessageBoxImage.Exclamation || value == MessageBoxImage.Hand)
                    iconString = "JINGGAO";
                else if (value == MessageBoxImage.Question)
                    iconString = "WENHAO";

                // FindResource throws when the key is missing; the exception leaves the
                // SysMessageBox constructor and is caught by ShowMessageBox.
                SystemTipsIcon = Owner.FindResource(iconString);
                this.mbImage = value;
                this.RaisePropertyChanged("MbImage");
            }
        }

        private MessageBoxButton mbButton;
        public MessageBoxButton MbButton
        {
            get
            {
                return this.mbButton;
            }
            set
            {
                this.mbButton = value;
                this.RaisePropertyChanged("MbButton");
            }
        }

        public DelegateCommand YesCommand { get; set; }
        public DelegateCommand NoCommand { get; set; }
        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }

        public SysMessageBoxViewModel(string strMessage, string strTitle, MessageBoxButton mbButton, MessageBoxImage mbImage, SysMessageBox owner)
        {
            // Owner is assigned first because the MbImage assignment below depends on it.
            this.Owner = owner;
            this.StrMessage = strMessage;
            this.StrTitle = strTitle;
            this.MbButton = mbButton;
            this.MbImage = mbImage;
            // The commands exist before SysMessageBox assigns DataContext, so bindings find them
            // even though these properties raise no change notification.
            InitCommand();
        }

        private void InitCommand()
        {
            this.YesCommand = new DelegateCommand(YesCommandExecuted);
            this.NoCommand = new DelegateCommand(NoCommandExecuted);
            this.OKCommand = new DelegateCommand(OKCommandExecuted);
            this.CancelCommand = new DelegateCommand(CancelCommandExecuted);
            this.CloseCommand = new DelegateCommand(CloseCommandExecuted);
        }

        private void CloseCommandExecuted()
        {
            // The close command records None, the same value as closing the window without
            // choosing.
            DialogResult = MessageBoxResult.None;
            Owner.Close();
        }

        private void CancelCommandExecuted()
        {
            DialogResult = MessageBoxResult.Cancel;
            Owner.Close();
        }

        private void OKCommandExecuted()
        {
            DialogResult = MessageBoxResult.OK;
            Owner.Close();
        }

        private void NoCommandExecuted()
        {
            DialogResult = MessageBoxResult.No;
            Owner.Close();
        }

        private void YesCommandExecuted()
        {
            DialogResult = MessageBoxResult.Yes;
            Owner.Close();
        }
    }
}
