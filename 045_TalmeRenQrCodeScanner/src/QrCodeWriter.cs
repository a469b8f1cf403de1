/*
 * Encodes text as a 500×500-pixel QR code with a one-module margin and saves it as a PNG file.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace TalmeRen.QrCodeScanner;

public class QrCodeWriter
{
    public static void CreateQrCode(string content, string outputPath)
    {
        var writer = new BarcodeWriter();
        writer.Format = BarcodeFormat.QR_CODE;
        var qrCodeEncodingOptions = new QrCodeEncodingOptions();
        // With ECI disabled, no character-set marker is written into the symbol, even though the
        // text is encoded as UTF-8.
        qrCodeEncodingOptions.DisableECI = true;
        qrCodeEncodingOptions.CharacterSet = "UTF-8";
        qrCodeEncodingOptions.Width = 500;
        qrCodeEncodingOptions.Height = 500;
        qrCodeEncodingOptions.Margin = 1;
        writer.Options = qrCodeEncodingOptions;
        Bitmap bitmap = writer.Write(content);
        bitmap.Save(outputPath, ImageFormat.Png);
        bitmap.Dispose();
    }
}
