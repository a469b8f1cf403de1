/*
 * Turns a bound value into a uniform Thickness by parsing its text as a double, so 2 gives 2 on
 * every side; null or non-numeric input throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Table.Converter
{
    public class DoubleToBorderThinessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Thickness(double.Parse(value.ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
