/*
 * Shows an element only for the item that is playing. values[0] is the playing item and values[1]
 * is this row's item, and the two are compared with ==. The parameter invert shows the element for
 * every other item instead.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters.MediaItem
{
    public class PlayingMusicToVisbilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With dynamic, == uses an operator defined by the runtime types if there is one, and
            // reference equality otherwise. Two nulls count as equal.
            dynamic playingItem = values[0];
            dynamic item = values[1];

            if (parameter != null && parameter.ToString() == "invert")
            {
                return playingItem != item ? Visibility.Visible : Visibility.Collapsed;
            }

            return playingItem == item ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
