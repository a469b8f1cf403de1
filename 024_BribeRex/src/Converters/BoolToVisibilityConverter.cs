/*
 * Converts a binding value whose text parses as a bool into a WPF Visibility, and converts back.
 * An optional "invert" parameter reverses the mapping in both directions.
 */
using System;
using System.Windows.Data;

namespace BribeRex.Converters
{
    /// <summary>
    /// bool类型转换为visible值
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// A null value gives Collapsed. Otherwise the value's text goes through bool.Parse, which
        /// throws on text such as "yes". With no parameter, true gives Visible and false gives
        /// Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
               System.Globalization.CultureInfo culture)
        {
            System.Windows.Visibility vis = System.Windows.Visibility.Visible;

            if (null != value)
            {
                bool isShow = bool.Parse(value.ToString());
                if (null != parameter)
                {
                    // The match is case-insensitive, so "Invert" also works. Any other non-null
                    // parameter leaves vis at Visible whatever the flag is.
                    if (parameter.ToString().ToLower() == "invert")
                    {
                        if (isShow == false)
                            vis = System.Windows.Visibility.Visible;
                        else
                            vis = System.Windows.Visibility.Collapsed;
                    }
                }
                else if (isShow == false)
                    vis = System.Windows.Visibility.Collapsed;
            }
            else
                vis = System.Windows.Visibility.Collapsed;
            return vis;
        }

        public object ConvertBack(object value, Type targetType,
               object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value returns true, as does any non-null parameter other than "invert".
            bool isShow = true;
            if (null != value)
            {
                // Enum.Parse takes the value's name, so Hidden is read like Collapsed: it counts
                // as not Visible, which gives false, or true when inverted.
                System.Windows.Visibility vis = (System.Windows.Visibility)Enum.Parse(typeof(System.Windows.Visibility), value.ToString());
                if (null != parameter)
                {
                    if (parameter.ToString().ToLower() == "invert")
                    {
                        if (vis == System.Windows.Visibility.Visible)
                            isShow = false;
                        else
                            isShow = true;
                    }
                }
                else if (vis != System.Windows.Visibility.Visible)
                    isShow = false;
            }
            return isShow;
        }
    }
}
