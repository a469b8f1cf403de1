/*
 * Swaps one map node for another in a tree item. Each direction removes one stored node by ID and
 * direction and attaches the other under its own ParentID. It then updates any summaries the swap
 * affects and refreshes the summary layout. Both attributes must be non-empty for either direction
 * to act.
 */
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Controls;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    class AddMapParentNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            AddMapParentNodeOperaterParam ap = record as AddMapParentNodeOperaterParam;
            ap.Parse();
            if (!string.IsNullOrEmpty(ap.OldAttribute) && !string.IsNullOrEmpty(ap.NewAttribute))
            {
                TreeBaseItem item =
                     ServiceRegistry.DesignerCanvas.GetDesignerItemByID(ap.ID) as TreeBaseItem;

                //去除旧节点
                item.TreeBase.RemoveNode(ap.OldNode.ID, ap.OldNode.SwDirection);

                // AddSubNode takes a list of children, so the single node is wrapped in a
                // one-element list.
                List<SWMapTreeNode> listNode = new List<SWMapTreeNode>();
                listNode.Add(ap.NewNode);
                item.TreeBase.AddSubNode(ap.NewNode.ParentID, listNode);

                // Affected summaries are updated only when the record carries a list, because
                // UpdateSummary itself does not check for null.
                if (ap.LstNewBeAffectedSummary != null)
                {
                    this.UpdateSummary(item, ap.LstNewBeAffectedSummary);
                }

                // The layout refresh runs after the node and summary changes, so summaries are
                // laid out against the final tree.
                item.TreeBase.RefreshSummaryLayout();
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            AddMapParentNodeOperaterParam ap = record as AddMapParentNodeOperaterParam;
            ap.Parse();
            if (!string.IsNullOrEmpty(ap.OldAttribute) && !string.IsNullOrEmpty(ap.NewAttribute))
            {
                TreeBaseItem item =
                     ServiceRegistry.DesignerCanvas.GetDesignerItemByID(ap.ID) as TreeBaseItem;

                // Undo mirrors Redo: the new node comes out and the old one goes back under its
                // recorded parent.
                item.TreeBase.RemoveNode(ap.NewNode.ID, ap.NewNode.SwDirection);

                List<SWMapTreeNode> listNode = new List<SWMapTreeNode>();
                listNode.Add(ap.OldNode);
                item.TreeBase.AddSubNode(ap.OldNode.ParentID, listNode);

                if (ap.LstOldBeAffectedSummary != null)
                {
                    this.UpdateSummary(item, ap.LstOldBeAffectedSummary);
                }

                item.TreeBase.RefreshSummaryLayout();
            }
        }

        private void UpdateSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstUpdateSummary)
        {

            foreach (SWSummaryNode itemsummary in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(itemsummary);
            }
        }
    }
}
