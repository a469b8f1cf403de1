/*
 * Draws one point of a plotted function as a small filled circle on a Canvas, with a value label
 * that is built only on the first mouse click or touch. The constructor sizes, centers and colors
 * the circle and wires its mouse and touch handlers. Both handlers share the same toggle logic,
 * which flips the circle between normal and focused colors and passes the label to a subscriber
 * through OnPointLabelShowEvent. The class never adds the label to a Canvas itself; it only sets
 * the label's position and visibility. UpdatePos and UpdateVal keep the circle and any existing
 * label in step with moved or recomputed points.
 */
namespace TalmeRen.Extension.Controls.MathFunction
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// 描述一个点结构。提供点击操作接口。
    /// </summary>
    public class IntersectionPoint
    {
        public delegate void IntersectionPointAdded(TextBlock textBlock, bool bShow);
        /// <summary>
        /// Called with the label and true when it is shown, or false when it is hidden. If nothing
        /// is attached, a click still creates the label but never toggles focus.
        /// </summary>
        public IntersectionPoint.IntersectionPointAdded OnPointLabelShowEvent;

        #region public properity 


        /// <summary>
        /// Static, so it sets the size and centering offset for every point. A later change affects
        /// only circles created afterwards and later position updates.
        /// </summary>
        public static double PointThick { get; set; } = 16.0;
        public static double PointFocusThick { get; set; } = 16.0;

        public Point PointValue { get => pointValue; }
        public TextBlock ValueTextBox { get => pointTextBlock; }
        public Ellipse EllipsePoint { get => curEllipse; }

        public Point PointPos { get => pointPos; }
        public Function IPFunction { get => ipFunc; }

        public Brush NormalFuncBrush { get; set; } =
            new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 94, 99, 107));

        public Brush FocusFuncBrush { get; set; } =
            new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 72, 132, 199));


        #endregion

        #region public function

        public IntersectionPoint(Point pos, Point value, Function func)
        {
            curEllipse = new Ellipse();
            curEllipse.Width = PointThick;
            curEllipse.Height = PointThick;
            // Property initializers run before this body, so the circle starts with the default
            // normal brush.
            curEllipse.Fill = NormalFuncBrush;
            curEllipse.StrokeThickness = 0;
            Panel.SetZIndex(curEllipse, 1);
            // Offsets by half the diameter so the circle's center sits on pos. For pos (100, 50)
            // and size 16, the circle's left is 92 and its top is 42.
            Canvas.SetLeft(curEllipse, pos.X - PointThick / 2);
            Canvas.SetTop(curEllipse, pos.Y - PointThick / 2);
            curEllipse.Cursor = Cursors.Arrow;
            curEllipse.MouseDown += IntersectionPoint_ShowLabel;
            curEllipse.TouchDown += CurEllipse_TouchDown;

            pointValue = value;
            pointPos = pos;
            ipFunc = func;
        }

        private void CurEllipse_TouchDown(object sender, TouchEventArgs e)
        {
            if (e.TouchDevice == null)
                return;

            Ellipse point = sender as Ellipse;

            if (pointTextBlock == null)
            {
                AxisLabel axis = new AxisLabel();
                pointTextBlock = axis.LabelGenerate(pointValue);
                // Places the label to the lower right of the center, for example at (108, 58) for
                // pos (100, 50).
                Canvas.SetLeft(pointTextBlock, pointPos.X + PointThick / 2);
                Canvas.SetTop(pointTextBlock, pointPos.Y + PointThick / 2);

                // The Tag lets whoever receives the label find the point that owns it.
                pointTextBlock.Tag = this;
            }

            if (OnPointLabelShowEvent != null)
            {
                // Focus is recognized by comparing Fill with FocusFuncBrush by reference. If a new
                // FocusFuncBrush is assigned while a point is focused, the next activation treats
                // that point as unfocused.
                if (point.Fill == FocusFuncBrush)
                {
                    OnPointLabelShowEvent(pointTextBlock, false);
                    pointTextBlock.Visibility = Visibility.Collapsed;
                    point.Fill = NormalFuncBrush;
                    point.StrokeThickness = PointThick;
                }
                else
                {
                    OnPointLabelShowEvent(pointTextBlock, true);
                    pointTextBlock.Visibility = Visibility.Visible;
                    point.Fill = FocusFuncBrush;
                    point.StrokeThickness = PointFocusThick;
                }
            }

            // Marking the event handled keeps the touch from reaching parent elements.
            e.Handled = true;
        }

        public void IntersectionPoint_UpdatePos(Point pos)
        {
            pointPos = pos;
            Canvas.SetLeft(curEllipse, pos.X - PointThick / 2);
            Canvas.SetTop(curEllipse, pos.Y - PointThick / 2);
            // The label exists only after the first activation, so before that only the circle
            // moves.
            if (pointTextBlock != null)
            {
                Canvas.SetLeft(pointTextBlock, pos.X + PointThick / 2);
                Canvas.SetTop(pointTextBlock, pos.Y + PointThick / 2);
            }
        }

        public void IntersecitonPoint_UpdateVal(Point pVal)
        {
            // The stored value is kept so a label created later takes its text from the new value.
            pointValue = pVal;
            if (pointTextBlock != null)
                pointTextBlock.Text = AxisLabel.LableBuildPointValue(pVal);
        }
        #endregion

        #region private function

        /// <summary>
        /// 显示当前点的信息
        /// </summary>
        private void IntersectionPoint_ShowLabel(object sender, MouseEventArgs e)
        {
            // WPF also promotes touch input to mouse events that carry a StylusDevice. Skipping
            // those keeps one touch from toggling the point twice, once here and once in the touch
            // handler.
            if (e.StylusDevice != null)
                return;

            Ellipse point = sender as Ellipse;

            if (pointTextBlock == null)
            {
                AxisLabel axis = new AxisLabel();
                pointTextBlock = axis.LabelGenerate(pointValue);
                Canvas.SetLeft(pointTextBlock, pointPos.X + PointThick / 2);
                Canvas.SetTop(pointTextBlock, pointPos.Y + PointThick / 2);

                pointTextBlock.Tag = this;
            }

            if (OnPointLabelShowEvent != null)
            {
                if (point.Fill == FocusFuncBrush)
                {
                    OnPointLabelShowEvent(pointTextBlock, false);
                    pointTextBlock.Visibility = Visibility.Collapsed;
                    point.Fill = NormalFuncBrush;
                    point.StrokeThickness = PointThick;
                }
                else
                {
                    OnPointLabelShowEvent(pointTextBlock, true);
                    pointTextBlock.Visibility = Visibility.Visible;
                    point.Fill = FocusFuncBrush;
                    point.StrokeThickness = PointFocusThick;
                }
            }

            e.Handled = true;
        }

        #endregion

        #region private value 

        private Point pointValue;
        private Point pointPos;

        private Ellipse curEllipse;
        /// <summary>
        /// Stays null until the first click or touch, so ValueTextBox returns null until then.
        /// </summary>
        private TextBlock pointTextBlock = null;
        private Function ipFunc;
        #endregion
    }
}
