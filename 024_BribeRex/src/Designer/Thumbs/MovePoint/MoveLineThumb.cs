/*
 * Moves every selected, unlocked designer item together while one item's thumb is dragged,
 * snapping the group to reference lines and recording one undo step. DragStarted finds the item
 * and may start a clone move in perspective-screen mode. The first DragDelta runs
 * ThumbDragStarted, which collects the moving items, records their geometry and gathers snap
 * targets. Each delta turns the drag change through the thumb's rotation, gets a snapped position
 * from the reference line, and shifts every moving item by the change plus the snap correction.
 * DragCompleted fills in the new geometry, restores decorators, clears the reference lines and
 * submits the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.ReferenceLine;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;

namespace BribeRex.Designer.Thumbs.MovePoint
{
    /// <summary>
    /// 移动元素的Thumb对象
    /// 封装Thumb的DragDelta方法，通过DesignerCanvas（指元素的Parent对象），更改元素的位置
    /// </summary>
    public class MoveLineThumb : Thumb
    {

        /// <summary>
        /// The dragged item, read from DataContext at each drag start.
        /// </summary>
        DesignerItem designerItem;
        DesignerCanvas designerCanvas;
        /// <summary>
        /// The items moved by the current drag, refilled on each first delta.
        /// </summary>
        List<DesignerItem> lstSelectionItems = new List<DesignerItem>();
        private bool isDragStarted = false;
        /// <summary>
        /// Set by any delta that reaches the move code; history is submitted only when this is
        /// true.
        /// </summary>
        private bool hasMoved = false;
        /// <summary>
        /// One undo parameter per moving item, filled with old values at setup and new values on
        /// completion, then cleared.
        /// </summary>
        private List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        public MoveLineThumb()
        {
            DragStarted += MoveThumb_DragStarted;
            //e.HorizontalChange和e.VerticalChange获取鼠标移动的相对距离  
            DragDelta += MoveThumb_DragDelta;
            DragCompleted += MoveThumb_DragCompleted;
        }

        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = this.DataContext as DesignerItem;
            if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
            {
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            }
            // A clone move starts only if no selected item is locked, every selected item has
            // IsClone set, and the app is in perspective-screen startup mode.
            bool isCanMuil = true;
            foreach (FrameworkElement item in designerCanvas.Children)
            {
                DesignerItem de = item as DesignerItem;
                if(de != null && de.IsSelected)
                {
                    if ( de.SwElement.IsLock || !de.SwElement.IsClone)
                    {
                        isCanMuil = false;
                        break;
                    }
                }
            }
            if(isCanMuil && StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.PerspectiveScreen)
            {
                MoveCloneHelper.Instance.MoveType = TouchType.Mouse;
                MoveCloneHelper.Instance.DragStart(null);
            }
        }

        /// <summary>
        /// 开始拖动
        /// </summary>
        private void ThumbDragStarted()
        {
            designerItem = this.DataContext as DesignerItem;
            if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
            {
                isDragStarted = true;
                // Selected items are collected again on every drag; a locked item stays put even
                // when it is selected.
                lstSelectionItems.Clear();
                List<Rect> rectList = new List<Rect>();
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
                designerCanvas.HideSelectorDecorator();
                UcReferenceLine referenceLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();
                foreach (FrameworkElement item in designerCanvas.Children)
                {
                    DesignerItem di = item as DesignerItem;
                    if (di != null)
                    {
                        if (di.IsSelected && !di.SwElement.IsLock)
                        {
                            di.ShowDecorator = false;
                            lstSelectionItems.Add(di);
                            // Line segments with sub lines get no move/resize/rotate parameter,
                            // and DragCompleted skips them too.
                            if (!(item is LineSegmentItem && (item as LineSegmentItem).HasSubLine))
                            {
                                historyParams.Add(new MoveResizeRotateOperaterParam
                                {
                                    ID = di.ID,
                                    Type = di.SwElement.SwElementType,
                                    Action = SWOperationAction.MoveResizeRotate,
                                    DblLocationXOld = di.SwElement.DblX,
                                    DblLocationYOld = di.SwElement.DblY,
                                    DblWidthOld = di.SwElement.DblWidth,
                                    DblHeightOld = di.SwElement.DblHeight,
                                    RotateAngelOld = di.SwElement.DblRotate
                                });
                            }
                        }
                        // Unless the grid line is on, every item other than the dragged one that
                        // is not already collected as moving becomes a snap target.
                        if (!referenceLine.IsOpenGirdLine && (item as DesignerItem) != designerItem && !lstSelectionItems.Contains(di))
                        {
                            rectList.Add(new Rect { X = Canvas.GetLeft(item), Y = Canvas.GetTop(item), Width = (item as DesignerItem).Width, Height = (item as DesignerItem).Height });
                        }
                    }
                }

                referenceLine.InitDatas(rectList, null);
            }
        }

        /// <summary>
        /// 计算由于旋转得到的实际拖拽距离
        /// </summary>
        /// <param name="dragDelta">设计内拖拽的距离</param>
        /// <returns>拖拽的实际距离</returns>
        private Point GetRotateTransformPoint(Point dragDelta)
        {
            // Requires this thumb's RenderTransform to be a RotateTransform; the change is turned
            // by it before being applied to canvas positions.
            dragDelta = ((RenderTransform as RotateTransform).Transform(dragDelta));
            return dragDelta;
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!isDragStarted)
            {
                ThumbDragStarted();
            }
            //判断对象是否为空  
            if (isDragStarted && designerItem != null && designerCanvas != null && designerItem.IsSelected)
            {
                hasMoved = true;
                Point dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
                dragDelta = GetRotateTransformPoint(dragDelta);
                double newXPos = Canvas.GetLeft(designerItem) + dragDelta.X;
                double newYPos = Canvas.GetTop(designerItem) + dragDelta.Y;
                UcReferenceLine referenceLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();
                // The reference line returns the top-left position to use for the dragged item,
                // which can differ from the proposed one when it snaps. Each moving item shifts by
                // the change plus that correction: with Left 100, a change of 7 and a snapped X of
                // 110, every item moves right by 10.
                Point point = referenceLine.DrawMoveReferenceline(new Rect { X = newXPos, Y = newYPos, Width = designerItem.Width, Height = designerItem.Height });
                foreach (DesignerItem di in lstSelectionItems)
                {
                    Canvas.SetLeft(di, Canvas.GetLeft(di) + dragDelta.X + point.X - newXPos);
                    Canvas.SetTop(di, Canvas.GetTop(di) + dragDelta.Y + point.Y - newYPos);
                }
                // The dragged item is placed at the snapped value when snapping changed it; if the
                // item is in the moving list, this equals the value the loop already gave it.
                if (point.X != newXPos)
                {
                    Canvas.SetLeft(designerItem, point.X);
                }
                if (point.Y != newYPos)
                {
                    Canvas.SetTop(designerItem, point.Y);
                }
                designerCanvas.InvalidateMeasure();
                e.Handled = true; 
            }
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (isDragStarted && lstSelectionItems != null)
            {
                foreach (var item in lstSelectionItems)
                {
                    item.ShowDecorator = true;
                    if (!(item is LineSegmentItem && (item as LineSegmentItem).HasSubLine))
                    {
                        // The parameter is matched by ID. IsMovedOld is read before
                        // OnDragCompleted and IsMovedNew after it, and that call runs only when
                        // the parameter reports IsMoved.
                        MoveResizeRotateOperaterParam param = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                        if (param != null)
                        {
                            param.DblLocationXNew = item.SwElement.DblX;
                            param.DblLocationYNew = item.SwElement.DblY;
                            param.DblWidthNew = item.SwElement.DblWidth;
                            param.DblHeightNew = item.SwElement.DblHeight;
                            param.RotateAngelNew = item.SwElement.DblRotate;
                            param.IsMovedOld = item.SwElement.IsMoved;
                            if (param.IsMoved)
                            {
                                item.OnDragCompleted();
                            }
                            param.IsMovedNew = item.SwElement.IsMoved;
                        }
                    }
                }
                ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>().RemoveAllLines();
            }
            if (designerCanvas != null)
            {
                designerCanvas.SetSelectorDecorator(true);
            }
            isDragStarted = false;
            // History is submitted only if some item was recorded and a delta moved something; the
            // list is cleared either way, so the next drag starts empty.
            if (historyParams.Count > 0 && hasMoved)
            {
                BribeRex.Common.ServiceRegistry.HistoryHelper.AddHistory(historyParams);
            }
            historyParams.Clear();
        }
    }
}
