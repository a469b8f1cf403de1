/*
 * Drags one end point of a line item on the designer canvas and shows the line's angle and length
 * in a bubble while it moves. DragStarted only caches the item from Tag, its line and the point
 * from DataContext, and shows the bubble. The first DragDelta runs ThumbDragStarted, which
 * snapshots an arrow line for undo or starts the segment or teaching-arrow item's own handling,
 * then hides the selector decorator. Each delta shifts the point. DragCompleted rebases the line's
 * points, resizes the item, ends the item's handling, records arrow-line history, removes the
 * bubble and restores the decorator. The handlers share state through fields, with isDragStarted
 * marking that the first delta has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using BribeRex.Designer;
using BribeRex.Common;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Point;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Designer.Adorners;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs.MovePoint
{
    public class MovePointThumb : Thumb
    {

        #region 属性
        /// <summary>
        /// 归属LineItem的线对象
        /// </summary>
        private SWLinePointChangeOperaterParam swLinePointOperaterParam;
        /// <summary>
        /// 归属LineItem的线对象SwLine（简便记录处理）
        /// </summary>
        private SWLine _swLine;
        private DesignerItem designerItem;
        private DesignerCanvas designerCanvas;
        private SWPoint currentSwPoint;
        /// <summary>
        /// Stays false until the first DragDelta has run the setup; DragCompleted resets it so
        /// every drag repeats that setup.
        /// </summary>
        private bool isDragStarted = false;
        /// <summary>
        /// 箭头气泡提示
        /// </summary>
        private TipAdorner _tipAdorner;
        #endregion

        public MovePointThumb()
        {
            DragStarted += new DragStartedEventHandler(this.MoveThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(this.MoveThumb_DragCompleted);
        }
        /// <summary>
        /// 鼠标按下开始移动复位
        /// </summary>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = this.Tag as DesignerItem;
            //前提：在画布中
            if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
            {
                _swLine = designerItem.SwElement as SWLine;
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
                // The dragged point is the thumb's DataContext and is changed in place by each
                // delta.
                currentSwPoint = this.DataContext as SWPoint;
                // Creates the bubble on press, before any movement, using the line cached just
                // above.
                UpdateTips();
            }
        }
        /// <summary>
        /// 会在drag delta前执行一次
        /// </summary>
        private void ThumbDragStarted()
        {

            designerItem = this.Tag as DesignerItem;
            //前提：在画布中
            if (designerItem != null && VisualTreeHelper.GetParent(designerItem) is DesignerCanvas)
            {

                isDragStarted = true;
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                //箭头线段
                if (designerItem is ArrowLineItem)
                {
                    swLinePointOperaterParam = new SWLinePointChangeOperaterParam();
                    swLinePointOperaterParam.ID = _swLine.ID;
                    swLinePointOperaterParam.Type = _swLine.SwElementType;
                    // Deep snapshot of the line before it moves; DragCompleted pairs it with an
                    // after snapshot in one history entry.
                    swLinePointOperaterParam.OldLine = _swLine.Clone(true) as SWLine;
                }
                else if (designerItem is LineSegmentItem)
                {
                    LineSegmentItem lineSegmentItem = designerItem as LineSegmentItem;
                    lineSegmentItem.SingleMainLineMoveScaleRotateStart();
                }
                else if (designerItem is TeachingArrowLineItem)
                {
                    TeachingArrowLineItem teachingArrowLineItem = designerItem as TeachingArrowLineItem;
                    teachingArrowLineItem.HandlePointDragStart();
                }
                // Hidden for the drag; DragCompleted brings it back with
                // SetSelectorDecorator(true).
                designerCanvas.HideSelectorDecorator();
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Setup waits for the first movement, so a press and release without moving takes no
            // snapshot and sets no new rect.
            if (!isDragStarted)
                ThumbDragStarted();

            if (designerItem != null && designerCanvas != null && designerItem.IsSelected)
            {
                if (designerItem is ArrowLineItem || designerItem is LineSegmentItem)
                {
                    // The point shifts by the raw drag change, e.g. 10 right and 5 down adds 10 to
                    // DblX and 5 to DblY, then the canvas is asked to measure again.
                    currentSwPoint.DblX += e.HorizontalChange;
                    currentSwPoint.DblY += e.VerticalChange;

                    designerCanvas.InvalidateMeasure();
                }
                //教学箭头线段
                else
                {
                    SWTeachingLine line = designerItem.DataContext as SWTeachingLine;

                    //是否拖拽线尾
                    bool isDragEnd = currentSwPoint == line.EndSwPoint;
                    // The opposite end is captured before the move and passed along with the moved
                    // point and whether the end point is the one being dragged.
                    Point fixedPoint = currentSwPoint == line.StartSwPoint ? line.EndSwPoint.ToPoint() : line.StartSwPoint.ToPoint();


                    currentSwPoint.DblX += e.HorizontalChange;
                    currentSwPoint.DblY += e.VerticalChange;

                    designerCanvas.InvalidateMeasure();
                    (designerItem as TeachingArrowLineItem).HandlePointDragged(fixedPoint, currentSwPoint.ToPoint(), isDragEnd);
                }

                UpdateTips();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 鼠标释放
        /// </summary>
        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Only after a started drag are the points rebased and the item resized.
            if (isDragStarted && designerItem != null)
            {
                //还原最小值坐标为0
                double shapeLeft = 0;
                double shapeTop = 0;
                double shapeWidth = 0;
                double shapeHeight = 0;

                //箭头线段TeachingArrowLineItem
                if (designerItem is ArrowLineItem || designerItem is TeachingArrowLineItem || designerItem is LineSegmentItem)
                {
                    var line = designerItem.DataContext as SWLine;
                    // Rebases the points so the smaller coordinate on each axis is 0 and moves the
                    // item by that amount, keeping the line where it was. E.g. a line at (100,
                    // 100) with start (-20, 30) and end (50, 10): minX -20 and minY 10 give start
                    // (0, 20), end (70, 0), left 80, top 110, width 70, height 20.
                    double minX = Math.Min(line.StartSwPoint.DblX, line.EndSwPoint.DblX);
                    double minY = Math.Min(line.StartSwPoint.DblY, line.EndSwPoint.DblY);

                    line.StartSwPoint.DblX -= minX;
                    line.EndSwPoint.DblX -= minX;
                    line.StartSwPoint.DblY -= minY;
                    line.EndSwPoint.DblY -= minY;

                    shapeLeft = line.DblX + minX;
                    shapeTop = line.DblY + minY;
                    shapeWidth = Math.Abs(line.StartSwPoint.DblX - line.EndSwPoint.DblX);
                    shapeHeight = Math.Abs(line.StartSwPoint.DblY - line.EndSwPoint.DblY);
                }

                designerItem.SetItemRect(shapeLeft, shapeTop, shapeWidth, shapeHeight);

                if (designerItem is TeachingArrowLineItem)
                {
                    (designerItem as TeachingArrowLineItem).HandleDragPointEnd();
                }
            }
            // Ends the segment handling begun in ThumbDragStarted and has the designer view model
            // reload its segment option values.
            if (designerItem is LineSegmentItem)
            {
                LineSegmentItem lineSegmentItem = designerItem as LineSegmentItem;
                lineSegmentItem.SingleMainLineMoveScaleRotateEnd();
                ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
            }
            else if (designerItem is ArrowLineItem)
            {
                ArrowLineItem arrowLineItem = designerItem as ArrowLineItem;
                if (swLinePointOperaterParam != null)
                {
                    // The after snapshot is taken once the points are rebased; the field is
                    // cleared so the next drag builds a new entry.
                    swLinePointOperaterParam.NewLine = (designerItem.DataContext as SWLine).Clone(true) as SWLine;
                    ServiceRegistry.HistoryHelper.AddHistory(swLinePointOperaterParam);
                    swLinePointOperaterParam = null;
                }
            }
            if (_tipAdorner != null)
            {
                var designerWindow = ServiceRegistry.WinBase;
                // Removed from the same adorner layer of the window's content panel that
                // InitialTipAdorner added it to.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(designerWindow.Content as Panel);
                layer.Remove(_tipAdorner);
                _tipAdorner = null;
            }
            if (designerCanvas != null)
            {
                designerCanvas.SetSelectorDecorator(true);
            }
            isDragStarted = false;
        }

        #region 气泡提示
        private void InitialTipAdorner()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer((ServiceRegistry.WinBase.Content as Panel));
            _tipAdorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
            layer.Add(_tipAdorner);
        }
        private void UpdateTips()
        {
            if (_tipAdorner == null)
            {
                InitialTipAdorner();
            }
            Point startPoint = _swLine.StartSwPoint.ToPoint();
            Point endPoint = _swLine.EndSwPoint.ToPoint();
            //获取角度
            Point x = new Point(startPoint.X + 100, startPoint.Y);
            // The int casts truncate, so 45.9 degrees shows as 45 and the length likewise loses
            // its fraction.
            int degree = (int)MathHelper.GetAngle(startPoint, x, endPoint);
            //获取长度
            int lineLength = (int)MathHelper.GetLineLength(startPoint, endPoint);
            _tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel), "角度: " + degree + "°   长度: " + lineLength);
        }
        #endregion
    }
}
