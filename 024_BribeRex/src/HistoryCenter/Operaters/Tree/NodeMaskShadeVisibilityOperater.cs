/*
 * Sets the shade visibility of one node in a tree item for undo and redo. Each direction accepts
 * only the matching parameter type and parses it. It then follows a null-conditional chain from
 * the item to its TreeBase to the node, so a missing link at any step makes the call a no-op. Only
 * then is the recorded visibility written.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Tree;
using TalmeRen.Tree.Interface;
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeMaskShadeVisibilityOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            if (record is OperaterParameter.Tree.NodeMaskShadeVisibilityOprParam param)
            {
                param.Parse();
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                    var treeBase = item?.TreeBase;
                    // Here FindNode is called with a single ID, and its result is checked for null
                    // before use.
                    var node = treeBase?.FindNode(param.NodeID);
                    if (node != null)
                    {
                        // The value is written directly to the node's SwNode; no TreeBase setter
                        // is called.
                        node.SwNode.ShadeVisibility = param.NewShadeVisibility;
                    }
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            if (record is OperaterParameter.Tree.NodeMaskShadeVisibilityOprParam param)
            {
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                    var treeBase = item?.TreeBase;
                    var node = treeBase?.FindNode(param.NodeID);
                    if (node != null)
                    {
                        node.SwNode.ShadeVisibility = param.OldShadeVisibility;
                    }
                }
            }
        }
    }
}
