/*
 * Maps a bound value to a Visibility, one way only: null, or a value whose ToString() is empty,
 * collapses the element, and any other value shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters
{
    /// <summary>
    /// 空字符串（或 null）为 Collapsed，否则为 Visible
    /// </summary>
    public class EmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed, not Hidden, so the hidden element also gives up its layout space.
            return string.IsNullOrEmpty(value?.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visibility cannot be turned back into the source value, so the source is left
            // unchanged.
            return Binding.DoNothing;
        }
    }
}
