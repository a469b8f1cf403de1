/*
 * Draws a 3-unit rounded outline around NodeBounds to mark a candidate node. Setting NodeBounds to
 * Rect.Empty hides it. The owner sets the rect and triggers a layer update.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Tree.Drag
{
    public class NodeBoundsAdorner : Adorner
    {
        internal Rect NodeBounds;
        private readonly Brush hightLightBrush = new SolidColorBrush(Color.FromRgb(72, 132, 199));

        public NodeBoundsAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (NodeBounds != Rect.Empty)
            {
                drawingContext.DrawRoundedRectangle(null,
                    new Pen(hightLightBrush, 3),
                    NodeBounds,
                    10, 10);
            }
        }
    }
}
