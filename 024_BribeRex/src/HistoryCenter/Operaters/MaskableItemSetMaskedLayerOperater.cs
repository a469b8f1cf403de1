/*
 * Sets whether a maskable canvas item is masked, for undo and redo. Each direction parses the
 * MaskableItemSetMaskedLayerOprParam, finds the item by ID on the shared designer canvas, and
 * assigns NewIsMasked on redo or OldIsMasked on undo.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// HistoryCenter中的MaskableItemSetMaskedLayerOperater，用于设置可遮罩元件是否遮罩
    /// </summary>
    public class MaskableItemSetMaskedLayerOperater : OperaterBase
    {
        /// <summary>
        /// Redo：根据MaskableItemSetMaskedLayerOprParam的信息设置是否遮罩
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            if (record is MaskableItemSetMaskedLayerOprParam param)
            {
                param.Parse();
                // The pattern match skips a missing ID and also an item that is not a
                // MaskableDesignerItem, so such a record is ignored without error.
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MaskableDesignerItem item)
                {
                    item.IsMasked = param.NewIsMasked;
                }
            }
        }

        /// <summary>
        /// Undo：根据MaskableItemSetMaskedLayerOprParam的信息设置回原来是否遮罩
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            if (record is MaskableItemSetMaskedLayerOprParam param)
            {
                param.Parse();
                if (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) is MaskableDesignerItem item)
                {
                    item.IsMasked = param.OldIsMasked;
                }
            }
        }
    }
}
