/*
 * Restores the summary nodes of a tree diagram to their state before or after an edit. Redo
 * applies the parsed list of summaries affected in the new state, and Undo the list for the old
 * state, each node through TreeBase.UpdateSummaryNode. Both then refresh the summary layout so the
 * drawing matches the updated nodes.
 */
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class UpdateSummaryNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            UpdateSummaryNodeOperaterParam param = record as UpdateSummaryNodeOperaterParam;

            param.Parse();
            // Redo runs only when NewAttribute is non-empty; Undo uses OldAttribute for the same
            // check.
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                // A null or empty list skips the node updates but still reaches the layout
                // refresh.
                if (param.LstNewBeAffectedSummary != null && param.LstNewBeAffectedSummary.Count > 0)
                {
                    UpdateSummary(node, param.LstNewBeAffectedSummary);
                }
                // The refresh runs once, after all node updates, so layout is computed from the
                // final set of summaries.
                node.TreeBase.RefreshSummaryLayout();
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            UpdateSummaryNodeOperaterParam param = record as UpdateSummaryNodeOperaterParam;

            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (param.LstOldBeAffectedSummary != null && param.LstOldBeAffectedSummary.Count > 0)
                {
                    UpdateSummary(node, param.LstOldBeAffectedSummary);
                }
                node.TreeBase.RefreshSummaryLayout();
            }
        }

        /// <summary>
        /// Applies each summary node to the item's tree in list order; an empty list does nothing.
        /// </summary>
        private void UpdateSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstUpdateSummary)
        {
            foreach (SWSummaryNode node in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(node);
            }
        }
    }
}
