/*
 * Maps a RecordStatus to a bool that is false only while the status is Start, including for Pause.
 * Any other input returns Binding.DoNothing, which leaves the target untouched. ConvertBack never
 * writes back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ScreenRecorder.Models;

namespace ScreenRecorder.Converter
{
    public class NotRecordingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RecordStatus)
            {
                var status = (RecordStatus)value;
                if (status == RecordStatus.Start)
                    return false;
                else
                    return true;
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
