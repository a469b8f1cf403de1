/*
 * Shows a QR code window owned by the given window, with the QrCodeViewModel as its data context,
 * and copies that view model's image to the clipboard when the copy button is clicked.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using TalmeRen.Cloud.ViewModels.Cloud;
    using System.Windows;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// 课件分享二维码
    /// </summary>
    public partial class WinQrCode : Window
    {
        public WinQrCode(QrCodeViewModel qrCodeViewModel, Window owner)
        {
            this.InitializeComponent();
            this.Owner = owner;
            this.DataContext = qrCodeViewModel;
        }

        /// <summary>
        /// 复制二维码图片
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The copy does nothing when the data context is not a QrCodeViewModel or its
            // ImageSourceImage is not a BitmapSource.
            if ((this.DataContext as QrCodeViewModel)?.ImageSourceImage is BitmapSource image)
            {
                Clipboard.SetImage(image);
            }
        }
    }
}
