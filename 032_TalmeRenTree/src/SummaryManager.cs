/*
 * Keeps a tree's summary brackets in step across two stores: the SummaryGrid children, which every
 * lookup scans, and the SwMapTree.LstSwSummary data list, which adding and removing keep aligned
 * with the grid. Summaries are rebuilt from stored data by resolving child IDs, or built from the
 * selection, where each selected node brings its downward subtree and any summaries already inside
 * it. Membership compares NodeBase child IDs: "contained" summaries lie inside a node set,
 * "parent" summaries hold every node of it. Adding from a selection ends by raising the owner's
 * add-summary event with before and after snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.Tree.Interface;

using Rect = System.Windows.Rect;
using Visibility = System.Windows.Visibility;

namespace TalmeRen.Tree
{
    public class SummaryManager
    {
        private readonly TreeBase treeBase;

        public SummaryManager(TreeBase owner)
        {
            treeBase = owner;
        }

        internal SummaryNode FindSummaryNode(Guid nodeID)
        {
            // Returns the first grid summary whose data ID matches, or null when none does.
            return treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList().FirstOrDefault(node => node.SwSummaryNode.ID == nodeID);
        }

        internal void InitSummaryNode(List<SWSummaryNode> lstSwSummaryNode)
        {
            // The caller's list is sorted in place, so its order changes, and summaries with fewer
            // children are created first.
            Sort(lstSwSummaryNode);
            foreach (SWSummaryNode swSummaryNode in lstSwSummaryNode)
            {
                AddSummaryNode(swSummaryNode);
            }
        }

        internal void Sort(List<SWSummaryNode> lstSwSummaryNode)
        {
            // Negating y.CompareTo(x) gives the sign of x.CompareTo(y), so this sorts ascending by
            // child ID count: counts 3, 1, 2 become 1, 2, 3. List.Sort is not stable, so equal
            // counts may swap.
            lstSwSummaryNode.Sort((x, y) => -y.LstChildID.Count.CompareTo(x.LstChildID.Count));
        }

        internal void Sort(List<SummaryNode> lstSummaryNode)
        {
            // Same ascending order on live summaries; GetParentSummaryNodes relies on it to put
            // the enclosing summary with the fewest children first.
            lstSummaryNode.Sort((x, y) => -y.SwSummaryNode.LstChildID.Count.CompareTo(x.SwSummaryNode.LstChildID.Count));
        }

        private SummaryNode CreateSummaryNode(SWDirection direction, List<INodeSelectable> lstAllNode)
        {
            // Bounds cover every node the summary will hold, nested summaries included, and are
            // passed to RefreshLayout once the children are set.
            Rect rect = treeBase.GetBounds(lstAllNode);
            SWSummaryNode swSummaryNode = new SWSummaryNode()
            {
                DblWidth = SummaryNode.DefaultWidth,
            };
            SummaryNode summaryNode = new SummaryNode(swSummaryNode, treeBase);

            summaryNode.InitChildNode(lstAllNode);
            summaryNode.RefreshLayout(rect);
            // Registered last, so the new summary is already in the grid when the caller looks for
            // enclosing summaries.
            AddSummaryNode(summaryNode);

            return summaryNode;
        }

        internal void AddSummaryNode()
        {
            // lstSwSummary gathers the data of each summary created in this call;
            // dictBeAffectedSummary keeps, per existing summary ID, a clone taken before its first
            // change here.
            List<SWSummaryNode> lstSwSummary = new List<SWSummaryNode>();
            Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary = new Dictionary<Guid, SWSummaryNode>();
            List<List<INodeSelectable>> groupedNode = treeBase.GroupSubNodeBySelection();

            foreach (List<INodeSelectable> lstGrouped in groupedNode)
            {
                // The direction is read from the group's first node, so each group must be
                // non-empty.
                SWDirection direction = lstGrouped[0].SwNode.SwDirection;
                List<INodeSelectable> lstAllNode = new List<INodeSelectable>();
                List<INodeSelectable> lstAllSubNode = new List<INodeSelectable>();

                lstGrouped.ForEach(parentNode =>
                {
                    lstAllSubNode.Add(parentNode);
                    // Each selected node brings all its descendants in the Down direction, so a
                    // summary covers whole subtrees.
                    lstAllSubNode.AddRange((parentNode as NodeBase).GetAllChildNode(SWDirection.Down));
                });

                // A group is skipped when an existing summary holds exactly the same NodeBase IDs
                // with the same count, so repeating the command on one selection adds nothing.
                if (CheckSummaryNodeExist(lstAllSubNode))
                {
                    continue;
                }

                lstAllNode.AddRange(lstAllSubNode);
                // Summaries lying wholly inside the subtree become children of the new one,
                // nesting them.
                lstAllNode.AddRange(GetSummaryNodes(lstAllSubNode));

                SummaryNode summaryNode = CreateSummaryNode(direction, lstAllNode);
                lstSwSummary.Add(summaryNode.SwSummaryNode);

                // The new summary is already in the grid and holds every node of the set, so it
                // shows up here too; the inequality check keeps it from being added to itself.
                List<SummaryNode> lstParentSummur = GetParentSummaryNodes(lstAllSubNode);
                foreach (SummaryNode parentSummary in lstParentSummur)
                {
                    if (parentSummary != summaryNode)
                    {
                        // Only the first change to a summary is snapshotted, so when two groups
                        // touch it the stored clone is still its state from before this call.
                        if (!dictBeAffectedSummary.ContainsKey(parentSummary.SwSummaryNode.ID))
                        {
                            //记录原始状态
                            dictBeAffectedSummary.Add(parentSummary.SwSummaryNode.ID, parentSummary.SwSummaryNode.Clone(false) as SWSummaryNode);
                        }
                        parentSummary.AddChildNode(summaryNode);
                        parentSummary.RefreshLayout();
                    }
                }
            }

            // Raised once per call, even when every group was skipped and the new list is empty.
            InvokeAddSummaryEvent(lstSwSummary, dictBeAffectedSummary);
        }

        internal void AddSummaryNode(SummaryNode summaryNode)
        {
            // Data loaded through InitSummaryNode may already be in the model list; this check
            // keeps it from being added twice there.
            if (!treeBase.SwMapTree.LstSwSummary.Contains(summaryNode.SwSummaryNode))
            {
                treeBase.SwMapTree.LstSwSummary.Add(summaryNode.SwSummaryNode);
            }

            treeBase.SummaryGrid.Children.Add(summaryNode);
        }
        internal SummaryNode AddSummaryNode(SWSummaryNode swSummaryNode)
        {
            SummaryNode summaryNode = new SummaryNode(swSummaryNode, treeBase);

            //获取子节点
            List<INodeSelectable> lstSubNode = treeBase.FindNode(swSummaryNode.LstChildID);
            // Children are resolved from stored IDs through the owner; no layout refresh happens
            // here.
            summaryNode.InitChildNode(lstSubNode);
            AddSummaryNode(summaryNode);

            return summaryNode;
        }

        internal void UpdateSummaryNode(SWSummaryNode swSummaryNode)
        {
            SummaryNode summaryNode = FindSummaryNode(swSummaryNode.ID);

            if (summaryNode != null)
            {
                summaryNode.UpdateData(swSummaryNode);
            }
        }

        internal void RemoveSummaryNode(SummaryNode summaryNode)
        {
            // Removes from both the data list and the grid only when the summary is in the grid,
            // so a second removal does nothing.
            if (treeBase.SummaryGrid.Children.Contains(summaryNode))
            {
                treeBase.SwMapTree.LstSwSummary.Remove(summaryNode.SwSummaryNode);
                treeBase.SummaryGrid.Children.Remove(summaryNode);
            }
        }

        /// <summary>
        /// 刷新节点列表父级的汇总节点布局
        /// </summary>
        internal void RefreshSummaryNodes(List<INodeSelectable> lstSubNode)
        {
            // Enclosing summaries come back sorted by ascending child count, so those with fewer
            // children are refreshed first.
            List<SummaryNode> lstSummaryNode = GetParentSummaryNodes(lstSubNode);
            foreach (SummaryNode summaryNode in lstSummaryNode)
            {
                summaryNode.RefreshLayout();
            }
        }

        internal void RefreshAllSummaryNodes()
        {
            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();

            if (lstAllSummaryNode.Count > 0)
            {
                Sort(lstAllSummaryNode);
                lstAllSummaryNode.ForEach(summaryNode => summaryNode.RefreshLayout());
            }
        }

        #region 数据接口

        /// <summary>
        /// 查找节点及其子节点范围内的汇总节点
        /// </summary>
        public List<SummaryNode> GetSummaryNodes(NodeBase subNode)
        {
            List<INodeSelectable> lstSubNode = new List<INodeSelectable> { subNode };
            // The node plus its whole Down subtree is the set that returned summaries must lie
            // within.
            lstSubNode.AddRange(subNode.GetAllChildNode(SWDirection.Down));
            return GetSummaryNodes(lstSubNode);
        }

        public List<SummaryNode> GetSummaryNodes(List<INodeSelectable> lstSubNode)
        {
            List<SummaryNode> lstParentSummary = new List<SummaryNode>();
            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();
            List<Guid> lstSubNodeID;

            foreach (SummaryNode summaryNode in lstAllSummaryNode)
            {
                lstSubNodeID = summaryNode.LstChildNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
                // A summary qualifies when each of its NodeBase child IDs is in the set: children
                // {A, B} against set {A, B, C} qualifies, and a summary with no NodeBase children
                // always does, since All on an empty list is true.
                if (lstSubNodeID.All(c => lstSubNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c)))
                {
                    lstParentSummary.Add(summaryNode);
                }
            }

            return lstParentSummary;
        }

        /// <summary>
        /// 获取已经更新的节点汇总内容
        /// </summary>
        internal void GetUpdateSummaryByNewSubNode(INodeSelectable currentSubNode, INodeSelectable newSubNode, List<SWSummaryNode> lstOldBeAffected, List<SWSummaryNode> lstNewBeAffected)
        {
            List<INodeSelectable> lstNewSubNode = new List<INodeSelectable>();
            lstNewSubNode.Add(newSubNode);

            GetUpdateSummaryByNewSubNode(currentSubNode, lstNewSubNode, lstOldBeAffected, lstNewBeAffected);
        }

        internal void GetUpdateSummaryByNewSubNode(INodeSelectable currentSubNode, List<INodeSelectable> lstNewSubNode, List<SWSummaryNode> lstOldBeAffected, List<SWSummaryNode> lstNewBeAffected)
        {
            //当前归属的父汇总节点
            List<SummaryNode> lstSummary = GetParentSummaryNodes(currentSubNode);

            // For each summary enclosing currentSubNode, a detached clone goes to lstOldBeAffected
            // before the new nodes are added, and the live data object goes to lstNewBeAffected
            // after, so the two lists line up by index.
            foreach (SummaryNode summaryNode in lstSummary)
            {
                //记录原来的状态
                lstOldBeAffected.Add(summaryNode.SwSummaryNode.Clone(false) as SWSummaryNode);

                foreach (INodeSelectable node in lstNewSubNode)
                {
                    summaryNode.AddChildNode(node);
                }
                // This is the summary's own data object, not a copy, so later edits to the summary
                // show in this entry.
                lstNewBeAffected.Add(summaryNode.SwSummaryNode);
            }
        }

        /// <summary>
        /// 查找节点的父汇总节点
        /// </summary>
        internal List<SummaryNode> GetParentSummaryNodes(INodeSelectable subNode)
        {
            List<INodeSelectable> lstSubNode = new List<INodeSelectable>();
            lstSubNode.Add(subNode);

            return GetParentSummaryNodes(lstSubNode);
        }

        internal List<SummaryNode> GetParentSummaryNodes(List<INodeSelectable> lstSubNode)
        {
            List<SummaryNode> lstParentSummary = new List<SummaryNode>();
            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();
            List<Guid> lstSubNodeID;

            foreach (SummaryNode summaryNode in lstAllSummaryNode)
            {
                lstSubNodeID = lstSubNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
                // The reverse of GetSummaryNodes: every node of the set must be among the
                // summary's children, so set {A} qualifies children {A, B}. An empty set matches
                // every summary.
                if (lstSubNodeID.All(c => summaryNode.LstChildNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c)))
                {
                    lstParentSummary.Add(summaryNode);
                }
            }
            // Ascending order puts the closest enclosing summary, the one with the fewest
            // children, first.
            Sort(lstParentSummary);

            return lstParentSummary;
        }

        internal SummaryNode GetSummaryNodeBySubNode(NodeBase subNode)
        {
            SummaryNode rstSummury = null;
            List<Guid> lstSubNodeID = new List<Guid>();
            lstSubNodeID.Add(subNode.SwNode.ID);

            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();
            // The grid is not sorted here, so the first summary in grid order that holds the node
            // wins; null if none does.
            foreach (SummaryNode summaryNode in lstAllSummaryNode)
            {
                if (lstSubNodeID.All(c => summaryNode.LstChildNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c)))
                {
                    rstSummury = summaryNode;
                    break;
                }
            }
            return rstSummury;
        }

        internal bool CheckSummaryNodeExist(List<INodeSelectable> lstSubNode)
        {
            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();
            List<Guid> lstSubNodeID;
            foreach (SummaryNode summaryNode in lstAllSummaryNode)
            {
                lstSubNodeID = lstSubNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
                // Besides containing every ID, the summary must have as many NodeBase children as
                // the set, so set {A, B} matches a summary over {A, B} but not one over {A, B, C}.
                if (lstSubNodeID.All(c => summaryNode.LstChildNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c)) && lstSubNode.OfType<NodeBase>().Count() == summaryNode.LstChildNode.OfType<NodeBase>().Count())
                {
                    if (Check(lstSubNode, summaryNode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        internal List<SummaryNode> RemoveSameOfSummary()
        {
            List<SummaryNode> lstData = new List<SummaryNode>();
            List<SummaryNode> lstAllSummaryNode = treeBase.SummaryGrid.Children.OfType<SummaryNode>().ToList();
            Sort(lstAllSummaryNode);
            // Iteration runs over a snapshot list, so removing from the grid inside the loop is
            // harmless. With two equal summaries S1 and S2: at S1, S2 is unrecorded, so S1 is
            // recorded and removed; at S2, its only partner S1 is recorded, so S2 stays.
            foreach (SummaryNode summaryOne in lstAllSummaryNode)
            {
                foreach (SummaryNode summaryTwo in lstAllSummaryNode)
                {
                    if (!lstData.Contains(summaryTwo) && summaryOne != summaryTwo && Equals(summaryOne, summaryTwo))
                    {
                        lstData.Add(summaryOne);
                        RemoveSummaryNode(summaryOne);
                    }
                }
            }
            return lstData;
        }

        internal bool Check(List<INodeSelectable> lstSubNode, SummaryNode summaryNode)
        {
            List<Guid> lstSubNodeID = lstSubNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
            if (lstSubNodeID.All(c => summaryNode.LstChildNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c)) && lstSubNode.OfType<NodeBase>().Count() == summaryNode.LstChildNode.OfType<NodeBase>().Count())
            { return true; }
            return false;
        }

        internal bool Equals(SummaryNode summaryNode1, SummaryNode summaryNode2)
        {
            List<Guid> listKey1 = summaryNode1.LstChildNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
            List<Guid> listKey2 = summaryNode2.LstChildNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
            // Equal when both NodeBase child ID lists have the same length and each ID of the
            // first is in the second. Called unqualified with two SummaryNode arguments, this
            // overload is chosen over the static object.Equals(object, object).
            if (listKey1.All(c => listKey2.Any(s => s == c)) && listKey1.Count == listKey2.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 触发添加汇总事件
        /// </summary>
        /// <param name="lstSwSummary">当次选中的产生的新汇总节点</param>
        /// <param name="dictBeAffectedSummary">当次影响的汇总节点</param>
        private void InvokeAddSummaryEvent(List<SWSummaryNode> lstSwSummary, Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary)
        {
            List<SWSummaryNode> lstOldBeAffected = new List<SWSummaryNode>();
            List<SWSummaryNode> lstNewBeAffected = new List<SWSummaryNode>();

            foreach (var summary in dictBeAffectedSummary)
            {
                lstOldBeAffected.Add(summary.Value);
            }

            // New states are looked up now, so a summary no longer in the grid keeps its old entry
            // but has no new one.
            foreach (var summary in dictBeAffectedSummary)
            {
                SummaryNode summaryNode = FindSummaryNode(summary.Key);

                if (summaryNode != null)
                {
                    lstNewBeAffected.Add(summaryNode.SwSummaryNode);
                }
            }

            treeBase.OnAddSummaryNode(lstSwSummary, lstOldBeAffected, lstNewBeAffected);
        }

        internal void Hidden(List<INodeSelectable> lstSubNode)
        {
            // Hides every summary lying wholly inside the set, then lays out all summaries again.
            List<SummaryNode> lstSummaryNode = GetSummaryNodes(lstSubNode);
            lstSummaryNode.ForEach(summary =>
            {
                summary.Visibility = Visibility.Hidden;
            });
            RefreshAllSummaryNodes();
        }

        internal void Show(List<INodeSelectable> lstSubNode)
        {
            List<SummaryNode> lstSummaryNode = GetSummaryNodes(lstSubNode);
            // Along with the summaries inside the set, each node's first enclosing summary in grid
            // order is made visible again.
            foreach (NodeBase subNode in lstSubNode.OfType<NodeBase>())
            {
                SummaryNode summary = GetSummaryNodeBySubNode(subNode);
                if (summary != null)
                {
                    summary.Visibility = Visibility.Visible;
                }
            }
            foreach (SummaryNode summaryNode in lstSummaryNode)
            {
                summaryNode.Visibility = Visibility.Visible;
            }
            RefreshAllSummaryNodes();
        }
        #endregion

    }
}
