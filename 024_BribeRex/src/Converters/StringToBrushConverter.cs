/*
 * Turns stored fill or stroke text into a WPF brush for bindings. Empty text gives no brush. Text
 * judged to be an image path becomes an image brush from ImageHelper, and any other text is read
 * as a colour by ColorHelper. Converting back turns a brush into colour text, except that an image
 * brush leaves the source value as it is.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace BribeRex.Converters
{
    /// <summary>
    /// 颜色文本（"#AARRGGBB"、颜色名）与画刷互转；空文本为无填充。
    /// 图片路径（图片填充存入 StrFillColor 的副本路径）转为图片画刷，文件不在时为无填充
    /// </summary>
    public class StringToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Extensions are compared after lowercasing, so ".PNG" also counts as an image.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string color = value as string;
            if (string.IsNullOrEmpty(color))
            {
                return null;
            }
            if (IsImagePath(color))
            {
                return ImageHelper.Instance.GetImageBrush(color);
            }
            return ColorHelper.ConvertToSolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A picture brush has no colour text; the stored path stays as it is.
            if (value is ImageBrush)
            {
                return Binding.DoNothing;
            }
            return ColorHelper.ConvertToStrByBrush(value as Brush);
        }

        /// <summary>
        /// 颜色文本以 # 开头或为颜色名；有图片扩展名或是已有文件的文本视为图片路径
        /// </summary>
        private static bool IsImagePath(string text)
        {
            // Text starting with "#" is never a path, and text holding characters invalid in a
            // path is rejected before Path.GetExtension and File.Exists see it.
            if (text.StartsWith("#") || text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            // A name without a listed extension still counts if a file exists there. For example,
            // "Red" is read as a colour unless a file of that name exists.
            return ImageExtensions.Contains(Path.GetExtension(text).ToLowerInvariant()) || File.Exists(text);
        }
    }
}
