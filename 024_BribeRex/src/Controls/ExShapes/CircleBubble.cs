using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 圆形气泡：椭圆占上部，尖角指向左下
    /// </summary>
    public class CircleBubble : GeometryBase
    {
        /// <summary>
        /// 绘制几何体
        /// </summary>
        public override void DrawGeometry(StreamGeometryContext context)
        {
            // Corners are inset by half the stroke so the stroke stays within Width and Height.
            double offset = StrokeThickness / 2;
            double width = Width - StrokeThickness;
            double height = Height - StrokeThickness;

            // The ellipse fills the top four fifths; the tail leaves it between 100 and 125 degrees.
            Point center = new Point(offset + width / 2, offset + height * 0.4);
            Size radius = new Size(width / 2, height * 0.4);
            Point start = new Point(center.X + radius.Width * System.Math.Cos(System.Math.PI * 100 / 180), center.Y + radius.Height * System.Math.Sin(System.Math.PI * 100 / 180));
            Point end = new Point(center.X + radius.Width * System.Math.Cos(System.Math.PI * 125 / 180), center.Y + radius.Height * System.Math.Sin(System.Math.PI * 125 / 180));
            context.BeginFigure(start, isFilled: true, isClosed: true);
            context.ArcTo(end, radius, 0, isLargeArc: true, sweepDirection: SweepDirection.Counterclockwise, isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset + width * 0.15, offset + height), isStroked: true, isSmoothJoin: true);
        }
    }
}
