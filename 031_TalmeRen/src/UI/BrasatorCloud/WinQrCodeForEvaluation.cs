/*
 * Opens the same QR code window for evaluation; the subclass adds nothing, so construction and
 * copying behave exactly as in WinQrCode.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using TalmeRen.Cloud.ViewModels.Cloud;
    using System.Windows;

    /// <summary>
    /// 课件评测二维码：与分享二维码同一窗口
    /// </summary>
    public class WinQrCodeForEvaluation : WinQrCode
    {
        public WinQrCodeForEvaluation(QrCodeViewModel qrCodeViewModel, Window owner) : base(qrCodeViewModel, owner)
        {
        }
    }
}
