/*
 * Gives the upper bound of an offset slider from the bound shape. Triangles and polygons stop at
 * 0.5 and R_Square shapes at 0.98 when not mirrored. A mirrored shape, any other element type or a
 * value that is not an SWShape gets 1. Paired with the lower bound converter, an unmirrored
 * triangle spans 0 to 0.5 and a mirrored one spans 0.5 to 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.ShapeItem
{
    public class OffsetSliderMaxNumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 1;
            if (value != null && value is SWShape)
            {
                SWShape shape = value as SWShape;
                if (shape.SwElementType == SWElementType.Triangle || shape.SwElementType == SWElementType.Polygon)
                {
                    if (!shape.IsMirror)
                    {
                        result = 0.5;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (shape.SwElementType == SWElementType.R_Square)
                {
                    if (!shape.IsMirror)
                    {
                        result = 0.98;
                    }
                    else
                    {
                        result = 1;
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
