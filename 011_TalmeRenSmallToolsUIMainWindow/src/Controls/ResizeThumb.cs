using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TalmeRen.SmallTools.Controls.MagnifierSpotlight
{
    /// <summary>
    /// Thumb that resizes the element it sits in (the nearest ancestor placed on a Canvas) from the
    /// side given by its own alignment, then raises ThumbResizeDataGet so the owner can refresh.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        public event Action ThumbResizeDataGet;

        public ResizeThumb()
        {
            DragDelta += ResizeThumb_DragDelta;
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement target = this;
            while (target != null && !(VisualTreeHelper.GetParent(target) is Canvas))
            {
                target = VisualTreeHelper.GetParent(target) as FrameworkElement;
            }
            if (target == null)
            {
                return;
            }

            double width = double.IsNaN(target.Width) ? target.ActualWidth : target.Width;
            double height = double.IsNaN(target.Height) ? target.ActualHeight : target.Height;
            double minWidth = Math.Max(target.MinWidth, ActualWidth);
            double minHeight = Math.Max(target.MinHeight, ActualHeight);

            switch (VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    double dy = Math.Min(e.VerticalChange, height - minHeight);
                    Canvas.SetTop(target, (double.IsNaN(Canvas.GetTop(target)) ? 0 : Canvas.GetTop(target)) + dy);
                    target.Height = height - dy;
                    break;
                case VerticalAlignment.Bottom:
                    target.Height = Math.Max(height + e.VerticalChange, minHeight);
                    break;
            }

            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    double dx = Math.Min(e.HorizontalChange, width - minWidth);
                    Canvas.SetLeft(target, (double.IsNaN(Canvas.GetLeft(target)) ? 0 : Canvas.GetLeft(target)) + dx);
                    target.Width = width - dx;
                    break;
                case HorizontalAlignment.Right:
                    target.Width = Math.Max(width + e.HorizontalChange, minWidth);
                    break;
            }

            ThumbResizeDataGet?.Invoke();
            e.Handled = true;
        }
    }
}
