/*
 * Renders a WPF element to a 96-dpi bitmap, encodes it as PNG and wraps that PNG in a hand-written
 * single-image .cur file, which the Cursor constructor reads from memory. The element is laid out
 * at its own Width and Height, so both must be set.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalmeRen.Ink.Helper
{
    /// <summary>
    /// 用界面元素生成鼠标样式
    /// </summary>
    public static class CustomCursor
    {
        /// <summary>
        /// 把元素画成图片，按 .cur 格式(内嵌 PNG)生成光标
        /// </summary>
        /// <param name="element">元素，按其 Width/Height 绘制(不超过 256)</param>
        /// <param name="hotX">热点 X</param>
        /// <param name="hotY">热点 Y</param>
        public static Cursor Create(FrameworkElement element, int hotX, int hotY)
        {
            int width = (int)element.Width;
            int height = (int)element.Height;
            // Measure and Arrange give a detached element a layout, so Render has something to
            // draw.
            element.Measure(new Size(width, height));
            element.Arrange(new Rect(0, 0, width, height));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);

            var png = new MemoryStream();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(png);

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // ICONDIR: reserved, type 2 (cursor), one image
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            // ICONDIRENTRY: size (0 = 256), no palette, hotspot, data length and offset
            writer.Write((byte)(width >= 256 ? 0 : width));
            writer.Write((byte)(height >= 256 ? 0 : height));
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)hotX);
            writer.Write((short)hotY);
            writer.Write((int)png.Length);
            // The PNG data starts after the 6-byte header and the single 16-byte entry, at offset
            // 22.
            writer.Write(6 + 16);
            writer.Write(png.ToArray());
            writer.Flush();
            // Rewinding lets Cursor read the file from its first byte.
            stream.Position = 0;
            return new Cursor(stream);
        }
    }
}
