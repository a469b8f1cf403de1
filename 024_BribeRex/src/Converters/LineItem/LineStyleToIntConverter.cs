/*
 * Turns a dash style or arrow style into its enum's own integer value and casts integers back,
 * with the parameter DottedStyle or ArrowStyle naming the enum. When the value or parameter is
 * null, or the parameter is any other text, Convert gives 0 and ConvertBack gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.LineItem
{
    public class LineStyleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result = 0;
            if (value != null && parameter != null)
            {
                if (parameter.ToString() == "DottedStyle")
                {
                    // Enum.Parse reads a name or a number from the value's text. It throws when
                    // that text matches neither.
                    result = (int)Enum.Parse(typeof(SWDottedStyle), value.ToString());
                }
                else if (parameter.ToString() == "ArrowStyle")
                {
                    result = (int)Enum.Parse(typeof(SWArrowStyle), value.ToString());
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                if (parameter.ToString() == "DottedStyle")
                {
                    // The unboxing cast accepts a boxed value of the enum or of its underlying
                    // integer type; other boxed types throw.
                    return (SWDottedStyle)value;
                }
                if (parameter.ToString() == "ArrowStyle")
                {
                    return (SWArrowStyle)value;
                }
            }
            return null;
        }
    }
}
