/*
 * Draws the bracket area of a summary node and lets the user resize it by dragging a top or bottom
 * thumb. At drag start it gathers the summary's nodes and their same-level siblings, records their
 * bounds in SummaryGrid coordinates and fixes how far the edge may move. Each drag delta clamps
 * the edge to that range, moves ViewGrid's margin and height, and lights the summary tip on each
 * sibling between the current top and bottom. On completion the lit nodes and their descendants
 * become the summary's children, enclosing summaries are re-linked, and the old and new models are
 * reported to the tree. Init must run before any drag, since the handlers use the tree and summary
 * node it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.Tree.Interface;

namespace TalmeRen.Tree.UserControls
{
    /// <summary>
    /// SummaryAreaView.xaml 的交互逻辑
    /// </summary>
    public partial class SummaryAreaView : UserControl
    {
        /// <summary>
        /// Applied when converting ViewGrid edges: the top is read at y = margin (-5) and the
        /// bottom at ActualHeight - margin, i.e. 5 outside the grid on each side.
        /// </summary>
        private readonly double margin = -5;
        private TreeBase treeBase;
        private SummaryNode currentSummaryNode;
        private Canvas toolCanvas;
        /// <summary>
        /// Same-level nodes mapped to their GetBounds() rectangles, refilled at every drag start
        /// and compared against currentTop/currentBottom during the drag.
        /// </summary>
        private Dictionary<NodeBase, Rect> dictNodeArea = new Dictionary<NodeBase, Rect>();
        /// <summary>
        /// Top of the highest and bottom of the lowest same-level node in SummaryGrid coordinates,
        /// the outer limit for either edge.
        /// </summary>
        private double boundsTop;
        private double boundsBottom;
        private double canMoveUp;//当前可以向上移动的距离
        private double canMoveDown;//当前可以向下移动的距离
        private double currentTop;//当前摘要区顶部位置
        private double currentBottom;//当前摘要区下部位置
        public SummaryAreaView()
        {
            InitializeComponent();
            initEvent();
        }

        internal void Init(SummaryNode owner, Canvas parent, TreeBase treeBase)
        {
            // Thumbs are collapsed in preview mode, so no resize drag can start there.
            this.currentSummaryNode = owner;
            this.toolCanvas = parent;
            this.treeBase = treeBase;
            this.TopThumb.Visibility = this.treeBase.IsPreviewMode ? Visibility.Collapsed : Visibility.Visible;
            this.BottomThumb.Visibility = this.treeBase.IsPreviewMode ? Visibility.Collapsed : Visibility.Visible;
        }

        private void initEvent()
        {
            this.TopThumb.DragStarted += new DragStartedEventHandler(TopThumb_DragStarted);
            this.TopThumb.DragDelta += new DragDeltaEventHandler(TopThumb_DragDelta);
            this.TopThumb.DragCompleted += new DragCompletedEventHandler(TopBottomThumb_DragCompleted);

            this.BottomThumb.DragStarted += new DragStartedEventHandler(BottomThumb_DragStarted);
            this.BottomThumb.DragDelta += new DragDeltaEventHandler(BottomThumb_DragDelta);
            this.BottomThumb.DragCompleted += new DragCompletedEventHandler(TopBottomThumb_DragCompleted);
        }

        /// <summary>
        /// 户节点时同级节点的位置范围
        /// </summary>
        private void InitNodeList(List<NodeBase> lstSubNode)
        {
            // The list passed in only supplies a reference node: it is replaced by that node's
            // same-level nodes, so the range covers all siblings, not just the summarized ones.
            // With a null or empty list the dictionary stays empty and boundsTop/boundsBottom keep
            // their previous values.
            this.dictNodeArea.Clear();
            if (lstSubNode != null && lstSubNode.Count > 0)
            {
                lstSubNode = lstSubNode[0].GetSameLevelNode();
                // These locals shadow the fields of the same name; only boundsTop/boundsBottom are
                // written back.
                double currentTop = double.MaxValue;
                double currentBottom = double.MinValue;
                foreach (NodeBase item in lstSubNode)
                {
                    // Nodes spanning 100–130 and 150–180 give boundsTop 100 and boundsBottom 180.
                    currentTop = Math.Min(currentTop, item.TranslatePoint(new Point(0, 0), this.treeBase.SummaryGrid).Y);
                    currentBottom = Math.Max(currentBottom, item.TranslatePoint(new Point(0, item.ActualHeight), this.treeBase.SummaryGrid).Y);
                    dictNodeArea.Add(item, item.GetBounds());
                }

                this.boundsTop = currentTop;
                this.boundsBottom = currentBottom;
            }
        }

        #region 顶边栏拖动

        private void TopThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            List<NodeBase> lstSubNode = this.currentSummaryNode.TreeBase.FilterSubNode(this.currentSummaryNode.LstChildNode.OfType<NodeBase>().ToList());
            // The top edge may move down at most to the largest top among the summarized nodes and
            // up to boundsTop. The bottom edge stays fixed for the whole drag, so it is captured
            // once here.
            this.canMoveDown = double.MinValue;
            foreach (NodeBase item in lstSubNode)
            {
                this.canMoveDown = Math.Max(this.canMoveDown, item.TranslatePoint(new Point(0, 0), this.treeBase.SummaryGrid).Y);
            }

            this.InitNodeList(lstSubNode);
            this.canMoveUp = boundsTop;

            this.currentBottom = this.ViewGrid.TranslatePoint(new Point(0, this.ViewGrid.ActualHeight - margin), this.treeBase.SummaryGrid).Y;

            // Anchoring ViewGrid to the top with a fixed height equal to RootGrid lets the delta
            // handler move the top edge through Margin.Top while shrinking Height by the same
            // amount, so the bottom stays put.
            this.ViewGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.ViewGrid.Height = this.RootGrid.ActualHeight;
        }

        private void TopThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.currentTop = this.ViewGrid.TranslatePoint(new Point(0, this.margin), this.treeBase.SummaryGrid).Y;

            double offset = e.VerticalChange;
            // Clamp, e.g. currentTop 200, canMoveUp 150 and a change of -80 would reach 120, so
            // offset becomes -50 and the edge stops at 150.
            if (this.currentTop + e.VerticalChange < this.canMoveUp)
            {
                offset = this.canMoveUp - this.currentTop;
                this.currentTop = this.canMoveUp;
            }
            else if (this.currentTop + e.VerticalChange > this.canMoveDown)
            {
                offset = this.canMoveDown - this.currentTop;
                this.currentTop = this.canMoveDown;
            }

            foreach (var item in this.dictNodeArea)
            {
                // A sibling is lit when its top lies strictly below the moving top edge and its
                // bottom is at or above the fixed bottom edge.
                if (item.Value.Top > this.currentTop && item.Value.Bottom <= this.currentBottom)
                {
                    item.Key.SetSummaryTipsState(true);
                }
                else
                {
                    item.Key.SetSummaryTipsState(false);
                }
            }

            // Offset 20 moves the top down 20 and reduces Height by 20, leaving the bottom edge
            // where it was.
            this.ViewGrid.Margin = new Thickness(this.ViewGrid.Margin.Left, this.ViewGrid.Margin.Top + offset, this.ViewGrid.Margin.Right, this.ViewGrid.Margin.Bottom);
            this.ViewGrid.Height -= offset;
        }
        #endregion

        #region 底边栏拖动

        private void BottomThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            List<NodeBase> lstSubNode = this.currentSummaryNode.TreeBase.FilterSubNode(this.currentSummaryNode.LstChildNode.OfType<NodeBase>().ToList());
            // Mirror of the top drag: the bottom edge may rise no higher than the smallest bottom
            // among the summarized nodes and fall to boundsBottom, while the top edge is the fixed
            // end.
            this.canMoveUp = double.MaxValue;
            foreach (NodeBase item in lstSubNode)
            {
                this.canMoveUp = Math.Min(this.canMoveUp, item.TranslatePoint(new Point(0, item.ActualHeight), this.treeBase.SummaryGrid).Y);
            }

            this.InitNodeList(lstSubNode);
            this.canMoveDown = boundsBottom;

            this.currentTop = this.ViewGrid.TranslatePoint(new Point(0, this.margin), this.treeBase.SummaryGrid).Y;

            this.ViewGrid.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            this.ViewGrid.Height = this.RootGrid.ActualHeight;
        }

        private void BottomThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.currentBottom = this.ViewGrid.TranslatePoint(new Point(0, this.ViewGrid.ActualHeight - margin), this.treeBase.SummaryGrid).Y;

            double offset = e.VerticalChange;
            // Same clamp as the top drag, e.g. currentBottom 300, canMoveDown 340 and a change of
            // +60 gives offset 40.
            if (this.currentBottom + e.VerticalChange < this.canMoveUp)
            {
                offset = this.canMoveUp - this.currentBottom;
                this.currentBottom = this.canMoveUp;
            }
            else if (this.currentBottom + e.VerticalChange > this.canMoveDown)
            {
                offset = this.canMoveDown - this.currentBottom;
                this.currentBottom = this.canMoveDown;
            }

            foreach (var item in this.dictNodeArea)
            {
                // Here the bottom must lie strictly above the moving edge and the top at or below
                // the fixed top edge.
                if (item.Value.Bottom < this.currentBottom && item.Value.Top >= this.currentTop)
                {
                    item.Key.SetSummaryTipsState(true);
                }
                else
                {
                    item.Key.SetSummaryTipsState(false);
                }
            }

            // With the grid anchored at the bottom, lowering Margin.Bottom by offset and growing
            // Height by the same amount moves only the bottom edge.
            this.ViewGrid.Margin = new Thickness(this.ViewGrid.Margin.Left, this.ViewGrid.Margin.Top, this.ViewGrid.Margin.Right, this.ViewGrid.Margin.Bottom - offset);
            this.ViewGrid.Height += offset;
        }
        #endregion

        private void TopBottomThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Restores stretch alignment, zero margin and automatic height (NaN), so the area
            // follows the summary node's layout again.
            this.ViewGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            this.ViewGrid.Margin = new Thickness(0, 0, 0, 0);
            this.ViewGrid.Height = double.NaN;

            List<NodeBase> lstSubNode = new List<NodeBase>();
            // Reads which siblings ended the drag lit, then clears every tip so none stay visible
            // whatever happens next.
            foreach (var item in this.dictNodeArea)
            {
                if (item.Key.IsShowSummaryTips())
                {
                    lstSubNode.Add(item.Key);
                }

                item.Key.SetSummaryTipsState(false);
            }

            List<INodeSelectable> lstMoveNode = new List<INodeSelectable>();
            // Each lit node brings its whole right-hand subtree, so the new membership list counts
            // descendants too.
            foreach (NodeBase item in lstSubNode)
            {
                lstMoveNode.Add(item);//移动的单个子节点
                lstMoveNode.AddRange(item.GetAllChildNode(SWDirection.Right));//移动的单个子节点的所有下级节点
            }

            //拖的区域中没有任何节点  或者   摘要节点内节点已经全部被选中  则不反生改变
            if (lstSubNode.Count == 0 || this.currentSummaryNode.LstChildNode.OfType<NodeBase>().Count() == lstMoveNode.Count)
            {
                return;
            }

            if (treeBase.SummaryManager.CheckSummaryNodeExist(lstMoveNode))
            {
                return;
            }

            //Redo\Undo用到的参数
            Dictionary<Guid, SWSummaryNode> dictOldSummaryNode = new Dictionary<Guid, SWSummaryNode>();

            //拖动当前摘要区自身从父级摘要区移除
            List<SummaryNode> lstParentSummaryNode = treeBase.SummaryManager.GetParentSummaryNodes(currentSummaryNode.LstChildNode);
            // The summaries that enclose the current children, without the current summary itself,
            // so it is never linked to itself.
            lstParentSummaryNode.Remove(currentSummaryNode);

            //为父级摘要区添加当前摘要区
            List<SummaryNode> lstSummaryNode = treeBase.SummaryManager.GetParentSummaryNodes(lstMoveNode);
            lstSummaryNode.Remove(currentSummaryNode);//如果拖拽的节点中包含父级摘要区也不再处理,保证当前摘要区高度不变
            foreach (SummaryNode item in lstSummaryNode)
            {
                // Each summary that encloses the new node set but does not yet hold this one gets
                // it as a child, after its model is cloned; the ContainsKey check keeps only the
                // first clone per ID, i.e. the state before this drag changed anything.
                if (!item.LstChildNode.Contains(currentSummaryNode))
                {
                    if (!dictOldSummaryNode.ContainsKey(item.SwSummaryNode.ID))
                    {
                        dictOldSummaryNode.Add(item.SwSummaryNode.ID, item.SwSummaryNode.Clone(false) as SWSummaryNode);
                    }

                    item.AddChildNode(currentSummaryNode);
                }
            }

            //父级摘要区中移除当前摘要区
            foreach (SummaryNode item in lstParentSummaryNode)
            {
                // A former enclosing summary that no longer contains the new nodes loses this
                // summary as a child, again cloned first. If GetSummaryNodes for the new list
                // includes it, it is appended to lstMoveNode so this summary takes it as a child.
                if (!item.Contain(lstMoveNode))
                {
                    if (!dictOldSummaryNode.ContainsKey(item.SwSummaryNode.ID))
                    {
                        dictOldSummaryNode.Add(item.SwSummaryNode.ID, item.SwSummaryNode.Clone(false) as SWSummaryNode);
                    }

                    item.RemoveChildNode(currentSummaryNode);
                }

                if (treeBase.SummaryManager.GetSummaryNodes(lstMoveNode).Contains(item))
                {
                    lstMoveNode.Add(item);
                }
            }

            //将拖动区域内的父级摘要区添加到当前摘要区中,保证选择的节点数量最少
            List<SummaryNode> lstParentSummaryNode2 = treeBase.SummaryManager.GetSummaryNodes(lstMoveNode);
            // The current summary is dropped from its own child candidates before the summaries
            // found for the node set are appended.
            lstParentSummaryNode2.Remove(currentSummaryNode);
            lstMoveNode.AddRange(lstParentSummaryNode2);

            // The current summary's own model is cloned before InitChildNode replaces its
            // children, unless an earlier step already did.
            if (!dictOldSummaryNode.ContainsKey(currentSummaryNode.SwSummaryNode.ID))
            {
                dictOldSummaryNode.Add(currentSummaryNode.SwSummaryNode.ID, currentSummaryNode.SwSummaryNode.Clone(false) as SWSummaryNode);
            }

            currentSummaryNode.InitChildNode(lstMoveNode);
            currentSummaryNode.RefreshLayout();

            // lstNewSummaryNode receives the clones taken before the changes, and
            // lstOldSummaryNode the live models found by ID afterwards, both in the dictionary's
            // order.
            List<SWSummaryNode> lstNewSummaryNode = new List<SWSummaryNode>();
            List<SWSummaryNode> lstOldSummaryNode = new List<SWSummaryNode>();
            if (dictOldSummaryNode.Count > 0)
            {
                foreach (var item in dictOldSummaryNode)
                {
                    lstNewSummaryNode.Add(item.Value);
                }

                foreach (var item in dictOldSummaryNode)
                {
                    SummaryNode sn = treeBase.SummaryManager.FindSummaryNode(item.Key);
                    if (sn != null)
                    {
                        lstOldSummaryNode.Add(sn.SwSummaryNode);
                    }
                }
            }

            // The whole tree's summary layout is refreshed before both lists are reported.
            treeBase.RefreshSummaryLayout();

            treeBase.OnUpdateSummaryNode(lstNewSummaryNode, lstOldSummaryNode);
        }
    }
}
