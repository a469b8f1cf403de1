/*
 * A per-node tool that controls how many of a node's child nodes in one direction are shown, and
 * displays a badge with either the hidden count or a fold indicator. Init must be called first.
 * The child counts and every update read the stored container and node. SetExpandCount shows a
 * leading run of children, and Next reveals one more child, or hides them all once every child is
 * showing. Each change updates the node's expand state and the summary and relation visibility. It
 * then refreshes the tips and asks the tree to redraw branches and re-layout summaries and
 * relations.
 */
using TalmeRen.Enumerates;
using TalmeRen.Tree.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Tree.UserControls
{
    /// <summary>
    /// ShowNodeTool.xaml 的交互逻辑
    /// </summary>
    public partial class ShowNodeTool : UserControl
    {
        /// <summary>
        /// 当前工具绑定的节点
        /// </summary>
        private NodeBase currentNode;

        /// <summary>
        /// 节点容器
        /// </summary>
        private StackPanel nodeContainer;
        /// <summary>
        /// 节点总数
        /// </summary>
        private int nodeCount => nodeContainer.Children.OfType<NodeBase>().Count();

        /// <summary>
        /// 显示的节点数量
        /// </summary>
        private int visibleCount => nodeContainer.Children.OfType<NodeBase>().Count(nodeBase => nodeBase.IsVisible);

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShowNodeTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="nodeContainer"></param>
        internal void Init(NodeBase currentNode, StackPanel nodeContainer)
        {
            // Both fields stay null until this call. nodeCount, visibleCount and every method
            // except InitTips dereference them.
            this.currentNode = currentNode;
            this.nodeContainer = nodeContainer;
        }

        /// <summary>
        /// 初始化提示信息
        /// </summary>
        /// <param name="nodeCount"></param>
        internal void InitTips(int nodeCount)
        {
            // The count comes from the caller rather than the container, so this can run before
            // the container is filled.
            FoldTips.Visibility = Visibility.Hidden;
            ExpandTips.Visibility = Visibility.Visible;
            ExpandTips.Text = nodeCount.ToString();
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        internal void SetTips()
        {
            // A container that is not shown means every child is hidden, so the badge shows the
            // full total.
            if (this.nodeContainer.Visibility != Visibility.Visible)
            {
                FoldTips.Visibility = Visibility.Hidden;
                ExpandTips.Visibility = Visibility.Visible;
                ExpandTips.Text = nodeCount.ToString();
            }
            else
            {
                // visibleCount uses IsVisible, which also depends on ancestors being shown. With 5
                // children and 3 visible, the badge reads "2"; with all 5 visible, the fold tip
                // shows instead.
                if (nodeCount == visibleCount)
                {
                    FoldTips.Visibility = Visibility.Visible;
                    ExpandTips.Visibility = Visibility.Hidden;
                }
                else
                {
                    FoldTips.Visibility = Visibility.Hidden;
                    ExpandTips.Visibility = Visibility.Visible;
                    ExpandTips.Text = (nodeCount - visibleCount).ToString();
                }
            }
        }


        /// <summary>
        /// 设置展开个数
        /// </summary>
        internal void SetExpandCount(SWDirection direction, int showCount)
        {
            // Hidden first clears the expand state and hides summaries and relations for every
            // child. Show later re-adds only the visible ones.
            Hidden(direction);
            // A count of zero collapses the container and every child node.
            if (showCount == 0)
            {
                nodeContainer.Visibility = Visibility.Collapsed;
                nodeContainer.Children.OfType<NodeBase>().ToList().ForEach(nodeBase => nodeBase.Visibility = Visibility.Collapsed);
            }
            else
            {
                nodeContainer.Visibility = Visibility.Visible;

                // The first showCount children become visible and the rest collapse. For example,
                // 4 children with showCount 2 gives indices 0 and 1 visible and 2 and 3 collapsed.
                // A showCount above the child count shows them all.
                for (int i = 0; i < nodeCount; i++)
                {
                    if (i < showCount)
                    {
                        // Indexing uses the NodeBase-only sequence, rebuilt on each access.
                        nodeContainer.Children.OfType<NodeBase>().ToList()[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        nodeContainer.Children.OfType<NodeBase>().ToList()[i].Visibility = Visibility.Collapsed;
                    }
                }

                Show(direction);
            }
            // The tips, the branch redraw and the layout refreshes follow every change, after
            // visibilities are final.
            SetTips();
            currentNode.TreeBase.ReDrawBranch();

            currentNode.TreeBase.RefreshSummaryLayout();
            currentNode.TreeBase.RefreshRelationLayout();
        }


        /// <summary>
        /// 展开下一个子节点
        /// </summary>
        internal void Next(SWDirection direction)
        {
            // Captured before any change so the tree notification can report the before and after
            // counts.
            int preVisibleCount = this.visibleCount;
            // Once every child is showing, the next step wraps around to hiding them all.
            if (this.nodeCount == this.visibleCount)
            {
                nodeContainer.Visibility = Visibility.Collapsed;
                nodeContainer.Children.OfType<NodeBase>().ToList().ForEach(nodeBase => nodeBase.Visibility = Visibility.Collapsed);
                Hidden(direction);
            }
            else
            {
                // The index is the first child past the visible run, which assumes visible
                // children form a leading block. With 5 children and 2 visible, child 2 is
                // revealed.
                int index = this.visibleCount;
                // Children inside a collapsed container report IsVisible false, so index is 0.
                // Their Visibility flags are reset so that only child 0 appears once the container
                // shows.
                if (nodeContainer.Visibility == Visibility.Collapsed)
                {
                    nodeContainer.Children.OfType<NodeBase>().ToList().ForEach(nodeBase => nodeBase.Visibility = Visibility.Collapsed);
                }

                nodeContainer.Visibility = Visibility.Visible;
                nodeContainer.Children[index].Visibility = Visibility.Visible;
                (nodeContainer.Children[index] as NodeBase).VisibleChanged();
                Show(direction);
            }

            SetTips();
            currentNode.TreeBase.ReDrawBranch();

            currentNode.TreeBase.RefreshSummaryLayout();
            currentNode.TreeBase.RefreshRelationLayout();
            // The tree receives the node, the direction and the visible counts before and after
            // this step.
            currentNode.TreeBase.OnExpandOnyByOne(currentNode.SwMapTreeNode,direction, preVisibleCount, visibleCount);
        }

        /// <summary>
        /// 隐藏所有的子节点
        /// </summary>
        private void Hidden(SWDirection direction)
        {
            //设置上游节点中 节点的自身展开状态
            currentNode.SwMapTreeNode.SetExpandState(direction: direction, isShow: false);
            //设置上游节点中 关联数据的显示状态
            List<INodeSelectable> iNodeSelectables = new List<INodeSelectable>();
            // All children in the direction are passed, whether or not they are visible.
            iNodeSelectables.AddRange(currentNode.GetAllChildNode(direction));
            currentNode.TreeBase.SummaryManager.Hidden(iNodeSelectables);
            currentNode.TreeBase.RelationManager.Hidden(iNodeSelectables);
        }

        /// <summary>
        /// 显示所有可见子节点的关联数据
        /// </summary>
        /// <param name="direction"></param>
        private void Show(SWDirection direction)
        {
            //设置上游节点中 节点的自身展开状态
            currentNode.SwMapTreeNode.SetExpandState(direction: direction, isShow: true);
            //设置上游节点中 关联数据的显示状态
            List<INodeSelectable> iNodeSelectables = new List<INodeSelectable>();
            List< NodeBase> nodeBases = currentNode.GetAllChildNode(direction);
            foreach (NodeBase nodeBase in nodeBases)
            {
                // Only children currently shown have their summaries and relations made visible
                // again.
                if (nodeBase.IsVisible)
                {
                    iNodeSelectables.Add(nodeBase);
                }
            }
            currentNode.TreeBase.SummaryManager.Show(iNodeSelectables);
            currentNode.TreeBase.RelationManager.Show(iNodeSelectables);
        }
    }
}
