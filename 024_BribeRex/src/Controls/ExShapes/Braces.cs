using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 大花括号
    /// </summary>
    public class Braces : GeometryBase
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

            double right = offset + width;
            double middle = offset + width / 2;
            double centerY = offset + height / 2;
            context.BeginFigure(new Point(right, offset), isFilled: false, isClosed: false);
            context.QuadraticBezierTo(new Point(middle, offset), new Point(middle, offset + height * 0.15), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(middle, centerY - height * 0.1), isStroked: true, isSmoothJoin: true);
            context.QuadraticBezierTo(new Point(middle, centerY), new Point(offset, centerY), isStroked: true, isSmoothJoin: true);
            context.QuadraticBezierTo(new Point(middle, centerY), new Point(middle, centerY + height * 0.1), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(middle, offset + height * 0.85), isStroked: true, isSmoothJoin: true);
            context.QuadraticBezierTo(new Point(middle, offset + height), new Point(right, offset + height), isStroked: true, isSmoothJoin: true);
        }
    }
}
