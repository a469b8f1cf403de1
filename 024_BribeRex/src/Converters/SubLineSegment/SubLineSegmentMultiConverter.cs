/*
 * Serves several bindings through one multi-value converter and picks a mode from the parameter
 * string. Two modes turn three mouse-over flags into the visibility of a decorator. The
 * "SingleLineWidth" mode turns two endpoints into a segment length, and as a side effect writes
 * the segment's angle onto the SWLineSegment passed as the fifth value. A wrong value count, text
 * that does not parse, or an unknown parameter gives Binding.DoNothing, which leaves the target's
 * current value in place.
 */
using BrasatorLog;
using System;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters.SubLineSegment
{
    public class SubLineSegmentMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0 || parameter == null || parameter.ToString() == string.Empty)
                return Binding.DoNothing;

            switch (parameter.ToString())
            {
                case "MoveLineThumbVisibility":
                    {
                        if (values.Length != 3)
                            return Binding.DoNothing;

                        bool isMouseOver1 = false, isMouseOver2 = false, isMouseOver3 = false;
                        // Each value's text must parse as a bool. If any of them fails, the target
                        // keeps its current value.
                        if (!bool.TryParse(values[0].ToString(), out isMouseOver1) || !bool.TryParse(values[1].ToString(), out isMouseOver2) || !bool.TryParse(values[2].ToString(), out isMouseOver3))
                            return Binding.DoNothing;

                        // Visible only for the flag pattern (false, true, false); any other
                        // combination collapses the thumb.
                        return !isMouseOver1 && isMouseOver2 && !isMouseOver3 ? Visibility.Visible : Visibility.Collapsed;
                    }
                case "SingleLineWidth":
                    {
                        if (values.Length != 5)
                            return Binding.DoNothing;
                        else
                        {
                            // The five values are X1, Y1, X2, Y2 and the segment object. The
                            // returned double is the width, and the angle is stored on the segment
                            // itself.
                            return CalculateWidthAndAngle(values);
                        }
                    }
                case "plResizeDecoratorVisibility":
                    {
                        if (values.Length != 3)
                            return Binding.DoNothing;
                        bool isMouseOver1 = false, isMouseOver2 = false, isMouseOver3 = false;
                        if (!bool.TryParse(values[0].ToString(), out isMouseOver1) || !bool.TryParse(values[1].ToString(), out isMouseOver2) || !bool.TryParse(values[2].ToString(), out isMouseOver3))
                            return Binding.DoNothing;

                        // Differs from the move-line thumb only in that the third flag must be
                        // true: (false, true, true) shows the decorator.
                        return !isMouseOver1 && isMouseOver2 && isMouseOver3 ? Visibility.Visible : Visibility.Collapsed;
                    }
            }
            return Binding.DoNothing;
        }

        /// <summary>
        /// 计算线段的宽度与线段的旋转角度
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private double CalculateWidthAndAngle(object[] values)
        {
            // The default of 100 is returned when a coordinate fails to parse.
            double width = 100;

            try
            {
                if (values != null && values.Length == 5)
                {
                    double dblX1 = 0, dblY1 = 0, dblX2 = 0, dblY2 = 0;

                    if (!double.TryParse(values[0].ToString(), out dblX1) || !double.TryParse(values[1].ToString(), out dblY1)
                  || !double.TryParse(values[2].ToString(), out dblX2) || !double.TryParse(values[3].ToString(), out dblY2))
                        return width;

                    double width_x = Math.Abs(dblX1 - dblX2);
                    double width_y = Math.Abs(dblY1 - dblY2);

                    // Euclidean distance: endpoints (0,0) and (3,4) give 5, which is then raised
                    // to the minimum of 10.
                    width = Math.Sqrt(width_x * width_x + width_y * width_y);
                    if (width < 10)
                        width = 10;

                    // If the fifth value is not an SWLineSegment, swLineSeg is null and the angle
                    // assignment throws. The catch below logs it, and the width already computed
                    // is still returned.
                    var swLineSeg = values[4] as TalmeRen.Entity.Elements.Extension.SWLineSegment;

                    //dblX1, dblY1（原点）   dblX2, dblY2（填充线的前一个点）
                    Vector vBA = Point.Subtract(new Point(dblX2, dblY2), new Point(dblX1, dblY1));
                    //dblX1, dblY1（原点）   dblX1 + 100, dblY1（原点前提下x轴方向的绝对值）
                    Vector vCA = Point.Subtract(new Point(dblX1 + 100, dblY1), new Point(dblX1, dblY1));
                    //由x轴方向开始计算的绝对值，得到以x轴方向为基准的vector
                    swLineSeg.DblLineAngle = this.ConvertToValidAngle(-Vector.AngleBetween(vBA, vCA));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the binding still receives a width.
                LogManager.WriteErrorLog(null, "SubLineSegmentMultiConverter", "CalculateWidthAndAngle", ex);
            }

            return width;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Two-way binding is not supported.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 转换为合适的角度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        double ConvertToValidAngle(double angle)
        {
            // Positive angles are reduced modulo 360, so 450 gives 90 and 360 gives 0. Zero and
            // negative angles become 360 - |a| % 360, so -90 gives 270, and both 0 and -360 give
            // 360.
            if (angle > 0)
            {
                angle %= 360;
            }
            else
            {
                angle = 360 - Math.Abs(angle) % 360;
            }
            return angle;
        }
    }
}
