/*
 * Draws an open outline that rises from the bottom-left corner along an arc, runs straight across
 * the top, then comes down along a second arc to the bottom-right corner. Each arc ends Width
 * multiplied by OffsetPoint in from its side.
 */
using BribeRex.Designer;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 圆弧线
    /// </summary>
    public class ArcLine: GeometryBase
    {
        public override void DrawGeometry(StreamGeometryContext context)
        {
            // Every point is moved in by half the stroke thickness so the full stroke width stays
            // inside the element's bounds.
            var offset = StrokeThickness / 2;

            Point point1 = new Point(offset, this.Height - offset);
            Point point2 = new Point(this.Width - offset, this.Height - offset);
            Point point3 = new Point(this.Width * OffsetPoint + offset, offset);
            Point point4 = new Point(this.Width -this.Width * OffsetPoint - offset, offset);
            context.BeginFigure(point1, false, false);
            context.ArcTo(point3, new Size(this.Width * OffsetPoint, this.Height), 0, false, SweepDirection.Clockwise, true, true);
            context.LineTo(point4, true, true);
            context.ArcTo(point2, new Size(this.Width * OffsetPoint, this.Height), 0, false, SweepDirection.Clockwise, true, true);
        }
    }
}
