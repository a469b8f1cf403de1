/*
 * Replays a reorder of a node among its siblings in a tree item. Redo moves the node to its
 * recorded new index and Undo moves it back to the old index through MoveNodeToIndex. Any recorded
 * affected summaries are then updated, and the summary layout is refreshed last. Summaries are
 * updated only after the node has reached its final index, so they are applied to the reordered
 * tree.
 */
using TalmeRen.Entity.Elements.NodeTree;
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeIndexChangedOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeIndexChangedOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                // The direct cast requires the item to exist and to be a TreeBaseItem.
                var treeBaseItem = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                #region 保持原顺序
                treeBaseItem.TreeBase.MoveNodeToIndex(param.NodeID, param.Direction, param.NewIndex);
                #endregion

                ////添加受影响的摘要
                if (param.LstNewBeAffectedSummary != null && param.LstNewBeAffectedSummary.Count > 0)
                {
                    // A null or empty summary list skips this update, but the layout refresh below
                    // runs in every case.
                    UpdateSummary(treeBaseItem, param.LstNewBeAffectedSummary);
                }
                treeBaseItem.TreeBase.RefreshSummaryLayout();
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeIndexChangedOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var treeBaseItem = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                #region 保持原顺序
                // Undo uses the same node and direction with the stored old index.
                treeBaseItem.TreeBase.MoveNodeToIndex(param.NodeID, param.Direction, param.OldIndex);
                #endregion

                ////添加受影响的摘要
                if (param.LstOldBeAffectedSummary != null && param.LstOldBeAffectedSummary.Count > 0)
                {
                    UpdateSummary(treeBaseItem, param.LstOldBeAffectedSummary);
                }
                treeBaseItem.TreeBase.RefreshSummaryLayout();
            }
        }

        /// <summary>
        /// 更新摘要
        /// </summary>
        private void UpdateSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstUpdateSummary)
        {
            // The callers check the list for null and for zero entries before calling, because
            // this loop does neither.
            foreach (var swSummaryNode in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(swSummaryNode);
            }
        }
    }
}
