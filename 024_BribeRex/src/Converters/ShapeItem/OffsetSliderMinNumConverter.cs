/*
 * Gives the lower bound of an offset slider from the bound shape, matching the upper bound
 * converter case by case. Unmirrored shapes, other element types and values that are not an
 * SWShape start at 0. A mirrored triangle or polygon starts at 0.5 and a mirrored R_Square at
 * 0.02. Together with the upper bounds, an R_Square spans 0 to 0.98 unmirrored and 0.02 to 1
 * mirrored, so both ranges are 0.98 wide.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.ShapeItem
{
    internal class OffsetSliderMinNumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            if (value != null && value is SWShape)
            {
                SWShape shape = value as SWShape;
                if (shape.SwElementType == SWElementType.Triangle || shape.SwElementType == SWElementType.Polygon)
                {
                    if (!shape.IsMirror)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 0.5;
                    }
                }
                else if (shape.SwElementType == SWElementType.R_Square)
                {
                    if (!shape.IsMirror)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 0.02;
                    }
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
