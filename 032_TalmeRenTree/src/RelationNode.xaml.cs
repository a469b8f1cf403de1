/*
 * Draws and edits a relation between two tree nodes as a cubic Bezier curve whose four points live
 * on the bound SWRelationNode: Point0 and Point3 sit on the start and end node bounds, and Point1
 * and Point2 are control points. ReDraw rebuilds the curve from those points, and UpdateLocation
 * places the arrow, the four handles, the control lines and the text label to match. Handlers
 * attached on Loaded let the thumb move both control points, let handles 1 and 2 move one control
 * point each, and let handles 0 and 3 reattach an end to another node. Each edit drag snapshots
 * the ids and points in oldInfo when it starts and hands the old and new snapshots to TreeBase
 * when it ends with a change. In preview mode, thumb drags are forwarded to TreeBase instead.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Node;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Tree.Interface;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace TalmeRen.Tree
{
    public partial class RelationNode : UserControl, INodeSelectable
    {
        /// <summary>
        /// Node bounds cached when a drag starts, so each DragDelta anchors Point0 and Point3
        /// against the same rectangles for the whole drag.
        /// </summary>
        private Rect startBounds;
        private Rect endBounds;

        /// <summary>
        /// Start and end nodes as they were when a layout or an endpoint drag began; CheckEndNode
        /// receives them during endpoint drags, and they are set back to null when such a drag
        /// ends.
        /// </summary>
        private NodeBase originalStartNode;
        private NodeBase originalEndNode;

        /// <summary>
        /// Looked up from resources on first use in SelectedChanged and reused afterwards.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard isSelectedStoryBoard;
        private System.Windows.Media.Animation.Storyboard unSelectedStoryBoard;

        /// <summary>
        /// Snapshots of the relation id, node ids and four points taken before and after a drag;
        /// the pair is passed to TreeBase.OnUpdateRelationPoint.
        /// </summary>
        private SWRelationNodeUpdateInfo oldInfo;
        private SWRelationNodeUpdateInfo newInfo;

        /// <summary>
        /// Text at the moment editing began; it is compared with the text when editing ends to
        /// decide whether a change is reported.
        /// </summary>
        private string originalContent;

        public TreeBase TreeBase { get; set; }
       
        /// <summary>
        /// Resolved from the current StartNodeID on every read, so after an endpoint drag changes
        /// the id this returns the new node; InitLayout and RefreshLayout treat a null result as a
        /// missing node.
        /// </summary>
        public NodeBase StartNode { get => TreeBase.FindNode(SwRelationNode.StartNodeID); }
        public NodeBase EndNode { get => TreeBase.FindNode(SwRelationNode.EndNodeID); }

        public SWNodeBase SwNode { get; set; }
        /// <summary>
        /// Null when SwNode holds another SWNodeBase type, because the cast uses as.
        /// </summary>
        public Entity.Elements.NodeTree.SWRelationNode SwRelationNode { get => SwNode as Entity.Elements.NodeTree.SWRelationNode; }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(RelationNode),
                   new PropertyMetadata(false, SelectedChanged));

        public bool IsTextInput
        {
            get => (bool)GetValue(IsTextInputProperty);
            set => SetValue(IsTextInputProperty, value);
        }

        /// <summary>
        /// Turning this on enables the text box, focuses it, selects all of its text and records
        /// that text. Turning it off writes changed text to the model and reports the old and new
        /// text to TreeBase; unchanged text reports nothing. The thumb is collapsed during editing
        /// and shown again afterwards.
        /// </summary>
        public static readonly DependencyProperty IsTextInputProperty =
            DependencyProperty.Register("IsTextInput", typeof(bool), typeof(RelationNode),
                   new PropertyMetadata(false, (d, e) =>
                   {
                       RelationNode node = d as RelationNode;
                       bool newValue = e.NewValue.ToBool();

                       node.txtContent.IsEnabled = newValue;
                       node.txtContent.IsHitTestVisible = newValue;

                       if (newValue)
                       {
                           node.txtContent.Focus();
                           node.txtContent.SelectAll();

                           node.originalContent = node.txtContent.Text;
                       }
                       else
                       {
                           if (node.originalContent != node.txtContent.Text)
                           {
                               node.SwRelationNode.StrContent = node.txtContent.Text;

                               node.TreeBase.OnUpdateRelationContent(node.SwRelationNode.ID, node.originalContent, node.txtContent.Text);
                           }
                       }

                       node.NodeThumb.Visibility = newValue ? Visibility.Collapsed : Visibility.Visible;
                   }));

        /// <summary>
        /// TreeBase and SwNode must be assigned before InitUI and the Loaded handlers run, because
        /// both read them. DataContext is the model, so the XAML bindings and the IsShow binding
        /// resolve against it. The thumb accepts manipulation only in preview mode.
        /// </summary>
        public RelationNode(Entity.Elements.NodeTree.SWRelationNode swNode, TreeBase owner)
        {
            InitializeComponent();

            TreeBase = owner;

            SwNode = swNode;

            DataContext = SwNode;

            NodeThumb.IsManipulationEnabled = TreeBase.IsPreviewMode;

            SetBinding();

            InitUI();
            InitEvent();
        }

        private void SetBinding()
        {
            // Ties the control's visibility two-way to the model's IsShow flag, so false collapses
            // the whole relation.
            Binding b = new Binding("IsShow");
            b.Mode = BindingMode.TwoWay;
            b.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            SetBinding(RelationNode.VisibilityProperty, b);
        }

        private void InitUI()
        {
            txtContent.Text = SwRelationNode.StrContent;
        }

        /// <summary>
        /// Sets both the displayed text and the model text without going through IsTextInput, so no
        /// content change is reported to TreeBase.
        /// </summary>
        internal void SetContent(string content)
        {
            txtContent.Text = content;

            SwRelationNode.StrContent = content;
        }

        private void InitEvent()
        {
            // Handlers are attached after the control has loaded, and only after the curve has
            // been drawn from the stored points. Right button down goes to the same selection
            // handler as left button up, so a right click also selects.
            this.Loaded += (x, y) =>
            {
                ReDraw();

                NodeThumb.PreviewMouseLeftButtonUp += NodeBase_PreviewMouseUp;
                NodeThumb.PreviewMouseRightButtonDown += NodeBase_PreviewMouseUp;
                NodeThumb.PreviewMouseDoubleClick += NodeThumb_PreviewMouseDoubleClick;

                this.ContentGrid.SizeChanged += ContentGrid_SizeChanged;

                NodeThumb.DragStarted += MovePoint_DragStarted;
                NodeThumb.DragDelta += MovePoint_DragDelta;
                NodeThumb.DragCompleted += MovePoint_DragCompleted;

                btnHyperlinks.Click += (sender, e) => { TreeBase.OpenHyperlinks(this, SwNode); };

                // The four handles respond to drags only outside preview mode, which is why their
                // handlers do not make the preview check that the thumb handlers make.
                if (!TreeBase.IsPreviewMode)
                {
                    MovePoint0.DragStarted += MovePoint0_DragStarted;
                    MovePoint0.DragDelta += MovePoint0_DragDelta;
                    MovePoint0.DragCompleted += MovePoint0_DragCompleted;

                    MovePoint1.DragStarted += MovePoint1_DragStarted;
                    MovePoint1.DragDelta += MovePoint1_DragDelta;
                    MovePoint1.DragCompleted += MovePoint1_DragCompleted;

                    MovePoint2.DragStarted += MovePoint2_DragStarted;
                    MovePoint2.DragDelta += MovePoint2_DragDelta;
                    MovePoint2.DragCompleted += MovePoint2_DragCompleted;

                    MovePoint3.DragStarted += MovePoint3_DragStarted;
                    MovePoint3.DragDelta += MovePoint3_DragDelta;
                    MovePoint3.DragCompleted += MovePoint3_DragCompleted;
                }
            };
        }

        public void SetToolsVisibility(bool isShow)
        {
        }
    
        public Rect GetBounds()
        {
            return Rect.Empty;
        }

        /// <summary>
        /// Builds a fresh path from the two nodes' bounds, starting from their top-left corners.
        /// GetRelationBranch returns the geometry and fills p0 to p3 through ref, and these points
        /// are stored on the model. UpdateLocation follows instead of ReDraw because the path is
        /// already set. The local rectangles shadow the fields, so drag state is left alone. If
        /// either node is missing, nothing changes.
        /// </summary>
        internal void InitLayout()
        {
            originalStartNode = StartNode;
            originalEndNode = EndNode;

            if (originalStartNode != null && originalEndNode != null)
            {
                Rect startBounds = originalStartNode.GetBounds();
                Point sp = startBounds.Location;

                Rect endBounds = originalEndNode.GetBounds();
                Point ep = endBounds.Location;

                Point p0 = sp, p1 = default(Point), p2 = default(Point), p3 = ep;

                this.RelationBranch.Data = GeometryHelper.GetRelationBranch(sp, ep, startBounds, endBounds, 40, 240, ref p0, ref p1, ref p2, ref p3);

                this.SwRelationNode.Point0 = p0;
                this.SwRelationNode.Point1 = p1;
                this.SwRelationNode.Point2 = p2;
                this.SwRelationNode.Point3 = p3;

                UpdateLocation();
            }
        }
        
        /// <summary>
        /// Keeps the curve attached after a node moves or resizes. Each end is re-anchored where
        /// GetPointOnEdges places it for the direction from the anchor to its control point. The
        /// anchor and its control point then shift by the same offset, which keeps the curve's
        /// shape at that end.
        /// </summary>
        internal void RefreshLayout()
        {
            originalStartNode = StartNode;
            originalEndNode = EndNode;

            if (originalStartNode != null && originalEndNode != null)
            {
                Rect startBounds = originalStartNode.GetBounds();
                Vector startVec = this.SwRelationNode.Point1 - this.SwRelationNode.Point0;
                Point foundS = startBounds.GetPointOnEdges(startVec);

                Rect endBounds = originalEndNode.GetBounds();
                Vector endVec = this.SwRelationNode.Point2 - this.SwRelationNode.Point3;
                Point foundE = endBounds.GetPointOnEdges(endVec);

                // For example, if Point0 is (100, 50) and foundS is (110, 50), dx0 is 10 and both
                // Point0 and Point1 move 10 to the right.
                double dx0 = foundS.X - this.SwRelationNode.Point0.X;
                double dy0 = foundS.Y - this.SwRelationNode.Point0.Y;

                double dx1 = foundE.X - this.SwRelationNode.Point3.X;
                double dy1 = foundE.Y - this.SwRelationNode.Point3.Y;

                // If neither end has shifted, the points stay as they are and the redraw is
                // skipped.
                if (dx0 == 0 && dy0 == 0 && dx1 == 0 && dy1 == 0)
                    return;
                                 
                this.SwRelationNode.Point0 = new Point(this.SwRelationNode.Point0.X + dx0, this.SwRelationNode.Point0.Y + dy0);
                this.SwRelationNode.Point1 = new Point(this.SwRelationNode.Point1.X + dx0, this.SwRelationNode.Point1.Y + dy0);
                this.SwRelationNode.Point2 = new Point(this.SwRelationNode.Point2.X + dx1, this.SwRelationNode.Point2.Y + dy1);
                this.SwRelationNode.Point3 = new Point(this.SwRelationNode.Point3.X + dx1, this.SwRelationNode.Point3.Y + dy1);

                ReDraw();
            }       
        }

        /// <summary>
        /// Rebuilds the curve from the model's four points; any change to those points shows on
        /// screen only after this call.
        /// </summary>
        private void ReDraw()
        {
            this.RelationBranch.Data = GeometryHelper.GetBezier(this.SwRelationNode.Point0, this.SwRelationNode.Point1, this.SwRelationNode.Point2, this.SwRelationNode.Point3);

            UpdateLocation();
        }

        private void UpdateLocation()
        {
            // The arrow geometry is built from the unit vector from Point3 toward Point2 and a
            // position 2 units past Point3 on the opposite side. With Point3 at (100, 100) and
            // Point2 at (100, 0), dir is (0, -1) and the position is (100, 102).
            Vector dir = this.SwRelationNode.Point2 - this.SwRelationNode.Point3;
            dir.Normalize();
            this.RelationArrow.Data = GeometryHelper.GetRelationArrow(dir, 20, this.SwRelationNode.Point3 - 2 * dir);

            Canvas.SetLeft(MovePoint0, (this.SwRelationNode.Point0.X));
            Canvas.SetLeft(MovePoint1, (this.SwRelationNode.Point1.X));
            Canvas.SetLeft(MovePoint2, (this.SwRelationNode.Point2.X));
            Canvas.SetLeft(MovePoint3, (this.SwRelationNode.Point3.X));

            Canvas.SetTop(MovePoint0, this.SwRelationNode.Point0.Y);
            Canvas.SetTop(MovePoint1, (this.SwRelationNode.Point1.Y));
            Canvas.SetTop(MovePoint2, (this.SwRelationNode.Point2.Y));
            Canvas.SetTop(MovePoint3, (this.SwRelationNode.Point3.Y));

            this.StartControlLine.Data = GeometryHelper.GetLine(this.SwRelationNode.Point0, this.SwRelationNode.Point1);
            this.EndControlLine.Data = GeometryHelper.GetLine(this.SwRelationNode.Point3, this.SwRelationNode.Point2);

            // The label has no size before layout, so centring is skipped here;
            // ContentGrid_SizeChanged calls back once the label is measured. The label is centred
            // on the point MathHelper.GetMiddlePoint computes from the four points.
            if (this.ContentGrid.ActualWidth != 0 && this.ContentGrid.ActualHeight != 0)
            {
                Point middle = MathHelper.GetMiddlePoint(this.SwRelationNode.Point0, this.SwRelationNode.Point1, this.SwRelationNode.Point2, this.SwRelationNode.Point3);
                Canvas.SetLeft(this.ContentGrid, middle.X - this.ContentGrid.ActualWidth / 2);
                Canvas.SetTop(this.ContentGrid, middle.Y - this.ContentGrid.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Must run when a drag starts, because endpoint drags that hit no node restore the dragged
        /// end and its control point from this snapshot.
        /// </summary>
        private void InitOldInfo()
        {
            oldInfo = new SWRelationNodeUpdateInfo()
            {
                RelationID = SwRelationNode.ID,

                StartNodeID = SwRelationNode.StartNodeID,
                EndNodeID = SwRelationNode.EndNodeID,

                Point0 = this.SwRelationNode.Point0,
                Point1 = this.SwRelationNode.Point1,
                Point2 = this.SwRelationNode.Point2,
                Point3 = this.SwRelationNode.Point3
            };
        }

        /// <summary>
        /// Captures the state after a drag and reports it together with oldInfo, so InitOldInfo
        /// must have run for the same drag.
        /// </summary>
        private void InitNewInfo()
        {
            newInfo = new SWRelationNodeUpdateInfo()
            {
                RelationID = SwRelationNode.ID,

                StartNodeID = SwRelationNode.StartNodeID,
                EndNodeID = SwRelationNode.EndNodeID,

                Point0 = this.SwRelationNode.Point0,
                Point1 = this.SwRelationNode.Point1,
                Point2 = this.SwRelationNode.Point2,
                Point3 = this.SwRelationNode.Point3
            };

            this.TreeBase.OnUpdateRelationPoint(oldInfo, newInfo);
        }

        /// <summary>
        /// Outside preview mode, a double-click on the thumb turns off TreeBase.ShowItemBounds and
        /// starts text editing.
        /// </summary>
        private void NodeThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!TreeBase.IsPreviewMode)
            {
                TreeBase.ShowItemBounds = false;

                IsTextInput = true;
            }
        }

        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateLocation();
        }

        /// <summary>
        /// Does nothing while TreeBase is initializing. Deselecting plays the UnSelected storyboard
        /// and ends text input, which commits any edited text through the IsTextInput callback.
        /// Selecting plays the IsSelected storyboard. Outside preview mode, the four handles and
        /// both control lines are visible only while the relation is selected. Any exception is
        /// shown in an error message box instead of being thrown.
        /// </summary>
        private static void SelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                RelationNode node = d as RelationNode;

                if (node.TreeBase.IsInitializing)
                    return;

                if (!e.NewValue.ToBool())
                {
                    if (node.unSelectedStoryBoard == null)
                        node.unSelectedStoryBoard = (System.Windows.Media.Animation.Storyboard)node.FindResource("UnSelected");

                    node.unSelectedStoryBoard.Begin();

                    node.IsTextInput = false;

                    if (!node.TreeBase.IsPreviewMode)
                    {
                        node.MovePoint0.Visibility = Visibility.Collapsed;
                        node.MovePoint1.Visibility = Visibility.Collapsed;
                        node.MovePoint2.Visibility = Visibility.Collapsed;
                        node.MovePoint3.Visibility = Visibility.Collapsed;
                        node.StartControlLine.Visibility = Visibility.Collapsed;
                        node.EndControlLine.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (node.isSelectedStoryBoard == null)
                        node.isSelectedStoryBoard = (System.Windows.Media.Animation.Storyboard)node.FindResource("IsSelected");

                    node.isSelectedStoryBoard.Begin();

                    if (!node.TreeBase.IsPreviewMode)
                    {
                        node.MovePoint0.Visibility = Visibility.Visible;
                        node.MovePoint1.Visibility = Visibility.Visible;
                        node.MovePoint2.Visibility = Visibility.Visible;
                        node.MovePoint3.Visibility = Visibility.Visible;
                        node.StartControlLine.Visibility = Visibility.Visible;
                        node.EndControlLine.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 实现Ctrl和Shift多选。
        /// </summary>
        private void NodeBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // With Ctrl or Shift held, a click toggles this relation in or out of the selection; a
            // plain click makes it the only selected item.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                if (IsSelected)
                    this.TreeBase.SelectionService.RemoveFromSelection(this);
                else
                    this.TreeBase.SelectionService.AddSelection(this);
            }
            else
            {
                this.TreeBase.SelectionService.SelectItem(this);
            }
        }

        /// <summary>
        /// In edit mode this caches both nodes' bounds and snapshots the points; in preview mode it
        /// forwards the drag to TreeBase together with this node's type.
        /// </summary>
        private void MovePoint_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (!TreeBase.IsPreviewMode)
            {
                startBounds = StartNode.GetBounds();

                endBounds = EndNode.GetBounds();

                InitOldInfo();
            }
            else
            {
                this.TreeBase.OnDragStarted(SwNode.SwNodeType, e);
            }
        }

        /// <summary>
        /// Moves both control points by the drag step, then re-anchors Point0 and Point3 where
        /// GetPointOnEdges places them for the direction from each cached node centre to its
        /// control point. For a step of (10, 0), Point1 at (50, 20) becomes (60, 20), and Point2
        /// moves the same way.
        /// </summary>
        private void MovePoint_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!TreeBase.IsPreviewMode)
            {
                this.SwRelationNode.Point1 = new Point(this.SwRelationNode.Point1.X + e.HorizontalChange, this.SwRelationNode.Point1.Y + e.VerticalChange);

                this.SwRelationNode.Point2 = new Point(this.SwRelationNode.Point2.X + e.HorizontalChange, this.SwRelationNode.Point2.Y + e.VerticalChange);

                Vector startVec = this.SwRelationNode.Point1 - startBounds.Center();

                SwRelationNode.Point0 = startBounds.GetPointOnEdges(startVec);

                Vector endVec = this.SwRelationNode.Point2 - endBounds.Center();

                SwRelationNode.Point3 = endBounds.GetPointOnEdges(endVec);

                ReDraw();
            }
            else
            {
                this.TreeBase.OnDragDelta(SwNode.SwNodeType, e);
            }
        }

        /// <summary>
        /// DragCompleted carries the total change of the whole drag, so a click without movement
        /// produces no update record.
        /// </summary>
        private void MovePoint_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (!TreeBase.IsPreviewMode)
            {
                if (e.HorizontalChange != 0 || e.VerticalChange != 0)
                {
                    InitNewInfo();
                }
            }
            else
            {
                this.TreeBase.OnDragCompleted(SwNode.SwNodeType, e);
            }
        }

        /// <summary>
        /// Dragging handle 1 moves only Point1 and re-anchors Point0 on the start node; handle 2
        /// does the same with Point2, Point3 and the end node.
        /// </summary>
        private void MovePoint1_DragStarted(object sender, DragStartedEventArgs e)
        {
            startBounds = StartNode.GetBounds();

            InitOldInfo();
        }

        private void MovePoint1_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.SwRelationNode.Point1 = new Point(this.SwRelationNode.Point1.X + e.HorizontalChange, this.SwRelationNode.Point1.Y + e.VerticalChange);

            Vector startVec = this.SwRelationNode.Point1 - startBounds.Center();

            SwRelationNode.Point0 = startBounds.GetPointOnEdges(startVec);

            ReDraw();
        }

        private void MovePoint1_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (e.HorizontalChange != 0 || e.VerticalChange != 0)
            {
                InitNewInfo();
            }
        }

        private void MovePoint2_DragStarted(object sender, DragStartedEventArgs e)
        {
            endBounds = EndNode.GetBounds();

            InitOldInfo();
        }

        private void MovePoint2_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.SwRelationNode.Point2 = new Point(this.SwRelationNode.Point2.X + e.HorizontalChange, this.SwRelationNode.Point2.Y + e.VerticalChange);

            Vector endVec = this.SwRelationNode.Point2 - endBounds.Center();

            SwRelationNode.Point3 = endBounds.GetPointOnEdges(endVec);

            ReDraw();
        }

        private void MovePoint2_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (e.HorizontalChange != 0 || e.VerticalChange != 0)
            {
                InitNewInfo();
            }
        }

        /// <summary>
        /// Starts reattaching the start of the relation: TreeLayout prepares its bounds, the bounds
        /// adorner is shown, and the current nodes and points are remembered for the hit checks and
        /// for restoring.
        /// </summary>
        private void MovePoint0_DragStarted(object sender, DragStartedEventArgs e)
        {
            TreeBase.TreeLayout.InitBounds();

            TreeBase.RelationAdornerManager.AddBoundsAdorner();

            originalStartNode = StartNode;
            originalEndNode = EndNode;

            InitOldInfo();
        }

        private void MovePoint0_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Point0 and Point1 move together so the curve keeps its shape near the dragged end;
            // CheckEndNode then tests the new Point0 against the nodes.
            this.SwRelationNode.Point0 = new Point(this.SwRelationNode.Point0.X + e.HorizontalChange, this.SwRelationNode.Point0.Y + e.VerticalChange);

            this.SwRelationNode.Point1 = new Point(this.SwRelationNode.Point1.X + e.HorizontalChange, this.SwRelationNode.Point1.Y + e.VerticalChange);

            ReDraw();

            TreeBase.RelationAdornerManager.CheckEndNode(this.SwRelationNode.Point0, originalStartNode, originalEndNode);
        }

        /// <summary>
        /// If the adorner manager reports a target node, StartNodeID switches to it. Because
        /// StartNode is resolved by id, the new node's bounds are then used to re-anchor Point0
        /// toward Point1. Otherwise Point0 and Point1 return to the snapshot. An update is reported
        /// only when Point0 differs from the snapshot, so a reattachment that leaves Point0
        /// unchanged is not recorded.
        /// </summary>
        private void MovePoint0_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (TreeBase.RelationAdornerManager.EndNode != null)
            {
                var node = TreeBase.RelationAdornerManager.EndNode;
                this.SwRelationNode.StartNodeID = node.SwMapTreeNode.ID;

                Rect bounds = StartNode.GetBounds();
                Vector startVec = this.SwRelationNode.Point1 - bounds.Center();

                SwRelationNode.Point0 = bounds.GetPointOnEdges(startVec);
            }
            else
            {
                this.SwRelationNode.Point0 = oldInfo.Point0;
                this.SwRelationNode.Point1 = oldInfo.Point1;
            }

            ReDraw();

            TreeBase.RelationAdornerManager.RemoveBoundsAdorner();

            originalStartNode = null;
            originalEndNode = null;

            if (!this.SwRelationNode.Point0.Equals(oldInfo.Point0))
            {
                InitNewInfo();
            }
        }

        /// <summary>
        /// Mirrors the handle 0 drag for the end of the relation: Point2 and Point3 move together,
        /// EndNodeID switches to the target on a hit, and Point2 and Point3 are restored from the
        /// snapshot otherwise.
        /// </summary>
        private void MovePoint3_DragStarted(object sender, DragStartedEventArgs e)
        {
            TreeBase.TreeLayout.InitBounds();

            TreeBase.RelationAdornerManager.AddBoundsAdorner();

            originalStartNode = StartNode;
            originalEndNode = EndNode;

            InitOldInfo();
        }

        private void MovePoint3_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.SwRelationNode.Point2 = new Point(this.SwRelationNode.Point2.X + e.HorizontalChange, this.SwRelationNode.Point2.Y + e.VerticalChange);

            this.SwRelationNode.Point3 = new Point(this.SwRelationNode.Point3.X + e.HorizontalChange, this.SwRelationNode.Point3.Y + e.VerticalChange);

            ReDraw();

            TreeBase.RelationAdornerManager.CheckEndNode(this.SwRelationNode.Point3, originalStartNode, originalEndNode);
        }

        private void MovePoint3_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (TreeBase.RelationAdornerManager.EndNode != null)
            {
                var node = TreeBase.RelationAdornerManager.EndNode;
                this.SwRelationNode.EndNodeID = node.SwMapTreeNode.ID;

                Rect bounds = EndNode.GetBounds();
                Vector endVec = this.SwRelationNode.Point2 - bounds.Center();

                SwRelationNode.Point3 = bounds.GetPointOnEdges(endVec);
            }
            else
            {
                this.SwRelationNode.Point2 = oldInfo.Point2;
                this.SwRelationNode.Point3 = oldInfo.Point3;
            }

            ReDraw();

            TreeBase.RelationAdornerManager.RemoveBoundsAdorner();

            originalStartNode = null;
            originalEndNode = null;

            if (!this.SwRelationNode.Point3.Equals(oldInfo.Point3))
            {
                InitNewInfo();
            }
        }
    }
}
