/*
 * Converts a bound value into a WPF Visibility for one-way bindings: the value's text is parsed as
 * a boolean, true gives Visible and false gives Collapsed, and a parameter of "invert" reverses
 * that mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.FormulaEditor.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed is the starting result, so a null value, or any non-null parameter other
            // than "invert", returns Collapsed.
            Visibility visible = Visibility.Collapsed;

            if (value != null)
            {
                // Boolean.Parse accepts only "True" or "False" text, ignoring case and surrounding
                // whitespace; any other text, such as "1", throws FormatException.
                bool boolValue = Boolean.Parse(value.ToString());
                if (parameter != null)
                {
                    if (parameter.ToString() == "invert")
                    {
                        if (boolValue)
                        {
                            visible = Visibility.Collapsed;
                        }
                        else
                        {
                            visible = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    if (boolValue)
                    {
                        visible = Visibility.Visible;
                    }
                    else
                    {
                        visible = Visibility.Collapsed;
                    }
                }
            }
            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no reverse conversion, so a two-way binding that writes back through this
            // converter throws.
            throw new NotSupportedException();
        }
    }
}
