/*
 * Chooses one of two avatar drawing images from a sex value that may be either an int or a string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TalmeRen.Cloud.Converters
{
    public class StrSexToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed int of 1 or 0 is handled here; any other int, and any non-int value, falls
            // through to the string test.
            switch (value as int?)
            {
                case 1:
                    return Application.Current.TryFindResource("drawingImage_icon_toux") as DrawingImage;
                case 0:
                    return Application.Current.TryFindResource("drawingImage_icon_toux2") as DrawingImage;
            }

            // Past the switch, any value other than the string 男, including null, gets
            // drawingImage_icon_toux2.
            if (string.Equals("男", value as string))
            {
                return Application.Current.TryFindResource("drawingImage_icon_toux") as DrawingImage;
            }
            return Application.Current.TryFindResource("drawingImage_icon_toux2") as DrawingImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
