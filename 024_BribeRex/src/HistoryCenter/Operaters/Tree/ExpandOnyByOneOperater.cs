/*
 * Replays a change to a tree node's expand count for undo and redo. Each direction parses the
 * record, finds the tree item by ID and calls SetExpandCount with the same node, node direction
 * and expand direction. Redo passes the new count and Undo the old count.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class ExpandOnyByOneOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.ExpandOnyByOneOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetExpandCount(param.NodeID, param.NodeDirection, param.ExpandDirection, param.NewCount);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.ExpandOnyByOneOperaterParam;
            //支持老版本
            param.Parse();
            // If the record holds no old attribute text, Undo changes nothing, so such a record
            // can only be redone.
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetExpandCount(param.NodeID, param.NodeDirection, param.ExpandDirection, param.OldCount);
            }
        }
    }
}
