using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.CustomStartupItems.Startup
{
    /// <summary>
    /// Shows the remove button only in edit mode and only when IsEditable is false.
    /// </summary>
    public class EditModeToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both values are parsed from their string form, so a value that is not a bool, such
            // as an unset binding, hides the button.
            bool IsInEditMode;
            bool isFixed;
            if (!bool.TryParse(values[0]?.ToString(), out IsInEditMode)
                || !bool.TryParse(values[1]?.ToString(), out isFixed))
            {
                return Visibility.Collapsed;
            }
            // IsEditable holds the item's IsFixed flag, so fixed items never show the remove
            // button.
            if (isFixed)
            {
                return Visibility.Collapsed;
            }
            else
            {
                if (IsInEditMode)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
