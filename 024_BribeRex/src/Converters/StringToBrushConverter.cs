using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace BribeRex.Converters
{
    /// <summary>
    /// 颜色文本（"#AARRGGBB"、颜色名）与画刷互转；空文本为无填充
    /// </summary>
    public class StringToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string color = value as string;
            if (string.IsNullOrEmpty(color))
            {
                return null;
            }
            return ColorHelper.ConvertToSolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ColorHelper.ConvertToStrByBrush(value as Brush);
        }
    }
}
