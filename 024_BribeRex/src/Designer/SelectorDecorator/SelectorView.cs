/*
 * Draws one selection frame and a side toolbar over a set of selected canvas items, and turns
 * touch drags on that frame into one grouped move, resize or rotate that is written to the undo
 * history. Show filters the items, then InitElementSelector adds the frame and the toolbar, styles
 * the frame and places both. UpdateSelectorTools decides which toolbar buttons appear by
 * intersecting per-element-type flag dictionaries. During a drag, OnManipulationStarting groups
 * the selection into a temporary item and snapshots each item's old geometry, OnManipulationDelta
 * feeds the ManipulationService stored for that group, and OnManipulationCompleted ungroups, fills
 * in the new geometry, refits the frame through Show and records history. LstSelectedItem,
 * selectorGroupsItem, historyParams and dictManipulation carry state from one of these steps to
 * the next.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Converters;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// A Canvas whose children are the selection frame and the toolbar. Show rebuilds those
    /// children each time, and Close empties them and hands decoration back to the individual
    /// items.
    /// </summary>
    public class SelectorView : Canvas
    {
        /// <summary>
        /// 设置画布时传入的值，selectorView.Show方法的参数
        /// </summary>
        List<DesignerItem> LstSelectedItem { get; set; }

        /// <summary>
        /// 选框空间，拉选画布元素时用于适配大小
        /// </summary>
        private ElementSelector elementSelector;

        /// <summary>
        /// 工具条，画布元素右侧显示的隐藏按钮集合
        /// </summary>
        private SelectorTools selectorTools;

        /// <summary>
        /// 设计画布
        /// </summary>
        private DesignerCanvas designerCanvas;

        /// <summary>
        /// 选择元素临时组合元素
        /// </summary>
        private GroupsItem selectorGroupsItem;

        /// <summary>
        /// Manipulation是否改变  若改变了Manipulation  则不走mouseup事件
        /// </summary>
        private bool isManipulationChanged;

        public SelectorView()
        {
            // The list instance is created once here. Show then refills it with Clear and AddRange
            // and never assigns a new list, so the object first handed to the ElementSelector
            // constructor is the same one used for the rest of this view's life.
            LstSelectedItem = new List<DesignerItem>();
        }
        /// <summary>
        /// Undo records for the current drag. It holds the old-geometry snapshots added in
        /// OnManipulationStarting plus whatever the ManipulationService returns at completion. It
        /// is cleared at each drag start and again right after the history is written.
        /// </summary>
        List<OperaterParamBase> historyParams = new List<OperaterParamBase>();
        /// <summary>
        /// Maps a temporary group's ID to its ManipulationService. An entry lives from
        /// OnManipulationStarting until the finally block of OnManipulationCompleted. Delta and
        /// Completed act only while the current group's ID is present, so a missing entry makes
        /// both of them do nothing.
        /// </summary>
        Dictionary<Guid, ManipulationService> dictManipulation = new Dictionary<Guid, ManipulationService>();

        /// <summary>
        /// Replaces the selection, clears the canvas children and rebuilds the frame and the
        /// toolbar. OnManipulationCompleted also calls it with the canvas's live selection to refit
        /// the frame after a drag.
        /// </summary>
        public void Show(DesignerCanvas designerCanvas, IEnumerable<DesignerItem> lstSelectedItem)
        {
            // Tree items and game items never take part in the frame, so they are dropped first. A
            // selection made only of them leaves an empty list, and InitElementSelector then adds
            // nothing. ToList materialises the filter before the Clear below, so the result is
            // kept even if the caller passed a sequence built over LstSelectedItem itself.
            var newItems = lstSelectedItem.Where(o => !(o is TreeBaseItem) && !(o is GameItem)).ToList();
            LstSelectedItem.Clear();
            LstSelectedItem.AddRange(newItems);
            this.designerCanvas = designerCanvas;
            // Children is emptied on every call so that InitElementSelector can re-add the frame
            // and the toolbar. The two controls survive in their fields and are reused.
            Children.Clear();

            InitElementSelector();
        }

        /// <summary>
        /// Ends the shared frame. Each item gets its own decorator back (SetSelectorStyle turns
        /// them off for multi-item selections), then the list and the canvas children are emptied.
        /// The frame and toolbar objects stay in their fields and are reused by the next Show.
        /// </summary>
        public void Close()
        {
            if (LstSelectedItem.Count > 0)
            {
                foreach (DesignerItem item in LstSelectedItem)
                {
                    item.ShowDecorator = true;
                }
                LstSelectedItem.Clear();
            }
            if (Children.Count > 0)
            {
                Children.Clear();
            }
        }

        /// <summary>
        /// Marks the frame as busy while a drag runs. IsWorking is the source of the toolbar's
        /// Visibility binding set in SetIsWorkingBinding, so the toolbar reacts through that
        /// binding rather than being touched here. InitElementSelector sets the flag back to false.
        /// </summary>
        public void Hide()
        {
            // The field is null until the first Show with a non-empty selection, because the frame
            // is built only then.
            if (elementSelector != null)
            {
                elementSelector.IsWorking = true;
            }
        }

        /// <summary>
        /// 初始化拉选框，以及隐藏按钮集
        /// 设置拉选框显示，计算拉选框位置，拉选框位置即选择的每个元素边框的最大外接矩形
        /// </summary>
        private void InitElementSelector()
        {
            // Any exception while building the frame is shown through ShowMessageBox with the full
            // ex.ToString() text and is not passed on to the caller of Show.
            try
            {
                // With nothing selected no child is added, so the view stays empty after the
                // Children.Clear in Show.
                if (LstSelectedItem.Count > 0)
                {
                    // The frame is built once from the list and kept. Later calls only change its
                    // flags, size and position.
                    if (elementSelector == null)
                    {
                        elementSelector = new ElementSelector(this, LstSelectedItem);
                    }
                    // false marks the frame as idle. Through the binding this lets the toolbar
                    // return after Hide set the flag during a drag.
                    elementSelector.IsWorking = false;
                    // There is no Contains check here because Show has just cleared Children. WPF
                    // throws if an element already in this collection is added again.
                    Children.Add(elementSelector);

                    if (selectorTools == null)
                    {
                        selectorTools = new SelectorTools();
                    }
                    // Each call gives the toolbar a new view model built from the current list, so
                    // its data context matches the items now framed.
                    selectorTools.DataContext = new SelectorViewToolsVM(LstSelectedItem);
                    // Rebinding on every call also restores the Visibility binding if
                    // SetSelectorLocation had replaced it with a direct Collapsed value.
                    SetIsWorkingBinding();
                    // This check prevents adding the toolbar twice, which the Panel's Children
                    // collection would reject with an exception.
                    if (!Children.Contains(selectorTools))
                    {
                        Children.Add(selectorTools);
                    }

                    //设置拉选框样式
                    SetSelectorStyle();
                    //设置拉选框位置
                    SetSelectorLocation();
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to the message box here; the
                // manipulation handlers below show only ex.Message.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }
        /// <summary>
        /// 将拉选框按钮集的显示与否，与拉选框的业务属性IsWorking绑定
        /// </summary>
        private void SetIsWorkingBinding()
        {
            // The toolbar's Visibility is driven by the frame's IsWorking value through
            // BoolToVisibilityConverter, with "invert" as the converter parameter. Hide and
            // InitElementSelector can therefore switch the toolbar by flipping that one flag.
            Binding binding = new Binding();
            binding.Source = elementSelector;
            binding.Path = new PropertyPath("IsWorking");
            binding.Converter = new BoolToVisibilityConverter();
            binding.ConverterParameter = "invert";
            // Canvas.VisibilityProperty resolves to the inherited UIElement.VisibilityProperty. A
            // later direct assignment to selectorTools.Visibility, as SetSelectorLocation makes
            // when no button is visible, replaces this binding until it is set again.
            BindingOperations.SetBinding(selectorTools, Canvas.VisibilityProperty, binding);
        }

        #region Overrides

        /// <summary>
        /// Begins a touch drag on the frame. In student mode with a clonable, unlocked selection it
        /// hands the drag to MoveCloneHelper. Otherwise it wraps the selected items in a temporary
        /// group, records their old geometry in historyParams and starts a ManipulationService for
        /// that group.
        /// </summary>
        protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            // Both are reset for each drag. Completed then writes history only when a delta
            // arrived during this drag, and snapshots from a previous drag never mix in.
            isManipulationChanged = false;
            historyParams.Clear();
            try
            {
                // Starts true and stays true only if every non-temporary item in the canvas's live
                // selection is unlocked and marked IsClone. An empty or temporary-only selection
                // also leaves it true.
                bool canCloneHide = true;
                // This reads the canvas's live selection, not LstSelectedItem, so tree and game
                // items filtered out by Show still count in this check.
                foreach (var item in ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>())
                {
                    if (!item.IsTempItem)
                    {
                        if (item.SwElement.IsLock || !item.SwElement.IsClone)
                        {
                            canCloneHide = false;
                            break;
                        }
                    }
                }
                // In student mode a clonable selection is dragged by MoveCloneHelper. Returning
                // here creates no group and no ManipulationService, and Delta and Completed do
                // nothing while MoveCloneHelper.Instance.OnClone is true.
                if (canCloneHide && StartupManager.Instance.Mode == AppStartupMode.Student)
                {
                    MoveCloneHelper.Instance.MoveType = TouchType.Touch;
                    MoveCloneHelper.Instance.DragStart(this);
                    return;
                }

                // The ManipulationService drives this temporary group, and each item's geometry is
                // read back from its SwElement after UnGroupByItem at completion. A null group
                // skips the whole drag setup, leaving no dictionary entry for Delta and Completed
                // to use.
                selectorGroupsItem = DesignerVM.GroupSelectedItems();
                if (selectorGroupsItem != null)
                {
                    // The group is flagged temporary, so the Clone check above,
                    // UpdateSelectorTools and SetG3DBtnVisibilityByFrustumStatus all leave it out
                    // of their counts.
                    selectorGroupsItem.IsTempItem = true;
                    //设置OperaterParamBase
                    foreach (var item in LstSelectedItem)
                    {
                        if (item is PenStrokeItem)
                        {
                            // Pen strokes store their stylus points as JSON along with bounds and
                            // rotation, so the undo record holds the point list from before the
                            // drag. The New* fields are filled only in OnManipulationCompleted,
                            // and only when a delta occurred.
                            SWStrokeBoundsOperaterParam strokeParam = new SWStrokeBoundsOperaterParam()
                            {
                                ID = item.ID,
                                Type = item.SwElement.SwElementType,

                                OldX = item.SwElement.DblX,
                                OldY = item.SwElement.DblY,
                                OldWidth = item.SwElement.DblWidth,
                                OldHeight = item.SwElement.DblHeight,
                                OldRotate = item.SwElement.DblRotate,
                                OldStylusPoints = JsonHelper.ToJson((item.SwElement as SWStroke).StylusPoints)
                            };
                            historyParams.Add(strokeParam);
                        }
                        else if (item is LineSegmentItem)
                        {

                        }
                        else
                        {
                            // Items that are neither pen strokes nor line segments get a
                            // MoveResizeRotate snapshot tagged as Move. The line-segment branch
                            // just above records nothing, so a line segment reaches history only
                            // through what the ManipulationService returns.
                            MoveResizeRotateOperaterParam mrrParam = new MoveResizeRotateOperaterParam()
                            {
                                ID = item.ID,
                                Type = item.SwElement.SwElementType,
                                Action = SWOperationAction.Move,

                                DblLocationXOld = item.SwElement.DblX,
                                DblLocationYOld = item.SwElement.DblY,
                                DblWidthOld = item.SwElement.DblWidth,
                                DblHeightOld = item.SwElement.DblHeight,
                                RotateAngelOld = item.SwElement.DblRotate
                            };
                            historyParams.Add(mrrParam);
                        }
                    }

                    //选择元素临时组合元素
                    ServiceRegistry.SelectionService.AddToSelection(selectorGroupsItem);

                    //初始化ManipulationService 开始拖动和缩放
                    ManipulationService manipulationService = new ManipulationService();
                    manipulationService.ManipulationStarting(designerCanvas, selectorGroupsItem, e);
                    // The service gets the canvas saved by Show and the temporary group. It is
                    // stored under the group's ID so Delta and Completed can find it.
                    // Dictionary.Add throws ArgumentException if that ID is already present, and
                    // the catch below then reports it.
                    dictManipulation.Add(selectorGroupsItem.ID, manipulationService);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed. The drag then goes on with whatever state
                // existed before the exception, and Delta and Completed act only if the dictionary
                // entry was added.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Forwards each touch delta to the group's ManipulationService. Every forwarded delta
        /// marks the drag as changed and calls Hide, which only sets IsWorking and so repeats the
        /// same assignment after the first delta.
        /// </summary>
        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            try
            {
                // Clone drags are handled by MoveCloneHelper, so this view leaves their deltas
                // alone.
                if (MoveCloneHelper.Instance.OnClone) return;
                if (selectorGroupsItem != null)
                {
                    // No entry means OnManipulationStarting created no service (the clone path, a
                    // null group or an exception), so the delta is ignored.
                    if (dictManipulation.ContainsKey(selectorGroupsItem.ID))
                    {
                        dictManipulation[selectorGroupsItem.ID].ManipulationDelta(e);
                        isManipulationChanged = true;
                        Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Finishes the drag. It collects the service's own history records and ungroups the
        /// temporary group. Only if some delta arrived does it complete each item's snapshot with
        /// its new geometry, refit the frame to the live selection and write one history entry for
        /// the whole batch. The finally block runs on every path.
        /// </summary>
        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            try
            {
                // A return inside try still runs the finally block below. A clone drag therefore
                // also resets isManipulationChanged and calls ReleaseAllTempItem; with no group
                // assigned on that path, the dictionary cleanup has nothing to remove.
                if (MoveCloneHelper.Instance.OnClone) return;
                if (selectorGroupsItem != null)
                {
                    if (dictManipulation.ContainsKey(selectorGroupsItem.ID))
                    {
                        // The service's records are appended after the snapshots. For the same ID,
                        // FirstOrDefault below therefore finds the item's own snapshot before any
                        // service record.
                        List<OperaterParamBase> paramLst = dictManipulation[selectorGroupsItem.ID].ManipulationCompleted(e);
                        // A null or empty result adds nothing, and the snapshots from the start
                        // remain in the list.
                        if (paramLst!=null && paramLst.Any())
                        {
                            historyParams.AddRange(paramLst);
                        }
                        // The group is ungrouped whether or not anything moved, so a tap without
                        // deltas also removes it. The new values below are read only after this
                        // call.
                        DesignerVM.UnGroupByItem(selectorGroupsItem);
                        // A tap or press with no delta gets no new values, no refit and no history
                        // entry. The untouched snapshots are discarded at the next drag start.
                        if (isManipulationChanged)
                        {
                            foreach (DesignerItem item in LstSelectedItem)
                            {
                                if (item is PenStrokeItem)
                                {
                                    // Records are matched by item ID. The as-cast gives null when
                                    // the first record with that ID is of another type, and the
                                    // item is then skipped.
                                    SWStrokeBoundsOperaterParam strokeParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as SWStrokeBoundsOperaterParam;
                                    if (strokeParam != null)
                                    {
                                        strokeParam.NewX = item.SwElement.DblX;
                                        strokeParam.NewY = item.SwElement.DblY;
                                        strokeParam.NewWidth = item.SwElement.DblWidth;
                                        strokeParam.NewHeight = item.SwElement.DblHeight;
                                        strokeParam.NewRotate = item.SwElement.DblRotate;
                                        // The point list is serialised again after the drag.
                                        // Together with OldStylusPoints from the start, the record
                                        // holds both point sets.
                                        strokeParam.NewStylusPoints = JsonHelper.ToJson((item.SwElement as SWStroke).StylusPoints);
                                    }
                                }
                                else
                                {
                                    // Line segments, which got no snapshot, also come here. They
                                    // are filled only if a MoveResizeRotate record for their ID
                                    // came back from the service.
                                    MoveResizeRotateOperaterParam mrrParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                                    if (mrrParam != null)
                                    {
                                        mrrParam.DblLocationXNew = item.SwElement.DblX;
                                        mrrParam.DblLocationYNew = item.SwElement.DblY;
                                        mrrParam.DblWidthNew = item.SwElement.DblWidth;
                                        mrrParam.DblHeightNew = item.SwElement.DblHeight;
                                        mrrParam.RotateAngelNew = item.SwElement.DblRotate;
                                        // IsMovedOld and IsMovedNew bracket the OnDragCompleted
                                        // call. The element's IsMoved flag is read before the item
                                        // handles drag completion and again after it, so the
                                        // record captures any change that call makes.
                                        mrrParam.IsMovedOld = item.SwElement.IsMoved;
                                        // The condition reads the record's IsMoved, not the
                                        // element's, and OnDragCompleted runs only when it is
                                        // true.
                                        if (mrrParam.IsMoved)
                                        {
                                            item.OnDragCompleted();
                                        }
                                        mrrParam.IsMovedNew = item.SwElement.IsMoved;
                                    }
                                }
                            }
                            //拉选框大小适应拉选的画布元素大小
                            Show(designerCanvas, ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>());
                            //如果画布元素有改变，则添加历史记录
                            if (historyParams.Count > 0)
                            {
                                // All records of this drag go in as one AddHistory call, and the
                                // list is then emptied for the next drag. Just before this, Show
                                // refitted the frame from the canvas's live selection, which also
                                // reset LstSelectedItem and rebuilt the toolbar.
                                ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                                historyParams.Clear();
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return;
            }
            finally
            {
                // Cleanup runs on every exit path. The changed flag is reset, ReleaseAllTempItem
                // is called on the canvas, and the group's service is dropped so the next drag
                // starts with a new entry.
                isManipulationChanged = false;
                ServiceRegistry.DesignerCanvas.ReleaseAllTempItem();
                if (selectorGroupsItem != null)
                {
                    // The entry is removed by ID and the group field is nulled together, so
                    // dictManipulation holds no service for a group this view no longer tracks.
                    // Remove on an absent key just returns false.
                    dictManipulation.Remove(selectorGroupsItem.ID);
                    selectorGroupsItem = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// 设置拉选框样式
        /// </summary>
        public void SetSelectorStyle()
        {
            // Sets the frame's handles from the selection. A single item decides alone through its
            // AllowResize and AllowRotate, its line type and its kind. For several items, resize
            // and rotate stay on only if every item allows them, each item's own decorator is
            // turned off, and the move handle depends on how the items sit in groups.
            bool allowResize = true;
            bool allowRotate = true;
            // The frame decorator is reset to shown on every call; only the single-item arrow-line
            // and plain-line-segment case turns it off.
            elementSelector.ShowDecorator = true;
            //如果选择了一个元素，如直线、闭合图形、文字
            //则设置隐藏拉选框
            if (LstSelectedItem.Count == 1)
            {
                // On this single-item path the item's own ShowDecorator is left unchanged; only
                // the multi-item loop below turns item decorators off.
                DesignerItem item = LstSelectedItem[0];
                allowResize = item.AllowResize;
                allowRotate = item.AllowRotate;

                bool showMove = false;
                // && binds tighter than ||, so this reads: an arrow line, a teaching arrow line,
                // or a LineSegmentItem without sub lines. A line segment that has sub lines falls
                // through and keeps the frame decorator.
                if (item is ArrowLineItem || item is TeachingArrowLineItem || (item as LineSegmentItem) != null && !(item as LineSegmentItem).HasSubLine)
                {
                    elementSelector.ShowDecorator = false;
                }
                else if (item is PenStrokeItem || item is AngularItem || item is ArcItem)
                {
                    showMove = true;
                }
                elementSelector.ShowMove = showMove;
                elementSelector.AllowRotate = allowRotate;
                elementSelector.AllowResize = allowResize;
                // The return skips the group analysis below, which applies only to multi-item
                // selections.
                return;
            }

            // For several items the move handle is shown unless exactly one root group (ParentID
            // empty) is selected and every other root-level item is that group itself.
            bool showMoveHandle = false;
            //父类ID，只有当拉选的元素只有一个画布的时候才设置父类ID
            Guid parentId = Guid.Empty;
            // A root group is a group with no parent. Count() and First() each enumerate this
            // query over the list as it stands now.
            IEnumerable<GroupsItem> lstRootGroup = LstSelectedItem.OfType<GroupsItem>().Where(o => o.ParentID == Guid.Empty);
            // Example: a root group G plus its children (whose ParentID is G.ID) gives one root
            // group, so parentId = G.ID and no move handle. Two root groups, or none, show the
            // handle at once.
            if (lstRootGroup.Count() == 1)
            {
                parentId = lstRootGroup.First().ID;
            }
            else
            {
                showMoveHandle = true;
            }
            foreach (var item in LstSelectedItem)
            {
                // Any item that cannot resize or rotate turns that handle off for the whole frame.
                // For example, a shape selected together with an item whose CanRotateItem is false
                // gets no rotate handle.
                if (!item.CanResizeItem)
                {
                    allowResize = false;
                }

                if (!item.CanRotateItem)
                {
                    allowRotate = false;
                }
                item.ShowDecorator = false;//不显示画布上的编辑框   用拉选框代替

                // A root-level item other than the single root group, such as a loose shape
                // selected together with group G, means the selection is more than one group, so
                // the move handle is shown.
                if (parentId != Guid.Empty && item.ID != parentId && item.ParentID == Guid.Empty && !showMoveHandle)
                {
                    showMoveHandle = true;
                }
            }
            elementSelector.ShowMove = showMoveHandle;
            elementSelector.AllowRotate = allowRotate;
            elementSelector.AllowResize = allowResize;
        }


        /// <summary>
        /// 设置选择器的位置，以及选择器按钮集的位置
        /// </summary>
        public void SetSelectorLocation()
        {
            //设置拉选框位置为拉选的画布元素的最大外接矩形
            Rect boundRectangle = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(LstSelectedItem);
            // The frame takes the size of the bounding rectangle of all selected items, as
            // computed by the canvas, and its top-left corner goes to that rectangle's top-left
            // below.
            elementSelector.Width = boundRectangle.Width;
            elementSelector.Height = boundRectangle.Height;
            // Clearing RenderTransform drops any transform left on the frame, so Width, Height and
            // the Canvas offsets alone now decide its on-screen box.
            elementSelector.RenderTransform = null;
            Canvas.SetLeft(elementSelector, boundRectangle.Left);
            Canvas.SetTop(elementSelector, boundRectangle.Top);
            //设置选择器按钮集的新的位置，并且返回按钮集的数量
            int number = UpdateSelectorTools();
            // With no visible button the toolbar is collapsed directly. This assignment replaces
            // the IsWorking binding until InitElementSelector binds it again.
            if (number == 0)
            {
                selectorTools.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Otherwise the button count sets the toolbar's height and its position beside the
                // frame.
                SetSelectorToolsLocation(number);
            }
        }

        /// <summary>
        /// Places the toolbar beside the frame. A non-zero number resizes it to 54 per visible
        /// button plus 40. The default 0 keeps the current Height, so a caller that only needs to
        /// reposition can pass nothing.
        /// </summary>
        public void SetSelectorToolsLocation(int number = 0)
        {
            if (number != 0)
            {
                // Example: 3 visible buttons give 54 * 3 + 40 = 202.
                selectorTools.Height = 54 * number + 40;
            }

            //拉选框按钮集显示在最靠右的画布元素的右喇
            double left = Canvas.GetLeft(elementSelector) + elementSelector.Width;
            // This centres the toolbar vertically on the frame. Example: frame top 100, frame
            // height 100 and toolbar height 202 give top = 100 - (202 - 100) / 2 = 49, so both
            // centres sit at 150.
            double top = Canvas.GetTop(elementSelector) - (selectorTools.Height - elementSelector.Height) / 2;

            // If the toolbar would run past the screen width on the right, it moves to the left of
            // the frame instead. ActualWidth comes from the last layout pass; a toolbar not yet
            // measured reports 0 and never moves to the left.
            if (left + selectorTools.ActualWidth > ScreenHelper.Instance.ScreenWidth)
            {
                left = Canvas.GetLeft(elementSelector) - selectorTools.ActualWidth;
            }

            Canvas.SetLeft(selectorTools, left);
            Canvas.SetTop(selectorTools, top);

        }
        /// <summary>
        /// 更新按钮集，根据不同的元素加载的按钮集不同，如元素被锁定，则不存在任何按钮，等于按钮集没有加载
        /// 如果选择的画布元素包含多种类型，则加载按钮集的交集
        /// </summary>
        /// <returns></returns>
        public int UpdateSelectorTools()
        {
            // Works in three stages. First every button is collapsed. Then one visibility flag per
            // tool is computed as the AND, over all non-temporary selected items, of their
            // per-type flags. Finally the buttons whose flag survived are shown and counted.
            // SetSelectorLocation uses the count for the toolbar height, or collapses the toolbar
            // when it is 0.
            InitViewStatus();
            //初始化显示按钮
            Dictionary<SelectorViewTool, bool> dictionary = GetToolsDictionaryByType();
            // Starts from the defaults (no element: every flag true, except Clone outside student
            // mode) and narrows them item by item. Example: a table plus a pen stroke keeps Delete
            // (true for both) but loses Color (false for the stroke) and Border (false for both).
            // Temporary items such as the drag group are skipped, and if every item is temporary
            // the defaults stand.
            foreach (var item in LstSelectedItem.Where(s => !s.IsTempItem))
            {
                //获取不同类型的画布元素，加载的按钮集
                Dictionary<SelectorViewTool, bool> dictionarytemp = GetToolsDictionaryByType(item.SwElement);
                // Each flag is ANDed on its own, so a button survives only when every item's type
                // allows it. These lines cover all 21 keys of the dictionary.
                dictionary[SelectorViewTool.Border] = dictionary[SelectorViewTool.Border] && dictionarytemp[SelectorViewTool.Border];
                dictionary[SelectorViewTool.Clone] = dictionary[SelectorViewTool.Clone] && dictionarytemp[SelectorViewTool.Clone];
                dictionary[SelectorViewTool.Color] = dictionary[SelectorViewTool.Color] && dictionarytemp[SelectorViewTool.Color];
                dictionary[SelectorViewTool.Delete] = dictionary[SelectorViewTool.Delete] && dictionarytemp[SelectorViewTool.Delete];
                dictionary[SelectorViewTool.Fill] = dictionary[SelectorViewTool.Fill] && dictionarytemp[SelectorViewTool.Fill];
                dictionary[SelectorViewTool.Topmost] = dictionary[SelectorViewTool.Topmost] && dictionarytemp[SelectorViewTool.Topmost];
                dictionary[SelectorViewTool.Handwrite] = dictionary[SelectorViewTool.Handwrite] && dictionarytemp[SelectorViewTool.Handwrite];
                dictionary[SelectorViewTool.PolygonSetPoint] = dictionary[SelectorViewTool.PolygonSetPoint] && dictionarytemp[SelectorViewTool.PolygonSetPoint];
                dictionary[SelectorViewTool.EditGeometryCircle] = dictionary[SelectorViewTool.EditGeometryCircle] && dictionarytemp[SelectorViewTool.EditGeometryCircle];
                dictionary[SelectorViewTool.SetGeometryCircleAngle] = dictionary[SelectorViewTool.SetGeometryCircleAngle] && dictionarytemp[SelectorViewTool.SetGeometryCircleAngle];
                dictionary[SelectorViewTool.SetGeometryCircleRadius] = dictionary[SelectorViewTool.SetGeometryCircleRadius] && dictionarytemp[SelectorViewTool.SetGeometryCircleRadius];
                dictionary[SelectorViewTool.EditChemistyFormula] = dictionary[SelectorViewTool.EditChemistyFormula] && dictionarytemp[SelectorViewTool.EditChemistyFormula];
                dictionary[SelectorViewTool.AdjustLineSegmentPoints] = dictionary[SelectorViewTool.AdjustLineSegmentPoints] && dictionarytemp[SelectorViewTool.AdjustLineSegmentPoints];
                dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] && dictionarytemp[SelectorViewTool.SetLineSegmentHeadTailStyle];
                dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = dictionary[SelectorViewTool.SetLineSegmentDottedStyle] && dictionarytemp[SelectorViewTool.SetLineSegmentDottedStyle];

                dictionary[SelectorViewTool.AdjustG3DSize] = dictionary[SelectorViewTool.AdjustG3DSize] && dictionarytemp[SelectorViewTool.AdjustG3DSize];
                dictionary[SelectorViewTool.ExpandG3D] = dictionary[SelectorViewTool.ExpandG3D] && dictionarytemp[SelectorViewTool.ExpandG3D];
                dictionary[SelectorViewTool.FillG3DSurface] = dictionary[SelectorViewTool.FillG3DSurface] && dictionarytemp[SelectorViewTool.FillG3DSurface];
                dictionary[SelectorViewTool.PackG3D] = dictionary[SelectorViewTool.PackG3D] && dictionarytemp[SelectorViewTool.PackG3D];
                dictionary[SelectorViewTool.RotateG3D] = dictionary[SelectorViewTool.RotateG3D] && dictionarytemp[SelectorViewTool.RotateG3D];
                dictionary[SelectorViewTool.SetG3DFrustumRadius] = dictionary[SelectorViewTool.SetG3DFrustumRadius] && dictionarytemp[SelectorViewTool.SetG3DFrustumRadius];
            }
            //如果操作为线线调整，如果拉选的元素有两个，设置线段调整按钮不显示
            if (dictionary[SelectorViewTool.AdjustLineSegmentPoints] && LstSelectedItem.Count > 1)
            {
                // Point adjustment is a single-item tool. Even if every selected item is a line
                // that allows it, selecting more than one turns it off.
                dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;
            }
            //如果是组合元素，则保留底回调整按钮显示
            if (dictionary[SelectorViewTool.FillG3DSurface])
            {
                // This runs only when FillG3DSurface is still on, which needs every non-temporary
                // item's type to allow it. CheckGeometry3DSetting then settles the remaining 3D
                // flags for one or several 3D items.
                CheckGeometry3DSetting(LstSelectedItem.Where(s => !s.IsTempItem).ToList(), dictionary);
            }

            // rteLine is made visible once more than three flags are still true. The count is
            // taken before the geometry-circle checks below, so it can include flags whose buttons
            // end up hidden.
            if (dictionary.Count(a => a.Value) > 3)
            {
                selectorTools.rteLine.Visibility = Visibility.Visible;
            }

            // number counts each button actually made visible. SetSelectorToolsLocation turns it
            // into the toolbar height.
            int number = 0;
            if (dictionary[SelectorViewTool.Border])
            {
                selectorTools.btnBorder.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Clone])
            {
                selectorTools.btnClone.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Color])
            {
                selectorTools.btnColor.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Delete])
            {
                selectorTools.btnDelete.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Fill])
            {
                selectorTools.btnFill.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Topmost])
            {
                selectorTools.btnTopmost.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.Handwrite])
            {
                selectorTools.btnHandWrite.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.PolygonSetPoint])
            {
                selectorTools.btnPolygonSetPoint.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.EditChemistyFormula])
            {
                selectorTools.btnEditChemistryFormula.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.AdjustLineSegmentPoints])
            {
                selectorTools.btnLineSegmentSetPoint.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle])
            {
                selectorTools.btnLineSegmentHeadTailStyle.Visibility = Visibility.Visible;
                ++number;
            }

            if (dictionary[SelectorViewTool.SetLineSegmentDottedStyle])
            {
                selectorTools.btnLineSegmentDottedStyle.Visibility = Visibility.Visible;
                ++number;
            }
            // The six 3D buttons follow the same one-flag-one-button pattern. Their flags were
            // already reshaped by CheckGeometry3DSetting and SetG3DBtnVisibilityByFrustumStatus.
            if (dictionary[SelectorViewTool.AdjustG3DSize])
            {
                selectorTools.btnAdjustG3DSize.Visibility = Visibility.Visible;
                ++number;
            }
            if (dictionary[SelectorViewTool.ExpandG3D])
            {
                selectorTools.btnExpandG3D.Visibility = Visibility.Visible;
                ++number;
            }
            if (dictionary[SelectorViewTool.FillG3DSurface])
            {
                selectorTools.btnFillG3DSurface.Visibility = Visibility.Visible;
                ++number;
            }
            if (dictionary[SelectorViewTool.PackG3D])
            {
                selectorTools.btnPackG3d.Visibility = Visibility.Visible;
                ++number;
            }
            if (dictionary[SelectorViewTool.RotateG3D])
            {
                selectorTools.btnRotateG3D.Visibility = Visibility.Visible;
                ++number;
            }
            if (dictionary[SelectorViewTool.SetG3DFrustumRadius])
            {
                selectorTools.btnSetG3dFrustumRadius.Visibility = Visibility.Visible;
                ++number;
            }

            // The circle tools need more than the flag: a single selected GeometryCircleItem whose
            // circle type is Protractor. The edit button also needs more than one circle in
            // CircleList, or exactly one whose Angle is within 0.01 of 361.
            if (dictionary[SelectorViewTool.EditGeometryCircle] && LstSelectedItem.Count == 1)
            {
                GeometryCircleItem geometryCircleItem = LstSelectedItem[0] as GeometryCircleItem;
                if (geometryCircleItem != null)
                {
                    SWGeometryCircle swGeometryCircle = geometryCircleItem.SwElement as SWGeometryCircle;
                    if (swGeometryCircle.GeeometryCircleType == GeometryCircleType.Protractor)
                    {
                        if (swGeometryCircle.CircleList.Count > 1 || (swGeometryCircle.CircleList.Count == 1 && Math.Abs(swGeometryCircle.CircleList[0].Angle - 361d) < 0.01))
                        {
                            selectorTools.btnEditGeometryCircle.Visibility = Visibility.Visible;
                            ++number;
                        }
                    }
                }
            }

            // The flag survives only if each selected item's type leaves it on. The button then
            // needs the first selected item to be a protractor-type GeometryCircleItem with
            // exactly one circle.
            if (dictionary[SelectorViewTool.SetGeometryCircleAngle])
            {
                GeometryCircleItem geometryCircleItem = LstSelectedItem[0] as GeometryCircleItem;
                if (geometryCircleItem != null)
                {
                    SWGeometryCircle swGeometryCircle = geometryCircleItem.SwElement as SWGeometryCircle;
                    if (swGeometryCircle.GeeometryCircleType == GeometryCircleType.Protractor && swGeometryCircle.CircleList.Count == 1)
                    {
                        selectorTools.btnSetGeometryCircleAngle.Visibility = Visibility.Visible;
                        ++number;
                    }
                }
            }

            // The radius toggle is for compasses-type circles. ChemistryFormula elements also
            // leave this flag on, but the GeometryCircleItem cast filters them out here.
            if (dictionary[SelectorViewTool.SetGeometryCircleRadius])
            {
                GeometryCircleItem geometryCircleItem = LstSelectedItem[0] as GeometryCircleItem;
                if (geometryCircleItem != null)
                {
                    SWGeometryCircle swGeometryCircle = geometryCircleItem.SwElement as SWGeometryCircle;
                    if (swGeometryCircle.GeeometryCircleType == GeometryCircleType.Compasses)
                    {
                        selectorTools.tbSetCompassesCircleRadius.Visibility = Visibility.Visible;
                        var circles = swGeometryCircle.CircleList;
                        // The toggle's checked state copies the single circle's
                        // BlSetCompassesCircleRadius. With zero or several circles it starts
                        // unchecked.
                        selectorTools.tbSetCompassesCircleRadius.IsChecked = circles.Count == 1 ? circles[0].BlSetCompassesCircleRadius : false;
                        ++number;
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Settles the 3D buttons once the intersection has left FillG3DSurface on. A single
        /// Geometry3DItem gets its buttons from its expanded and cube state. Several items that are
        /// all Geometry3DItems lose every 3D button except fill-surface.
        /// SetG3DBtnVisibilityByFrustumStatus then applies the selection-wide rules, which may
        /// override what was just set.
        /// </summary>
        private void CheckGeometry3DSetting(List<DesignerItem> designerItems, Dictionary<SelectorViewTool, bool> dic)
        {
            if (designerItems.Count == 1)
            {
                Geometry3DItem geoItem = designerItems[0] as Geometry3DItem;
                if (geoItem != null)
                {
                    // Example: a collapsed cube gets size, rotate and expand on, and pack and
                    // frustum radius off.
                    SetSingleGeometry3DSelectorBtn(geoItem, dic);
                }
            }
            //如果是组合元素，则保留底回调整按钮显示
            else if (designerItems.Count > 1)
            {
                if (designerItems.All(a => a is Geometry3DItem))
                {
                    dic[SelectorViewTool.PackG3D] = false;
                    dic[SelectorViewTool.AdjustG3DSize] = false;
                    dic[SelectorViewTool.ExpandG3D] = false;
                    dic[SelectorViewTool.RotateG3D] = false;
                    dic[SelectorViewTool.SetG3DFrustumRadius] = false;
                }
            }

            // This runs in both cases. For a single frustum cone it turns size, expand and pack
            // off again after SetSingleGeometry3DSelectorBtn may have turned them on.
            SetG3DBtnVisibilityByFrustumStatus(dic);
        }

        /// <summary>
        /// 不同元素类型的按钮字典，SelectorViewTool代表按钮类型，bool代表该类型按钮是否对该元素类型可以显示
        /// i元素类型对应的按钮控件的显示状态，如图形可以加载填充按钮，即可以控制按钮显示隐藏
        /// </summary>
        /// <param name="swElement"></param>
        /// <returns></returns>
        private Dictionary<SelectorViewTool, bool> GetToolsDictionaryByType(SWElement swElement = null)
        {
            //借画布元素的右键菜单修复一部分拉选框菜单的功能，没有注释的都是拉选框能显示出来的按钮
            Dictionary<SelectorViewTool, bool> dictionary = new Dictionary<SelectorViewTool, bool>();

            // Builds the per-type flags. Every tool starts on (Clone only in student mode), and
            // each case turns off what that element type cannot use. With no element it gives the
            // neutral starting point of the intersection; a null element, SWElementType.None and
            // any type without a case keep all the defaults.
            dictionary.Add(SelectorViewTool.Border, true);//线框---1.0.5.18//外层循环，默认为true
            //学生端通过点击clone显示按钮集上的clone按钮 ，班级，教师端点击边框（border）显示按钮集上的clone按钮
            if (StartupManager.Instance.Mode == AppStartupMode.Student)
            {
                // Clone starts on only in AppStartupMode.Student. No case turns it back on, so in
                // other modes the Clone button never appears.
                dictionary.Add(SelectorViewTool.Clone, true); //克隆  ---1.0.5.18
            }
            else
            {
                dictionary.Add(SelectorViewTool.Clone, false);
            }
            dictionary.Add(SelectorViewTool.Color, true);//颜色//外层循环，默认为true
            dictionary.Add(SelectorViewTool.Delete, true);//删除  ---1.0.5.18
            dictionary.Add(SelectorViewTool.Fill, true);//填充  //外层循环，默认为true
            dictionary.Add(SelectorViewTool.Topmost, true);//置顶  ---1.0.5.18
            dictionary.Add(SelectorViewTool.Handwrite, true);//手写
            dictionary.Add(SelectorViewTool.PolygonSetPoint, true);//多边形调整
            dictionary.Add(SelectorViewTool.EditGeometryCircle, true);//图标库按钮-编辑量角器
            dictionary.Add(SelectorViewTool.SetGeometryCircleAngle, true);//编辑器角度
            dictionary.Add(SelectorViewTool.SetGeometryCircleRadius, true);//编辑圆规半径
            dictionary.Add(SelectorViewTool.EditChemistyFormula, true);//编辑化学分子式
            dictionary.Add(SelectorViewTool.AdjustLineSegmentPoints, true);//调整线段坐标---1.0.5.18
            dictionary.Add(SelectorViewTool.SetLineSegmentHeadTailStyle, true);//修改线段头尾样式---1.0.5.18
            dictionary.Add(SelectorViewTool.SetLineSegmentDottedStyle, true);//修改线段虚实样式---1.0.5.18
            dictionary.Add(SelectorViewTool.AdjustG3DSize, true);//调整3D水晶球大小按钮
            dictionary.Add(SelectorViewTool.ExpandG3D, true);//展开折叠图形按钮
            dictionary.Add(SelectorViewTool.PackG3D, true);//收起展开图形按钮
            dictionary.Add(SelectorViewTool.FillG3DSurface, true);//设置四面体，三棱柱，四棱柱底面是否填充
            dictionary.Add(SelectorViewTool.RotateG3D, true);//3D动图，旋转设置
            dictionary.Add(SelectorViewTool.SetG3DFrustumRadius, true);//匹配比例半径值

            // The switch turns flags off, or for Fill and the 3D tools sets them from the
            // element's state. It never adds keys, so every returned dictionary has the same keys
            // that the intersection loop indexes.
            switch (swElement?.SwElementType)
            {
                // None keeps every default, just as an unlisted type does.
                case SWElementType.None:
                    break;
                // Tables keep Color, Clone, Delete and Topmost; every other tool is off.
                case SWElementType.TableElement:   //表格
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Calculation paper keeps Handwrite along with Clone, Delete and Topmost.
                case SWElementType.CalculationPaper:
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Text keeps only Clone, Delete and Topmost.
                case SWElementType.WordElement:    //文本
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Lines keep Border and the two line-style tools. They keep point adjustment too,
                // unless the selection is exactly one LineSegmentItem without sub lines. That test
                // reads LstSelectedItem[0], not swElement, so it depends on the whole selection
                // rather than the element passed in.
                case SWElementType.LineElement://直线
                    if (LstSelectedItem.Count == 1)
                    {
                        LineSegmentItem lsItem = LstSelectedItem[0] as LineSegmentItem;
                        if ((lsItem != null) && (!lsItem.HasSubLine))
                        {
                            dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;
                        }
                    }
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Pen strokes keep only Clone, Delete and Topmost; Handwrite is switched off last.
                case SWElementType.PenStroke:      //画笔
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    break;
                // Closed shapes keep Border. Fill follows IsClosed when the element is an
                // SWCurveShape and stays on otherwise.
                case SWElementType.ClosedShapeElement:
                    if (swElement is SWCurveShape)
                    {
                        dictionary[SelectorViewTool.Fill] = (swElement as SWCurveShape).IsClosed;
                    }
                    //只能旋转、删除、克隆等，编辑框和填充色不可见，且不显示颜色选项，不显示手写选项
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // The types from here down to Board share one rule: Border, Clone, Delete and
                // Topmost stay on.
                case SWElementType.TriangleElement://三角形
                case SWElementType.RoundElement://椭圆
                case SWElementType.RectangleElement://矩形
                case SWElementType.SquareElement://正方形
                case SWElementType.RhombusElement://菱形
                case SWElementType.ParallelogramElement://平行四边形
                case SWElementType.TrapezoidElement://等腰梯形
                case SWElementType.FreedomShape://自由图形

                case SWElementType.SmallRedPacket://随机点名--小红包
                case SWElementType.LargeRedPacket://随机点名--大红包
                case SWElementType.MultiRedPacket://同时抽取多个小红包 
                case SWElementType.ABCDMultipleChoice://定时答题 ABCD选择
                case SWElementType.Board:
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // The types from here down to SierpinskiTri3D follow the closed-shape rule: Border
                // kept, Fill taken from IsClosed for an SWCurveShape and left on for any other
                // element.
                case SWElementType.CompleteCircleElement:
                case SWElementType.MajorArcElement:
                case SWElementType.MinorArcElement:
                case SWElementType.SemicircleElement:
                case SWElementType.QuadrantArcElement:
                case SWElementType.MajorSectorElement:
                case SWElementType.MinorSectorElement:
                case SWElementType.SemicircularElement:
                case SWElementType.IsoscelesTriangleElement: //isosceles triangle
                case SWElementType.RightAngleTriangleElement: //right angle triangle
                case SWElementType.ObtuseTriangleElement: //obtuse triangle
                case SWElementType.QuarterRoundElement:  //quarter round
                case SWElementType.TangramParallelogramElement: //七巧板右侧梯形
                case SWElementType.TangramMediumTriangleElement:  //七巧板中等三角形
                case SWElementType.TangramLargeTriangleElement1:  //七巧板大等三角形1
                case SWElementType.TangramLargeTriangleElement2:  //七巧板大等三角形2
                case SWElementType.TangramRhombus:   //七巧板菱形
                case SWElementType.TangramSmallTriangleElement1:   //七巧板小三角形1
                case SWElementType.TangramSmallTriangleElement2:  //七巧板小三角形1
                case SWElementType.TangramSquare: //七巧板正方形
                case SWElementType.IsoscelesTrapezoidElement:    //等腰梯形
                case SWElementType.FiveStarElement:      //五角星
                case SWElementType.Cuboid3D:              //长方体
                case SWElementType.Cube3D:              //正方体
                case SWElementType.SierpinskiTri3D:
                    {
                        if (swElement is SWCurveShape)
                        {
                            dictionary[SelectorViewTool.Fill] = (swElement as SWCurveShape).IsClosed;
                        }
                        dictionary[SelectorViewTool.Color] = false;
                        dictionary[SelectorViewTool.Handwrite] = false;
                        dictionary[SelectorViewTool.PolygonSetPoint] = false;
                        dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                        dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                        dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                        dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                        dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                        dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                        dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                        dictionary[SelectorViewTool.AdjustG3DSize] = false;
                        dictionary[SelectorViewTool.ExpandG3D] = false;
                        dictionary[SelectorViewTool.PackG3D] = false;
                        dictionary[SelectorViewTool.FillG3DSurface] = false;
                        dictionary[SelectorViewTool.RotateG3D] = false;
                        dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    }
                    break;
                // TripodElement keeps Border in addition to Clone, Delete and Topmost.
                case SWElementType.TripodElement: //集体评价（古树）
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Polygons keep Border, Fill and PolygonSetPoint. This is the only case in the
                // switch that leaves PolygonSetPoint on.
                case SWElementType.PolygonShape://多边形
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Background images turn every tool off. With one in the selection the
                // intersection leaves no button, and SetSelectorLocation collapses the toolbar.
                case SWElementType.BackgroundImage:
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Clone] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Delete] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Topmost] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // AngularElement, TableTennisTable, the arrow lines, the media types and
                // FormulaElement below each come down to Clone, Delete and Topmost.
                case SWElementType.AngularElement://量角器  ---1.0.5.17
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                case SWElementType.TableTennisTable://乒乓球桌 ---1.0.5.17
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                case SWElementType.ArrowLine://箭头线、教学箭头线
                case SWElementType.TeachingArrowLine:
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                case SWElementType.ImageElement:  //图片
                case SWElementType.VideoDataElement://视频
                case SWElementType.AudioDataElement://音频
                case SWElementType.PathElement:  //3D水晶球
                case SWElementType.CameraShot://拍照效果
                case SWElementType.GrabScreen://截屏图片
                case SWElementType.RecordMovie://录像
                case SWElementType.RecordVoice://录音
                case SWElementType.Clock://时钟
                case SWElementType.GeographicalChartElement://地图
                case SWElementType.Game3D2048://2048游戏
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                case SWElementType.FormulaElement: //公式编辑器
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Chemistry formulas keep EditChemistyFormula, and this case also leaves
                // SetGeometryCircleRadius on. UpdateSelectorTools still shows the radius toggle
                // only for a GeometryCircleItem.
                case SWElementType.ChemistryFormula://化学分子式
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Study cards also lose Clone, which leaves Delete and Topmost.
                case SWElementType.StudyCard://我来学习卷轴
                case SWElementType.StudyCrad://我来学习卡片
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    dictionary[SelectorViewTool.Clone] = false;
                    break;
                case SWElementType.MeasureInstrument://量角器（图片）
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // PremiumbondRoll, like the study cards, also loses Clone.
                case SWElementType.PremiumbondRoll: //奖品转盘
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    dictionary[SelectorViewTool.Clone] = false;
                    break;
                // This case gives the same result as AngularElement: Clone, Delete and Topmost.
                case SWElementType.ProtractorCircleElement:    //量角器
                    dictionary[SelectorViewTool.Border] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;
                    dictionary[SelectorViewTool.ExpandG3D] = false;
                    dictionary[SelectorViewTool.PackG3D] = false;
                    dictionary[SelectorViewTool.FillG3DSurface] = false;
                    dictionary[SelectorViewTool.RotateG3D] = false;
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    break;
                // Geometry circles keep Border, Fill and all three circle tools.
                // UpdateSelectorTools then checks the circle type and list before showing each
                // one.
                case SWElementType.GeometryCircleElement://几何圆
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    dictionary[SelectorViewTool.AdjustG3DSize] = false;//调整3D水晶球大小按钮
                    dictionary[SelectorViewTool.ExpandG3D] = false;//展开折叠图形按钮
                    dictionary[SelectorViewTool.PackG3D] = false;//收起展开图形按钮
                    dictionary[SelectorViewTool.FillG3DSurface] = false;//设置四面体，三棱柱，四棱柱底面是否填充
                    dictionary[SelectorViewTool.RotateG3D] = false;//3D动图，旋转设置
                    dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;//匹配比例半径值
                    break;
                // 3D solids keep Border, Clone, Delete, Topmost and the six 3D tools.
                // SetG3DBtnVisibilityByFrustumStatus then trims those based on the current
                // selection, not on swElement.
                case SWElementType.Tetrahedron3D://四面体
                case SWElementType.Triangular_Prism3D://三棱柱
                case SWElementType.Quadrangular_Prism3D://四棱柱
                case SWElementType.Cylinder3D://圆柱
                case SWElementType.Taper3D://圆锥
                case SWElementType.Sphere3D://球
                    dictionary[SelectorViewTool.Color] = false;
                    dictionary[SelectorViewTool.Fill] = false;
                    dictionary[SelectorViewTool.Handwrite] = false;
                    dictionary[SelectorViewTool.PolygonSetPoint] = false;
                    dictionary[SelectorViewTool.EditGeometryCircle] = false;//图标库按钮-编辑量角器
                    dictionary[SelectorViewTool.SetGeometryCircleAngle] = false;//编辑器角度
                    dictionary[SelectorViewTool.SetGeometryCircleRadius] = false;//编辑圆规半径
                    dictionary[SelectorViewTool.EditChemistyFormula] = false;//编辑化学分子式
                    dictionary[SelectorViewTool.AdjustLineSegmentPoints] = false;//调整线段坐标
                    dictionary[SelectorViewTool.SetLineSegmentHeadTailStyle] = false;//修改线段头尾样式
                    dictionary[SelectorViewTool.SetLineSegmentDottedStyle] = false;//修改线段虚实样式
                    // Because that helper looks at LstSelectedItem, a multi-item selection hides
                    // every 3D tool here, except FillG3DSurface when all selected items are
                    // Geometry3DItems.
                    SetG3DBtnVisibilityByFrustumStatus(dictionary);
                    break;
                default:
                    break;
            }

            return dictionary;
        }

        /// <summary>
        /// Applies the selection-wide 3D rules. With exactly one non-temporary item that is a
        /// Geometry3DItem, frustum radius is on unless the item is expanded or a cube, and a
        /// frustum cone also loses size, expand and pack. Any other single item loses all 3D tools.
        /// With zero or several non-temporary items all 3D tools go off, but FillG3DSurface comes
        /// back when every selected item is a Geometry3DItem.
        /// </summary>
        private void SetG3DBtnVisibilityByFrustumStatus(Dictionary<SelectorViewTool, bool> dictionary)
        {
            if (LstSelectedItem.Count(s => !s.IsTempItem) == 1)
            {
                Geometry3DItem geoItem = LstSelectedItem[0] as Geometry3DItem;
                if (geoItem != null)
                {
                    if (geoItem.IsExpanded || geoItem.IsCube3D)
                    {
                        dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
                    }
                    else
                    {
                        // Example: a collapsed frustum cone ends with SetG3DFrustumRadius on and
                        // AdjustG3DSize, ExpandG3D and PackG3D off; RotateG3D and FillG3DSurface
                        // keep their incoming values.
                        dictionary[SelectorViewTool.SetG3DFrustumRadius] = true;
                        if (geoItem.IsFrustumCone)
                        {
                            dictionary[SelectorViewTool.AdjustG3DSize] = false;
                            dictionary[SelectorViewTool.ExpandG3D] = false;
                            dictionary[SelectorViewTool.PackG3D] = false;
                        }
                    }
                }
                else
                {
                    HideAllG3dBtn(dictionary);
                }
            }
            else
            {
                HideAllG3dBtn(dictionary);
                // All() runs over every selected item, temporary ones included, and returns true
                // for an empty list.
                if (LstSelectedItem.All(a => a is Geometry3DItem))
                {
                    dictionary[SelectorViewTool.FillG3DSurface] = true;
                }
            }
        }

        /// <summary>
        /// Turns all six 3D flags off. A caller may switch single flags back on afterwards, as
        /// SetG3DBtnVisibilityByFrustumStatus does for FillG3DSurface.
        /// </summary>
        private void HideAllG3dBtn(Dictionary<SelectorViewTool, bool> dictionary)
        {
            dictionary[SelectorViewTool.AdjustG3DSize] = false;
            dictionary[SelectorViewTool.ExpandG3D] = false;
            dictionary[SelectorViewTool.PackG3D] = false;
            dictionary[SelectorViewTool.FillG3DSurface] = false;
            dictionary[SelectorViewTool.RotateG3D] = false;
            dictionary[SelectorViewTool.SetG3DFrustumRadius] = false;
        }

        /// <summary>
        /// Sets the 3D buttons from the item's state. A collapsed solid can be resized, rotated and
        /// expanded, while an expanded one can only be packed. A cube can always be expanded, and
        /// frustum radius is offered only for a collapsed non-cube. FillG3DSurface is left as it
        /// came in.
        /// </summary>
        private void SetSingleGeometry3DSelectorBtn(Geometry3DItem g3DItem, Dictionary<SelectorViewTool, bool> dic)
        {
            // Example: an expanded cylinder gets Pack on and Adjust, Rotate, Expand and
            // FrustumRadius off.
            dic[SelectorViewTool.AdjustG3DSize] = !g3DItem.IsExpanded;
            dic[SelectorViewTool.RotateG3D] = !g3DItem.IsExpanded;
            if (g3DItem.IsCube3D)
            {
                dic[SelectorViewTool.ExpandG3D] = true;
            }
            else
            {
                dic[SelectorViewTool.ExpandG3D] = !g3DItem.IsExpanded;
            }
            dic[SelectorViewTool.PackG3D] = g3DItem.IsExpanded;
            if (g3DItem.IsExpanded || g3DItem.IsCube3D)
            {
                dic[SelectorViewTool.SetG3DFrustumRadius] = false;
            }
            else
            {
                dic[SelectorViewTool.SetG3DFrustumRadius] = true;
            }
        }

        /// <summary>
        /// Collapses every toolbar button, so UpdateSelectorTools only switches on what the current
        /// selection allows. Without this step, buttons shown for an earlier selection would stay
        /// visible alongside the new ones.
        /// </summary>
        private void InitViewStatus()
        {
            //选择的大于1个单位时，设置所有按钮为不显示，若满足件需显示则设置为显示
            selectorTools.btnBorder.Visibility = Visibility.Collapsed;
            selectorTools.btnClone.Visibility = Visibility.Collapsed;
            selectorTools.btnColor.Visibility = Visibility.Collapsed;
            selectorTools.btnDelete.Visibility = Visibility.Collapsed;
            selectorTools.btnFill.Visibility = Visibility.Collapsed;
            selectorTools.btnTopmost.Visibility = Visibility.Collapsed;
            selectorTools.btnHandWrite.Visibility = Visibility.Collapsed;
            selectorTools.btnPolygonSetPoint.Visibility = Visibility.Collapsed;
            selectorTools.btnEditGeometryCircle.Visibility = Visibility.Collapsed;           
            selectorTools.btnSetGeometryCircleAngle.Visibility = Visibility.Collapsed;
            selectorTools.tbSetCompassesCircleRadius.Visibility = Visibility.Collapsed;
            selectorTools.btnEditChemistryFormula.Visibility = Visibility.Collapsed;
            selectorTools.btnLineSegmentDottedStyle.Visibility = Visibility.Collapsed;
            selectorTools.btnLineSegmentHeadTailStyle.Visibility = Visibility.Collapsed;
            selectorTools.btnLineSegmentSetPoint.Visibility = Visibility.Collapsed;
            selectorTools.btnAdjustG3DSize.Visibility = Visibility.Collapsed;
            selectorTools.btnExpandG3D.Visibility = Visibility.Collapsed;
            selectorTools.btnFillG3DSurface.Visibility = Visibility.Collapsed;
            selectorTools.btnPackG3d.Visibility = Visibility.Collapsed;
            selectorTools.btnRotateG3D.Visibility = Visibility.Collapsed;
            selectorTools.btnSetG3dFrustumRadius.Visibility = Visibility.Collapsed;
        }
    }
}
