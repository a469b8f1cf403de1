/*
 * Computes an offset slider's width from a shape's element type in values[0] and its width in
 * values[1]. Triangles and polygons get half the width plus 15, and other types get the full width
 * plus 17.5. A shape 200 wide gives 115 or 217.5.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.ShapeItem
{
    public class OffsetSliderWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 100;

            if (values != null && values.Length == 2)
            {
                // Both entries must have exactly these runtime types. A width bound as an int
                // skips the calculation, and the default 100 is returned.
                if (values[0].GetType().Equals(typeof(SWElementType)) && values[1].GetType().Equals(typeof(double)))
                {
                    SWElementType shapeType = (SWElementType)Enum.Parse(typeof(SWElementType), values[0].ToString());
                    double shapeWidth = (double)values[1];
                    if (shapeType == SWElementType.Triangle || shapeType == SWElementType.Polygon)
                    {
                        result = shapeWidth / 2 + 15;
                    }
                    else
                    {
                        result = shapeWidth + 17.5;
                    }
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
