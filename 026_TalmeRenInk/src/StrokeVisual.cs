/*
 * A Canvas that paints its StrokeCollection directly in OnRender.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Controls;

namespace TalmeRen.Ink
{
    public class StrokeVisual : Canvas
    {
        public StrokeCollection Strokes
        {
            get;
            set;
        }

        public StrokeVisual()
        {
            this.Strokes = new StrokeCollection();
        }

        /// <summary>
        /// Strokes is a plain property, so replacing or editing it does not trigger a redraw by
        /// itself; the next render pass, such as after InvalidateVisual, shows the change.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            this.Strokes.Draw(drawingContext);
        }
    }
}
