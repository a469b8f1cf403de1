/*
 * Derives a button offset from a table size. A parameter of "True" gives size / 2 - 11.5,
 * centering a 23-pixel button (200 gives 88.5), and "False" gives size + 2 (202). A parameter that
 * is not boolean text throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Table.Converter
{
    public class TableSizeToAddColumnButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (bool.Parse(parameter.ToString()))
            {
                return double.Parse(value.ToString()) / 2 - 11.5;
            }
            else
            {
                return double.Parse(value.ToString()) + 2;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
