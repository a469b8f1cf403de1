/*
 * Reapplies or reverts the hyperlink on one node of a tree item. It derives from LinkOperater and
 * uses the inherited GetNewData and GetOldData to rebuild the link from the record. Each direction
 * parses the record, finds the tree item, looks up the node by ID, and then sets the has-link flag
 * before the link itself. The flag decides whether the link is rebuilt or cleared to null.
 */
using System.Collections.Generic;
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Tree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class MapTreeLinkOperater : LinkOperater
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            // A record of any other parameter type fails the pattern match, and Redo then does
            // nothing.
            if (record is OperaterParameter.Tree.MapTreeLinkOperaterParam param)
            {
                param.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null && item is TreeBaseItem)
                {
                    var treeBaseItem = item as TreeBaseItem;
                    // FindNode takes a list of IDs. Only the first match is used, and an empty
                    // result leaves every node unchanged.
                    var lstNode = treeBaseItem.TreeBase.FindNode(new List<System.Guid>() { param.NodeID });
                    if (lstNode.Count > 0)
                    {
                        // The explicit cast requires the node's SwNode to be an SWElement; any
                        // other type throws InvalidCastException.
                        var element = (SWElement)lstNode[0].SwNode;
                        element.BlHasHyperlink = param.HasHyperLinkNew;
                        // When the flag is false, HyperLink is set to null, so turning the link
                        // off removes the stored link completely.
                        element.HyperLink = element.BlHasHyperlink ? base.GetNewData(param) : null;
                    }
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            if (record is OperaterParameter.Tree.MapTreeLinkOperaterParam param)
            {
                param.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null && item is TreeBaseItem)
                {
                    var treeBaseItem = item as TreeBaseItem;
                    var lstNode = treeBaseItem.TreeBase.FindNode(new List<System.Guid>() { param.NodeID });
                    if (lstNode.Count > 0)
                    {
                        var element = (SWElement)lstNode[0].SwNode;
                        element.BlHasHyperlink = param.HasHyperLinkOld;
                        // Undo mirrors Redo, using the old flag and GetOldData.
                        element.HyperLink = element.BlHasHyperlink ? base.GetOldData(param) : null;
                    }
                }
            }
        }
    }
}
