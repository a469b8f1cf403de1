/*
 * Keeps at most one drag adorner in the adorner layer above the owner element. AddAdorner places a
 * new picture of the dragged item, UpdateAdorner moves it to a new mouse position, and
 * RemoveAdorner takes it away at the end. The owner must have an adorner layer above it, as a
 * Window's content does.
 */
using System.Windows;
using System.Windows.Documents;

namespace TalmeRen.UserControls.AnimationViews.Drag
{
    public class AnimationItemAdornerManager
    {
        private readonly FrameworkElement owner;
        private AnimationItemAdorner currentAdorner;
        public bool IsDragging;
        /// <summary>
        /// Set by AddAdorner and kept after RemoveAdorner.
        /// </summary>
        public FrameworkElement DragItem;
        public AnimationItemAdornerManager(FrameworkElement owner)
        {
            this.owner = owner;
        }
        internal void AddAdorner(FrameworkElement dragItem, Point downPos)
        {
            DragItem = dragItem;
            // An adorner left from an earlier call is removed first, so a fresh one is built
            // for the new item and downPos.
            RemoveAdorner();
            if (currentAdorner==null)
            {
                currentAdorner = new AnimationItemAdorner(DragItem, downPos);
            }
            AdornerLayer.GetAdornerLayer(owner).Add(currentAdorner);
        }
        internal void RemoveAdorner()
        {
            if (currentAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(owner).Remove(currentAdorner);
                // Cleared so a later Update or Remove call with no adorner does nothing.
                currentAdorner = null;
            }
        }
        internal void UpdateAdorner(Point mousePos)
        {
            if (currentAdorner != null)
            {
                currentAdorner.MousePos = mousePos;
                // Updating the layer renders its adorners again, so OnRender picks up the new
                // MousePos.
                AdornerLayer.GetAdornerLayer(owner).Update();
            }
        }
    }
}
