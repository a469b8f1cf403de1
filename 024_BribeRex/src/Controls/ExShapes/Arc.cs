using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 弧：以顶点为圆心，从起点画到终点的圆弧
    /// </summary>
    public class Arc : AngularShape
    {
        /// <summary>
        /// 设置圆心、起点和终点
        /// </summary>
        public void SetAngular(SWPoint swAnglePoint, SWPoint swEdgePoint1, SWPoint swEdgePoint2)
        {
            SwAnglePoint = swAnglePoint;
            SwEdgePoint1 = swEdgePoint1;
            SwEdgePoint2 = swEdgePoint2;

            SetBinding();
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            BaseOnRender(drawingContext);
        }

        /// <summary>
        /// 绘制几何体
        /// </summary>
        public override void DrawGeometry(StreamGeometryContext context)
        {
            Point anglePoint = new Point(DblAngleX, DblAngleY);
            Point startPoint = new Point(DblEdgeX1, DblEdgeY1);
            double radius = MathHelper.GetLineLength(anglePoint, startPoint);
            // The end point is brought onto the circle through the start point.
            Point endPoint = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX2, DblEdgeY2, radius);
            SweepDirection sweepDirection = SwAnglePoint.ClockWise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

            context.BeginFigure(startPoint, isFilled: false, isClosed: false);
            context.ArcTo(endPoint, new Size(radius, radius), 0, IntAngle > 180, sweepDirection, isStroked: true, isSmoothJoin: true);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
        }
    }
}
