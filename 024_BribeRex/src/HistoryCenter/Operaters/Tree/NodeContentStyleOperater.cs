/*
 * Reapplies or reverts the fill and stroke colors of one tree node's content. Each direction
 * parses the record, finds the tree item by ID and calls SetContentStyle with the node ID, its
 * direction and the matching pair of colors. A missing item or empty attribute text leaves the
 * node unchanged.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeContentStyleOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeContentStyleOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // Fill and stroke always change together: Redo passes both new colors and Undo
                // both old ones.
                item?.TreeBase.SetContentStyle(param.NodeID, param.Direction, param.NewFillColor, param.NewStrokeColor);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeContentStyleOperaterParam;
            //支持旧版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetContentStyle(param.NodeID, param.Direction, param.OldFillColor, param.OldStrokeColor);
            }
        }
    }
}
