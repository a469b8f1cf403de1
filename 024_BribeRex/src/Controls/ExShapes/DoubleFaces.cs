using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 菱形
    /// </summary>
    public class DoubleFaces : GeometryBase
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

            context.BeginFigure(new Point(offset + width / 2, offset), isFilled: true, isClosed: true);
            context.LineTo(new Point(offset + width, offset + height / 2), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset + width / 2, offset + height), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset, offset + height / 2), isStroked: true, isSmoothJoin: true);
        }
    }
}
