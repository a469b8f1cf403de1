/*
 * Maps a RecordStatus to Visibility for WPF bindings. Start and Pause collapse the element and
 * every other status shows it. Non-RecordStatus input returns Binding.DoNothing, and ConvertBack
 * never writes back.
 */
using ScreenRecorder.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ScreenRecorder.Converter
{
    public class RecordStatusVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RecordStatus)
            {
                var status = (RecordStatus)value;
                if (status == RecordStatus.Start || status == RecordStatus.Pause)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
