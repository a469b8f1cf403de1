/*
 * A control-point handle used while editing a CurveShapeItem inside an EditCurveShapeCanvas. When
 * a drag starts, it takes a history entry from Owner.DragDropStarted as the list's first item.
 * Each delta runs the mirrored base move and then redraws the shape. On completion it resets the
 * owner's curve shape, passes that first entry to DragDropCompleted and commits the list. If
 * starting fails, the error is shown and lstHistory stays null, so nothing is committed.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using BribeRex.Common;
using BribeRex.Controls.Panels;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Thumns.CurveShapeThumb
{
    /// <summary>
    /// 贝塞尔曲线控制点
    /// </summary>
    public class ShapeControlPointThumb : ControlPointThumb
    {
        internal CurveShapeItem ShapeItem;

        internal EditCurveShapeCanvas Owner;

        /// <summary>
        /// Use this overload instead of the base SetData, because the drag handlers dereference
        /// Owner and ShapeItem.
        /// </summary>
        public void SetData(EditCurveShapeCanvas owner, CurveShapeItem shapeItem, SWCurvePoint controlPoint, SWCurvePoint curvePoint)
        {
            SetData(controlPoint, curvePoint);

            Owner = owner;
            ShapeItem = shapeItem;
        }

        protected override void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                lstHistory = new List<OperaterParamBase>();
                lstHistory.Add(Owner.DragDropStarted());
            }
            catch (System.Exception ex)
            {
                lstHistory = null;
                ShowMessageBox.ShowError(ex.Message, ex, "");

            }
        }

        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            base.MoveThumb_DragDelta(sender, e);

            ShapeItem.ReDraw();
        }

        protected override void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (lstHistory != null && IsDragStarted)
            {
                Owner.ResetCurveShape();
                // lstHistory[0] is the entry that DragDropStarted returned when this drag began.
                Owner.DragDropCompleted(lstHistory[0]);
                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
            }

            // The list is dropped after every drag, so each drag opens its own entry.
            lstHistory?.Clear();
            lstHistory = null;
            
            IsDragStarted = false;
        }
    }
}
