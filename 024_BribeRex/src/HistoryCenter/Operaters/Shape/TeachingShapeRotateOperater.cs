/*
 * Undoes and redoes a teaching shape's rotation by one recorded angle that is relative to the
 * previous state. Redo and Undo parse the record and call TeachingShapeRotate. That method applies
 * the angle unchanged for redo and negated for undo. An exception is shown in an error box and is
 * not passed on.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.ExMessageBox;
using System;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class TeachingShapeRotateOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var param = record as TeachingShapeRotateOperaterParam;
                param.Parse();
                TeachingShapeRotate(param.ID, param, false);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var param = record as TeachingShapeRotateOperaterParam;
                param.Parse();
                TeachingShapeRotate(param.ID, param, true);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void TeachingShapeRotate(Guid id, TeachingShapeRotateOperaterParam operateParam, bool isUndo = true)
        {
            var designerElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as TeachingShapeItem;
            // The method returns without change when the item is missing, is not a
            // TeachingShapeItem, or has no element.
            if (designerElement?.SwElement == null)
                return;
            // The record holds a single angle, and undo passes its negation. With a RotateAngle of
            // 30, redo passes 30 and undo passes -30.
            designerElement.ResetItemByRotateAngle(isUndo ? -operateParam.RotateAngle : operateParam.RotateAngle);
        }
    }
}
