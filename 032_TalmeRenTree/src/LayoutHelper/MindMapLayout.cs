/*
 * Builds and queries drag-and-drop hints for a mind map tree with a root and left and right
 * branches. InitLayoutInfo walks the root and each visible subnode, recording per node ID its
 * container size, content bounds and hint lines in MindMapTree coordinates. InitBounds likewise
 * records each visible node's bounds. GetLayoutInfo takes a node and a point on it and returns the
 * hint for the zone the point falls in, or null. Nodes in collapsed subtrees get no entry, so they
 * yield no hint.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Enumerates;
using TalmeRen.Tree.MindMap;

namespace TalmeRen.Tree.LayoutHelper
{
    class MindMapLayout : TreeLayout
    {
        internal MindMapTree MindMapTree => this.TreeBase as MindMapTree;

        public MindMapLayout(TreeBase owner) : base(owner)
        {
        }

        internal override void InitBounds()
        {
            // Recreated on each call; Add throws if the same node appears twice.
            this.DictBounds = new Dictionary<NodeBase, Rect>();
            this.DictBounds.Add(this.MindMapTree.UcMindMapRootNode, this.MindMapTree.UcMindMapRootNode.GetBounds());
            // A side is walked only when the root shows it expanded.
            if (this.MindMapTree.UcMindMapRootNode.SwMapTreeNode.IsExpandLeft)
            {
                InitChildBounds(this.MindMapTree.LeftSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
            if (this.MindMapTree.UcMindMapRootNode.SwMapTreeNode.IsExpandRight)
            {
                InitChildBounds(this.MindMapTree.RightSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
        }

        private void InitChildBounds(IEnumerable<MindMapSubNode> lstSubNode)
        {
            foreach (var node in lstSubNode)
            {
                this.DictBounds.Add(node, node.GetBounds());
                // For subnodes, recursion into children depends only on IsExpandRight, on either
                // side of the root.
                if (node.SwMapTreeNode.IsExpandRight)
                {
                    InitChildBounds(node.SubNodeContainer.Children.OfType<MindMapSubNode>());
                }
            }
        }

        internal override void InitLayoutInfo()
        {
            // Rebuilt from scratch each drag and keyed by node ID; a duplicate ID makes Add throw.
            DictInfo = new Dictionary<System.Guid, LayoutInfo>();
            AddRootLayoutInfo(this.MindMapTree.UcMindMapRootNode);
            if (this.MindMapTree.UcMindMapRootNode.SwMapTreeNode.IsExpandLeft)
            {
                AddLayoutInfo(this.MindMapTree.LeftSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
            if (this.MindMapTree.UcMindMapRootNode.SwMapTreeNode.IsExpandRight)
            {
                AddLayoutInfo(this.MindMapTree.RightSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
        }

        private void AddRootLayoutInfo(MindMapRootNode rootNode)
        {
            LayoutInfo info = new LayoutInfo();
            info.ContainerSize = new Size(rootNode.ContentGrid.ActualWidth, rootNode.ContentGrid.ActualHeight);
            // Content bounds for the root are taken as the whole content grid placed at the
            // origin.
            info.ContentBounds = new Rect { Location = new Point(0, 0), Size = new Size(rootNode.ContentGrid.ActualWidth, rootNode.ContentGrid.ActualHeight) };
            info.DictDragTips = new Dictionary<SWDirection, DragTips>();

            //左分支
            var startPoint = new Point(0, rootNode.ContentGrid.ActualHeight / 2);
            // The root's left hint is a 20-unit line running left from the middle of its content's
            // left edge, and the right hint mirrors it; both are translated into MindMapTree
            // coordinates.
            startPoint = rootNode.ContentGrid.TranslatePoint(startPoint, this.MindMapTree);
            var endPoint = new Point(startPoint.X - 20, startPoint.Y);
            info.DictDragTips.Add(SWDirection.Left, new DragTips { StartPoint = startPoint, EndPoint = endPoint, NodeBase = rootNode, ParentNode = rootNode, LayoutDirection = SWDirection.Left, AddDirecion = SWDirection.Left });
            //右分支
            startPoint = new Point(rootNode.ContentGrid.ActualWidth, rootNode.ContentGrid.ActualHeight / 2);
            startPoint = rootNode.ContentGrid.TranslatePoint(startPoint, this.MindMapTree);
            endPoint = new Point(startPoint.X + 20, startPoint.Y);
            info.DictDragTips.Add(SWDirection.Right, new DragTips { StartPoint = startPoint, EndPoint = endPoint, NodeBase = rootNode, ParentNode = rootNode, LayoutDirection = SWDirection.Right, AddDirecion = SWDirection.Right });

            this.DictInfo.Add(rootNode.SwMapTreeNode.ID, info);
        }

        private void AddLayoutInfo(IEnumerable<MindMapSubNode> lstSubNode)
        {
            foreach (var node in lstSubNode)
            {
                LayoutInfo info = new LayoutInfo();
                // For a subnode, ContentBounds is the content grid's rectangle inside
                // NodeContainer, which GetLayoutInfo uses for the right-third test.
                info.ContainerSize = new Size(node.NodeContainer.ActualWidth, node.NodeContainer.ActualHeight);
                info.ContentBounds = new Rect { Location = node.ContentGrid.TranslatePoint(new Point(0, 0), node.NodeContainer), Size = new Size(node.ContentGrid.ActualWidth, node.ContentGrid.ActualHeight) };
                info.DictDragTips = new Dictionary<SWDirection, DragTips>();

                //上分支
                var startPoint = new Point();
                // Top and Bottom hints start at the parent's content anchor: the middle of its
                // left edge for a first-level node on the left branch, otherwise the middle of its
                // right edge.
                if (node.SwMapTreeNode.IntLevel == 1 && node.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    startPoint = new Point(0, node.ParentNode.ContentGrid.ActualHeight / 2);
                    startPoint = node.ParentNode.ContentGrid.TranslatePoint(startPoint, this.MindMapTree);
                }
                else
                {
                    startPoint = new Point(node.ParentNode.ContentGrid.ActualWidth, node.ParentNode.ContentGrid.ActualHeight / 2);
                    startPoint = node.ParentNode.ContentGrid.TranslatePoint(startPoint, this.MindMapTree);
                }
                var endPoint = new Point(0, 0);
                // The Top line ends at the node's top-left corner and the Bottom line at its
                // bottom-left corner; both keep the node's parent as ParentNode and the node's
                // side as LayoutDirection.
                endPoint = node.TranslatePoint(endPoint, this.MindMapTree);
                info.DictDragTips.Add(SWDirection.Top, new DragTips { StartPoint = startPoint, EndPoint = endPoint, NodeBase = node, ParentNode = node.ParentNode, LayoutDirection = node.SwMapTreeNode.SwDirection, AddDirecion = SWDirection.Top });

                //下分支
                endPoint = new Point(0, node.ActualHeight);
                endPoint = node.TranslatePoint(endPoint, this.MindMapTree);
                info.DictDragTips.Add(SWDirection.Bottom, new DragTips { StartPoint = startPoint, EndPoint = endPoint, NodeBase = node, ParentNode = node.ParentNode, LayoutDirection = node.SwMapTreeNode.SwDirection, AddDirecion = SWDirection.Bottom });

                //右分支
                startPoint = new Point(node.ContentGrid.ActualWidth, node.ContentGrid.ActualHeight / 2);
                startPoint = node.ContentGrid.TranslatePoint(startPoint, this.MindMapTree);
                var startPoint2 = new Point();
                // The Right hint is a 20-unit stub from the middle of the content's right edge,
                // drawn leftwards for left-branch nodes and rightwards otherwise.
                if (node.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    startPoint2 = new Point(startPoint.X - 20, startPoint.Y);
                }
                else
                {
                    startPoint2 = new Point(startPoint.X + 20, startPoint.Y);
                }
                // Here the node itself is ParentNode and NodeBase stays unset, unlike in the Top
                // and Bottom hints.
                info.DictDragTips.Add(SWDirection.Right, new DragTips { StartPoint = startPoint, EndPoint = startPoint2, ParentNode = node, LayoutDirection = node.SwMapTreeNode.SwDirection, AddDirecion = SWDirection.Right });
                
                this.DictInfo.Add(node.SwMapTreeNode.ID, info);
                // Children of a collapsed node are skipped, so they get no entry in DictInfo.
                if(node.SwMapTreeNode.IsExpandRight)
                    AddLayoutInfo(node.SubNodeContainer.Children.OfType<MindMapSubNode>());
            }
        }

        internal override DragTips GetLayoutInfo(NodeBase nodeBase, Point movePoint)
        {
            // Nodes with no snapshot entry, such as those inside collapsed subtrees, produce null.
            if (this.DictInfo.ContainsKey(nodeBase.SwMapTreeNode.ID))
            {
                var info = this.DictInfo[nodeBase.SwMapTreeNode.ID];
                if (nodeBase is MindMapRootNode)
                {
                    // For the root, the half of its container under movePoint picks the side. A
                    // side hint is returned only when that side has no subnodes or is collapsed;
                    // otherwise the result is null.
                    if (movePoint.X < info.ContainerSize.Width/2)//左边
                    {
                        if (this.MindMapTree.SwMindMapTree.LstLeftSubNode.Count == 0 ||
                            this.MindMapTree.SwMindMapTree.LstLeftSubNode.Count > 0 && !nodeBase.SwMapTreeNode.IsExpandLeft)
                        {
                            return info.DictDragTips[SWDirection.Left];
                        }
                        
                    }
                    else
                    {
                        if (this.MindMapTree.SwMindMapTree.LstRightSubNode.Count == 0 ||
                            this.MindMapTree.SwMindMapTree.LstRightSubNode.Count > 0 && !nodeBase.SwMapTreeNode.IsExpandRight)
                        {
                            return info.DictDragTips[SWDirection.Right];
                        }
                    }
                }
                else
                {
                    // With content bounds X=10 and width 90 the threshold is 70, so X=75 returns
                    // the Right hint, but only if the node is collapsed or has no subnodes.
                    if (movePoint.X > info.ContentBounds.X + info.ContentBounds.Width - info.ContentBounds.Width/3 &&
                        (!nodeBase.SwMapTreeNode.IsExpandRight || (nodeBase as MindMapSubNode).SwSubNode.LstSubNode.Count==0))
                    {
                        return info.DictDragTips[SWDirection.Right];
                    }
                    // Otherwise the lower half of the node's container gives the Bottom hint and
                    // the upper half gives the Top hint.
                    if (movePoint.Y > info.ContainerSize.Height / 2)
                    {
                        return info.DictDragTips[SWDirection.Bottom];
                    }
                    else
                    {

                        return info.DictDragTips[SWDirection.Top];
                    }
                }
            }
            return null;
        }


    }
}
