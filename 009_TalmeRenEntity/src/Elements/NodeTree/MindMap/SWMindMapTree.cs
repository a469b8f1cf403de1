/*
 * Models a mind map as a root node with left and right lists of SWMindMapSubNode subtrees, plus
 * summaries and relation lines from SWMapTree. HiddenRemark hides remarks on the root and then on
 * every subtree on both sides. ToNode folds the tree back into one subnode that carries the root's
 * content and has both side lists as its children. Clone deep-copies the root, both sides, the
 * summaries and the relations. When new IDs are requested, it also maps each old node and summary
 * ID to its copy and rewrites the copied summaries' child lists and the relations' end points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.Entity.Elements.NodeTree.MindMap
{
    /// <summary>
    /// 思维导图
    /// </summary>
    public class SWMindMapTree : SWMapTree
    {
        /// <summary>
        /// One list per side of the root. Both are created on first read, and their setters raise
        /// no PropertyChanged.
        /// </summary>
        private List<SWMindMapSubNode> lstLeftSubNode;

        private List<SWMindMapSubNode> lstRightSubNode;

        /// <summary>
        /// 思维导图
        /// </summary>
        public SWMindMapTree()
        {
            SwElementType = Enumerates.SWElementType.SWMindMapTree;
            StrTypeName = "思维导图";
        }

        /// <summary>
        /// 左侧子节点集合
        /// </summary>
        public List<SWMindMapSubNode> LstLeftSubNode
        {
            get
            {
                if (lstLeftSubNode == null)
                {
                    lstLeftSubNode = new List<SWMindMapSubNode>();
                }
                return lstLeftSubNode;
            }
            set
            {
                lstLeftSubNode = value;
            }
        }

        /// <summary>
        /// 右侧子节点集合
        /// </summary>
        public List<SWMindMapSubNode> LstRightSubNode
        {
            get
            {
                if (lstRightSubNode == null)
                {
                    lstRightSubNode = new List<SWMindMapSubNode>();
                }
                return lstRightSubNode;
            }
            set
            {
                lstRightSubNode = value;
            }
        }

        public override void HiddenRemark(bool newRemarkID = false)
        {
            base.HiddenRemark(newRemarkID);
            // The left side is processed first, then the right. Each subnode's HiddenRemark
            // handles its own descendants.
            LstLeftSubNode.ForEach(item =>
            {
                item.HiddenRemark(newRemarkID);
            });
            LstRightSubNode.ForEach(item =>
            {
                item.HiddenRemark(newRemarkID);
            });
        }

        public override Entity.Elements.NodeTree.SWMapTreeNode ToNode()
        {
            // The root's text, remark and media are cloned with new IDs. The side subtrees are
            // added as the same instances, left before right, so the returned node shares its
            // children with this tree, and their levels and directions are left unchanged.
            var swNode = new SWMindMapSubNode();
            swNode.SwText = RootNode.SwText != null ? RootNode.SwText.Clone(true) as Text.SWText : null;
            swNode.SwRemark = RootNode.SwRemark != null ? RootNode.SwRemark.Clone(true) as SWNodeRemark : null;
            if (RootNode.LstSwMedia != null)
            {
                swNode.LstSwMedia = new System.Collections.ObjectModel.ObservableCollection<Media.SWMedia>();
                foreach (var item in RootNode.LstSwMedia)
                {
                    swNode.LstSwMedia.Add(item.Clone(true) as Media.SWMedia);
                }
            }
            swNode.ShowRemark = RootNode.ShowRemark;
            swNode.HasRemark = RootNode.HasRemark;
            swNode.StrFillColor = RootNode.StrFillColor;
            swNode.StrStrokeColor = RootNode.StrStrokeColor;
            swNode.IntStrokeThickness = RootNode.IntStrokeThickness;
            swNode.LstSubNode.AddRange(LstLeftSubNode);
            swNode.LstSubNode.AddRange(LstRightSubNode);
            return swNode;
        }

        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWMindMapTree;
            if (swElement != null)
            {
                // The side lists below are read through their fields, so a list that was never
                // created stays null in the copy.
                swElement.RootNode = RootNode != null ? RootNode.Clone(newID) as SWMapTreeNode : null;
                if (lstLeftSubNode != null)
                {
                    swElement.lstLeftSubNode = new List<SWMindMapSubNode>();
                    foreach (var item in this.lstLeftSubNode)
                    {
                        swElement.lstLeftSubNode.Add(item.Clone(newID) as SWMindMapSubNode);
                    }
                }
                if (lstRightSubNode != null)
                {
                    swElement.lstRightSubNode = new List<SWMindMapSubNode>();
                    foreach (var item in this.lstRightSubNode)
                    {
                        swElement.lstRightSubNode.Add(item.Clone(newID) as SWMindMapSubNode);
                    }
                }
                // LstSwSummary and LstSwRelation are read through their properties, which never
                // return null, so these branches always run and the copy always gets its own
                // lists.
                if (LstSwSummary != null)
                {
                    swElement.LstSwSummary = new List<SWSummaryNode>();
                    foreach (var item in this.LstSwSummary)
                    {
                        swElement.LstSwSummary.Add(item.Clone(newID) as SWSummaryNode);
                    }
                }
                if (LstSwRelation != null)
                {
                    swElement.LstSwRelation = new List<SWRelationNode>();
                    foreach (var item in this.LstSwRelation)
                    {
                        swElement.LstSwRelation.Add(item.Clone(newID) as SWRelationNode);
                    }
                }
                if (newID)
                {
                    // Nodes and summaries got new IDs above; point the copied summaries and
                    // relations at the new IDs. The clones keep the source's order.
                    var dictNewID = new Dictionary<Guid, Guid>();
                    if (RootNode != null)
                    {
                        // The root's ID is recorded separately because GetAllID is called only on
                        // the side subtrees.
                        dictNewID[RootNode.ID] = swElement.RootNode.ID;
                    }
                    // The old and new ID lists line up by index because both are built the same
                    // way: left subtrees, then right subtrees, each in pre-order, then summary
                    // IDs. For example, a left subtree A with child B, a right node C and one
                    // summary S give old [A, B, C, S] and new [A', B', C', S'], so a relation from
                    // B to C becomes B' to C'.
                    var lstOldID = LstLeftSubNode.Concat(LstRightSubNode).SelectMany(item => item.GetAllID()).Concat(LstSwSummary.Select(item => item.ID)).ToList();
                    var lstNewID = swElement.LstLeftSubNode.Concat(swElement.LstRightSubNode).SelectMany(item => item.GetAllID()).Concat(swElement.LstSwSummary.Select(item => item.ID)).ToList();
                    for (int i = 0; i < lstOldID.Count; i++)
                    {
                        dictNewID[lstOldID[i]] = lstNewID[i];
                    }
                    // IDs missing from the map, such as ones for nodes outside this tree, are kept
                    // as they are, and no lookup error is raised.
                    Func<Guid, Guid> newIDOf = id => dictNewID.ContainsKey(id) ? dictNewID[id] : id;
                    swElement.LstSwSummary.ForEach(item => item.LstChildID = item.LstChildID.Select(newIDOf).ToList());
                    swElement.LstSwRelation.ForEach(item =>
                    {
                        item.StartNodeID = newIDOf(item.StartNodeID);
                        item.EndNodeID = newIDOf(item.EndNodeID);
                    });
                }
                // The tree's own ID is handled last and plays no part in the node map.
                swElement.SetANewID(newID);
            }
            return swElement;

        }
    }
}
