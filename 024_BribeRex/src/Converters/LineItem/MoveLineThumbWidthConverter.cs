/*
 * Sizes a move thumb to a line's length and, as a side effect, writes the line's angle back onto
 * the SWLine passed as the fifth value. The first four values are parsed from their text as X1,
 * Y1, X2 and Y2. The length is the distance between the two points, and the angle is normalized by
 * ConvertToValidAngle before it is stored.
 */
using TalmeRen.Entity.Elements.Line;
using System;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters.LineItem
{
    public class MoveLineThumbWidthConverter : IMultiValueConverter
    {
        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is the fallback width when the values are missing, fewer than five, or not
            // parseable.
            double width = 100;
            try
            {
                if (values != null && values.Length == 5)
                {
                    double p1X = 0;
                    double p1Y = 0;
                    double p2X = 0;
                    double p2Y = 0;

                    if (double.TryParse(values[0].ToString(), out p1X)
                        && double.TryParse(values[1].ToString(), out p1Y)
                        && double.TryParse(values[2].ToString(), out p2X)
                        && double.TryParse(values[3].ToString(), out p2Y))
                    {
                        double xWidth = Math.Abs(p1X - p2X);
                        double yHeight = Math.Abs(p1Y - p2Y);
                        width = Math.Sqrt(xWidth * xWidth + yHeight * yHeight);

                        // Keeps the thumb usable on very short lines: (0,0)-(3,4) gives 5, which
                        // is raised to 10, while (0,0)-(30,40) stays 50.
                        if (width < 10)
                            width = 10;

                        SWLine line = values[4] as SWLine;

                        //计算角度
                        Vector startVector = Point.Subtract(new Point(p2X, p2Y), new Point(p1X, p1Y));
                        Vector endVector = Point.Subtract(new Point(p1X + 100, p1Y), new Point(p1X, p1Y));
                        // Vector.AngleBetween from the line direction to a rightward vector is
                        // negated before storing, so (0,0)-(0,100) gives -90, which is stored as
                        // 90.
                        line.DblLineAngle = ConvertToValidAngle(-Vector.AngleBetween(startVector, endVector));
                    }
                }
            }
            catch
            {
            }

            // Exceptions are swallowed, for example when the fifth value is not an SWLine; the
            // width computed up to that point is returned.
            return width;
        }
     

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Wraps an angle into degrees. Positive values wrap with modulo, so 450 becomes 90 and 360
        /// becomes 0. Other values count back from 360, so -90 becomes 270 and 0 becomes 360.
        /// </summary>
        private double ConvertToValidAngle(double angle)
        {
            if (angle > 0)
                angle = angle % 360;
            else
            {
                angle = 360 - (Math.Abs(angle) % 360);
            }
            return angle;
        }
    }
}
