/*
 * Connects a GestureZoomController to the designer canvas and, when a zoom gesture ends, writes
 * the gesture's scale and offset into each designer item's stored position and size while
 * recording undo history. At gesture start, resizable non-group items are told a resize is
 * beginning. At completion the canvas transform is reset, the page scale is updated, and each
 * non-game item is scaled and shifted. The historyParams list is shared by the completion handler,
 * SetOldHistory and SetNewHistory: old values are captured before an item changes, found again by
 * ID to fill in new values, then the batch goes to HistoryHelper in one call. UpdateGestureZoom
 * must be called when the page size changes so the controller works from the current width and
 * scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UserControls.GestureZoom;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using BribeRex.Designer.DesignerItems.Game;

namespace BribeRex.Designer
{
    /// <summary>
    /// 提供场景缩放服务
    /// </summary>
    public class GestureZoomCore
    {
        public GestureZoomController ucGestureZoom;

        /// <summary>
        /// Filled while GestureCompleted runs and emptied once the batch has been passed to
        /// HistoryHelper; SetNewHistory finds entries here that SetOldHistory added.
        /// </summary>
        private List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        public GestureZoomCore()
        {
            // Passes the canvas, the page width and the current page scale; UpdateGestureZoom
            // passes the same numeric arguments, so change both places together.
            this.ucGestureZoom = new GestureZoomController(
                             ServiceRegistry.DesignerCanvas,
                             ServiceRegistry.DesignerPage.SwPage.DblWidth,
                             ServiceRegistry.DesignerPage.PageScale,
                             3,
                             0.3,
                             false);
            // Removing the handler before adding it keeps it attached only once.
            this.ucGestureZoom.GestureCompleted -= this.UcGestureZoom_GestureCompleted;
            this.ucGestureZoom.GestureCompleted += this.UcGestureZoom_GestureCompleted;

            ucGestureZoom.GestureStart -= UcGestureZoom_GestureStart;
            ucGestureZoom.GestureStart += UcGestureZoom_GestureStart;
        }


        private void UcGestureZoom_GestureStart()
        {
            // Only non-group items that allow resizing are prepared; line segments get
            // PrepareStartManipulation instead of OnSizeChangeStart, so their end is later read
            // through EndManipulation or EndRoomCtrl.
            foreach (var item in ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(p => p.IsGroup == false && p.AllowResize == true))
            {
                if(item is LineSegmentItem lineSegmentItem)
                {
                    lineSegmentItem.PrepareStartManipulation();
                    continue;
                }
                item.OnSizeChangeStart();
            }
        }
       
        /// <summary>
        /// 场景大小改变的时候，调用此方法
        /// </summary>
        public void UpdateGestureZoom()
        {
            // Refreshes only the controller's parameters; the event subscriptions made in the
            // constructor stay as they are.
            this.ucGestureZoom.SetParam(ServiceRegistry.DesignerCanvas,
                    ServiceRegistry.DesignerPage.SwPage.DblWidth,
                    ServiceRegistry.DesignerPage.PageScale,
                    3,
                    0.3);
        }

        /// <summary>
        /// 缩放结束
        /// </summary>
        /// <param name="gestureMatrix"></param>
        /// <param name="dblScale"></param>
        private void UcGestureZoom_GestureCompleted(Matrix gestureMatrix, double dblScale)
        {
            try
            {
                // Drops the canvas's temporary gesture transform, because the same matrix is
                // applied below to each item's stored coordinates; keeping both would show the
                // zoom twice.
                ServiceRegistry.DesignerCanvas.RenderTransform = new MatrixTransform();

                // A page-scale history entry is added only when the scale really changed, using an
                // exact double comparison.
                if (ServiceRegistry.DesignerPage.PageScale != dblScale)
                {
                    this.historyParams.Add(new GestureZoomOperaterParam
                    {
                        ID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = SWElementType.DesignerPage,
                        OldScale = ServiceRegistry.DesignerPage.PageScale,
                        NewScale = dblScale,
                    });
                }

                ServiceRegistry.DesignerPage.PageScale = dblScale;

                // GameItem instances are left out and are neither moved nor recorded in history.
                var items = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(p => !(p is GameItem));
                double offsetX = gestureMatrix.OffsetX;
                double offsetY = gestureMatrix.OffsetY;
                // Only the diagonal scale terms and the offsets are read; any rotation or skew
                // terms of the matrix are ignored.
                double scaleX = gestureMatrix.M11;
                double scaleY = gestureMatrix.M22;

                foreach (var item in items)
                {
                    this.SetOldHistory(item);

                    // Each coordinate is scaled and then shifted: with X = 100, scaleX = 1.5 and
                    // offsetX = 20 the new X is 170, and a width of 40 becomes 60 because sizes
                    // are scaled but not offset.
                    item.SwElement.DblX = item.SwElement.DblX * scaleX + offsetX;
                    item.SwElement.DblY = item.SwElement.DblY * scaleY + offsetY;
                    item.SwElement.DblWidth = item.SwElement.DblWidth * scaleX;
                    item.SwElement.DblHeight = item.SwElement.DblHeight * scaleY;

                    var lineSegmentItem = item as LineSegmentItem;
                    // Line segments with sub lines scale those sub lines without history of their
                    // own; their location is refreshed only when the gesture also moved the
                    // canvas.
                    if (lineSegmentItem != null && lineSegmentItem.HasSubLine)
                    {
                        lineSegmentItem.ScaleUcSubLineSegWithoutHistory(scaleX, scaleY);
                        if (offsetX != 0 || offsetY != 0)
                            lineSegmentItem.UpdateUcSubLineSegLocation();
                    }


                    // Ordinary items get both OnSizeChange and OnSizeChangeEnd. Line segments
                    // without sub lines get only OnSizeChange. Line segments with sub lines get
                    // neither, because SetNewHistory finishes them through EndManipulation.
                    if (!(item is LineSegmentItem))
                    {
                        item.OnSizeChange(scaleX, scaleY);
                        item.OnSizeChangeEnd();
                    }
                    else if (!(item as LineSegmentItem).HasSubLine)
                    {
                        item.OnSizeChange(scaleX, scaleY);
                    }

                    // Must follow SetOldHistory for the same item, because it looks up the entry
                    // that call added by item ID.
                    this.SetNewHistory(item);
                }

                // Every entry gathered for this gesture, including the page-scale entry, is handed
                // over in a single AddHistory call.
                if (this.historyParams.Count > 0)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(this.historyParams);
                    this.historyParams.Clear();
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }

        }
        /// <summary>
        /// Captures values before scaling. Pen strokes store their bounds together with their
        /// stylus points as JSON. Other non-line items store location, size and rotation. Line
        /// segments add nothing here, because their entry comes from SetNewHistory.
        /// </summary>
        private void SetOldHistory(DesignerItem item)
        {
            if (item is PenStrokeItem)
            {
                this.historyParams.Add(new BribeRex.HistoryCenter.OperaterParameter.Stroke.SWStrokeBoundsOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldX = item.SwElement.DblX,
                    OldY = item.SwElement.DblY,
                    OldWidth = item.SwElement.DblWidth,
                    OldHeight = item.SwElement.DblHeight,
                    OldRotate = item.SwElement.DblRotate,
                    OldStylusPoints = (item.SwElement as TalmeRen.Entity.Elements.Pen.SWStroke).StylusPoints.ToJson()
                });
                return;
            }

            if (!(item is LineSegmentItem))
            {
                this.historyParams.Add(new MoveResizeRotateOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    Action = SWOperationAction.ResizeElement,
                    DblLocationXOld = item.SwElement.DblX,
                    DblLocationYOld = item.SwElement.DblY,
                    DblWidthOld = item.SwElement.DblWidth,
                    DblHeightOld = item.SwElement.DblHeight,
                    RotateAngelOld = item.SwElement.DblRotate
                });
            }
        }

        /// <summary>
        /// Completes the entry SetOldHistory made for this item. For line segments it adds a new
        /// entry built by the item itself.
        /// </summary>
        private void SetNewHistory(DesignerItem item)
        {
            if (item is PenStrokeItem)
            {
                // Takes the first entry whose ID matches this item; this depends on SetOldHistory
                // having run for the same item during this gesture.
                var oldparam = this.historyParams.FirstOrDefault(p => p.ID.Equals(item.ID))
                                        as BribeRex.HistoryCenter.OperaterParameter.Stroke.SWStrokeBoundsOperaterParam;
                oldparam.NewX = item.SwElement.DblX;
                oldparam.NewY = item.SwElement.DblY;
                oldparam.NewWidth = item.SwElement.DblWidth;
                oldparam.NewHeight = item.SwElement.DblHeight;
                oldparam.NewRotate = item.SwElement.DblRotate;
                oldparam.NewStylusPoints = (item.SwElement as TalmeRen.Entity.Elements.Pen.SWStroke).StylusPoints.ToJson();
                return;
            }

            if (item is LineSegmentItem lineSegITem)
            {
                HistoryCenter.OperaterParameter.OperaterParamBase param;
                // With sub lines the entry comes from EndManipulation, otherwise from EndRoomCtrl;
                // a null result means nothing is recorded for this item.
                if (lineSegITem.HasSubLine)
                    param = lineSegITem.EndManipulation();
                else
                    param = lineSegITem.EndRoomCtrl();

                if(param!=null)
                {
                    this.historyParams.Add(param);
                }
            }
            else
            {
                // Fills in the after-values of the ResizeElement entry added by SetOldHistory for
                // this item.
                var moveParam = this.historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                moveParam.DblLocationXNew = item.SwElement.DblX;
                moveParam.DblLocationYNew = item.SwElement.DblY;
                moveParam.DblWidthNew = item.SwElement.DblWidth;
                moveParam.DblHeightNew = item.SwElement.DblHeight;
                moveParam.RotateAngelNew = item.SwElement.DblRotate;
            }
        }

    }  
}
