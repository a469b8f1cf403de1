/*
 * A Bezier control-point handle whose Canvas.Left and Canvas.Top are bound two-way to the control
 * point's DblX and DblY. It owns a dashed line from the control point to its curve point. Dragging
 * moves the control point by the drag delta. If an opposite thumb is paired, its control point
 * moves by the same delta in reverse, and both lines are redrawn. When the drag completes, history
 * is recorded for both points, but only if lstHistory was filled.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Thumns
{
    /// <summary>
    /// 贝塞尔曲线控制点
    /// </summary>
    public class ControlPointThumb : CurvePointThumb
    {
        /// <summary>
        /// The model point this thumb moves. SetData also makes it the DataContext that the
        /// position bindings read.
        /// </summary>
        internal SWCurvePoint ControlPoint;

        /// <summary>
        /// Set through SetOppositePoint. While it is null, dragging moves only this control point.
        /// </summary>
        internal ControlPointThumb OppositePointThumb;

       

        /// <summary>
        /// 控制点与曲线点之间的连线
        /// </summary>
         internal Path ControlLine;

        /// <summary>
        /// Must run before any drag or DrawControlLine call, because it creates ControlLine and
        /// sets both points. The line is created here but not placed into any panel. Each call
        /// subscribes the drag handlers again.
        /// </summary>
        public void SetData(SWCurvePoint controlPoint, SWCurvePoint curvePoint)
        {
            this.Template = (ControlTemplate)this.FindResource("ControlPointThumbTemplate");
            this.ApplyTemplate();

            ControlLine = new Path();
            ControlLine.Stroke = (Brush)Application.Current.FindResource("C1_Brush");
            ControlLine.StrokeDashArray = new DoubleCollection(new List<double>() {2,2});
            ControlLine.StrokeThickness = 1;

            //绑定Thumb的Visibility控制线的可见性
            Binding myBinding = new Binding();
            myBinding.Source = this;
            myBinding.Path = new PropertyPath("Visibility");
            myBinding.Mode = BindingMode.OneWay;

            // The line's Visibility follows the thumb's, so hiding the thumb hides its line too.
            ControlLine.SetBinding(Path.VisibilityProperty, myBinding);

            this.DragStarted += MoveThumb_DragStarted;
            this.DragDelta += MoveThumb_DragDelta;
            this.DragCompleted += MoveThumb_DragCompleted;

            ControlPoint = controlPoint;
            // The DblX and DblY bindings below have no Source, so they resolve against this
            // DataContext.
            this.DataContext = ControlPoint;

            // The curve point is the anchor end of the control line.
            CurvePoint = curvePoint;

            Binding myBinding1 = new Binding();
            myBinding1.Path = new PropertyPath("DblX");
            myBinding1.Mode = BindingMode.TwoWay;
            this.SetBinding(Canvas.LeftProperty, myBinding1);

            Binding myBinding2 = new Binding();
            myBinding2.Path = new PropertyPath("DblY");
            myBinding2.Mode = BindingMode.TwoWay;
            this.SetBinding(Canvas.TopProperty, myBinding2);

            DrawControlLine();
        }

        public void SetOppositePoint(ControlPointThumb oppositePointThumb)
        {
            this.OppositePointThumb = oppositePointThumb;
        }

        /// <summary>
        /// 绘制曲线和控制点的控制线
        /// </summary>
        public void DrawControlLine()
        {
            // Recomputes the line geometry from the current point values. It has to be called
            // after either end moves.
            ControlLine.Data = GeometryHelper.GetLine(ControlPoint.ToPoint(), CurvePoint.ToPoint());
        }

        private void ThumbDragStarted()
        {
            IsDragStarted = true;
        }

        /// <summary>
        /// Overrides the base handler without calling it, so the front/after control-point logic of
        /// CurvePointThumb does not run for a control point.
        /// </summary>
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!IsDragStarted)
            {
                ThumbDragStarted();
            }

            // For a drag of (+5,-3), this point moves by (+5,-3) and the opposite control point
            // moves by (-5,+3).
            ControlPoint.DblX += e.HorizontalChange;
            ControlPoint.DblY += e.VerticalChange;

            if (OppositePointThumb != null)
            {
                //调节对面控制点的位置
                OppositePointThumb.ControlPoint.DblX -= e.HorizontalChange;
                OppositePointThumb.ControlPoint.DblY -= e.VerticalChange;

                OppositePointThumb.DrawControlLine();
            }

            DrawControlLine();
        }

        /// <summary>
        /// IsDragStarted is only set by DragDelta, so a click with no movement records no history.
        /// Nothing in this class creates lstHistory.
        /// </summary>
        protected override void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (lstHistory != null && IsDragStarted)
            {
                // SetNewHistory does nothing in the base class. Overrides can add entries to
                // lstHistory before it is committed.
                SetNewHistory(ControlPoint);

                if (OppositePointThumb != null)
                {
                    SetNewHistory(OppositePointThumb.ControlPoint);
                }

                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
            }

            // Reset on every completion, so the next drag must move again before it counts as
            // started.
            IsDragStarted = false;
        }
    }
}
