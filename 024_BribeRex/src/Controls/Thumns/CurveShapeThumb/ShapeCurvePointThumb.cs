/*
 * An anchor-point handle used while editing a CurveShapeItem inside an EditCurveShapeCanvas. When
 * a drag starts, it takes a history entry from Owner.DragDropStarted as the list's first item.
 * Each delta moves the anchor and its control points through the base class and redraws the shape.
 * On completion it resets the owner's curve shape, passes that first entry to DragDropCompleted
 * and commits the list. A failed start shows the error and leaves lstHistory null.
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
    /// 贝塞尔曲线点
    /// </summary>
    public class ShapeCurvePointThumb : CurvePointThumb
    {
        internal CurveShapeItem ShapeItem;

        internal EditCurveShapeCanvas Owner;

        /// <summary>
        /// Use this overload instead of the base SetData, because the drag handlers dereference
        /// Owner and ShapeItem.
        /// </summary>
        public void SetData(EditCurveShapeCanvas owner, CurveShapeItem shapeItem, SWCurvePoint curvePoint, ControlPointThumb frontPointThumb, ControlPointThumb afterPointThumb)
        {
            SetData(curvePoint, frontPointThumb, afterPointThumb);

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
                // lstHistory[0] is the entry that DragDropStarted returned for this drag.
                Owner.DragDropCompleted(lstHistory[0]);
                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
            }

            // The list is dropped after every drag, so each drag starts a new one.
            lstHistory?.Clear();
            lstHistory = null;

            IsDragStarted = false;
        }
    }
}
