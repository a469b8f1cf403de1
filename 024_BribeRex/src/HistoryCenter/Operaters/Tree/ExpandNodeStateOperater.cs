/*
 * Replays a recorded expand or collapse of one tree node for undo and redo. Both directions parse
 * the record first, then look up the tree item on the canvas by its ID. They pass the same node
 * ID, node direction and expand direction to SetExpandNodeState; only the expand flag differs, new
 * on Redo and old on Undo.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class ExpandNodeStateOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.ExpandNodeStateOperaterParam;
            //支持老版本
            param.Parse();
            // If the record holds no new attribute text, Redo changes nothing.
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // A missing item, or one that is not a TreeBaseItem, becomes null through the
                // as-cast, and the null-conditional call then skips the update.
                item?.TreeBase.SetExpandNodeState(param.NodeID, param.NodeDirection, param.ExpandDirection, param.NewIsExpand);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.ExpandNodeStateOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetExpandNodeState(param.NodeID, param.NodeDirection, param.ExpandDirection, param.OldIsExpand);
            }
        }
    }
}
