/*
 * Represents a mind-map node below the root; its children sit in LstSubNode, so each node heads a
 * subtree. Its methods walk that subtree depth-first: UpdateLevel and UpdateDirection push a value
 * down, GetRemarkInNode and HiddenRemark collect or hide remarks, ResetNodeID renews every ID
 * while repairing summary and relation references, and GetAllID lists IDs in pre-order. Clone
 * copies the whole subtree and points each copied child's ParentID at its new parent. ToRootNode
 * relevels the subtree from 0 before SWMapTree.TransformNode makes the node a tree root.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Entity.Elements.NodeTree.MindMap
{
    /// <summary>
    /// 思维导图子节点
    /// </summary>
    public class SWMindMapSubNode : SWMapTreeNode
    {
        public SWMindMapSubNode()
        {
            // Subnodes carry the SWMindMapTree element type, which is the value
            // SWMapTree.TransformNode checks before treating a node as a mind-map subnode.
            SwElementType = SWElementType.SWMindMapTree;
        }

        private List<SWMindMapSubNode> lstSubNode;

        public List<SWMindMapSubNode> LstSubNode
        {
            get
            {
                // The list is created on first read, so the recursive walks below need no null
                // checks. Clone reads the field instead, so a node whose list was never read still
                // has a null list in its copy.
                if (lstSubNode == null)
                {
                    lstSubNode = new List<SWMindMapSubNode>();
                }
                return lstSubNode;
            }
            set
            {
                lstSubNode = value;
                RaisePropertyChanged("LstSubNode");
            }
        }

        /// <summary>
        /// 重设节点层级
        /// </summary>
        /// <param name="level"></param>
        public void UpdateLevel(int level)
        {
            // Levels rise by one per generation. UpdateLevel(0) gives direct children 1 and
            // grandchildren 2, which the IntLevel setter in SWNodeBase maps to MainNode, SubNode
            // and Branch.
            IntLevel = level;
            foreach (var item in LstSubNode)
            {
                item.IntLevel = IntLevel + 1;
                item.UpdateLevel(item.IntLevel);
            }
        }

        /// <summary>
        /// 重设节点方向
        /// </summary>
        /// <param name="direction"></param>
        public void UpdateDirection(SWDirection direction)
        {
            // Every node in the subtree ends with the same direction; TransformNode relies on this
            // to move whole subtrees to the right side.
            SwDirection = direction;
            foreach (var item in LstSubNode)
            {
                item.SwDirection = direction;
                item.UpdateDirection(direction);
            }
        }

        /// <summary>
        /// 转换为根节点
        /// </summary>
        /// <returns></returns>
        public override SWMapTreeNode ToRootNode()
        {
            // Relevels this node and its subtree in place to 0, 1, 2, and so on before copying, so
            // the original node's levels change too. The copy comes from SWMapTreeNode.Clone with
            // newID false.
            UpdateLevel(0);
            var swRootNode = (SWMapTreeNode)base.Clone(false);
            return swRootNode;
        }

        /// <summary>
        /// 获取该节点当前所使用的备注
        /// </summary>
        /// <returns></returns>
        public override List<SWNodeRemark> GetRemarkInNode()
        {
            List<SWNodeRemark> lstSwRemark = new List<SWNodeRemark>();
            GetRemarkInNode(lstSwRemark);
            return lstSwRemark;
        }

        /// <summary>
        /// A pre-order walk that appends to one shared list. A node adds its remark only when
        /// HasRemark is set and SwRemark is not null; its children are visited either way.
        /// </summary>
        private void GetRemarkInNode(List<SWNodeRemark> lstSwRemark)
        {
            if (HasRemark && SwRemark != null)
            {
                lstSwRemark.Add(SwRemark);
            }
            LstSubNode.ForEach(item =>
            {
                item.GetRemarkInNode(lstSwRemark);
            });
        }

        /// <summary>
        /// 隐藏备注
        /// </summary>
        /// <param name="newRemarkID"></param>
        public override void HiddenRemark(bool newRemarkID = false)
        {
            HiddenRemarks(newRemarkID);
        }


        /// <summary>
        /// Runs the base HiddenRemark for this node, then recurses through this private method
        /// rather than the override, so each node in the subtree is handled once.
        /// </summary>
        private void HiddenRemarks(bool newRemarkID = false)
        {
            base.HiddenRemark(newRemarkID);
            LstSubNode.ForEach(item =>
            {
                item.HiddenRemarks(newRemarkID);
            });
        }

        /// <summary>
        /// 重设节点ID
        /// </summary>
        /// <param name="lstSummaryNode"></param>
        /// <param name="lstRelationNode"></param>
        public void ResetNodeID(List<SWSummaryNode> lstSummaryNode, List<SWRelationNode> lstRelationNode)
        {
            // The old ID is kept so that references to it can be swapped. Each summary listing it
            // has the old ID removed and the new one appended at the end of LstChildID. Each
            // relation has its start ID replaced, or, when the start doesn't match, its end ID.
            var id = this.ID;
            this.ID = Guid.NewGuid();
            foreach (var item in lstSummaryNode)
            {
                if (item.LstChildID.Contains(id))
                {
                    item.LstChildID.Remove(id);
                    item.LstChildID.Add(this.ID);
                }
            }
            foreach (var item in lstRelationNode)
            {
                if (item.StartNodeID == id)
                {
                    item.StartNodeID = this.ID;
                }
                else if (item.EndNodeID == id)
                {
                    item.EndNodeID = this.ID;
                }
            }
            // Children are renewed after their parent, so every node in the subtree receives a new
            // ID.
            foreach (var item in LstSubNode)
            {
                item.ResetNodeID(lstSummaryNode, lstRelationNode);
            }
        }

        /// <summary>
        /// 获取所有ID值
        /// </summary>
        /// <returns></returns>
        public override List<Guid> GetAllID()
        {
            // Returns IDs in pre-order: a node A with children B (which has child C) and D returns
            // [A, B, C, D]. SWMindMapTree.Clone pairs old and new IDs by this order, so both trees
            // must be walked the same way.
            List<Guid> lstID = new List<Guid>();
            lstID.Add(this.ID);
            foreach (var item in LstSubNode)
            {
                lstID.AddRange(item.GetAllID());
            }
            return lstID;
        }

        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWMindMapSubNode;
            if (swElement != null)
            {
                // Text, remark and media are cloned with the same newID, so editing the copy
                // leaves the source unchanged. A null text or remark stays null.
                swElement.SwText = SwText != null ? SwText.Clone(newID) as SWText : null;
                swElement.SwRemark = SwRemark != null ? SwRemark.Clone(newID) as SWNodeRemark : null;
                if (LstSwMedia != null)
                {
                    swElement.LstSwMedia = new ObservableCollection<SWMedia>();
                    foreach (var item in LstSwMedia)
                    {
                        swElement.LstSwMedia.Add(item.Clone(newID) as SWMedia);
                    }
                }
                // The new ID is set before the children are cloned, so they receive it as their ParentID.
                swElement.SetANewID(newID);
                if (lstSubNode != null)
                {
                    // A new list is built so the clone owns its children. When the source field is
                    // null, the memberwise copy keeps null.
                    swElement.lstSubNode = new List<SWMindMapSubNode>();
                    foreach (var item in this.lstSubNode)
                    {
                        var subNode = item.Clone(newID) as SWMindMapSubNode;
                        if (subNode != null)
                        {
                            subNode.ParentID = swElement.ID;
                        }
                        swElement.lstSubNode.Add(subNode);
                    }
                }
            }
            return swElement;

        }
    }
}
