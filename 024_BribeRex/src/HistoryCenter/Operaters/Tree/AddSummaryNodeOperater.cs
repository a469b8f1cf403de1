/*
 * Undoes and redoes adding or removing summary nodes on a tree item, with a null summary list on
 * one side marking the direction. Redo adds LstNewSummary when present and otherwise removes
 * LstOldSummary. Undo adds LstOldSummary when present and otherwise removes LstNewSummary. Each
 * direction then rewrites the summaries recorded as affected for its side. Nothing happens unless
 * NewAttribute is non-empty and the ID resolves to a tree item.
 */
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.HistoryCenter.Operaters;
using BribeRex.ViewModels;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class AddSummaryNodeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            AddSummaryNodeOperaterParam cs = record as AddSummaryNodeOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.NewAttribute))
            {
                TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;
                if (item != null)
                {
                    if (cs.LstNewSummary != null)
                    {
                        this.AddSummary(item, cs.LstNewSummary, cs.LstNewBeAffectedSummary);
                    }
                    else
                    {
                        // Removal pairs with LstNewBeAffectedSummary, so both Redo branches use
                        // the new-side affected list.
                        this.RemoveSummary(item, cs.LstOldSummary, cs.LstNewBeAffectedSummary);
                    }
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            AddSummaryNodeOperaterParam cs = record as AddSummaryNodeOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.NewAttribute))
            {
                TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as TreeBaseItem;
                if (item != null)
                {
                    if (cs.LstOldSummary != null)
                    {
                        this.AddSummary(item, cs.LstOldSummary, cs.LstOldBeAffectedSummary);
                    }
                    else
                    {
                        this.RemoveSummary(item, cs.LstNewSummary, cs.LstOldBeAffectedSummary);
                    }
                }
            }
        }

        /// <summary>
        /// Adds every summary in list order, without a width sort, then applies the
        /// affected-summary updates. Both lists are iterated without null checks, so the record
        /// must supply them.
        /// </summary>
        private void AddSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary, List<SWSummaryNode> lstUpdateSummary)
        {
            foreach (SWSummaryNode itemsummary in lstSummary)
            {
                treeBaseItem.TreeBase.AddSummaryNode(itemsummary);
            }

            foreach (SWSummaryNode itemsummary in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(itemsummary);
            }
        }

        /// <summary>
        /// Removes the summaries first and then updates the affected ones, so the updates see the
        /// tree without the removed summaries.
        /// </summary>
        private void RemoveSummary(TreeBaseItem treeBaseItem, List<SWSummaryNode> lstSummary, List<SWSummaryNode> lstUpdateSummary)
        {
            foreach (SWSummaryNode itemsummary in lstSummary)
            {
                treeBaseItem.TreeBase.RemoveSummaryNode(itemsummary);
            }

            foreach (SWSummaryNode itemsummary in lstUpdateSummary)
            {
                treeBaseItem.TreeBase.UpdateSummaryNode(itemsummary);
            }

        }
    }
}
