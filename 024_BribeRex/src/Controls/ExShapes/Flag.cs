using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 旗子：左边的旗杆和上部飘动的旗面
    /// </summary>
    public class Flag : GeometryBase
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

            double flagHeight = height * 0.5;
            context.BeginFigure(new Point(offset, offset), isFilled: true, isClosed: true);
            context.BezierTo(new Point(offset + width / 3, offset - flagHeight * 0.2), new Point(offset + width * 2 / 3, offset + flagHeight * 0.2), new Point(offset + width, offset), isStroked: true, isSmoothJoin: true);
            context.LineTo(new Point(offset + width, offset + flagHeight), isStroked: true, isSmoothJoin: true);
            context.BezierTo(new Point(offset + width * 2 / 3, offset + flagHeight * 1.2), new Point(offset + width / 3, offset + flagHeight * 0.8), new Point(offset, offset + flagHeight), isStroked: true, isSmoothJoin: true);
            // The pole runs down the left edge to the bottom.
            context.BeginFigure(new Point(offset, offset), isFilled: false, isClosed: false);
            context.LineTo(new Point(offset, offset + height), isStroked: true, isSmoothJoin: true);
        }
    }
}
