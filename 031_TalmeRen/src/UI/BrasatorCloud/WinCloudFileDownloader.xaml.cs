/*
 * Window for downloading a cloud file. Each constructor builds the XAML components first, then
 * creates a CloudFileDownloaderViewModel from the window, the file and the target path, and binds
 * it as the DataContext. Callers read the path back through GetXBDPath.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using TalmeRen.Entity.Cloud;
    using TalmeRen.ViewModels.Cloud;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    public partial class WinCloudFileDownloader : Window, IComponentConnector
    {
        private readonly CloudFileDownloaderViewModel cloudFileDownloaderVM;

        public WinCloudFileDownloader(SWCloudFile swCloundFile, string StrDownLoadPath)
        {
            this.InitializeComponent();
            this.cloudFileDownloaderVM = new CloudFileDownloaderViewModel(this, swCloundFile, StrDownLoadPath);
            base.DataContext = this.cloudFileDownloaderVM;
        }

        /// <summary>
        /// Same wiring as the other constructor, but for an SWWebCloudFile source.
        /// </summary>
        public WinCloudFileDownloader(SWWebCloudFile swCloundFile, string StrDownLoadPath)
        {
            this.InitializeComponent();
            this.cloudFileDownloaderVM = new CloudFileDownloaderViewModel(this, swCloundFile, StrDownLoadPath);
            base.DataContext = this.cloudFileDownloaderVM;
        }

        /// <summary>
        /// Reads the view model's path at call time, not the constructor argument.
        /// </summary>
        public string GetXBDPath()
        {
            return this.cloudFileDownloaderVM.StrDownLoadPath;
        }
    }
}
