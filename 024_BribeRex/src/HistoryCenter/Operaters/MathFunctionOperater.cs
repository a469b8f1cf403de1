/*
 * Replaces a math function item's whole data for undo and redo. Each direction parses the
 * MathFunctionOperaterParam and finds the MathFunctionItem by ID on the designer canvas. It then
 * deserializes the stored JSON string, NewData or OldData, into an SWMathFunctionEntity with
 * JsonHelper and hands that entity to UpdateData.
 */
using Newtonsoft.Json;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// HistoryCenter中的MathFunctionOperater，用于设置数学函数
    /// </summary>
    public class MathFunctionOperater : OperaterBase
    {
        /// <summary>
        /// Redo：通过MathFunctionOperaterParam的信息设置数学函数
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            if (record is MathFunctionOperaterParam param)
            {
                param.Parse();
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MathFunctionItem item)
                {
                    // Each state is kept as JSON text and is turned back into an
                    // SWMathFunctionEntity only at the moment it is applied.
                    var newData = JsonHelper.ToObject<SWMathFunctionEntity>(param.NewData);
                    item.UpdateData(newData);
                }
            }
        }
        /// <summary>
        /// Undo：通过MathFunctionOperaterParam的信息设置数学函数
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            if (record is MathFunctionOperaterParam param)
            {
                param.Parse();
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MathFunctionItem item)
                {
                    var oldData = JsonHelper.ToObject<SWMathFunctionEntity>(param.OldData);
                    item.UpdateData(oldData);
                }
            }
        }
    }
}
