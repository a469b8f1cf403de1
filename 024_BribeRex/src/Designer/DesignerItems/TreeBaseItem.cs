/*
 * Turns a mind-map tree control into a canvas item and writes each change made inside the tree to
 * the shared undo history. SetTreeBase stores the tree, and on the first Loaded event it attaches
 * handlers to the tree's events. Each handler copies the event data into an operation parameter
 * tagged with this item's SwElement.ID and passes it to ServiceRegistry.HistoryHelper.AddHistory.
 * Text formatting commands run against every selected node's editor through SetDocument. Drag
 * handlers move the selected canvas items and record their positions before and after the drag.
 * The historyParam field is shared by the drag handlers and SetDocument, and each clears it before
 * use.
 */
using GalaSoft.MvvmLight.CommandWpf;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.ViewModels;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Node;
using TalmeRen.Entity.ObjectLinks;
using TalmeRen.Enumerates;
using TalmeRen.ExRichTextBox;
using TalmeRen.ExRichTextBox.UserControls;
using TalmeRen.FormulaEditor;
using TalmeRen.Interface;
using TalmeRen.Tree;
using TalmeRen.Tree.Interface;
using TalmeRen.Tree.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Annotations.Storage;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 思维导图节点
    /// </summary>
    public class TreeBaseItem : RichTextItem, IShadable
    {
        /// <summary>
        /// Reused buffer of history records. The drag handlers fill it between drag start and drag
        /// completion, and SetDocument fills it for one formatting command; each clears it first.
        /// </summary>
        private List<OperaterParamBase> historyParam = new List<OperaterParamBase>();
        /// <summary>
        /// Stays null until SetTreeBase runs, and every member below reads through it.
        /// </summary>
        public TreeBase TreeBase { get; private set; }
        /// <summary>
        /// These three selection lists are read straight from the tree on each access, so they can
        /// only be used after SetTreeBase.
        /// </summary>
        public List<NodeBase> SelectionByParent { get { return TreeBase.SelectionByParent; } }
        public List<NodeBase> Selection { get { return TreeBase.Selection; } }
        public List<INodeSelectable> AllSelection { get { return TreeBase.AllSelection; } }
        Point startPoint;
        /// <summary>
        /// Set by the first drag delta that moves items; DragCompleted records history only when
        /// this is true.
        /// </summary>
        bool isMoved = false;
        /// <summary>
        /// True from an accepted drag start until completion. A delta that arrives while the tree
        /// is in text input, initializing or dragging state clears it, which makes DragCompleted
        /// skip its work.
        /// </summary>
        bool isMoveing = false;

        /// <summary>
        /// A deferred LINQ query over ServiceRegistry.Selection, so each enumeration reads the
        /// current selection and lock flags again rather than a fixed snapshot.
        /// </summary>
        IEnumerable<DesignerItem> lstMoveItems;

        public TreeBaseItem()
        {
            
        }

        /// <summary>
        /// Must be called before the item is loaded. Tree events are subscribed only in the Loaded
        /// handler, so changes raised before then are not recorded in history. Loaded can fire
        /// again if the item is re-added to the visual tree; the handlers are added only once.
        /// </summary>
        public void SetTreeBase(TreeBase treeBase)
        {
            TreeBase = treeBase;
            // The tree runs in preview mode whenever the startup manager reports teaching mode;
            // DragStarted also reads this flag.
            TreeBase.IsPreviewMode = StartupManager.Instance.IsTeaching;
            // The flag is local to this call and captured by the lambda below, so a repeated
            // Loaded for the same call finds it set and returns.
            bool isSubscribed = false;
            Loaded += (sender, e) =>
            {
                if (isSubscribed)
                    return;
                isSubscribed = true;
                TreeBase.SelectionChangedEvent += TreeBase_SelectionChangedEvent;
                TreeBase.ExpandStateChangedEvent += TreeBase_ExpandStateChangedEvent;
                TreeBase.ExpandOnyByOneEvent += TreeBase_ExpandOnyByOneEvent;
                TreeBase.RemoveNodeEvent += TreeBase_RemoveNodeEvent;
                TreeBase.AddNodeEvent += TreeBase_AddNodeEvent;
                TreeBase.AddParentNodeEvent += TreeBase_AddParentNodeEvent;
                TreeBase.MoveMapNodeEvent += TreeBase_MoveMapNodeEvent;

                TreeBase.DragStartedEvent += TreeBase_DragStartedEvent;
                TreeBase.DragDeltaEvent += TreeBase_DragDeltaEvent;
                TreeBase.DragCompletedEvent += TreeBase_DragCompletedEvent;

                TreeBase.IsTextInputEvent += TreeBase_TextInputEvent;
                TreeBase.MediaChangePositionEvent += TreeBase_MediaChangePositionEvent;
                TreeBase.MediaRemoveEvent += TreeBase_MediaRemoveEvent;
                TreeBase.MediaRenameEvent += TreeBase_MediaRenameEvent;
                TreeBase.AddNodeMediaEvent += TreeBase_AddNodeMediaEvent;
                TreeBase.MapNodeIndexChangedEvent += TreeBase_MapNodeIndexChangedEvent;
                TreeBase.SetNodeRemarkStateEvent += TreeBase_SetNodeRemarkStateEvent;
                //摘要事件
                TreeBase.AddSummaryNodeEvent += TreeBase_AddSummaryNodeEvent;
                TreeBase.UpdateSummaryNodeEvent += TreeBase_UpdateSummaryNodeEvent;
                TreeBase.UpdateSummaryContentEvent += TreeBase_UpdateSummaryContentEvent;
                //关系节点事件
                TreeBase.AddRelationNodeEvent += TreeBase_AddRelationNodeEvent;
                TreeBase.UpdateRelationPointEvent += TreeBase_UpdateRelationPointEvent;
                TreeBase.UpdateRelationContentEvent += TreeBase_UpdateRelationContentEvent;

                TreeBase.OpenHyperlinksEvent += TreeBase_OpenHyperlinksEvent;
                TreeBase.MaskShadeRemovedEvent += TreeBase_MaskShadeRemovedEvent;
            };
        }
        #region Changed events from the tree

        //父节点拖动节点 
        private void TreeBase_MoveMapNodeEvent(List<SWMapTreeNode> lstOldNode, List<SWMapTreeNode> lstNewNode, List<SWSummaryNode> lstRemoveSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, Guid parentNodeID, SWDirection nodeDirection, SWDirection expandDirection)
        {
            // Holds the nodes before and after the move, the summaries removed by the move, and
            // the summaries affected on both sides. No new summaries are created, so that list is
            // null.
            MoveMapNodeOperaterParam addParam = new MoveMapNodeOperaterParam();
            addParam.ID = SwElement.ID;
            addParam.lstOldNode = lstOldNode;
            addParam.lstNewNode = lstNewNode;
            addParam.LstOldSummary = lstRemoveSwSummary;
            addParam.LstNewSummary = null;
            addParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            addParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;
            addParam.ParentNodeID = parentNodeID;
            addParam.NodeDirection = nodeDirection;
            addParam.ExpandDirection = expandDirection;
            ServiceRegistry.HistoryHelper.AddHistory(addParam);
        }

        /// <summary>
        /// 增加父节点 
        /// </summary> 
        private void TreeBase_AddParentNodeEvent(SWMapTreeNode swOldNode, SWMapTreeNode swNewNode, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Records the node that received a new parent both before and after the change,
            // together with the summaries whose state the change affected.
            AddMapParentNodeOperaterParam addParam = new AddMapParentNodeOperaterParam();
            addParam.ID = SwElement.ID;
            addParam.OldNode = swOldNode;
            addParam.NewNode = swNewNode;
            addParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            addParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;
            ServiceRegistry.HistoryHelper.AddHistory(addParam);
        }

        //添加导图节点（子节点
        private void TreeBase_AddNodeEvent(List<SWMapTreeNode> lstItem, List<SWSummaryNode> lstSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes, SWNodeBase swNode, SWDirection expandDirection)
        {
            // Every record built here goes to a single AddHistory call: the add record first, then
            // the optional expand record.
            List<OperaterParamBase> lstHistoryParam = new List<OperaterParamBase>();

            //添加思维导图信息
            AddRemoveMapNodeOperaterParam addParam = new AddRemoveMapNodeOperaterParam();
            addParam.ID = SwElement.ID;
            addParam.Type = SwElement.SwElementType;
            // An add has no prior state, so each Old list is null and each New list holds what was
            // created.
            addParam.LstOldNode = null;
            addParam.LstNewNode = lstItem;
            addParam.LstOldSummary = null;
            addParam.LstNewSummary = lstSwSummary;
            addParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            addParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;
            addParam.LstOldRelation = null;
            addParam.LstNewRelation = lstSwRelationNodes;
            lstHistoryParam.Add(addParam);

            // A non-null swNode is the node that gets expanded while the children are added. It is
            // recorded as going from collapsed to expanded, with its own direction and the given
            // expand direction.
            if (swNode != null)
            {
                //添加节点展开操作
                ExpandNodeStateOperaterParam expandParam = new ExpandNodeStateOperaterParam();
                expandParam.ID = SwElement.ID;
                expandParam.NodeID = swNode.ID;
                expandParam.NodeDirection = swNode.SwDirection;
                expandParam.ExpandDirection = expandDirection;
                expandParam.OldIsExpand = false;
                expandParam.NewIsExpand = true;
                lstHistoryParam.Add(expandParam);
            }

            ServiceRegistry.HistoryHelper.AddHistory(lstHistoryParam);
        }

        //删除导图节点（子节点）
        private void TreeBase_RemoveNodeEvent(List<SWMapTreeNode> lstItem, List<SWSummaryNode> lstSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary, List<SWRelationNode> lstSwRelationNodes)
        {
            List<OperaterParamBase> lstHistoryParam = new List<OperaterParamBase>();

            // Gathers remarks from every removed node so that their floating remark items on the
            // canvas can be deleted together with the nodes.
            List<SWNodeRemark> lstSwRemark = new List<SWNodeRemark>();

            lstItem.ForEach(item =>
            {
                lstSwRemark.AddRange(item.GetRemarkInNode());
            });

            lstSwRemark.ForEach((swRemark) =>
            {
                // A remark with no item on the canvas, such as one that is hidden, is skipped;
                // only remarks that have an item get a delete record.
                DesignerItem swRemarkItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swRemark.ID);
                if (swRemarkItem != null)
                {
                    //添加备注信息
                    lstHistoryParam.Add(new CreateDeleteItemOperaterParam()
                    {
                        ID = swRemarkItem.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = swRemarkItem.SwElement.SwElementType,
                        SWElementNew = null,
                        SWElementOld = swRemarkItem.SwElement.Clone(false)
                    });

                    ServiceRegistry.DesignerPage.RemoveDesignerItem(swRemarkItem, false);
                }
            });

            //添加思维导图信息
            AddRemoveMapNodeOperaterParam addParam = new AddRemoveMapNodeOperaterParam();
            // The remark delete records come before this tree removal record in the list, and all
            // of them go to HistoryHelper in one call.
            addParam.ID = SwElement.ID;
            addParam.Type = SwElement.SwElementType;
            // This mirrors the add handler: the removed nodes, summaries and relations go into the
            // Old lists and the New lists are null.
            addParam.LstOldNode = lstItem;
            addParam.LstNewNode = null;
            addParam.LstOldSummary = lstSwSummary;
            addParam.LstNewSummary = null;
            addParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            addParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;
            addParam.LstOldRelation = lstSwRelationNodes;
            addParam.LstNewRelation = null;
            lstHistoryParam.Add(addParam);

            ServiceRegistry.HistoryHelper.AddHistory(lstHistoryParam);
        }

        //添加关系节点
        private void TreeBase_AddRelationNodeEvent(SWRelationNode swRelationNode)
        {
            // Only the new relation is stored. Before the add there was no relation, so no old
            // value is recorded.
            AddRelationNodeOperaterParam historyParam = new AddRelationNodeOperaterParam();
            historyParam.ID = SwElement.ID;
            historyParam.Type = SwElement.SwElementType;

            historyParam.NewRelation = swRelationNode;//new relation instance
            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_UpdateRelationPointEvent(SWRelationNodeUpdateInfo oldInfo, SWRelationNodeUpdateInfo newInfo)
        {
            // Stores both endpoint info snapshots so that the relation's points can be restored to
            // either state.
            UpdateRelationPointOperaterParam historyParam = new UpdateRelationPointOperaterParam();

            historyParam.ID = SwElement.ID;
            historyParam.Type = SwElement.SwElementType;

            historyParam.OldInfo = oldInfo;
            historyParam.NewInfo = newInfo;
            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_AddSummaryNodeEvent(List<SWSummaryNode> lstSwSummary, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Holds the created summaries and the summaries affected before and after, mostly ones
            // whose range changed because of the new summary.
            AddSummaryNodeOperaterParam addParam = new AddSummaryNodeOperaterParam();
            addParam.ID = SwElement.ID;
            addParam.Type = SwElement.SwElementType;

            addParam.LstNewSummary = lstSwSummary;
            addParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            addParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;

            ServiceRegistry.HistoryHelper.AddHistory(addParam);
        }

        private void TreeBase_UpdateSummaryNodeEvent(List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // Records only the before and after lists of affected summaries, with no created or
            // removed summaries.
            UpdateSummaryNodeOperaterParam updateParam = new UpdateSummaryNodeOperaterParam();
            updateParam.ID = SwElement.ID;
            updateParam.Type = SwElement.SwElementType;

            updateParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            updateParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;

            ServiceRegistry.HistoryHelper.AddHistory(updateParam);
        }

        private void TreeBase_UpdateSummaryContentEvent(Guid summaryID, string oldContent, string newContent)
        {
            // The summary is found by its ID, and its text is kept as the old and new content
            // strings.
            UpdateSummaryContentOperaterParam updateParam = new UpdateSummaryContentOperaterParam();
            updateParam.ID = SwElement.ID;
            updateParam.Type = SwElement.SwElementType;
            updateParam.SummaryID = summaryID;
            updateParam.OldContent = oldContent;
            updateParam.NewContent = newContent;
            ServiceRegistry.HistoryHelper.AddHistory(updateParam);
        }

        private void TreeBase_UpdateRelationContentEvent(Guid relationID, string oldContent, string newContent)
        {
            // This works like the summary content record, but the text belongs to a relation line
            // found by relationID.
            UpdateRelationContentOperaterParam historyParam = new UpdateRelationContentOperaterParam();
            historyParam.ID = SwElement.ID;
            historyParam.Type = SwElement.SwElementType;

            historyParam.RelationID = relationID;
            historyParam.OldContent = oldContent;
            historyParam.NewContent = newContent;
            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_SetNodeRemarkStateEvent(NodeBase nodeBase, bool oldHasRemark, bool oldShowRemark)
        {
            // Looks up any canvas item already showing this node's remark; null means the remark
            // is not on the canvas at the moment.
            NodeRemarkItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(nodeBase.SwMapTreeNode.SwRemark.ID) as NodeRemarkItem;
            // When the remark should show and already has an item, the method returns early and
            // writes no history.
            if (nodeBase.SwMapTreeNode.HasRemark && nodeBase.SwMapTreeNode.ShowRemark)
            {
                if (item != null)
                    return;

                // Creates the canvas item from the node's remark element, links it to this tree
                // item and node, selects it and asks the toolbar to open its options panel when a
                // callback is set.
                item = DesignerItemFactory.Create(nodeBase.SwMapTreeNode.SwRemark) as NodeRemarkItem;
                ServiceRegistry.DesignerPage.AddDesignerItem(item);
                item.SetRelationship(this, nodeBase);
                ServiceRegistry.SelectionService.SelectItem(item);
                ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
            }
            else if (item != null)
            {
                // The remark element from the live item is copied back to the node before the item
                // is removed, so edits made on the canvas are kept.
                nodeBase.SwMapTreeNode.SwRemark = item.SwNodeRemark;
                ServiceRegistry.DesignerPage.RemoveDesignerItem(item, false);
            }

            // No record is written while a history step is being replayed, which keeps undo and
            // redo from adding new entries.
            if (!IsFromHistory)
            {
                CreateNodeRemarkOperaterParam addParam = new CreateNodeRemarkOperaterParam();
                addParam.ID = SwElement.ID;
                addParam.Type = SwElement.SwElementType;

                addParam.NodeID = nodeBase.SwMapTreeNode.ID;
                addParam.Direction = nodeBase.SwMapTreeNode.SwDirection;
                // The remark snapshot comes from the canvas item when one exists, that is after it
                // was created; otherwise it comes from the node's own remark element.
                addParam.SwRemark = item != null ? item.SwElement.Clone(false) as SWNodeRemark : nodeBase.SwMapTreeNode.SwRemark.Clone(false) as SWNodeRemark;

                addParam.OldHasRemark = oldHasRemark;
                addParam.OldShowRemark = oldShowRemark;

                addParam.NewHasRemark = nodeBase.SwMapTreeNode.HasRemark;
                addParam.NewShowRemark = nodeBase.SwMapTreeNode.ShowRemark;
                ServiceRegistry.HistoryHelper.AddHistory(addParam);
            }
        }

        private void TreeBase_AddNodeMediaEvent(NodeBase nodeBase, List<MediaItem> lstMediaItem)
        {
            // This local list is separate from the field of the same name, so adding media does
            // not touch a drag or text record in progress.
            List<OperaterParamBase> historyParam = new List<OperaterParamBase>();

            List<SWMedia> lstMedia = new List<SWMedia>();
            // Only the SwMediaInfo of each added media item is stored, in the order of
            // lstMediaItem.
            foreach (MediaItem item in lstMediaItem)
            {
                lstMedia.Add(item.SwMediaInfo);
            }

            historyParam.Add(new NodeMediaCreateOperaterParam()
            {
                ID = SwElement.ID,

                NodeID = nodeBase.SwMapTreeNode.ID,
                Direction = nodeBase.SwMapTreeNode.SwDirection,

                LstSwMedia = lstMedia
            });

            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_MapNodeIndexChangedEvent(Guid nodeID, SWDirection direction, int oldIndex, int newIndex, List<SWSummaryNode> lstOldBeAffectedSummary, List<SWSummaryNode> lstNewBeAffectedSummary)
        {
            // The node is found by ID and direction. Its sibling index before and after, for
            // example 2 to 0, is stored along with the summaries whose span the reorder changed.
            NodeIndexChangedOperaterParam historyParam = new NodeIndexChangedOperaterParam();
            historyParam.ID = SwElement.ID;
            historyParam.NodeID = nodeID;
            historyParam.Direction = direction;
            historyParam.OldIndex = oldIndex;
            historyParam.NewIndex = newIndex;

            historyParam.LstOldBeAffectedSummary = lstOldBeAffectedSummary;
            historyParam.LstNewBeAffectedSummary = lstNewBeAffectedSummary;

            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_DragStartedEvent(SWNodeType nodeType, DragStartedEventArgs e)
        {
            // When nodes are selected and the dragged node is not the root, the drag is left to
            // the tree itself, except in preview mode. Dragging the root, or dragging with no node
            // selected, moves the canvas items.
            if (Selection.Count != 0 && nodeType != SWNodeType.SWNodeRoot && !TreeBase.IsPreviewMode)
            {
                return;
            }
            // Nothing starts while text is being entered, the tree is initializing, or the tree
            // reports its own drag.
            if (!TreeBase.IsTextInput && !TreeBase.IsInitializing && !TreeBase.IsDragging)
            {
                isMoved = false;
                isMoveing = true;

                CurrentCanvas.HideSelectorDecorator();
                // Clears any records left over before taking a fresh starting snapshot for this
                // drag.
                historyParam.Clear();
                // Locked items are filtered out here. Because the query is deferred, the same
                // filter runs again on each later enumeration.
                lstMoveItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where(o => !o.SwElement.IsLock);
                foreach (DesignerItem item in lstMoveItems)
                {
                    item.SetLosFocus(false);
                    item.IsWorking = true;

                    #region 移动，缩放，旋转操作历史记录数据
                    // Stores only the Old position, size and rotation now; DragCompleted fills in
                    // the New values of the matching record.
                    historyParam.Add(new MoveResizeRotateOperaterParam()
                    {
                        ID = item.ID,
                        Type = item.SwElement.SwElementType,

                        Action = SWOperationAction.MoveItem,

                        DblLocationXOld = item.SwElement.DblX,
                        DblLocationYOld = item.SwElement.DblY,
                        DblWidthOld = item.SwElement.DblWidth,
                        DblHeightOld = item.SwElement.DblHeight,
                        RotateAngelOld = item.SwElement.DblRotate
                    });
                    #endregion
                }
            }
        }

        private void TreeBase_DragDeltaEvent(SWNodeType nodeType, DragDeltaEventArgs e)
        {
            if (lstMoveItems != null && isMoveing && !TreeBase.IsTextInput && !TreeBase.IsInitializing && !TreeBase.IsDragging)
            {
                foreach (DesignerItem item in lstMoveItems)
                {
                    // Deltas add up on the model coordinates. For example, DblX 100 with changes
                    // of +5 and then +3 ends at 108.
                    item.SwElement.DblX += e.HorizontalChange;
                    item.SwElement.DblY += e.VerticalChange;
                }
                isMoved = true;
            }

            else
                isMoveing = false;
        }

        private void TreeBase_DragCompletedEvent(SWNodeType nodeType, DragCompletedEventArgs e)
        {
            if (isMoveing && lstMoveItems != null)
            {
                // Walks the current move set and finds each item's starting record by ID. An item
                // that joined the selection during the drag has no record and is skipped.
                using (IEnumerator<DesignerItem> iter = lstMoveItems.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        DesignerItem item = iter.Current;
                        item.IsWorking = false;
                        #region 移动，缩放，旋转操作历史记录数据
                        MoveResizeRotateOperaterParam param = historyParam.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;

                        if (param != null)
                        {
                            param.DblLocationXNew = item.SwElement.DblX;
                            param.DblLocationYNew = item.SwElement.DblY;
                            param.DblWidthNew = item.SwElement.DblWidth;
                            param.DblHeightNew = item.SwElement.DblHeight;
                            param.RotateAngelNew = item.SwElement.DblRotate;

                            // IsMoved on the element is captured before and after OnDragCompleted,
                            // which runs only when the record's IsMoved is true, so that flag can
                            // be restored too.
                            param.IsMovedOld = item.SwElement.IsMoved;
                            if (param.IsMoved)
                            {
                                item.OnDragCompleted();
                            }
                            param.IsMovedNew = item.SwElement.IsMoved;
                        }
                        #endregion
                    }
                }

                // False when the mouse was released without moving, so no history is recorded.
                if (isMoved)
                    ServiceRegistry.HistoryHelper.AddHistory(historyParam);
                // The buffer is cleared whether or not it was recorded, then the selection
                // decorator hidden at drag start is shown again.
                historyParam.Clear();
                CurrentCanvas.SetSelectorDecorator(true);

            }

            // Every drag ends with the state reset, even one whose start was refused, so the next
            // drag starts clean.
            isMoved = false;
            isMoveing = false;
            lstMoveItems = null;
        }

        private void TreeBase_ExpandStateChangedEvent(SWMapTreeNode swNode, SWDirection expandDirection, bool isExpand)
        {
            // Only the new state comes from the event; the old state is taken as its negation, so
            // true gives Old false and New true.
            ExpandNodeStateOperaterParam historyParam = new ExpandNodeStateOperaterParam()
            {
                ID = SwElement.ID,

                NodeID = swNode.ID,
                NodeDirection = swNode.SwDirection,
                ExpandDirection = expandDirection,

                OldIsExpand = !isExpand,
                NewIsExpand = isExpand
            };

            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }
        private void TreeBase_ExpandOnyByOneEvent(SWMapTreeNode swNode, SWDirection expandDirection, int oldCount, int newCount)
        {
            // Records how many child levels or items were shown before and after a step-by-step
            // expand, for example 1 to 2.
            ExpandOnyByOneOperaterParam historyParam = new ExpandOnyByOneOperaterParam()
            {
                ID = SwElement.ID,

                NodeID = swNode.ID,
                NodeDirection = swNode.SwDirection,
                ExpandDirection = expandDirection,

                OldCount = oldCount,
                NewCount = newCount
            };

            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
        }

        private void TreeBase_SelectionChangedEvent(object sender, List<INodeSelectable> lstSelection)
        {
            // The canvas is notified with the global designer selection, not with the tree's node
            // list.
            ServiceRegistry.DesignerCanvas.OnSelectionChanged(ServiceRegistry.Selection);

            List<UcExRichTextBox> lstBox = new List<UcExRichTextBox>();
            // Only entries that are NodeBase contribute their editors. Other selectable kinds are
            // skipped, so formatting commands act only on the selected nodes' text.
            lstSelection.OfType<NodeBase>().ToList().ForEach(nodeBase => { lstBox.Add(nodeBase.Editor); });
            SetRichTextBox(lstBox);
        }

        #endregion

        private void TreeBase_TextInputEvent(bool isTextInput)
        {
            // Only the start of text input is passed to the canvas; the end of input triggers
            // nothing here.
            if (isTextInput)
                ServiceRegistry.DesignerCanvas.OnTextInput();
        }

        private void TreeBase_MediaRenameEvent(NodeBase nodeBase, MediaItem mediaItem, string oldName, string newName)
        {
            // The media is identified by its ID inside the node given by ID and direction, with
            // both names stored for undo.
            NodeMediaRenameOperaterParam addParam = new NodeMediaRenameOperaterParam();
            addParam.ID = SwElement.ID;
            addParam.NodeID = nodeBase.SwMapTreeNode.ID;
            addParam.Direction = nodeBase.SwMapTreeNode.SwDirection;
            addParam.MediaID = mediaItem.SwMediaInfo.ID;
            addParam.OldName = oldName;
            addParam.NewName = newName;

            ServiceRegistry.HistoryHelper.AddHistory(addParam);
        }

        private void TreeBase_MediaRemoveEvent(NodeBase nodeBase, MediaItem mediaItem, int index)
        {
            // The whole removed media info and its former index are stored so that it can be
            // inserted back at the same position.
            NodeMediaRemoveOperaterParam removeParam = new NodeMediaRemoveOperaterParam();
            removeParam.ID = SwElement.ID;
            removeParam.NodeID = nodeBase.SwMapTreeNode.ID;
            removeParam.Direction = nodeBase.SwMapTreeNode.SwDirection;
            removeParam.Index = index;
            removeParam.SwMedia = mediaItem.SwMediaInfo;
            ServiceRegistry.HistoryHelper.AddHistory(removeParam);
        }

        private void TreeBase_MediaChangePositionEvent(NodeBase nodeBase, MediaItem mediaItem, int oldIndex, int newIndex)
        {
            // Records the media ID and its old and new positions in the node's media list, for
            // example index 3 to 0.
            NodeMediaChangePositionOperaterParam changeParam = new NodeMediaChangePositionOperaterParam();
            changeParam.ID = SwElement.ID;
            changeParam.NodeID = nodeBase.SwMapTreeNode.ID;
            changeParam.Direction = nodeBase.SwMapTreeNode.SwDirection;
            changeParam.MediaID = mediaItem.SwMediaInfo.ID;
            changeParam.OldIndex = oldIndex;
            changeParam.NewIndex = newIndex;

            ServiceRegistry.HistoryHelper.AddHistory(changeParam);
        }

        public virtual System.Windows.Point GetRootNodeLocation()
        {
            // Returns the default Point (0, 0); derived types can override it.
            return default(Point);
        }

        public virtual void InitNewMapTree()
        {
            TreeBase.InitNewMapTree();
        }

        public override bool Intersects(System.Windows.Rect rubberBand)
        {
            // Rect is a struct passed by value, so these shifts stay local. They turn canvas
            // coordinates into tree coordinates: a band at X 300 over an item at DblX 100 is
            // tested at X 200.
            rubberBand.X -= SwElement.DblX;
            rubberBand.Y -= SwElement.DblY;
            // The item counts as hit when the tree selects at least one node in the area, so a
            // rubber band selects nodes inside the map, not only the whole item.
            return TreeBase.SelectNodeByArea(rubberBand);
        }

        public override void SelectedChanged()
        {
            // When the canvas item loses selection, the node selection inside the tree is cleared
            // as well.
            if (!IsSelected)
                TreeBase.SelectionService.ClearSelection(null);
        }

        public override void ShowItemBounds(bool showBounds)
        {
            TreeBase.ShowItemBounds = showBounds;
        }

        public override void OnDocumentChanged(string oldDocument, string newDocument)
        {
            // Applies only when exactly one node is selected; with none or with several, the
            // change is neither stored nor recorded.
            if (Selection.Count == 1)
            {
                if (oldDocument == newDocument)
                    return;

                // The new text is written to the model even during history replay; only the
                // history record below is skipped in that case.
                Selection[0].SwMapTreeNode.SwText.StrDocument = newDocument;

                if(IsFromHistory)
                    return;

                //添加文字属性信息
                MapTreeDocumentOperaterParam historyParam = new MapTreeDocumentOperaterParam();
                historyParam.ID = SwElement.ID;
                historyParam.Type = SwElement.SwElementType;
                historyParam.NodeID = Selection[0].SwMapTreeNode.ID;
                historyParam.Direction = Selection[0].SwMapTreeNode.SwDirection;

                historyParam.OldDocument = oldDocument;
                historyParam.NewDocument = newDocument;
                ServiceRegistry.HistoryHelper.AddHistory(historyParam);
            }
        }

        #region 文字操作

        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="fontFamily"></param>
        public override void SetFontFamily(string fontFamily)
        {
            // Each formatting command sends its editor call through SetDocument, which applies it
            // to every selected node and records only the nodes whose document XML changed.
            SetDocument(o => o.Editor.SetSelectionFontFamily(new FontFamily(fontFamily)));
        }

        /// <summary>
        /// 设置字体大小
        /// </summary>
        /// <param name="fontSize"></param>
        public override void SetFontSize(double fontSize)
        {
            SetDocument(o => o.Editor.SetSelectionFontSize(fontSize));
        }

        /// <summary>
        /// 设置字体颜色
        /// </summary>
        /// <param name="foreground"></param>
        public override void SetForeground(System.Windows.Media.Color foreground)
        {
            SetDocument(o => o.Editor.SetSelectionForeground(foreground));
        }

        /// <summary>
        /// 设置字体对齐方式
        /// </summary>
        /// <param name="textlAlignment"></param>
        public override void SetTextAlignment(System.Windows.TextAlignment textlAlignment)
        {
            SetDocument(o => o.Editor.SetTextAlignment(textlAlignment));
        }

        /// <summary>
        /// 设置字体加粗属性
        /// </summary>
        /// <param name="isBold"></param>
        public override void SetTextBold(bool isBold)
        {
            SetDocument(o => o.Editor.SetSelectionBold(isBold));
        }

        /// <summary>
        /// 达到字体斜体属性
        /// </summary>
        /// <param name="isItalic"></param>
        public override void SetTextItalic(bool isItalic)
        {
            SetDocument(o => o.Editor.SetSelectionItalic(isItalic));
        }

        /// <summary>
        /// 达到字体下滑线属性
        /// </summary>
        /// <param name="isUnderLine"></param>
        public override void SetTextUnderLine(bool isUnderLine)
        {
            SetDocument(o => o.Editor.SetSelectionUnderLine(isUnderLine));
        }

        public override void SetSuperOrSubscript(bool isSuperScript)
        {
            SetDocument(a => a.Editor.SetSuperOrSubscript(isSuperScript));
        }
        
        public override void RestoreSuperOrSubScript()
        {
            SetDocument(a => a.Editor.ResetSubSupScript());
        }

        public override void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            SetDocument(a => a.Editor.SetSelectionMarkerStyle(markerStyle));
        }

        /// <summary>
        /// 设置艺术字类型
        /// </summary>
        /// <param name="artStyle"></param>
        public override void SetArtStyle(SWArtStyle artStyle)
        {
            SetDocument(a => a.Editor.SetSelectionArtStyle(artStyle));
        }

        public override void SetLineSpace(double times)
        {
            SetDocument(a => a.Editor.SetLineSpace(times));
        }

        public override void ClearHyperlinks()
        {
            if (AllSelection.Count == 1) 
            {
                // Acts only when exactly one selectable is selected; with more than one the
                // command does nothing.
                SWNodeBase nodeBase = AllSelection[0].SwNode; 
                var param = new MapTreeLinkOperaterParam();
                 
                param.ID = ID;
                param.NodeID = nodeBase.ID;
                param.NodeType = nodeBase.SwNodeType;
                param.HasHyperLinkOld = nodeBase.BlHasHyperlink;
                // The old link fields are filled by the first subtype that matches, in the order
                // local file, URL, page, tools. A link of another type keeps only its title and
                // type.
                if (nodeBase.HyperLink != null) 
                {
                    param.StrTitleOld = nodeBase.HyperLink.StrTitle;
                    param.SwLinkTypeOld = nodeBase.HyperLink.SwLinkType;
                    var localFileLink = nodeBase.HyperLink as SWLocalFileLink;
                    if (localFileLink != null) 
                    {
                        param.StrLocalFileOld = localFileLink.StrLocalFile;
                    } 
                    else 
                    {
                        var urlLink = nodeBase.HyperLink as SWUrlLink;
                        if (urlLink != null) 
                        {
                            param.StrUrlOld = urlLink.StrUrl;
                        } 
                        else 
                        {
                            var pageLink = nodeBase.HyperLink as SWPageLink;
                            if (pageLink != null) 
                            {
                                param.IntPageIndexOld = pageLink.IntPageIndex;
                            } 
                            else 
                            {
                                var toolsLink = nodeBase.HyperLink as SWToolsLink;
                                if (toolsLink != null) 
                                {
                                    param.OldToolsType = toolsLink.ToolsType;
                                }
                            }
                        }
                    }
                } 

                nodeBase.BlHasHyperlink = false;
                nodeBase.HyperLink = null; 
                // The New fields other than the has-link flag keep their default values, so the
                // comparison below finds a change when any old field was set.
                param.HasHyperLinkNew = HasHyperLink;
                if (param.HasHyperLinkOld != param.HasHyperLinkNew
                        || param.StrTitleOld != param.StrTitleNew
                        || param.SwLinkTypeOld != param.SwLinkTypeNew
                        || param.StrLocalFileOld != param.StrLocalFileNew
                        || param.StrUrlOld != param.StrUrlNew
                        || param.IntPageIndexOld != param.IntPageIndexNew
                        || param.OldToolsType != param.NewToolsType) 
                {
                    // The record goes into a one-element list, so it is added to history in the
                    // same way as multi-record operations.
                    ServiceRegistry.HistoryHelper.AddHistory(new List<OperaterParamBase>() { param });
                }
            }
        } 

        public override void SetHyperlinks()
        {
            if (AllSelection.Count == 1)
            {
                SWNodeBase nodeBase = AllSelection[0].SwNode;
                var param = new MapTreeLinkOperaterParam();

                param.ID = ID;
                // Takes the same snapshot of the current link as ClearHyperlinks, before the
                // dialog can change anything.
                param.HasHyperLinkOld = nodeBase.BlHasHyperlink;
                param.NodeID = nodeBase.ID;
                param.NodeType = nodeBase.SwNodeType; 
                if (nodeBase.HyperLink != null)
                {
                    param.StrTitleOld = nodeBase.HyperLink.StrTitle;
                    param.SwLinkTypeOld = nodeBase.HyperLink.SwLinkType;
                    var localFileLink = nodeBase.HyperLink as SWLocalFileLink;
                    if (localFileLink != null)
                    {
                        param.StrLocalFileOld = localFileLink.StrLocalFile;
                    }
                    else
                    {
                        var urlLink = nodeBase.HyperLink as SWUrlLink;
                        if (urlLink != null)
                        {
                            param.StrUrlOld = urlLink.StrUrl;
                        }
                        else
                        {
                            var pageLink = nodeBase.HyperLink as SWPageLink;
                            if (pageLink != null)
                            {
                                param.IntPageIndexOld = pageLink.IntPageIndex;
                            }
                            else
                            {
                                var toolsLink = nodeBase.HyperLink as SWToolsLink;
                                if (toolsLink != null)
                                {
                                    param.OldToolsType = toolsLink.ToolsType;
                                }
                            }
                        }
                    }
                }

                // The dialog starts from the existing link, or from an empty SWBaseLink when there
                // is none. A null result means it was cancelled, and nothing is changed or
                // recorded.
                var link = InitHyperlinksDialog(nodeBase.HyperLink ?? new SWBaseLink());
                if (link == null)
                    return;
                nodeBase.HyperLink = link;
                nodeBase.BlHasHyperlink = true;

                param.HasHyperLinkNew = nodeBase.BlHasHyperlink;
                param.StrTitleNew = nodeBase.HyperLink.StrTitle;
                param.SwLinkTypeNew = nodeBase.HyperLink.SwLinkType;
                // The new link's fields are read with the same ordered type checks as the old
                // ones, so each pair is compared like for like.
                var localFileLinkNew = nodeBase.HyperLink as SWLocalFileLink;
                if (localFileLinkNew != null)
                {
                    param.StrLocalFileNew = localFileLinkNew.StrLocalFile;
                }
                else
                {
                    var urlLink = nodeBase.HyperLink as SWUrlLink;
                    if (urlLink != null)
                    {
                        param.StrUrlNew = urlLink.StrUrl;
                    }
                    else
                    {
                        var pageLink = nodeBase.HyperLink as SWPageLink;
                        if (pageLink != null)
                        {
                            param.IntPageIndexNew = pageLink.IntPageIndex;
                        }
                        else
                        {
                            var toolsLink = nodeBase.HyperLink as SWToolsLink;
                            if (toolsLink != null)
                            {
                                param.NewToolsType = toolsLink.ToolsType;
                            }
                        }
                    }
                }

                // No history is added when the dialog returns a link identical to the old one in
                // every recorded field.
                if (param.HasHyperLinkOld != param.HasHyperLinkNew
                        || param.StrTitleOld != param.StrTitleNew
                        || param.SwLinkTypeOld != param.SwLinkTypeNew
                        || param.StrLocalFileOld != param.StrLocalFileNew
                        || param.StrUrlOld != param.StrUrlNew
                        || param.IntPageIndexOld != param.IntPageIndexNew
                        || param.OldToolsType != param.NewToolsType)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new List<OperaterParamBase>() { param });
                }
            }
        }

        /// <summary>
        /// 增减字段的缩进
        /// </summary>
        public override void SetContentIndent(bool isIncrease)
        {
            // The indent step goes one level up or down through SetDocument, so only nodes whose
            // XML changed are recorded.
            SetDocument(a =>
                            {
                                if (isIncrease)
                                {
                                    a.Editor.IncreaseIndent();
                                }
                                else
                                {
                                    a.Editor.DecreaseIndent();
                                }
                            });
        }

        /// <summary>
        /// 以根据节点的右边水平左对齐
        /// </summary>
        /// <param name="x"></param>
        public override void SetLeftAlignment(double x)
        {
            // The thickness from the tree offsets the item position so that its inner edge, not
            // its outer box, lines up: x 100 with Left 20 gives DblX 80.
            Thickness t = TreeBase.GetThickness();
            SwElement.DblX = x - (t.Left);
        }

        public override void SetRightAlignment(double x)
        {
            Thickness t = TreeBase.GetThickness();
            // For example, x 500, width 200 and Right 20 give DblX 320, so the box ends at 520 and
            // the inner right edge sits at x.
            SwElement.DblX = x - SwElement.DblWidth + t.Right;
        }

        public override void SetTopAlignment(double y)
        {
            Thickness t = TreeBase.GetThickness();
            // This is the vertical counterpart of the left alignment: the top thickness is
            // subtracted so the inner top edge lands on y.
            SwElement.DblY = y - t.Top;
        }

        public override void SetBottomAlignment(double y)
        {
            Thickness t = TreeBase.GetThickness();
            // For example, y 400, height 100 and Bottom 10 give DblY 310, which places the inner
            // bottom edge at y.
            SwElement.DblY = y - SwElement.DblHeight + t.Bottom;
        }

        #endregion

        #region 比例转换

        public override void ConvertRatio(PageConvertRatioType type)
        {
            // The cases form inverse pairs. SomeWizard subtracts 240 from X and Teacher adds it
            // back. Wizard maps Y 100 to (100+180)*0.75 = 210, and Tape maps 210 back to
            // (210-135)*4/3 = 100; X is likewise scaled by 0.75 and 4/3.
            switch (type)
            {
                case PageConvertRatioType.SomeWizard:
                    SwElement.DblX = SwElement.DblX - 240;
                    break;
                case PageConvertRatioType.Wizard:
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    break;
                case PageConvertRatioType.Teacher:
                    SwElement.DblX = SwElement.DblX + 240;
                    break;
                case PageConvertRatioType.Tape:
                    SwElement.DblX = SwElement.DblX * 4 / 3;
                    SwElement.DblY = (SwElement.DblY - 135) * 4 / 3;
                    break;
                default:
                    break;
            }

        }


        #endregion

        private void SetDocument(Action<NodeBase> action)
        {
            try
            {
                // Clears the shared buffer so that it holds only this command's records.
                historyParam.Clear();
                // This is paired with AddDocumentChangedHandler in the finally block, so the
                // handler is attached again even if an editor action throws.
                RemoveDocumentChangedHandler();

                Selection.ForEach(nodeBase =>
                {
                    // The XML is taken before and after the action. A node whose document is
                    // unchanged, such as one already bold, gets no record and its model text is
                    // left as it is.
                    var documentOld = nodeBase.Editor.GetDocumentXmlString();
                    action(nodeBase);
                    var documentNew = nodeBase.Editor.GetDocumentXmlString();
                    if (documentOld == documentNew)
                        return;

                    // The model text is updated right away so that it matches the editor without
                    // waiting for a document-changed callback.
                    nodeBase.SwMapTreeNode.SwText.StrDocument = documentNew;
                    var param = new MapTreeDocumentOperaterParam();
                    param.ID = SwElement.ID;
                    param.Type = SwElement.SwElementType;

                    param.NodeID = nodeBase.SwMapTreeNode.ID;
                    param.Direction = nodeBase.SwMapTreeNode.SwDirection;
                    param.OldDocument = documentOld;
                    param.NewDocument = documentNew;
                    historyParam.Add(param);
                });

                // The records are handed to the designer view model rather than straight to
                // HistoryHelper. The list can be empty when no node changed.
                ServiceRegistry.DesignerVM.AddTextOprHistoryParam(historyParam);
            }
            finally
            {
                AddDocumentChangedHandler();
            }
        }

        public void AddSelection(NodeBase nodeBase)
        {
            TreeBase.SelectionService.AddSelection(nodeBase);
        }

        public bool IsSelectedRootNode()
        {
            // True when any selected node is the root.
            return TreeBase.Selection.Count(o => o.SwMapTreeNode.SwNodeType == SWNodeType.SWNodeRoot) > 0;
        }

        internal void SetNodeContent(Guid nodeID, SWDirection direction, string document)
        {
            // The node's content is set inside the same detach and reattach pair that SetDocument
            // uses. Unlike SetDocument, there is no finally block, so an exception here leaves the
            // handler detached.
            RemoveDocumentChangedHandler();
            TreeBase.SetNodeContent(nodeID, direction, document);
            AddDocumentChangedHandler();
        }

        #region 遮罩

        public virtual void ShowHideMaskShadeLayer(bool isShow)
        {
            // Returns at once when nothing is selected in the tree.
            if (!AllSelection.Any())
                return;
            Visibility visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            List<OperaterParamBase> param = new List<OperaterParamBase>();
            foreach (var selection in AllSelection)
            {
                // Only nodes whose shade differs from the target are changed and recorded. With
                // three selected nodes, one already visible, showing yields two records; if none
                // differ, nothing is added.
                if (selection.SwNode.ShadeVisibility != visibility)
                {
                    var p = new NodeMaskShadeVisibilityOprParam
                    {
                        ID = SwElement.ID,
                        Type = SwElement.SwElementType,
                        NodeID = selection.SwNode.ID,
                        OldShadeVisibility = selection.SwNode.ShadeVisibility,
                        NewShadeVisibility = visibility
                    };
                    param.Add(p);
                    selection.SwNode.ShadeVisibility = visibility;
                }
            }
            if (param.Any())
                ServiceRegistry.HistoryHelper.AddHistory(param);
        }
        #endregion

        private void TreeBase_MaskShadeRemovedEvent(NodeBase nodeBase)
        {
            // The old and new values are fixed at visible and collapsed, because the event is
            // raised only when a shown mask is removed.
            NodeMaskShadeVisibilityOprParam p = new NodeMaskShadeVisibilityOprParam
            {
                ID = SwElement.ID,
                Type = SwElement.SwElementType,
                NodeID = nodeBase.SwNode.ID,
                OldShadeVisibility = Visibility.Visible,
                NewShadeVisibility = Visibility.Collapsed
            };
            ServiceRegistry.HistoryHelper.AddHistory(p);
        }

        //打开超链接
        private void TreeBase_OpenHyperlinksEvent(SWNodeBase swNodeBase)
        {
            // Opening a link is sent to the static designer command; it changes nothing in the
            // model, so no history is recorded.
            BribeRex.ViewModels.Core.DesignerVM.OpenHyperlinkCommand.Execute(swNodeBase);
        }
    }
}
