/*
 * Converts between color strings, colors and solid brushes, and picks a pen color that stays
 * visible on a background. CheckColorAndReturn relies on CompareColor's plain RGB distance, which
 * ignores alpha, and returns the background's inverse when the two colors are close.
 */
using System;
using System.Windows.Media;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 颜色与画刷的转换
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// RGB 距离小于此值的两种颜色视为相近（最大距离约 441）
        /// </summary>
        private const double SimilarDistance = 100;

        /// <summary>
        /// "#AARRGGBB"、"#RRGGBB" 或颜色名转为颜色
        /// </summary>
        public static Color ConvertToColor(this string color)
        {
            // ColorConverter throws for a string it cannot parse, so this is not a try-convert.
            return (Color)ColorConverter.ConvertFromString(color);
        }

        public static SolidColorBrush ConvertToSolidColorBrush(string color)
        {
            return new SolidColorBrush(ConvertToColor(color));
        }

        /// <summary>
        /// 画刷的文本形式，如 "#FF00A2FF"；画刷为 null 时返回 null
        /// </summary>
        public static string ConvertToStrByBrush(Brush brush)
        {
            return brush?.ToString();
        }

        /// <summary>
        /// 透明度乘以 opacity
        /// </summary>
        public static Color GetOpacityColor(Color color, double opacity)
        {
            // Example: alpha 255 with opacity 0.5 gives 127.5, which Math.Round rounds to even,
            // giving 128.
            return Color.FromArgb((byte)Math.Round(color.A * opacity), color.R, color.G, color.B);
        }

        public static SolidColorBrush GetBrushByColorOpacity(string color, double opacity)
        {
            return new SolidColorBrush(GetOpacityColor(ConvertToColor(color), opacity));
        }

        /// <summary>
        /// 反色，透明度不变
        /// </summary>
        public static Color GetReverseColor(Color color)
        {
            return Color.FromArgb(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
        }

        /// <summary>
        /// 灰度（亮度），0 为黑，1 为白
        /// </summary>
        public static double GrayLevel(Color color)
        {
            // The weights add up to 1, so white gives 1 and pure green alone gives 0.587.
            return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
        }

        /// <summary>
        /// 两种颜色是否相近
        /// </summary>
        public static bool CompareColor(Color color1, Color color2)
        {
            double r = color1.R - color2.R;
            double g = color1.G - color2.G;
            double b = color1.B - color2.B;
            // Example: black against (50,50,50) is about 86.6 apart, below 100, so they count as
            // similar; black to white, the largest distance, is about 441.7.
            return Math.Sqrt(r * r + g * g + b * b) < SimilarDistance;
        }

        /// <summary>
        /// 笔的颜色与背景相近时返回背景的反色，否则返回笔的颜色
        /// </summary>
        public static Color CheckColorAndReturn(Color backgroundColor, Color penColor)
        {
            // Example: a black pen on a (20,20,20) background is 34.6 apart, so (235,235,235) is
            // returned instead.
            return CompareColor(backgroundColor, penColor) ? GetReverseColor(backgroundColor) : penColor;
        }
    }
}
