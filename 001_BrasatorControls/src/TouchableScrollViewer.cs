using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Brasator.Controls
{
    /// <summary>
    /// Scroll viewer that scrolls with a finger dragged over its content.
    /// </summary>
    public class TouchableScrollViewer : ScrollViewer
    {
        private Point? lastTouchPoint;

        /// <summary>
        /// While true, touches are left to the content (e.g. an item being dragged) and do not
        /// scroll.
        /// </summary>
        public bool IsNoTouch { get; set; }

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);
            lastTouchPoint = e.GetTouchPoint(this).Position;
        }

        protected override void OnPreviewTouchMove(TouchEventArgs e)
        {
            base.OnPreviewTouchMove(e);
            Point point = e.GetTouchPoint(this).Position;
            if (!IsNoTouch && lastTouchPoint.HasValue)
            {
                ScrollToHorizontalOffset(HorizontalOffset - (point.X - lastTouchPoint.Value.X));
                ScrollToVerticalOffset(VerticalOffset - (point.Y - lastTouchPoint.Value.Y));
            }
            lastTouchPoint = point;
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            base.OnPreviewTouchUp(e);
            lastTouchPoint = null;
        }
    }
}
