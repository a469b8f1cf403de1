/*
 * Maps a value the ToBool extension reads as true to a transparent brush, and anything else to
 * null. A transparent background still takes part in hit testing, while a null one does not.
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace TalmeRen.Tree.Converter
{
    public class AllowDropToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush brush = null;
            if (value.ToBool())
            {
                brush = Brushes.Transparent;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
