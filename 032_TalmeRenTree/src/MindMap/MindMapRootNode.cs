/*
 * The central node of a mind map keeps two sets of children, one on the left and one on the right.
 * Each set is held both as a model list in the tree (LstLeftSubNode/LstRightSubNode) and as
 * controls in the tree's left or right StackPanel, and AddNode/RemoveNode apply the same index to
 * both. Adding a child marks that side expanded and removing its last child marks it folded;
 * AddLeftNode/AddRightNode then report the new node to the tree. Expanding or folding a side
 * toggles the visibility of its container, and expanding also walks down the subtree to refresh
 * children under expanded nodes. All button, tool and drag handlers are wired only once the
 * control has loaded: a stepwise fold tool in preview mode with fold expansion, and checkable
 * expand buttons otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using TalmeRen.Tree;
using TalmeRen.Enumerates;
using System.Windows.Controls.Primitives;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using System.Windows.Markup;
using TalmeRen.Entity.Elements.NodeTree;

namespace TalmeRen.Tree.MindMap
{
    /// <summary>
    /// Has no fields of its own; all child state lives in the tree model and the MindMapTree
    /// containers reached through TreeBase.
    /// </summary>
    public class MindMapRootNode : NodeBase
    {
        /// <summary>
        /// The as-cast yields null if the tree's model is of another type.
        /// </summary>
        public SWMindMapTree SwMindMapTree
        {
            get { return TreeBase.SwMapTree as SWMindMapTree; }
        }

        public MindMapTree MindMapTree
        {
            get { return TreeBase as MindMapTree; }
        }
        #region Constructor

        public MindMapRootNode(SWMapTreeNode swNode, NodeBase parentNode, TreeBase owner)
            : base(swNode, parentNode, owner)
        {
            // InitEvent only subscribes to Loaded, so all tool, button and drag wiring runs after
            // the control has loaded rather than in the constructor.
            this.InitEvent();
        }

        #endregion

        #region Private Method

        private void InitEvent()
        {
            this.Loaded += (x, y) =>
            {
                // Preview mode with Fold expansion uses LeftTool/RightTool, which step through a
                // side's children on each mouse-up, instead of the checkable expand buttons; every
                // other combination takes the else branch.
                if (this.TreeBase.IsPreviewMode && this.TreeBase.SwMapTree.SwExpandMode == SWExpandMode.Fold)
                {
                    this.LeftTool.Init(this, this.MindMapTree.LeftSubNodeContainer);
                    // Tips show the child count only when that side has children and is currently
                    // folded, e.g. three left children with IsExpandLeft false gives InitTips(3).
                    if (SwMindMapTree.LstLeftSubNode.Count > 0 && (!SwMapTreeNode.IsExpandLeft))
                    {
                        this.LeftTool.InitTips(this.SwMindMapTree.LstLeftSubNode.Count);
                    }

                    this.LeftTool.PreviewMouseUp += (sender, e) =>
                    {
                        // Each release advances the tool one step on its side and then selects the
                        // root, so the root stays selected after the click.
                        this.LeftTool.Next(SWDirection.Left);

                        this.TreeBase.SelectionService.SelectItem(this);
                    };

                    this.RightTool.Init(this, this.MindMapTree.RightSubNodeContainer);
                    if (SwMindMapTree.LstRightSubNode.Count > 0 && (!SwMapTreeNode.IsExpandRight))
                    {
                        this.RightTool.InitTips(this.SwMindMapTree.LstRightSubNode.Count);
                    }

                    this.RightTool.PreviewMouseUp += (sender, e) =>
                    {
                        this.RightTool.Next(SWDirection.Right);

                        this.TreeBase.SelectionService.SelectItem(this);
                    };
                }
                else
                {
                    // Checked/Unchecked change only the visual state; the Click handlers below
                    // also report the change to the tree. Setting IsChecked from code raises
                    // Checked/Unchecked but not Click, so such changes are not reported.
                    this.ExpandLeftButton.Checked += (sender, e) =>
                    {
                        this.TreeBase.VisualStateManager.Expand(this, SWDirection.Left);
                    };
                    this.ExpandLeftButton.Unchecked += (sender, e) =>
                    {
                        this.TreeBase.VisualStateManager.Fold(this, SWDirection.Left);
                    };
                    this.ExpandRightButton.Checked += (sender, e) =>
                    {
                        this.TreeBase.VisualStateManager.Expand(this, SWDirection.Right);
                    };
                    this.ExpandRightButton.Unchecked += (sender, e) =>
                    {
                        this.TreeBase.VisualStateManager.Fold(this, SWDirection.Right);
                    };

                    this.ExpandLeftButton.Click += (sender, e) =>
                    {
                        // The toggle has already flipped IsChecked when Click fires, so true means
                        // the user just expanded this side. The report is suppressed while the
                        // tree is initializing.
                        if (ExpandLeftButton.IsChecked == true)
                        {
                            if (!this.TreeBase.IsInitializing)
                                this.TreeBase.OnExpandStateChanged(this.SwMapTreeNode, SWDirection.Left, true);
                        }
                        else
                        {
                            if (!this.TreeBase.IsInitializing)
                                this.TreeBase.OnExpandStateChanged(this.SwMapTreeNode, SWDirection.Left, false);
                        }

                        this.TreeBase.SelectionService.SelectItem(this);
                    };
                    this.ExpandRightButton.Click += (sender, e) =>
                    {
                        if (ExpandRightButton.IsChecked == true)
                        {
                            if (!this.TreeBase.IsInitializing)
                                this.TreeBase.OnExpandStateChanged(this.SwMapTreeNode, SWDirection.Right, true);
                        }
                        else
                        {
                            if (!this.TreeBase.IsInitializing)
                                this.TreeBase.OnExpandStateChanged(this.SwMapTreeNode, SWDirection.Right, false);
                        }

                        this.TreeBase.SelectionService.SelectItem(this);
                    };
                }

                // Subscribed in both branches, so drag feedback over the root works in preview and
                // edit mode alike.
                this.ContentGrid.DragOver += new DragEventHandler(ContentGrid_DragOver);
            };
        }
        #endregion

        /// <summary>
        /// Creates a level-1 default node under the root; index -1 appends it to the side, any
        /// other index inserts it there.
        /// </summary>
        internal MindMapSubNode AddTitleNode(SWDirection direction, int index = -1)
        {
            MindMapSubNode node = this.CreateNode(this, 1, direction, SWElementType.MapDefaultNode) as MindMapSubNode;
            this.AddNode(this, node, index, direction);
            return node;
        }

        /// <summary>
        /// The parent argument is not used; the side alone selects both the model list and the
        /// StackPanel. The same index goes to the list and to the container's Children, so they
        /// stay aligned, e.g. index 1 on a side holding [A, B] gives [A, new, B] in both.
        /// </summary>
        internal override void AddNode(NodeBase parent, NodeBase child, int index = -1, SWDirection direction = SWDirection.Left)
        {
            MindMapSubNode newNode = child as MindMapSubNode;
            List<SWMindMapSubNode> lstSWNode = null;
            StackPanel container = null;
            if (direction == SWDirection.Left)
            {
                lstSWNode = this.SwMindMapTree.LstLeftSubNode;
                container = this.MindMapTree.LeftSubNodeContainer;
                this.SetExpandState(SWDirection.Left, true);
            }
            else if (direction == SWDirection.Right)
            {
                lstSWNode = this.SwMindMapTree.LstRightSubNode;
                container = this.MindMapTree.RightSubNodeContainer;
                this.SetExpandState(SWDirection.Right, true);
            }

            if (index == -1)
            {
                lstSWNode.Add(newNode.SwSubNode);
                container.Children.Add(newNode);
            }
            else
            {
                lstSWNode.Insert(index, newNode.SwSubNode);
                container.Children.Insert(index, newNode);
            }
        }

        /// <summary>
        /// The side comes from the child's own SwDirection. UpdateLayout re-measures the container
        /// at once, and once the side's list is empty its expand state is set to false, e.g.
        /// removing the only left child folds the left side.
        /// </summary>
        internal override void RemoveNode(NodeBase child)
        {
            MindMapSubNode node = child as MindMapSubNode;
            if (child.SwMapTreeNode.SwDirection == SWDirection.Left)
            {
                this.SwMindMapTree.LstLeftSubNode.Remove(node.SwSubNode);
                this.MindMapTree.LeftSubNodeContainer.Children.Remove(node);
                this.MindMapTree.LeftSubNodeContainer.UpdateLayout();
                if (this.SwMindMapTree.LstLeftSubNode.Count == 0)
                {
                    this.SetExpandState(SWDirection.Left, false);
                }
            }
            else if (child.SwMapTreeNode.SwDirection == SWDirection.Right)
            {
                this.SwMindMapTree.LstRightSubNode.Remove(node.SwSubNode);
                this.MindMapTree.RightSubNodeContainer.Children.Remove(node);
                this.MindMapTree.RightSubNodeContainer.UpdateLayout();
                if (this.SwMindMapTree.LstRightSubNode.Count == 0)
                {
                    this.SetExpandState(SWDirection.Right, false);
                }
            }
        }
        #region ----------添加子节点-----------

        internal override void AddLeftNode()
        {
            // The child is inserted first, and that insert already calls SetExpandState for the
            // left side, before the fold check below reads IsExpandLeft.
            MindMapSubNode addedNode = this.AddTitleNode(SWDirection.Left);

            SWNodeBase NewSwNode = null;
            //如果当前主节点的左侧子节点收起 则获取新添加左侧子节点前的主节点结构
            if (!this.SwMapTreeNode.IsExpandLeft)
            {
                NewSwNode = this.SwNode;
            }

            base.AddLeftNode();//主节点的折叠状态会改变  单独保存
            // NewSwNode is null unless the left side was folded; the tree receives it with the new
            // node.
            this.TreeBase.OnAddNode(addedNode, null, null, null, null, NewSwNode, SWDirection.Left);
        }

        internal override void AddRightNode()
        {
            // Mirrors AddLeftNode for the right side.
            MindMapSubNode addedNode = this.AddTitleNode(SWDirection.Right);

            SWNodeBase NewSwNode = null;
            //如果当前主节点的右侧子节点收起 则获取新添加右侧子节点前的主节点结构
            if (!this.SwMapTreeNode.IsExpandRight)
            {
                NewSwNode = this.SwNode;
            }

            base.AddRightNode();//主节点的折叠状态会改变  单独保存
            this.TreeBase.OnAddNode(addedNode, null, null, null, null, NewSwNode, SWDirection.Right);
        }
        #endregion

        internal override NodeBase CreateNode(NodeBase parent, int level, SWDirection direction, SWElementType elementType)
        {
            // Only narrows the base result; a node of another type comes back as null.
            MindMapSubNode node = base.CreateNode(parent, level, direction, elementType) as MindMapSubNode;
            return node;
        }

        internal override int GetNodeIndex()
        {
            // The root always reports position 0.
            return 0;
        }

        /// <summary>
        /// Counts controls in the side's StackPanel rather than the model list; a direction other
        /// than Left or Right gives 0.
        /// </summary>
        internal override int GetChildCount(SWDirection direction)
        {
            int childCount = 0;
            if (direction == SWDirection.Left)
            {
                childCount = this.MindMapTree.LeftSubNodeContainer.Children.Count;
            }
            else if (direction == SWDirection.Right)
            {
                childCount = this.MindMapTree.RightSubNodeContainer.Children.Count;
            }

            return childCount;
        }

        internal override NodeBase GetChildNodeByIndex(int index, SWDirection direction)
        {
            NodeBase node = null;
            int childCount = this.GetChildCount(direction);
            // Negative or too-large indexes and unknown directions give null instead of throwing,
            // e.g. index 2 with two children returns null.
            if (index >= 0 && index < childCount)
            {
                if (direction == SWDirection.Left)
                {
                    node = this.MindMapTree.LeftSubNodeContainer.Children[index] as NodeBase;
                }
                else if (direction == SWDirection.Right)
                {
                    node = this.MindMapTree.RightSubNodeContainer.Children[index] as NodeBase;
                }
            }

            return node;
        }

        internal override void ExpandNode(SWDirection direction)
        {
            // Showing the container is not enough: ExpandAllChildNode then refreshes each
            // descendant that sits under an expanded chain, before the base class does its own
            // expand handling.
            if (direction == SWDirection.Left)
            {
                this.MindMapTree.LeftSubNodeContainer.Visibility = Visibility.Visible;
                this.ExpandAllChildNode(this, this.MindMapTree.LeftSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
            else if (direction == SWDirection.Right)
            {
                this.MindMapTree.RightSubNodeContainer.Visibility = Visibility.Visible;
                this.ExpandAllChildNode(this, this.MindMapTree.RightSubNodeContainer.Children.OfType<MindMapSubNode>());
            }
            base.ExpandNode(direction);
        }

        internal override void FoldNode(SWDirection direction)
        {
            // Only the container is collapsed; nothing here changes the children's own expand
            // flags, which the next expand reads again.
            if (direction == SWDirection.Left)
            {
                this.MindMapTree.LeftSubNodeContainer.Visibility = Visibility.Collapsed;
            }
            else if (direction == SWDirection.Right)
            {
                this.MindMapTree.RightSubNodeContainer.Visibility = Visibility.Collapsed;
            }
            base.FoldNode(direction);
        }

        internal override void ExpandAllChildNode(NodeBase subNode, IEnumerable<MindMapSubNode> lstSubNode)
        {
            // Below the root, recursion follows only the right-hand expand flag, since every node
            // there branches to the right.
            if (subNode == this || subNode.SwMapTreeNode.IsExpandRight)
            {
                foreach (MindMapSubNode item in lstSubNode)
                {
                    // Every visited item is refreshed, but its children are visited only if it is
                    // expanded to the right, so a folded node's subtree is skipped.
                    item.VisibleChanged();

                    if (item.SwMapTreeNode.IsExpandRight)
                    {
                        this.ExpandAllChildNode(item, item.SubNodeContainer.Children.OfType<MindMapSubNode>());
                    }
                }
            }
        }

        public override List<NodeBase> GetAllChildNode(SWDirection direction = SWDirection.Right)
        {
            // Builds a flat pre-order list: each direct child on the chosen side, followed by all
            // of its descendants, which are always collected with Right. Called without an
            // argument, it returns only the right side.
            List<NodeBase> lstSelectElement = new List<NodeBase>();
            if (direction == SWDirection.Left)
            {
                foreach (NodeBase item in this.MindMapTree.LeftSubNodeContainer.Children.OfType<NodeBase>())
                {
                    lstSelectElement.Add(item);
                    lstSelectElement.AddRange(item.GetAllChildNode(SWDirection.Right));
                }
            }
            else if (direction == SWDirection.Right)
            {
                foreach (NodeBase item in this.MindMapTree.RightSubNodeContainer.Children.OfType<NodeBase>())
                {
                    lstSelectElement.Add(item);
                    lstSelectElement.AddRange(item.GetAllChildNode(SWDirection.Right));
                }
            }
            return lstSelectElement;
        }

        private void ContentGrid_DragOver(object sender, DragEventArgs e)
        {
            // Acts only while the adorner manager reports a drag: the layout turns the pointer
            // position within ContentGrid into drop tips, and marking the event handled stops it
            // from bubbling further.
            if (this.TreeBase.AdornerManager.IsDragging)
            {
                LayoutHelper.DragTips dragTips = this.MindMapTree.TreeLayout.GetLayoutInfo(this, e.GetPosition(ContentGrid));
                this.TreeBase.AdornerManager.SetDragTips(dragTips);

                e.Handled = true;
            }
        }
    }
}
