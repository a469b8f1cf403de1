/*
 * Replays adding or removing a single relation in a tree item, with a null on one side of the
 * record marking the direction. With OldRelation null and NewRelation set, redo adds the new
 * relation and undo removes it. With NewRelation null, redo removes the old relation and undo adds
 * it back. If the ID does not resolve to a tree item, nothing happens.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class AddRelationNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            AddRelationNodeOperaterParam cs = record as AddRelationNodeOperaterParam;
            cs.Parse();

            TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;
            if (item != null)
            {
                // A non-null NewRelation means the change ended with that relation present.
                if (cs.NewRelation != null)
                {
                    AddRelation(item, cs.NewRelation);
                }
                else
                {
                    RemoveRelation(item, cs.OldRelation);
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            AddRelationNodeOperaterParam cs = record as AddRelationNodeOperaterParam;
            cs.Parse();

            TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;

            if (item != null)
            {
                if (cs.OldRelation != null)
                {
                    AddRelation(item, cs.OldRelation);
                }
                else
                {
                    RemoveRelation(item, cs.NewRelation);
                }
            }
        }

        /// <summary>
        /// AddRelation and RemoveRelation forward a single relation to the tree item's TreeBase.
        /// </summary>
        private void AddRelation(TreeBaseItem treeBaseItem, SWRelationNode swRelationNodes)
        {
            treeBaseItem.TreeBase.AddRelationNode(swRelationNodes);
        }
        private void RemoveRelation(TreeBaseItem treeBaseItem, SWRelationNode swRelationNodes)
        {
            treeBaseItem.TreeBase.RemoveRelationNode(swRelationNodes);
        }
    }
}
