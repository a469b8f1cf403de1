/*
 * Replays a move of one or more nodes in a tree item, together with the summary nodes the move
 * touched. Redo removes the nodes as recorded before the move and re-adds them as recorded after
 * it; Undo does the reverse with the lists swapped. After the nodes are in place, summaries are
 * added, removed or updated, and the recorded parent is expanded on Redo and collapsed on Undo.
 * The summary layout is refreshed last, so it reflects every earlier change. AddSummary,
 * RemoveSummary and UpdateSummary are helpers that both directions share.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class MoveMapNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MoveMapNodeOperaterParam;
            //支持老版本
            param.Parse();
            // Both attribute texts must be present, because each direction needs the before and
            // after node lists.
            if (!string.IsNullOrEmpty(param.OldAttribute) && !string.IsNullOrEmpty(param.NewAttribute))
            {
                // The direct cast requires the item to exist and to be a TreeBaseItem for the
                // steps below.
                var treeBaseItem = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                //移除旧的节点
                foreach (var node in param.lstOldNode)
                {
                    // Each node in the source list is removed by its ID and SwDirection before any
                    // node is added back.
                    treeBaseItem.TreeBase.RemoveNode(node.ID, node.SwDirection);
                }

                // GroupAndSort turns the flat node list into key/value groups, and each group is
                // passed whole to AddSubNode.
                var lstGroup = SWMapTreeNode.GroupAndSort(param.lstNewNode);
                foreach (var group in lstGroup)
                {
                    treeBaseItem.TreeBase.AddSubNode(group.Key, group.Value);
                }

                ////添加摘要
                if (param.LstNewSummary == null)
                {
                    // A null new-summary list removes the old summaries, a non-empty one adds the
                    // new summaries, and an empty list changes nothing.
                    RemoveSummary(treeBaseItem, param.LstOldSummary);
                }
                else if (param.LstNewSummary.Count > 0)
                {
                    AddSummary(treeBaseItem, param.LstNewSummary);
                }

                ////更新摘要
                if (param.LstNewBeAffectedSummary != null)
                {
                    // Affected summaries are updated in place after any additions or removals.
                    UpdateSummary(treeBaseItem, param.LstNewBeAffectedSummary);
                }

                ////展开节点
                if (param.ParentNodeID != Guid.Empty)
                {
                    // Guid.Empty means there is no parent to expand; otherwise the parent node is
                    // expanded on the recorded directions.
                    treeBaseItem.TreeBase.SetExpandNodeState(param.ParentNodeID, param.NodeDirection, param.ExpandDirection, true);
                }
                // The summary layout is refreshed once, after all node and summary changes are
                // done.
                treeBaseItem.TreeBase.RefreshSummaryLayout();
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MoveMapNodeOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute) && !string.IsNullOrEmpty(param.NewAttribute))
            {
                var treeBaseItem = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                //移除旧的节点
                foreach (var node in param.lstNewNode)
                {
                    treeBaseItem.TreeBase.RemoveNode(node.ID, node.SwDirection);
                }

                var lstGroup = SWMapTreeNode.GroupAndSort(param.lstOldNode);
                foreach (var group in lstGroup)
                {
                    treeBaseItem.TreeBase.AddSubNode(group.Key, group.Value);
                }

                //添加摘要
                if (param.LstOldSummary == null)
                {
                    // Undo mirrors Redo: a null old-summary list removes the new summaries.
                    RemoveSummary(treeBaseItem, param.LstNewSummary);
                }
                else if (param.LstOldSummary.Count > 0)
                {
                    AddSummary(treeBaseItem, param.LstOldSummary);
                }

                //更新摘要
                if (param.LstOldBeAffectedSummary != null)
                {
                    UpdateSummary(treeBaseItem, param.LstOldBeAffectedSummary);
                }

                //收起节点
                if (param.ParentNodeID != Guid.Empty)
                {
                    // Undo passes false to collapse the same parent that Redo expanded.
                    treeBaseItem.TreeBase.SetExpandNodeState(param.ParentNodeID, param.NodeDirection, param.ExpandDirection, false);
                }
                treeBaseItem.TreeBase.RefreshSummaryLayout();
            }
        }

        /// <summary>
        /// 添加摘要
        /// 排序,内部调用
        /// </summary>
        private void AddSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary)
        {
            // A null list is ignored.
            if (lstSummary != null)
            {
                // The list is sorted in place, so the caller's list is reordered too. The comparer
                // -y.CompareTo(x) equals x.CompareTo(y), which gives ascending width: widths 30,
                // 10 and 20 are added as 10, 20, 30.
                lstSummary.Sort((x, y) => { return -y.DblAreaWidth.CompareTo(x.DblAreaWidth); });
                foreach (var swSummaryNode in lstSummary)
                {
                    treeBaseItem.TreeBase.AddSummaryNode(swSummaryNode);
                }
            }
        }

        /// <summary>
        /// 移除摘要
        /// </summary>
        private void RemoveSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary)
        {
            // A null list is ignored, so callers may pass a missing summary list straight through.
            if (lstSummary != null)
            {
                foreach (var swSummaryNode in lstSummary)
                {
                    treeBaseItem.TreeBase.RemoveSummaryNode(swSummaryNode);
                }
            }
        }

        /// <summary>
        /// 更新摘要
        /// </summary>
        private void UpdateSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstUpdateSummary)
        {
            // This loop has no null check, so every caller checks the list for null before
            // calling.
            foreach (var swSummaryNode in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(swSummaryNode);
            }
        }
    }
}
