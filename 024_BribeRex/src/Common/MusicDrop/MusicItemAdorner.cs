/*
 * Draws a drag preview that follows the mouse by painting the dragged element's own visual, offset
 * by the point where it was grabbed. Hit testing is turned off, so the elements beneath keep
 * receiving mouse input.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BribeRex.Common.MusicDrop
{
    public class MusicItemAdorner : Adorner
    {
        private readonly Point downPos;
        private readonly FrameworkElement dragItem;
        private readonly Pen drawPen;
        private readonly VisualBrush visualBrush;

        internal Point MousePos { get; set; }

        public MusicItemAdorner(FrameworkElement dragItem, Point downPos) : base(dragItem)
        {
            IsHitTestVisible = false;
            this.dragItem = dragItem;
            this.downPos = downPos;
            this.drawPen = new Pen(Brushes.Transparent, 0);
            this.visualBrush = new VisualBrush(this.dragItem);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // MousePos is in screen coordinates. For example, a grab point of 10,5 and a cursor at
            // 200,100 in adorner space put the preview's top-left corner at 190,95.
            var p = PointFromScreen(MousePos);
            var rect = new Rect(p.X - downPos.X, p.Y - downPos.Y, this.dragItem.ActualWidth, this.dragItem.ActualHeight);
            drawingContext.DrawRoundedRectangle(Brushes.Transparent, new Pen(Brushes.Transparent, 1), rect, 4, 4);
            drawingContext.DrawRectangle(this.visualBrush, drawPen, rect);
        }
    }
}
