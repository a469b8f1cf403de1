/*
 * Rename dialog that binds a RenameCloudFileViewModel holding the original name as its
 * DataContext. GetFileName reads the name back from that view model.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using TalmeRen.ViewModels.Cloud;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class WinRenameCloudFile : Window, IComponentConnector
    {
        private readonly RenameCloudFileViewModel renameCloudFileVM;

        public WinRenameCloudFile(string strFileName)
        {
            this.InitializeComponent();
            this.renameCloudFileVM = new RenameCloudFileViewModel(this, strFileName);
            base.DataContext = this.renameCloudFileVM;
            // Focus, prefill, then select all, so the first keystroke replaces the old name.
            this.txtFileName.Focus();
            this.txtFileName.Text = strFileName;
            this.txtFileName.SelectAll();
        }

        public string GetFileName()
        {
            return this.renameCloudFileVM.StrFileName;
        }
    }
}
