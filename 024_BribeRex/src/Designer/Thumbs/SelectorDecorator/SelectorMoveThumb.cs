/*
 * Moves a selection box and all selected designer items by the thumb's drag offsets and records
 * per-item move history. DragStarted resolves the selector and its view, stores each selected
 * item's old geometry in historyParams, and schedules a half-second hold check. When every
 * selected item is an unlocked clone in XKW startup mode, the history is discarded and the drag
 * goes to MoveCloneHelper. DragDelta shifts the selector and each item's coordinates, accumulates
 * the press offset in ScreenHelper.PressedPoint and reports it through ThrowMinorScreen.
 * DragCompleted fills in the new values, hands off items flagged as dragged to another window, and
 * commits the history batch.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Designer.Thumbs.SelectorDecorator
{
    /// <summary>
    ///  拖动选择框
    /// </summary>
    public class SelectorMoveThumb : Thumb
    {
        private ElementSelector elementSelector;
        private SelectorView selectorView;
        /// <summary>
        /// 是否为克隆,默认不是
        /// </summary>
        private bool isCloning;
        private DesignerCanvas designerCanvas;

        /// <summary>
        /// Before and after values for each item in the current drag. The list is cleared after
        /// each commit.
        /// </summary>
        List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        public SelectorMoveThumb()
        {
            DragStarted += new DragStartedEventHandler(MoveThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(MoveThumb_DragCompleted);
            this.MouseEnter += ResizeThumb_MouseEnter;
        }

        /// <summary>
        /// Resolves the selector and view on hover and loads the move cursor from the application
        /// folder. If the file is absent, the cursor is left unchanged.
        /// </summary>
        private void ResizeThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            elementSelector = DataContext as ElementSelector;
            selectorView = VisualTreeHelper.GetParent(elementSelector) as SelectorView;
            string CursorPath = AppDomain.CurrentDomain.BaseDirectory + @"Images\Cursors\c_move.cur";
            if (File.Exists(CursorPath))
            {
                this.Cursor = new Cursor(CursorPath);
            }
        }

        void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var isPass = true;
            elementSelector = DataContext as ElementSelector;
            selectorView = VisualTreeHelper.GetParent(elementSelector) as SelectorView;

            elementSelector.LstSelectedItem.ForEach(p =>
            {
                // A single item that is not a clone, or is locked, turns off the clone path. An
                // empty selection leaves isPass true.
                if (!p.SwElement.IsClone || p.SwElement.IsLock)
                {
                    isPass = false;
                }

                // Line segments record location and size only. Other items also record rotation
                // and are tagged with the Moving action.
                if (p is LineSegmentItem)
                {
                    historyParams.Add(new LineSegmentMoveResizeOperaterParam
                    {
                        ID = p.ID,
                        Type = p.SwElement.SwElementType,
                        DblLocationXOld = p.SwElement.DblX,
                        DblLocationYOld = p.SwElement.DblY,
                        DblWidthOld = p.SwElement.DblWidth,
                        DblHeightOld = p.SwElement.DblHeight,
                    });
                }
                else
                {
                    historyParams.Add(new MoveResizeRotateOperaterParam
                    {
                        ID = p.ID,
                        Type = p.SwElement.SwElementType,
                        Action = SWOperationAction.Moving,
                        DblLocationXOld = p.SwElement.DblX,
                        DblLocationYOld = p.SwElement.DblY,
                        DblWidthOld = p.SwElement.DblWidth,
                        DblHeightOld = p.SwElement.DblHeight,
                        RotateAngelOld = p.SwElement.DblRotate
                    });
                }

                // After half a second, an item not already held is marked held if the press has
                // moved less than 5 units in total, otherwise it is cleared. The reset to a zero
                // vector below runs immediately, so the callback sees the offset accumulated by
                // DragDelta.
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                {
                    if (!p.IsHoldOnPressed)
                    {
                        if (ScreenHelper.Instance.PressedPoint.HasValue)
                        {
                            if (ScreenHelper.Instance.PressedPoint.Value.Length < 5)
                            {
                                p.IsHoldOnPressed = true;
                                return;
                            }
                        }
                        p.IsHoldOnPressed = false;
                    }
                });
                ScreenHelper.Instance.PressedPoint = new Vector();
            });

            // In XKW mode with all items as unlocked clones, no history is kept and
            // MoveCloneHelper takes over the drag as a mouse drag.
            if (isPass && StartupManager.Instance.Mode == AppStartupMode.XKW)
            {
                historyParams.Clear();
                MoveCloneHelper.Instance.MoveType = TouchType.Mouse;
                MoveCloneHelper.Instance.DragStart(null);
            }
        }
        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (elementSelector != null && selectorView != null)
            {
                elementSelector.IsWorking = true;
                // Each event's change is added to the selector's current Canvas position and to
                // every item's DblX and DblY.
                var newVertor = new Point(e.HorizontalChange, e.VerticalChange);
                Canvas.SetLeft(elementSelector, Canvas.GetLeft(elementSelector) + newVertor.X);
                Canvas.SetTop(elementSelector, Canvas.GetTop(elementSelector) + newVertor.Y);

                foreach (var p in ServiceRegistry.Selection.OfType<DesignerItem>())
                {
                    p.SwElement.DblX += newVertor.X;
                    p.SwElement.DblY += newVertor.Y;
                    if (ScreenHelper.Instance.PressedPoint.HasValue)
                    {
                        // The offset is accumulated only for the first selection entry, so each
                        // event adds one step rather than one per item. Every item is then
                        // reported with the running total.
                        if (Equals(p, ServiceRegistry.Selection.FirstOrDefault()))
                            ScreenHelper.Instance.PressedPoint = new Vector(newVertor.X, newVertor.Y) + ScreenHelper.Instance.PressedPoint;
                        ServiceRegistry.ThrowMinorScreen(ScreenHelper.Instance.PressedPoint.Value, p);
                    }
                }
                // Marks the event handled so it does not travel further up the tree.
                e.Handled = true;
            }
        }

        void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var isThrow = false;//是否为拖动创建小组件
            if (elementSelector != null)
            {
                elementSelector.IsWorking = false;
                foreach (var p in elementSelector.LstSelectedItem)
                {
                    if (p is LineSegmentItem)
                    {
                        var param = historyParams.FirstOrDefault(m => m.ID.Equals(p.ID)) as LineSegmentMoveResizeOperaterParam;
                        if (param != null)
                        {
                            param.DblLocationXNew = p.SwElement.DblX;
                            param.DblLocationYNew = p.SwElement.DblY;
                            param.DblWidthNew = p.SwElement.DblWidth;
                            param.DblHeightNew = p.SwElement.DblHeight;
                            // For line segments, IsMovedNew takes the value of param.IsMoved, and
                            // the drag-completed hook runs only when IsMoved is true.
                            param.IsMovedNew = param.IsMoved;
                            if (param.IsMoved)
                            {
                                p.OnDragCompleted();
                            }
                        }
                    }
                    else
                    {
                        var param = historyParams.FirstOrDefault(m => m.ID.Equals(p.ID)) as MoveResizeRotateOperaterParam;
                        if (param != null)
                        {
                            param.DblLocationXNew = p.SwElement.DblX;
                            param.DblLocationYNew = p.SwElement.DblY;
                            param.DblWidthNew = p.SwElement.DblWidth;
                            param.DblHeightNew = p.SwElement.DblHeight;
                            param.RotateAngelNew = p.SwElement.DblRotate;
                            // IsMovedOld is read before OnDragCompleted and IsMovedNew after it,
                            // capturing any change the hook makes.
                            param.IsMovedOld = p.SwElement.IsMoved;
                            if (param.IsMoved)
                            {
                                p.OnDragCompleted();
                            }
                            param.IsMovedNew = p.SwElement.IsMoved;
                        }
                    }

                    // Items flagged as dragged to another window go to the ThrowMinorScreen
                    // callback with their flags reset. isThrow then skips moving the selector back
                    // into place.
                    if (p.IsDragToOtherWindows != 0)
                    {
                        ScreenHelper.Instance.ThrowMinorScreen?.Invoke(p);
                        p.IsDragToOtherWindows = 0;
                        p.IsHoldOnPressed = false;
                        isThrow = true;
                    }
                    else
                    {
                        p.IsHoldOnPressed = false;
                    }
                }

                if (designerCanvas != null && !isThrow)
                {
                    selectorView.SetSelectorLocation();
                }

                // Commits only when entries exist. On the clone path the list was already cleared.
                if (historyParams.Count > 0)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                }
                historyParams.Clear();
                // Setting this to null stops DragDelta from tracking and reporting until the next
                // DragStarted sets a zero vector.
                ScreenHelper.Instance.PressedPoint = null;
            }

        }
    }
}
