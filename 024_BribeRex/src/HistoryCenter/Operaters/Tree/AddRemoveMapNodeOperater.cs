/*
 * Undoes and redoes the adding or deleting of map tree nodes in a tree item, together with their
 * summaries and relations. Each category carries an old and a new list: null on one side means
 * that side had none, so the other side's items are removed. A non-empty list is added, and an
 * empty list does nothing. Nodes are handled first, then summaries, affected summaries and
 * relations, and the summary layout is refreshed last. Undo is Redo with old and new swapped,
 * gated on OldAttribute rather than NewAttribute.
 */
using System;
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class AddRemoveMapNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            AddRemoveMapNodeOperaterParam cs = record as AddRemoveMapNodeOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.NewAttribute))
            {
                TreeBaseItem item =
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;

                // A null LstNewNode marks a deletion, so the old nodes are removed one by one by
                // ID and direction. LstOldNode must then be non-null.
                if (cs.LstNewNode == null)
                {
                    foreach (SWMapTreeNode item1 in cs.LstOldNode)
                    {
                        item.TreeBase.RemoveNode(item1.ID, item1.SwDirection);
                    }
                }
                else if (cs.LstNewNode.Count > 0)
                {
                    // GroupAndSort groups the nodes by parent ID, and each group goes in through
                    // one AddSubNode call under its parent key.
                    Dictionary<Guid, List<SWMapTreeNode>> dicGroupNodes = SWMapTreeNode.GroupAndSort(cs.LstNewNode);
                    foreach (var nodeGroup in dicGroupNodes)
                    {
                        item.TreeBase.AddSubNode(nodeGroup.Key, nodeGroup.Value);
                    }
                }

                // Summaries follow the same null-versus-empty rule as nodes; an empty list leaves
                // summaries alone.
                if (cs.LstNewSummary == null)
                {
                    this.RemoveSummary(item, cs.LstOldSummary);
                }
                else if (cs.LstNewSummary.Count > 0)
                {
                    this.AddSummary(item, cs.LstNewSummary);
                }

                // Affected summaries are rewritten with UpdateSummaryNode only when their list is
                // present and non-empty.
                if (cs.LstNewBeAffectedSummary != null && cs.LstNewBeAffectedSummary.Count > 0)
                {
                    this.UpdateSummary(item, cs.LstNewBeAffectedSummary);
                }


                if (cs.LstNewRelation == null)
                {
                    this.RemoveRelation(item, cs.LstOldRelation);
                }
                else if (cs.LstNewRelation.Count > 0)
                {
                    this.AddRelation(item, cs.LstNewRelation);
                }

                // The layout refresh comes after all node, summary and relation changes.
                item.TreeBase.RefreshSummaryLayout();
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            AddRemoveMapNodeOperaterParam cs = record as AddRemoveMapNodeOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.OldAttribute))
            {
                TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;

                // A null LstOldNode means the action added nodes, so undo removes every node in
                // LstNewNode.
                if (cs.LstOldNode == null)
                {
                    foreach (SWMapTreeNode item1 in cs.LstNewNode)
                    {
                        item.TreeBase.RemoveNode(item1.ID, item1.SwDirection);
                    }
                }
                else if (cs.LstOldNode.Count > 0)
                {
                    Dictionary<Guid, List<SWMapTreeNode>> dicGroupNodes = SWMapTreeNode.GroupAndSort(cs.LstOldNode);
                    foreach (var nodeGroup in dicGroupNodes)
                    {
                        item.TreeBase.AddSubNode(nodeGroup.Key, nodeGroup.Value);
                    }
                }

                if (cs.LstOldSummary == null)
                {
                    this.RemoveSummary(item, cs.LstNewSummary);
                }
                else if (cs.LstOldSummary.Count > 0)
                {
                    this.AddSummary(item, cs.LstOldSummary);
                }

                if (cs.LstOldBeAffectedSummary != null && cs.LstOldBeAffectedSummary.Count > 0)
                {
                    this.UpdateSummary(item, cs.LstOldBeAffectedSummary);
                }

                if (cs.LstOldRelation == null)
                {
                    this.RemoveRelation(item, cs.LstNewRelation);
                }
                else if (cs.LstOldRelation.Count > 0)
                {
                    this.AddRelation(item, cs.LstOldRelation);
                }


                item.TreeBase.RefreshSummaryLayout();
            }
        }

        /// <summary>
        /// AddRelation and RemoveRelation tolerate null, so callers can pass the opposite side's
        /// list unchecked.
        /// </summary>
        private void AddRelation(TreeBaseItem treeBaseItem, List<SWRelationNode> lstSwRelationNodes)
        {
            if (lstSwRelationNodes != null)
            {
                foreach (SWRelationNode item in lstSwRelationNodes)
                {
                    treeBaseItem.TreeBase.AddRelationNode(item);
                }
            }
        }

        private void RemoveRelation(TreeBaseItem treeBaseItem, List<SWRelationNode> lstSwRelationNodes)
        {
            if (lstSwRelationNodes != null)
            {
                foreach (SWRelationNode item in lstSwRelationNodes)
                {
                    treeBaseItem.TreeBase.RemoveRelationNode(item);
                }
            }
        }

        private void AddSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary)
        {
            if (lstSummary != null)
            {
                // Sorts the list in place, which changes the record's order, ascending by
                // DblAreaWidth. The comparer negates y against x, so widths 30, 10, 20 become 10,
                // 20, 30, and narrower summaries are added first.
                lstSummary.Sort((x, y) => -y.DblAreaWidth.CompareTo(x.DblAreaWidth));
                foreach (SWSummaryNode item in lstSummary)
                {
                    treeBaseItem.TreeBase.AddSummaryNode(item);
                }
            }
        }

        private void RemoveSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary)
        {
            if (lstSummary != null)
            {
                foreach (SWSummaryNode itemsummary in lstSummary)
                {
                    treeBaseItem.TreeBase.RemoveSummaryNode(itemsummary);
                }
            }
        }

        /// <summary>
        /// Unlike the other helpers, UpdateSummary has no null check; its callers test the list
        /// first.
        /// </summary>
        private void UpdateSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstUpdateSummary)
        {

            foreach (SWSummaryNode itemsummary in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(itemsummary);
            }
        }
    }
}
