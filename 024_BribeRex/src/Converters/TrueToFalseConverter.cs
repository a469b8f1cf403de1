/*
 * Converts a bool between binding source and target according to the parameter. "one" negates the
 * value and "loop" passes it through, in both directions. For any other parameter, or a null or
 * empty value, Convert returns false while ConvertBack returns true.
 */
using System;
using System.Windows.Data;

namespace BribeRex.Converters
{
    public class TrueToFalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool resultValue = false;
            // The parameter must be non-null, because ToString is called on it before any check.
            string parameterString = parameter.ToString();
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                // The case labels are case-sensitive, so "One" matches nothing and the result
                // stays false.
                switch (parameterString)
                {
                    case "one":
                        {
                            // bool.Parse accepts only "True" or "False" in any letter case and
                            // throws on other text.
                            if (bool.Parse(value.ToString()))
                                resultValue = false;
                            else
                                resultValue = true;

                            break;
                        }
                    case "loop":
                        {
                            resultValue = bool.Parse(value.ToString());
                            break;
                        }
                }
            }
            return resultValue;
        }

        public object ConvertBack(object value, Type targetType,
               object parameter, System.Globalization.CultureInfo culture)
        {
            // The default is true here but false in Convert, so a round trip with an unmatched
            // parameter does not return the original value.
            bool isShow = true;
            string parameterString = parameter.ToString();
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                switch (parameterString)
                {
                    case "one":
                        {
                            if (bool.Parse(value.ToString()))
                                isShow = false;
                            else
                                isShow = true;

                            break;
                        }
                    case "loop":
                        {
                            isShow = bool.Parse(value.ToString());
                            break;
                        }
                }
            }
            return isShow;
        }
    }
}
