/*
 * Turns a file path string from a binding into a BitmapImage for display; a null or empty path
 * gives null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BrabeRen.Converter
{
    public class PictureConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = (string)value;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var bi = new BitmapImage();
            bi.BeginInit();
            // new Uri needs an absolute path or URI; a relative string such as "a.jpg" throws
            // UriFormatException.
            bi.UriSource = new Uri(path);
            bi.EndInit();

            return bi;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
