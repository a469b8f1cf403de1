/*
 * Shows an element only when the bound login type appears in the '|'-separated list given as the
 * parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Cloud.Converters.RegisterLogin
{
    public class LoginTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            try
            {
                // Matching is by substring: value 2 with parameter 1|23 gives Visible, because 23
                // contains 2.
                if (parameter.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(str => str.IndexOf(value.ToString()) > -1).Count() <= 0)
                {
                    visibility = Visibility.Collapsed;
                }
                return visibility;
            }
            catch (Exception ex)
            {
                // A null parameter or value throws inside the try and leaves the element Visible.
                return visibility;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();

        }
    }
}
