/*
 * Undoes and redoes a branch-style change on a tree item by applying the parsed old or new style
 * through its TreeBase. Each direction acts only when its side's attribute is non-empty. The
 * null-conditional call skips IDs that do not resolve to a tree item.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.ViewModels;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class BranchStyleOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            BranchStyleOperaterParam cs = record as BranchStyleOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.NewAttribute))
            {
                (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as Designer.DesignerItems.TreeBaseItem)
                    ?.TreeBase.SetBranchStyle(cs.NewStyle);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            BranchStyleOperaterParam cs = record as BranchStyleOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.OldAttribute))
            {
                (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as Designer.DesignerItems.TreeBaseItem)
                    ?.TreeBase.SetBranchStyle(cs.OldStyle);
            }
        }


    }
}
