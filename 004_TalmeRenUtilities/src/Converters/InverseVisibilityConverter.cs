/*
 * WPF one-way converter that maps Visible to Collapsed and maps Hidden or Collapsed to Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace TalmeRen.Utilities.Converters
{
    public class InverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Just as before, we check if we are converting the right type
            if (!(value is Visibility))
            {
                // DoNothing leaves the binding target unchanged when the input is not a
                // Visibility.
                return System.Windows.Data.Binding.DoNothing;
            }
            else return ((Visibility)value == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings work; a two-way binding hits this exception.
            throw new NotImplementedException();
        }


    }
}
