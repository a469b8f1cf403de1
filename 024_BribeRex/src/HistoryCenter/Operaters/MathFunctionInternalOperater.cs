/*
 * Hands undo and redo of a math function item's internal edits back to the item itself. Each
 * direction parses the MathFunctionInternalOperaterParam and finds the MathFunctionItem by ID on
 * the designer canvas. It then passes the stored string state to the item: StrNewData to the
 * item's Redo, or StrOldData to its Undo. The item decides how that string is applied.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// HistoryCenter中的MathFunctionInternalOperater，用于数学函数的内部操作
    /// </summary>
    public class MathFunctionInternalOperater : OperaterBase
    {
        /// <summary>
        /// Redo，通过MathFunctionInternalOperaterParam的信息重做数学函数的内部操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            if (record is MathFunctionInternalOperaterParam param)
            {
                param.Parse();
                // A record of another type, or an item that is not a MathFunctionItem, is ignored.
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MathFunctionItem item)
                {
                    item.Redo(param.StrNewData);
                }
            }
        }
        /// <summary>
        /// Undo：通过MathFunctionInternalOperaterParam的信息撤销数学函数的内部操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            if (record is MathFunctionInternalOperaterParam param)
            {
                param.Parse();
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MathFunctionItem item)
                {
                    item.Undo(param.StrOldData);
                }
            }

        }
    }
}
