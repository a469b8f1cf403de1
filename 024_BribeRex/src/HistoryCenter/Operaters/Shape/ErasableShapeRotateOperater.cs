/*
 * Replays a rotation of an erasable shape by a stored relative angle. Redo rotates by RotateAngle
 * and Undo by its negation, both through ErasableShapeRotate, which finds the item by ID and calls
 * ResetItemByRotateAngle. Only the angle delta is recorded, not absolute before and after states,
 * so each direction applies a rotation to the item's current state. Exceptions in either direction
 * are caught and shown in an error message box with the full exception text.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    /// <summary>
    /// 可擦除元素旋转操作历史记录
    /// </summary>
    public class ErasableShapeRotateOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                ErasableShapeRotateOperaterParam p = record as ErasableShapeRotateOperaterParam;
                p.Parse();

                // Passing false for isUndo selects the positive recorded angle.
                ErasableShapeRotate(p, false);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                ErasableShapeRotateOperaterParam p = record as ErasableShapeRotateOperaterParam;
                p.Parse();

                ErasableShapeRotate(p, true);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 可擦除图形旋转
        /// </summary>
        /// <param name="operateParam"></param>
        /// <param name="isUndo"></param>
        private void ErasableShapeRotate(ErasableShapeRotateOperaterParam operateParam, bool isUndo = true)
        {
            //现在图形
            ErasableShapeItem shapeItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID) as ErasableShapeItem;

            // The null-conditional check returns early both when the ID does not resolve to an
            // ErasableShapeItem and when the item has no element.
            if (shapeItem?.SwElement == null)
            {
                return;
            }
            else
            {
                // For example, a recorded angle of 30 is applied as 30 on redo and as -30 on undo.
                shapeItem.ResetItemByRotateAngle(isUndo ? -operateParam.RotateAngle : operateParam.RotateAngle);
            }
        }
    }
}
