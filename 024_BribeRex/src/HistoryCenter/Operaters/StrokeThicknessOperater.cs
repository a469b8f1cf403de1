/*
 * Applies or reverts an element's stroke thickness, which the record holds as text in its New and
 * Old attributes. After parsing, an empty attribute is skipped. Otherwise the item is found by ID
 * and the text is converted with ToInt32 into IntStrokeThickness.
 */
using TalmeRen.Utilities;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 线条粗细操作
    /// </summary>
    public class StrokeThicknessOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            var param = record as StrokeThicknessOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                item.SwElement.IntStrokeThickness = param.NewAttribute.ToInt32();
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as StrokeThicknessOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                // Undo mirrors Redo, so a change from thickness 1 to 3 is reverted by writing 1
                // back.
                item.SwElement.IntStrokeThickness = param.OldAttribute.ToInt32();
            }
        }
    }
}
