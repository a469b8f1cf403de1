/*
 * Shows a position given in milliseconds as hh:mm:ss, dropping the hours part when it is 00.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BribeRex.Converters.MediaItem
{
    public class MediaProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string progressString = TimeSpan.FromMilliseconds((double)value).ToString(@"hh\:mm\:ss");

            // 83000 ms formats as 00:01:23 and is shortened to 01:23. hh holds only the hours
            // within a day.
            if (progressString.Substring(0, 2) == "00")
            {
                progressString = progressString.Substring(3);
            }

            return progressString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming double is read as seconds, not milliseconds, and returned as a
            // TimeSpan.
            return TimeSpan.FromSeconds((double)value);
        }
    }
}
