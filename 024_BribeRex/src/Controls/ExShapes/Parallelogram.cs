using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 平行四边形（OffsetPoint 为斜边在宽度上的比例）
    /// </summary>
    public class Parallelogram : GeometryBase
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

            double slant = width * OffsetPoint;
            context.BeginFigure(new Point(offset + slant, offset), isFilled: true, isClosed: true);
            context.LineTo(new Point(offset + width, offset), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset + width - slant, offset + height), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset, offset + height), isStroked: true, isSmoothJoin: true);
        }
    }
}
