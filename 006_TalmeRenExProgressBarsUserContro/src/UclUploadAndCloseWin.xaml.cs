/*
 * Shows an upload overlay that plays the jumping animation once loaded and reports the outcome
 * through Stop. Completion raises Stop at once, while an error shows the error panel, whose button
 * then raises Stop.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// UclUploadAndCloseWin.xaml 的交互逻辑
    /// </summary>
    public partial class UclUploadAndCloseWin : AnimationBase
    {
        public UclUploadAndCloseWin()
        {
            InitializeComponent();
            this.Loaded += UclUploadAndCloseWin_Loaded;
        }

        private void UclUploadAndCloseWin_Loaded(object sender, RoutedEventArgs e)
        {
            plAnimationContainer.Content = new JumpingAnimation();
        }

        /// <summary>
        /// Only error and completion are handled; the value argument is unused.
        /// </summary>
        public override void Set(AnimationOperaterType property, object value)
        {
            switch (property)
            {
                case AnimationOperaterType.UploadError:
                    OnUploadError();
                    break;
                case AnimationOperaterType.UploadComplete:
                    OnUploadComplete();
                    break;
            }
        }

        public override void Stop()
        {
            // Collapses rather than hides, so the control gives up its layout space.
            this.Visibility = Visibility.Collapsed;
        }

        public void OnUploadComplete()
        {
            OnStopEventHandler();
        }

        public void OnUploadError()
        {
            // Clears the info text and leaves only the error panel showing.
            lblInfo.Text = string.Empty;
            plError.Visibility = Visibility.Visible;
            plUploading.Visibility = Visibility.Collapsed;
            plComplete.Visibility = Visibility.Collapsed;

            // When the overlay is hidden or collapsed the error panel cannot be seen, so a message
            // tip is shown instead and Stop is raised without waiting for the error button.
            if (Visibility != Visibility.Visible)
            {
                new WinShowMessageTip().ShowTip("上传时遇到问题，请稍后重试", ExMessageBoxImage.Warning, ExMessageBoxButton.YesNo, true, 5, 400);
                OnStopEventHandler();
            }
        }

        private void btnError_Click(object sender, RoutedEventArgs e)
        {
            OnStopEventHandler();
        }
    }
}
