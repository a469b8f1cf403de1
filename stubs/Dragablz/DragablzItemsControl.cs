// Stand-in for Dragablz's DragablzItemsControl (not served by any registry here): stacks its items in an
// order of its own (the ItemsSource is not reordered), lets an item be dragged past the others, and tells
// the PositionMonitor each new order. IsNoDrag, DragCompletedHandle and ScrollIntoView are the members the
// tree's own build of the control has.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dragablz
{
    /// <summary>
    /// Keeps its own display order in _order, and DragablzPanel arranges by it while Items keeps
    /// its order. On each Items change, items that left are removed from _order and new ones are
    /// appended. MoveItem puts an item first, before or after a context item (front or end when the
    /// context is absent), or last. A dragged container swaps with a neighbour once its DragOffset
    /// reaches half that neighbour's size, minus the size passed: an offset of 30 past a 40-high
    /// neighbour swaps and leaves -10, which stops there. A drag that changes the order, and every
    /// MoveItem call, asks the panel to remeasure and hands the old and new orders to
    /// PositionMonitor.
    /// </summary>
    public class DragablzItemsControl : ItemsControl
    {
        public static readonly DependencyProperty ItemsOrganiserProperty =
            DependencyProperty.Register("ItemsOrganiser", typeof(StackOrganiser), typeof(DragablzItemsControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public StackOrganiser ItemsOrganiser
        {
            get => (StackOrganiser)GetValue(ItemsOrganiserProperty);
            set => SetValue(ItemsOrganiserProperty, value);
        }

        public static readonly DependencyProperty PositionMonitorProperty =
            DependencyProperty.Register("PositionMonitor", typeof(PositionMonitor), typeof(DragablzItemsControl));

        public PositionMonitor PositionMonitor
        {
            get => (PositionMonitor)GetValue(PositionMonitorProperty);
            set => SetValue(PositionMonitorProperty, value);
        }

        /// <summary>
        /// 为 true 时拖动不移动项（触摸滚动时）
        /// </summary>
        public bool IsNoDrag { get; set; }

        /// <summary>
        /// 拖动结束时调用
        /// </summary>
        public Action DragCompletedHandle { get; set; }

        internal Orientation Orientation => ItemsOrganiser?.Orientation ?? Orientation.Vertical;

        /// <summary>
        /// 项的显示顺序
        /// </summary>
        private readonly List<object> _order = new List<object>();

        static DragablzItemsControl()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(DragablzItemsControl),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DragablzPanel)))));
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer));
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            TemplateProperty.OverrideMetadata(typeof(DragablzItemsControl),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(DragablzItemsControl)) { VisualTree = scrollViewer }));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DragablzItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is DragablzItem;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            var items = Items.Cast<object>().ToList();
            // Items that left are dropped from the order; new items go to its end.
            _order.RemoveAll(item => !items.Contains(item));
            _order.AddRange(items.Where(item => !_order.Contains(item)));
            InvalidatePanel();
        }

        /// <summary>
        /// 项在显示顺序中的位置
        /// </summary>
        internal int GetOrderIndex(object item)
        {
            return _order.IndexOf(item);
        }

        /// <summary>
        /// 把项移到另一项的前面或后面
        /// </summary>
        public void MoveItem(MoveItemRequest moveItemRequest)
        {
            object item = moveItemRequest.Item is DragablzItem container ? ItemContainerGenerator.ItemFromContainer(container) : moveItemRequest.Item;
            if (!_order.Contains(item))
            {
                // The move can come from an ItemsChanged handler that runs before OnItemsChanged.
                if (!Items.Contains(item))
                {
                    return;
                }
                _order.Add(item);
            }
            var previousOrder = _order.ToArray();
            _order.Remove(item);
            int contextIndex = moveItemRequest.Context == null ? -1 : _order.IndexOf(moveItemRequest.Context);
            switch (moveItemRequest.AddLocationHint)
            {
                case AddLocationHint.First:
                    _order.Insert(0, item);
                    break;
                case AddLocationHint.Prior:
                    _order.Insert(contextIndex < 0 ? 0 : contextIndex, item);
                    break;
                case AddLocationHint.After:
                    _order.Insert(contextIndex < 0 ? _order.Count : contextIndex + 1, item);
                    break;
                default:
                    _order.Add(item);
                    break;
            }
            OnOrderChanged(previousOrder);
        }

        /// <summary>
        /// 滚动到项
        /// </summary>
        public void ScrollIntoView(object item)
        {
            (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();
        }

        /// <summary>
        /// 拖动中的项越过相邻项的中线时与之交换位置
        /// </summary>
        internal void OnItemDragged(DragablzItem dragged)
        {
            object item = ItemContainerGenerator.ItemFromContainer(dragged);
            int index = _order.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            var previousOrder = _order.ToArray();
            while (true)
            {
                int neighbour = dragged.DragOffset > 0 ? index + 1 : index - 1;
                if (neighbour < 0 || neighbour >= _order.Count || !(ItemContainerGenerator.ContainerFromItem(_order[neighbour]) is FrameworkElement other))
                {
                    break;
                }
                double otherSize = Orientation == Orientation.Vertical ? other.ActualHeight : other.ActualWidth;
                if (Math.Abs(dragged.DragOffset) < otherSize / 2)
                {
                    break;
                }
                // The dragged item takes the neighbour's slot; its offset is now measured from there.
                _order[index] = _order[neighbour];
                _order[neighbour] = item;
                dragged.DragOffset -= Math.Sign(dragged.DragOffset) * otherSize;
                index = neighbour;
            }
            if (!previousOrder.SequenceEqual(_order))
            {
                OnOrderChanged(previousOrder);
            }
        }

        private void OnOrderChanged(object[] previousOrder)
        {
            InvalidatePanel();
            PositionMonitor?.OnOrderChanged(this, new OrderChangedEventArgs(previousOrder, _order.ToArray()));
        }

        private void InvalidatePanel()
        {
            if (ItemContainerGenerator.ContainerFromIndex(0) is UIElement container && System.Windows.Media.VisualTreeHelper.GetParent(container) is UIElement panel)
            {
                panel.InvalidateMeasure();
            }
        }
    }

    /// <summary>
    /// 按项的显示顺序堆叠容器
    /// </summary>
    public class DragablzPanel : Panel
    {
        private DragablzItemsControl Owner => ItemsControl.GetItemsOwner(this) as DragablzItemsControl;

        private IEnumerable<UIElement> OrderedChildren()
        {
            var owner = Owner;
            var children = InternalChildren.Cast<UIElement>();
            return owner == null ? children
                : children.OrderBy(child => owner.GetOrderIndex(owner.ItemContainerGenerator.ItemFromContainer(child)));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            bool isVertical = (Owner?.Orientation ?? Orientation.Vertical) == Orientation.Vertical;
            Size childAvailable = isVertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height);
            double along = 0, across = 0;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(childAvailable);
                along += isVertical ? child.DesiredSize.Height : child.DesiredSize.Width;
                across = Math.Max(across, isVertical ? child.DesiredSize.Width : child.DesiredSize.Height);
            }
            return isVertical ? new Size(across, along) : new Size(along, across);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool isVertical = (Owner?.Orientation ?? Orientation.Vertical) == Orientation.Vertical;
            double position = 0;
            foreach (UIElement child in OrderedChildren())
            {
                if (isVertical)
                {
                    child.Arrange(new Rect(0, position, finalSize.Width, child.DesiredSize.Height));
                    position += child.DesiredSize.Height;
                }
                else
                {
                    child.Arrange(new Rect(position, 0, child.DesiredSize.Width, finalSize.Height));
                    position += child.DesiredSize.Width;
                }
                (child as DragablzItem)?.UpdateOffset(isVertical ? Orientation.Vertical : Orientation.Horizontal);
            }
            return finalSize;
        }
    }
}
