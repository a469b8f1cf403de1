/*
 * Backs the rename dialog by holding the edited name in StrFileName, which raises change
 * notifications for binding. It also exposes Submit and Cancel commands that end the dialog by
 * setting DialogResult on the WinRenameCloudFile owner.
 */
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.ExMessageBox;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 重命名窗口 VM
    /// </summary>
    public class RenameCloudFileViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        public WinRenameCloudFile Owner { get; set; }
        private string strFileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string StrFileName
        {
            get { return strFileName; }
            set
            {
                strFileName = value;
                this.RaisePropertyChanged("StrFileName");
            }
        }
        public Microsoft.Practices.Prism.Commands.DelegateCommand SubmitCommand { get; set; }
        public Microsoft.Practices.Prism.Commands.DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// The owner must be supplied because both commands set its DialogResult. The initial name
        /// goes through the property setter, so one change notification is raised during
        /// construction.
        /// </summary>
        public RenameCloudFileViewModel(WinRenameCloudFile owner, string strFileName)
        {
            this.Owner = owner;
            StrFileName = strFileName;
            InitCommand();
        }

        /// <summary>
        /// 命令初始化
        /// </summary>
        private void InitCommand()
        {
            SubmitCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SubmitCommandExcuted);
            CancelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CancelCommandExcuted);
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        private void CancelCommandExcuted()
        {
            Owner.DialogResult = false;
        }
        /// <summary>
        /// 确定命令
        /// </summary>
        private void SubmitCommandExcuted()
        {
            // A null or empty name shows a warning and leaves the dialog open; any other name sets
            // DialogResult to true.
            if (string.IsNullOrEmpty(StrFileName))
            {
                ShowMessageBox.Show("课件名称不允许为空，请重新输入!", "系统提示", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                return;
            }
            else
                Owner.DialogResult = true;
        }


    }
}
