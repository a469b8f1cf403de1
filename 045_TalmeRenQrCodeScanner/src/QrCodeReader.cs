/*
 * Decodes a barcode with ZXing, from either an image file or an in-memory bitmap, reading text as
 * UTF-8 and returning an empty string when nothing is found.
 */
using System.Drawing;
using ZXing;

namespace TalmeRen.QrCodeScanner;

public class QrCodeReader
{
    public static string Read(string filename)
    {
        var reader = new BarcodeReader();
        reader.Options.CharacterSet = "UTF-8";
        var image = new Bitmap(filename);
        Result result = reader.Decode(image);

        return result != null ? result.Text : "";
    }

    public static string Read(Bitmap bitmap)
    {
        var reader = new BarcodeReader();
        reader.Options.CharacterSet = "UTF-8";
        Result result = reader.Decode(bitmap);

        return result != null ? result.Text : "";
    }
}
