/*
 * Shows a press-and-hold animation as a circle centred on the press point over an element, and
 * reports whether the hold finished or was broken off. The constructor draws the circle, hooks the
 * element's preview mouse events and starts one storyboard at once. Completion unhooks the events
 * and raises AnimationComplete. A mouse-up, a move of more than 3 units, or a direct
 * StopHoldAnimation call stops the storyboard, unhooks the events and raises AnimationStop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Brasator.Controls.Adorner
{
    /// <summary>
    /// 触摸长按动画
    /// </summary>
    public class TouchHoldAdorner : System.Windows.Documents.Adorner
    {
        /// <summary>
        /// Holds the single grid visual; WPF reaches it through GetVisualChild and
        /// VisualChildrenCount.
        /// </summary>
        readonly VisualCollection visCollec;
        readonly FrameworkElement adornedElement;
        readonly Storyboard storyboard;
        readonly Grid holdOnBorder;
        /// <summary>
        /// Press position in the adorned element's coordinates; both the circle's placement and the
        /// move check measure from it.
        /// </summary>
        readonly Point downPoint;

        /// <summary>
        /// 动画执行完毕
        /// </summary>
        public Action AnimationComplete;

        /// <summary>
        /// 动画执行中断
        /// </summary>
        public Action AnimationStop;

        public TouchHoldAdorner(Point downPoint, FrameworkElement adornedElement) : base(adornedElement)
        {
            this.downPoint = downPoint;
            visCollec = new VisualCollection(this);
            this.adornedElement = adornedElement;
            // Preview events reach these handlers before the element's own handlers do;
            // RemoveEvent detaches them again.
            this.adornedElement.PreviewMouseUp += AdornedElement_PreviewMouseUp;
            this.adornedElement.PreviewMouseMove += AdornedElement_PreviewMouseMove;

            var section1 = new Ellipse
            {
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3800B3F1")),
                Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AE00CAE7")),
                StrokeThickness = 1,
            };

            var section2 = new Ellipse
            {
                Opacity = 0,
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6E00A4F1")),
                Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CE008FE7")),
                StrokeThickness = 1,
                Width = 0,
                Height = 0
            };

            // Hit testing is off so presses and moves over the circle still reach the adorned
            // element rather than the grid.
            holdOnBorder = new Grid()
            {
                IsHitTestVisible = false,
                Width = 120,
                Height = 120,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
            };

            // Centres the 120-unit grid on the press point: a press at (200,150) gives a left
            // margin of 140 and a top margin of 90.
            holdOnBorder.Margin = new Thickness(this.downPoint.X - holdOnBorder.Width / 2, this.downPoint.Y - holdOnBorder.Height / 2, 0, 0);

            holdOnBorder.Children.Add(section1);
            holdOnBorder.Children.Add(section2);

            visCollec.Add(holdOnBorder);

            var a1 = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromMilliseconds(200)
            };
            Storyboard.SetTarget(a1, section1);
            Storyboard.SetTargetProperty(a1, new PropertyPath(OpacityProperty));

            var a2 = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromMilliseconds(500)
            };
            Storyboard.SetTarget(a2, section2);
            Storyboard.SetTargetProperty(a2, new PropertyPath(OpacityProperty));

            // The inner ellipse grows to 80 by 80 within the 120-unit grid, so the outer ellipse
            // stays visible around it.
            var a3 = new DoubleAnimation
            {
                From = 0,
                To = 80,
                Duration = TimeSpan.FromMilliseconds(300)
            };
            Storyboard.SetTarget(a3, section2);
            Storyboard.SetTargetProperty(a3, new PropertyPath(WidthProperty));

            var a4 = new DoubleAnimation
            {
                From = 0,
                To = 80,
                Duration = TimeSpan.FromMilliseconds(300)
            };
            Storyboard.SetTarget(a4, section2);
            Storyboard.SetTargetProperty(a4, new PropertyPath(HeightProperty));

            storyboard = new Storyboard();
            storyboard.Children.Add(a1);
            storyboard.Children.Add(a2);
            storyboard.Children.Add(a3);
            storyboard.Children.Add(a4);
            // The storyboard lasts as long as its longest child, the 500 ms fade, so completion
            // fires then if nothing stops it first.
            storyboard.Completed += (a, e) =>
            {
                RemoveEvent();
                AnimationComplete?.Invoke();
            };
            // The storyboard starts inside the constructor. Completed is raised on a later tick,
            // so handlers assigned straight after construction are still called.
            storyboard.Begin();
        }

        private void AdornedElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.GetPosition(adornedElement);
            // Either axis counts on its own: a move from (200,150) to (204,150) differs by 4 in X,
            // so the hold is cancelled.
            if (Math.Abs(pos.X - downPoint.X) > 3 || Math.Abs(pos.Y - downPoint.Y) > 3)
            {
                StopHoldAnimation();
            }
        }

        private void AdornedElement_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopHoldAnimation();
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public void StopHoldAnimation()
        {
            // Stop removes the storyboard's animated values, so both ellipses fall back to their
            // initial property values.
            storyboard.Stop();
            RemoveEvent();
            AnimationStop?.Invoke();
        }

        private void RemoveEvent()
        {
            // Removing a handler that is no longer attached has no effect, so calling this after
            // completion and after a stop does no harm.
            adornedElement.PreviewMouseMove -= AdornedElement_PreviewMouseMove;
            adornedElement.PreviewMouseUp -= AdornedElement_PreviewMouseUp;
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // The grid is given the adorner's whole area from the origin; its left and top
            // alignment plus the margin then place it at the press point.
            holdOnBorder.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visCollec[index];
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return visCollec.Count;
            }
        }
    }
}
