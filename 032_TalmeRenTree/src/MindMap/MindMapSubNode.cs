/*
 * A WPF control for a non-root mind-map node that keeps its visual children in SubNodeContainer in
 * step with the SWMindMapSubNode model's LstSubNode list. Each insert operation (left, right, up,
 * down, or a new parent) builds the node through CreateNode and places it with AddNode at the same
 * index in both lists. It then collects summary changes, reports them to TreeBase through
 * OnAddNode or OnAddParentNode, and refreshes the summary layout. Nodes whose parent is the
 * MindMapRootNode sit in the tree's LeftSubNodeContainer or RightSubNodeContainer instead, so
 * index and sibling lookups branch on that. The template parts must be resolved before any of this
 * runs, which is why the constructor applies the template explicitly.
 */
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Tree.Drag;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Tree.MindMap
{
    public class MindMapSubNode : NodeBase
    {
        /// <summary>
        /// Cast with `as`, so this is null when the tree's model is not an SWMindMapTree;
        /// MindMapTree and SwSubNode below behave the same way.
        /// </summary>
        public SWMindMapTree SwMindMapTree
        {
            get
            {
                return this.TreeBase.SwMapTree as SWMindMapTree;
            }
        }


        public MindMapTree MindMapTree
        {
            get
            {
                return this.TreeBase as MindMapTree;
            }
        }

        public SWMindMapSubNode SwSubNode
        {
            get
            {
                return this.SwMapTreeNode as SWMindMapSubNode;
            }
        }

        /// <summary>
        /// These three template parts are assigned in OnApplyTemplate and are never null
        /// afterwards, because a missing part throws.
        /// </summary>
        public Grid NodeView { get; set; }
        public StackPanel NodeContainer { get; set; }
        public StackPanel SubNodeContainer { get; set; }

        public DragNodeHandler DragNodeHandler { get; set; }

        /// <summary>
        /// Loaded fires again each time the element is re-attached to the visual tree, for example
        /// after AddParentNode detaches and re-adds this node. This flag keeps the handlers from
        /// being subscribed twice.
        /// </summary>
        private bool isLoadedEventInited;

        public MindMapSubNode(SWMapTreeNode swNode, NodeBase parentNode, TreeBase owner) : base(swNode, parentNode, owner)
        {
            // The template comes from the map's MindMapTree.xaml; the node is not in the tree yet.
            this.Style = (System.Windows.Style)owner.FindResource(typeof(MindMapSubNode));
            // Forces OnApplyTemplate now so that NodeView and both containers exist before
            // DragNodeHandler and the event wiring use them.
            this.ApplyTemplate();
            DragNodeHandler = new DragNodeHandler(this);
            InitEvent();
        }

        private void InitEvent()
        {
            this.Loaded += (x, y) =>
             {
                 if (isLoadedEventInited) return;
                 isLoadedEventInited = true;
                 // In preview mode with contraction expansion, the RightTool control replaces the
                 // expand toggle button for revealing children.
                 if (this.TreeBase.IsPreviewMode && this.TreeBase.SwMapTree.SwExpandMode == SWExpandMode.Contraction)
                 {
                     RightTool.Init(this, this.SubNodeContainer);
                     // The tip shows the child count only when there are children and the node is
                     // currently folded to the right.
                     if (this.SwSubNode.LstSubNode.Count > 0 && !this.SwMapTreeNode.IsExpandRight)
                     {
                         this.RightTool.InitTips(this.SwSubNode.LstSubNode.Count);
                     }
                     RightTool.PreviewMouseUp += (sender, e) =>
                     {
                         this.RightTool.Next(SWDirection.Right);
                         this.TreeBase.SelectionService.SelectItem(this);
                     };
                 }
                 else
                 {
                     // Checked and Unchecked only update the visuals. Click, which a user's click
                     // raises, is what reports the change to the tree.
                     this.ExpandRightButton.Checked += (sender, e) =>
                     {
                         this.TreeBase.VisualStateManager.Expand(this, this.SwMapTreeNode.SwDirection);
                     };
                     this.ExpandRightButton.Unchecked += (sender, e) =>
                     {
                         this.TreeBase.VisualStateManager.Fold(this, this.SwMapTreeNode.SwDirection);
                     };
                     this.ExpandRightButton.Click += (sender, e) =>
                     {
                         if (this.ExpandRightButton.IsChecked == true)
                         {
                             // Changes made while the tree is still loading are not reported
                             // through OnExpandStateChanged.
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
                 // Subscribed inside the one-time guard, so each node handles DragOver only once.
                 this.NodeContainer.DragOver += NodeContainer_DragOver;
             };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each named part is looked up in the applied template, and a missing one throws at
            // once rather than failing later on a null container.
            this.NodeView = this.Template.FindName("NodeView", this) as Grid;
            if (this.NodeView == null) throw new System.Exception("NodeView template is missing!");

            this.NodeContainer = this.Template.FindName("NodeContainer", this) as StackPanel;
            if (this.NodeContainer == null) throw new System.Exception("NodeContainer template is missing!");

            this.SubNodeContainer = this.Template.FindName("SubNodeContainer", this) as StackPanel;
            if (this.SubNodeContainer == null) throw new System.Exception("SubNodeContainer template is missing!");
        }

        /// <summary>
        /// Inserts a new node between this node and its parent at this node's old position, then
        /// moves this node under it as its last child.
        /// </summary>
        internal override NodeBase AddParentNode()
        {
            MindMapSubNode node = null;
            // The index is read before RemoveNode, because removal shifts this node out of its
            // sibling list.
            int index = GetNodeIndex();

            this.ParentNode.RemoveNode(this);

            // A detached copy of the model, stamped with the old position, is handed to
            // OnAddParentNode as the undo record.
            var swNodeForUndo = this.SwMapTreeNode.Clone(false) as SWMapTreeNode;
            swNodeForUndo.IntZIndex = index;

            // Title nodes hang directly under the root, so the root creates the new parent at the
            // same side and index.
            if (this.SwMapTreeNode.SwNodeType == SWNodeType.Title)
            {
                node = (this.ParentNode as MindMapRootNode).AddTitleNode(this.SwMapTreeNode.SwDirection, index);
            }
            else
            {
                node = this.CreateNode(this.ParentNode, this.SwMapTreeNode.IntLevel, this.SwMapTreeNode.SwDirection, SWElementType.MindSubTheme) as MindMapSubNode;
                this.AddNode(this.ParentNode, node, index, SWDirection.Left);
            }

            if (node != null)
            {
                // Pushes this subtree one level deeper than the new parent; for example, a new
                // parent at level 2 makes this node level 3.
                this.SwSubNode.UpdateLevel(node.SwMapTreeNode.IntLevel + 1);

                this.ParentNode = node;
                // The parent reference is switched first so that later lookups through ParentNode
                // see the new node; index -1 appends.
                this.AddNode(node, this, -1, SWDirection.Left);
                SetDefaultStyle(false);
                // Expanding the new parent keeps the moved node visible.
                this.TreeBase.VisualStateManager.Expand(node, SWDirection.Right);
            }

            node.SwMapTreeNode.IntZIndex = index;

            List<SWSummaryNode> lstAddedSummary = new List<SWSummaryNode>();
            List<SWSummaryNode> lstUpdatedSummary = new List<SWSummaryNode>();
            // The summary manager fills both lists with summaries to add and summaries to update
            // for the inserted node.
            this.TreeBase.SummaryManager.GetUpdateSummaryByNewSubNode(this, node, lstAddedSummary, lstUpdatedSummary);

            this.TreeBase.OnAddParentNode(swNodeForUndo, node.SwMapTreeNode, lstAddedSummary, lstUpdatedSummary);

            this.TreeBase.RefreshSummaryLayout();

            return node;
        }

        /// <summary>
        /// On the right side "left" points toward the root, so a new parent is inserted. On the
        /// left side it points outward, so a child is appended one level deeper.
        /// </summary>
        internal override void AddLeftNode()
        {
            NodeBase node = null;
            if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
            {
                node = AddParentNode();
                base.AddLeftNode();
            }
            else if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
            {
                node = this.CreateNode(this, this.SwMapTreeNode.IntLevel + 1, this.SwMapTreeNode.SwDirection, SWElementType.MindSubTheme) as MindMapSubNode;
                this.AddNode(this, node, -1, SWDirection.Left);

                // This node's model is passed on to TreeBase.OnAddNode only when IsExpandRight is
                // false at this point.
                SWNodeBase expandSwNode = null;
                if (!this.SwMapTreeNode.IsExpandRight)
                {
                    expandSwNode = this.SwNode;
                }

                base.AddRightNode();
                OnAddNode(node, expandSwNode);
                
            }
        }

        /// <summary>
        /// Shared tail of the insert operations: it gathers the summary changes for mapSubNode,
        /// notifies the tree with the optional node to expand and its direction, then refreshes
        /// summary layout.
        /// </summary>
        private void OnAddNode(NodeBase mapSubNode, SWNodeBase swNode = null, SWDirection expandDirection = SWDirection.Right)
        {
            List<SWSummaryNode> lstAddSummary = new List<SWSummaryNode>();
            List<SWSummaryNode> lstUpdateSummary = new List<SWSummaryNode>();
            this.TreeBase.SummaryManager.GetUpdateSummaryByNewSubNode(this, mapSubNode, lstAddSummary, lstUpdateSummary);
            this.TreeBase.OnAddNode(mapSubNode, null, lstAddSummary, lstUpdateSummary, null, swNode, expandDirection);

            this.TreeBase.RefreshSummaryLayout();
        }

        /// <summary>
        /// Mirror of AddLeftNode: on the left side "right" points toward the root and inserts a
        /// parent, while on the right side it appends a child.
        /// </summary>
        internal override void AddRightNode()
        {
            NodeBase node = null;
            if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
            {
                node = AddParentNode();
            }
            else if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
            {
                node = this.CreateNode(this, this.SwMapTreeNode.IntLevel + 1, this.SwMapTreeNode.SwDirection, SWElementType.MindSubTheme) as MindMapSubNode;
                this.AddNode(this, node, -1, SWDirection.Left);

                SWNodeBase expandSwNode = null;
                if (!this.SwMapTreeNode.IsExpandRight)
                {
                    expandSwNode = this.SwNode;
                }

                base.AddRightNode();
                OnAddNode(node, expandSwNode);
            }
        }

        /// <summary>
        /// Adds a sibling directly before this node at the same level and direction.
        /// </summary>
        internal override void AddUpNode()
        {
            MindMapSubNode node = null;
            if (this.SwMapTreeNode.SwNodeType == SWNodeType.Title)
            {
                MindMapRootNode rootNode = this.ParentNode as MindMapRootNode;

                // Title nodes look up their position in the root model's left or right list; if
                // the node is not found the index stays -1 and no title node is created.
                int index = -1;
                if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    index = rootNode.SwMindMapTree.LstLeftSubNode.IndexOf(this.SwSubNode);
                }
                else if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    index = rootNode.SwMindMapTree.LstRightSubNode.IndexOf(this.SwSubNode);
                }

                if (index != -1)
                {
                    node = rootNode.AddTitleNode(this.SwMapTreeNode.SwDirection, index);
                }
            }
            else
            {
                MindMapSubNode parentSubNode = this.ParentNode as MindMapSubNode;
                SWMindMapSubNode swParentSubNode = this.ParentNode.SwMapTreeNode as SWMindMapSubNode;

                node = this.CreateNode(this.ParentNode, this.SwMapTreeNode.IntLevel, this.SwMapTreeNode.SwDirection, SWElementType.MindSubTheme) as MindMapSubNode;
                // Inserting at this node's own index pushes it down by one; for example, at index
                // 2 the new node takes 2 and this node moves to 3.
                int index = swParentSubNode.LstSubNode.IndexOf(this.SwMapTreeNode as SWMindMapSubNode);

                AddNode(parentSubNode, node, index, SWDirection.Left);
            }

            OnAddNode(node);
        }

        /// <summary>
        /// Adds a sibling directly after this node.
        /// </summary>
        internal override void AddDownNode()
        {
            MindMapSubNode node = null;
            if (this.SwMapTreeNode.SwNodeType == SWNodeType.Title)
            {
                MindMapRootNode rootNode = this.ParentNode as MindMapRootNode;

                int index = -1;
                if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    index = rootNode.SwMindMapTree.LstLeftSubNode.IndexOf(this.SwSubNode);
                }
                else if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    index = rootNode.SwMindMapTree.LstRightSubNode.IndexOf(this.SwSubNode);
                }
                if (index != -1)
                {
                    // One past this node's position; a title node at index 2 gets its new sibling
                    // at index 3.
                    index = index + 1;
                    node = rootNode.AddTitleNode(this.SwMapTreeNode.SwDirection, index);
                }

            }
            else
            {
                MindMapSubNode parentSubNode = this.ParentNode as MindMapSubNode;
                SWMindMapSubNode swParentSubNode = this.ParentNode.SwMapTreeNode as SWMindMapSubNode;

                node = this.CreateNode(this.ParentNode, this.SwMapTreeNode.IntLevel, this.SwMapTreeNode.SwDirection, SWElementType.MindSubTheme) as MindMapSubNode;
                int index = swParentSubNode.LstSubNode.IndexOf(this.SwMapTreeNode as SWMindMapSubNode);

                // index + 1 places the new node immediately after this one in both the model list
                // and the panel.
                AddNode(parentSubNode, node, index + 1, SWDirection.Left);
            }

            OnAddNode(node);
        }

        internal override NodeBase CreateNode(NodeBase parentNode, int level, SWDirection direction, SWElementType elementType)
        {
            // Cast with `as`, so the result is null if the base creates a node of another type.
            MindMapSubNode node = base.CreateNode(parentNode, level, direction, elementType) as MindMapSubNode;

            return node;
        }

        /// <summary>
        /// Keeps the model's LstSubNode and the visual SubNodeContainer at matching positions.
        /// Index -1 appends to both, and any other index inserts at that position in both.
        /// </summary>
        internal override void AddNode(NodeBase parent, NodeBase child, int index = -1, SWDirection direction = SWDirection.Left)
        {
            MindMapSubNode parentNode = parent as MindMapSubNode;
            MindMapSubNode childNode = child as MindMapSubNode;

            if (index == -1)
            {
                parentNode.SwSubNode.LstSubNode.Add(childNode.SwSubNode);

                parentNode.SubNodeContainer.Children.Add(childNode);
            }
            else
            {
                parentNode.SwSubNode.LstSubNode.Insert(index, childNode.SwSubNode);

                parentNode.SubNodeContainer.Children.Insert(index, childNode);
            }

            // After any insertion the parent is marked expanded to the right so the new child is
            // shown.
            parentNode.SetExpandState(SWDirection.Right, true);
        }

        internal override void RemoveNode(NodeBase child)
        {
            MindMapSubNode childNode = child as MindMapSubNode;

            this.SwSubNode.LstSubNode.Remove(childNode.SwSubNode);
            this.SubNodeContainer.Children.Remove(childNode);

            // Forces a layout pass right away so positions read afterwards already reflect the
            // removal.
            this.SubNodeContainer.UpdateLayout();

            // When the last child goes, the node is set to folded, since there is nothing left to
            // expand.
            if (this.SwSubNode.LstSubNode.Count == 0)
            {
                this.SetExpandState(SWDirection.Right, false);
            }
        }

        internal override void ExpandNode(SWDirection direction)
        {
            this.SubNodeContainer.Visibility = System.Windows.Visibility.Visible;

            // Showing the container alone is not enough: descendants that are themselves expanded
            // need their visibility refreshed too.
            ExpandAllChildNode(this, this.SubNodeContainer.Children.OfType<MindMapSubNode>());
            base.ExpandNode(direction);
        }

        internal override void FoldNode(SWDirection direction)
        {
            this.SubNodeContainer.Visibility = System.Windows.Visibility.Collapsed;
            base.FoldNode(direction);
        }

        /// <summary>
        /// Walks down only through expanded nodes. Each direct child of an expanded node gets
        /// VisibleChanged, and recursion continues into those children that are expanded as well.
        /// </summary>
        internal override void ExpandAllChildNode(NodeBase subNode, IEnumerable<MindMapSubNode> lstSubNode)
        {
            if (subNode.SwMapTreeNode.IsExpandRight)
            {
                foreach (MindMapSubNode node in lstSubNode)
                {
                    node.VisibleChanged();
                    if (node.SwMapTreeNode.IsExpandRight)
                    {
                        this.ExpandAllChildNode(node, node.SubNodeContainer.Children.OfType<MindMapSubNode>());
                    }
                }
            }
        }

        /// <summary>
        /// Returns this node's position among its visual siblings, or -1 if it is not found.
        /// Top-level nodes are looked up in the tree's left or right container by direction.
        /// </summary>
        internal override int GetNodeIndex()
        {
            int index = -1;
            if (this.ParentNode is MindMapRootNode)
            {
                if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    index = this.MindMapTree.LeftSubNodeContainer.Children.IndexOf(this);
                }
                else if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    index = this.MindMapTree.RightSubNodeContainer.Children.IndexOf(this);
                }
            }
            else
            {
                index = (this.ParentNode as MindMapSubNode).SubNodeContainer.Children.IndexOf(this);
            }
            return index;
        }

        /// <summary>
        /// Counts the SubNodeContainer children whatever direction is passed.
        /// </summary>
        internal override int GetChildCount(SWDirection direction)
        {
            return this.SubNodeContainer.Children.Count;
        }

        internal override NodeBase GetChildNodeByIndex(int index, SWDirection direction)
        {
            NodeBase node = null;
            int count = this.GetChildCount(direction);

            // Out-of-range indexes return null; for example, with 3 children, index 3 or -1 yields
            // null.
            if (index >= 0 && index < count)
            {
                node = this.SubNodeContainer.Children[index] as NodeBase;
            }

            return node;
        }

        /// <summary>
        /// Fades the node to 0.3 opacity and turns off AllowDrop, then does the same for each
        /// descendant recursively. ToList takes a snapshot of the children before the loop runs.
        /// </summary>
        internal override void BeginDrag()
        {
            base.BeginDrag();
            this.Opacity = 0.3;
            this.AllowDrop = false;
            this.SubNodeContainer.Children.OfType<MindMapSubNode>()
                .ToList()
                .ForEach(subNode =>
                {
                    subNode.BeginDrag();
                });
        }

        /// <summary>
        /// Restores full opacity on this node and, recursively, on every descendant.
        /// </summary>
        internal override void EndDrag()
        {
            base.EndDrag();
            this.Opacity = 1;
            this.AllowDrop = false;
            this.SubNodeContainer.Children.OfType<MindMapSubNode>()
                .ToList()
                .ForEach(subNode =>
                {
                    subNode.EndDrag();
                });
        }

        /// <summary>
        /// Depth-first, parent before its descendants; for children A (with child A1) and B, the
        /// result is A, A1, B.
        /// </summary>
        public override List<NodeBase> GetAllChildNode(SWDirection direction = SWDirection.Right)
        {
            var lstNode = new List<NodeBase>();

            foreach (var item in this.SubNodeContainer.Children.OfType<NodeBase>())
            {
                lstNode.Add(item);
                lstNode.AddRange(item.GetAllChildNode(SWDirection.Right));
            }

            return lstNode;
        }

        /// <summary>
        /// Returns all siblings including this node itself, taken from whichever container holds
        /// it.
        /// </summary>
        internal override List<NodeBase> GetSameLevelNode()
        {
            var lstSameLevelNode = new List<NodeBase>();

            if (this.ParentNode is MindMapRootNode)
            {
                if (this.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    lstSameLevelNode.AddRange(this.MindMapTree.LeftSubNodeContainer.Children.OfType<NodeBase>());
                }
                else if (this.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    lstSameLevelNode.AddRange(this.MindMapTree.RightSubNodeContainer.Children.OfType<NodeBase>());
                }
            }
            else
            {
                lstSameLevelNode.AddRange((this.ParentNode as MindMapSubNode).SubNodeContainer.Children.OfType<NodeBase>());
            }

            return lstSameLevelNode;
        }

        /// <summary>
        /// Reacts only during a drag tracked by the AdornerManager. It computes the drop hint from
        /// the pointer position relative to NodeContainer, and marking the event handled stops the
        /// bubbling DragOver from reaching ancestor nodes' handlers.
        /// </summary>
        void NodeContainer_DragOver(object sender, DragEventArgs e)
        {
            if (this.TreeBase.AdornerManager.IsDragging)
            {
                var dragTips = MindMapTree.TreeLayout.GetLayoutInfo(this, e.GetPosition(NodeContainer));
                this.TreeBase.AdornerManager.SetDragTips(dragTips);
                e.Handled = true;
            }
        }
    }
}
