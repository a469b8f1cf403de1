/*
 * Implements the WPF control for one mind-map node: it uses an SWMapTreeNode model as its
 * DataContext, loads that model's rich text into an editor, and shows the node's media items,
 * remark panel and expand tools. Clicks, taps and thumb drags on the node go to the owning
 * TreeBase, through its SelectionService and its drag callbacks. Edits to media, remarks and
 * expand state change the model's lists first and then notify TreeBase. TreeBase must be assigned
 * before the parent and the UI are set up, and several handlers return early while
 * TreeBase.IsInitializing is true. Derived node types override the virtual tree members; the base
 * versions here do nothing or return neutral values.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.PreviewMedia.Models;
using TalmeRen.PreviewMedia.UI;
using TalmeRen.Tree.Drag;
using TalmeRen.Tree.LayoutHelper;
using TalmeRen.Tree.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TalmeRen.Tree.Controls;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;

using TalmeRen.Tree.Interface;
using TalmeRen.ExRichTextBox.UserControls;
using TalmeRen.Utilities;

namespace TalmeRen.Tree
{
    /// <summary>
    /// NodeBase.xaml 的交互逻辑
    /// </summary>
    public partial class NodeBase : UserControl, INodeSelectable
    {

        /// <summary>
        /// Helper bound to this node, created in the constructor. DropMediaItem and
        /// SetMediaItemAllowDrop read its DragItem and LayoutInfo to reorder media.
        /// </summary>
        internal MediaItemAdornerManager AdornerManager;
        /// <summary>
        /// Media layout helper bound to this node, created in the constructor before InitUI builds
        /// the media items.
        /// </summary>
        internal MediaListLayout MediaLayout;


        /// <summary>
        /// Model element behind the node. The other accessors read it through SwMapTreeNode, so it
        /// is normally an SWMapTreeNode.
        /// </summary>
        public SWNodeBase SwNode
        {
            get;
            set;
        }

        /// <summary>
        /// 当前节点绑定的 SWTreeNode 元素
        /// </summary>
        public SWMapTreeNode SwMapTreeNode
        {
            get
            {
                // The 'as' cast yields null when SwNode is some other SWNodeBase type.
                return SwNode as SWMapTreeNode;
            }
        }

        private NodeBase parentNode;
        /// <summary>
        /// 父节点
        /// </summary>
        public NodeBase ParentNode
        {
            get
            {
                return parentNode;
            }

            // Besides storing the parent, the setter writes the tree and parent IDs into the
            // model, so SwNode and TreeBase must already be set when it runs.
            set
            {
                // The tree ID is written on every assignment, including null.
                SwMapTreeNode.ItemID = TreeBase.SwMapTree.ID;

                // 设置当前结点的父节点id
                if (value != null)
                {
                    // A null parent leaves the model's existing ParentID unchanged.
                    this.SwMapTreeNode.ParentID = value.SwMapTreeNode.ID;
                }

                parentNode = value;
            }
        }

        public TreeBase TreeBase
        {
            get;
            set;
        }

        /// <summary>
        /// 节点编辑器
        /// </summary>
        public UcExRichTextBox Editor
        {
            get
            {
                return ContentEditor;
            }
        }


        /// <summary>
        /// node备注的标题
        /// </summary>
        public string RemarkTitle
        {
            get { return (string)GetValue(RemarkTitleProperty); }
            set { SetValue(RemarkTitleProperty, value); }
        }
        public static readonly DependencyProperty RemarkTitleProperty =
            DependencyProperty.Register("RemarkTitle", typeof(string), typeof(NodeBase), new PropertyMetadata(""));

        /// <summary>
        /// node备注的内容
        /// </summary>
        public string RemarkContent
        {
            get { return (string)GetValue(RemarkContentProperty); }
            set { SetValue(RemarkContentProperty, value); }
        }
        public static readonly DependencyProperty RemarkContentProperty =
            DependencyProperty.Register("RemarkContent", typeof(string), typeof(NodeBase), new PropertyMetadata(""));

        /// <summary>
        /// 节点是否进入编辑状态
        /// </summary>
        public bool IsTextInput
        {
            get
            {
                return (bool)GetValue(IsTextInputProperty);
            }
            set
            {
                SetValue(IsTextInputProperty, value);
            }
        }

        /// <summary>
        /// Registers the edit-mode flag; the callback below keeps the editor, the drag thumb and
        /// TreeBase in step with the new value.
        /// </summary>
        public static readonly DependencyProperty IsTextInputProperty =
        DependencyProperty.Register("IsTextInput", typeof(bool), typeof(NodeBase), new PropertyMetadata(false, delegate (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback uses ContentEditor, NodeThumb and TreeBase, so it expects a fully
            // constructed NodeBase.
            NodeBase node = d as NodeBase;
            var newValue = e.NewValue.ToBool();
            // 开启编辑模式
            node.ContentEditor.SetIsEnableEdit(newValue, newValue);
            // Entering edit mode selects all the text, so the first keystroke replaces the whole
            // node text.
            if (newValue)
            {
                node.ContentEditor.SelectAll();
            }
            // 隐藏当前节点可拖动区域
            node.NodeThumb.Visibility = newValue ? Visibility.Collapsed : Visibility.Visible;
            // 通知TreeBase
            node.TreeBase.OnTextInput(newValue);
        }));


        /// <summary>
        /// 节点是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Registers the selection flag; SelectedChanged plays the matching storyboard and clears
        /// editing state when the node is deselected.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(NodeBase), new PropertyMetadata(false, SelectedChanged));

        /// <summary>
        /// Any exception raised in the handler is shown in an error box and is not rethrown to the
        /// caller that set IsSelected.
        /// </summary>
        private static void SelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
            try
            {
                NodeBase node = d as NodeBase;

                // Selection changes during tree initialization skip the animations and the
                // edit-state reset.
                if (node.TreeBase.IsInitializing)
                    return;

                if (!e.NewValue.ToBool())
                {
                    // The storyboard is looked up once and cached, so the Completed handler is
                    // attached only once, however many times the node is deselected.
                    if (node.unSelectedStoryBoard == null)
                    {
                        node.unSelectedStoryBoard = node.FindResource("UnSelected") as Storyboard;
                        node.unSelectedStoryBoard.Completed += node.UnSelectedStoryBoard_Completed;
                    }
                    node.unSelectedStoryBoard.Begin();
                    // 节点取消选中的时候，取消编辑状态
                    node.IsTextInput = false;
                    // Passing null makes SetMediaEditMode clear edit mode on every media item of
                    // the node.
                    node.SetMediaEditMode(null);
                }
                else
                {
                    if (node.isSelectedStoryBoard == null)
                    {
                        node.isSelectedStoryBoard = node.FindResource("IsSelected") as Storyboard;
                    }

                    node.isSelectedStoryBoard.Begin();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(),ex,"","","");
            }
        }

        /// <summary>
        /// Lazily loaded from the "IsSelected" resource the first time the node is selected.
        /// </summary>
        private Storyboard isSelectedStoryBoard;

        private Storyboard unSelectedStoryBoard;
        /// <summary>
        /// Shows the expand tools again once the deselect animation has finished.
        /// </summary>
        private void UnSelectedStoryBoard_Completed(object sender, EventArgs e)
        {
            SetToolsVisibility(true);
        }


        /// <summary>
        /// Loaded from the "OnExpand" resource in InitUI and reconfigured by VisibleChanged before
        /// each run.
        /// </summary>
        internal Storyboard onExpandStoryBoard;

        /// <summary>
        /// Builds only the XAML tree; SwNode, TreeBase and the media helpers stay unset.
        /// </summary>
        public NodeBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 构造新的节点对象
        /// </summary>
        /// <param name="swNode">节点绑定的基础元素</param>
        /// <param name="parentNode">父节点对象</param>
        /// <param name="owner">节点所在的容器</param>
        public NodeBase(SWMapTreeNode swNode, NodeBase parentNode, TreeBase owner)
        {
            InitializeComponent();
            this.SwNode = swNode;

            this.TreeBase = owner;


            this.ParentNode = parentNode;

            // Touch manipulation on the drag thumb is switched on only in preview mode.
            NodeThumb.IsManipulationEnabled = TreeBase.IsPreviewMode;

            this.DataContext = SwMapTreeNode;

            AdornerManager = new MediaItemAdornerManager(this);

            MediaLayout = new MediaListLayout(this);

            InitUI();
            InitEvent();

        }

        /// <summary>
        /// Binds visibility to the model, loads text, media and remark state, then chooses which
        /// expand-tool grid to show.
        /// </summary>
        private void InitUI()
        {

            // Two-way binding of Visibility to the model's IsShow: true gives Visible and false
            // gives Collapsed, and a Visibility change is written back as a bool.
            var objBinding = new Binding();
            objBinding.Path = new PropertyPath("IsShow");
            objBinding.Mode = BindingMode.TwoWay;
            objBinding.Converter = new BooleanToVisibilityConverter();
            this.SetBinding(UIElement.VisibilityProperty, objBinding);

            onExpandStoryBoard = this.FindResource("OnExpand") as Storyboard;

            SetContent();
            InitMediaList();
            InitRemarkControl(SwMapTreeNode.HasRemark, SwMapTreeNode.ShowRemark);

            // The one-at-a-time expand grid is used only in preview mode with ExpandByOne; every
            // other case shows the step grid.
            if (TreeBase.IsPreviewMode && TreeBase.SwMapTree.SwExpandMode == SWExpandMode.ExpandByOne)
            {
                ExpandByStepGrid.Visibility = Visibility.Collapsed;
                ExpandByOneGrid.Visibility = Visibility.Visible;
            }
            else
            {
                ExpandByStepGrid.Visibility = Visibility.Visible;
                ExpandByOneGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Wires input on the background, the drag thumb, the remark control and the hyperlink
        /// button. Selection and drag go to TreeBase; taps also clear the preview mask shade.
        /// </summary>
        private void InitEvent()
        {
            // The same handler serves left-button release and right-button press, so a right click
            // selects the node before anything else reacts.
            TreeNodeBG.PreviewMouseLeftButtonUp += NodeBase_PreviewMouseUp;
            TreeNodeBG.PreviewMouseRightButtonDown += NodeBase_PreviewMouseUp;
            // Touch-down passes null arguments; NodeBase_PreviewMouseUp does not read them and
            // only checks the keyboard modifiers.
            TreeNodeBG.PreviewTouchDown += (sender, e) =>
            {
                NodeBase_PreviewMouseUp(null, null);
            };
            NodeThumb.PreviewMouseLeftButtonUp += NodeBase_PreviewMouseUp;
            NodeThumb.PreviewMouseRightButtonDown += NodeBase_PreviewMouseUp;
            NodeThumb.PreviewTouchDown += (sender, e) =>
            {
                NodeBase_PreviewMouseUp(null, null);
            };
            NodeThumb.PreviewMouseDoubleClick += NodeThumb_PreviewMouseDoubleClick;
            ContentGrid.SizeChanged += ContentGrid_SizeChanged;

            NodeThumb.DragStarted += (sender, e) =>
            {
                TreeBase.OnDragStarted(SwMapTreeNode.SwNodeType, e);
            };
            NodeThumb.DragDelta += (sender, e) =>
            {
                TreeBase.OnDragDelta(SwMapTreeNode.SwNodeType, e);
            };
            // In preview mode a drag clears the mask shade and tells TreeBase before the drag
            // itself is reported as complete.
            NodeThumb.DragCompleted += (sender, e) =>
            {

                // 拖动节点之后，去除遮罩标识
                if (TreeBase.IsPreviewMode && SwNode.ShadeVisibility == Visibility.Visible)
                {
                    SwNode.ShadeVisibility = Visibility.Collapsed;
                    TreeBase.OnMaskShadeRemoved(this);
                }

                TreeBase.OnDragCompleted(SwMapTreeNode.SwNodeType, e);
            };


            // Screen position of the last touch-down on the thumb, shared by the touch-down and
            // touch-up handlers below.
            Point? pTouchStart = null;
            NodeThumb.PreviewTouchDown += (sender, e) =>
            {
                var tPoint = e.GetTouchPoint(this);
                pTouchStart = this.PointToScreen(tPoint.Position);
            };
            NodeThumb.PreviewTouchUp += (sender, e) =>
            {
                if (pTouchStart == null)
                    return;

                var tPoint = e.GetTouchPoint(this);
                var secondPoint = this.PointToScreen(tPoint.Position);
                // A tap counts only if the finger moved 0.1 units or less on both axes in screen
                // coordinates; a move from (100, 200) to (100.5, 200) is treated as a drag and
                // ignored.
                if (Math.Abs(secondPoint.X - pTouchStart.Value.X) > 0.1 ||
                    Math.Abs(secondPoint.Y - pTouchStart.Value.Y) > 0.1)
                {
                    return;
                }

                // 点击节点之后，去除遮罩标识
                if (TreeBase.IsPreviewMode && SwNode.ShadeVisibility == Visibility.Visible)
                {
                    SwNode.ShadeVisibility = Visibility.Collapsed;
                    TreeBase.OnMaskShadeRemoved(this);
                }
            };

            // Clicks on the remark control toggle whether the remark is shown; its handler marks
            // the event handled.
            RemarkControl.PreviewMouseDown += RemarkControl_PreviewMouseDown;

            btnHyperlinks.MouseRightButtonDown += NodeBase_PreviewMouseUp;
            // A left click opens the node's hyperlinks through TreeBase, while a right click on
            // the button selects the node like the background does.
            btnHyperlinks.Click += (sender, e) =>
              {
                  TreeBase.OpenHyperlinks(this, SwNode);
              };
        }

        /// <summary>
        /// 获取分支线的起始点和结束点，供分支线重绘使用
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <param name="parentPoint"></param>
        internal void GetBranchPoints(ref Point currentPoint, ref Point parentPoint)
        {
            // Sub-nodes with a direction other than Left or Right leave both ref points as the
            // caller passed them.
            if (SwMapTreeNode.SwNodeType == SWNodeType.SubNode)
            {
                switch (SwMapTreeNode.SwDirection)
                {
                    case SWDirection.Left:
                        // A left-side node starts its branch at its own visual right mid-height and
                        // ends at the parent's visual left mid-height. Both points are in
                        // ContentGrid coordinates, which a RightToLeft flow mirrors.
                        currentPoint = new Point(ContentGrid.FlowDirection == FlowDirection.RightToLeft ? 0 : ContentGrid.ActualWidth, ContentGrid.ActualHeight / 2);
                        parentPoint = new Point(ParentNode.ContentGrid.FlowDirection == FlowDirection.RightToLeft ? ParentNode.ContentGrid.ActualWidth : 0, ParentNode.ContentGrid.ActualHeight / 2);

                        parentPoint = ParentNode.ContentGrid.TranslatePoint(parentPoint, ContentGrid);
                        break;
                    // A right-side node links its own left edge at mid-height to the parent's
                    // right edge at mid-height. For a 100x40 ContentGrid, currentPoint is (0, 20);
                    // for a 200x60 parent grid, the anchor (200, 30) is then mapped into this
                    // node's grid.
                    case SWDirection.Right:
                        currentPoint = new Point(0, ContentGrid.ActualHeight / 2);
                        parentPoint = new Point(ParentNode.ContentGrid.ActualWidth, ParentNode.ContentGrid.ActualHeight / 2);
                        parentPoint = ParentNode.ContentGrid.TranslatePoint(parentPoint, ContentGrid);
                        break;
                }
            }
            else
            {

                // Non-sub-node types always use the right-side geometry, whatever their direction.
                currentPoint = new Point(0, ContentGrid.ActualHeight / 2);
                parentPoint = new Point(ParentNode.ContentGrid.ActualWidth, ParentNode.ContentGrid.ActualHeight / 2);
                parentPoint = ParentNode.ContentGrid.TranslatePoint(parentPoint, ContentGrid);
            }
        }

        /// <summary>
        /// 设置扩展按钮显示状态
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="isShow"></param>
        internal void SetExpandState(SWDirection direction, bool isShow)
        {
            UIElement btnExpand = null;

            switch (direction)
            {
                case SWDirection.Left:

                    btnExpand = (TreeBase.SwMapTree.SwExpandMode == SWExpandMode.ExpandByOne && TreeBase.IsPreviewMode) ? LeftTool as UIElement : ExpandLeftButton;
                    break;
                case SWDirection.Right:
                    btnExpand = (TreeBase.SwMapTree.SwExpandMode == SWExpandMode.ExpandByOne && TreeBase.IsPreviewMode) ? RightTool as UIElement : ExpandRightButton;
                    break;
            }
            btnExpand.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 节点显隐更改后的处理
        /// </summary>
        internal void VisibleChanged()
        {
            if (TreeBase.IsInitializing)
                return;

            try
            {
                // Forces a layout pass so the ActualWidth and ActualHeight read by GetBranchPoints
                // match the new visibility.
                UpdateLayout();
                this.TreeBase.ReDrawBranch(SwMapTreeNode.SwDirection);

                Point currentPoint = new Point();
                Point parentPoint = new Point();

                GetBranchPoints(ref currentPoint, ref parentPoint);

                // A point taken from the branch between the two anchors, using MathHelper with the
                // value 120; it sets the animation start offsets.
                Point pControl1 = MathHelper.GetPointInLine(currentPoint.X, currentPoint.Y, parentPoint.X, parentPoint.Y, 120);


                // NaN coordinates would make invalid animation values, so the node is left in
                // place without animating.
                if (Double.IsNaN(pControl1.X) || Double.IsNaN(pControl1.Y))
                {
                    return;
                }

                // The storyboard's first three children must be the X translate, Y translate and
                // opacity DoubleAnimations in that order; any other order fails the cast and is
                // reported by the catch.
                DoubleAnimation showTranslateAnimationX = (DoubleAnimation)onExpandStoryBoard.Children[0];
                DoubleAnimation showTranslateAnimationY = (DoubleAnimation)onExpandStoryBoard.Children[1];
                DoubleAnimation showOpacityAnimationSub = (DoubleAnimation)onExpandStoryBoard.Children[2];

                // X starts at twice the point's X and Y at its Y, both negated. For pControl1 =
                // (30, -10), X runs from -60 to 0 and Y from 10 to 0, while opacity runs from 0 to
                // 1.
                showTranslateAnimationX.From = -pControl1.X * 2;
                showTranslateAnimationX.To = 0;
                showTranslateAnimationY.From = -pControl1.Y;
                showTranslateAnimationY.To = 0;
                showOpacityAnimationSub.From = 0;
                showOpacityAnimationSub.To = 1;


                onExpandStoryBoard.Begin();
            }
            catch (Exception err)
            {
                ShowMessageBox.ShowError(err.ToString(), err, "", "", "");
            }
        }
        /// <summary>
        /// Loads the model's stored FlowDocument string into the editor. An empty or null string
        /// leaves the editor's current content as it is.
        /// </summary>
        public void SetContent()
        {

            if (!string.IsNullOrEmpty(SwMapTreeNode.SwText.StrDocument))
            {
                ContentEditor.SetXmlDocument(SwMapTreeNode.SwText.StrDocument);
            }
        }


        /// <summary>
        /// 显示或隐藏快捷扩展按钮
        /// </summary>
        /// <param name="isShow"></param>
        public void SetToolsVisibility(bool isShow)
        {
            if (isShow)
            {
                this.ExpandGrid.Visibility = Visibility.Visible;

            }
            else
            {
                this.ExpandGrid.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Returns the ContentGrid rectangle in TreeBase.SummaryGrid coordinates, from its top-left
        /// corner to its bottom-right corner.
        /// </summary>
        public Rect GetBounds()
        {
            Point pLeftTop = new Point();
            Point pRightBottom = new Point();
            if (SwMapTreeNode.SwDirection == SWDirection.Right || SwMapTreeNode.SwNodeType == SWNodeType.CentralTopic)
            {
                pLeftTop = ContentGrid.TranslatePoint(new Point(0, 0), this.TreeBase.SummaryGrid);
                pRightBottom = ContentGrid.TranslatePoint(new Point(ContentGrid.ActualWidth, ContentGrid.ActualHeight), this.TreeBase.SummaryGrid);
            }
            else
            {
                pLeftTop = ContentGrid.TranslatePoint(new Point(0, 0), this.TreeBase.SummaryGrid);
                pRightBottom = ContentGrid.TranslatePoint(new Point(ContentGrid.ActualWidth, ContentGrid.ActualHeight), this.TreeBase.SummaryGrid);
            }

            return new Rect(pLeftTop, pRightBottom);
        }

        /// <summary>
        /// 绘制分支线
        /// </summary>
        public void DrawBranch()
        {

            if (this.ActualWidth != 0 && this.ActualHeight != 0 && ParentNode != null)
            {

                Point currentPoint = new Point();
                Point parentPoint = new Point();

                GetBranchPoints(ref currentPoint, ref parentPoint);

                BranchView.Draw(currentPoint, parentPoint, TreeBase.SwMapTree.SwBranchStyle, TreeBase.SwMapTree.SwMapTreeStyle, ParentNode.BranchView.BranchBrush);
            }
        }
        /// <summary>
        /// 获取当前节点右下角坐标
        /// </summary>
        public Point GetBottomPosition(UIElement uiElement)
        {
            this.UpdateLayout();

            if (SwMapTreeNode.SwDirection == SWDirection.Right || SwMapTreeNode.SwNodeType == SWNodeType.CentralTopic)
            {
                return ContentGrid.TranslatePoint(new Point(0, ContentGrid.ActualHeight + 10), uiElement);
            }
            else if (SwMapTreeNode.SwDirection == SWDirection.Left)
            {
                return ContentGrid.TranslatePoint(new Point(ContentGrid.ActualWidth, ContentGrid.ActualHeight + 10), uiElement);
            }
            else
                return ContentGrid.TranslatePoint(new Point(0, ContentGrid.ActualHeight + 10), uiElement);
        }

        /// <summary>
        /// Hit test for rectangle selection: only a visible node can match. Its TreeNodeBG bounds
        /// are mapped into TreeBase coordinates, so rect must be in TreeBase coordinates as well.
        /// </summary>
        public bool Intersects(Rect rect)
        {
            if (this.IsVisible)
            {
                Point p1 = new Point(0, 0);
                Point p2 = new Point(TreeNodeBG.ActualWidth, TreeNodeBG.ActualHeight);
                p1 = TreeNodeBG.TranslatePoint(p1, this.TreeBase);
                p2 = TreeNodeBG.TranslatePoint(p2, this.TreeBase);
                Rect rBounds1 = new Rect(p1, p2);
                if (rect.IntersectsWith(rBounds1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化媒体组件Grid
        /// </summary>
        private void InitMediaList()
        {
            foreach (SWMedia item in SwMapTreeNode.LstSwMedia)
            {
                CreateMediaItem(item);
            }
        }


        /// <summary>
        /// 添加媒体
        /// </summary>
        /// <param name="lstMedia"></param>
        public void AddMedia(List<SWMedia> lstMedia)
        {

            var listMedia = new List<MediaItem>();
            foreach (var item in lstMedia)
            {
                listMedia.Add(CreateMediaItem(item));
                SwMapTreeNode.LstSwMedia.Add(item);
            }

            TreeBase.OnAddNodeMedia(this, listMedia);

        }



        /// <summary>
        /// 创建媒体组件
        /// </summary>
        /// <param name="swMedia"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public MediaItem CreateMediaItem(SWMedia swMedia, int index = -1)
        {
            MediaItem mediaItem = new MediaItem(this, swMedia, TreeBase.IsPreviewMode);
            // Starting a name edit ends editing on the node's other media items and selects the
            // node if it is not already selected.
            mediaItem.EditNameEvent += () =>
              {
                  SetMediaEditMode(mediaItem);

                  if (!IsSelected)
                  {
                      TreeBase.SelectionService.SelectItem(this);
                  }
              };
            mediaItem.RemoveItemEvent += (item) =>
            {
                // The position is read before the item is removed, so TreeBase receives the index
                // the item had.
                TreeBase.OnMediaRemove(this, item, MediaGrid.Children.IndexOf(item));

                MediaGrid.Children.Remove(item);
                SwMapTreeNode.LstSwMedia.Remove(item.SwMediaInfo);
            };
            mediaItem.RenameEvent += (item, oldName, newName) =>
            {
                TreeBase.OnMediaRename(this, item, oldName, newName);
            };
            // Builds a playback list of every media item of the node, in display order, and opens
            // the player modally at the clicked item.
            mediaItem.ShowPreviewEvent += (currentItem) =>
              {
                  MediaType currentMediaType = MediaType.Image;
                  List<Media> mediaList = new List<Media>();
                  // The per-item index given to the player is 1-based, while the start position
                  // passed to the player below is the 0-based child index.
                  int mediaIndex = 1;
                  foreach (MediaItem item in MediaGrid.Children.OfType<MediaItem>())
                  {
                      Media media = new Media();
                      // Image, music and video map to player types; any other element type keeps
                      // the Media default.
                      switch (item.SwMediaInfo.SwElementType)
                      {
                          case SWElementType.ImageMediaElement:
                              media.Type = MediaType.Image;
                              break;
                          case SWElementType.MusicMediaElement:
                              media.Type = MediaType.Voice;
                              break;
                          case SWElementType.VideoMediaElement:
                              media.Type = MediaType.Video;
                              break;
                      }
                      media.Content = item.SwMediaInfo.StrPath;
                      media.LstLocation = item.SwMediaInfo.LstLocation;
                      media.IntNodeIndex = mediaIndex++;
                      mediaList.Add(media);

                      if (currentItem.Equals(item))
                      {
                          currentMediaType = media.Type;
                      }

                  }

                  WinMediaAutoPlayer winMediaAutoPlayer = new WinMediaAutoPlayer(mediaList, MediaGrid.Children.IndexOf(currentItem), false);
                  // Owning the player window to this node's window keeps it in front of that
                  // window while ShowDialog blocks.
                  winMediaAutoPlayer.Owner = Window.GetWindow(this);
                  winMediaAutoPlayer.ShowDialog();
              };

            if (index == -1)
            {
                MediaGrid.Children.Add(mediaItem);
            }
            else
            {
                MediaGrid.Children.Insert(index, mediaItem);
            }

            return mediaItem;
        }
        /// <summary>
        /// 设置为编辑媒体
        /// </summary>
        /// <param name="mediaItem"></param>
        private void SetMediaEditMode(MediaItem mediaItem)
        {
            foreach (MediaItem item in MediaGrid.Children.OfType<MediaItem>())
            {
                if (item != mediaItem)
                {
                    item.IsEditMode = false;
                }
            }
        }

        /// <summary>
        /// 设置媒体组件的拖放状态
        /// </summary>
        /// <param name="allowDrop"></param>
        internal void SetMediaItemAllowDrop(bool allowDrop)
        {
            foreach (var child in MediaGrid.Children.OfType<MediaItem>())
            {
                if (child.Equals(AdornerManager.DragItem) && allowDrop)
                {
                    child.AllowDrop = false;
                    child.Opacity = 0.5;
                }
                else
                {
                    child.Opacity = 1;
                    child.AllowDrop = allowDrop;
                }
            }
        }
        /// <summary>
        /// 释放媒体组件
        /// </summary>
        internal void DropMediaItem()
        {
            if (AdornerManager.LayoutInfo != null)
            {
                MediaItem dropTargetItem = AdornerManager.LayoutInfo.MediaItem;

                MediaItem dragItem = AdornerManager.DragItem;

                var oldIndex = MediaGrid.Children.IndexOf(dragItem);

                // The dragged item is removed before the target's index is read, so the index
                // already reflects the shorter list. With [A, B, C, D], dropping A below C gives
                // oldIndex 0, C at 1, and A inserted at 2: [B, C, A, D].
                MediaGrid.Children.Remove(dragItem);
                SwMapTreeNode.LstSwMedia.Remove(dragItem.SwMediaInfo);
                int index = -1;


                if (AdornerManager.LayoutInfo.LayoutDirection == SWDirection.Up)
                {
                    index = MediaGrid.Children.IndexOf(dropTargetItem);
                }
                else
                {
                    index = MediaGrid.Children.IndexOf(dropTargetItem) + 1;
                }

                MediaGrid.Children.Insert(index, dragItem);
                // Using the same index in the model keeps LstSwMedia in the same order as
                // MediaGrid, which this method expects on entry.
                SwMapTreeNode.LstSwMedia.Insert(index, dragItem.SwMediaInfo);

                TreeBase.OnMediaChangePosition(this, dragItem, oldIndex, index);
            }
        }


        /// <summary>
        /// 查找媒体组件
        /// </summary>
        /// <param name="mediaID"></param>
        /// <returns></returns>
        internal MediaItem FindMediaItem(Guid mediaID)
        {
            return MediaGrid.Children.OfType<MediaItem>().ToList().FirstOrDefault(i => i.SwMediaInfo.ID == mediaID);
        }

        #region NodeRemark

        /// <summary>
        /// 根据备注的属性更新节点备注控件的状态
        /// </summary>
        /// <param name="hasRemark"></param>
        /// <param name="showRemark"></param>
        public void InitRemarkControl(bool hasRemark, bool showRemark)
        {
            RemarkControl.HasRemark = hasRemark;
            RemarkControl.ShowRemark = showRemark;

            if (hasRemark && this.SwMapTreeNode.SwRemark != null)
            {
                Binding remarknodeTitleBinding = new Binding();
                remarknodeTitleBinding.Source = SwMapTreeNode.SwRemark;
                remarknodeTitleBinding.Path = new PropertyPath("StrTitle");
                remarknodeTitleBinding.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(lblTitle, TextBlock.TextProperty, remarknodeTitleBinding);

                Binding remarknodeContentBinding = new Binding();
                remarknodeContentBinding.Source = SwMapTreeNode.SwRemark;
                remarknodeContentBinding.Path = new PropertyPath("StrContent");
                remarknodeContentBinding.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(lblContent, TextBlock.TextProperty, remarknodeContentBinding);
            }
        }

        /// <summary>
        /// 设置节点的备注为可见或者不可见，并进行数据存储
        /// </summary>
        public void SetRemarkState(bool hasRemark, bool showRemark)
        {
            // Captured before the model is overwritten, because TreeBase is given the old state.
            bool origHasRemark = SwMapTreeNode.HasRemark;
            bool origShowRemark = SwMapTreeNode.ShowRemark;

            SwMapTreeNode.HasRemark = hasRemark;
            SwMapTreeNode.ShowRemark = showRemark;

            InitRemarkControl(hasRemark, showRemark);

            TreeBase.OnSetNodeRemarkState(this, origHasRemark, origShowRemark);
        }

        /// <summary>
        /// 创建节点备注，并将备注可见性设置为可见
        /// </summary>
        /// <returns>是否有备注信息的改变</returns>
        public bool CreateNodeRemark()
        {
            bool hasChanged = false;

            if (SwMapTreeNode.HasRemark == false)
            {
                //初始化默认备注
                SwMapTreeNode.SwRemark = new SWNodeRemark();
                SwMapTreeNode.SwRemark.ID = Guid.NewGuid();
                SwMapTreeNode.SwRemark.StrTitle = Editor.StrTextContent;
                SwMapTreeNode.SwRemark.StrContent = string.Empty;
                hasChanged = true;
            }

            SetRemarkState(true, true);

            // True only when a new remark object was created; a node that already had one returns
            // false even though the remark is now shown.
            return hasChanged;
        }

        /// <summary>
        /// 摘要提示是否显示
        /// </summary>
        internal bool IsShowSummaryTips()
        {
            return SummaryTipsBG.Visibility == Visibility.Visible;
        }

        internal void SetSummaryTipsState(bool isShow)
        {
            SummaryTipsBG.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Toggles whether the remark is shown and keeps HasRemark as it is. Marking the event
        /// handled stops later handlers of this routed event from processing the click.
        /// </summary>
        private void RemarkControl_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            bool origHasRemark = SwMapTreeNode.HasRemark;
            bool origShowRemark = SwMapTreeNode.ShowRemark;

            SetRemarkState(SwMapTreeNode.HasRemark, !origShowRemark);

            e.Handled = true;
        }
        #endregion


        /// <summary>
        /// 左侧节点
        /// </summary>
        internal virtual void AddLeftNode()
        {
            TreeBase.VisualStateManager.Expand(this, SWDirection.Left);
        }

        /// <summary>
        /// 右侧节点
        /// </summary>
        internal virtual void AddRightNode()
        {
            TreeBase.VisualStateManager.Expand(this, SWDirection.Right);
        }

        internal virtual void AddUpNode()
        {
            TreeBase.VisualStateManager.Expand(this, SWDirection.Up);
        }

        internal virtual void AddDownNode()
        {
            TreeBase.VisualStateManager.Expand(this, SWDirection.Down);
        }

        /// <summary>
        /// The base node has no parent-insertion behaviour and returns null.
        /// </summary>
        internal virtual NodeBase AddParentNode()
        {
            return null;
        }



        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="child">子节点</param>
        /// <param name="index">添加位置（左侧或右侧）</param>
        internal virtual void AddNode(NodeBase parent, NodeBase child, int index = -1, SWDirection direction = SWDirection.Left)
        {

        }

        /// <summary>
        /// 移除节点
        /// </summary>
        /// <param name="child"></param>
        internal virtual void RemoveNode(NodeBase child)
        {

        }


        /// <summary>
        /// 设置默认样式
        /// </summary>
        internal virtual void SetDefaultStyle(bool isInit = true)
        {
            MapTreeStyleManager.SetNodeStyle(TreeBase.SwMapTree.SwMapTreeStyle, SwMapTreeNode);
            if (isInit)
            {
                double defaultFontSize = MapTreeStyleManager.GetDefaultFontSize(SwMapTreeNode.SwNodeType);
                string defaultContent = MapTreeStyleManager.GetDefaultContent(SwMapTreeNode.SwNodeType);

                bool isBold = MapTreeStyleManager.IsBold(SwMapTreeNode.SwNodeType);

                // The XAML string sets padding, allows drops and uses one run whose FontWeight is
                // Bold only when the style requires it.
                SwMapTreeNode.SwText.StrDocument = "<FlowDocument PagePadding =\"5,0,5,0\" AllowDrop=\"True\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph><Run" + (isBold ? " FontWeight=\"Bold\" " : " ") + " FontSize =\"" + defaultFontSize.ToString() + "\" xml:lang=\"zh-cn\">" + defaultContent + "</Run></Paragraph></FlowDocument>";

                SetContent();
            }
        }


        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="level">节点深度</param>
        /// <param name="direction">节点方向</param>
        /// <param name="elementType">节点类型</param>
        internal virtual NodeBase CreateNode(NodeBase parentNode, int level, SWDirection direction, SWElementType elementType)
        {
            NodeBase node = null;
            switch (elementType)
            {
                case SWElementType.MindMapSubNode:
                    SWMindMapSubNode newSwSubNode = new SWMindMapSubNode();
                    newSwSubNode.IntLevel = level;
                    newSwSubNode.SwDirection = direction;
                    newSwSubNode.ParentID = parentNode.SwMapTreeNode.ID;
                    node = new Tree.MindMap.MindMapSubNode(newSwSubNode, parentNode, TreeBase);
                    break;
            }

            node.SetDefaultStyle();// 设置默认样式
            TreeBase.SelectionService.SelectItem(node);

            return node;
        }

        /// <summary>
        /// 初始化节点，比如redo和undo的时候
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="swNode"></param>
        /// <param name="elementType"></param>
        /// <returns></returns>
        internal virtual NodeBase InitNode(NodeBase parentNode, SWMapTreeNode swNode, SWElementType elementType)
        {
            NodeBase node = null;
            switch (elementType)
            {
                case SWElementType.MindMapSubNode:
                    node = new Tree.MindMap.MindMapSubNode(swNode, parentNode, TreeBase);
                    break;
            }

            return node;
        }

        /// <summary>
        /// 扩展下级节点
        /// </summary>
        internal virtual void ExpandNode(SWDirection direction)
        {
            this.SwMapTreeNode.SetExpandState(direction, true);
            TreeBase.ShowItemBounds = false;
            UpdateLayout();

            var nodeList = new List<INodeSelectable>();

            List<NodeBase> lstChild = GetAllChildNode(direction);

            foreach (var item in lstChild)
            {
                if (item.IsVisible)
                {
                    nodeList.Add(item);
                }
            }
            TreeBase.SummaryManager.Show(nodeList);

            TreeBase.RelationManager.Show(nodeList);

            TreeBase.ReDrawBranch(direction);
        }


        /// <summary>
        /// 收起下级节点
        /// </summary>
        internal virtual void FoldNode(SWDirection direction)
        {
            this.SwMapTreeNode.SetExpandState(direction, false);
            TreeBase.ShowItemBounds = false;
            UpdateLayout();

            TreeBase.ReDrawBranch(direction);
            var nodeList = new List<INodeSelectable>();

            List<NodeBase> lstChild = GetAllChildNode(direction);

            nodeList.AddRange(lstChild);

            TreeBase.SummaryManager.Hidden(nodeList);
            TreeBase.RelationManager.Hidden(nodeList);
        }



        /// <summary>
        /// 递归扩展所有子项
        /// </summary>
        internal virtual void ExpandAllChildNode(NodeBase subNode, IEnumerable<Tree.MindMap.MindMapSubNode> lstSubNode)
        {

        }

        /// <summary>
        /// 拖拽节点
        /// </summary>
        internal virtual void BeginDrag()
        {

        }

        /// <summary>
        /// 完成拖拽
        /// </summary>
        internal virtual void EndDrag()
        {

        }

        /// <summary>
        /// 节点索引位置
        /// </summary>
        /// <returns></returns>
        internal virtual int GetNodeIndex()
        {
            // Base value meaning no index; derived nodes override it.
            return -1;
        }

        /// <summary>
        /// 扩展的节点数量
        /// </summary>
        /// <returns></returns>
        internal virtual int GetChildCount(SWDirection direction)
        {
            // The base node reports no children on any side.
            return 0;
        }

        /// <summary>
        /// 根据节点位置获取节点
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal virtual NodeBase GetChildNodeByIndex(int index, SWDirection direction)
        {
            // Base nodes have no children, so no child is found.
            return null;
        }

        /// <summary>
        /// 返回所有的子节点
        /// </summary>
        /// <returns></returns>
        public virtual List<NodeBase> GetAllChildNode(SWDirection direction = SWDirection.Right)
        {
            return new List<NodeBase>();
        }

        /// <summary>
        /// 获取所有同级节点
        /// </summary>
        /// <returns></returns>
        internal virtual List<NodeBase> GetSameLevelNode()
        {
            // Base value is null, unlike GetAllChildNode, so callers on a base node must check for
            // null.
            return null;
        }


        #region Events

        /// <summary>
        /// A change in content size moves the branch anchors, so branches on the node's side are
        /// redrawn. Summaries are relaid only once the control is loaded, and tool positions are
        /// always updated; nothing runs during initialization.
        /// </summary>
        private void ContentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (TreeBase.IsInitializing)
                return;

            // 节点ContentGrid大小变更，处理节点连接线和摘要横线
            TreeBase.ReDrawBranch(SwMapTreeNode.SwDirection);

            if (IsLoaded)
            {
                TreeBase.RefreshSummaryLayout();
            }
            TreeBase.UpdateToolsGridLayout();
        }


        /// <summary>
        /// A double click on the thumb starts text editing only outside preview mode, and item
        /// bounds are hidden first.
        /// </summary>
        private void NodeThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!TreeBase.IsPreviewMode)
            {
                TreeBase.ShowItemBounds = false;

                IsTextInput = true;
            }
        }

        /// <summary>
        /// Holding Ctrl or Shift toggles this node in the selection; a plain click or tap makes it
        /// the only selected node. Touch handlers call it with null arguments, which it never
        /// reads.
        /// </summary>
        private void NodeBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                if (IsSelected)
                {
                    TreeBase.SelectionService.RemoveFromSelection(this);
                }
                else
                {
                    TreeBase.SelectionService.AddSelection(this);
                }
            }
            else
            {
                TreeBase.SelectionService.SelectItem(this);
            }
        }

        #endregion
    }
}
