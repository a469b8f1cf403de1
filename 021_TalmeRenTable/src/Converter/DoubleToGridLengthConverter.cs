/*
 * Turns a bound double into a fixed pixel GridLength and falls back to Auto for anything else;
 * converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Table.Converter
{
    public class DoubleToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return GridLength.Auto;
            }

            // Only a boxed double gets through, so a boxed int 40 gives Auto while 40.0 gives a
            // 40-pixel length.
            if (!(value is double))
            {
                return GridLength.Auto;
            }

            double doubleValue;
            // Round-trips through text; a double that parses as NaN or infinity gives Auto instead
            // of being passed to GridLength.
            if (double.TryParse(value.ToString(), out doubleValue) && !double.IsNaN(doubleValue) && !double.IsInfinity(doubleValue))
            {
                return new GridLength(doubleValue);
            }
            else
            {
                return GridLength.Auto;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
