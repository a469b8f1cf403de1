/*
 * Maps a bound value to a Visibility by parsing its text as a bool. A null value gives Collapsed,
 * and the parameter "invert", matched case-insensitively, swaps which bool value is shown.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Cloud.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Visible;
            if (value!=null)
            {
                // bool.Parse accepts only "True" or "False" in any case, with surrounding
                // whitespace, so a bool or its string works and any other text throws
                // FormatException.
                bool boolvalue = bool.Parse(value.ToString());

                if (parameter != null)
                {
                    if (parameter.ToString().ToLower() == "invert")
                    {
                        if (!boolvalue)
                        {
                            result = Visibility.Visible;
                        }
                        else
                        {
                            result = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    // With no parameter, true keeps the Visible default set above and false
                    // collapses.
                    if (!boolvalue)
                    {
                        result = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                result =  Visibility.Collapsed;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
