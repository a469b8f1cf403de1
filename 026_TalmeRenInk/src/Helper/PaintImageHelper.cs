/*
 * Produces a tinted copy of an image by drawing it offscreen. GetBitmapImage sizes a Border to the
 * source pixels and uses the image as an opacity mask over a solid color fill, so only the image's
 * shape takes the color. TakeWhileNotOnVisualTree lays the Border out and renders it.
 * ToMemoryStream then round-trips the pixels through PNG into a BitmapImage.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalmeRen.Ink.Helper
{
    public static class PaintImageHelper
    {
        public static BitmapImage GetBitmapImage(Uri uri, Color color)
        {
            var imageBrush = new BitmapImage(uri);
            var imageBrush2 = new Border { Width = imageBrush.PixelWidth, Height = imageBrush.PixelHeight, OpacityMask=new ImageBrush(imageBrush), Background = new SolidColorBrush(color) }.TakeWhileNotOnVisualTree();
            // Freezing makes the returned bitmap immutable and usable from other threads.
            imageBrush2.Freeze();
            return imageBrush2;
        }

        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="element"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        /// <returns></returns>
        public static BitmapImage TakeWhileNotOnVisualTree(this UIElement element, double dpiX = 96, double dpiY = 96)
        {
            // Measuring with infinite space and arranging at the desired size gives the element a
            // valid layout even though it is not in a visual tree.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity)); 
            element.Arrange(new Rect(new Point(), element.DesiredSize));
            var size = element.DesiredSize;
            // Pixel size scales DIPs by dpi/96, e.g. 100 by 50 at 192 dpi renders 200 by 100
            // pixels, while the decode size below brings the image back to 100 by 50.
            var width = (int)(size.Width * dpiX / 96);
            var height = (int)(size.Height * dpiY / 96);
            var format = PixelFormats.Pbgra32;
            var bitmap = new RenderTargetBitmap(width, height, dpiX, dpiY, format);
            bitmap.Render(element);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.DecodePixelWidth = (int)element.DesiredSize.Width;
            image.DecodePixelHeight = (int)element.DesiredSize.Height;
            image.StreamSource = ToMemoryStream(bitmap, "png");
            image.EndInit();
            return image;

        }
        /// <summary>
        /// 保存到内存
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static MemoryStream ToMemoryStream(this BitmapSource bitmap, string format)
        {
            MemoryStream stream = new MemoryStream();
            BitmapEncoder encoder;

            encoder = new PngBitmapEncoder();

            if (encoder == null)
                throw new NotSupportedException(format + " format is not supported.");

            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
            // Rewinding lets the BitmapImage read the PNG from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
