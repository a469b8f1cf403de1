/*
 * Shows a mind map as a centred root control with two stacks of branch controls, one on the left
 * and one on the right, built from the tree's data model. Loading creates the root, then walks the
 * left and the right data lists depth first, adding one sub-node control per data node to the
 * matching StackPanel, and finally creates and lays out summary and relation nodes. Editing
 * operations (add, paste, remove, drag-drop, move up or down, media, text, remark, expand) find
 * the UI node by ID through recursive search of the live containers. They then change both the
 * control tree and its data node, and redraw the branch lines. Operations that touch summaries
 * copy each affected summary's data into a dictionary before changing it, then pair those copies
 * with the current state and pass both lists to the On... notification methods. The IsInitializing
 * flag makes branch redraws, tools-grid updates, selection notifications and bounds return early
 * while bulk work runs.
 */
namespace TalmeRen.Tree.MindMap
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Interface;
    using Entity.Elements.NodeTree;
    using Entity.Elements.Media;
    using Enumerates;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Effects;
    using LayoutHelper;
    using UserControls;
    using Utilities;
    using Entity.Elements.NodeTree.MindMap;
    using Entity.Node;
    using ExMessageBox;

    /// <summary>
    /// MindMapTree.xaml 的交互逻辑
    /// </summary>
    public partial class MindMapTree : TreeBase
    {
        #region 属性

        /// <summary>
        /// Used in InitNodeAsync as the margin on all four sides of both the root node and
        /// ToolsGrid, so both are given the same offset.
        /// </summary>
        private const double maxMargin = -16 * 15 * 16;
        /// <summary>
        /// 思维导图X方向间隙
        /// </summary>
        public const double XGap = 30;
        /// <summary>
        /// 思维导图Y方向间隙
        /// </summary>
        public const double YGap = 15;
        /// <summary>
        /// 思维导图实体LINQ类
        /// </summary>
        public SWMindMapTree SwMindMapTree => SwMapTree as SWMindMapTree;
        /// <summary>
        /// Assigned in InitNodeAsync. Until InitSWMapTree has run it is null, and methods here that
        /// read it, such as FindNode, GetAllNode, SelectNodeByArea and SetAllowDrop, would throw
        /// NullReferenceException.
        /// </summary>
        public MindMapRootNode UcMindMapRootNode { get; set; }
        /// <summary>
        /// 节点视图
        /// </summary>
        public Grid NodeView { get; set; }
        /// <summary>
        /// 左边框
        /// </summary>
        public Grid LeftNodeView { get; set; }
        /// <summary>
        /// 右边框
        /// </summary>
        public Grid RightNodeView { get; set; }
        /// <summary>
        /// 左边子节点容器
        /// </summary>
        public StackPanel LeftSubNodeContainer { get; set; }
        /// <summary>
        /// 右边子节点容器
        /// </summary>
        public StackPanel RightSubNodeContainer { get; set; }
        #endregion//属性

        #region 构造函数

        /// <summary>
        /// The steps run in this order for two reasons. The type-keyed style can only be found
        /// after the dictionary is merged, and ApplyTemplate needs that style's template to resolve
        /// the named parts read in OnApplyTemplate.
        /// </summary>
        public MindMapTree()
        {
            InitializeComponent();
            // MindMapTree.xaml holds the templates of the map and of its sub nodes.
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/TalmeRen.Tree;component/MindMap/MindMapTree.xaml", UriKind.Relative) });
            // FindResource throws ResourceReferenceKeyNotFoundException if no style keyed by this
            // type exists in the merged dictionary or further up the resource tree.
            Style = (Style)FindResource(typeof(MindMapTree));
            TreeLayout = new MindMapLayout(this);
            // Applying the template here, rather than at the first layout pass, fills NodeView,
            // both side views and both containers and hooks their SizeChanged handlers. All of
            // this happens before InitSWMapTree can add any node to them.
            ApplyTemplate();
        }
        #endregion//构造函数

        #region 方法

        /// <summary>
        /// 设置MindMap样式
        /// </summary>
        /// <param name="lstSubNode"></param>
        private void SetMindTreeStyle(List<SWMindMapSubNode> lstSubNode)
        {
            // Styles each data node before its children, depth first, and the recursion ends at
            // nodes whose LstSubNode is empty. Only data nodes are touched, so nodes under folded
            // branches are styled as well; the visuals follow from the ReDrawBranch call in
            // SetMapTreeStyle.
            foreach (SWMindMapSubNode subNode in lstSubNode)
            {
                MapTreeStyleManager.SetNodeStyle(SwMindMapTree.SwMapTreeStyle, subNode);

                SetMindTreeStyle(subNode.LstSubNode);
            }
        }
        /// <summary>
        /// 设置子类可否可拖动
        /// </summary>
        /// <param name="lstSubNode"></param>
        /// <param name="allowDrop"></param>
        private void SetAllowDrop(IEnumerable<MindMapSubNode> lstSubNode, bool allowDrop)
        {
            // A selected node is switched into or out of drag mode with BeginDrag or EndDrag, and
            // its subtree is not visited. Any other node has AllowDrop set, and the walk enters
            // its children only when its IsExpandRight flag is set, so nodes under a folded branch
            // keep whatever AllowDrop they had.
            foreach (MindMapSubNode subNode in lstSubNode)
            {
                if (Selection.Contains(subNode))
                {
                    if (allowDrop)
                    {
                        subNode.BeginDrag();
                    }
                    else
                    {
                        subNode.EndDrag();
                    }
                }
                else
                {
                    subNode.AllowDrop = allowDrop;

                    if (subNode.SwMapTreeNode.IsExpandRight)
                    {
                        SetAllowDrop(subNode.SubNodeContainer.Children.OfType<MindMapSubNode>(), allowDrop);
                    }
                }
            }

        }

        /// <summary>
        /// 框选时添加选择节点
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="lstNode"></param>
        internal void AddSelectionByArea(Rect rect, IEnumerable<MindMapSubNode> lstNode)
        {
            // Each node's children are searched whether or not the node itself intersected the
            // rectangle. One drag rectangle can therefore pick up a parent, some of its
            // descendants, or descendants alone. Nodes that are already selected are passed to
            // AddSelection again when hit.
            foreach (MindMapSubNode node in lstNode)
            {
                if (node.Intersects(rect))
                {
                    SelectionService.AddSelection(node);
                }
                AddSelectionByArea(rect, node.SubNodeContainer.Children.OfType<MindMapSubNode>());
            }
        }
        /// <summary>
        /// 初始化节点
        /// </summary>
        private async Task InitNodeAsync()
        {
            // The root control is built from the tree's RootNode with no parent and is stored both
            // in UcMindMapRootNode and in the base field rootNode. UpdateToolsGridLayout measures
            // every selected node relative to rootNode's ContentGrid.
            UcMindMapRootNode = new MindMapRootNode(SwMindMapTree.RootNode, null, this);
            UcMindMapRootNode.VerticalAlignment = VerticalAlignment.Center;
            UcMindMapRootNode.HorizontalAlignment = HorizontalAlignment.Center;
            // Centre alignment together with the same margin on every side keeps the root at the
            // middle of RootGrid; ToolsGrid is given the identical margin.
            UcMindMapRootNode.Margin = new Thickness(maxMargin);
            rootNode = UcMindMapRootNode;
            ToolsGrid.Margin = new Thickness(maxMargin);
            RootGrid.Children.Add(UcMindMapRootNode);
            // A change in root width moves the inner edge of both side views, so both margins are
            // recomputed here. Size changes of each container on its own are handled by the
            // handlers wired in OnApplyTemplate.
            UcMindMapRootNode.SizeChanged += (sender, e) =>
            {
                UpdateLeftViewMargin();
                UpdateRightViewMargin();
            };

            // Everything below the root is built by this awaited call, which yields after every
            // node, so the tree fills in while the dispatcher keeps running.
            await InitSubNode();
        }
        /// <summary>
        /// 初始化子节点
        /// </summary>
        private async Task InitSubNode()
        {
            // Runs in strict sequence: every left branch, then every right branch, then summary
            // and relation nodes are created and then laid out. The summary and relation steps
            // start only after both awaited node builds have finished.
            await InitSubNodeAsync(UcMindMapRootNode, SwMindMapTree.LstLeftSubNode, LeftSubNodeContainer, SWDirection.Left);
            await InitSubNodeAsync(UcMindMapRootNode, SwMindMapTree.LstRightSubNode, RightSubNodeContainer, SWDirection.Right);

            InitSummaryNode();
            InitRelationNode();

            RefreshSummaryLayout();
            RefreshRelationLayout();
        }
        /// <summary>
        /// 创建子节点(异步)
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="lstSwSubNode"></param>
        /// <param name="parentContainer"></param>
        /// <param name="direction"></param>
        private async Task InitSubNodeAsync(NodeBase parentNode, List<SWMindMapSubNode> lstSwSubNode, StackPanel parentContainer, SWDirection direction = SWDirection.Right)
        {
            // Creates one control per data node, adds it to the parent's container, and builds its
            // whole subtree before moving to the next sibling, so the visual order matches the
            // data order.
            foreach (SWMindMapSubNode swSubNode in lstSwSubNode)
            {
                // InitNode on the parent control builds the child control; the cast throws
                // InvalidCastException if it returns anything other than a MindMapSubNode.
                MindMapSubNode mapSubNode = (MindMapSubNode)parentNode.InitNode(parentNode, swSubNode, SwMindMapTree.SwElementType);
                parentContainer.Children.Add(mapSubNode);
                // IntZIndex becomes the child's position among the container's children: the first
                // child added gets 0, the third gets 2. The same kind of position is later read
                // back through GetNodeIndex when moves and removals are recorded.
                mapSubNode.SwMapTreeNode.IntZIndex = parentContainer.Children.Count - 1;

                // Awaiting a one-millisecond sleep on a pool thread yields control after every
                // node. Because the await resumes on the captured dispatcher context, the next
                // control is still created on the UI thread, and the dispatcher can render and
                // handle input between nodes.
                await Task.Run(() => Thread.Sleep(1));

                // The recursive call omits direction, so below the first level the default Right
                // is passed. This fits SetExpandNodeState, where the Left path is taken only for
                // the root, so left-side descendants are still handled through their own
                // SubNodeContainer.
                await InitSubNodeAsync(mapSubNode, swSubNode.LstSubNode, mapSubNode.SubNodeContainer);
                // Runs once per child, after that child's whole subtree exists, with isInit true
                // so that a parent stored as folded is folded in the view. A parent with an empty
                // list never reaches this call.
                SetExpandNodeState(parentNode, direction, true);
            }
        }
        /// <summary>
        /// 创建子节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="lstSwSubNode"></param>
        /// <param name="parentContainer"></param>
        /// <param name="direction"></param>
        private List<INodeSelectable> CreateSubNode(NodeBase parentNode, List<SWMindMapSubNode> lstSwSubNode, StackPanel parentContainer, SWDirection direction = SWDirection.Right, bool isInit = true)
        {
            // Synchronous counterpart of InitSubNodeAsync, used when nodes are added after
            // loading. It returns only the controls created at this level: the result of each
            // recursive call is discarded, so callers get the direct children and not their
            // descendants.
            List<INodeSelectable> lstNode = new List<INodeSelectable>();
            foreach (SWMindMapSubNode swSubNode in lstSwSubNode)
            {
                MindMapSubNode mapSubNode = (MindMapSubNode)parentNode.InitNode(parentNode, swSubNode, SwMindMapTree.SwElementType);
                parentContainer.Children.Add(mapSubNode);
                mapSubNode.SwMapTreeNode.IntZIndex = parentContainer.Children.Count - 1;

                // Direction is not forwarded, so nested levels use the default Right. isInit is
                // passed down, so the whole new subtree follows the same fold rule.
                CreateSubNode(mapSubNode, swSubNode.LstSubNode, mapSubNode.SubNodeContainer,
                    isInit: isInit);
                // With isInit false, a parent stored as folded is expanded, so nodes added under
                // it become visible; with true, the stored fold state is applied.
                SetExpandNodeState(parentNode, direction, isInit);
                lstNode.Add(mapSubNode);
            }
            return lstNode;
        }
        /// <summary>
        /// 设置节点展开与否的状态,只是通过本地标识是否存在来做视图的显示与隐藏
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="direction"></param>
        /// <param name="isInit"></param>
        private void SetExpandNodeState(NodeBase parentNode, SWDirection direction, bool isInit)
        {
            #region StackPanel

            // Only the root has a separate left container, so the Left path is taken only when the
            // parent is the root and the direction is Left. Every other call, including one for a
            // left-side sub node, is handled through the right expand flag and the node's own
            // SubNodeContainer.
            if (parentNode.SwMapTreeNode.SwNodeType == SWNodeType.Root && direction == SWDirection.Left)
            {
                //为了防止节点删完再新添加节点时，左右子节点容器被隐藏的问题，所以此处先设为展开方向
                parentNode.SetExpandState(SWDirection.Left, true);

                // When the data marks the left side folded, a load (isInit) folds the view to
                // match, while a later addition unfolds it so the new nodes are shown. When it is
                // unfolded, the left container is simply made visible.
                if (!parentNode.SwMapTreeNode.IsExpandLeft)
                {
                    if (isInit)
                    {
                        VisualStateManager.Fold(parentNode, SWDirection.Left);
                    }
                    else
                    {
                        VisualStateManager.Expand(parentNode, SWDirection.Left);
                    }
                }
                else
                {
                    LeftSubNodeContainer.Visibility = Visibility.Visible;
                }
            }
            else
            {
                parentNode.SetExpandState(SWDirection.Right, true);
                //为了防止节点删完再新添加节点时，左右子节点容器被隐藏的问题，所以此处先设为展开方向
                if (!parentNode.SwMapTreeNode.IsExpandRight)
                {
                    // Same rule as the left side: a folded parent is folded in the view at load
                    // and unfolded when nodes are added later.
                    if (isInit)
                    {
                        VisualStateManager.Fold(parentNode, SWDirection.Right);
                    }
                    else
                    {
                        VisualStateManager.Expand(parentNode, SWDirection.Right);
                    }
                }
                else
                {
                    // An unfolded root shows RightSubNodeContainer. Any other parent is cast to
                    // MindMapSubNode, and its own container is shown.
                    if (parentNode.SwMapTreeNode.SwNodeType == SWNodeType.Root)
                    {
                        RightSubNodeContainer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        (parentNode as MindMapSubNode).SubNodeContainer.Visibility = Visibility.Visible;
                    }
                }
            }
            #endregion//StackPanel
        }
        /// <summary>
        /// 重绘分支连接线
        /// </summary>
        /// <param name="lstMindMapNode"></param>
        private void ReDrawBranch(IEnumerable<MindMapSubNode> lstMindMapNode)
        {
            // Pre-order walk: each node draws its branch before its children do. Children are read
            // from the live SubNodeContainer, so only nodes present in the visual tree are
            // redrawn.
            foreach (var item in lstMindMapNode)
            {
                item.DrawBranch();

                IEnumerable<MindMapSubNode> lstSubNode = item.SubNodeContainer.Children.OfType<MindMapSubNode>();
                ReDrawBranch(lstSubNode);
            }
        }
        /// <summary>
        /// 更改左侧Margin值
        /// </summary>
        internal void UpdateLeftViewMargin()
        {
            // Example: a container 300 wide and 1000 high, a root 100 wide and a control 800 by
            // 600 give mx = -(300 + 50 - 400) = 50 and my = -(1000 - 600) / 2 = -200. The left
            // view is then offset 50 from the left edge and overhangs the control by 200 above and
            // below, keeping it vertically centred.
            double mx = -(LeftSubNodeContainer.ActualWidth + UcMindMapRootNode.ActualWidth / 2 - this.ActualWidth / 2);
            double my = -(LeftSubNodeContainer.ActualHeight - this.ActualHeight) / 2;
            LeftNodeView.Margin = new Thickness(mx, my, 0, my);
        }
        /// <summary>
        /// 更改右侧Margin值
        /// </summary>
        internal void UpdateRightViewMargin()
        {
            // Mirror of UpdateLeftViewMargin: the horizontal value goes into the right margin of
            // RightNodeView. A 300-wide container, a 100-wide root and an 800-wide control give a
            // right margin of 50.
            double mx = -(RightSubNodeContainer.ActualWidth + UcMindMapRootNode.ActualWidth / 2 - this.ActualWidth / 2);
            double my = -(RightSubNodeContainer.ActualHeight - this.ActualHeight) / 2;
            RightNodeView.Margin = new Thickness(0, my, mx, my);
        }
        /// <summary>
        /// 递归创建节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="lstSwSubNode"></param>
        /// <param name="direction"></param>
        private void AddSubNode(NodeBase parentNode, List<SWMindMapSubNode> lstSwSubNode, SWDirection direction)
        {
            // Unlike CreateSubNode, each top-level node is inserted with parentNode.AddNode at the
            // position stored in its IntZIndex and on the given side, so it returns to a recorded
            // sibling position. Only its descendants are built by CreateSubNode.
            foreach (SWMindMapSubNode swNode in lstSwSubNode)
            {
                MindMapSubNode node = (MindMapSubNode)parentNode.InitNode(parentNode, swNode, SwMindMapTree.SwElementType);
                parentNode.AddNode(parentNode, node, swNode.IntZIndex, direction);

                // isInit is left at its default of true here, so descendants take the fold state
                // stored in their data.
                CreateSubNode(node, swNode.LstSubNode, node.SubNodeContainer, direction);
            }
        }
        /// <summary>
        /// 递归查找节点
        /// </summary>
        /// <param name="lstSubNode"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        private NodeBase FindNode(List<MindMapSubNode> lstSubNode, Guid nodeID)
        {
            // Depth-first, pre-order search through the live containers. It returns the first
            // control whose data ID matches, and null when no node in the subtree has that ID.
            foreach (MindMapSubNode item in lstSubNode)
            {
                if (item.SwMapTreeNode.ID == nodeID) return item;
                NodeBase result = FindNode(item.SubNodeContainer.Children.OfType<MindMapSubNode>().ToList(), nodeID);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// 递归获取所有节点
        /// </summary>
        /// <param name="lstSubNode"></param>
        /// <returns></returns>
        private void GetNode(IEnumerable<MindMapSubNode> lstSubNode, List<NodeBase> lstNodeBase)
        {
            // Appends in pre-order, each node before its descendants, reading children from the
            // live containers.
            foreach (MindMapSubNode item in lstSubNode)
            {
                lstNodeBase.Add(item);
                GetNode(item.SubNodeContainer.Children.OfType<MindMapSubNode>(), lstNodeBase);
            }
        }
        /// <summary>
        /// 根据节点序号移动
        /// </summary>
        /// <param name="nodeBase"></param>
        /// <param name="index"></param>
        private void MoveNodeToIndex(NodeBase nodeBase, int index)
        {
            // The node is taken out before it is added back, so index refers to the sibling order
            // without the node. The parent is read from nodeBase.ParentNode, so the node stays
            // under the same parent and on the side stored in its data, and only that side is
            // redrawn.
            nodeBase.ParentNode.RemoveNode(nodeBase);
            nodeBase.ParentNode.AddNode(nodeBase.ParentNode, nodeBase, index, nodeBase.SwMapTreeNode.SwDirection);
            ReDrawBranch(nodeBase.SwMapTreeNode.SwDirection);

            // The add-button grid is repositioned because the selected node may now sit elsewhere.
            UpdateToolsGridLayout();
        }
        #endregion//方法

        #region 事件

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Every named part is required, and a missing one throws at once. Later code can
            // therefore use NodeView, the side views and the containers without null checks.
            NodeView = Template.FindName("NodeView", this) as Grid;
            if (NodeView == null) throw new Exception("NodeView template is missing!");
            LeftNodeView = Template.FindName("LeftNodeView", this) as Grid;
            if (LeftNodeView == null) throw new Exception("LeftNodeView template is missing!");
            RightNodeView = Template.FindName("RightNodeView", this) as Grid;
            if (RightNodeView == null) throw new Exception("RightSubNodeContainer template is missing!");
            LeftSubNodeContainer = Template.FindName("LeftSubNodeContainer", this) as StackPanel;
            if (LeftSubNodeContainer == null) throw new Exception("LeftSubNodeContainer template is missing!");
            RightSubNodeContainer = Template.FindName("RightSubNodeContainer", this) as StackPanel;
            if (RightSubNodeContainer == null) throw new Exception("RightSubNodeContainer template is missing!");

            // A container's size change recomputes only its own side's margin; root size changes
            // are handled separately in InitNodeAsync.
            LeftSubNodeContainer.SizeChanged += (sender, e) =>
            {
                UpdateLeftViewMargin();
            };

            RightSubNodeContainer.SizeChanged += (sender, e) =>
            {
                UpdateRightViewMargin();
            };
        }
        /// <summary>
        /// 设置根节点默认样式
        /// </summary>
        public override void SetRootNodeDefaultStyle()
        {
            UcMindMapRootNode.SetDefaultStyle(true);
        }
        /// <summary>
        /// 初始化思维导图
        /// </summary>
        /// <param name="swMapTree"></param>
        public override void InitSWMapTree(SWMapTree swMapTree)
        {
            // The flag is raised before the base stores the tree. Branch redraws, tools-grid
            // updates, selection notifications and bounds triggered while nodes are being built
            // therefore return early.
            IsInitializing = true;
            base.InitSWMapTree(swMapTree);

            // The returned task is not awaited. InitNodeAsync runs synchronously up to its first
            // yield and then returns here, and the rest of the tree is built on later dispatcher
            // turns.
            InitNodeAsync();
        }
        /// <summary>
        /// 重绘分支连接线
        /// </summary>
        /// <param name="swDirection"></param>
        public override void ReDrawBranch(SWDirection swDirection)
        {
            // Returns without drawing while IsInitializing is set; DropNodes and
            // SetExpandNodeState clear the flag and then call ReDrawBranch themselves.
            if (IsInitializing) return;
            //为什么这里还要加个UpdateLayout？
            //因为添加节点时，对后台数据增删改和前台UI的显示是异步的，有可能在进行父节点高度计算时，子节点还没显示
            //所以，这里需要先进行一下布局计算
            UpdateLayout();
            IEnumerable<MindMapSubNode> lstMindMapNode = null;
            // Only Left and Right pick a top-level container, and the redraw then covers that
            // side's whole subtree.
            if (swDirection == SWDirection.Left)
            {
                lstMindMapNode = LeftSubNodeContainer.Children.OfType<MindMapSubNode>();
            }
            else if (swDirection == SWDirection.Right)
            {
                lstMindMapNode = RightSubNodeContainer.Children.OfType<MindMapSubNode>();
            }

            ReDrawBranch(lstMindMapNode);
            //二开新增
            RefreshRelationLayout();
        }
        /// <summary>
        /// 重绘分支连接线
        /// </summary>
        public override void ReDrawBranch()
        {
            if (IsInitializing) return;
            //为什么这里还要加个UpdateLayout？
            //因为添加节点时，对后台数据增删改和前台UI的显示是异步的，有可能在进行父节点高度计算时，子节点还没显示
            //所以，这里需要先进行一下布局计算
            UpdateLayout();
            // Both sides are redrawn from the live containers, left first.
            var lstLeftNode = LeftSubNodeContainer.Children.OfType<MindMapSubNode>();
            var lstRightNode = RightSubNodeContainer.Children.OfType<MindMapSubNode>();
            ReDrawBranch(lstLeftNode);
            ReDrawBranch(lstRightNode);
            //二开新增
            RefreshRelationLayout();
        }
        /// <summary>
        /// 选择项改变事件
        /// </summary>
        /// <param name="lstSelection"></param>
        public override void OnSelectionChanged(List<INodeSelectable> lstSelection)
        {
            // While initializing, the base handler is skipped too, so selection listeners are not
            // notified of selections made during a build.
            if (IsInitializing) return;

            // The add-button grid is updated before the base handler runs.
            UpdateToolsGridLayout();
            base.OnSelectionChanged(lstSelection);
        }
        /// <summary>
        /// 更新ToolsGrid大小
        /// </summary>
        public override void UpdateToolsGridLayout()
        {
            // Preview mode and initialization leave the add-button grid untouched.
            if (IsInitializing || IsPreviewMode) return;
            //判断是选中一个节点，并且没有输入状态，并且不是拖拽状态
            if (Selection.Count == 1 && !IsTextInput && Selection[0].ContentGrid.ActualWidth != 0 && Selection[0].ContentGrid.ActualHeight != 0 && !AdornerManager.IsDragging)
            {
                NodeBase node = Selection[0];
                AddNodeGrid.IsHitTestVisible = true;
                //AddNodeGrid,始终处于节点中心轴
                AddNodeGrid.Width = node.ContentGrid.ActualWidth + 44;
                AddNodeGrid.Height = node.ContentGrid.ActualHeight + 44;
                AddLeftButton.Visibility = Visibility.Visible;
                AddRightButton.Visibility = Visibility.Visible;
                AddUpButton.Visibility = Visibility.Visible;
                AddDownButton.Visibility = Visibility.Visible;

                var deviceWidth = node.ContentGrid.ActualWidth;
                var deviceHeight = node.ContentGrid.ActualHeight;
                //如果为根节点
                if (node.SwMapTreeNode.SwNodeType == SWNodeType.Root)
                {
                    // A zero margin leaves the grid at its default position for the root. The up
                    // and down buttons are hidden because the root does not sit in a sibling list.
                    AddNodeGrid.Margin = new Thickness(0);
                    AddUpButton.Visibility = Visibility.Hidden;
                    AddDownButton.Visibility = Visibility.Hidden;
                }
                //如果为子节点，并且为右边
                else if (node.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    Point p = new Point(0, 0);
                    Point ps = new Point(0, 0);
                    ps = node.ContentGrid.TranslatePoint(p, rootNode.ContentGrid);
                    // The margin is twice the offset between the node's centre and the root's
                    // centre. With a 120-wide root and an 80-wide node at ps.X = 200, the node's
                    // centre is 200 + 40 - 60 = 180 right of the root's, and the left margin is 2
                    // × 200 - (120 - 80) = 360. The vertical margin works the same way. In WPF a
                    // one-sided margin moves a centre-aligned element by half its size, so 360
                    // moves the grid by 180.
                    AddNodeGrid.Margin = new Thickness((ps.X) * 2 - (rootNode.ContentGrid.ActualWidth - node.ContentGrid.ActualWidth), (ps.Y) * 2 - (rootNode.ContentGrid.ActualHeight - node.ContentGrid.ActualHeight), 0, 0);
                }
                //如果为子节点，并且为左边
                else if (node.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    // For a left node the reference point is the content's (ActualWidth, 0) corner
                    // in its own coordinates, not its origin. The result goes through the same
                    // margin formula as on the right side.
                    Point p = new Point(node.ContentGrid.ActualWidth, 0);
                    Point ps = new Point(0, 0);
                    ps = node.ContentGrid.TranslatePoint(p, rootNode.ContentGrid);
                    AddNodeGrid.Margin = new Thickness((ps.X) * 2 - (rootNode.ContentGrid.ActualWidth - node.ContentGrid.ActualWidth), (ps.Y) * 2 - (rootNode.ContentGrid.ActualHeight - node.ContentGrid.ActualHeight), 0, 0);
                }
                //添加动画
                if (isSelectedStoryBoard == null)
                {
                    // Both storyboards are looked up once and cached in their fields; FindResource
                    // throws if the key is missing.
                    isSelectedStoryBoard = (Storyboard)FindResource("IsSelected");
                }
                isSelectedStoryBoard.Begin();
            }
            //如果多选或者没有选择或者是在输入状态或者在拖拽状态
            else
            {
                // Hit testing is turned off so the hidden add buttons take no clicks. The
                // UnSelected storyboard is started on every such call, even when the grid is
                // already hidden.
                AddNodeGrid.IsHitTestVisible = false;
                if (unSelectedStoryBoard == null)
                {
                    unSelectedStoryBoard = (Storyboard)FindResource("UnSelected");
                }
                unSelectedStoryBoard.Begin();
            }
        }
        /// <summary>
        /// 框选节点
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public override bool SelectNodeByArea(Rect rect)
        {
            // Hits are added to the current selection and nothing is cleared here. The result is
            // therefore true whenever anything is selected after the call, including nodes that
            // were selected before.
            if (UcMindMapRootNode.Intersects(rect))
            {
                SelectionService.AddSelection(UcMindMapRootNode);
            }
            AddSelectionByArea(rect, LeftSubNodeContainer.Children.OfType<MindMapSubNode>());
            AddSelectionByArea(rect, RightSubNodeContainer.Children.OfType<MindMapSubNode>());

            return Selection.Count > 0;
        }
        /// <summary>
        /// 节点完成移动
        /// 1、删除选择的节点（包括删除本身的，还有对应的总结的）
        /// 2、创建新的节点，（包括创建本身的，和对应总节点的）
        /// 3、刷新视图
        /// </summary>
        public override void DropNodes()
        {
            // The base runs first. Nothing below happens unless the drag produced DragTips, which
            // supplies the new parent, the target node, the layout side and the insert direction.
            base.DropNodes();

            if (AdornerManager.DragTips != null)
            {
                DragTips dragTips = AdornerManager.DragTips;

                try
                {
                    // IsInitializing suppresses redraws and tools-grid updates while nodes are
                    // moved one by one. The finally block clears it, redraws once and selects the
                    // drop parent, even after an error.
                    IsInitializing = true;
                    //先进行一下过滤，选中的节点中，删除这个节点一样删除了其子节点
                    List<NodeBase> lstSelectionSubNode = FilterSubNode(Selection.OfType<NodeBase>().ToList());

                    // lstOldNode gets clones taken before any node is touched and lstNewNode gets
                    // clones taken after all moves, so OnMoveMapNode receives matching before and
                    // after states in the same order.
                    var lstOldNode = new List<SWMapTreeNode>();
                    var lstNewNode = new List<SWMapTreeNode>();
                    lstSelectionSubNode.ForEach(subNode =>
                    {
                        // The index is written into the data before cloning, so each snapshot
                        // records where the node sat under its old parent.
                        subNode.SwMapTreeNode.IntZIndex = subNode.GetNodeIndex();
                        lstOldNode.Add(subNode.SwMapTreeNode.Clone(false) as SWMapTreeNode);
                    });
                    //二开新增，用于记录该节点Move时的Summary的历史数据
                    var dictBeAffectedSummary = new Dictionary<Guid, SWSummaryNode>();
                    // Only one parent is tracked. If the drop opens several folded parents, the
                    // last one wins; if none is opened, the ID keeps its initial value and the
                    // direction stays Left.
                    Guid oldSuperiorNodeID = Guid.Empty;
                    SWDirection oldSuperiorNodeDirection = SWDirection.Left;
                    foreach (var swNode in lstSelectionSubNode)
                    {
                        //获取目标节点的所有子节点（目标节点最终的目标位置不明确，所以取入口数据）
                        //并且，要先拿到受影响的节点，之后目标节点会被删除，找不到数据了
                        List<INodeSelectable> lstAllNode = new List<INodeSelectable>();
                        lstAllNode.Add(swNode);
                        lstAllNode.AddRange(swNode.GetAllChildNode(SWDirection.Right));
                        //拿到该节点下的上次的总结性节点
                        List<SummaryNode> lstSummaryNode = SummaryManager.GetSummaryNodes(lstAllNode);

                        //二开新增，用于Move结束后删除副节点的总结项
                        List<SummaryNode> lstParentSummaryNodes = SummaryManager.GetParentSummaryNodes(lstAllNode);

                        #region 历史相关

                        // Each summary attached to the moved subtree is snapshotted once, keyed by
                        // ID, before it changes. Later encounters of the same summary are skipped,
                        // so the dictionary keeps the state from before the whole drop.
                        foreach (var item in lstSummaryNode)
                        {
                            if (!dictBeAffectedSummary.ContainsKey(item.SwSummaryNode.ID))
                            {
                                dictBeAffectedSummary.Add(item.SwSummaryNode.ID, item.SwSummaryNode.Clone(false) as SWSummaryNode);
                            }
                            //对数据本身刷新一下方向，这个会影响到后面的布局，界面不刷新也会按照原始方向处理
                            item.SwSummaryNode.SwDirection = dragTips.LayoutDirection;
                        }

                        // Enclosing summaries that are not themselves attached to the subtree lose
                        // the node and the summaries attached to it.
                        foreach (var updateSummary in lstParentSummaryNodes)
                        {
                            //如果总结性节点已经包含了这两个节点了，那么父节点的就不需要计算了，不会影响结果
                            if (!lstSummaryNode.Contains(updateSummary))
                            {
                                if (!dictBeAffectedSummary.ContainsKey(updateSummary.SwSummaryNode.ID))
                                {
                                    dictBeAffectedSummary.Add(updateSummary.SwSummaryNode.ID, updateSummary.SwSummaryNode.Clone(false) as SWSummaryNode);
                                }
                                //移除该节点
                                updateSummary.RemoveChildNode(swNode);
                                lstSummaryNode.ForEach(node =>
                                {
                                    //移除该节点所属的总达性节点
                                    updateSummary.RemoveChildNode(node);
                                });
                            }
                        }

                        #endregion//历史相关

                        //根据目标节点决定添加到合适位置
                        //_从原始父节点中删除节点_
                        swNode.ParentNode.RemoveNode(swNode);
                        //_刷新数据方向_
                        swNode.ParentNode = dragTips.ParentNode;
                        ((swNode.SwMapTreeNode as SWMindMapSubNode)).UpdateLevel(dragTips.ParentNode.SwMapTreeNode.IntLevel + 1);
                        (swNode.SwMapTreeNode as SWMindMapSubNode).UpdateDirection(dragTips.LayoutDirection);
                        //_将节点动态绑定上去_
                        int nodeNewIndex = 0;
                        // Dropping on the root appends at the end of the chosen side's container;
                        // for example, a right side with four branches gives index 4. A folded
                        // side is opened and remembered for the history event.
                        if (dragTips.NodeBase is MindMapRootNode)
                        {
                            if (dragTips.AddDirecion == SWDirection.Left)
                            {
                                nodeNewIndex = LeftSubNodeContainer.Children.Count;
                                if (!dragTips.ParentNode.SwMapTreeNode.IsExpandLeft)
                                {
                                    //追踪父节点和父节点的朝向
                                    oldSuperiorNodeID = dragTips.ParentNode.SwMapTreeNode.ID;
                                    oldSuperiorNodeDirection = SWDirection.Left;
                                    dragTips.ParentNode.SwMapTreeNode.IsExpandLeft = true;
                                }
                            }
                            else if (dragTips.AddDirecion == SWDirection.Right)
                            {
                                nodeNewIndex = RightSubNodeContainer.Children.Count;
                                if (!dragTips.ParentNode.SwMapTreeNode.IsExpandRight)
                                {
                                    //追踪父节点和父节点的朝向
                                    oldSuperiorNodeID = dragTips.ParentNode.SwMapTreeNode.ID;
                                    oldSuperiorNodeDirection = SWDirection.Right;
                                    dragTips.ParentNode.SwMapTreeNode.IsExpandRight = true;
                                }
                            }
                        }
                        else
                        {
                            // For any other target the index is relative to the target node. Up
                            // takes its index and Down its index plus one, so a target at index 2
                            // gives 2 or 3. Right appends as the last child of the new parent, and
                            // any other direction leaves 0.
                            if (dragTips.AddDirecion == SWDirection.Up)
                            {
                                nodeNewIndex = dragTips.NodeBase.GetNodeIndex();
                            }
                            else if (dragTips.AddDirecion == SWDirection.Down)
                            {
                                nodeNewIndex = dragTips.NodeBase.GetNodeIndex() + 1;
                            }
                            else if (dragTips.AddDirecion == SWDirection.Right)
                            {
                                nodeNewIndex = (dragTips.ParentNode as MindMapSubNode).SwSubNode.LstSubNode.Count;
                            }
                            // A drop under a folded non-root parent opens that parent's right side
                            // and records it for the history event.
                            if (!dragTips.ParentNode.SwMapTreeNode.IsExpandRight)
                            {
                                //追踪父节点和父节点的朝向
                                oldSuperiorNodeID = dragTips.ParentNode.SwMapTreeNode.ID;
                                oldSuperiorNodeDirection = SWDirection.Right;
                                dragTips.ParentNode.SwMapTreeNode.IsExpandRight = true;
                            }
                        }
                        //更改目标节点父节点的子节点，之前做了一样的，直接拿过来使用了
                        dragTips.ParentNode.AddNode(dragTips.ParentNode, swNode, nodeNewIndex, dragTips.LayoutDirection);
                        //刷新内部的新的总节点数据
                        lstParentSummaryNodes = SummaryManager.GetParentSummaryNodes(dragTips.ParentNode);
                        // When the new node sits between two siblings, summaries enclosing both
                        // neighbours are collected too. With five children and the node at index
                        // 2, neighbours 1 and 3 are checked; at index 0 or 4 the check is skipped.
                        var swNodeCount = dragTips.ParentNode.GetChildCount(dragTips.LayoutDirection);
                        //处理相邻节点的嵌套情况，将相邻的两个的父节点也处理一下
                        if (swNodeCount > 2 && nodeNewIndex > 0 && nodeNewIndex < swNodeCount - 1)
                        {
                            NodeBase siblingsFront = dragTips.ParentNode.GetChildNodeByIndex(nodeNewIndex - 1, dragTips.LayoutDirection);
                            NodeBase siblingsBack = dragTips.ParentNode.GetChildNodeByIndex(nodeNewIndex + 1, dragTips.LayoutDirection);
                            if (siblingsFront != null && siblingsBack != null)
                            {
                                List<INodeSelectable> lstNode = new List<INodeSelectable>();
                                lstNode.Add(siblingsFront);
                                lstNode.Add(siblingsBack);
                                lstParentSummaryNodes.AddRange(SummaryManager.GetParentSummaryNodes(lstNode));
                            }
                        }
                        #region 历史相关

                        //获取当前目标父节点的总节点按照之前一样的方法更改，如果当次父节点有总节点，那么便是由总节点变为了分支节点（在目标父节点添加子节点之后）
                        //二开新增，用于修改本次父节点的
                        foreach (var updateSummary in lstParentSummaryNodes)
                        {
                            //目标节点的所有子节点加到对应的总结性节点上面
                            //如果总结性节点已经包含了这两个节点了，那么父节点的就不需要计算了，不会影响结果
                            if (!lstSummaryNode.Contains(updateSummary))
                            {
                                // These summaries gain the node, its descendants and its attached
                                // summaries. Summaries in lstSummaryNode are excluded from this
                                // step.
                                if (!dictBeAffectedSummary.ContainsKey(updateSummary.SwSummaryNode.ID))
                                {
                                    dictBeAffectedSummary.Add(updateSummary.SwSummaryNode.ID, updateSummary.SwSummaryNode.Clone(false) as SWSummaryNode);
                                }
                                lstAllNode.ForEach(node =>
                                {
                                    updateSummary.AddChildNode(node);
                                });
                                //添加该节点所属的总达性节点
                                lstSummaryNode.ForEach(node =>
                                {
                                    updateSummary.AddChildNode(node);
                                });
                            }
                        }
                        #endregion//历史相关
                        //刷新对应节点布局的数据，以便于后面布局使用
                        SummaryManager.Sort(lstSummaryNode);
                        lstSummaryNode.ForEach(node =>
                        {
                            node.RefreshLayout();
                        });
                    }
                    //生成新的数据，阻塞操作
                    lstSelectionSubNode.ForEach(subNode =>
                    {
                        // This runs after every node has been placed, so each clone carries its
                        // final index, level, direction and parent.
                        subNode.SwMapTreeNode.IntZIndex = subNode.GetNodeIndex();
                        lstNewNode.Add(subNode.SwMapTreeNode.Clone(false) as SWMapTreeNode);
                    });
                    //删除此节点之前的可能存在的没用的节点（两个相邻父子节点清空子节点时，会出现）
                    List<SummaryNode> lstAutoRemoveSummaryNode = SummaryManager.RemoveSameOfSummary();
                    List<SWSummaryNode> lstAutoRemoveSWSummaryNode = new List<SWSummaryNode>();
                    foreach (var item in lstAutoRemoveSummaryNode)
                    {
                        lstAutoRemoveSWSummaryNode.Add(item.SwSummaryNode);
                    }

                    List<SWSummaryNode> lstOldBeAffectedSummary = new List<SWSummaryNode>();
                    List<SWSummaryNode> lstNewBeAffectedSummary = new List<SWSummaryNode>();
                    // The before states come from the snapshots in the dictionary, and the after
                    // states from the summaries still present.
                    CreateSummaryHistoryParam(dictBeAffectedSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
                    RefreshSummaryLayout();

                    // The direction passed is that of the new parent. oldSuperiorNodeDirection
                    // tells which side of oldSuperiorNodeID was opened during the drop.
                    OnMoveMapNode(lstOldNode, lstNewNode, lstAutoRemoveSWSummaryNode, lstOldBeAffectedSummary, lstNewBeAffectedSummary, oldSuperiorNodeID, dragTips.ParentNode.SwMapTreeNode.SwDirection, oldSuperiorNodeDirection);
                }
                catch (Exception ex)
                {
                    // The error is shown and not rethrown. The finally block still restores the
                    // flag and redraws, but no move event is raised when an exception stops the
                    // move.
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
                finally
                {
                    // Layout is updated while the flag is still set, so the redraw that follows
                    // measures nodes in their new places.
                    UpdateLayout();
                    IsInitializing = false;

                    //添加完成后思维导图的显示和布局
                    ReDrawBranch();
                    SelectionService.SelectItem(dragTips.ParentNode);
                }
            }
        }

        /// <summary>
        /// Builds the two summary lists passed to history events from snapshots taken before a
        /// change. A summary that no longer exists is left out of the after list, so that list can
        /// be shorter than the before list; with an empty dictionary both lists stay empty.
        /// </summary>
        public void CreateSummaryHistoryParam(Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            #region 历史相关
            //历史相关，Summary
            if (dictBeAffectedSummary.Count > 0)
            {
                //记录移动前的Summary状态
                foreach (var item in dictBeAffectedSummary)
                {
                    lstOldBeAffectedSummary.Add(item.Value);
                }
                //记录目移后的Summary状态
                foreach (var item in dictBeAffectedSummary)
                {
                    SummaryNode updateSummary = SummaryManager.FindSummaryNode(item.Key);
                    if (updateSummary != null)
                    {
                        lstNewBeAffectedSummary.Add(updateSummary.SwSummaryNode);
                    }
                }
            }
            #endregion//历史相关
        }
        /// <summary>
        /// 允许Root点的换位
        /// 启动的时候对主节点开启
        /// </summary>
        /// <param name="allowDrop"></param>
        public override void SetAllowDrop(bool allowDrop)
        {
            // A folded side of the root is not visited, so nodes under it keep their current
            // AllowDrop.
            base.SetAllowDrop(allowDrop);
            if (UcMindMapRootNode.SwMapTreeNode.IsExpandLeft)
            {
                SetAllowDrop(LeftSubNodeContainer.Children.OfType<MindMapSubNode>(), allowDrop);
            }
            if (UcMindMapRootNode.SwMapTreeNode.IsExpandRight)
            {
                SetAllowDrop(RightSubNodeContainer.Children.OfType<MindMapSubNode>(), allowDrop);
            }
        }
        #endregion//事件
        #region 功能

        #region 添加
        /// <summary>
        /// 添加节点
        /// </summary>
        public override void AddSubNode()
        {
            // Each filtered selected node gets a child on its outward side: the root and
            // right-side nodes add on the right, and left-side nodes add on the left.
            List<NodeBase> lstSelectionSubNode = FilterSubNode(Selection.OfType<NodeBase>().ToList());
            foreach (NodeBase nodeBase in lstSelectionSubNode)
            {
                if (nodeBase.SwMapTreeNode.SwNodeType == SWNodeType.Root || nodeBase.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    nodeBase.AddRightNode();
                }
                else if (nodeBase.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    nodeBase.AddLeftNode();
                }
                //异步操作后，需要加此步刷新布局
                UpdateLayout();
            }

        }
        /// <summary>
        /// 根据选节点添加子节点
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="lstNode"></param>
        public override void AddSubNode(Guid parentID, List<SWMapTreeNode> lstNode)
        {
            try
            {
                // The side is taken from the first node, so all nodes are expected on one side. An
                // empty list throws at this line and the empty catch swallows it, so nothing is
                // added.
                var direction = lstNode[0].SwDirection;
                NodeBase node = FindNode(parentID, direction);
                AddSubNode(node, lstNode.OfType<SWMindMapSubNode>().ToList(), direction);
                ReDrawBranch(direction);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 添加父主题
        /// </summary>
        public override void AddParentNode()
        {
            List<NodeBase> lstSelectionSubNode = FilterSubNode(Selection.OfType<NodeBase>().ToList());

            foreach (NodeBase nodeBase in lstSelectionSubNode)
            {
                // The new node goes toward the root: right-side nodes call AddLeftNode and
                // left-side nodes call AddRightNode. A node whose direction is neither Left nor
                // Right is skipped.
                if (nodeBase.SwMapTreeNode.SwDirection == SWDirection.Right)
                {
                    nodeBase.AddLeftNode();
                }
                else if (nodeBase.SwMapTreeNode.SwDirection == SWDirection.Left)
                {
                    nodeBase.AddRightNode();
                }
                //异步操作后，需要加此步刷新布局
                UpdateLayout();
            }
        }
        /// <summary>
        /// 添加同级主题
        /// </summary>
        public override void AddPeerNode()
        {
            List<NodeBase> lstSelectionSubNode = FilterSubNode(Selection.OfType<NodeBase>().ToList());

            foreach (NodeBase nodeBase in lstSelectionSubNode)
            {
                // Each filtered selected node gets a sibling added below it, and layout is
                // refreshed after each one.
                nodeBase.AddDownNode();
                //异步操作后，需要加此步刷新布局
                UpdateLayout();
            }
        }
        #endregion//添加

        #region 样式
        /// <summary>
        /// 设置思维导图样式
        /// </summary>
        /// <param name="treeStyle"></param>
        public override void SetMapTreeStyle(SWMapTreeStyle treeStyle)
        {
            // The data is restyled first, the root and then both sides depth first, and a single
            // redraw follows.
            SwMindMapTree.SwMapTreeStyle = treeStyle;
            MapTreeStyleManager.SetNodeStyle(SwMindMapTree.SwMapTreeStyle, SwMindMapTree.RootNode);
            SetMindTreeStyle(SwMindMapTree.LstLeftSubNode);
            SetMindTreeStyle(SwMindMapTree.LstRightSubNode);

            ReDrawBranch();
        }
        /// <summary>
        /// 设置内容样式
        /// </summary>
        /// <param name="fillColor"></param>
        /// <param name="strokeColor"></param>
        public override void SetContentStyle(string fillColor, string strokeColor)
        {
            // Only data properties are set here, and no redraw follows.
            foreach (NodeBase node in Selection.OfType<NodeBase>())
            {
                node.SwMapTreeNode.StrFillColor = fillColor;
                node.SwMapTreeNode.StrStrokeColor = strokeColor;
            }
        }
        /// <summary>
        /// 设置节点样式
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="direction"></param>
        /// <param name="fillColor"></param>
        /// <param name="strokeColor"></param>
        public override void SetContentStyle(Guid nodeID, SWDirection direction, string fillColor, string strokeColor)
        {
            // A node not found on the given side is ignored.
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                node.SwMapTreeNode.StrFillColor = fillColor;
                node.SwMapTreeNode.StrStrokeColor = strokeColor;
            }
        }
        /// <summary>
        /// 根据ID查找节点
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public override NodeBase FindNode(Guid nodeID)
        {
            // Searches the root, then the whole left side, then the right side, and returns null
            // when no node has the ID.
            if (UcMindMapRootNode.SwMapTreeNode.ID == nodeID) return UcMindMapRootNode;
            NodeBase result = FindNode(LeftSubNodeContainer.Children.OfType<MindMapSubNode>().ToList(), nodeID);
            if (result == null)
            {
                result = FindNode(RightSubNodeContainer.Children.OfType<MindMapSubNode>().ToList(), nodeID);
            }
            return result;
        }
        /// <summary>
        /// 通过ID和方向查找节点
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override NodeBase FindNode(Guid nodeID, SWDirection direction)
        {
            // Only the named side is searched, so a wrong direction returns null even when the
            // node exists. Up or Down leave the list empty, so only the root can match.
            if (UcMindMapRootNode.SwMapTreeNode.ID == nodeID) return UcMindMapRootNode;
            List<MindMapSubNode> lstMindMapSubNode = new List<MindMapSubNode>();
            if (direction == SWDirection.Left)
            {
                lstMindMapSubNode = LeftSubNodeContainer.Children.OfType<MindMapSubNode>().ToList();
            }
            else if (direction == SWDirection.Right)
            {
                lstMindMapSubNode = RightSubNodeContainer.Children.OfType<MindMapSubNode>().ToList();
            }

            return FindNode(lstMindMapSubNode, nodeID);
        }
        #endregion//样式

        #region 连接线样式
        /// <summary>
        /// 设置连接线样式
        /// </summary>
        /// <param name="branchStyle"></param>
        public override void SetBranchStyle(SWBranchStyle branchStyle)
        {
            SwMindMapTree.SwBranchStyle = branchStyle;
            ReDrawBranch();
        }
        #endregion//连接线样式

        #region 删除
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="nodeListInfo"></param>
        public override void AddNodesToRoot(SWNodeListInfo nodeListInfo)
        {
            // Adds copies of the given nodes as new right-side branches of the root. Relations are
            // cloned first, and summaries then get new IDs against the full new summary list. This
            // order matters because each node's ResetNodeID is given both finished lists.
            List<SWMindMapSubNode> lstNewSwSubNode = new List<SWMindMapSubNode>();
            List<SWSummaryNode> lstNewSwSummary = new List<SWSummaryNode>();
            List<SWRelationNode> lstNewSwRelation = new List<SWRelationNode>();
            nodeListInfo.LstSwRelationNode.ForEach(swRelationNode => lstNewSwRelation.Add(swRelationNode.Clone(true) as SWRelationNode));
            nodeListInfo.LstSwSummaryNode.ForEach(swSummaryNode => lstNewSwSummary.Add(swSummaryNode.Clone(false) as SWSummaryNode));
            lstNewSwSummary.ForEach(swSummaryNode => swSummaryNode.ResetNodeID(lstNewSwSummary));
            nodeListInfo.LstSwMapTreeNode.OfType<SWMindMapSubNode>().ToList().ForEach(swSubNode =>
            {
                var newSwSubNode = (swSubNode).Clone(false) as SWMindMapSubNode;
                newSwSubNode.ResetNodeID(lstNewSwSummary, lstNewSwRelation);
                //设置父节点父ID
                newSwSubNode.ParentID = SwMindMapTree.RootNode.ID;
                newSwSubNode.UpdateLevel(1);
                newSwSubNode.UpdateDirection(SWDirection.Right);
                SwMindMapTree.LstRightSubNode.Add(newSwSubNode);
                lstNewSwSubNode.Add(newSwSubNode);
            });
            // isInit false expands a folded right side of the root so the new nodes are visible.
            CreateSubNode(UcMindMapRootNode, lstNewSwSubNode, RightSubNodeContainer, isInit: false);

            // Summaries are sorted before they are added one by one; relations are added after
            // them.
            SummaryManager.Sort(lstNewSwSummary);

            foreach (var item in lstNewSwSummary)
            {
                SummaryManager.AddSummaryNode(item);
            }

            foreach (var item in lstNewSwRelation)
            {
                RelationManager.AddRelationNode(item);
            }

            RefreshSummaryLayout();

            List<SWMapTreeNode> lstNewItem = new List<SWMapTreeNode>();
            lstNewItem.AddRange(lstNewSwSubNode);
            // The two affected-summary arguments are null because no existing summary is changed
            // here.
            OnAddNode(lstNewItem, lstNewSwSummary, null, null, lstNewSwRelation);
        }
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="nodeListInfo"></param>
        public override void AddNodeToSelection(SWNodeListInfo nodeListInfo)
        {
            // Adds a separate copy under every selected sub node; the root is excluded by
            // OfType<MindMapSubNode>. The source lists are cloned again for each target, so every
            // copy gets its own node, summary and relation objects.
            Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary = new Dictionary<Guid, SWSummaryNode>();
            List<SWMapTreeNode> lstAddItem = new List<SWMapTreeNode>();
            List<SWSummaryNode> lstAddSummary = new List<SWSummaryNode>();
            List<SWRelationNode> lstAddRelation = new List<SWRelationNode>();
            foreach (var subNode in Selection.OfType<MindMapSubNode>())
            {
                List<SWMindMapSubNode> lstNewSwSubNode = new List<SWMindMapSubNode>();
                List<SWSummaryNode> lstNewSwSummary = new List<SWSummaryNode>();
                List<SWRelationNode> lstNewSwRelation = new List<SWRelationNode>();
                nodeListInfo.LstSwRelationNode.ForEach(swRelationNode => lstNewSwRelation.Add(swRelationNode.Clone(true) as SWRelationNode));
                nodeListInfo.LstSwSummaryNode.ForEach(swSummaryNode => lstNewSwSummary.Add(swSummaryNode.Clone(false) as SWSummaryNode));
                lstNewSwSummary.ForEach(swSummaryNode => swSummaryNode.ResetNodeID(lstNewSwSummary));
                nodeListInfo.LstSwMapTreeNode.OfType<SWMindMapSubNode>().ToList().ForEach(swSubNode =>
                {
                    SWMindMapSubNode newSwSubNode = (swSubNode).Clone(false) as SWMindMapSubNode;
                    newSwSubNode.ResetNodeID(lstNewSwSummary, lstNewSwRelation);
                    // Each copy becomes a child one level below the target, on the target's side,
                    // and is added to the target's data list before its control is built.
                    newSwSubNode.ParentID = subNode.SwMapTreeNode.ID;
                    newSwSubNode.UpdateLevel(subNode.SwMapTreeNode.IntLevel + 1);
                    newSwSubNode.UpdateDirection(subNode.SwMapTreeNode.SwDirection);
                    subNode.SwSubNode.LstSubNode.Add(newSwSubNode);
                    lstNewSwSubNode.Add(newSwSubNode);
                });
                lstAddItem.AddRange(lstNewSwSubNode);

                // Only the new top-level controls are returned; their descendants are reached
                // through GetAllChildNode below.
                List<INodeSelectable> lstNode = CreateSubNode(subNode, lstNewSwSubNode, subNode.SubNodeContainer, subNode.SwMapTreeNode.SwDirection, false);
                foreach (NodeBase parentNode in lstNode.OfType<NodeBase>())
                {
                    // Summaries that enclose the target node also enclose its new children, so
                    // each of them gains every new node and all of its descendants.
                    List<SummaryNode> lstParentNodes = SummaryManager.GetParentSummaryNodes(subNode);
                    foreach (var summaryNode in lstParentNodes)
                    {
                        if (!dictBeAffectedSummary.ContainsKey(summaryNode.SwSummaryNode.ID))
                        {
                            dictBeAffectedSummary.Add(summaryNode.SwSummaryNode.ID, summaryNode.SwSummaryNode.Clone(false) as SWSummaryNode);
                        }
                        //子节点添加到父节点的总达性节点上
                        summaryNode.AddChildNode(parentNode);
                        List<NodeBase> lstChildNodes = parentNode.GetAllChildNode(SWDirection.Right);
                        lstChildNodes.ForEach(childNode =>
                        {
                            //再添加所有添加的子节点
                            summaryNode.AddChildNode(childNode);
                        });
                    }
                }

                SummaryManager.Sort(lstNewSwSummary);
                //创建添加的Summary项
                foreach (var swSummary in lstNewSwSummary)
                {
                    //统计需要修改的其他节点，新加的总结性节点在总结性节点下面，那么其上面的总结性节点，直接包括它就好了，不需要包括它所涉及的子节点了（原因是：上面的总结性节点包括的子节点是一个范围，新的是其子范围，所以会自动包含子范围内的节点）
                    //获取新添加的总节点
                    SummaryNode addSummaryNode = SummaryManager.AddSummaryNode(swSummary);

                    //查找新加入的总达性节点之子节点的父节点（注意：当前子节点的父节点已经走过SummaryManager.AddSummaryNode）
                    //一个子节点可以被多个父节点包含，对存在的父节点用以下算法，就可以解决子节点嵌套的问题
                    List<SummaryNode> lstParentNodes = SummaryManager.GetParentSummaryNodes(addSummaryNode.LstChildNode);
                    //最后不包括自己
                    lstParentNodes.Remove(addSummaryNode);
                    foreach (var parentNode in lstParentNodes)
                    {
                        if (!dictBeAffectedSummary.ContainsKey(parentNode.SwSummaryNode.ID))
                        {
                            dictBeAffectedSummary.Add(parentNode.SwSummaryNode.ID, parentNode.SwSummaryNode.Clone(false) as SWSummaryNode);
                        }
                        parentNode.AddChildNode(addSummaryNode);
                    }
                }

                lstAddSummary.AddRange(lstNewSwSummary);

                foreach (var item in lstNewSwRelation)
                {
                    RelationManager.AddRelationNode(item);
                }
                lstAddRelation.AddRange(lstNewSwRelation);
            }

            List<SWSummaryNode> lstOldBeAffectedSummary = new List<SWSummaryNode>();
            List<SWSummaryNode> lstNewBeAffectedSummary = new List<SWSummaryNode>();
            CreateSummaryHistoryParam(dictBeAffectedSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary);

            RefreshSummaryLayout();

            OnAddNode(lstAddItem, lstAddSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary, lstAddRelation);
        }
        /// <summary>
        /// 删除选择节点
        /// </summary>
        public override void RemoveSelection()
        {
            // Deletes the filtered selection and repairs summaries that referenced deleted nodes,
            // snapshotting each summary the first time it changes for the history event.
            Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary = new Dictionary<Guid, SWSummaryNode>();

            //过滤所有选中的节点，先只删除父节点
            List<NodeBase> lstSelectionSubNode = FilterSubNode(Selection.OfType<NodeBase>().ToList());

            // Summaries and relations attached to the deleted subtrees are removed before any node
            // is detached.
            List<SummaryNode> lstRemoveSummaryNodes = RemoveSummaryBySubNode(lstSelectionSubNode);
            List<RelationNode> lstRemoveRelationNodes = RemoveRelationBySubNode(lstSelectionSubNode);
            bool isLeftNode = false;
            bool isRightNode = false;
            List<SWMapTreeNode> lstRemoveItem = new List<SWMapTreeNode>();
            foreach (NodeBase removeNode in lstSelectionSubNode)
            {
                // These flags decide which sides are redrawn at the end; a selection on both sides
                // redraws both.
                if (removeNode.SwMapTreeNode.SwDirection == SWDirection.Left) isLeftNode = true;
                if (removeNode.SwMapTreeNode.SwDirection == SWDirection.Right) isRightNode = true;
                // The node's current sibling index is written into its data before removal, so the
                // record passed to OnRemoveNode holds that position.
                removeNode.SwMapTreeNode.IntZIndex = removeNode.GetNodeIndex();
                lstRemoveItem.Add(removeNode.SwMapTreeNode);
            }
            //删除所有选中节点
            foreach (NodeBase removeNode in lstSelectionSubNode)
            {
                removeNode.ParentNode.RemoveNode(removeNode);

                // The summary list is read and sorted again for each removed node, because earlier
                // iterations may have removed summaries.
                List<SummaryNode> lstSummaryNode = SummaryGrid.Children.OfType<SummaryNode>().ToList();
                SummaryManager.Sort(lstSummaryNode);
                foreach (SummaryNode summaryNode in lstSummaryNode)
                {
                    // A summary that lists the removed node drops it, and every other summary
                    // enclosing its remaining children is then checked. One that now equals it per
                    // SummaryManager.Equals is removed; one that does not yet list this summary
                    // gains it as a child.
                    if (summaryNode.SwSummaryNode.LstChildID.Contains(removeNode.SwNode.ID))
                    {
                        if (!dictBeAffectedSummary.ContainsKey(summaryNode.SwSummaryNode.ID))
                        {
                            dictBeAffectedSummary.Add(summaryNode.SwSummaryNode.ID, (summaryNode.SwSummaryNode.Clone(false) as SWSummaryNode));
                        }
                        summaryNode.RemoveChildNode(removeNode);

                        List<SummaryNode> lstParentSummaryNodes = SummaryManager.GetParentSummaryNodes(summaryNode.LstChildNode);
                        lstParentSummaryNodes.Remove(summaryNode);
                        foreach (SummaryNode parentSummaryNode in lstParentSummaryNodes)
                        {
                            //与当前总结性节点重合的父总结性节点需要删除
                            if (SummaryManager.Equals(summaryNode, parentSummaryNode))
                            {
                                lstRemoveSummaryNodes.Add(parentSummaryNode);
                                SummaryManager.RemoveSummaryNode(parentSummaryNode);
                            }
                            if (!parentSummaryNode.LstChildNode.Contains(summaryNode))
                            {
                                if (!dictBeAffectedSummary.ContainsKey(parentSummaryNode.SwSummaryNode.ID))
                                {
                                    dictBeAffectedSummary.Add(parentSummaryNode.SwSummaryNode.ID, (parentSummaryNode.SwSummaryNode.Clone(false) as SWSummaryNode));
                                }
                                parentSummaryNode.AddChildNode(summaryNode);
                            }
                        }
                    }
                }
            }
            //从其余总结性节点中移除已删除的总结性节点
            foreach (SummaryNode removeSummaryNode in lstRemoveSummaryNodes)
            {
                // Any remaining summary that still names a removed summary as a child drops that
                // reference.
                foreach (SummaryNode summaryNode in SummaryGrid.Children.OfType<SummaryNode>())
                {
                    if (summaryNode.SwSummaryNode.LstChildID.Contains(removeSummaryNode.SwSummaryNode.ID))
                    {
                        if (!dictBeAffectedSummary.ContainsKey(summaryNode.SwSummaryNode.ID))
                        {
                            dictBeAffectedSummary.Add(summaryNode.SwSummaryNode.ID, (summaryNode.SwSummaryNode.Clone(false) as SWSummaryNode));
                        }
                        summaryNode.RemoveChildNode(removeSummaryNode);
                    }
                }
            }
            // The root is selected because the previously selected nodes are gone.
            SelectionService.SelectItem(UcMindMapRootNode);
            if (isLeftNode) ReDrawBranch(SWDirection.Left);
            if (isRightNode) ReDrawBranch(SWDirection.Right);

            InvokeRemoveNodeEvent(dictBeAffectedSummary, lstRemoveSummaryNodes, lstRemoveItem, lstRemoveRelationNodes);
        }
        /// <summary>
        /// 添加删除事件所要的所有历史记录参数
        /// </summary>
        /// <param name="dictBeAffectedSummary"></param>
        /// <param name="lstRemoveSummaryNodes"></param>
        /// <param name="lstRemoveItem"></param>
        /// <param name="lstRemoveRelationNodes"></param>
        private void InvokeRemoveNodeEvent(Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary, List<SummaryNode> lstRemoveSummaryNodes, List<SWMapTreeNode> lstRemoveItem, List<RelationNode> lstRemoveRelationNodes)
        {
            // Converts the removed controls to their data objects, builds the before and after
            // summary lists, and lays out summaries before raising OnRemoveNode.
            List<SWSummaryNode> lstRemoveSWSummaryNodes = new List<SWSummaryNode>();
            foreach (var item in lstRemoveSummaryNodes)
            {
                lstRemoveSWSummaryNodes.Add(item.SwSummaryNode);
            }
            List<SWRelationNode> lstRemoveSWRelationNodes = new List<SWRelationNode>();
            foreach (var item in lstRemoveRelationNodes)
            {
                lstRemoveSWRelationNodes.Add(item.SwRelationNode);
            }
            List<SWSummaryNode> lstOldBeAffectedSummary = new List<SWSummaryNode>();
            List<SWSummaryNode> lstNewBeAffectedSummary = new List<SWSummaryNode>();
            CreateSummaryHistoryParam(dictBeAffectedSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
            RefreshSummaryLayout();

            OnRemoveNode(lstRemoveItem, lstRemoveSWSummaryNodes, lstOldBeAffectedSummary, lstNewBeAffectedSummary, lstRemoveSWRelationNodes);
        }
        /// <summary>
        /// 删除节点（撤销、恢复使用）
        /// </summary>
        /// <param name="nodeID"></param>
        public override void RemoveNode(Guid nodeID, SWDirection nodeDirection)
        {
            // The node is detached and its parent selected; no summary bookkeeping or event
            // happens here.
            NodeBase node = FindNode(nodeID, nodeDirection);
            if (node != null)
            {
                node.ParentNode.RemoveNode(node);
                SelectionService.SelectItem(node.ParentNode);
                ReDrawBranch(nodeDirection);
            }
        }
        #endregion//删除

        #region 范围
        public override void ShowBounds(bool isShow)
        {
            if (IsInitializing || IsPreviewMode) return;
            if (isShow)
            {
                GetAllNodesBounds(out double x1, out double y1, out double x2, out double y2);

                rectBounds.Width = x2 - x1;
                rectBounds.Height = y2 - y1;
                // Example: MainGrid at 1000 by 800 with bounds from (100, 50) to (600, 450) gives
                // a 500 by 400 rectangle with margins 100, 50, 400 and 350. Left margin, width and
                // right margin add up to 1000 (and 50 + 400 + 350 = 800), so the rectangle covers
                // exactly the bounds.
                rectBounds.Margin = new Thickness(x1, y1, -(rectBounds.Width - MainGrid.ActualWidth + x1), -(rectBounds.Height - MainGrid.ActualHeight + y1));
                rectBounds.Visibility = Visibility.Visible;
            }
            else
            {
                rectBounds.Margin = new Thickness(0);
                rectBounds.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 获取所有节点的坐标
        /// </summary>
        /// <param name="x1">中心轴的上角坐标X的值</param>
        /// <param name="y1">中心轴的上角坐标Y的值的上角</param>
        /// <param name="x2">中心轴的下角坐标X的值</param>
        /// <param name="y2">中心轴的下角坐标Y的值的下角</param>
        public void GetAllNodesBounds(out double x1, out double y1, out double x2, out double y2)
        {
            // Starts from the extreme values, so if nothing is counted the outputs stay at
            // double.MaxValue and double.MinValue.
            List<NodeBase> lstNode = GetAllNode();
            x1 = double.MaxValue;
            y1 = double.MaxValue;
            x2 = double.MinValue;
            y2 = double.MinValue;
            //节点
            foreach (NodeBase node in lstNode)
            {
                // Hidden nodes are left out, while summary and relation nodes below are counted
                // whether visible or not.
                if (node.IsVisible)
                {
                    // Both corners go into both the min and the max, so the box is right even if
                    // the transform places the far corner left of or above the origin corner.
                    var ups = node.ContentGrid.TranslatePoint(new Point(0, 0), MainGrid);
                    var downs = node.ContentGrid.TranslatePoint(new Point(node.ContentGrid.ActualWidth, node.ContentGrid.ActualHeight), MainGrid);
                    x1 = Math.Min(ups.X, x1);
                    x1 = Math.Min(downs.X, x1);
                    y1 = Math.Min(ups.Y, y1);
                    y1 = Math.Min(downs.Y, y1);
                    x2 = Math.Max(downs.X, x2);
                    x2 = Math.Max(ups.X, x2);
                    y2 = Math.Max(downs.Y, y2);
                    y2 = Math.Max(ups.Y, y2);
                }
            }
            //总结性节点
            foreach (SummaryNode summaryNodePoint in SummaryGrid.Children.OfType<SummaryNode>().ToList())
            {
                var ups = summaryNodePoint.ContentGrid.TranslatePoint(new Point(0, 0), MainGrid);
                var downs = summaryNodePoint.ContentGrid.TranslatePoint(new Point(summaryNodePoint.ContentGrid.ActualWidth, summaryNodePoint.ContentGrid.ActualHeight), MainGrid);
                x1 = Math.Min(ups.X, x1);
                x1 = Math.Min(downs.X, x1);
                y1 = Math.Min(ups.Y, y1);
                y1 = Math.Min(downs.Y, y1);
                x2 = Math.Max(downs.X, x2);
                x2 = Math.Max(ups.X, x2);
                y2 = Math.Max(downs.Y, y2);
                y2 = Math.Max(ups.Y, y2);
            }
            //关系节点
            foreach (RelationNode relationNode in RelationGrid.Children.OfType<RelationNode>().ToList())
            {
                var ups = relationNode.ContentGrid.TranslatePoint(new Point(0, 0), MainGrid);
                var downs = relationNode.ContentGrid.TranslatePoint(new Point(relationNode.ContentGrid.ActualWidth, relationNode.ContentGrid.ActualHeight), MainGrid);
                x1 = Math.Min(ups.X, x1);
                x1 = Math.Min(downs.X, x1);
                y1 = Math.Min(ups.Y, y1);
                y1 = Math.Min(downs.Y, y1);
                x2 = Math.Max(downs.X, x2);
                x2 = Math.Max(ups.X, x2);
                y2 = Math.Max(downs.Y, y2);
                y2 = Math.Max(ups.Y, y2);
            }
        }

        /// <summary>
        /// Gives the same kind of margin as ShowBounds, but only visible mind-map nodes count;
        /// summary and relation nodes are ignored.
        /// </summary>
        public override System.Windows.Thickness GetThickness()
        {
            List<NodeBase> lstNode = GetAllNode();
            double reallyX1 = double.MaxValue;
            double reallyY1 = double.MaxValue;
            double x2 = double.MinValue;
            double y2 = double.MinValue;
            foreach (NodeBase node in lstNode)
            {
                if (node.IsVisible)
                {
                    var ups = node.ContentGrid.TranslatePoint(new Point(0, 0), MainGrid);
                    var downs = node.ContentGrid.TranslatePoint(new Point(node.ContentGrid.ActualWidth, node.ContentGrid.ActualHeight), MainGrid);
                    reallyX1 = Math.Min(ups.X, reallyX1);
                    reallyX1 = Math.Min(downs.X, reallyX1);
                    reallyY1 = Math.Min(ups.Y, reallyY1);
                    reallyY1 = Math.Min(downs.Y, reallyY1);
                    x2 = Math.Max(downs.X, x2);
                    x2 = Math.Max(ups.X, x2);
                    y2 = Math.Max(downs.Y, y2);
                    y2 = Math.Max(ups.Y, y2);
                }
            }
            double width = x2 - reallyX1;
            double height = y2 - reallyY1;
            return new System.Windows.Thickness(
                reallyX1,
                reallyY1,
                -(width - MainGrid.ActualWidth + reallyX1),
                -(height - MainGrid.ActualHeight + reallyY1));
        }
        #endregion//范围

        #region 展开 收拢

        public override List<NodeBase> GetAllNode()
        {
            // Root first, then the left side and then the right side, each in pre-order.
            List<NodeBase> lstNode = new List<NodeBase>();
            lstNode.Add(UcMindMapRootNode);
            GetNode(LeftSubNodeContainer.Children.OfType<MindMapSubNode>(), lstNode);
            GetNode(RightSubNodeContainer.Children.OfType<MindMapSubNode>(), lstNode);
            return lstNode;
        }
        public override void SetExpandNodeState(Guid nodeID, SWDirection nodeDirection, SWDirection expandDirection, bool isExpand)
        {
            // Nothing happens when the node is not on the given side. While the flag is set, any
            // redraw reached as the expand property changes returns early; a single full redraw
            // runs after the node is selected.
            NodeBase node = FindNode(nodeID, nodeDirection);
            if (node != null)
            {
                base.SetExpandNodeState(nodeID, nodeDirection, expandDirection, isExpand);
                IsInitializing = true;
                if (expandDirection == SWDirection.Left)
                {
                    node.SwMapTreeNode.IsExpandLeft = isExpand;
                }
                else if (expandDirection == SWDirection.Right)
                {
                    node.SwMapTreeNode.IsExpandRight = isExpand;
                }
                IsInitializing = false;
                SelectionService.SelectItem(node);
                ReDrawBranch();
            }
        }

        #endregion//展开 收拢

        #region 文本

        /// <summary>
        /// 设置节点文本
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="document"></param>
        public override void SetNodeContent(Guid nodeID, SWDirection direction, string document)
        {
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                // The stored text is read back from the editor rather than copied from the
                // argument, so the data holds the editor's own serialization.
                node.ContentEditor.SetXmlDocument(document);
                node.SwMapTreeNode.SwText.StrDocument = node.ContentEditor.GetDocumentXmlString();
            }
        }

        #endregion//文本

        #region 媒体

        /// <summary>
        /// 设置节点媒体重命名
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="mediaID"></param>
        /// <param name="newName"></param>
        public override void SetMediaName(Guid nodeID, SWDirection direction, Guid mediaID, string newName)
        {
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                MediaItem mediaItem = node.FindMediaItem(mediaID);
                if (mediaItem != null)
                {
                    // The item leaves edit mode before its stored file name changes.
                    mediaItem.IsEditMode = false;
                    mediaItem.SwMediaInfo.StrFileName = newName;
                }
            }
        }
        /// <summary>
        /// 删除节点媒体
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="index"></param>
        public override void RemoveMediaItem(Guid nodeID, SWDirection direction, int index)
        {
            NodeBase node = FindNode(nodeID, direction);
            // index counts only MediaItem children, in grid order, and must be below their count.
            // The data entry is removed by reference, not by index.
            if (node != null&& index< node.MediaGrid.Children.OfType<MediaItem>().Count())
            {
                MediaItem mediaItem = node.MediaGrid.Children.OfType<MediaItem>().ToList()[index];
                if (mediaItem != null)
                {
                    node.MediaGrid.Children.Remove(mediaItem);
                    node.SwMapTreeNode.LstSwMedia.Remove(mediaItem.SwMediaInfo);
                }
            }
        }
        public override void RemoveMediaItem(Guid nodeID, SWDirection direction, Guid mediaID)
        {
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                MediaItem mediaItem = node.FindMediaItem(mediaID);
                if (mediaItem != null)
                {
                    node.MediaGrid.Children.Remove(mediaItem);
                    node.SwMapTreeNode.LstSwMedia.Remove(mediaItem.SwMediaInfo);
                }
            }
        }
        /// <summary>
        /// 添加节点媒体
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="index"></param>
        public override void AddMediaItem(Guid nodeID, SWDirection direction, int index, SWMedia swMedia)
        {
            NodeBase node = FindNode(nodeID, direction);
            // This requires index to be at most the current count, so appending is allowed, and
            // index -1 is accepted.
            if (node != null && index <= node.MediaGrid.Children.OfType<MediaItem>().Count())
            {
                // The control is created first, and the data list then gets the media at the same
                // index.
                node.CreateMediaItem(swMedia, index);
                if (index == -1)
                {
                    node.SwMapTreeNode.LstSwMedia.Add(swMedia);
                }
                else
                {
                    node.SwMapTreeNode.LstSwMedia.Insert(index, swMedia);
                }
            }
        }
        /// <summary>
        /// 节点媒体交换位置
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="mediaID"></param>
        /// <param name="oldIndex"></param>
        /// <param name="newIndex"></param>
        public override void NodeMediaChangePosition(Guid nodeID, SWDirection direction, Guid mediaID, int oldIndex, int newIndex)
        {
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                MediaItem mediaItem = node.FindMediaItem(mediaID);
                if (mediaItem != null)
                {
                    // The move happens only when oldIndex is the item's actual position in
                    // MediaGrid, so a request based on stale positions is ignored. Example: [A, B,
                    // C] with A moved from 0 to 2 becomes [B, C] after removal and [B, C, A] after
                    // insertion.
                    if (oldIndex == node.MediaGrid.Children.IndexOf(mediaItem))
                    {
                        //先删除再插入，以免触发任务
                        node.MediaGrid.Children.RemoveAt(oldIndex);
                        node.SwMapTreeNode.LstSwMedia.RemoveAt(oldIndex);
                        node.MediaGrid.Children.Insert(newIndex, mediaItem);
                        node.SwMapTreeNode.LstSwMedia.Insert(newIndex, mediaItem.SwMediaInfo);
                    }
                }
            }
        }
        #endregion//媒体

        #region 节点向上向下移动
        /// <summary>
        /// 节点向上移动
        /// </summary>
        public override void NodeMoveUp()
        {
            // Only the first selected node moves. The root's parent is not a StackPanel, so it
            // is skipped.
            if (Selection.Count > 0 && Selection[0].Parent is StackPanel)
            {
                NodeBase subNode = Selection[0];
                int index = subNode.GetNodeIndex();
                int childCount = (subNode.Parent as StackPanel).Children.Count;
                // The first child cannot move up, and a single child has nowhere to go.
                if (index != 0 && childCount > 1)
                {
                    NodeMove(subNode, index, index - 1);
                }
            }
        }
        /// <summary>
        /// 节点向下移动
        /// </summary>
        public override void NodeMoveDown()
        {
            if (Selection.Count > 0 && Selection[0].Parent is StackPanel)
            {
                NodeBase subNode = Selection[0];
                int index = subNode.GetNodeIndex();
                int childCount = (subNode.Parent as StackPanel).Children.Count;
                // The last child cannot move down: with three children, index 2 is rejected and
                // index 1 moves to 2.
                if (index < childCount - 1 && childCount > 1)
                {
                    NodeMove(subNode, index, index + 1);
                }
            }
        }
        /// <summary>
        /// 节点最终改变Index的实现方法
        /// </summary>
        /// <param name="subNode"></param>
        /// <param name="index"></param>
        /// <param name="newIndex"></param>
        private void NodeMove(NodeBase subNode, int index, int newIndex)
        {
            // Same summary bookkeeping as DropNodes, applied to a move within one parent. The node
            // and its descendants leave the summaries that enclose them, the node is moved, and
            // summaries enclosing its new position gain them.
            Dictionary<Guid, SWSummaryNode> dictBeAffectedSummary = new Dictionary<Guid, SWSummaryNode>();
            List<INodeSelectable> subNodeSelectable = new List<INodeSelectable>();
            subNodeSelectable.Add(subNode);
            subNodeSelectable.AddRange(subNode.GetAllChildNode(SWDirection.Right));
            //拿到该节点下的上次的总结性节点
            List<SummaryNode> lstSummaryNode = SummaryManager.GetSummaryNodes(subNodeSelectable);
            //拿到该节点下的上次的总结性节点（二开新增）
            List<SummaryNode> lstParentSummaryNodes = SummaryManager.GetParentSummaryNodes(subNodeSelectable);

            #region 历史相关

            // Summaries attached to the subtree are snapshotted and given the node's own
            // direction, which a move within one parent keeps.
            foreach (var item in lstSummaryNode)
            {
                if (!dictBeAffectedSummary.ContainsKey(item.SwSummaryNode.ID))
                {
                    dictBeAffectedSummary.Add(item.SwSummaryNode.ID, item.SwSummaryNode.Clone(false) as SWSummaryNode);
                }
                //对数据本身刷新一下方向，这个会影响到后面的布局，界面不刷新也会按照原始方向处理
                item.SwSummaryNode.SwDirection = subNode.SwNode.SwDirection;
            }

            foreach (var updateSummary in lstParentSummaryNodes)
            {
                //如果总结性节点已经包含了这两个节点了，那么父节点的就不需要计算了，不会影响结果
                if (!lstSummaryNode.Contains(updateSummary))
                {
                    if (!dictBeAffectedSummary.ContainsKey(updateSummary.SwSummaryNode.ID))
                    {
                        dictBeAffectedSummary.Add(updateSummary.SwSummaryNode.ID, updateSummary.SwSummaryNode.Clone(false) as SWSummaryNode);
                    }
                    //移除该节点
                    updateSummary.RemoveChildNode(subNode);
                    lstSummaryNode.ForEach(node =>
                    {
                        //移除该节点所属的总达性节点
                        updateSummary.RemoveChildNode(node);
                    });
                }
            }

            #endregion//历史相关

            // After this call the node sits at newIndex under the same parent, and that side's
            // branches have been redrawn.
            MoveNodeToIndex(subNode, newIndex);

            #region 历史相关
            //获取当前目标父节点的总节点按照之前一样的方法更改，如果当次父节点有总节点，那么便是由总节点变为了分支节点（在目标父节点添加子节点之后）
            //二开新增，用于修改本次父节点的
            lstParentSummaryNodes = SummaryManager.GetParentSummaryNodes(subNode.ParentNode);
            // With four children and the node moved to index 1, neighbours 0 and 2 are checked;
            // moved to 0 or 3, the check is skipped.
            var swNodeCount = subNode.ParentNode.GetChildCount(subNode.SwNode.SwDirection);
            //处理相邻节点的嵌套情况，将相邻的两个的父节点也处理一下
            if (swNodeCount > 2 && newIndex > 0 && newIndex < swNodeCount - 1)
            {
                NodeBase siblingsFront = subNode.ParentNode.GetChildNodeByIndex(newIndex - 1, subNode.SwNode.SwDirection);
                NodeBase siblingsBack = subNode.ParentNode.GetChildNodeByIndex(newIndex + 1, subNode.SwNode.SwDirection);
                if (siblingsFront != null && siblingsBack != null)
                {
                    List<INodeSelectable> lstNode = new List<INodeSelectable>();
                    lstNode.Add(siblingsFront);
                    lstNode.Add(siblingsBack);
                    lstParentSummaryNodes.AddRange(SummaryManager.GetParentSummaryNodes(lstNode));
                }
            }
            foreach (var updateSummary in lstParentSummaryNodes)
            {
                //如果总结性节点已经包含了这两个节点了，那么父节点的就不需要计算了，不会影响结果
                if (!lstSummaryNode.Contains(updateSummary))
                {
                    if (!dictBeAffectedSummary.ContainsKey(updateSummary.SwSummaryNode.ID))
                    {
                        dictBeAffectedSummary.Add(updateSummary.SwSummaryNode.ID, updateSummary.SwSummaryNode.Clone(false) as SWSummaryNode);
                    }
                    //目标节点的所有子节点加到对应的总结性节点上面
                    subNodeSelectable.ForEach(node =>
                    {
                        updateSummary.AddChildNode(node);
                    });
                    //添加该节点所属的总达性节点
                    lstSummaryNode.ForEach(node =>
                    {
                        updateSummary.AddChildNode(node);
                    });
                }
            }
            #endregion//历史相关
            //刷新对应节点布局的数据，以便于后面布局使用
            SummaryManager.Sort(lstSummaryNode);
            lstSummaryNode.ForEach(node =>
            {
                node.RefreshLayout();
            });
            List<SWSummaryNode> lstOldBeAffectedSummary = new List<SWSummaryNode>();
            List<SWSummaryNode> lstNewBeAffectedSummary = new List<SWSummaryNode>();
            CreateSummaryHistoryParam(dictBeAffectedSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
            RefreshSummaryLayout();

            OnMapNodeIndexChanged(subNode.SwMapTreeNode.ID, subNode.SwMapTreeNode.SwDirection, index, newIndex, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
        }
        /// <summary>
        /// 移动索引位置
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="direction"></param>
        /// <param name="index"></param>
        public override void MoveNodeToIndex(Guid nodeID, SWDirection direction, int index)
        {
            // Applies a move without summary bookkeeping or an event.
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                MoveNodeToIndex(node, index);
            }
        }
        #endregion//节点向上向下移动

        #region 备注
        /// <summary>
        /// 设置备注状态
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="swRemark"></param>
        public override void SetRemarkState(Guid nodeID, SWDirection direction, bool hasRemark, bool showRemark, SWNodeRemark swRemark)
        {
            NodeBase node = FindNode(nodeID, direction);
            if (node != null)
            {
                // The remark data is stored first, then the node's remark display is updated.
                node.SwMapTreeNode.SwRemark = swRemark;
                node.SetRemarkState(hasRemark, showRemark);
            }
        }
        #endregion//备注

        #region 分组

        /// <summary>
        /// 获取选择的父节点
        /// </summary>
        /// <returns></returns>
        public override List<List<INodeSelectable>> GroupSubNodeBySelection()
        {
            // Splits the selection into runs of adjacent selected siblings. Siblings [A, B, C, D,
            // E] with B, C and E selected give [B, C] and [E]. Each run starts with the node met
            // first, then the selected nodes above it going upward, then those below it going
            // downward.
            List<List<INodeSelectable>> lstResult = new List<List<INodeSelectable>>();
            List<INodeSelectable> lstProcessed = new List<INodeSelectable>();

            // One flag is shared by both scans and set to true again before each.
            bool nextCircle = true;

            foreach (NodeBase item in SelectionByParent)
            {
                // Nodes already placed in a run are skipped, so a selected node is not put into a
                // second run.
                if (!lstProcessed.Contains(item))
                {
                    List<INodeSelectable> lstChildren = new List<INodeSelectable>();
                    lstChildren.Add(item);
                    lstProcessed.Add(item);

                    StackPanel parent = item.Parent as StackPanel;
                    int currentIndex = item.GetNodeIndex();
                    //处理上面节点
                    if (currentIndex > 0)
                    {
                        nextCircle = true;
                        int previousIndex = currentIndex - 1;

                        while (nextCircle)
                        {
                            // The upward scan stops at the first unselected sibling or after index
                            // 0.
                            INodeSelectable previousNode = parent.Children[previousIndex] as INodeSelectable;
                            if (SelectionByParent.FirstOrDefault(item1 => item1 == previousNode) != null)
                            {
                                lstChildren.Add(previousNode);
                                lstProcessed.Add(previousNode);
                                previousIndex--;
                                if (previousIndex < 0)
                                {
                                    nextCircle = false;
                                }
                            }
                            else
                            {
                                nextCircle = false;
                            }
                        }
                    }
                    //处理下面节点
                    if (currentIndex < parent.Children.Count - 1)
                    {
                        nextCircle = true;
                        int nextIndex = currentIndex + 1;
                        while (nextCircle)
                        {
                            // The downward scan stops at the first unselected sibling or after the
                            // last child.
                            INodeSelectable previousNode = parent.Children[nextIndex] as INodeSelectable;
                            if (SelectionByParent.FirstOrDefault(item1 => item1 == previousNode) != null)
                            {
                                lstChildren.Add(previousNode);
                                lstProcessed.Add(previousNode);
                                nextIndex++;
                                if (nextIndex > parent.Children.Count - 1)
                                {
                                    nextCircle = false;
                                }
                            }
                            else
                            {
                                nextCircle = false;
                            }
                        }
                    }

                    lstResult.Add(lstChildren);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 获取选择节点的所有子节点
        /// </summary>
        /// <returns></returns>
        internal override List<NodeBase> GetAllNodesBySelection()
        {
            // Each node from SelectionByParent is followed by its descendants, collected through
            // GetAllChildNode on the Right side.
            List<NodeBase> lstNodeBase = new List<NodeBase>();

            foreach (var item in SelectionByParent.OfType<NodeBase>())
            {
                lstNodeBase.Add(item);
                lstNodeBase.AddRange(item.GetAllChildNode(SWDirection.Right));
            }

            return lstNodeBase;
        }
        #endregion//分组

        #endregion//功能
    }
}
