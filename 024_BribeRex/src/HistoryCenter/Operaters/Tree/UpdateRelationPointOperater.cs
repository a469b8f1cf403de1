/*
 * Moves a relation in a tree diagram between its stored positions. Both directions parse the
 * record, find the tree item on the canvas by ID and hand the new or old relation info to its
 * TreeBase.UpdateRelation.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class UpdateRelationPointOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            UpdateRelationPointOperaterParam param = record as UpdateRelationPointOperaterParam;

            param.Parse();
            // The explicit cast throws if the found item is not a TreeBaseItem. An ID with no item
            // gives null and the step is skipped, and nothing here catches exceptions.
            TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            if (node != null)
            {
                node.TreeBase.UpdateRelation(param.NewInfo);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            UpdateRelationPointOperaterParam param = record as UpdateRelationPointOperaterParam;

            param.Parse();
            TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            if (node != null)
            {
                node.TreeBase.UpdateRelation(param.OldInfo);
            }
        }
    }
}
