/*
 * Shows or hides an element according to whether a bound List<SWGradeInfo> holds any grades.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using TalmeRen.Entity.Cloud.School;

namespace TalmeRen.Cloud.Converters
{
    public class ItemCollectionCountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as List<SWGradeInfo>;
            // A value that is not a List<SWGradeInfo>, including null, is always Collapsed, even
            // with the invert parameter. Otherwise a non-empty list is Visible, and the parameter
            // invert, in any letter case, reverses that so only an empty list is Visible.
            return list == null ? System.Windows.Visibility.Collapsed :
                string.Equals(parameter as string, "invert", StringComparison.CurrentCultureIgnoreCase)
                    ? list.Any()
                          ? System.Windows.Visibility.Collapsed
                          : System.Windows.Visibility.Visible
                    : list.Any()
                          ? System.Windows.Visibility.Visible
                          : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
