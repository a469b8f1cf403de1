/*
 * Applies or reverts an element's stroke color. Each method parses the record and skips an empty
 * attribute. Otherwise it sets StrStrokeColor on the item found by ID, and for a state group
 * element it also calls SetDynamicAssignment afterwards.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 线条色操作
    /// </summary>
    public class StrokeColorOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            var param = record as StrokeColorOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                // The raw NewAttribute string is itself the color value; it is not a separately
                // parsed property of the parameter.
                designerItem.SwElement.StrStrokeColor = param.NewAttribute;
                if (designerItem.SwElement.SwElementType == SWElementType.StateGroup)
                {
                    // Only state group elements get this extra call after the color changes; other
                    // element types just keep the new color.
                    designerItem.SetDynamicAssignment();
                }
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as StrokeColorOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                designerItem.SwElement.StrStrokeColor = param.OldAttribute;
                if (designerItem.SwElement.SwElementType == SWElementType.StateGroup)
                {
                    designerItem.SetDynamicAssignment();
                }
            }
        }
    }
}
