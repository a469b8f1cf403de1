/*
 * Turns a media position in milliseconds into display text and drops the hour part when it is
 * zero. For example, 65000 ms gives "00:01:05" and then "01:05". ConvertBack reads its value as
 * seconds and returns a TimeSpan.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ScreenRecorder.Converter
{
    public class MediaProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string timeStr = TimeSpan.FromMilliseconds((double)value).ToString(@"hh\:mm\:ss");
            if (timeStr.Substring(0, 2) == "00")
            {
                timeStr = timeStr.Substring(3);
            }
            return timeStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TimeSpan.FromSeconds((double)value);
        }
    }
}
