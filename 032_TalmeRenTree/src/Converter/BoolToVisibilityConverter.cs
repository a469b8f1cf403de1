/*
 * Turns a boolean into Visibility. A null value gives Collapsed. With no parameter, false gives
 * Collapsed and true gives Visible. The converter is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Tree.Converter
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            if (value != null)
            {
                // Parses the value's string form. bool.Parse accepts only "True" or "False"
                // without regard to case, and throws FormatException on anything else.
                bool isVisibility = bool.Parse(value.ToString());

                // With a parameter, only "invert" (in any case) has an effect: true gives
                // Collapsed and false gives Visible. Any other non-null parameter leaves Visible
                // whatever the value is.
                if (parameter != null)
                {
                    string parameStr = parameter.ToString();
                    if (parameStr.ToLower() == "invert")
                    {
                        if (isVisibility == false)
                            visibility = Visibility.Visible;
                        else
                            visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (isVisibility == false)
                        visibility = Visibility.Collapsed;
                }
            }
            else
            {
                visibility = Visibility.Collapsed;
            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
