/*
 * Turns a bitmap into a cursor by wrapping it in an Image element and passing that, with the
 * hotspot, to CustomCursor.Create.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TalmeRen.Ink.Helper;

namespace TalmeRen.WritingPaper.Utility
{
    /// <summary>
    /// 由图片生成鼠标样式
    /// </summary>
    public static class CursorHelper
    {
        /// <summary>
        /// 图片按原像素大小画成光标，热点为 (hotX, hotY)
        /// </summary>
        public static Cursor CreateCursor(BitmapSource source, int hotX, int hotY)
        {
            // Width and Height are set from pixel counts, so a bitmap whose DPI is not 96 is still
            // laid out at one unit per pixel.
            return CustomCursor.Create(new Image { Source = source, Width = source.PixelWidth, Height = source.PixelHeight }, hotX, hotY);
        }
    }
}
