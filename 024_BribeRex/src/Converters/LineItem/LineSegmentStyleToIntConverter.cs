/*
 * Turns a line's dash style or end-point arrow style into a number and back, with the parameter
 * DottedStyle or StartEndPointStyle choosing which enum is meant. Dash styles use the enum's own
 * numeric values. Arrow styles use a fixed table of 0 to 4 that Convert and ConvertBack both spell
 * out. Unparseable input, an unknown parameter or a number outside the table leaves the binding
 * untouched via Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.LineItem
{
    public class LineSegmentStyleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                if (parameter.ToString() == "DottedStyle")
                {
                    // Parsing the value's text accepts either the enum value itself or its name,
                    // so a bound string works too.
                    if (!Enum.TryParse(value.ToString(), out SWDottedStyle result))
                    {
                        return Binding.DoNothing;
                    }

                    return (int)result;
                }
                if (parameter.ToString() == "StartEndPointStyle")
                {
                    if (!Enum.TryParse(value.ToString(), out SWArrowStyle result))
                    {
                        return Binding.DoNothing;
                    }
                    // This order, not the enum's numbers, defines the integer. ConvertBack below
                    // must keep the same table for values to round-trip.
                    if (result == SWArrowStyle.EmtyHeaderArrow)
                    {
                        return 0;
                    }
                    if (result == SWArrowStyle.HollowArrow)
                    {
                        return 1;
                    }
                    if (result == SWArrowStyle.None)
                    {
                        return 2;
                    }
                    if (result == SWArrowStyle.Arrow)
                    {
                        return 3;
                    }
                    if (result == SWArrowStyle.Type2)
                    {
                        return 4;
                    }
                }
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                // The number is read from the value's text form, so boxed ints and numeric strings
                // both work.
                if (!int.TryParse(value.ToString(), out int result))
                {
                    return Binding.DoNothing;
                }
                if (parameter.ToString() == "DottedStyle")
                {
                    // Any integer is cast straight to the dash style, matching how Convert used
                    // the enum's own values.
                    return (SWDottedStyle)result;
                }
                if (parameter.ToString() == "StartEndPointStyle")
                {
                    if (result == 0)
                    {
                        return SWArrowStyle.EmtyHeaderArrow;
                    }
                    if (result == 1)
                    {
                        return SWArrowStyle.HollowArrow;
                    }
                    if (result == 2)
                    {
                        return SWArrowStyle.None;
                    }
                    if (result == 3)
                    {
                        return SWArrowStyle.Arrow;
                    }
                    if (result == 4)
                    {
                        return SWArrowStyle.Type2;
                    }
                }
            }
            return Binding.DoNothing;
        }
    }
}
