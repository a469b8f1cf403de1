/*
 * Renders text into QR code images for WPF. Both public methods set a ZXing BarcodeWriter to UTF-8
 * and the highest error-correction level, encode the text into a BitMatrix and draw it as a GDI+
 * Bitmap. ToBitmapSource then copies that bitmap into a BitmapSource. The logo variant first
 * composes a white-backed logo onto the centre of a larger canvas.
 */
using TalmeRen.Utilities;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace TalmeRen.Cloud.QrCode
{
    public class QrCodeEncoder
    {
        /// <summary>
        /// 文本编码硬创建二维码
        /// </summary>
        /// <param name="msg">String类型字符串</param>
        /// <returns>BitmapSource</returns>
        public static BitmapSource EncodeMsgToQrCode(string msg)
        {
            //参数放空判断
            if (msg == string.Empty)
            {
                // Only an empty string is replaced with the busy message; null is passed on to
                // Encode unchanged.
                msg = "服务器忙,请重新尝试";
            }
            //创建编码对象和参数设置
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE; //编码的格式为二维码(QR)格式
            writer.Options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
            // Level H keeps the code readable with about 30% of it damaged, which leaves room for
            // the logo that covers the centre in the logo variant.
            writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H);
            writer.Options.Height = writer.Options.Width = 200; //宽高
            // No quiet-zone border is requested around the modules.
            writer.Options.Margin = 0;
            //编码对象使用文本生成二维码
            BitMatrix matrix = writer.Encode(msg);
            // The Bitmap can be disposed once converted because ToBitmapSource builds the result
            // from a separate GDI copy.
            using (Bitmap bmp = writer.Write(matrix))
            {
                return ToBitmapSource(bmp);
            }
        }

        /// <summary>
        /// 生成带Logo的二维码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static BitmapSource EncodeMsgToQrCodeWithLogo(string text)
        {
            // The logo is a resource embedded in the TalmeRen.Cloud assembly.
            string logo = "pack://application:,,,/TalmeRen.Cloud;component/Image/QrcodeLogo.png";

            int width = 410;             // 二维码宽度，像素

            int m_imageWidth = 430;      //整个Swf编辑右侧中间框的宽度

            int m_imageHeight = 430;      //整个Swf编辑右侧中间框的高度

            int w = 72;                  // logo宽度   

            int h = 72;                  // logo高度

            BitmapImage image = new BitmapImage(new Uri(logo));
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE; //编码的格式为二维码(QR)格式
            writer.Options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
            writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H);
            writer.Options.Height = writer.Options.Width = width; //宽高
            writer.Options.Margin = 0;
            BitMatrix matrix = writer.Encode(text);
            Bitmap bmap = writer.Write(matrix);

            // Centres the logo on the code bitmap: for a 410-pixel-wide code and a 72-pixel logo,
            // the offset is (410 - 72) / 2 = 169.
            int offset_x = (bmap.Width - w) / 2;

            int offset_y = (bmap.Height - h) / 2;

            // The canvas is 20 pixels larger than the code, which is drawn at (10,10) and leaves a
            // 10-pixel border. The canvas is 32-bit ARGB and that border is never painted, so it
            // stays transparent.
            Bitmap bitmap = new Bitmap(m_imageWidth, m_imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.DrawImage(bmap, 10, 10, width, width);                          //先绘制二维码图
                // The white square blanks the modules under the logo, so any transparent parts of
                // the logo show white rather than code.
                g.FillRectangle(Brushes.White, offset_x, offset_y, w, h);        //在二维码中心的地方 绘制白色
                using (Bitmap logoBitmap = ImageHelper.Instance.BitmapSourceToBitmap(image, 0))
                {
                    g.DrawImage(logoBitmap, offset_x, offset_y, w, h);
                }
                Font f = new Font("宋体", 12);
            }

            BitmapSource result = ToBitmapSource(bitmap);
            bitmap.Dispose();
            bmap.Dispose();
            return result;

        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private static BitmapSource ToBitmapSource(Bitmap source)
        {
            // GetHbitmap creates a new GDI bitmap that the caller owns; the finally block frees it
            // through DeleteObject even if the conversion throws.
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }
        private static BitMatrix deleteWhite(BitMatrix matrix)
        {
            // getEnclosingRectangle gives the left, top, width and height of the set modules. Each
            // set module is copied shifted, so that rectangle's corner lands at (0,0).
            int[] rec = matrix.getEnclosingRectangle();
            int resWidth = rec[2] + 1;
            int resHeight = rec[3] + 1;

            BitMatrix resMatrix = new BitMatrix(resWidth, resHeight);
            resMatrix.clear();
            for (int i = 0; i < resWidth; i++)
            {
                for (int j = 0; j < resHeight; j++)
                {
                    if (matrix[i + rec[0], j + rec[1]])
                        resMatrix[i, j] = true;
                }
            }
            return resMatrix;
        }


    }
}
