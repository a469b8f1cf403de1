/*
 * Drags the selected items of a designer canvas and records the move as one undoable history step.
 * The DragStarted handler only decides whether a clone drag begins; the real setup runs in
 * ThumbDragStarted on the first DragDelta, because isDragStarted is still false then. That setup
 * collects the unlocked selected items, saves their old geometry in historyParams and gives the
 * reference line the bounds of the other top-level items. Each later delta shifts every collected
 * item, including any snap offset from the reference line. DragCompleted fills in the new
 * geometry, throws items to other screens, restores the selector and pushes the history.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.Designer.ReferenceLine;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs
{
    /// <summary>
    /// A Thumb placed inside a DesignerItem's template; its DataContext must be that DesignerItem,
    /// whose visual parent is expected to be a DesignerCanvas.
    /// </summary>
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// The item whose thumb is being dragged; it is refreshed from DataContext on mouse enter,
        /// drag start and first delta.
        /// </summary>
        protected DesignerItem designerItem = null;
        /// <summary>
        /// Keeps its last value when the current item's parent is not a DesignerCanvas.
        /// </summary>
        protected DesignerCanvas designerCanvas = null;
        /// <summary>
        /// The selected, unlocked items moved together during one drag; it is cleared and refilled
        /// on each drag's first delta.
        /// </summary>
        protected List<DesignerItem> lstSelectionItems = null;
        /// <summary>
        /// The group root of the dragged item; when set, its bounds rather than the item's drive
        /// snapping.
        /// </summary>
        protected DesignerItem designerItemRoot = null;
        /// <summary>
        /// Bounds of the root or item, offset by the current transformed delta; they are recomputed
        /// on every delta.
        /// </summary>
        protected Rect rectIn = new Rect();
        /// <summary>
        /// Set on the first delta and cleared on completion, so the setup in ThumbDragStarted runs
        /// once per drag.
        /// </summary>
        protected bool isDragStarted;
        /// <summary>
        /// Set by any applied delta; the only reset in this class is on completion for game-drag
        /// items in STU1号机 mode.
        /// </summary>
        protected bool hasMoved;
        /// <summary>
        /// One old/new geometry record per moved item, matched by item ID on completion and cleared
        /// after each drag.
        /// </summary>
        protected List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        /// <summary>
        /// Enables thumb to move DesignerItem.
        /// </summary>
        public MoveThumb()
        {
            lstSelectionItems = new List<DesignerItem>();
        }

        /// <summary>
        /// Hooks up the drag, mouse and touch events after the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DragStarted += MoveThumb_DragStarted;
            DragDelta += MoveThumb_DragDelta;
            DragCompleted += MoveThumb_DragCompleted;
            MouseEnter += MoveThumb_MouseEnter;
            // Both mouse and touch presses re-arm the long-press detection.
            PreviewMouseDown += RefreshHoldPressedFlag;
            PreviewTouchDown += RefreshHoldPressedFlag;
        }

        /// <summary>
        /// 刷新item的长按状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshHoldPressedFlag(object sender, EventArgs e)
        {
            // Long-press detection runs only in STU1号机 mode. PressedPoint is reset to a zero
            // vector at once, and DragDelta then adds each delta to it. After 0.5 s, a travel
            // shorter than 5 units counts as holding. For example, deltas of (3,2) give a length
            // of about 3.6, so the hold is true. A PressedPoint set to null by DragCompleted gives
            // false.
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机)
            {
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                {
                    // An item already flagged as held is left unchanged; the flag is only cleared
                    // on drag completion.
                    if (!designerItem.IsHoldOnPressed)
                    {
                        if (ScreenHelper.Instance.PressedPoint.HasValue)
                        {
                            if (ScreenHelper.Instance.PressedPoint.Value.Length < 5)
                            {
                                designerItem.IsHoldOnPressed = true;
                            }
                            else
                            {
                                designerItem.IsHoldOnPressed = false;
                            }
                        }
                        else
                        {
                            designerItem.IsHoldOnPressed = false;
                        }
                    }
                });
                ScreenHelper.Instance.PressedPoint = new Vector();
            }
        }

        /// <summary>
        /// 鼠标进入态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                designerItem = DataContext as DesignerItem;
                if (designerItem != null)
                {
                    // The cursor is loaded from a file beside the application; if the file is
                    // missing, the current cursor is kept.
                    string strCursorPath = AppDomain.CurrentDomain.BaseDirectory + @"Images\Cursors\c_move.cur";
                    if (File.Exists(strCursorPath))
                    {
                        this.Cursor = new Cursor(strCursorPath);
                    }
                }
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.ToString(), exp, "", "", "");
            }
        }

        /// <summary>
        /// 开始拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void MoveThumb_DragStarted(object sender,System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            designerItem = DataContext as DesignerItem;

            // Only an item hosted directly on a DesignerCanvas can be dragged; otherwise
            // designerCanvas keeps whatever it held before.
            if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
            {
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            }

            if (designerCanvas == null) return;
            // A clone drag starts only if every selected item is an unlocked clone; with no
            // selected items the flag stays true.
            var canDragClones = true;
            foreach (FrameworkElement fe in designerCanvas.Children)
            {
                DesignerItem item = fe as DesignerItem;
                if (item != null && item.IsSelected)
                {
                    if (item.SwElement.IsLock || !item.SwElement.IsClone)
                    {
                        canDragClones = false;
                        break;
                    }
                }
            }
            if (canDragClones && StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机)
            {
                MoveCloneHelper.Instance.MoveType = TouchType.Mouse;
                MoveCloneHelper.Instance.DragStart(null);
            }

        }

        /// <summary>
        /// thumb拖动
        /// </summary>
        protected virtual void ThumbDragStarted()
        {
            // This is the per-drag setup, called from the first DragDelta rather than from
            // DragStarted.
            try
            {
                designerItem = DataContext as DesignerItem;

                if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
                {
                    // Editing is turned off and the selector decorator hidden for the whole drag;
                    // DragCompleted restores the decorator unless an item was thrown.
                    designerItem.DisableEdit();

                    designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                    isDragStarted = true;

                    // rectIn and the selection list are reset so that items from the previous drag
                    // are not moved again.
                    lstSelectionItems.Clear();
                    rectIn = new Rect();

                    designerCanvas.HideSelectorDecorator();

                    var root = ServiceRegistry.SelectionService.GetGroupRoot(designerItem);
                    // designerItemRoot is only assigned, never cleared here, so it stays null only
                    // when no root has been found yet.
                    if (root != null) designerItemRoot = root as DesignerItem;

                    UcReferenceLine ucReferenceLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();

                    var referenceBounds = new List<Rect>();

                    foreach (FrameworkElement fe in designerCanvas.Children)
                    {
                        DesignerItem item = fe as DesignerItem;
                        if (item != null)
                        {
                            // Locked selected items stay in place and get no history record; only
                            // unlocked ones move.
                            if (item.IsSelected && !item.SwElement.IsLock)
                            {
                                item.SetLosFocus(false);
                                item.IsWorking = true;
                                // Line segments need their own history type without rotation; all
                                // other items also save the old rotation angle.
                                lstSelectionItems.Add(item);

                                //加入历史记录操作
                                if (item is LineSegmentItem)
                                {
                                
                                    historyParams.Add(new LineSegmentMoveResizeOperaterParam
                                    {
                                        ID = item.ID,
                                        Type = item.SwElement.SwElementType,
                                        DblLocationXOld = item.SwElement.DblX,
                                        DblLocationYOld = item.SwElement.DblY,
                                        DblWidthOld = item.SwElement.DblWidth,
                                        DblHeightOld = item.SwElement.DblHeight
                                    });
                                }
                                else
                                {
                                    historyParams.Add(new MoveResizeRotateOperaterParam
                                    {
                                        ID = item.ID,
                                        Type = item.SwElement.SwElementType,
                                        Action = SWOperationAction.拖拽操作,
                                        DblLocationXOld = item.SwElement.DblX,
                                        DblLocationYOld = item.SwElement.DblY,
                                        DblWidthOld = item.SwElement.DblWidth,
                                        DblHeightOld = item.SwElement.DblHeight,
                                        RotateAngelOld = item.SwElement.DblRotate
                                    });
                                }

                            }

                            // Snap targets are the bounds of unselected, top-level items other
                            // than the dragged one. When grid lines are open, the list stays empty
                            // and InitDatas gets no targets.
                            if (!ucReferenceLine.IsOpenGirdLine && item != designerItem && !lstSelectionItems.Contains(item))
                            {
                                DesignerItem desItem = item as DesignerItem;

                                if (desItem.ParentID == Guid.Empty)
                                {
                                    referenceBounds.Add(desItem.GetBounds());
                                }
                            }
                        }
                    }

                    ucReferenceLine.InitDatas(referenceBounds, null);

                    // Game-drag items are told that the drag has started; DragDelta and
                    // DragCompleted send the matching move and end calls.
                    if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机 && designerItem is IGameDragItem)
                    {
                        ServiceRegistry.GameService.DragItemStrat(designerItem);
                    }

                    // This repeats the long-press check from RefreshHoldPressedFlag, so a drag
                    // that starts without a fresh press still re-arms it.
                    if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机)
                    {
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                        {
                            if (!designerItem.IsHoldOnPressed)
                            {
                                if (ScreenHelper.Instance.PressedPoint.HasValue)
                                {
                                    if (ScreenHelper.Instance.PressedPoint.Value.Length < 5)
                                    {
                                        designerItem.IsHoldOnPressed = true;
                                    }
                                    else
                                    {
                                        designerItem.IsHoldOnPressed = false;
                                    }
                                }
                                else
                                {
                                    designerItem.IsHoldOnPressed = false;
                                }
                            }
                        });
                        ScreenHelper.Instance.PressedPoint = new Vector();
                    }
                }
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.ToString(), exp, "", "", "");
            }

        }

       

        /// <summary>
        /// 拖动中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void MoveThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            try
            {
                if (!isDragStarted)
                {
                    // The first delta runs the setup; if the item is not on a canvas,
                    // isDragStarted stays false and setup is retried on the next delta.
                    ThumbDragStarted();
                }

                if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机 && designerItem is IGameDragItem)
                {
                    ServiceRegistry.GameService.DragItem(designerItem, designerItem.GetBounds());
                }

                if (isDragStarted &&  designerItem!=null

                    && designerCanvas!=null && designerItem.IsSelected)
                {
                    hasMoved = true;

                    var point = new Point(e.HorizontalChange, e.VerticalChange);
                    // The raw mouse delta is passed through the item's rotation transform before
                    // it is applied to positions.
                    if (designerItem.CurrentRotate != null)
                    {
                        point = designerItem.CurrentRotate.Transform(point);
                    }

                    if (designerItemRoot != null)
                    {
                        // A grouped item snaps by its group root's bounds, so the whole group
                        // lines up as one unit.
                        rectIn = designerItemRoot.GetBounds(point.X, point.Y);
                    }
                    else
                    {
                        rectIn = designerItem.GetBounds(point.X, point.Y);
                    }

                    // The reference line gets the proposed bounds and returns a point used below
                    // as a correction.
                    var pointReference = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>().DrawMoveReferenceline(rectIn);

                    foreach (DesignerItem item in lstSelectionItems)
                    {
                        // Each item moves by the delta plus the gap between the returned point and
                        // rectIn. For example, a delta of 10, rectIn.X of 110 and a returned X of
                        // 115 give a shift of 15. A returned point equal to rectIn's origin gives
                        // exactly the delta.
                        item.SwElement.DblX = item.SwElement.DblX + point.X + pointReference.X - rectIn.X;
                        item.SwElement.DblY = item.SwElement.DblY + point.Y + pointReference.Y - rectIn.Y;
                    }
                    // Positions are only written to SwElement, so the canvas must be re-measured
                    // to lay items out at their new places.
                    designerCanvas.InvalidateMeasure();

                    if (ScreenHelper.Instance.PressedPoint != null)
                    {
                        // The movement is added to PressedPoint, which feeds the 0.5 s long-press
                        // check and the throw to the minor screen.
                        ScreenHelper.Instance.PressedPoint = ScreenHelper.Instance.PressedPoint + new System.Windows.Vector(point.X, point.Y);
                        ServiceRegistry.ThrowMinorScreen(ScreenHelper.Instance.PressedPoint.Value, designerItem);
                    }

                    // The delta is marked handled only when items actually moved.
                    e.Handled = true;
                }
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.ToString(), exp, "", "", "");
            }

        }

        /// <summary>
        /// 拖动结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void MoveThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                var isThrowed = false;
                // Items are finalised only if a setup ran; otherwise only the selector, flags and
                // history steps below run.
                if (isDragStarted && lstSelectionItems != null)
                {

                    foreach (var item in lstSelectionItems)
                    {
                        item.IsWorking = false;

                        if (item is LineSegmentItem)
                        {
                            //LineSegmentItems 处理历史操作记录

                            var lineSegmentParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as LineSegmentMoveResizeOperaterParam;
                            // An item with no matching record is skipped entirely, including the
                            // throw handling and the IsHoldOnPressed reset below.
                            if (lineSegmentParam == null) continue;

                            lineSegmentParam.DblLocationXNew = item.SwElement.DblX;
                            lineSegmentParam.DblLocationYNew = item.SwElement.DblY;
                            lineSegmentParam.DblWidthNew = item.SwElement.DblWidth;
                            lineSegmentParam.DblHeightNew = item.SwElement.DblHeight;
                            // For line segments, the old moved flag is taken from the record
                            // itself and no new flag is stored.
                            lineSegmentParam.IsMovedOld = lineSegmentParam.IsMoved;

                            if (lineSegmentParam.IsMoved)//完成位移
                            {
                                item.OnDragCompleted();
                            }
                        }
                        else
                        {
                            var currParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                            if (currParam == null) continue;

                            currParam.DblLocationXNew = item.SwElement.DblX;
                            currParam.DblLocationYNew = item.SwElement.DblY;
                            currParam.DblWidthNew = item.SwElement.DblWidth;
                            currParam.DblHeightNew = item.SwElement.DblHeight;
                            currParam.RotateAngelNew = item.SwElement.DblRotate;
                            //历史记录旧值
                            currParam.IsMovedOld = item.SwElement.IsMoved;

                            if (currParam.IsMoved)//完成位移
                            {
                                item.OnDragCompleted();
                            }
                            //历史记录新值
                            currParam.IsMovedNew = item.SwElement.IsMoved;
                        }

                        //抛出到其它界面
                        if (item.IsDragToOtherWindows != 0)
                        {
                            // A nonzero IsDragToOtherWindows hands the item to the
                            // ThrowMinorScreen callback, if one is set, and then clears the
                            // marker.
                            ScreenHelper.Instance.ThrowMinorScreen?.Invoke(item);
                            item.IsDragToOtherWindows = 0;
                            item.IsHoldOnPressed = false;
                            // If any item was thrown, the selector decorator is not restored on
                            // this canvas.
                            isThrowed = true;
                        }
                        else
                        {
                            item.IsHoldOnPressed = false;
                        }
                    }

                    ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>().RemoveAllLines();

                    //加入游戏拖拽结束
                    if (designerItem is IGameDragItem)
                    {
                        ServiceRegistry.GameService.DragItemCompeleted(designerItem);
                        if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.STU1号机)
                        {
                            // hasMoved is cleared here for game items, so their drag in STU1号机
                            // mode adds no history entry.
                            hasMoved = false;
                        }
                    }
                }
                if (designerCanvas != null && !isThrowed)
                {
                    designerCanvas.SetSelectorDecorator();
                }
                isDragStarted = false;
                if (hasMoved)
                {
                    // All records of the drag are added in one call, so undo restores every moved
                    // item together.
                    ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                }
                historyParams.Clear();
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.ToString(), exp, "", "", "");
            }
            finally
            {
                // PressedPoint is cleared even when an exception occurs, which stops delta
                // tracking until the next press resets it.
                ScreenHelper.Instance.PressedPoint = null;
            }

            //解决移动时可能出现移动的进度条 移动到最大值后停止移动
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }
        }
    }
}
