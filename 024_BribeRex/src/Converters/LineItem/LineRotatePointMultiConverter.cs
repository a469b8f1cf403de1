/*
 * Places a line's rotation handle and reports one of its canvas coordinates. Convert needs four
 * doubles in the order start X, start Y, end X and end Y, plus a parameter naming the coordinate
 * it wants. It builds the two points and has CalculateRotatePoint find a spot
 * RotatePointLineHeight away from the line's midpoint, at right angles to the line. It then
 * returns that spot's X or Y. Any other input leaves the binding target as it is through
 * Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.LineItem
{
    public class LineRotatePointMultiConverter : IMultiValueConverter
    {
        private const double RotatePointLineHeight = 24; //旋转节点与线条中点之间的距离，旋转节点位于中点的垂直方向的该距离处
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The values must come in exactly that count. A missing or empty parameter leaves no
            // coordinate to pick.
            if (values == null || values.Length != 4 || parameter == null || parameter.ToString() == string.Empty)
            {
                return Binding.DoNothing;
            }

            double startPointX, startPointY, endPointX, endPointY;
            // Each input must be a boxed double. An int, a null or an unset value falls through to
            // DoNothing instead of being converted.
            if (values[0] is double)
            {
                startPointX = (double)values[0];
                if (values[1] is double)
                {
                    startPointY = (double)values[1];
                    if (values[2] is double)
                    {
                        endPointX = (double)values[2];
                        if (values[3] is double)
                        {
                            endPointY = (double)values[3];
                            var startPoint = new Point(startPointX, startPointY);
                            var endPoint = new Point(endPointX, endPointY);
                            var rotatePoint = CalculateRotatePoint(startPoint, endPoint); //得到计算后的节点坐标
                            // Only the exact texts CanvasLeft and CanvasTop are recognised, so any
                            // other parameter ends at DoNothing.
                            if (parameter.ToString() == "CanvasLeft")
                            {
                                return rotatePoint.X;
                            }
                            if (parameter.ToString() == "CanvasTop")
                            {
                                return rotatePoint.Y;
                            }
                        }
                    }
                }
            }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #region 私有方法

        /// <summary>
        /// 计算线条旋转节点的中心坐标
        /// </summary>
        private Point CalculateRotatePoint(Point startPoint, Point endPoint)
        {
            Point middlePoint = MathHelper.GetMiddlePoint(startPoint, endPoint);
            //计算开始节点和结束节点的水平偏移角度，用于根据垂直方向偏移的节点坐标计算出实际的节点坐标
            var offsetAngle = MathHelper.GetAngle(startPoint, new Point(startPoint.X + 50, startPoint.Y), endPoint);

            Point rotatePoint;//节点的计算位置

            // Exactly horizontal and vertical lines are offset along one axis only. For start
            // (0,0) and end (100,0) the midpoint is (50,0) and the handle lands at (50,-24). The
            // same line drawn leftward puts the handle at (50,24).
            if (startPoint.X > endPoint.X && startPoint.Y.Equal(endPoint.Y))//往左，水平方向
            {
                rotatePoint = new Point(middlePoint.X, middlePoint.Y + RotatePointLineHeight);
            }
            else if (startPoint.X < endPoint.X && startPoint.Y.Equal(endPoint.Y))//往右，水平方向
            {
                rotatePoint = new Point(middlePoint.X, middlePoint.Y - RotatePointLineHeight);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y < endPoint.Y)//往下
            {
                // For start (0,0) and end (0,100) the midpoint is (0,50) and the handle lands at
                // (24,50). Drawn upward, the handle is at (-24,50).
                rotatePoint = new Point(middlePoint.X + RotatePointLineHeight, middlePoint.Y);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y > endPoint.Y)//往上
            {
                rotatePoint = new Point(middlePoint.X - RotatePointLineHeight, middlePoint.Y);
            }
            else//其余方向
            {
                // Every other direction lands here, including a start and end at the same point.
                // The point 24 to the right of the midpoint is rotated about the midpoint by the
                // line's angle less 90.
                rotatePoint = MathHelper.RotatePoint(new Point(middlePoint.X + RotatePointLineHeight, middlePoint.Y), middlePoint, offsetAngle - 90);
            }

            return rotatePoint;
        }

        #endregion
    }
}
