/*
 * Serves as the base for drag-selection adorners drawn over a DesignerCanvas. A factory creates a
 * box or path adorner from the operation type, and the constructor records the canvas and the drag
 * start point. Subclasses track endPoint and run their own UpdateSelection before calling this
 * OnMouseUp. That method raises a selection change when nothing was picked, releases the mouse,
 * removes the adorner and raises CompleteSelection(true).
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Extension.Entity.Geometry3D;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.Extension.Entity.SubLineSeg;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Designer.Adorners
{
    public class SelectionAdorner : Adorner
    {
        public event OnCompleteSelection CompleteSelection;
        public void OnCompleteSelection(bool isShow)
        {
            if (CompleteSelection != null)
            {
                CompleteSelection(isShow);
            }
        }
        /// <summary>
        /// Mouse position when drag began.
        /// </summary>
        protected Point? startPoint;

        /// <summary>
        /// Current mouse position.
        /// </summary>
        protected Point? endPoint;

        /// <summary>
        /// Reference to the dragged DesignerItem.
        /// </summary>
        protected DesignerCanvas designerCanvas;

        /// <summary>
        /// Set by callers and invoked by subclasses while dragging; it is null-checked before use.
        /// </summary>
        public Action SelectionAdornerMoved;

        /// <summary>
        /// Control gives a box selection and Geometry gives a path selection. Any other type
        /// returns null, which callers must handle.
        /// </summary>
        public static SelectionAdorner CreateAdorner(TalmeRen.Enumerates.SWOperationType type, DesignerCanvas canvas, Point? dragStartPoint)
        {
            switch (type)
            {
                //设计类型：Geometry 1-用户区域，Control-0
                case TalmeRen.Enumerates.SWOperationType.Control:
                    {
                        return new BoxSelectionAdorner(canvas, dragStartPoint);
                    }
                case TalmeRen.Enumerates.SWOperationType.Geometry:
                    {
                        return new PathSelectionAdorner(canvas, dragStartPoint);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
        public SelectionAdorner(DesignerCanvas designerCanvas, Point? dragStartPoint)
            : base(designerCanvas)
        {
            this.designerCanvas = designerCanvas;
            this.startPoint = dragStartPoint;
            // Turns off stylus press-and-hold, so holding the pen still does not turn the drag
            // into a right-click gesture.
            Stylus.SetIsPressAndHoldEnabled(this, false);
        }
        /// <summary>
        /// Empty by default. The base OnMouseUp does not call it, so each subclass calls its own
        /// before base.OnMouseUp.
        /// </summary>
        protected virtual void UpdateSelection()
        {
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // When the stroke selected nothing, OnSelectionChange is raised here explicitly.
            if (this.designerCanvas.SelectionService.CurrentSelection.Count == 0)
            {
                designerCanvas.SelectionService.OnSelectionChange();
            }
            if (this.IsMouseCaptured) this.ReleaseMouseCapture();
            // The adorner is removed before CompleteSelection fires, so handlers see the canvas
            // without it.
            designerCanvas.RemoveSelctionAdorner();
            OnCompleteSelection(true);
            e.Handled = true;
        }
    }
}
