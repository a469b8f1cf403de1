/*
 * Restores the erase and mask state of a maskable designer item. Redo and Undo parse the record
 * and call one helper, which finds the item on the current canvas. The helper sets IsErased,
 * IsMasked and the clip geometry from either the old or the new recorded values. Exceptions are
 * shown in an error box, and an item that is not maskable or not found is skipped.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class MaskableItemOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as MaskableItemOprParam;
                operateParam.Parse();
                // Redo passes isUndo as false explicitly, while Undo relies on the default of
                // true.
                EraseMaskableShape(operateParam.ID, operateParam, false);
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
                var operateParam = record as MaskableItemOprParam;
                operateParam.Parse();
                EraseMaskableShape(operateParam.ID, operateParam);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// isUndo selects the value set: true writes the Old fields and false writes the New ones.
        /// </summary>
        void EraseMaskableShape(Guid id, MaskableItemOprParam operateParam, bool isUndo = true)
        {
            MaskableDesignerItem target = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as MaskableDesignerItem;
            if (target == null) return;
            if (isUndo)
            {
                target.IsErased = operateParam.OldIsErased;
                target.IsMasked = operateParam.OldIsMasked;
                // The clip geometry is set after both flags, in the same order on both paths.
                target.SetClipGeometry(operateParam.OldEraseGeometryData);
            }
            else
            {
                target.IsErased = operateParam.NewIsErased;
                target.IsMasked = operateParam.NewIsMasked;
                target.SetClipGeometry(operateParam.NewEraseGeometryData);
            }
        }
    }
}
