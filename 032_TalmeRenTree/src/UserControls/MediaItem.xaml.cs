/*
 * A WPF control for one media entry (picture, video or audio) that belongs to a tree node, bound
 * to its SWMedia data. It reports user actions through events: clicking it raises
 * ShowPreviewEvent, the remove button raises RemoveItemEvent, and the rename button enters edit
 * mode. Edit mode is driven by the IsEditMode dependency property. When it turns off, the trimmed
 * text is written back to StrFileName and RenameEvent is raised. IsPreviewMode must be set before
 * InitEvent runs. It decides, once and at construction, whether the hover buttons and the drag
 * handler are wired up.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.Tree.UserControls
{
    /// <summary>
    /// MediaItem.xaml 的交互逻辑
    /// </summary>
    public partial class MediaItem : UserControl
    {
        /// <summary>
        /// 媒体项ItemsControl里面装的节点
        /// </summary>
        internal readonly NodeBase NodeBase;
        /// <summary>
        /// 拖拽控制器
        /// </summary>
        internal Tree.Drag.DragMediaItemHandler DragMediaItemHandler;
        /// <summary>
        /// 媒体信息
        /// </summary>
        public SWMedia SwMediaInfo { get; set; }

        #region 依赖属性 是否开启预览模式
        /// <summary>
        /// 是否开启预览模式 依赖属性
        /// </summary>
        public static readonly DependencyProperty IsPreviewModeProperty = DependencyProperty.Register("IsPreviewMode", typeof(bool), typeof(MediaItem), new PropertyMetadata(false));
        /// <summary>
        /// 是否开启预览模式
        /// </summary>
        public bool IsPreviewMode
        {
            get { return (bool)GetValue(IsPreviewModeProperty); }
            set { SetValue(IsPreviewModeProperty, value); }
        }
        #endregion

        #region 依赖属性 是否开启编辑模式
        /// <summary>
        /// 是否开启编辑模式 依赖属性
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MediaItem), new PropertyMetadata(false, OnIsEditModeChanged));
        /// <summary>
        /// 是否开启编辑模式
        /// </summary>
        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }


        /// <summary>
        /// 依赖属性值改变的回调
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this only when the effective value actually changes. Setting IsEditMode to
            // false while it is already false therefore never writes the name or raises
            // RenameEvent.
            if (e.NewValue.ToBool())
            {
                MediaItem mediaItem = d as MediaItem;
                // The preview grid and the move thumb are hidden while editing, so the item cannot
                // be dragged mid-rename.
                mediaItem.PreviewGrid.Visibility = Visibility.Hidden;
                mediaItem.MoveThumb.Visibility = Visibility.Hidden;

                // Hover can leave the icon Hidden, so it is forced back to Visible for the edit
                // layout.
                mediaItem.ImgFileType.Visibility = Visibility.Visible;

                mediaItem.EditGrid.Visibility = Visibility.Visible;
                // The text box starts from the displayed label text, then takes focus with
                // everything selected, so typing replaces the whole name.
                mediaItem.txtFileName.Text = mediaItem.lblFileName.Text;
                mediaItem.txtFileName.Focus();
                mediaItem.txtFileName.SelectAll();
            }
            else
            {
                MediaItem mediaItem = d as MediaItem;

                mediaItem.PreviewGrid.Visibility = Visibility.Visible;
                // This must be Collapsed rather than Hidden, because MediaItem_MouseEnter treats a
                // Collapsed EditGrid as "not editing" before it shows the hover buttons.
                mediaItem.EditGrid.Visibility = Visibility.Collapsed;

                // The old name is captured before it is overwritten, so handlers receive both
                // values. The event fires even when the new name equals the old one or is empty.
                string oldName = mediaItem.SwMediaInfo.StrFileName;
                // Only leading and trailing whitespace is removed, e.g. "  clip.mp4 " becomes
                // "clip.mp4".
                string newName = mediaItem.txtFileName.Text.Trim();

                mediaItem.SwMediaInfo.StrFileName = newName;
                mediaItem.OnRename(mediaItem, oldName, newName);

            }
        }
        #endregion


        #region 修改名称
        /// <summary>
        /// 修改名称
        /// </summary>
        public delegate void EditNameEventHandler();
        /// <summary>
        /// 修改名称
        /// </summary>
        public event EditNameEventHandler EditNameEvent;
        /// <summary>
        /// 修改名称
        /// </summary>
        public virtual void OnEditName()
        {
            // Raised by BtnEditName_Click after IsEditMode is already true, so handlers see the
            // control in its edit layout.
            EditNameEvent?.Invoke();
        }
        #endregion


        #region 移除项
        /// <summary>
        /// 移除项
        /// </summary>
        public delegate void RemoveItemEventHandler(MediaItem mediaItem);
        /// <summary>
        /// 移除项
        /// </summary>
        public event RemoveItemEventHandler RemoveItemEvent;
        /// <summary>
        /// 移除项
        /// </summary>
        public virtual void OnRemoveItem(MediaItem mediaItem)
        {
            RemoveItemEvent?.Invoke(mediaItem);
        }
        #endregion

        #region 重命名
        /// <summary>
        /// 重命名
        /// </summary>
        public delegate void RenameEventHandler(MediaItem mediaItem, string oldName, string newName);
        /// <summary>
        /// 重命名
        /// </summary>
        public event RenameEventHandler RenameEvent;
        /// <summary>
        /// 重命名
        /// </summary>
        public virtual void OnRename(MediaItem mediaItem, string oldName, string newName)
        {
            // Raised from the IsEditMode callback after SwMediaInfo.StrFileName already holds the
            // new name.
            RenameEvent?.Invoke(mediaItem, oldName, newName);
        }
        #endregion



        #region 显示预览
        /// <summary>
        /// 显示预览
        /// </summary>
        public delegate void ShowPreviewEventHandler(MediaItem mediaItem);
        /// <summary>
        /// 显示预览
        /// </summary>
        public event ShowPreviewEventHandler ShowPreviewEvent;
        /// <summary>
        /// 显示预览
        /// </summary>
        public virtual void OnShowPreview(MediaItem mediaItem)
        {
            ShowPreviewEvent?.Invoke(mediaItem);
        }
        #endregion



        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="swMedia"></param>
        /// <param name="isPreviewMode"></param>
        public MediaItem(NodeBase nodeBase,SWMedia swMedia, bool isPreviewMode)
        {
            // Must run first so the named XAML elements exist before ShowMediaIcon and InitEvent
            // touch them.
            InitializeComponent();
            NodeBase = nodeBase;
            SwMediaInfo = swMedia;
            // XAML bindings resolve against the media object itself.
            DataContext = SwMediaInfo;
            // Set before InitEvent, which reads it to decide which handlers to attach.
            IsPreviewMode = isPreviewMode;
            ShowMediaIcon();
            InitEvent();
        }

        /// <summary>
        /// 设置媒体图标
        /// </summary>
        private void ShowMediaIcon()
        {
            // Element types other than the three media kinds fall through the switch and leave the
            // icon empty.
            DrawingImage dImg = null;
            switch (SwMediaInfo.SwElementType)
            {
                case SWElementType.Media_Picture:
                    // FindResource throws if the key cannot be found in the resource lookup chain.
                    dImg = (DrawingImage)this.FindResource("drawingImage_tupian");
                    break;
                case SWElementType.Media_Video:
                    dImg = (DrawingImage)this.FindResource("drawingImage_video");
                    break;
                case SWElementType.Media_Audio:
                    dImg = (DrawingImage)this.FindResource("drawingImage_yinpin");
                    break;
            }
            ImgFileType.Source = dImg;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            // The mouse handlers are attached in every mode, so hover highlighting and
            // click-to-preview also work in preview mode.
            this.MouseEnter += MediaItem_MouseEnter;
            this.MouseLeave += MediaItem_MouseLeave;
            this.MouseLeftButtonUp += MediaItem_MouseLeftButtonUp;

            // The buttons and dragging are wired only here. Changing IsPreviewMode after
            // construction does not add or remove them.
            if (!IsPreviewMode)
            {
                btnEditName.Click += BtnEditName_Click;
                btnRemove.Click += BtnRemove_Click;
                btnOK.Click += BtnOK_Click;
                // The drag handler receives both this item and its owning node.
                DragMediaItemHandler = new Drag.DragMediaItemHandler(this, NodeBase);
            }

        }

        /// <summary>
        /// 单击显示预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnShowPreview(this);
        }

        /// <summary>
        /// 改名确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting false runs OnIsEditModeChanged, which commits the trimmed name and raises
            // RenameEvent.
            IsEditMode = false;
        }

        /// <summary>
        /// 移除媒体项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            OnRemoveItem(this);
        }

        /// <summary>
        /// 打开修改名称界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditName_Click(object sender, RoutedEventArgs e)
        {
            // The property callback runs synchronously here, switching the layout before
            // EditNameEvent is raised.
            IsEditMode = true;
            OnEditName();
        }

        private void MediaItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the highlight that MediaItem_MouseEnter applied.
            RectBackground.Fill = Brushes.Transparent;

            if (!IsPreviewMode)
            {
                // Restores the resting layout, with the icon shown and the action buttons and move
                // thumb hidden.
                ImgFileType.Visibility = Visibility.Visible;
                btnEditName.Visibility = Visibility.Hidden;
                btnRemove.Visibility = Visibility.Hidden;
                MoveThumb.Visibility = Visibility.Hidden;
            }

        }

        private void MediaItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // The brush is looked up by key on each hover.
            RectBackground.Fill = (Brush)this.FindResource("C1A1_Brush");

            // Hover buttons only appear while EditGrid is Collapsed, that is, while not editing.
            if (!IsPreviewMode &&
                this.EditGrid.Visibility == Visibility.Collapsed)
            {
                ImgFileType.Visibility = Visibility.Hidden;
                btnEditName.Visibility = Visibility.Visible;
                btnRemove.Visibility = Visibility.Visible;
                MoveThumb.Visibility = Visibility.Visible;
            }
        }
    }
}
