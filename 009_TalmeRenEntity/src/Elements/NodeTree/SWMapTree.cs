/*
 * Base for node trees. It holds a root node, a tree style, an expand mode, a branch style, and
 * lists of summary and relation nodes that refer to tree nodes by ID. Subclasses override ToNode
 * and HiddenRemark. The two static TransformNode methods go the other way and turn a node and its
 * subtree into a new tree. The general overload dispatches on element type; only mind-map subnodes
 * are converted, each into an SWMindMapTree that takes the node's ID.
 */
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Entity.Elements.NodeTree
{
    /// <summary>
    /// 图树
    /// </summary>
    public class SWMapTree : SWElement
    {
        private SWMapTreeStyle swMapTreeStyle;

        /// <summary>
        /// 节点展开模式
        /// 单节点完全展开、单节点展开其子节点、全部节点完全展开、全部节点展开其子节点
        /// </summary>
        private SWExpandMode swExpandMode;

        /// <summary>
        /// 分支风格
        /// </summary>
        private SWBranchStyle swBranchStyle;

        /// <summary>
        /// 跟节点
        /// </summary>
        private SWMapTreeNode rootNode;

        /// <summary>
        /// 概要数据源
        /// </summary>
        private List<SWSummaryNode> lstSwSummary;

        /// <summary>
        /// 关联线数据源
        /// </summary>
        private List<SWRelationNode> lstSwRelation;

        /// <summary>
        /// 图树
        /// </summary>
        public SWMapTree()
        {
            // Starts with a plain SWMapTreeNode root so RootNode and HiddenRemark can be used
            // right after construction. The setter still accepts null, which is why
            // SWMindMapTree.Clone checks RootNode before copying it.
            rootNode = new SWMapTreeNode();
        }

        /// <summary>
        /// 节点样式
        /// </summary>
        public SWMapTreeStyle SwMapTreeStyle
        {
            get { return swMapTreeStyle; }
            set
            {
                swMapTreeStyle = value;
                RaisePropertyChanged("SwMapTreeStyle");
            }
        }

        /// <summary>
        /// 节点展开模式
        /// 单节点完全展开、单节点展开其子节点、全部节点完全展开、全部节点展开其子节点
        /// </summary>
        public SWExpandMode SwExpandMode
        {
            get { return swExpandMode; }
            set
            {
                // Unlike the other style properties, this setter raises no PropertyChanged, so a
                // bound view doesn't update when only the expand mode changes.
                swExpandMode = value;
            }
        }

        /// <summary>
        /// 分支风格
        /// </summary>
        public SWBranchStyle SwBranchStyle
        {
            get { return swBranchStyle; }
            set
            {
                swBranchStyle = value;
                RaisePropertyChanged("SwBranchStyle");
            }
        }

        /// <summary>
        /// 根节点
        /// </summary>
        public SWMapTreeNode RootNode
        {
            get
            {
                return rootNode;
            }
            set
            {
                rootNode = value;
                RaisePropertyChanged("RootNode");
            }
        }

        /// <summary>
        /// 概要数据源
        /// </summary>
        public List<SWSummaryNode> LstSwSummary
        {
            get
            {
                // Created on first read, so this property never returns null. The setter raises no
                // change notification.
                if (lstSwSummary == null)
                {
                    lstSwSummary = new List<SWSummaryNode>();
                }
                return lstSwSummary;
            }
            set
            {
                lstSwSummary = value;
            }
        }

        /// <summary>
        /// 关联线数据源
        /// </summary>
        public List<SWRelationNode> LstSwRelation
        {
            get
            {
                if (lstSwRelation == null)
                {
                    lstSwRelation = new List<SWRelationNode>();
                }
                return lstSwRelation;
            }
            set
            {
                lstSwRelation = value;
            }
        }

        /// <summary>
        /// 获取当前图树的根节点
        /// </summary>
        /// <returns></returns>
        public virtual SWMapTreeNode ToNode()
        {
            // A base tree returns null here; SWMindMapTree overrides this to build a node.
            return null;
        }

        /// <summary>
        /// 隐藏备注
        /// </summary>
        /// <param name="newRemarkID"></param>
        public virtual void HiddenRemark(bool newRemarkID = false)
        {
            RootNode.HiddenRemark(newRemarkID);
        }

        /// <summary>
        /// 转换节点
        /// </summary>
        /// <param name="swNode"></param>
        /// <param name="swMapTreeStyle"></param>
        /// <param name="swBranchStyle"></param>
        /// <returns></returns>
        public static SWMapTree TransformNode(SWMapTreeNode swNode, SWMapTreeStyle swMapTreeStyle, SWBranchStyle swBranchStyle)
        {
            SWMapTree swMapTree = null;
            // Other element types fall through, and the method returns null. The "as" expression
            // is typed SWMindMapSubNode, so the call binds to the overload below instead of
            // recursing into this one.
            if (swNode.SwElementType == SWElementType.SWMindMapTree)
            {
                swMapTree = TransformNode(swNode as SWMindMapSubNode, swMapTreeStyle, swBranchStyle);
            }
            return swMapTree;
        }

        public static SWMindMapTree TransformNode(SWMindMapSubNode swSubNode, SWMapTreeStyle swMapTreeStyle, SWBranchStyle swBranchStyle)
        {
            SWMindMapTree swMindMapTree = SWElementFactory.Create(SWElementType.SWMindMapTree) as SWMindMapTree;
            // The new tree takes over the node's ID.
            swMindMapTree.ID = swSubNode.ID;
            swMindMapTree.SwMapTreeStyle = swMapTreeStyle;
            swMindMapTree.SwBranchStyle = swBranchStyle;
            // ToRootNode relevels the subnode's subtree first. For example, a node at level 3
            // becomes 0, its children at 4 become 1 (SubNode), and deeper nodes become 2 and up
            // (Branch).
            swMindMapTree.RootNode = swSubNode.ToRootNode();
            swSubNode.LstSubNode.ForEach((subNode) =>
            {
                // Every descendant is set to the right side, matching the list it is added to. The
                // children are added as the same instances, not copies, so they are shared with
                // swSubNode.LstSubNode.
                subNode.UpdateDirection(SWDirection.Right);
            });
            swMindMapTree.LstRightSubNode.AddRange(swSubNode.LstSubNode);
            return swMindMapTree;
        }
    }
}
