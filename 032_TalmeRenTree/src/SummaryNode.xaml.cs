/*
 * A WPF control that draws a summary node on the tree canvas beside a group of child nodes. Its
 * size, position and visibility are bound two-way to the SWSummaryNode set as its DataContext, so
 * layout code only writes to that data object. Membership is kept in two parallel lists:
 * LstChildNode holds the child controls and the data object's LstChildID holds their IDs, and the
 * init, add and remove methods update both together. RefreshLayout asks the owning TreeBase for
 * the children's combined bounds and places the node to the left or right of them, centred
 * vertically. Selection, dragging, hyperlinks and content display are handed to TreeBase.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.Tree.Controls;
using TalmeRen.Tree.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TalmeRen.Tree
{
    /// <summary>
    /// 摘要节点
    /// </summary>
    public partial class SummaryNode : UserControl, INodeSelectable
    {
        internal const double DefaultWidth = 160;
        /// <summary>
        /// Floor for the node height in RefreshLayout: a child area 30 high still gives a node 56
        /// high.
        /// </summary>
        internal const double DefaultHeight = 56;

        public TreeBase TreeBase { get; set; }

        /// <summary>
        /// Looked up from the control's resources on the first selection change that needs them,
        /// then reused.
        /// </summary>
        private Storyboard isSelectedStoryBoard;
        private Storyboard unSelectedStoryBoard;

        /// <summary>
        /// Child controls covered by this summary; the methods below keep it in step with
        /// SwSummaryNode.LstChildID.
        /// </summary>
        public List<INodeSelectable> LstChildNode { get; set; }

        public SWNodeBase SwNode { get; set; }
        /// <summary>
        /// Typed view of SwNode; it is null if SwNode is not an SWSummaryNode, but the constructor
        /// always assigns one.
        /// </summary>
        public SWSummaryNode SwSummaryNode { get { return SwNode as SWSummaryNode; } }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        /// <summary>
        /// Defaults to false; each change runs SelectedChanged, which shows or hides the area view
        /// and plays a storyboard.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(SummaryNode), new PropertyMetadata(false, SelectedChanged));

        /// <summary>
        /// TreeBase is assigned before AreaView.Init and the IsPreviewMode read, which both use it.
        /// InitializeComponent must come first because it creates the named elements used here.
        /// </summary>
        public SummaryNode(SWSummaryNode swNode, TreeBase owner)
        {
            InitializeComponent();
            this.TreeBase = owner;
            SwNode = swNode;
            this.DataContext = SwNode;
            this.LstChildNode = new List<INodeSelectable>();

            this.AreaView.Init(this, ToolCanvas, this.TreeBase);
            // Manipulation on the thumb is enabled only when the owning tree is in preview mode.
            this.NodeThumb.IsManipulationEnabled = this.TreeBase.IsPreviewMode;

            this.SetBinding();
            this.InitEvent();
        }

        /// <summary>
        /// The bindings have no explicit source, so they resolve against the DataContext set in the
        /// constructor. Being two-way, a value written to the data object moves or resizes the
        /// control, and the reverse also holds.
        /// </summary>
        private void SetBinding()
        {
            System.Windows.Data.Binding widthBinding = new System.Windows.Data.Binding();
            widthBinding.Path = new PropertyPath("DblWidth");
            widthBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(WidthProperty, widthBinding);

            System.Windows.Data.Binding heightBinding = new System.Windows.Data.Binding();
            heightBinding.Path = new PropertyPath("DblHeight");
            heightBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(HeightProperty, heightBinding);

            System.Windows.Data.Binding dblXBinding = new System.Windows.Data.Binding();
            dblXBinding.Path = new PropertyPath("DblX");
            dblXBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(Canvas.LeftProperty, dblXBinding);

            System.Windows.Data.Binding dblYBinding = new System.Windows.Data.Binding();
            dblYBinding.Path = new PropertyPath("DblY");
            dblYBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(Canvas.TopProperty, dblYBinding);

            System.Windows.Data.Binding visibilityBinding = new System.Windows.Data.Binding();
            visibilityBinding.Path = new PropertyPath("IsShow");
            visibilityBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
            visibilityBinding.Converter = new BooleanToVisibilityConverter();
            // IsShow false gives Collapsed, so a hidden summary takes no space.
            this.SetBinding(Border.VisibilityProperty, visibilityBinding);
        }

        private void InitEvent()
        {
            // Handlers are attached when the control is loaded, not in the constructor.
            this.Loaded += (x, y) =>
            {
                this.NodeThumb.PreviewMouseLeftButtonUp += NodeBase_PreviewMouseUp;
                // A right button press goes through the same selection logic as a left button
                // release, so the node is selected before any right-click handling.
                this.NodeThumb.PreviewMouseRightButtonDown += NodeBase_PreviewMouseUp;//不加会有问题

                TextGrid.SizeChanged += ContentGrid_SizeChanged;
                btnShowContent.Click += BtnShowContent_Click;
                btnHyperlinks.Click += (sender, e) =>
                {
                    this.TreeBase.OpenHyperlinks(this, SwNode);
                };
                // Drag events go to TreeBase with this node's type, so the tree can handle
                // dragging for this kind of node.
                NodeThumb.DragStarted += (sender, e) =>
                {
                    this.TreeBase.OnDragStarted(this.SwNode.SwNodeType, e);
                };
                NodeThumb.DragDelta += (sender, e) =>
                {
                    this.TreeBase.OnDragDelta(this.SwNode.SwNodeType, e);
                };
                NodeThumb.DragCompleted += (sender, e) =>
                {
                    this.TreeBase.OnDragCompleted(this.SwNode.SwNodeType, e);
                };
            };
        }

        #region 事件处理
        /// <summary>
        /// Opens the summary's content through the owning tree.
        /// </summary>
        private void BtnShowContent_Click(object sender, RoutedEventArgs e)
        {
            this.TreeBase.ShowSummaryContent(this);
        }
        #endregion

        #region 接口 INodeSelectable
        /// <summary>
        /// Built from the data object, not the rendered size: DblX 100, DblY 40, DblWidth 160,
        /// DblHeight 56 give Rect(100, 40, 160, 56).
        /// </summary>
        public Rect GetBounds()
        {
            return new Rect(new Point(this.SwSummaryNode.DblX, this.SwSummaryNode.DblY), new Size(this.SwSummaryNode.DblWidth, this.SwSummaryNode.DblHeight));
        }
        #endregion

        #region 主要方法

        /// <summary>
        /// 刷新别的用户加工
        /// </summary>
        /// <param name="swSummaryNode"></param>
        internal void UpdateData(SWSummaryNode swSummaryNode)
        {
            // Copies direction, area size, node size and position from the incoming data; the
            // bindings then move the control.
            this.SwNode.SwDirection = swSummaryNode.SwDirection;
            this.SwSummaryNode.DblAreaWidth = swSummaryNode.DblAreaWidth;
            this.SwSummaryNode.DblAreaHeight = swSummaryNode.DblAreaHeight;
            this.SwSummaryNode.DblWidth = swSummaryNode.DblWidth;
            this.SwSummaryNode.DblHeight = swSummaryNode.DblHeight;
            this.SwSummaryNode.DblX = swSummaryNode.DblX;
            this.SwSummaryNode.DblY = swSummaryNode.DblY;

            // Children are looked up by the incoming IDs, and InitChildNode rebuilds the stored ID
            // list from the nodes FindNode returns.
            List<INodeSelectable> lstAllSubNode = this.TreeBase.FindNode(swSummaryNode.LstChildID);
            this.InitChildNode(lstAllSubNode);
        }

        /// <summary>
        /// 初始化子节点，一般是用于打开树时
        /// </summary>
        /// <param name="lstAllSubNode"></param>
        internal void InitChildNode(List<INodeSelectable> lstAllSubNode)
        {
            // Both lists are cleared and refilled in the same order, so LstChildID[i] is the ID of
            // LstChildNode[i]. Duplicates in the input are kept; empty input leaves no children.
            this.SwSummaryNode.LstChildID.Clear();
            this.LstChildNode.Clear();
            lstAllSubNode.ForEach((node) =>
            {
                SwSummaryNode.LstChildID.Add(node.SwNode.ID);
                this.LstChildNode.Add(node);
            });
        }

        internal void AddChildNode(INodeSelectable childNode)
        {
            // Checking the control list guards both lists against adding the same child twice.
            if (!this.LstChildNode.Contains(childNode))
            {
                SwSummaryNode.LstChildID.Add(childNode.SwNode.ID);
                this.LstChildNode.Add(childNode);
            }
        }

        /// <summary>
        /// Removing a NodeBase child also removes any of its descendants, as returned by
        /// GetAllChildNode for the Right direction, that are in this summary. A child that is not a
        /// member is ignored, descendants included.
        /// </summary>
        internal void RemoveChildNode(INodeSelectable childNode)
        {
            if (this.LstChildNode.Contains(childNode))
            {
                SwSummaryNode.LstChildID.Remove(childNode.SwNode.ID);
                this.LstChildNode.Remove(childNode);
                if (childNode is NodeBase)
                {
                    NodeBase node = childNode as NodeBase;
                    List<NodeBase> lstAllChildNode = node.GetAllChildNode(SWDirection.Right);
                    foreach (NodeBase child in lstAllChildNode)
                    {
                        if (this.LstChildNode.Contains(child))
                        {
                            SwSummaryNode.LstChildID.Remove(child.SwNode.ID);
                            this.LstChildNode.Remove(child);
                        }
                    }
                }
            }
        }

        internal void RefreshLayout()
        {
            // When TreeBase reports Rect.Empty for the children, the current layout is left
            // unchanged.
            Rect bounds = this.TreeBase.GetBounds(LstChildNode);
            if (bounds != Rect.Empty)
            {
                RefreshLayout(bounds);
            }
        }

        /// <summary>
        /// Direction is taken from LstChildNode[0], so calling this with no children throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal void RefreshLayout(Rect areaViewBounds)
        {
            this.SwNode.SwDirection = LstChildNode[0].SwNode.SwDirection;
            this.SwSummaryNode.DblAreaWidth = areaViewBounds.Width;
            this.SwSummaryNode.DblAreaHeight = areaViewBounds.Height;
            // Only the height follows the area; the width is set by ContentGrid_SizeChanged.
            this.SwSummaryNode.DblHeight = Math.Max(areaViewBounds.Height, DefaultHeight);
            switch (this.SwNode.SwDirection)
            {
                case SWDirection.Left:
                    // The node's right edge meets the area's left edge: area X 300 and node width
                    // 160 give DblX 140. The Y line centres the node: area Y 100 and height 30
                    // give node height 56 and DblY 100 + (30 - 56) / 2 = 87.
                    this.SwSummaryNode.DblX = areaViewBounds.X - this.SwSummaryNode.DblWidth;
                    this.SwSummaryNode.DblY = areaViewBounds.Y + (areaViewBounds.Height - this.SwSummaryNode.DblHeight) / 2;
                    break;
                case SWDirection.Right:
                    // The node's left edge meets the area's right edge: area X 300 and width 200
                    // give DblX 500.
                    this.SwSummaryNode.DblX = areaViewBounds.X + areaViewBounds.Width;
                    this.SwSummaryNode.DblY = areaViewBounds.Y + (areaViewBounds.Height - this.SwSummaryNode.DblHeight) / 2;
                    break;
                // Up and Down leave the position unchanged.
                case SWDirection.Up:
                    break;
                case SWDirection.Down:
                    break;
                default:
                    break;
            }
            // Forces a layout pass now, so the new bound sizes and positions are measured before
            // the caller continues.
            this.UpdateLayout();
        }
        #endregion

        public void SetToolsVisibility(bool isShow)
        {
        }

        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The node width is the fixed first column plus the measured text, e.g. 40 + 120 =
            // 160. The inequality check keeps an unchanged width from starting another relayout.
            if (this.SwNode.DblWidth != this.Column1.Width.Value + this.TextGrid.ActualWidth)
            {
                this.SwNode.DblWidth = this.Column1.Width.Value + this.TextGrid.ActualWidth;
                // Summary nodes that cover this node's children are sorted by SummaryManager and
                // relaid out in that order, so each is placed against the new width.
                var lstSummaryNode = this.TreeBase.SummaryManager.GetParentSummaryNodes(this.LstChildNode);
                this.TreeBase.SummaryManager.Sort(lstSummaryNode);
                lstSummaryNode.ForEach((summaryNode) =>
                {
                    summaryNode.RefreshLayout();
                });
            }
        }

        /// <summary>
        /// True when every NodeBase in lstAllNode matches a NodeBase child by ID. Items of other
        /// types are ignored, and input with no NodeBase at all gives true.
        /// </summary>
        internal bool Contain(List<INodeSelectable> lstAllNode)
        {
            List<Guid> lstAllID = lstAllNode.OfType<NodeBase>().Select(c => c.SwNode.ID).ToList();
            return lstAllID.All(c => this.LstChildNode.OfType<NodeBase>().Any(s => s.SwNode.ID == c));
        }

        #region 状态变化
        /// <summary>
        /// Does nothing while the tree is initializing. Any exception is shown in an error box
        /// instead of being thrown to the property system.
        /// </summary>
        private static void SelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                SummaryNode node = d as SummaryNode;
                if (node.TreeBase.IsInitializing) return;
                // Deselecting collapses the area view and plays UnSelected; selecting shows it and
                // plays IsSelected.
                if (e.NewValue.ToBool() == false)
                {
                    node.AreaView.Visibility = Visibility.Collapsed;

                    if (node.unSelectedStoryBoard == null)
                    {
                        node.unSelectedStoryBoard = (Storyboard)node.FindResource("UnSelected");
                    }
                    node.unSelectedStoryBoard.Begin();
                }
                else
                {
                    node.AreaView.Visibility = Visibility.Visible;
                    if (node.isSelectedStoryBoard == null)
                    {
                        node.isSelectedStoryBoard = (Storyboard)node.FindResource("IsSelected");
                    }
                    node.isSelectedStoryBoard.Begin();
                }

            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 鼠标弹起时设置为选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // With Ctrl or Shift held, a click toggles this node in the selection; a plain click
            // goes to SelectItem instead.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                if (this.IsSelected)
                {
                    this.TreeBase.SelectionService.RemoveFromSelection(this);
                }
                else
                {
                    this.TreeBase.SelectionService.AddSelection(this);
                }
            }
            else
            {
                this.TreeBase.SelectionService.SelectItem(this);
            }
        }
        #endregion
    }
}
