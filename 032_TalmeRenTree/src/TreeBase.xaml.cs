/*
 * Hosts a WPF mind-map tree control. It holds the root node, the selection service and the
 * managers for node adorners, relation adorners, relation lines, summaries and visual state, and
 * the constructor creates each of them with a reference back to this control. Most editing
 * operations here are virtual with empty or default bodies, so a derived tree supplies the real
 * behaviour. The relay methods raise events describing each change (nodes, media, remarks,
 * summaries, relation lines) for an outer layer to handle. IsInitializing mutes add-node reports
 * while InitNewMapTree builds a new map. Summary text is edited in one overlay TextBox that
 * ShowSummaryContent opens and HiddenSummaryContent closes, and every OnSelectionChanged call
 * closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Node;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Tree.Drag;
using TalmeRen.Tree.Interface;
using TalmeRen.Tree.LayoutHelper;

namespace TalmeRen.Tree
{
    public partial class TreeBase
    {
        #region － 字段 －

        /// <summary>
        /// 是否正在初始化
        /// </summary>
        public bool IsInitializing;

        /// <summary>
        /// 是否处于文本输入状态
        /// </summary>
        public bool IsTextInput;

        internal Storyboard isSelectedStoryBoard;
        internal Storyboard unSelectedStoryBoard;

        /// <summary>
        /// 根节点
        /// </summary>
        internal NodeBase rootNode;

        /// <summary>
        /// The node adorner manager also backs IsDragging, so the expand-button drag relays depend
        /// on it existing before any drag callback runs.
        /// </summary>
        internal NodeAdornerManager AdornerManager;
        internal RelationAdornerManager RelationAdornerManager;
        public RelationManager RelationManager;
        public SummaryManager SummaryManager;
        public VisualStateManager VisualStateManager;
        internal TreeLayout TreeLayout;

        #endregion

        #region － 公开属性 －

        /// <summary>
        /// 树
        /// </summary>
        public SWMapTree SwMapTree { get; set; }

        /// <summary>
        /// 节点选择服务
        /// </summary>
        public SelectionService SelectionService { get; set; }

        /// <summary>
        /// 是否正在拖拽节点
        /// </summary>
        public bool IsDragging
        {
            // Reads the drag state kept by the node adorner manager. OnDragStarted, OnDragDelta
            // and OnDragCompleted check this and stay silent while it is true.
            get { return AdornerManager.IsDragging; }
        }

        /// <summary>
        /// 当前选择子节点的父节点
        /// </summary>
        public List<NodeBase> SelectionByParent
        {
            // Returns only the selected nodes that have no selected ancestor, as computed by
            // FilterSubNode from the current Selection.
            get { return FilterSubNode(Selection); }
        }

        /// <summary>
        /// 当前选择节点
        /// </summary>
        public List<NodeBase> Selection
        {
            // The selection can also hold summary and relation items. OfType keeps only NodeBase
            // entries, and ToList builds a fresh list on every read.
            get { return SelectionService.CurrentSelection.OfType<NodeBase>().ToList(); }
        }

        /// <summary>
        /// 当前选择节点
        /// </summary>
        public List<INodeSelectable> AllSelection
        {
            // Unlike Selection, this is not filtered, so summary and relation items selected
            // alongside nodes are included.
            get { return SelectionService.CurrentSelection; }
        }

        #region DependencyProperty ShowItemBounds

        /// <summary>
        /// Setting this value runs the ShowBoundsProperty callback, which forwards the new value to
        /// the virtual ShowBounds, where a derived tree draws or hides item bounds.
        /// </summary>
        public bool ShowItemBounds
        {
            get { return (bool)GetValue(ShowBoundsProperty); }
            set { SetValue(ShowBoundsProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so bounds stay hidden until set. The callback casts the owner to
        /// TreeBase and passes the new value through ToBool.
        /// </summary>
        public static readonly DependencyProperty ShowBoundsProperty =
            DependencyProperty.Register("ShowBounds", typeof(bool), typeof(TreeBase), new PropertyMetadata(false, new PropertyChangedCallback((d, e) =>
            {
                (d as TreeBase).ShowBounds(e.NewValue.ToBool());
            })));

        #endregion

        /// <summary>
        /// 是否预览模式
        /// </summary>
        public bool IsPreviewMode
        {
            // Within this class, ShowSummaryContent is the only place that reads this value, and
            // it uses it to decide whether the summary editor accepts input.
            get { return (bool)GetValue(IsPreviewModeProperty); }
            set { SetValue(IsPreviewModeProperty, value); }
        }
        /// <summary>
        /// Defaults to false, which means summary text can be edited.
        /// </summary>
        public static readonly DependencyProperty IsPreviewModeProperty =
            DependencyProperty.Register("IsPreviewMode", typeof(bool), typeof(TreeBase), new PropertyMetadata(false));

        #endregion

        #region － 初始化 －

        /// <summary>
        /// 构造
        /// </summary>
        public TreeBase()
        {
            // Must run before InitEvent, because InitEvent attaches handlers to the Add*Button
            // elements declared in XAML, and those fields are only set by InitializeComponent.
            InitializeComponent();

            // Each service and manager receives this control so it can read the tree's state. All
            // of them exist before InitEvent, so the handlers registered there can use Selection.
            SelectionService = new SelectionService(this);
            AdornerManager = new NodeAdornerManager(this);
            RelationAdornerManager = new RelationAdornerManager(this);
            SummaryManager = new SummaryManager(this);
            RelationManager = new RelationManager(this);
            VisualStateManager = new VisualStateManager(this);

            // Hooks Loaded and the four add-direction buttons.
            InitEvent();
        }

        #endregion

        #region － 事件委托 －

        /// <summary>
        /// ItemsView选择方式
        /// </summary>
        public delegate void SelectionChangedEventHandler(object sender, List<INodeSelectable> lstSelection);

        /// <summary>
        /// 放大镜功能展开一个节点的时候
        /// </summary>
        public delegate void ExpandOnyByOneEventHandler(SWMapTreeNode swNode, SWDirection expandDirection, int oldCount, int newCount);

        /// <summary>
        /// 节点展开状态发生改变
        /// </summary>
        public delegate void ExpandStateChangedEventHandler(SWMapTreeNode swNode, SWDirection expandDirection, bool isExpand);

        /// <summary>
        /// 删除节点事件
        /// </summary>
        public delegate void RemoveNodeEventHandler(List<SWMapTreeNode> lstItem, List<SWSummaryNode> lstRemoveSwSummary, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes);

        /// <summary>
        /// 添加节点事件 
        /// </summary>
        public delegate void AddNodeEventHandler(List<SWMapTreeNode> lstItem, List<SWSummaryNode> lstSwSummary, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes,
            SWNodeBase swNode, SWDirection expandDirection);

        /// <summary>
        /// 向上插入节点事件
        /// </summary>
        public delegate void AddParentNodeEventHandler(SWMapTreeNode swOldNode, SWMapTreeNode swNewNode, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary);

        /// <summary>
        /// 左右上下拖拽节点事件
        /// </summary>
        /// <param name="lstOldNode">原数据</param>
        /// <param name="lstNewNode">新数据</param>
        /// <param name="parentNodeID">新父级节点ID</param>
        /// <param name="nodeDirection">节点所在方向</param>
        /// <param name="expandDirection">父级节点所在方向</param>
        public delegate void MoveMapNodeEventHandler(List<SWMapTreeNode> lstOldNode, List<SWMapTreeNode> lstNewNode,
            List<SWSummaryNode> lstRemoveSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary,
            Guid parentNodeID, SWDirection nodeDirection, SWDirection expandDirection);

        /// <summary>
        /// 节点Index改变事件
        /// </summary>
        public delegate void MapNodeIndexChangedEventHandler(Guid nodeID, SWDirection direction, int oldIndex, int newIndex, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary);

        /// <summary>
        /// 单击展开按钮开始拖拽触发事件
        /// </summary>
        public delegate void DragStartedEventHandler(SWNodeType nodeType, DragStartedEventArgs e);

        /// <summary>
        /// 单击展开按钮拖拽中触发事件
        /// </summary>
        public delegate void DragDeltaEventHandler(SWNodeType nodeType, DragDeltaEventArgs e);

        /// <summary>
        /// 单击展开按钮拖拽完成触发事件
        /// </summary>
        public delegate void DragCompletedEventHandler(SWNodeType nodeType, DragCompletedEventArgs e);

        /// <summary>
        /// 父控件中TextBox是否获得焦点
        /// </summary>
        public delegate void TextInputEventHandler(bool isTextInput);

        /// <summary>
        /// 节点蒙版移除事件
        /// </summary>
        public delegate void MaskShadeRemovedEventHandler(NodeBase nodeBase);

        /// <summary>
        /// 修改媒体名称事件
        /// </summary>
        public delegate void MediaRenameEventHandler(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, string oldName, string newName);

        /// <summary>
        /// 删除媒体事件
        /// </summary>
        public delegate void MediaRemoveEventHandler(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, int index);

        /// <summary>
        /// 修改媒体位置事件
        /// </summary>
        public delegate void MediaChangePositionEventHandler(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, int oldIndex, int newIndex);

        /// <summary>
        /// 添加媒体事件
        /// </summary>
        public delegate void AddNodeMediaEventHandler(NodeBase nodeBase, List<Tree.UserControls.MediaItem> lstMediaItem);

        /// <summary>
        /// 设置节点备注状态
        /// </summary>
        public delegate void SetNodeRemarkStateEventHandler(NodeBase nodeBase, bool oldHasRemark, bool oldShowRemark);

        /// <summary>
        /// 添加总结节点事件
        /// </summary>
        public delegate void AddSummaryNodeEventHandler(List<SWSummaryNode> lstSwSummary,
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary);

        /// <summary>
        /// 更新总结节点事件
        /// </summary>
        public delegate void UpdateSummaryNodeEventHandler(
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary);

        /// <summary>
        /// 修改总结文本
        /// </summary>
        public delegate void UpdateSummaryContentEventHandler(Guid summaryID, string oldContent, string newContent);

        /// <summary>
        /// 添加关系线事件
        /// </summary>
        public delegate void AddRelationNodeEventHandler(SWRelationNode swRelationNode);

        /// <summary>
        /// 更新关系连接点
        /// </summary>
        public delegate void UpdateRelationPointEventHandler(SWRelationNodeUpdateInfo oldInfo, SWRelationNodeUpdateInfo newInfo);

        /// <summary>
        /// 修改关系线文本
        /// </summary>
        public delegate void UpdateRelationContentEventHandler(Guid relationID, string oldContent, string newContent);

        /// <summary>
        /// 打开网页或文件
        /// </summary>
        public delegate void OpenHyperlinksEventHandler(SWNodeBase swNodeBase);

        #endregion

        #region － 事件定义 －

        /// <summary>
        /// 是否处于文本输入状态
        /// </summary>
        public event TextInputEventHandler IsTextInputEvent;

        /// <summary>
        /// 选择事件
        /// </summary>
        public event SelectionChangedEventHandler SelectionChangedEvent;

        /// <summary>
        /// 放大镜功能展开一个节点的时候
        /// </summary>
        public event ExpandOnyByOneEventHandler ExpandOnyByOneEvent;

        /// <summary>
        /// 节点展开状态发生改变
        /// </summary>
        public event ExpandStateChangedEventHandler ExpandStateChangedEvent;

        /// <summary>
        /// 删除节点事件
        /// </summary>
        public event RemoveNodeEventHandler RemoveNodeEvent;

        /// <summary>
        /// 添加节点事件
        /// </summary>
        public event AddNodeEventHandler AddNodeEvent;

        /// <summary>
        /// 向上插入节点事件
        /// </summary>
        public event AddParentNodeEventHandler AddParentNodeEvent;

        /// <summary>
        /// 左右上下拖拽节点事件
        /// </summary>
        public event MoveMapNodeEventHandler MoveMapNodeEvent;

        /// <summary>
        /// 节点Index改变事件
        /// </summary>
        public event MapNodeIndexChangedEventHandler MapNodeIndexChangedEvent;

        /// <summary>
        /// 单击展开按钮开始拖拽触发事件
        /// </summary>
        public event DragStartedEventHandler DragStartedEvent;

        /// <summary>
        /// 单击展开按钮拖拽中触发事件
        /// </summary>
        public event DragDeltaEventHandler DragDeltaEvent;

        /// <summary>
        /// 单击展开按钮拖拽完成触发事件
        /// </summary>
        public event DragCompletedEventHandler DragCompletedEvent;

        /// <summary>
        /// 节点蒙版移除事件
        /// </summary>
        public event MaskShadeRemovedEventHandler MaskShadeRemovedEvent;

        /// <summary>
        /// 修改媒体名称事件
        /// </summary>
        public event MediaRenameEventHandler MediaRenameEvent;

        /// <summary>
        /// 删除媒体事件
        /// </summary>
        public event MediaRemoveEventHandler MediaRemoveEvent;

        /// <summary>
        /// 修改媒体位置事件
        /// </summary>
        public event MediaChangePositionEventHandler MediaChangePositionEvent;

        /// <summary>
        /// 添加媒体事件
        /// </summary>
        public event AddNodeMediaEventHandler AddNodeMediaEvent;

        /// <summary>
        /// 设置节点备注状态
        /// </summary>
        public event SetNodeRemarkStateEventHandler SetNodeRemarkStateEvent;

        /// <summary>
        /// 添加总结节点事件
        /// </summary>
        public event AddSummaryNodeEventHandler AddSummaryNodeEvent;

        /// <summary>
        /// 更新总结节点事件
        /// </summary>
        public event UpdateSummaryNodeEventHandler UpdateSummaryNodeEvent;

        /// <summary>
        /// 修改总结文本
        /// </summary>
        public event UpdateSummaryContentEventHandler UpdateSummaryContentEvent;

        /// <summary>
        /// 添加关系线节点事件
        /// </summary>
        public event AddRelationNodeEventHandler AddRelationNodeEvent;

        /// <summary>
        /// 更新关系连接点
        /// </summary>
        public event UpdateRelationPointEventHandler UpdateRelationPointEvent;

        /// <summary>
        /// 修改关系线文本
        /// </summary>
        public event UpdateRelationContentEventHandler UpdateRelationContentEvent;

        /// <summary>
        /// 打开网页或文件
        /// </summary>
        public event OpenHyperlinksEventHandler OpenHyperlinksEvent;

        #endregion

        #region － 事件触发器 －

        /// <summary>
        /// ItemsView选择方式
        /// </summary>
        public virtual void OnSelectionChanged(List<INodeSelectable> lstSelection)
        {
            // Subscribers receive the list exactly as passed in. After that, any open summary
            // editor is closed, which can raise UpdateSummaryContentEvent if its text changed.
            if (SelectionChangedEvent != null)
            {
                SelectionChangedEvent(this, lstSelection);
            }
            HiddenSummaryContent();
        }

        /// <summary>
        /// 放大镜功能展开一个节点的时候
        /// </summary>
        public void OnExpandOnyByOne(SWMapTreeNode swNode, SWDirection expandDirection, int oldCount, int newCount)
        {
            // Like the other simple relays below, this raises only when a handler is attached and
            // does no checking or work of its own.
            if (ExpandOnyByOneEvent != null)
            {
                ExpandOnyByOneEvent(swNode, expandDirection, oldCount, newCount);
            }
        }

        /// <summary>
        /// 节点展开状态发生改变
        /// </summary>
        public void OnExpandStateChanged(SWMapTreeNode swNode, SWDirection expandDirection, bool isExpand)
        {
            if (ExpandStateChangedEvent != null)
            {
                ExpandStateChangedEvent(swNode, expandDirection, isExpand);
            }
        }

        /// <summary>
        /// 删除节点事件
        /// </summary>
        public void OnRemoveNode(List<SWMapTreeNode> lstItem, List<SWSummaryNode> lstRemoveSwSummary, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes)
        {
            // Passes the removed nodes together with the removed summaries, the affected summaries
            // before and after the change, and the removed relation lines, in that argument order.
            if (RemoveNodeEvent != null)
            {
                RemoveNodeEvent(lstItem, lstRemoveSwSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary, lstSwRelationNodes);
            }
        }

        /// <summary>
        /// 添加节点事件
        /// </summary>
        public void OnAddNode(NodeBase mapSubNode, List<SWSummaryNode> lstSwSummary, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes, 
            SWNodeBase swNode = null, SWDirection expandDirection = SWDirection.Right)
        {
            // Nothing is reported while IsInitializing is true (for example during InitNewMapTree)
            // or when the node is null.
            if (!IsInitializing && mapSubNode != null)
            {
                // Before the node is reported, its IntZIndex is overwritten with the result of
                // GetNodeIndex, so the reported data carries the node's current position.
                mapSubNode.SwMapTreeNode.IntZIndex = mapSubNode.GetNodeIndex();

                // The single node is wrapped in a one-item list so that both overloads raise the
                // same list-based AddNodeEvent.
                List<SWMapTreeNode> lstNewNode = new List<SWMapTreeNode>();
                lstNewNode.Add(mapSubNode.SwMapTreeNode);

                if (AddNodeEvent != null)
                {
                    // swNode and expandDirection are passed through unchanged. Their defaults are
                    // null and SWDirection.Right.
                    AddNodeEvent(lstNewNode, lstSwSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary, lstSwRelationNodes, swNode, expandDirection);
                }
            }
        }

        /// <summary>
        /// 添加节点事件
        /// </summary>
        public void OnAddNode(List<SWMapTreeNode> lstNewNode, List<SWSummaryNode> lstSwSummary, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes)
        {
            // Shares the IsInitializing guard with the single-node overload. It does not check the
            // list for null and always reports swNode as null with direction Right.
            if (!IsInitializing)
            {
                if (AddNodeEvent != null)
                {
                    AddNodeEvent(lstNewNode, lstSwSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary, lstSwRelationNodes, null, SWDirection.Right);
                }
            }
        }

        /// <summary>
        /// 向上插入节点事件
        /// </summary>
        public void OnAddParentNode(SWMapTreeNode swOldNode, SWMapTreeNode swNewNode, 
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Both the old and the new node must be non-null. If either is missing, nothing is
            // raised, even when a handler is attached.
            if (swOldNode != null && swNewNode != null)
            {
                if (AddParentNodeEvent != null)
                {
                    AddParentNodeEvent(swOldNode, swNewNode, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
                }
            }
        }

        /// <summary>
        /// 左右上下拖拽节点事件
        /// </summary>
        public void OnMoveMapNode(List<SWMapTreeNode> lstOldNode, List<SWMapTreeNode> lstNewNode,
            List<SWSummaryNode> lstRemoveSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, 
            List<SWSummaryNode> lstNewBeAffectedSummary, Guid parentNodeID, SWDirection nodeDirection, SWDirection expandDirection)
        {
            // Raises only when both node lists are present. The summary lists may still be null
            // and are passed on unchanged.
            if (lstOldNode != null && lstNewNode != null)
            {
                if (MoveMapNodeEvent != null)
                {
                    MoveMapNodeEvent(lstOldNode, lstNewNode, lstRemoveSwSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary,
                        parentNodeID, nodeDirection, expandDirection);
                }
            }
        }

        /// <summary>
        /// 节点Index改变事件
        /// </summary>
        public void OnMapNodeIndexChanged(Guid nodeID, SWDirection direction, int oldIndex, int newIndex,
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Reports a sibling reorder by ID, giving the old and new index along with the
            // affected summaries before and after the move.
            if (MapNodeIndexChangedEvent != null)
            {
                MapNodeIndexChangedEvent(nodeID, direction, oldIndex, newIndex, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
            }
        }

        /// <summary>
        /// 单击展开按钮开始拖拽触发事件
        /// </summary>
        public void OnDragStarted(SWNodeType nodeType, DragStartedEventArgs e)
        {
            // Expand-button drag start is not relayed while a node drag is in progress, so the two
            // kinds of drag never report at the same time.
            if (!IsDragging)
            {
                if (DragStartedEvent != null)
                {
                    DragStartedEvent(nodeType, e);
                }
            }
        }

        /// <summary>
        /// 单击展开按钮拖拽中触发事件
        /// </summary>
        public void OnDragDelta(SWNodeType nodeType, DragDeltaEventArgs e)
        {
            // Uses the same node-drag guard as OnDragStarted, so delta notifications are dropped
            // while a node is being dragged.
            if (!IsDragging)
            {
                if (DragDeltaEvent != null)
                {
                    DragDeltaEvent(nodeType, e);
                }
            }
        }

        /// <summary>
        /// 单击展开按钮拖拽完成触发事件
        /// </summary>
        public void OnDragCompleted(SWNodeType nodeType, DragCompletedEventArgs e)
        {
            // Completion is dropped under the same condition. If IsDragging changes during a
            // gesture, a handler can see a start without a matching completion.
            if (!IsDragging)
            {
                if (DragCompletedEvent != null)
                {
                    DragCompletedEvent(nodeType, e);
                }
            }
        }

        /// <summary>
        /// 父控件中TextBox是否获得焦点
        /// </summary>
        public void OnTextInput(bool isTextInput)
        {
            // The field is updated before the event is raised, so handlers that read IsTextInput
            // already see the new value.
            IsTextInput = isTextInput;
            if (IsTextInputEvent != null)
            {
                IsTextInputEvent(isTextInput);
            }
        }

        /// <summary>
        /// 节点蒙版移除事件
        /// </summary>
        public void OnMaskShadeRemoved(NodeBase nodeBase)
        {
            // Forwards the node whose mask was removed. This class keeps no state about masks.
            if (MaskShadeRemovedEvent != null)
            {
                MaskShadeRemovedEvent(nodeBase);
            }
        }

        /// <summary>
        /// 修改媒体名称事件
        /// </summary>
        public void OnMediaRename(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, string oldName, string newName)
        {
            // Reports the node, the media item, and its old and new names, so a handler can
            // restore either name.
            if (MediaRenameEvent != null)
            {
                MediaRenameEvent(nodeBase, mediaItem, oldName, newName);
            }
        }

        /// <summary>
        /// 删除媒体事件
        /// </summary>
        public void OnMediaRemove(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, int index)
        {
            // The index is the media item's position before removal, as supplied by the caller.
            if (MediaRemoveEvent != null)
            {
                MediaRemoveEvent(nodeBase, mediaItem, index);
            }
        }

        /// <summary>
        /// 修改媒体位置事件
        /// </summary>
        public void OnMediaChangePosition(NodeBase nodeBase, Tree.UserControls.MediaItem mediaItem, int oldIndex, int newIndex)
        {
            // Forwards both positions so a handler can move the item back from newIndex to
            // oldIndex.
            if (MediaChangePositionEvent != null)
            {
                MediaChangePositionEvent(nodeBase, mediaItem, oldIndex, newIndex);
            }
        }

        /// <summary>
        /// 添加媒体事件
        /// </summary>
        public void OnAddNodeMedia(NodeBase nodeBase, List<Tree.UserControls.MediaItem> lstMediaItem)
        {
            // Forwards the node and every media item added in a single operation.
            if (AddNodeMediaEvent != null)
            {
                AddNodeMediaEvent(nodeBase, lstMediaItem);
            }
        }

        /// <summary>
        /// 设置节点备注状态
        /// </summary>
        public void OnSetNodeRemarkState(NodeBase nodeBase, bool oldHasRemark, bool oldShowRemark)
        {
            // Only the previous remark flags are reported. The new state is whatever the node now
            // holds.
            if (SetNodeRemarkStateEvent != null)
            {
                SetNodeRemarkStateEvent(nodeBase, oldHasRemark, oldShowRemark);
            }
        }

        /// <summary>
        /// 添加总结节点事件
        /// </summary>
        public void OnAddSummaryNode(List<SWSummaryNode> lstSwSummary,
            List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Reports the new summaries together with the affected summaries before and after the
            // change.
            if (AddSummaryNodeEvent != null)
            {
                AddSummaryNodeEvent(lstSwSummary, lstOldBeAffectedSummary, lstNewBeAffectedSummary);
            }
        }

        /// <summary>
        /// 更新总结节点事件
        /// </summary>
        public void OnUpdateSummaryNode(List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            if (UpdateSummaryNodeEvent != null)
            {
                UpdateSummaryNodeEvent(lstOldBeAffectedSummary, lstNewBeAffectedSummary);
            }
        }

        /// <summary>
        /// 修改总结文本
        /// </summary>
        public void OnUpdateSummaryContent(Guid summaryID, string oldContent, string newContent)
        {
            // HiddenSummaryContent calls this only when the edited text actually differs from the
            // snapshot.
            if (UpdateSummaryContentEvent != null)
            {
                UpdateSummaryContentEvent(summaryID, oldContent, newContent);
            }
        }

        /// <summary>
        /// 添加关系线节点事件
        /// </summary>
        public void OnAddRelationNode(SWRelationNode swRelationNode)
        {
            // Forwards a newly created relation line.
            if (AddRelationNodeEvent != null)
            {
                AddRelationNodeEvent(swRelationNode);
            }
        }

        /// <summary>
        /// 更新关系连接点
        /// </summary>
        public void OnUpdateRelationPoint(SWRelationNodeUpdateInfo oldInfo, SWRelationNodeUpdateInfo newInfo)
        {
            // Both snapshots are passed so a handler can reapply either the old or the new
            // connection points.
            if (UpdateRelationPointEvent != null)
            {
                UpdateRelationPointEvent(oldInfo, newInfo);
            }
        }

        /// <summary>
        /// 修改关系线文本
        /// </summary>
        public void OnUpdateRelationContent(Guid relationID, string oldContent, string newContent)
        {
            if (UpdateRelationContentEvent != null)
            {
                UpdateRelationContentEvent(relationID, oldContent, newContent);
            }
        }

        /// <summary>
        /// 打开网页或文件
        /// </summary>
        public void OnOpenHyperlinks(SWNodeBase swNodeBase)
        {
            // OpenHyperlinks calls this after selecting the item.
            if (OpenHyperlinksEvent != null)
            {
                OpenHyperlinksEvent(swNodeBase);
            }
        }

        #endregion

        #region － 内部方法 －

        /// <summary>
        /// 事件初始化
        /// </summary>
        private void InitEvent()
        {
            // On Loaded, IsInitializing is cleared and the root's branches are redrawn through the
            // virtual ReDrawBranch, so a derived tree styles its branches once the control is in
            // the visual tree.
            this.Loaded += (sender, e) =>
            {
                IsInitializing = false;
                ReDrawBranch();
            };
            // Each add-direction button acts only when exactly one node is selected. Selection
            // counts NodeBase items only, so one node plus one selected summary still counts as 1.
            // Zero or several nodes make the click do nothing.
            AddLeftButton.Click += (sender, e) =>
            {
                if (Selection.Count == 1)
                {
                    Selection[0].AddLeftNode();
                }
            };
            // Adds to the right of the single selected node, under the same one-node rule.
            AddRightButton.Click += (sender, e) =>
            {
                if (Selection.Count == 1)
                {
                    Selection[0].AddRightNode();
                }
            };
            // Adds above the single selected node, under the same one-node rule.
            AddUpButton.Click += (sender, e) =>
            {
                if (Selection.Count == 1)
                {
                    Selection[0].AddUpNode();
                }
            };
            // Adds below the single selected node, under the same one-node rule.
            AddDownButton.Click += (sender, e) =>
            {
                if (Selection.Count == 1)
                {
                    Selection[0].AddDownNode();
                }
            };
        }

        /// <summary>
        /// 打开文件或网页
        /// </summary>
        internal void OpenHyperlinks(INodeSelectable nodeSelectable, SWNodeBase swNodeBase)
        {
            // The item is selected through SelectionService before the open request is raised, so
            // the target is also the current selection.
            this.SelectionService.SelectItem(nodeSelectable);
            this.OnOpenHyperlinks(swNodeBase);
        }

        /// <summary>
        /// 过滤所有子集节点
        /// </summary>
        internal List<NodeBase> FilterSubNode(List<NodeBase> lstSubNode)
        {
            // Builds the set of selected IDs, then for each node walks up the ParentNode chain and
            // drops the node if any ancestor's ID is in that set. Example: with A, A's grandchild
            // C and an unrelated D selected, C's walk reaches A, so the result is [A, D]. Input
            // order is kept, an empty input gives an empty list, and the node itself is never
            // compared, so a duplicate entry stays twice.
            List<NodeBase> lstSubNodeByParent = new List<NodeBase>();
            List<Guid> lstSelectionID = new List<Guid>();
            lstSubNode.ForEach(item => lstSelectionID.Add(item.SwMapTreeNode.ID));
            lstSubNode.ForEach(item =>
            {
                bool isAdd = true;
                NodeBase node = item;
                // The walk stops at the root, whose ParentNode is null, so every node compares all
                // of its ancestors.
                while (node.ParentNode != null)
                {
                    if (lstSelectionID.Contains(node.ParentNode.SwMapTreeNode.ID))
                    {
                        isAdd = false;
                        break;
                    }
                    node = node.ParentNode;
                }
                if (isAdd)
                {
                    lstSubNodeByParent.Add(item);
                }
            });
            return lstSubNodeByParent;
        }

        #endregion

        #region － 外部接口函数 －

        #region Build（增）

        /// <summary>
        /// 添加一个子节点
        /// </summary>
        public virtual void AddSubNode()
        {

        }

        /// <summary>
        /// 新建导图使用
        /// </summary>
        public void InitNewMapTree()
        {
            // Setting IsInitializing mutes OnAddNode while the default children are created. The
            // finally block clears it again even if creation throws.
            IsInitializing = true;
            try
            {
                // The root is styled before any child exists, through the virtual
                // SetRootNodeDefaultStyle.
                SetRootNodeDefaultStyle();
                // The root is selected again before each of the three AddSubNode calls, so every
                // call starts from the root as the current selection, whatever the previous call
                // left selected.
                for (int i = 0; i < 3; i++)
                {
                    SelectionService.SelectItem(rootNode);
                    AddSubNode();
                }
                // Forces a layout pass so the new children are measured and arranged before the
                // root is selected at the end.
                this.UpdateLayout();
                SelectionService.SelectItem(rootNode);
            }
            catch (Exception ex)
            {
                // Failures are shown in an error dialog with the full exception text and are not
                // rethrown to the caller.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                IsInitializing = false;
            }
        }

        /// <summary>
        /// 添加一个子级节点
        /// </summary>
        public virtual void AddSubNode(Guid parentID, List<SWMapTreeNode> lstNode)
        {

        }

        /// <summary>
        /// 添加一个父级节点
        /// </summary>
        public virtual void AddParentNode()
        {

        }

        /// <summary>
        /// 添加一个平行节点
        /// </summary>
        public virtual void AddPeerNode()
        {

        }

        #region 总结

        /// <summary>
        /// 添加总结节点
        /// </summary>
        public void AddSummaryNode()
        {
            // Adding a summary is handled entirely by SummaryManager.
            this.SummaryManager.AddSummaryNode();
        }

        /// <summary>
        /// 添加一个总结标记
        /// </summary>
        public void AddSummaryNode(SWSummaryNode swSummaryNode)
        {
            // Rebuilds a summary from data by handing it to SummaryManager.
            this.SummaryManager.AddSummaryNode(swSummaryNode);
        }

        #endregion

        #region 关系线

        /// <summary>
        /// 画节点关系图
        /// </summary>
        public void DrawNodeRelation(NodeBase nodeBase)
        {
            // Adds a relation adorner for the given node through the relation adorner manager.
            RelationAdornerManager.AddRelationAdorner(nodeBase);
        }

        /// <summary>
        /// 添加一个关系线
        /// </summary>
        public void AddRelationNode(SWRelationNode swRelationNode)
        {
            // Rebuilds a relation line from data by handing it to RelationManager.
            this.RelationManager.AddRelationNode(swRelationNode);
        }

        #endregion

        #endregion

        #region Remove(删)

        /// <summary>
        /// 删除总结节点
        /// </summary>
        public void RemoveSummaryNode(SWSummaryNode swSummaryNode)
        {
            // The summary is looked up by ID. An unknown ID does nothing.
            SummaryNode removeNode = this.SummaryManager.FindSummaryNode(swSummaryNode.ID);
            if (removeNode != null)
            {
                this.SummaryManager.RemoveSummaryNode(removeNode);
            }
        }

        /// <summary>
        /// 移除选中子节点
        /// </summary>
        public virtual void RemoveSelection()
        {

        }

        /// <summary>
        /// 移除节点
        /// </summary>
        public virtual void RemoveNode(Guid nodeID, SWDirection nodeDirection)
        {
          
        }

        /// <summary>
        /// 删除关系线
        /// </summary>
        public void RemoveRelationNode(SWRelationNode swRelationNode)
        {
            // The relation line is looked up by ID. An ID with no matching line is ignored.
            RelationNode removeNode = this.RelationManager.FindRelationNode(swRelationNode.ID);
            if (removeNode != null)
            {
                this.RelationManager.RemoveRelationNode(removeNode);
            }
        }
       #endregion

        #region Change(改)

        #region 节点样式

        /// <summary>
        /// 将根节点设置为默认样式
        /// </summary>
        public virtual void SetRootNodeDefaultStyle()
        {

        }

        /// <summary>
        /// 更新一个节点到一个目标的状态
        /// </summary>
        public void UpdateSummaryNode(SWSummaryNode swSummaryNode)
        {
            // Hands the summary data to SummaryManager, which brings the existing summary to that
            // state.
            this.SummaryManager.UpdateSummaryNode(swSummaryNode);
        }

        #region 设置导图风格样式

        /// <summary>
        /// 设置导图样式
        /// </summary>
        public virtual void SetMapTreeStyle(SWMapTreeStyle treeStyle)
        {

        }

        /// <summary>
        /// 设置节点样式
        /// </summary>
        public virtual void SetContentStyle(string fillColor, string strokeColor)
        {

        }

        /// <summary>
        /// 设置制定节点样式
        /// </summary>
        public virtual void SetContentStyle(Guid nodeID, SWDirection direction, string fillColor, string strokeColor)
        {

        }

        /// <summary>
        /// 设置分支样式
        /// </summary>
        public virtual void SetBranchStyle(SWBranchStyle branchStyle)
        {

        }

        #endregion

        #endregion

        #region AddBranch(向子树中添加)

        /// <summary>
        /// 将一颗子树添加到此树的根上
        /// </summary>
        public virtual void AddNodesToRoot(SWNodeListInfo nodeListInfo)
        {

        }

        /// <summary>
        /// 将子树添加到选中的节点上
        /// </summary>
        public virtual void AddNodeToSelection(SWNodeListInfo nodeListInfo)
        {

        }

        #endregion

        #region 关系线

        /// <summary>
        /// 更新关系线位置
        /// </summary>
        public void UpdateRelation(SWRelationNodeUpdateInfo relationNodeUpdateInfo)
        {
            // Repositioning a relation line is handled entirely by RelationManager.
            this.RelationManager.UpdateRelation(relationNodeUpdateInfo);
        }

        /// <summary>
        /// 更新关系线文本
        /// </summary>
        public void UpdateRelationContent(Guid relationID, string content)
        {
            // The null-conditional call makes an unknown relation ID a silent no-op. This sets the
            // text only and does not raise UpdateRelationContentEvent.
            this.RelationManager.FindRelationNode(relationID)?.SetContent(content);
        }

        /// <summary>
        /// 节点选择
        /// </summary>
        public List<INodeSelectable> FindNode(List<Guid> lstGuid)
        {
            // Each ID is tried first as a tree node, then as a summary, then as a relation line,
            // and the first hit wins. The result has one entry per ID, in input order. The base
            // FindNode returns null, so without an override only summaries and relation lines can
            // match here.
            List<INodeSelectable> lstAllSubNode = new List<INodeSelectable>();
            lstGuid.ForEach(id =>
            {
                NodeBase node = FindNode(id);
                if (node != null)
                {
                    lstAllSubNode.Add(node);
                }
                else
                {

                    SummaryNode paretnNode = this.SummaryManager.FindSummaryNode(id);
                    if (paretnNode != null)
                    {
                        lstAllSubNode.Add(paretnNode);
                    }
                    else
                    {
                        RelationNode childNode = this.RelationManager.FindRelationNode(id);
                        lstAllSubNode.Add(childNode);
                    }
                }
            });
            return lstAllSubNode;
        }

        #endregion

        #endregion

        #region 其他

        /// <summary>
        /// 设置是否允许拖放
        /// </summary>
        public virtual void SetAllowDrop(bool allowDrop)
        {

        }

        /// <summary>
        /// 拖拽Selection
        /// </summary>
        public virtual void DropNodes()
        {
            // The base version only turns ShowItemBounds off, which calls ShowBounds(false)
            // through the property callback. Overrides that drop nodes can call it to clear the
            // bounds display.
            ShowItemBounds = false;
        }

        /// <summary>
        /// 外部控件调用初始化SwMapTree
        /// </summary>
        public virtual void InitSWMapTree(SWMapTree swMapTree)
        {
            // SwMapTree also becomes the DataContext for XAML bindings. InitSummaryNode and
            // InitRelationNode read lists from SwMapTree, so this must run before them.
            SwMapTree = swMapTree;
            this.DataContext = SwMapTree;
        }

        /// <summary>
        /// 设置相应方向树的根节点的子节点的样式
        /// </summary>
        /// <param name="swDirection">方向</param>
        public virtual void ReDrawBranch(SWDirection swDirection)
        {

        }

        /// <summary>
        /// 设置根节点的子节点的样式
        /// </summary>
        public virtual void ReDrawBranch()
        {

        }

        /// <summary>
        /// 更新工具栏布局
        /// </summary>
        public virtual void UpdateToolsGridLayout()
        {

        }

        /// <summary>
        /// 选择节点通过一个区域
        /// </summary>
        /// <param name="rect">区域</param>
        public virtual bool SelectNodeByArea(Rect rect)
        {
            // The base version selects nothing and returns false.
            return false;
        }

        /// <summary>
        /// 显示节点包围盒
        /// </summary>
        /// <param name="isShow">true 显示 false 不显示</param>
        public virtual void ShowBounds(bool isShow)
        {

        }

        /// <summary>
        /// 获取边界
        /// </summary>
        public virtual Thickness GetThickness()
        {
            // The base version returns a zero Thickness.
            return new Thickness();
        }

        /// <summary>
        /// 获取所有的节点
        /// </summary>
        public virtual List<NodeBase> GetAllNode()
        {
            // The base version returns null, not an empty list, so callers on a tree without an
            // override must handle null.
            return null;
        }

        /// <summary>
        /// 按父节点把选中的相邻节点分组
        /// </summary>
        public virtual List<List<INodeSelectable>> GroupSubNodeBySelection()
        {
            // The base version returns an empty list of groups.
            return new List<List<INodeSelectable>>();
        }

        /// <summary>
        /// 获取选择节点及其所有子节点
        /// </summary>
        internal virtual List<NodeBase> GetAllNodesBySelection()
        {
            // The base version returns an empty list.
            return new List<NodeBase>();
        }

        /// <summary>
        /// 计算选中节点的范围
        /// </summary>
        /// <returns>计算出的范围</returns>
        internal Rect GetBounds(List<INodeSelectable> lstSelection)
        {
            try
            {
                // Left and top start at double.MaxValue and right and bottom at double.MinValue,
                // so the first visible item sets all four edges and later items can only widen
                // them.
                double leftBounds = double.MaxValue, topBounds = double.MaxValue,
                       rightBounds = double.MinValue, bottomBounds = double.MinValue;

                lstSelection.ForEach(item =>
                {
                    FrameworkElement fmwkEmt = item as FrameworkElement;
                    // Invisible items, such as nodes in collapsed branches, are skipped.
                    // UpdateLayout refreshes each visible item before its bounds are read.
                    if (fmwkEmt.IsVisible)
                    {
                        fmwkEmt.UpdateLayout();
                        var bounds = item.GetBounds();
                        // Example: item bounds of (10,20)-(50,60) and (40,5)-(100,30) give left
                        // 10, top 5, right 100 and bottom 60, so the result is a Rect at (10,5)
                        // that is 90 wide and 55 high.
                        leftBounds = Math.Min(leftBounds, bounds.Left);
                        topBounds = Math.Min(topBounds, bounds.Top);
                        rightBounds = Math.Max(rightBounds, bounds.Right);
                        bottomBounds = Math.Max(bottomBounds, bounds.Bottom);
                    }
                });

                // If the list is empty or no item is visible, the starting values are untouched
                // and Rect.Empty is returned instead of a rectangle built from them.
                if (leftBounds != double.MaxValue
                    && topBounds != double.MaxValue
                    && rightBounds != double.MinValue
                    && bottomBounds != double.MinValue)
                {
                    return new Rect(new Point(leftBounds, topBounds), new Size(rightBounds - leftBounds, bottomBounds - topBounds));
                }
                else
                {
                    return Rect.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region 放大镜功能

        /// <summary>
        ///  设置节点展开状态
        /// </summary>
        /// <param name="nodeID">节点ID</param>
        /// <param name="nodeDirection">节点的方向</param>
        /// <param name="expandDirection">展开类型</param>
        /// <param name="isExpand">true展开，false合拢</param>
        public virtual void SetExpandNodeState(Guid nodeID, SWDirection nodeDirection, SWDirection expandDirection, bool isExpand)
        {

        }

        /// <summary>
        /// 设置节点展开个数
        /// </summary>
        public void SetExpandCount(Guid nodeID, SWDirection nodeDirection, SWDirection expandDirection, int showCount)
        {
            // An unknown node is ignored. SWDirection.Right uses the node's RightTool, and every
            // other direction uses LeftTool.
            NodeBase node = FindNode(nodeID, nodeDirection);
            if (node != null)
            {
                if (expandDirection == SWDirection.Right)
                {
                    node.RightTool.SetExpandCount(expandDirection, showCount);
                }
                else
                {
                    node.LeftTool.SetExpandCount(expandDirection, showCount);
                }
            }
        }

        #endregion

        #region 节点内容修改

        /// <summary>
        /// 设置节点内容
        /// </summary>
        public virtual void SetNodeContent(Guid nodeID, SWDirection direction, string document)
        {

        }

        /// <summary>
        /// 设置媒体名称
        /// </summary>
        public virtual void SetMediaName(Guid nodeID, SWDirection direction, Guid mediaID, string newName)
        {

        }

        /// <summary>
        /// 删除媒体文件
        /// </summary>
        public virtual void RemoveMediaItem(Guid nodeID, SWDirection direction, int index)
        {

        }

        /// <summary>
        /// 删除媒体文件
        /// </summary>
        public virtual void RemoveMediaItem(Guid nodeID, SWDirection direction, Guid mediaID)
        {

        }

        /// <summary>
        /// 添加媒体文件
        /// </summary>
        public virtual void AddMediaItem(Guid nodeID, SWDirection direction, int index, Entity.Elements.Media.SWMedia swMedia)
        {

        }

        /// <summary>
        /// 节点内媒体改变位置
        /// </summary>
        public virtual void NodeMediaChangePosition(Guid nodeID, SWDirection direction, Guid mediaID, int oldIndex, int newIndex)
        {

        }

        /// <summary>
        /// 上移节点
        /// </summary>
        public virtual void NodeMoveUp()
        {

        }

        /// <summary>
        /// 下移节点
        /// </summary>
        public virtual void NodeMoveDown()
        {

        }

        /// <summary>
        /// 设置节点Index
        /// </summary>
        public virtual void MoveNodeToIndex(Guid nodeID, SWDirection direction, int index)
        {

        }

        /// <summary>
        /// 设置备注状态
        /// </summary>
        public virtual void SetRemarkState(Guid nodeID, SWDirection direction, bool hasRemark, bool showRemark, SWNodeRemark swRemark)
        {

        }

        #endregion

        #region 查找

        /// <summary>
        /// 查找节点通过ID
        /// </summary>
        public virtual NodeBase FindNode(Guid nodeID)
        {
            // The base version finds nothing. Derived trees implement the actual lookup by ID.
            return null;
        }

        /// <summary>
        /// 查找节点通过ID和方向
        /// </summary>
        public virtual NodeBase FindNode(Guid nodeID, SWDirection direction)
        {
            // The base version finds nothing for any ID and direction pair.
            return null;
        }

        #endregion

        #region 总结标签

        /// <summary>
        /// 刷新所有总结标签布局
        /// </summary>
        public void RefreshSummaryLayout()
        {
            // Layout is brought up to date first, so summaries are refreshed against the nodes'
            // current arrangement.
            this.UpdateLayout();
            this.SummaryManager.RefreshAllSummaryNodes();
        }

        /// <summary>
        /// 初始化所有总结标签
        /// </summary>
        internal void InitSummaryNode()
        {
            // SwMapTree must already be set through InitSWMapTree, because its summary list is
            // read here.
            this.SummaryManager.InitSummaryNode(this.SwMapTree.LstSwSummary);
        }

        #endregion

        #region 总结节点文本编写区域

        /// <summary>
        /// 当前编辑的总结节点
        /// </summary>
        private SummaryNode currentEditSummary;
        /// <summary>
        /// 修改前的文本内容
        /// </summary>
        private string oldSummaryContent;
        /// <summary>
        /// 修改后的文本内容
        /// </summary>
        private string newSummaryContent;

        /// <summary>
        /// 显示编辑实时
        /// </summary>
        internal void ShowSummaryContent(SummaryNode summaryNode)
        {
            //已打开的隐藏
            HiddenSummaryContent();

            // Stores the summary being edited so that HiddenSummaryContent can later restore its
            // label and compare its text.
            this.currentEditSummary = summaryNode;
            // Converts the summary background's top-left corner into SummaryContentGrid
            // coordinates, then positions SummaryView on the canvas at that point so the editor
            // sits over the label.
            Point p = this.currentEditSummary.TreeNodeDefaultBG.TranslatePoint(
                new Point(0, 0), this.SummaryContentGrid);
            Canvas.SetLeft(this.SummaryView, p.X);
            Canvas.SetTop(this.SummaryView, p.Y);

            // The TwoWay binding with the PropertyChanged trigger writes every keystroke straight
            // into StrContent. There is no separate commit step, so the snapshot taken below is
            // the only record of the text before editing.
            Binding binding = new Binding();
            binding.Source = this.currentEditSummary.SwSummaryNode;
            binding.Path = new PropertyPath("StrContent");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.txtSummaryContent.SetBinding(TextBox.TextProperty, binding);

            // The snapshot is taken when the editor opens, and HiddenSummaryContent compares
            // against it to decide whether to report a change.
            this.oldSummaryContent = this.currentEditSummary.SwSummaryNode.StrContent;

            // Both label backgrounds are hidden while the editor is open, and HiddenSummaryContent
            // makes them visible again.
            this.currentEditSummary.TreeNodeDefaultBG.Visibility = Visibility.Hidden;
            this.currentEditSummary.TreeNodeSelectedBG.Visibility = Visibility.Hidden;

            //只有在非预览模式的视图能编辑总结内容
            if (IsPreviewMode)
            {
                // In preview mode the editor is shown but cannot be hit or edited, and it does not
                // take focus.
                this.txtSummaryContent.IsHitTestVisible = false;
                this.txtSummaryContent.IsEnabled = false;
            }
            else
            {
                this.txtSummaryContent.IsHitTestVisible = true;
                this.txtSummaryContent.IsEnabled = true;
                // Focus and SelectAll mean the first keystroke replaces the whole existing text.
                this.txtSummaryContent.Focus();
                this.txtSummaryContent.SelectAll();
            }

            // The editor only becomes visible after the binding is set and its position and
            // enabled state are settled.
            this.SummaryView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 隐藏编辑视图
        /// </summary>
        internal void HiddenSummaryContent()
        {
            try
            {
                // With nothing being edited, this step is skipped, but the editor view is still
                // collapsed below.
                if (this.currentEditSummary != null)
                {
                    this.currentEditSummary.TreeNodeDefaultBG.Visibility = Visibility.Visible;
                    this.currentEditSummary.TreeNodeSelectedBG.Visibility = Visibility.Visible;

                    // The bound text is compared with the snapshot, and a change is reported only
                    // if they differ. Example: "A" edited to "AB" reports (ID, "A", "AB"), while
                    // typing "B" and deleting it again reports nothing.
                    this.newSummaryContent = this.currentEditSummary.SwSummaryNode.StrContent;
                    if (this.oldSummaryContent != this.newSummaryContent)
                    {
                        OnUpdateSummaryContent(this.currentEditSummary.SwSummaryNode.ID, this.oldSummaryContent, this.newSummaryContent);
                    }
                }

                // The view is collapsed whether or not a summary was being edited.
                this.SummaryView.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Failures are shown in an error dialog and are not rethrown, so callers such as
                // OnSelectionChanged continue normally.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // The edit state is cleared even after a failure, so a second call only collapses
                // the view and raises nothing.
                this.currentEditSummary = null;
                this.oldSummaryContent = string.Empty;
                this.newSummaryContent = string.Empty;
            }
        }

        /// <summary>
        /// 修改文本内容
        /// </summary>
        /// <param name="summaryID">总结节点ID</param>
        /// <param name="content">文本内容</param>
        public void UpdateSummaryContent(Guid summaryID, string content)
        {
            SummaryNode findSummary = this.SummaryManager.FindSummaryNode(summaryID);
            if (findSummary != null)
            {
                // The text is written directly to the summary data. This does not raise
                // UpdateSummaryContentEvent itself.
                findSummary.SwSummaryNode.StrContent = content;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 根据子节点找出总结节点
        /// </summary>
        /// <param name="lstSubNode">子节点</param>
        /// <returns>被删除的总结节点</returns>
        internal List<SummaryNode> RemoveSummaryBySubNode(List<NodeBase> lstSubNode)
        {
            // Collects each given node together with the children returned by
            // GetAllChildNode(SWDirection.Right), then asks SummaryManager which summaries cover
            // any of them.
            List<INodeSelectable> lstAllSubNode = new List<INodeSelectable>();
            lstSubNode.ForEach(parentNode =>
            {
                lstAllSubNode.Add(parentNode);
                lstAllSubNode.AddRange(parentNode.GetAllChildNode(SWDirection.Right));
            });
            List<SummaryNode> lstRemoveSummaryNode = new List<SummaryNode>();
            // Summaries attached to the collected nodes come first in the returned list.
            lstRemoveSummaryNode.AddRange(this.SummaryManager.GetSummaryNodes(lstAllSubNode));//查找总结到被删除的节点
            // Selected summaries are added only if not already present, so a summary that is both
            // attached to a removed node and selected is removed once.
            AllSelection.OfType<SummaryNode>().ToList().ForEach(node =>//选中的节点
            {
                if (!lstRemoveSummaryNode.Contains(node))
                {
                    lstRemoveSummaryNode.Add(node);
                }
            });
            (lstRemoveSummaryNode.OfType<SummaryNode>().ToList()).ForEach(node =>
            {
                // Every collected summary is removed through SummaryManager. The same list is
                // returned so the caller can report it.
                this.SummaryManager.RemoveSummaryNode(node);
            });
            return lstRemoveSummaryNode;
        }

        /// <summary>
        /// 根据子节点找出关联线节点
        /// </summary>
        /// <param name="lstSubNode">子节点</param>
        /// <returns>被删除的关联线节点</returns>
        internal List<RelationNode> RemoveRelationBySubNode(List<NodeBase> lstSubNode)
        {
            // Collects each given node together with the children returned by
            // GetAllChildNode(SWDirection.Right), the same way as RemoveSummaryBySubNode.
            List<INodeSelectable> lstAllSubNode = new List<INodeSelectable>();
            lstSubNode.ForEach(parentNode =>
            {
                lstAllSubNode.Add(parentNode);
                lstAllSubNode.AddRange(parentNode.GetAllChildNode(SWDirection.Right));
            });
            List<RelationNode> lstRemoveRelationNode = new List<RelationNode>();
            // RelationManager supplies the relation lines linked to any collected node. These come
            // first in the returned list.
            lstRemoveRelationNode.AddRange(this.RelationManager.GetRelevantLinks(lstAllSubNode));//查找关联线到被删除的节点
            // Selected relation lines are added only if not already present, so each line appears
            // and is removed once.
            AllSelection.OfType<RelationNode>().ToList().ForEach(node =>//选中的节点
            {
                if (!lstRemoveRelationNode.Contains(node))
                {
                    lstRemoveRelationNode.Add(node);
                }
            });
            (lstRemoveRelationNode.OfType<RelationNode>().ToList()).ForEach(node =>
            {
                // Every collected line is removed through RelationManager, and the list is
                // returned so the caller can report it.
                this.RelationManager.RemoveRelationNode(node);
            });
            return lstRemoveRelationNode;
        }

        #region 关联线节点

        /// <summary>
        /// 刷新所有关联线节点布局
        /// </summary>
        public void RefreshRelationLayout()
        {
            // Layout is brought up to date first, so relation lines are refreshed from the nodes'
            // current positions.
            this.UpdateLayout();
            this.RelationManager.RefreshAllRelationNodes();
        }

        /// <summary>
        /// 初始化所有关联线节点
        /// </summary>
        internal void InitRelationNode()
        {
            // SwMapTree must already be set through InitSWMapTree, because its relation list is
            // read here.
            this.RelationManager.InitRelationNode(this.SwMapTree.LstSwRelation);
        }

        #endregion

        #endregion
    }
}
