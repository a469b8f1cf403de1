/*
 * Draws a picture of a dragged element, painted through a VisualBrush, so that the element follows
 * the mouse. The spot where the element was grabbed stays under the cursor.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.UserControls.AnimationViews.Drag
{
    public class AnimationItemAdorner : Adorner
    {
        private readonly Point downPos;
        private readonly FrameworkElement dragItem;
        private readonly Pen drawPen;
        /// <summary>
        /// A screen position, changed through the manager's UpdateAdorner before each redraw.
        /// </summary>
        internal Point MousePos { get; set; }
        private readonly VisualBrush visualBrush;

        public AnimationItemAdorner(FrameworkElement dragItem, Point downPos)
            : base(dragItem)
        {
            // Off for hit testing, so mouse events pass through the picture to the elements
            // beneath it.
            IsHitTestVisible = false;
            this.dragItem = dragItem;
            this.downPos = downPos;
            //添加边框
            drawPen = new Pen(Brushes.Transparent, 0.0);
            visualBrush = new VisualBrush(this.dragItem);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {

            var pointInParentCoordinate = PointFromScreen(MousePos);
            // Subtracting the grab offset keeps that point under the cursor, e.g. mouse at
            // (200,150) in adorner space and downPos (20,10) gives a rectangle at (180,140).
            var rect = new Rect(pointInParentCoordinate.X - downPos.X, pointInParentCoordinate.Y - downPos.Y, dragItem.ActualWidth, dragItem.ActualHeight);
            // The rounded rectangle is filled and outlined in transparent, so only the brushed
            // copy below can be seen.
            drawingContext.DrawRoundedRectangle(Brushes.Transparent, new Pen(Brushes.Transparent, 1.0), rect, 4.0, 4.0);
            drawingContext.DrawRectangle(visualBrush, drawPen, rect);
        }
    }
}
