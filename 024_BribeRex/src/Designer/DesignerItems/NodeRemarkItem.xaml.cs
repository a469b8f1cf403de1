/*
 * Shows a remark with a title and a content that is attached to a tree node on the design canvas,
 * and keeps that remark entity, the item's size and the undo history in step with what the user
 * types. The owner node is looked up lazily through the canvas from the remark's tree ID and node
 * ID the first time OwnerNode is read, and SetRelationship sets it directly. User edits go through
 * Txt_TextChanged, which writes the text into the entity, recomputes the size from the laid-out
 * grid times DblScale, and records a history entry. SetRemark and InitRemark write the text boxes
 * themselves under isIgnoreTextChangedAction, so their changes produce no history. Double-clicking
 * a move thumb puts its text box into edit mode, and losing focus or deselection puts it back into
 * drag mode and refreshes the placeholder tips.
 */
using BribeRex.Common;
using BribeRex.Designer.Thumbs;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.ViewModels;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// NodeRemarkItem.xaml 的交互逻辑
    /// </summary>
    public partial class NodeRemarkItem : DesignerItem
    {
        /// <summary>
        /// While true, Txt_TextChanged ignores every change; SetRemark and InitRemark set it around
        /// their own text writes and reset it in a finally block, so an exception cannot leave
        /// later user edits unrecorded.
        /// </summary>
        private bool isIgnoreTextChangedAction = false;

        /// <summary>
        /// 最小长宽
        /// </summary>
        public override double MinSize
        {
            // A constant 140, whatever the remark's text or scale.
            get { return 140; }
        }

        /// <summary>
        /// 映射备注实体类
        /// </summary>
        public SWNodeRemark SwNodeRemark
        {
            // Null if SwElement is not an SWNodeRemark; the constructor assigns an SWNodeRemark,
            // and the members below rely on that without checking.
            get { return this.SwElement as SWNodeRemark; }
        }

        /// <summary>
        /// ownernode为ownertreeitem的treenode
        /// </summary>
        private NodeBase ownerNode;
        /// <summary>
        /// 是数据属性
        /// </summary>
        public NodeBase OwnerNode
        {
            get
            {
                // Reading the property can run the lookup, which queries the canvas and rebuilds
                // the node's remark control; the result is null while the node cannot be found.
                InitNodeRemark();

                return ownerNode;
            }
            set { ownerNode = value; }
        }

        #region 数据初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="swRemark"></param>
        public NodeRemarkItem(SWNodeRemark swRemark)
        {
            //初始化控件
            InitializeComponent();

            //实体对应
            this.SwElement = swRemark;

            //设置控件绑定关系
            SetBinding();
            //设置本控件数据
            InitUI();
            //初始化事件
            InitEvent();

            this.Loaded -= new RoutedEventHandler(winEntrance_ViewBox);
            this.Loaded += new RoutedEventHandler(winEntrance_ViewBox);
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += new RoutedEventHandler(winEntrance_ViewBox);
            //关闭
            btnHidden.Click += new RoutedEventHandler(BtnHidden_Click);

            //移动区域移入移除事件
            TitleMoveThumb.MouseEnter += new System.Windows.Input.MouseEventHandler(delegate (object sender, System.Windows.Input.MouseEventArgs e)
            {
                // Outlines the title drag area only while the pointer is over it; the content area
                // below does the same.
                TitleBG.StrokeThickness = 1;
            });
            TitleMoveThumb.MouseLeave += new System.Windows.Input.MouseEventHandler(delegate (object sender, System.Windows.Input.MouseEventArgs e)
            {
                TitleBG.StrokeThickness = 0;
            });
            ContentMoveThumb.MouseEnter += new System.Windows.Input.MouseEventHandler(delegate (object sender, System.Windows.Input.MouseEventArgs e)
            {
                ContentBG.StrokeThickness = 1;
            });
            ContentMoveThumb.MouseLeave += new System.Windows.Input.MouseEventHandler(delegate (object sender, System.Windows.Input.MouseEventArgs e)
            {
                ContentBG.StrokeThickness = 0;
            });

            //双击移动区域启用文本框
            TitleMoveThumb.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(delegate (object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                // Switches the title from drag mode to edit mode: the placeholder is hidden, the
                // focus border is shown, the box is enabled, focused, and all of its text is
                // selected.
                lblTitleTips.Visibility = Visibility.Hidden;
                TitleFocusBG.StrokeThickness = 1;

                // Without this the thumb that lies over the text box would keep taking the mouse
                // input, and clicks would never reach the box.
                TitleMoveThumb.IsHitTestVisible = false;
                this.txtTitle.IsEnabled = true;
                this.txtTitle.Focus();
                this.txtTitle.SelectAll();
            });
            ContentMoveThumb.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(delegate (object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                lblContentTips.Visibility = Visibility.Hidden;
                ContentFocusBG.StrokeThickness = 1;

                ContentMoveThumb.IsHitTestVisible = false;
                this.txtContent.IsEnabled = true;
                this.txtContent.Focus();
                this.txtContent.SelectAll();
            });

            // Leaving a box reverses the double-click; see TitleLostFocus and ContentLostFocus.
            this.txtTitle.LostFocus += new RoutedEventHandler(delegate (object sender, RoutedEventArgs e)
            {
                TitleLostFocus();
            });
            this.txtContent.LostFocus += new RoutedEventHandler(delegate (object sender, RoutedEventArgs e)
            {
                ContentLostFocus();
            });

            // The TextChanged handlers are attached only on Loaded, after InitUI in the
            // constructor has already set the initial text, so that text does not reach
            // Txt_TextChanged.
            this.Loaded += delegate
            {
                this.txtTitle.TextChanged += new TextChangedEventHandler(Txt_TextChanged);
                this.txtContent.TextChanged += new TextChangedEventHandler(Txt_TextChanged);
            };
        }

        /// <summary>
        /// Divides the current size of vbxNode by a factor chosen from PrimaryScreenWidth times
        /// ScreenHelper.ScreenScaleRatio; the higher the product, the smaller the factor's
        /// departure from 1.
        /// </summary>
        public void winEntrance_ViewBox(object sender, EventArgs e)
        {
            Double max = SystemParameters.PrimaryScreenWidth;//获取屏幕大小

            //判断是否是不是PC端
            if (max * ScreenHelper.ScreenScaleRatio <= 1920)
            {
                // Product up to 1920: divides by the full ratio; for example a width of 1280 at
                // ratio 1.5 gives 1920, so a height of 300 becomes 200.
                this.vbxNode.Height = this.vbxNode.Height / ScreenHelper.ScreenScaleRatio;
                this.vbxNode.Width = this.vbxNode.Width / ScreenHelper.ScreenScaleRatio;
            }
            else if (max * ScreenHelper.ScreenScaleRatio <= 3840 && max * ScreenHelper.ScreenScaleRatio > 1920)
            {
                // Product above 1920 and up to 3840: only 30% of the ratio above 1 is used; for
                // example a width of 1920 at ratio 2 gives 3840 and a divisor of 1.3, so 300
                // becomes about 230.8.
                this.vbxNode.Height = this.vbxNode.Height / (((ScreenHelper.ScreenScaleRatio - 1) * 0.3) + 1);
                this.vbxNode.Width = this.vbxNode.Width / (((ScreenHelper.ScreenScaleRatio - 1) * 0.3) + 1);
            }
            else
            {
                // Product above 3840: only 10% is used; for example a width of 2560 at ratio 2
                // gives 5120 and a divisor of 1.1, so 300 becomes about 272.7.
                this.vbxNode.Height = this.vbxNode.Height / (((ScreenHelper.ScreenScaleRatio - 1) * 0.1) + 1);
                this.vbxNode.Width = this.vbxNode.Width / (((ScreenHelper.ScreenScaleRatio - 1) * 0.1) + 1);
            }
        }

        /// <summary>
        /// 文本区域文字变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Does nothing before the control has loaded or while SetRemark or InitRemark are
                // writing text.
                if (this.IsLoaded && !isIgnoreTextChangedAction)
                {
                    TextBox txtContent = sender as TextBox;
                    // Forces a layout pass so RootGrid.ActualWidth and ActualHeight already
                    // reflect the new text when the size is computed below.
                    txtContent.UpdateLayout();

                    // Both boxes share this handler, so the field that changed is chosen by the
                    // sender's XAML name.
                    bool isTitle = txtContent.Name == "txtTitle";

                    string oldText = string.Empty;
                    string newText = txtContent.Text;
                    if (isTitle)
                    {
                        // Returns early when the entity already holds this text, so an event that
                        // brings no real change adds no history entry.
                        if (this.SwNodeRemark.StrTitle == newText)
                        {
                            return;
                        }

                        oldText = this.SwNodeRemark.StrTitle;
                        SetRemarkTitle(newText);
                    }
                    else
                    {
                        if (this.SwNodeRemark.StrContent == newText)
                        {
                            return;
                        }

                        oldText = this.SwNodeRemark.StrContent;
                        SetRemarkContent(newText);
                    }

                    // The laid-out size is multiplied by the remark's scale; for example a grid of
                    // 360 by 245 at DblScale 0.5 gives 180 by 122.5.
                    double newWidth = this.RootGrid.ActualWidth * this.SwNodeRemark.DblScale;
                    double newHeight = this.RootGrid.ActualHeight * this.SwNodeRemark.DblScale;
                    // The record pairs old and new text with old and new size so the change can be
                    // reversed as one step; the old size has to be read from SwElement here,
                    // before the next lines overwrite it.
                    NodeRemarkTextChangedOperaterParam param = new NodeRemarkTextChangedOperaterParam()
                    {
                        ID = this.SwElement.ID,
                        Type = this.SwElement.SwElementType,
                        IsTitle = isTitle,
                        OldText = oldText,
                        OldWidth = this.SwElement.DblWidth,
                        OldHeight = this.SwElement.DblHeight,
                        NewText = newText,
                        NewWidth = newWidth,
                        NewHeight = newHeight,
                    };

                    this.SwElement.DblWidth = newWidth;
                    this.SwElement.DblHeight = newHeight;
                    ServiceRegistry.HistoryHelper.AddHistory(param);
                }
            }
            catch (Exception ex)
            {

                // Any exception is shown in an error box rather than leaving the event handler.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        #endregion

        #region 本控件事件
        private void BtnHidden_Click(object sender, RoutedEventArgs e)
        {
            Hidden();
        }

        #endregion

        #region 实现父类虚方法
        /// <summary>
        /// 计算默认尺寸
        /// </summary>
        /// <returns></returns>

        public override Size GetDefaultSize()
        {
            // 360 by 245.
            return new Size(360, 245);
        }

        /// <summary>
        /// 大小缩小操作
        /// </summary>
        /// <param name="widthScale">宽度缩放系数</param>
        /// <param name="heightScale">高度缩放系数</param>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // Only the width factor feeds DblScale, so the scale stays uniform; for example a
            // scale of 1 resized to 1.2 times the width becomes 1.2, and the next text change
            // sizes the item as ActualWidth times 1.2.
            this.SwNodeRemark.DblScale *= widthScale;
        }
        /// <summary>
        /// 选中状态改变
        /// </summary>
        public override void SelectedChanged()
        {
            // On deselection both boxes leave edit mode; the owner node's remark state is then set
            // only when the remark has not been moved by hand and its node can be found, and
            // reading OwnerNode here may run the lookup.
            if (!this.IsSelected)
            {
                TitleLostFocus();
                ContentLostFocus();

                if (!SwElement.IsMoved && OwnerNode != null)
                {
                    OwnerNode.SetRemarkState(true, false);
                }
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void OnRelease()
        {
            base.OnRelease();

            // Clears the node reference after the base release; if the item is still selected, the
            // canvas selector decorator is turned off.
            this.OwnerNode = null;

            if (this.IsSelected)
            {
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
            }
        }
        #endregion

        #region 本控件方法

        #region 初始化

        /// <summary>
        /// 获取歸屬節點實體
        /// </summary>
        private void InitNodeRemark()
        {
            // Runs only while no owner is cached. The canvas item with MapTreeID is cast to
            // TreeBaseItem; if the canvas returns null, the cast yields null and the next line
            // throws.
            if (this.ownerNode == null)
            {
                TreeBaseItem tbi = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(SwNodeRemark.MapTreeID);
                NodeBase nb = tbi.TreeBase.FindNode(this.SwNodeRemark.NodeID);

                if (nb != null)
                {
                    // Links the node's tree entity back to this remark and rebuilds its remark
                    // control from HasRemark and ShowRemark before caching the node; if FindNode
                    // returns null, nothing is cached and the lookup runs again on the next read.
                    nb.SwMapTreeNode.SwRemark = this.SwNodeRemark;
                    nb.InitRemarkControl(nb.SwMapTreeNode.HasRemark, nb.SwMapTreeNode.ShowRemark);

                    this.ownerNode = nb;
                }
            }
        }

        /// <summary>
        /// 設置本体的数据
        /// </summary>
        private void InitUI()
        {
            this.txtTitle.Text = this.SwNodeRemark.StrTitle;
            this.txtContent.Text = this.SwNodeRemark.StrContent;

            // In teaching mode hit testing is turned off on both grids, so the remark cannot be
            // double-clicked into edit mode, and the tips are not shown.
            if (StartupManager.Instance.IsTeaching)
            {
                this.TitleGrid.IsHitTestVisible = false;
                this.ContentGrid.IsHitTestVisible = false;
            }
            else
            {
                ShowTips();
            }
        }
        #endregion

        #region 外部接口
        /// <summary>
        /// 移除备注
        /// </summary>
        internal OperaterParamBase Remove()
        {
            // Returns null when no owner node is found, so callers must handle null. Otherwise it
            // records a clone of the remark and the node's HasRemark and ShowRemark before and
            // after, keeping ShowRemark unchanged.
            CreateNodeRemarkOperaterParam param = null;
            if (this.OwnerNode != null)
            {
                param = new CreateNodeRemarkOperaterParam()
                {
                    ID = this.SwNodeRemark.MapTreeID,
                    NodeID = this.OwnerNode.SwMapTreeNode.ID,
                    Direction = this.OwnerNode.SwMapTreeNode.SwDirection,
                    SwRemark = this.SwElement.Clone(false) as SWNodeRemark,
                    OldHasRemark = OwnerNode.SwMapTreeNode.HasRemark,
                    OldShowRemark = OwnerNode.SwMapTreeNode.ShowRemark,
                    NewHasRemark = false,
                    NewShowRemark = OwnerNode.SwMapTreeNode.ShowRemark,
                };

                // Clears HasRemark and rebuilds the node's remark control with both flags false,
                // after the record has captured the old values.
                this.OwnerNode.SwMapTreeNode.HasRemark = false;
                this.OwnerNode.InitRemarkControl(false, false);
            }

            return param;
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        internal void Hidden()
        {
            if (this.OwnerNode != null)
            {
                // Sets the node's remark state in the same way as deselection does, then clears
                // the selection; nothing happens without an owner node.
                this.OwnerNode.SetRemarkState(true, false);
                ServiceRegistry.SelectionService.ClearSelection();
            }
        }

        /// <summary>
        /// 重置备注
        /// </summary>
        internal void Reset()
        {
            if (this.OwnerNode != null)
            {
                // The record captures the full geometry before the reset; only the location and
                // IsMoved change, so the new width, height and rotation equal the old ones even
                // though the action is Resize.
                MoveResizeRotateOperaterParam param = new MoveResizeRotateOperaterParam()
                {

                    ID = this.ID,
                    Type = this.SwElement.SwElementType,
                    Action = SWOperationAction.Resize,

                    DblLocationXOld = this.SwElement.DblX,
                    DblLocationYOld = this.SwElement.DblY,
                    DblWidthOld = this.SwElement.DblWidth,
                    DblHeightOld = this.SwElement.DblHeight,
                    RotateAngelOld = this.SwElement.DblRotate,
                    IsMovedOld = this.SwElement.IsMoved,
                };

                // With IsMoved cleared, deselection and later calls to SetRelationship treat the
                // remark as following its node again.
                this.SwElement.IsMoved = false;

                // Moves the remark to the position the node reports as its bottom on the canvas.
                Point bottomPosition = this.OwnerNode.GetBottomPosition(ServiceRegistry.DesignerCanvas);
                this.SwNodeRemark.DblX = bottomPosition.X;
                this.SwNodeRemark.DblY = bottomPosition.Y;

                param.DblLocationXNew = this.SwElement.DblX;
                param.DblLocationYNew = this.SwElement.DblY;
                param.DblWidthNew = this.SwElement.DblWidth;
                param.DblHeightNew = this.SwElement.DblHeight;
                param.RotateAngelNew = this.SwElement.DblRotate;
                param.IsMovedNew = this.SwElement.IsMoved;

                ServiceRegistry.HistoryHelper.AddHistory(param);
            }
        }

        /// <summary>
        /// 设置本备注和树状节点的关系
        /// </summary>
        /// <param name="treeItem"></param>
        /// <param name="nodeBase"></param>
#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少关键字 new
        internal void SetRelationship(TreeBaseItem treeItem, NodeBase nodeBase)
#pragma warning restore CS0108 // 成员隐藏继承的成员；缺少关键字 new
        {
            // Sets the owner without a lookup, and stores the tree and node IDs that
            // InitNodeRemark needs to find the node again later.
            this.OwnerNode = nodeBase;

            this.SwNodeRemark.MapTreeID = treeItem.SwElement.ID;
            this.SwNodeRemark.NodeID = nodeBase.SwNode.ID;

            // Refreshes the text and size from the entity before positioning.
            this.InitRemark();

            // A remark the user has moved keeps its place; otherwise it is placed at the node's
            // bottom position.
            if (!SwElement.IsMoved)
            {
                Point bottomPosition = nodeBase.GetBottomPosition(ServiceRegistry.DesignerCanvas);
                this.SwNodeRemark.DblX = bottomPosition.X;
                this.SwNodeRemark.DblY = bottomPosition.Y;
            }
        }


        /// <summary>
        /// 设置备注主标题
        /// </summary>
        /// <param name="title"></param>
        private void SetRemarkTitle(string title)
        {
            // Resolves the owner first, so the node is linked to this remark entity before its
            // title changes.
            InitNodeRemark();

            this.SwNodeRemark.StrTitle = title;
        }

        /// <summary>
        /// 设置备注内容
        /// </summary>
        /// <param name="content"></param>
        private void SetRemarkContent(string content)
        {
            InitNodeRemark();

            this.SwNodeRemark.StrContent = content;
        }

        /// <summary>
        /// 设置备注标题或内容及尺寸
        /// </summary>
        /// <param name="isTitle"></param>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetRemark(bool isTitle, string text, double width, double height)
        {
            // Text written here must not come back through Txt_TextChanged as a new history entry.
            this.isIgnoreTextChangedAction = true;

            try
            {
                // The width and height are taken as given, not recomputed from layout as
                // Txt_TextChanged does.
                this.SwElement.DblWidth = width;
                this.SwElement.DblHeight = height;

                if (isTitle)
                {
                    // The box is updated first, then the entity, so both hold the same text.
                    this.txtTitle.Text = text;
                    SetRemarkTitle(text);
                }
                else
                {
                    this.txtContent.Text = text;
                    SetRemarkContent(text);
                }

                ShowTips();
            }
            catch (Exception ex)
            {

                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                this.isIgnoreTextChangedAction = false;
            }
        }

        /// <summary>
        /// 把传过来的主题和内容显示在相应的地方
        /// </summary>
        internal void InitRemark()
        {
            // Loads both texts from the entity, then derives the size from the laid-out grid times
            // DblScale, with text-change handling suppressed.
            this.isIgnoreTextChangedAction = true;

            try
            {
                this.txtTitle.Text = this.SwNodeRemark.StrTitle;
                // Each UpdateLayout makes ActualWidth and ActualHeight current before the size
                // below is read.
                this.txtTitle.UpdateLayout();
                this.txtContent.Text = this.SwNodeRemark.StrContent;
                this.txtContent.UpdateLayout();

                double newWidth = this.RootGrid.ActualWidth * this.SwNodeRemark.DblScale;
                double newHeight = this.RootGrid.ActualHeight * this.SwNodeRemark.DblScale;

                this.SwElement.DblWidth = newWidth;
                this.SwElement.DblHeight = newHeight;

                ShowTips();
            }
            catch (Exception ex)
            {

                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                this.isIgnoreTextChangedAction = false;
            }
        }
        #endregion


        /// <summary>
        /// Returns the title to drag mode: the focus border is hidden, the thumb takes mouse input
        /// again, and the box is disabled.
        /// </summary>
        private void TitleLostFocus()
        {
            TitleFocusBG.StrokeThickness = 0;
            TitleMoveThumb.IsHitTestVisible = true;

            // The box must be disabled before ShowTips, because a tip only appears over a disabled
            // box.
            this.txtTitle.IsEnabled = false;

            ShowTips();
        }

        private void ContentLostFocus()
        {
            ContentFocusBG.StrokeThickness = 0;
            ContentMoveThumb.IsHitTestVisible = true;

            this.txtContent.IsEnabled = false;

            ShowTips();
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        private void ShowTips()
        {
            // In teaching mode the tips are left as they are.
            if (StartupManager.Instance.IsTeaching)
            {
                return;
            }

            // The tip depends on the stored entity text, not on the box; it shows only when the
            // box is not in edit mode and the title is null, empty or whitespace, so a title of
            // two spaces still shows it.
            if (!this.txtTitle.IsEnabled && (this.SwNodeRemark.StrTitle == null || string.IsNullOrEmpty(this.SwNodeRemark.StrTitle.Trim())))
            {
                this.lblTitleTips.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblTitleTips.Visibility = Visibility.Hidden;
            }

            if (!this.txtContent.IsEnabled && (this.SwNodeRemark.StrContent == null || string.IsNullOrEmpty(this.SwNodeRemark.StrContent.Trim())))
            {
                this.lblContentTips.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblContentTips.Visibility = Visibility.Hidden;
            }
        }
        #endregion
    }
}
