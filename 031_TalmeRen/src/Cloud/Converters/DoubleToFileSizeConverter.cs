/*
 * Formats a byte count as a size string in B, KB, MB or G units, dividing by 1024 at each step.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalmeRen.Cloud.Converters
{
    public class DoubleToFileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Parsing uses the current culture and throws on text that is not a number, since
                // nothing here catches the exception.
                double data = double.Parse(value.ToString());

                double KB = 1024;

                if (data < 1024)
                {
                    return string.Format("{0}B", data);
                }
                else if (data >= KB && data < KB * KB)
                {
                    // For example, 1536 gives 1536/1024 = 1.5 and shows as 1.5KB; #.## keeps at
                    // most two decimals and drops trailing zeros.
                    return string.Format("{0:#.##}KB", data / KB);
                }
                else if (data >= KB * KB && data < KB * KB * KB)
                {
                    return string.Format("{0:#.##}MB", data / KB / KB);
                }
                else if (data >= KB * KB * KB)
                {
                    return string.Format("{0:#.##}G", data / KB / KB / KB);
                }
                // Reached only when data is NaN, because every comparison with NaN is false.
                return "0KB";
            }
            return "0KB";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
