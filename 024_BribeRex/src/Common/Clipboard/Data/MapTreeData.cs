/*
 * Copies a whole mind-map tree to the shared clipboard and pastes it back, either as nodes merged
 * into a selected tree or as an ordinary page element. Copy stores a clone of the tree with its
 * remarks hidden. It records the root node's location under the clone's ID and registers the
 * current page in the clipboard index. Paste reads the first clipboard entry, clones it again, and
 * packs its root node, summaries and relation lines into a node-list info that takes the target
 * tree's styles.
 */
using System;
using System.Collections.Generic;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Node;
using System.Windows;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.Common.Clipboard.Data
{
    public class MapTreeData : ClipboardData
    {
        public List<SWSummaryNode> LstSwSummaryNode = new List<SWSummaryNode>();

        /// <summary>
        /// Always returns true once the entry, its origin point and the page index have been added.
        /// </summary>
        public static bool Copy(TreeBaseItem treeItem)
        {
            MapTreeData mapTreeData = new MapTreeData
            {
                Data = treeItem.SwElement.Clone(false)
            };

            ((SWMapTree)mapTreeData.Data).HiddenRemark(true);
            ServiceRegistry.Clipboard.LstClipboardData.Add(mapTreeData);
            // The origin is keyed by the copied tree's ID, the same kind of key TreeNodeData uses
            // for each copied node.
            ServiceRegistry.Clipboard.DictOriginalPoint.Add(((SWMapTree)mapTreeData.Data).ID, treeItem.GetRootNodeLocation());
            ServiceRegistry.Clipboard.DictClipboardIndex.Add(ServiceRegistry.DesignerPage.SwPage.Guid, 1);
            return true;
        }

        public static void Paste(int pasteIndex)
        {
            // Only a selected tree item receives the copy as nodes; any other selection, or none,
            // falls back to ElementData's element paste with the same index.
            if (ServiceRegistry.Selection.Count > 0 && ServiceRegistry.Selection[0] is TreeBaseItem)
            {
                TreeBaseItem treeItem = ServiceRegistry.Selection[0] as TreeBaseItem;
                MapTreeData mapTreeData = ServiceRegistry.Clipboard.LstClipboardData[0] as MapTreeData;
                SWNodeListInfo swInfo = new SWNodeListInfo
                {
                    SwBranchStyle = ((SWMapTree)treeItem.SwElement).SwBranchStyle,
                    SwMapTreeStyle = ((SWMapTree)treeItem.SwElement).SwMapTreeStyle
                };

                // The clipboard entry is cloned before use, and ToNode turns the clone's root into
                // the single top node of the list.
                SWMapTree swMapTree = (mapTreeData.Data as SWMapTree).Clone(false) as SWMapTree;
                swInfo.LstSwMapTreeNode.Add(swMapTree.ToNode());

                swMapTree.LstSwSummary.ForEach(swSummary =>
                {
                    swInfo.LstSwSummaryNode.Add(swSummary.Clone(false) as SWSummaryNode);
                });

                swMapTree.LstSwRelation.ForEach(swRelation =>
                {
                    swInfo.LstSwRelationNode.Add(swRelation.Clone(false) as SWRelationNode);
                });

                // A selected root, or no selected nodes, puts the copied nodes under the root;
                // otherwise they go under the current node selection.
                if (treeItem.IsSelectedRootNode() || treeItem.Selection.Count == 0)
                {
                    treeItem.TreeBase.AddNodesToRoot(swInfo);
                }
                else
                {
                    treeItem.TreeBase.AddNodeToSelection(swInfo);
                }
            }
            else
            {
                ElementData.Paste(pasteIndex);
            }
        }
    }
}
