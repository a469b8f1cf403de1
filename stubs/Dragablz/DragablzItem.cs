// Stand-in for Dragablz's DragablzItem (not served by any registry here): the container of one item; its
// PART_Thumb drags it along the stack and the items control reorders the items as it passes the others.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dragablz
{
    /// <summary>
    /// Hosts one item: while its PART_Thumb is dragged, the drag along the owner's orientation adds
    /// up in DragOffset, the owner may swap the item past its neighbours, and the offset is drawn
    /// as a RenderTransform. When the drag ends, the offset returns to zero, IsDragging (whose
    /// change raises IsDraggingChanged) falls, and the owner's DragCompletedHandle runs.
    /// </summary>
    public class DragablzItem : ContentControl
    {
        public static readonly RoutedEvent IsDraggingChangedEvent =
            EventManager.RegisterRoutedEvent("IsDraggingChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(DragablzItem));

        public event RoutedPropertyChangedEventHandler<bool> IsDraggingChanged
        {
            add { AddHandler(IsDraggingChangedEvent, value); }
            remove { RemoveHandler(IsDraggingChangedEvent, value); }
        }

        private static readonly DependencyPropertyKey IsDraggingPropertyKey =
            DependencyProperty.RegisterReadOnly("IsDragging", typeof(bool), typeof(DragablzItem),
                new PropertyMetadata(false, (d, e) => ((DragablzItem)d).RaiseEvent(
                    new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue, IsDraggingChangedEvent))));

        public static readonly DependencyProperty IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;

        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            private set => SetValue(IsDraggingPropertyKey, value);
        }

        private Thumb _thumb;

        /// <summary>
        /// 拖动中离开自己位置的距离
        /// </summary>
        internal double DragOffset { get; set; }

        private DragablzItemsControl Owner => ItemsControl.ItemsControlFromItemContainer(this) as DragablzItemsControl;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_thumb != null)
            {
                _thumb.DragStarted -= Thumb_DragStarted;
                _thumb.DragDelta -= Thumb_DragDelta;
                _thumb.DragCompleted -= Thumb_DragCompleted;
            }
            _thumb = GetTemplateChild("PART_Thumb") as Thumb;
            if (_thumb != null)
            {
                _thumb.DragStarted += Thumb_DragStarted;
                _thumb.DragDelta += Thumb_DragDelta;
                _thumb.DragCompleted += Thumb_DragCompleted;
            }
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            DragOffset = 0;
            IsDragging = true;
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var owner = Owner;
            if (owner == null || owner.IsNoDrag)
            {
                return;
            }
            DragOffset += owner.Orientation == Orientation.Vertical ? e.VerticalChange : e.HorizontalChange;
            owner.OnItemDragged(this);
            UpdateOffset(owner.Orientation);
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var owner = Owner;
            DragOffset = 0;
            UpdateOffset(owner?.Orientation ?? Orientation.Vertical);
            IsDragging = false;
            owner?.DragCompletedHandle?.Invoke();
        }

        internal void UpdateOffset(Orientation orientation)
        {
            RenderTransform = DragOffset == 0 ? Transform.Identity
                : orientation == Orientation.Vertical ? new TranslateTransform(0, DragOffset) : new TranslateTransform(DragOffset, 0);
        }
    }
}
