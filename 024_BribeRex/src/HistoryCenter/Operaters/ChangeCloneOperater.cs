/*
 * Undoes and redoes a switch of a designer item's IsClone flag. The record is parsed as a
 * ChangeCloneOperaterParam and the item is found on the current canvas by ID. Its element's
 * IsClone is then set to the stored old or new value, and records of another type are ignored.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 切换母本
    /// </summary>
    public class ChangeCloneOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record">操作历史记录</param>
        public override void Redo(OperaterParamBase record)
        {
            ChangeCloneOperaterParam param = record as ChangeCloneOperaterParam;
            if (param != null)
            {
                param.Parse();
                // Parse runs before ID or the IsClone values are read, and the item's SwElement is
                // what carries the flag.
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID).SwElement;
                if (item != null)
                {
                    // Redo applies IsCloneNew, while Undo below applies IsCloneOld; nothing else
                    // on the element is touched.
                    item.IsClone = param.IsCloneNew;
                }
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record">操作历史记录</param>
        public override void Undo(OperaterParamBase record)
        {
            ChangeCloneOperaterParam param = record as ChangeCloneOperaterParam;
            if (param != null)
            {
                param.Parse();
                // Same lookup as in Redo, so the item must still be on the current canvas.
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID).SwElement;
                if (item != null)
                {
                    item.IsClone = param.IsCloneOld;
                }
            }
        }
    }
}
