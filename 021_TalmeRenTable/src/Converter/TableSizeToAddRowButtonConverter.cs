/*
 * Uses the same arithmetic for the row button. With parameter "True", 300 gives 300 / 2 - 11.5 =
 * 138.5, and with "False" it gives 302.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Table.Converter
{
    public class TableSizeToAddRowButtonConverter : IValueConverter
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
