using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Utilities;

namespace TalmeRen.Tree.Converter
{
    /// <summary>
    /// Negates the bound offset so the view moves opposite to it; null gives 0.
    /// </summary>
    public class AreaViewPostionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            if (value != null)
            {
                return 0 - value.ToDouble();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
