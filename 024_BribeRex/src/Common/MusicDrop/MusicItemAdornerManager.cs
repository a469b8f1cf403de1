/*
 * Keeps at most one drag adorner on the owner's adorner layer. AddAdorner creates it on first use,
 * and UpdateAdorner moves it by setting the mouse position and refreshing the layer. RemoveAdorner
 * takes it off and clears the reference, so the next drag builds a fresh one. IsDragging and
 * DragItem are public state that this class never reads.
 */
using System.Windows;
using System.Windows.Documents;

namespace BribeRex.Common.MusicDrop
{
    public class MusicItemAdornerManager
    {
        private readonly FrameworkElement owner = null;
        private MusicItemAdorner currentAdorner = null;
        public bool IsDragging = false;
        public FrameworkElement DragItem;

        public MusicItemAdornerManager(FrameworkElement owner)
        {
            this.owner = owner;
        }
        internal void AddAdorner(FrameworkElement dragItem, Point downPos)
        {
            DragItem = dragItem;
            // An existing adorner is kept with its first element and grab point; only DragItem is
            // replaced.
            if (this.currentAdorner == null)
                this.currentAdorner = new MusicItemAdorner(DragItem, downPos);

            // The layer is looked up from the owner on each call rather than stored.
            var layer = AdornerLayer.GetAdornerLayer(this.owner);
            layer.Add(this.currentAdorner);
        }

        internal void RemoveAdorner()
        {
            if (this.currentAdorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(this.owner);
                layer.Remove(this.currentAdorner);
                // Clearing the reference makes the next AddAdorner build a new adorner for the new
                // drag item and grab point.
                this.currentAdorner = null;
            }
        }

        internal void UpdateAdorner(Point mousePos)
        {
            if (this.currentAdorner != null)
            {
                this.currentAdorner.MousePos = mousePos;
                var layer = AdornerLayer.GetAdornerLayer(this.owner);
                // Refreshing the layer re-renders the adorner at the new mouse position.
                layer.Update();
            }
        }
    }
}
