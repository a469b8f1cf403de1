/*
 * Computes coordinates for markers on a straight line from its two end points. The four bound
 * values are start X, start Y, end X and end Y, and the converter parameter picks which single
 * coordinate is returned. MiddlePointX and MiddlePointY return the MathHelper middle point of the
 * line. VerticalMiddlePointX and VerticalMiddlePointY return a point set RotatePointLineHeight
 * away from that middle point, as placed by CalculateRotatePoint. Any unexpected input returns
 * Binding.DoNothing, which leaves the target property at its current value.
 */
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters.LineItem
{
    public class MiddleLineMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly four values and a non-empty parameter are required; anything else is ignored
            // instead of raising an error.
            if (values == null || values.Length != 4 || parameter == null || parameter.ToString() == string.Empty)
            {
                return Binding.DoNothing;
            }
            else
            {
                double startPointX;
                double startPointY;
                double endPointX;
                double endPointY;
                // Each value must already be a boxed double; ints or strings coming from the
                // binding are rejected, not converted.
                if (values[0] is double)
                {
                    startPointX = (double) values[0];
                    if (values[1] is double)
                    {
                        startPointY = (double) values[1];
                        if (values[2] is double)
                        {
                            endPointX = (double) values[2];
                            if (values[3] is double)
                            {
                                endPointY = (double) values[3];
                            }
                            else
                            {
                                return Binding.DoNothing;
                            }
                        }
                        else
                        {
                            return Binding.DoNothing;
                        }
                    }
                    else
                    {
                        return Binding.DoNothing;
                    }
                }
                else
                {
                    return Binding.DoNothing;
                }

                var startPoint = new Point(startPointX, startPointY);
                var endPoint = new Point(endPointX, endPointY);
                if (parameter.ToString() == "MiddlePointX")
                {
                    var middlePoint = MathHelper.GetMiddlePoint(startPoint, endPoint);
                    return middlePoint.X;
                }
                if (parameter.ToString() == "MiddlePointY")
                {
                    return MathHelper.GetMiddlePoint(startPoint, endPoint).Y;
                }

                // This runs only after both middle-point cases have been checked, so those
                // parameters skip the angle and rotation work.
                var pointTemp = CalculateRotatePoint(startPoint, endPoint);
                if (parameter.ToString() == "VerticalMiddlePointX")
                {
                    return pointTemp.X;
                }
                if (parameter.ToString() == "VerticalMiddlePointY")
                {
                    return pointTemp.Y;
                }
                // An unknown parameter name also leaves the target unchanged.
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The distance between the middle point and the offset point, in WPF layout units.
        /// </summary>
        private const double RotatePointLineHeight = 24;
        private Point CalculateRotatePoint(Point startPoint, Point endPoint)
        {
            var middlePoint = MathHelper.GetMiddlePoint(startPoint, endPoint);
            // MathHelper.GetAngle receives the start point, a reference point 50 units to its
            // right on the same Y, and the end point; its result drives the rotation in the
            // slanted case only.
            var startAngle = MathHelper.GetAngle(startPoint, new Point(startPoint.X + 50, startPoint.Y), endPoint);
            Point pointTemp;
            // 根据 StartAngle 是否处于特殊角度而变化
            if (startPoint.X > endPoint.X && startPoint.Y.Equal(endPoint.Y))
            {
                pointTemp = new Point(middlePoint.X, middlePoint.Y + RotatePointLineHeight);
            }
            else if (startPoint.X < endPoint.X && startPoint.Y.Equal(endPoint.Y))
            {
                pointTemp = new Point(middlePoint.X, middlePoint.Y - RotatePointLineHeight);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y < endPoint.Y)
            {
                pointTemp = new Point(middlePoint.X + RotatePointLineHeight, middlePoint.Y);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y > endPoint.Y)
            {
                pointTemp = new Point(middlePoint.X - RotatePointLineHeight, middlePoint.Y);
            }
            else
            {
                // Every slanted line takes a point 24 to the right of the middle point and rotates
                // it about the middle point by startAngle - 90 degrees through
                // MathHelper.RotatePoint.
                pointTemp = MathHelper.RotatePoint(new Point(middlePoint.X + RotatePointLineHeight, middlePoint.Y), middlePoint, startAngle - 90);
            }
            return pointTemp;
        }
    }
}
