// Stand-in for Dragablz's position monitors (not served by any registry here): the items control raises
// OrderChanged on its monitor each time the order of its items changes.
using System;

namespace Dragablz
{
    public class PositionMonitor
    {
        public event EventHandler<OrderChangedEventArgs> OrderChanged;

        internal void OnOrderChanged(object sender, OrderChangedEventArgs e)
        {
            OrderChanged?.Invoke(sender, e);
        }
    }

    public class StackPositionMonitor : PositionMonitor
    {
    }

    public class VerticalPositionMonitor : StackPositionMonitor
    {
    }

    public class OrderChangedEventArgs : EventArgs
    {
        public OrderChangedEventArgs(object[] previousOrder, object[] newOrder)
        {
            PreviousOrder = previousOrder;
            NewOrder = newOrder;
        }

        public object[] PreviousOrder { get; }

        public object[] NewOrder { get; }
    }
}
