using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 三角形（OffsetPoint 为顶点在宽度上的比例：0.5 为等腰，0 为直角）
    /// </summary>
    public class Triangle : GeometryBase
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

            context.BeginFigure(new Point(offset + width * OffsetPoint, offset), isFilled: true, isClosed: true);
            context.LineTo(new Point(offset + width, offset + height), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset, offset + height), isStroked: true, isSmoothJoin: true);
        }
    }
}
