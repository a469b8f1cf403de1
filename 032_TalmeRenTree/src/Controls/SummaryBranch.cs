/*
 * Draws a brace-shaped stroke that fills the control's actual size. It runs from the top-left,
 * curves into a vertical line at half width, reaches a point at the right edge at mid-height, and
 * returns symmetrically to the bottom-left. The path is rebuilt on every render from ActualWidth
 * and ActualHeight, so it follows layout size changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.Tree.Controls
{
    public class SummaryBranch : Shape
    {
        /// <summary>
        /// Hook that writes the Shape's defining geometry; this base version adds no figures.
        /// </summary>
        public virtual void DrawGeometry(StreamGeometryContext context)
        {
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry()
                {
                    FillRule = FillRule.Nonzero
                };
                using (var ctx = geometry.Open())
                {
                    DrawGeometry(ctx);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private SolidColorBrush strokeBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eac473"));

        public SummaryBranch()
        {
            this.StrokeStartLineCap = PenLineCap.Round;
            this.StrokeEndLineCap = PenLineCap.Round;
        }

        /// <summary>
        /// Replaces Shape's rendering with the brace path. It is stroked at 3 units with
        /// strokeBrush, and because the figure is unfilled the fill brush shows nothing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            double width = this.ActualWidth;
            double height = this.ActualHeight;
            // Every arc uses sweepWidth for both radii; a width of 40 gives 16. If ActualWidth is
            // under 8 the value is negative and the Size constructor throws.
            double sweepWidth = width / 2 - 4;
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(new Point(2, 0), false, false);
                ctx.ArcTo(new Point(width / 2, 10), new Size(sweepWidth, sweepWidth), 0,
                    false, SweepDirection.Clockwise, true, true);
                // The vertical runs stop 10 units from each end and from the middle, leaving room
                // for the arcs. The middle tip sits at (width-4, height/2).
                ctx.LineTo(new Point(width / 2, height / 2 - 10), true, true);
                ctx.ArcTo(new Point(width - 4, height / 2), new Size(sweepWidth, sweepWidth), 0,
                    false, SweepDirection.Counterclockwise, true, true);
                ctx.ArcTo(new Point(width / 2, height / 2 + 10), new Size(sweepWidth, sweepWidth), 0,
                    false, SweepDirection.Counterclockwise, true, true);
                ctx.LineTo(new Point(width / 2, height - 10), true, true);
                ctx.ArcTo(new Point(2, height), new Size(sweepWidth, sweepWidth), 0,
                    false, SweepDirection.Clockwise, true, true);
            }
            drawingContext.DrawGeometry(strokeBrush, new Pen(strokeBrush, 3),
                streamGeometry);
        }
    }
}
