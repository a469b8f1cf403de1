/*
 * Replays moving a media entry to another position within a tree node. Redo calls
 * NodeMediaChangePosition with the old index as the source and the new index as the target. Undo
 * swaps the two, so a move from index 0 to 2 is reversed as a move from 2 back to 0.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeMediaChangePositionOperater:OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaChangePositionOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.NodeMediaChangePosition(param.NodeID, param.Direction, param.MediaID, param.OldIndex, param.NewIndex);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaChangePositionOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // Same node, direction and media ID as Redo, with the two indices in reverse
                // order.
                item?.TreeBase.NodeMediaChangePosition(param.NodeID, param.Direction, param.MediaID, param.NewIndex, param.OldIndex);
            }
        }
    }
}
