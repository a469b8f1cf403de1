using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 弧：以顶点为圆心，从起点画到终点的圆弧（点的设置与鼠标处理同角度）
    /// </summary>
    public class Arc : Angular
    {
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
    }
}
