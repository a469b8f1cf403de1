/*
 * Undoes and redoes an erase on a canvas shape by restoring its erased flag and its clip geometry
 * together. Redo and Undo parse the record and call EraseShape with a direction flag. That flag
 * picks either the new or the old snapshot from the same record. An exception is shown in an error
 * box and is not passed on to the caller. A shape that is missing or not erasable is skipped.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Paint;
using System;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class EraseShapeItemOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var param = record as EraseShpeItemOperatorParam;
                param.Parse();
                EraseShape(param.ID, param, false);
            }
            catch (Exception ex)
            {
                // An exception here, including a null param from a record of another type, is
                // reported to the user and not passed on to the caller.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var param = record as EraseShpeItemOperatorParam;
                param.Parse();
                EraseShape(param.ID, param, true);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void EraseShape(Guid id, EraseShpeItemOperatorParam operateParam, bool isUndo = true)
        {
            // The cast gives null when no item has this ID or the item does not implement
            // IErasableShape, and the method then returns without change.
            var designerElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as IErasableShape;
            if (designerElement == null)
                return;
            // True restores the Old values and false applies the New ones. The flag and the clip
            // geometry are always set as a pair so they match each other.
            if (isUndo)
            {
                designerElement.IsErased = operateParam.OldIsErased;
                designerElement.SetClipGeometry(operateParam.OldEraseGeometryData);
            }
            else
            {
                designerElement.IsErased = operateParam.NewIsErased;
                designerElement.SetClipGeometry(operateParam.NewEraseGeometryData);
            }
        }
    }
}
