/*
 * A handle for an anchor point on a Bezier curve, bound two-way to the point's DblX and DblY. It
 * remembers the control-point thumbs before and after it. Dragging moves the anchor and both
 * control points by the same delta, so the handles keep their offsets, and redraws their lines.
 * IsDragStarted is set on the first DragDelta and cleared on completion. The history list and its
 * entries are left to subclasses through the virtual DragStarted and SetNewHistory hooks.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shapes;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Thumns
{
    /// <summary>
    /// 贝塞尔曲线点
    /// </summary>
    public class CurvePointThumb : Thumb
    {
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to false. This class never changes it.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CurvePointThumb), new PropertyMetadata(false));

        /// <summary>
        /// Set by the first DragDelta and cleared in DragCompleted. It separates a real drag from a
        /// click.
        /// </summary>
        internal bool IsDragStarted;

        /// <summary>
        /// This class never assigns it, so it stays null unless a subclass fills it. While it is
        /// null, DragCompleted commits nothing.
        /// </summary>
        internal List<OperaterParamBase> lstHistory;

        internal SWCurvePoint CurvePoint;

        /// <summary>
        /// Either control thumb may be null; both are checked before use.
        /// </summary>
        internal ControlPointThumb FrontPointThumb;

        internal ControlPointThumb AfterPointThumb;

        /// <summary>
        /// Must be called once before dragging. Each call subscribes the drag handlers again and
        /// rebinds Canvas.Left/Top to the point's DblX/DblY.
        /// </summary>
        public void SetData(SWCurvePoint curvePoint, ControlPointThumb frontPointThumb, ControlPointThumb afterPointThumb)
        {
            this.Template = (ControlTemplate)this.FindResource("CurvePointThumbTemplate");
            this.ApplyTemplate();

            this.DragStarted += MoveThumb_DragStarted;
            this.DragDelta += MoveThumb_DragDelta;
            this.DragCompleted += MoveThumb_DragCompleted;

            this.FrontPointThumb = frontPointThumb;
            this.AfterPointThumb = afterPointThumb;

            CurvePoint = curvePoint;
            this.DataContext = CurvePoint;

            Binding myBinding1 = new Binding();
            myBinding1.Path = new PropertyPath("DblX");
            myBinding1.Mode = BindingMode.TwoWay;
            this.SetBinding(Canvas.LeftProperty, myBinding1);

            Binding myBinding2 = new Binding();
            myBinding2.Path = new PropertyPath("DblY");
            myBinding2.Mode = BindingMode.TwoWay;
            this.SetBinding(Canvas.TopProperty, myBinding2);
        }

        /// <summary>
        /// Empty hook. Subclasses use it to open a history entry when a drag begins.
        /// </summary>
        protected virtual void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void ThumbDragStarted()
        {
            IsDragStarted = true;
        }

        protected virtual void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!IsDragStarted)
            {
                ThumbDragStarted();
            }

            // If the anchor at (100,50) has a front control at (80,50), a drag of (+10,+5) moves
            // them to (110,55) and (90,55). The (-20,0) offset between them is kept.
            CurvePoint.DblX += e.HorizontalChange;
            CurvePoint.DblY += e.VerticalChange;

            if (FrontPointThumb != null)
            {
                FrontPointThumb.ControlPoint.DblX += e.HorizontalChange;
                FrontPointThumb.ControlPoint.DblY += e.VerticalChange;

                FrontPointThumb.DrawControlLine();
            }

            if (AfterPointThumb != null)
            {
                AfterPointThumb.ControlPoint.DblX += e.HorizontalChange;
                AfterPointThumb.ControlPoint.DblY += e.VerticalChange;

                AfterPointThumb.DrawControlLine();
            }
        }

        /// <summary>
        /// Only commits when lstHistory exists and a delta actually happened. Before that, it gives
        /// SetNewHistory a chance for the anchor and each existing control point.
        /// </summary>
        protected virtual void  MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (lstHistory != null && IsDragStarted)
            {
                SetNewHistory(CurvePoint);

                if (FrontPointThumb != null)
                {
                    SetNewHistory(FrontPointThumb.ControlPoint);
                }

                if (AfterPointThumb != null)
                {
                    SetNewHistory(AfterPointThumb.ControlPoint);
                }

                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
            }

            IsDragStarted = false;
        }

        /// <summary>
        /// No-op hook that DragCompleted calls once for each moved point before the list is
        /// committed.
        /// </summary>
        protected virtual void SetNewHistory(SWCurvePoint point )
        { }
    }
}
