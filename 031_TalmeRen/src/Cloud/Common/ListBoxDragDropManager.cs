/*
 * Relates items of one ListBox through drag and drop. The constructor hooks preview mouse down and
 * move, DragOver and Drop. Mouse down records the start point and the item under it. Once the
 * mouse moves past the system drag distance with the left button held, DoDragDrop carries the item
 * under type T, optionally with a DragAdorner image that follows the pointer. Drop finds the item
 * under the drop point and passes both items to SetterToAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.Cloud.Common
{
    /// <summary>
    /// Drag and drop between the items of one ListBox: an item dragged with the left button and
    /// dropped on another item is handed to SetterToAction(dragged, target). While IsEnable is false
    /// nothing is dragged or dropped.
    /// </summary>
    public class ListBoxDragDropManager<T> where T : class
    {
        private readonly ListBox listBox;
        /// <summary>
        /// The pressed item waiting to be dragged. It is cleared when the drag starts, so one press
        /// gives at most one drag.
        /// </summary>
        private T dragItem;
        private Point dragStart;
        private DragAdorner dragAdorner;

        public ListBoxDragDropManager(ListBox listBox)
        {
            this.listBox = listBox;
            this.listBox.AllowDrop = true;
            this.listBox.PreviewMouseLeftButtonDown += ListBox_PreviewMouseLeftButtonDown;
            this.listBox.PreviewMouseMove += ListBox_PreviewMouseMove;
            this.listBox.DragOver += ListBox_DragOver;
            this.listBox.Drop += ListBox_Drop;
        }

        public bool IsEnable { get; set; } = true;

        /// <summary>
        /// 拖动时显示被拖动项的影像
        /// </summary>
        public bool ShowDragAdorner { get; set; }

        public double DragAdornerOpacity { get; set; } = 0.7;

        /// <summary>
        /// 放下时的处理：被拖动项，目标项
        /// </summary>
        public Action<T, T> SetterToAction { get; set; }

        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = MouseUtilities.GetMousePosition(listBox);
            // With IsEnable false, null is stored so the following mouse moves do nothing.
            dragItem = IsEnable ? ItemAt(dragStart) : null;
        }

        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsEnable || dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // Example: if both system minimums were 4, a move of (3, 2) is ignored while (5, 0)
            // starts a drag. Either axis reaching its minimum is enough.
            Vector moved = MouseUtilities.GetMousePosition(listBox) - dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            T item = dragItem;
            // Cleared before DoDragDrop, which blocks until the drag ends, so moves during the
            // drag cannot start another one.
            dragItem = null;
            var container = listBox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (ShowDragAdorner && container != null)
            {
                // The start point is converted into the item's coordinates so the image keeps the
                // grab offset under the pointer.
                dragAdorner = new DragAdorner(listBox, container, listBox.TranslatePoint(dragStart, container), DragAdornerOpacity);
            }
            try
            {
                // The data is keyed by type T, which DragOver and Drop check for.
                DragDrop.DoDragDrop(listBox, new DataObject(typeof(T), item), DragDropEffects.Move);
            }
            finally
            {
                // The image is removed in finally, so it goes away even if the drag throws.
                dragAdorner?.Remove();
                dragAdorner = null;
            }
        }

        private void ListBox_DragOver(object sender, DragEventArgs e)
        {
            // Move is offered only while enabled and when the data holds a T. Otherwise the
            // pointer shows no drop.
            e.Effects = IsEnable && e.Data.GetDataPresent(typeof(T)) ? DragDropEffects.Move : DragDropEffects.None;
            dragAdorner?.MoveTo(e.GetPosition(listBox));
            e.Handled = true;
        }

        private void ListBox_Drop(object sender, DragEventArgs e)
        {
            T item = e.Data.GetData(typeof(T)) as T;
            // A drop on empty space gives a null target and no call. A drop on the dragged item
            // itself still calls SetterToAction with that item twice.
            T target = ItemAt(e.GetPosition(listBox));
            if (IsEnable && item != null && target != null)
            {
                SetterToAction?.Invoke(item, target);
            }
        }

        private T ItemAt(Point point)
        {
            // Hit-tests at the point, walks up to the containing ListBoxItem and maps it back to
            // its data item. The result is null when nothing is there or the item is not a T.
            var element = listBox.InputHitTest(point) as DependencyObject;
            var container = element == null ? null : ItemsControl.ContainerFromElement(listBox, element) as ListBoxItem;
            return container == null ? null : listBox.ItemContainerGenerator.ItemFromContainer(container) as T;
        }

        /// <summary>
        /// 被拖动项的影像，跟随鼠标
        /// </summary>
        private class DragAdorner : Adorner
        {
            private readonly Rectangle child;
            private readonly Point grab;
            private readonly AdornerLayer layer;
            private Point position;

            /// <summary>
            /// The item is painted through a VisualBrush of its container at the container's
            /// current size. Hit testing is off so the pointer still reaches the items beneath.
            /// </summary>
            public DragAdorner(UIElement adornedElement, FrameworkElement source, Point grab, double opacity) : base(adornedElement)
            {
                this.grab = grab;
                child = new Rectangle { Width = source.ActualWidth, Height = source.ActualHeight, Fill = new VisualBrush(source), Opacity = opacity };
                AddVisualChild(child);
                IsHitTestVisible = false;
                // If the list box has no adorner layer, layer stays null, the image is never
                // shown, and the null checks turn MoveTo and Remove into no-ops.
                layer = AdornerLayer.GetAdornerLayer(adornedElement);
                layer?.Add(this);
            }

            public void MoveTo(Point point)
            {
                // Example: pointer at (120, 80) with grab (20, 10) puts the image's top-left at
                // (100, 70), keeping the grab point under the pointer.
                position = new Point(point.X - grab.X, point.Y - grab.Y);
                // Update makes the layer ask GetDesiredTransform again, which applies the new
                // position.
                layer?.Update(AdornedElement);
            }

            public void Remove()
            {
                layer?.Remove(this);
            }

            protected override Size MeasureOverride(Size constraint)
            {
                child.Measure(constraint);
                return child.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                child.Arrange(new Rect(finalSize));
                return finalSize;
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => child;

            /// <summary>
            /// The offset is added after the layer's own transform, so position is read in the list
            /// box's coordinates.
            /// </summary>
            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                var group = new GeneralTransformGroup();
                group.Children.Add(base.GetDesiredTransform(transform));
                group.Children.Add(new TranslateTransform(position.X, position.Y));
                return group;
            }
        }
    }
}
