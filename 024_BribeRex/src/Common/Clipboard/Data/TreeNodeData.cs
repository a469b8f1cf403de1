/*
 * Copies selected mind-map nodes into the clipboard as one node-list info, together with the
 * summaries and relation lines that touch their subtrees, and pastes that info back. If the
 * selection includes the root, copying is handed to MapTreeData so the whole tree is copied.
 * Selected summaries or relation lines that were not already copied with their nodes become plain
 * second-level nodes that hold their text. Paste merges the nodes into a selected tree. With
 * nothing selected, it turns each copied top node into its own tree element, carrying only the
 * relations and summaries that fall entirely inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BribeRex.Designer.DesignerItems;

using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Enumerates;
using TalmeRen.Tree;
using TalmeRen.Tree.Interface;
using TalmeRen.Entity.Node;

namespace BribeRex.Common.Clipboard.Data
{
    public class TreeNodeData : ClipboardData
    {
        /// <summary>
        /// Only the first designer item is examined, and it is read as a TreeBaseItem. Returns true
        /// when the tree has any selection, whether loose nodes or the whole tree were copied.
        /// Returns false and stores nothing when there is no selection.
        /// </summary>
        public static bool Copy(List<DesignerItem> lstDesignerItem)
        {
            bool isCopyed = false;
            var treeItem = lstDesignerItem[0] as TreeBaseItem;
            var selectionByParent = treeItem.SelectionByParent;
            if (selectionByParent.Count > 0 || treeItem.AllSelection.Count>0)
            {
                //当选中的选区中不包含根节点时
                if (!treeItem.IsSelectedRootNode())
                {
                    //先创建数据结构，该结构是将当前选中要复制对象组合在一起的一个结构，该结构可直接复制节点
                    List<INodeSelectable> lstAllSubNode = new List<INodeSelectable>();
                    SWNodeListInfo swInfo = new SWNodeListInfo
                    {
                        SwBranchStyle = ((SWMapTree)treeItem.SwElement).SwBranchStyle,
                        SwMapTreeStyle = ((SWMapTree)treeItem.SwElement).SwMapTreeStyle
                    };

                    //先复制子付节点
                    selectionByParent.ForEach(subNode =>
                    {

                        //复制的节点需要处理节点备注的显示状态
                        var tempSwMapTreeNode = subNode.SwMapTreeNode.Clone(false) as SWMapTreeNode;
                        tempSwMapTreeNode.HiddenRemark(true);
                        swInfo.LstSwMapTreeNode.Add(tempSwMapTreeNode);
                        // Every copied top node stores the same point, the tree's root location,
                        // under its own ID.
                        ServiceRegistry.Clipboard.DictOriginalPoint.Add(tempSwMapTreeNode.ID, treeItem.GetRootNodeLocation());

                        //收集选中的节点
                        lstAllSubNode.Add(subNode);
                        //收集选中子付节点的所有子节点
                        lstAllSubNode.AddRange(subNode.GetAllChildNode(SWDirection.All));
                    });

                    //拷贝相关的摘要
                    treeItem.TreeBase.SummaryManager.GetSummaryNodes(lstAllSubNode).ForEach(summaryNode =>
                    {
                        // Summaries are looked up against the full list of selected nodes and all
                        // their descendants, so a summary on a deep child is copied along with its
                        // ancestor.
                        swInfo.LstSwSummaryNode.Add(summaryNode.SwSummaryNode.Clone(false) as SWSummaryNode);
                    });

                    //拷贝相关的关系线
                    treeItem.TreeBase.RelationManager.GetRelationNodes(lstAllSubNode).ForEach(relationNode =>
                    {
                        // Relation lines are gathered the same way from the selected nodes and
                        // their descendants.
                        swInfo.LstSwRelationNode.Add(relationNode.SwRelationNode.Clone(false) as SWRelationNode);
                    });

                    //再复制其他选中的摘要与关系线
                    foreach (INodeSelectable selection in treeItem.AllSelection)
                    {

                        //如果选中的是摘要，那么当摘要没有包括在节点中，就将摘要转换为节点单独加入进去
                        if (selection is SummaryNode)
                        {
                            // A selected summary that is already in the list by ID is skipped.
                            // Otherwise its text becomes a new node. The Count check only
                            // short-cuts the test, since Any is false on an empty list anyway.
                            if (swInfo.LstSwSummaryNode.Count <= 0 || !swInfo.LstSwSummaryNode.Any(swSummaryNode => swSummaryNode.ID == selection.SwNode.ID))
                            {
                                SWMapTreeNode swMapTreeSubNode = ConvertNode(treeItem, (selection as SummaryNode).SwSummaryNode.StrContent);
                                swInfo.LstSwMapTreeNode.Add(swMapTreeSubNode);
                                ServiceRegistry.Clipboard.DictOriginalPoint.Add(swMapTreeSubNode.ID, treeItem.GetRootNodeLocation());
                            }
                        }
                        else if (selection is RelationNode)
                        {
                            // Same rule for a selected relation line: its text becomes a loose
                            // node only if the line was not already copied with the nodes.
                            if (swInfo.LstSwRelationNode.Count <= 0 || !swInfo.LstSwRelationNode.Any(swRelationNode => swRelationNode.ID == selection.SwNode.ID))
                            {
                                SWMapTreeNode swMapTreeSubNode = ConvertNode(treeItem, (selection as RelationNode).SwRelationNode.StrContent); ;
                                swInfo.LstSwMapTreeNode.Add(swMapTreeSubNode);
                                ServiceRegistry.Clipboard.DictOriginalPoint.Add(swMapTreeSubNode.ID, treeItem.GetRootNodeLocation());
                            }
                        }
                    }

                    //最后将获取到的节点数据信息装箱
                    TreeNodeData treeNodeData = new TreeNodeData
                    {
                        Data = swInfo
                    };
                    // One clipboard entry holds all nodes, summaries and relations, and the
                    // current page is registered with index 1, as in MapTreeData.
                    ServiceRegistry.Clipboard.LstClipboardData.Add(treeNodeData);
                    ServiceRegistry.Clipboard.DictClipboardIndex.Add(ServiceRegistry.DesignerPage.SwPage.Guid, 1);
                }// 如果选中的节点中包含有根节点，就执行图的复制
                else
                {
                    // A selection that includes the root copies the whole tree instead of loose
                    // nodes.
                    MapTreeData.Copy(treeItem);
                }
                // Set on both branches, so any non-empty selection counts as copied.
                isCopyed = true;
            }
            return isCopyed;
        }

        //将选中的摘要或者关系线转换为节点
        private static SWMapTreeNode ConvertNode(TreeBaseItem treeBase, string content)
        {
            // Only mind maps produce a node; for any other tree type the method returns null.
            SWMapTreeNode swMapTreeNode = null;
            switch (treeBase.TreeBase.SwMapTree.SwElementType)
            {
                case SWElementType.MindMap:
                    swMapTreeNode = new SWMindMapSubNode();
                    break;
            }
            if (swMapTreeNode != null)
            {
                // Level 2 places the converted text directly under the root. The node style comes
                // from the tree's map style, and the font size is the default for the node type,
                // written into the Run below.
                swMapTreeNode.IntLevel = 2;
                var size = MapTreeStyleManager.GetDefaultFontSize(swMapTreeNode.SwNodeType);
                MapTreeStyleManager.SetNodeStyle(treeBase.TreeBase.SwMapTree.SwMapTreeStyle, swMapTreeNode);
                // The content is escaped before it is concatenated into the XAML, so markup
                // characters in the text stay plain text.
                swMapTreeNode.SwText.StrDocument = "<FlowDocument PagePadding =\"5,0,5,0\" AllowDrop=\"True\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph><Run FontSize =\"" + size.ToString() + "\" xml:lang=\"zh-cn\">" + System.Security.SecurityElement.Escape(content) + "</Run></Paragraph></FlowDocument>";
            }
            return swMapTreeNode;
        }

        public static void Paste(int pasteIndex)
        {
            // With a tree item selected, the copied list is merged into that tree: under the root
            // when the root is selected or no nodes are selected, otherwise under the selected
            // nodes.
            if (ServiceRegistry.Selection.Count > 0 && ServiceRegistry.Selection[0] is TreeBaseItem)
            {
                var treeItem = ServiceRegistry.Selection[0] as TreeBaseItem;
                if (treeItem.IsSelectedRootNode() || treeItem.SelectionByParent.Count == 0)
                {
                    var nodeInfo = (ServiceRegistry.Clipboard.LstClipboardData[0] as TreeNodeData)?.Data as SWNodeListInfo;
                    treeItem.TreeBase.AddNodesToRoot(nodeInfo);

                }
                else
                {
                    var nodeInfo = (ServiceRegistry.Clipboard.LstClipboardData[0] as TreeNodeData)?.Data as SWNodeListInfo;
                    treeItem.TreeBase.AddNodeToSelection(nodeInfo);
                }
            }
            //如果不是则一定复制的是数据节点
            else
            {
                // With nothing selected, each copied top node becomes a separate tree element; a
                // selection that is not a tree item leaves this method doing nothing.
                if (ServiceRegistry.Selection.Count == 0)
                {
                    List<SWElement> lstPaste = new List<SWElement>();
                    SWNodeListInfo nodeInfo = (ServiceRegistry.Clipboard.LstClipboardData[0] as TreeNodeData)?.Data as SWNodeListInfo;
                    nodeInfo.LstSwMapTreeNode.ForEach(swMapTreeNode =>
                    {
                        SWMapTreeNode subNode = swMapTreeNode.Clone(false) as SWMapTreeNode;
                        // The tree is built from the cloned node with the styles saved at copy
                        // time.
                        SWMapTree swMapTree = SWMapTree.TransformNode(subNode, nodeInfo.SwMapTreeStyle, nodeInfo.SwBranchStyle);

                        //筛选相关的关系线
                        List<Guid> subNodeID = subNode.GetAllID();
                        foreach (SWRelationNode relation in nodeInfo.LstSwRelationNode)
                        {
                            // A relation is kept only if both its start and end IDs lie in this
                            // node's subtree. For example, a line from a child to a grandchild is
                            // kept, while a line into another copied subtree is dropped.
                            if (new List<Guid>() { relation.StartNodeID, relation.EndNodeID }.All(tempId => subNodeID.Any(tempNodeId => tempNodeId == tempId)))
                            {
                                swMapTree.LstSwRelation.Add(relation.Clone(false) as SWRelationNode);
                            }
                        }

                        // Removing the top node's own ID leaves only its descendants, so a node
                        // with no children skips the summary check.
                        subNodeID.Remove(subNode.ID);
                        //如果该节点含有子付节点，在将相关的摘要取出来，加入进去
                        if (subNodeID.Count > 0)
                        {
                            foreach (var summary in nodeInfo.LstSwSummaryNode)
                            {
                                List<Guid> summaryNodeParent = new List<Guid>();
                                foreach (var nodeID in summary.LstChildID)
                                {
                                    // IDs in a summary's child list that belong to other copied
                                    // summaries are ignored, so only the ordinary nodes it covers
                                    // must lie in this subtree.
                                    if (!nodeInfo.LstSwSummaryNode.Any(summaryNode => summaryNode.ID == nodeID))
                                    {
                                        summaryNodeParent.Add(nodeID);
                                    }
                                }
                                // All is true on an empty list, so a summary whose children are
                                // only other summaries is kept.
                                if (summaryNodeParent.All(id => subNodeID.Any(summaryID => summaryID == id)))
                                {
                                    swMapTree.LstSwSummary.Add(summary.Clone(false) as SWSummaryNode);
                                }
                            }
                        }
                        //最后将相关的元素添加进来
                        lstPaste.Add(swMapTree);
                    });
                    Dictionary<Guid, DesignerItem> dicPasteItem = new Dictionary<Guid, DesignerItem>();
                    //把粘贴的元素装配到页面中去
                    ElementData.PasteItem(pasteIndex, dicPasteItem, lstPaste);
                    ServiceRegistry.Clipboard.CreateItem(dicPasteItem);
                }
            }
        }
    }
}
