/*
 * Resizes a multi-item selection from one corner of the selection frame while keeping aspect
 * ratios. A drag start groups the selected items into a temporary item, stores each item's
 * rotation in radians and snapshots its pre-resize bounds into history records. Each drag delta
 * resizes that group from the dragged corner, then scales every other top-level item by the
 * group's width factor about its own matching corner and moves the selector frame onto the group.
 * Drag completion ungroups, writes the new bounds into the records, hands them to the history
 * service and releases temporary items. Edge handles get a cursor and run start and completion,
 * but they change no size.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.ViewModels.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalmeRen.Animation;
using TalmeRen.Entity.Cursors;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs.SelectorDecorator
{
    /// <summary>
    /// The thumb's VerticalAlignment and HorizontalAlignment decide which corner or edge it stands
    /// for. The cursor angle and the resize branch both read them, so they must be set before the
    /// thumb is hovered or dragged.
    /// </summary>
    public class SelectorResizeThumb : Thumb 
    {
        /// <summary>
        /// Taken from DataContext on hover and at drag start. Its IsWorking flag is raised during
        /// deltas, and its position and size follow the group item.
        /// </summary>
        private ElementSelector elementSelector;
        /// <summary>
        /// Visual parent of the selector, asked to reposition the selector once the drag completes.
        /// </summary>
        private SelectorView selectorView;
        /// <summary>
        /// Temporary group built at each drag start. All corner geometry is computed on it, and
        /// while it is null DragDelta does nothing.
        /// </summary>
        private DesignerItem selectorGroupsItem;
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// Items captured at drag start. DragDelta and DragCompleted walk this list, so the set
        /// stays fixed for the whole drag even if the selection changes. It may hold the group item
        /// itself, hence the identity and ID checks wherever it is walked.
        /// </summary>
        private List<DesignerItem> lstSelectionItems;
        /// <summary>
        /// Undo records for one drag. Strokes and ordinary items are added at drag start, line
        /// segments at completion, and the list is then submitted and cleared.
        /// </summary>
        private readonly List<OperaterParamBase> historyParams = new List<OperaterParamBase>();
        /// <summary>
        /// Rotation in radians per item ID, captured once at drag start so the angle stays constant
        /// during the drag. Every resize helper indexes it, so an item missing here throws
        /// KeyNotFoundException, and a duplicate ID at drag start makes Add throw.
        /// </summary>
        private Dictionary<Guid,double> dictRadian = new Dictionary<Guid, double>();
             
        /// <summary>
        /// MouseEnter only sets the cursor. All resize state is built in DragStarted and torn down
        /// in DragCompleted.
        /// </summary>
        public SelectorResizeThumb()
        {
            lstSelectionItems = new List<DesignerItem>();

            DragStarted += new DragStartedEventHandler(ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
            DragCompleted += ResizeThumb_DragCompleted;
            MouseEnter += ResizeThumb_MouseEnter;
        }

        /// <summary>
        /// Builds a resize cursor from the bundled image, passing the handle's angle to the image
        /// helper so one bitmap serves every handle. It also refreshes elementSelector and
        /// selectorView from the data context.
        /// </summary>
        private void ResizeThumb_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            elementSelector = this.DataContext as ElementSelector;
            selectorView = VisualTreeHelper.GetParent(elementSelector) as SelectorView;
            double activeAngle = GetCurrentLocation() % 360;
            // A new frame is created on every hover. DelayCreation defers decoding until the
            // pixels are needed.
            BitmapFrame frame = BitmapFrame.Create(new Uri("pack://application:,,,/Images/Cursors/resizecur.png"), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
            // The angle travels with the frame to ImageHelper, which produces the bitmap the
            // cursor is made from.
            Cursor = BitmapCursor.CreateBmpCursor(ImageHelper.Instance.BitmapSourceToBitmap(frame, activeAngle));
        }

        /// <summary>
        /// Maps the handle's alignment to a cursor angle in degrees: top-left 135, top-right 225,
        /// bottom-left 45, bottom-right 315, top or bottom edge 0, left or right edge 90. A Center
        /// or Stretch pair matches no branch and yields 0.
        /// </summary>
        private double GetCurrentLocation()
        {
            double angle = 0;

            if (VerticalAlignment == System.Windows.VerticalAlignment.Top && HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
            {
                angle = 135;
            }
            else if (VerticalAlignment == System.Windows.VerticalAlignment.Top && HorizontalAlignment == System.Windows.HorizontalAlignment.Right)
            {
                angle = 225;
            }
            else if (VerticalAlignment == System.Windows.VerticalAlignment.Bottom && HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
            {
                angle = 45;
            }
            else if (VerticalAlignment == System.Windows.VerticalAlignment.Bottom && HorizontalAlignment == System.Windows.HorizontalAlignment.Right)
            {
                angle = 315;
            }
            else if (VerticalAlignment == System.Windows.VerticalAlignment.Top)
            {
                angle = 0;
            }
            else if (VerticalAlignment == System.Windows.VerticalAlignment.Bottom)
            {
                angle = 0;
            }
            else if (HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
            {
                angle = 90;
            }
            else if (HorizontalAlignment == System.Windows.HorizontalAlignment.Right)
            {
                angle = 90;
            }

            return angle;
        }

        /// <summary>
        /// Remembers which axis drove the last aspect-ratio correction in ResizeByRation; true
        /// means the height was derived from the width. It persists across DragDelta events and is
        /// reset only at drag completion.
        /// </summary>
        bool isX = false;
        /// <summary>
        /// Prepares a drag. It groups the current selection into one temporary item; then, for each
        /// selected non-tree item, it stores the rotation, adds the item to lstSelectionItems and
        /// snapshots its old bounds into historyParams.
        /// </summary>
        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                elementSelector = this.DataContext as ElementSelector;
                selectorView = VisualTreeHelper.GetParent(elementSelector) as SelectorView;
                // GroupSelectedItems builds the item whose bounds DragDelta resizes. Every other
                // item only follows its width ratio.
                selectorGroupsItem = DesignerVM.GroupSelectedItems();
                // Flagged as temporary before it joins the selection. The completion handler
                // ungroups it and ends with ReleaseAllTempItem in a finally block.
                selectorGroupsItem.IsTempItem = true;

                // The ChangeBy methods look up the group's ID in dictRadian, so the group has to
                // be among the items enumerated below.
                ServiceRegistry.SelectionService.AddToSelection(selectorGroupsItem);

                if (selectorGroupsItem != null)
                {
                    designerCanvas = VisualTreeHelper.GetParent(selectorGroupsItem) as DesignerCanvas;

                    // Both collections are fields reused across drags, so they are emptied before
                    // refilling.
                    dictRadian.Clear();

                    lstSelectionItems.Clear();

                    // Tree items are filtered out, so they receive no angle, no history record and
                    // no resize.
                    foreach (DesignerItem item in ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => !(item is TreeBaseItem)))
                    {
                        // Only non-group items that allow resizing get the start notification.
                        // Every other item in the loop is still listed and given an angle.
                        if (!item.IsGroup && item.AllowResize)
                        {
                            item.OnSizeChangeStart();
                        }

                        // Add throws on a repeated ID. The exception lands in the catch below and
                        // leaves the remaining items unprocessed.
                        dictRadian.Add(item.ID, GetRadian(item));
                        lstSelectionItems.Add(item);

                        // The group item gets an angle but no history record, because it is
                        // ungrouped when the drag completes.
                        if (selectorGroupsItem.ID != item.ID)
                        {
                            // Strokes are recorded with their stylus points serialized to JSON.
                            // DragCompleted fills the matching NewStylusPoints, so both point sets
                            // travel in one record.
                            if (item is PenStrokeItem)
                            {
                                //记录笔迹操作至历史记录中心
                                SWStrokeBoundsOperaterParam strokeParam = new SWStrokeBoundsOperaterParam()
                                {
                                    ID = item.ID,
                                    Type = item.SwElement.SwElementType,
                                    OldX = item.SwElement.DblX,
                                    OldY = item.SwElement.DblY,
                                    OldWidth = item.SwElement.DblWidth,
                                    OldHeight = item.SwElement.DblHeight,
                                    OldRotate = item.SwElement.DblRotate,
                                    OldStylusPoints = JsonHelper.ToJson((item.SwElement as TalmeRen.Entity.Elements.Pen.SWStroke).StylusPoints)
                                };

                                historyParams.Add(strokeParam);
                            }
                            else if (!(item is LineSegmentItem))
                            {
                                // Ordinary items store position, size and rotation before the
                                // resize under the Resize action. The New values are written at
                                // completion.
                                MoveResizeRotateOperaterParam moveParam = new MoveResizeRotateOperaterParam()
                                {
                                    ID = item.ID,
                                    Type = item.SwElement.SwElementType,
                                    Action = TalmeRen.Enumerates.SWOperationAction.Resize,
                                    DblLocationXOld = item.SwElement.DblX,
                                    DblLocationYOld = item.SwElement.DblY,
                                    DblWidthOld = item.SwElement.DblWidth,
                                    DblHeightOld = item.SwElement.DblHeight,
                                    RotateAngelOld = item.SwElement.DblRotate
                                };

                                historyParams.Add(moveParam);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported in a message box. Fields set before the failure keep
                // their values for the rest of the drag.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Converts the item's current rotation from degrees to radians for Math.Sin and Math.Cos;
        /// for example, 90 becomes about 1.5708 and 30 about 0.5236.
        /// </summary>
        private double GetRadian(DesignerItem item)
        {
            return item.CurrentRotate.Angle * Math.PI / 180;
        }

        /// <summary>
        /// Runs for each mouse movement. It resizes the group from the dragged corner with its
        /// aspect ratio kept, then scales every other top-level item by newWidth / startWidth.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (selectorGroupsItem != null)
                {
                    // Marks the selector busy on each movement; DragCompleted clears the flag.
                    elementSelector.IsWorking = true;
                    // Taken from the group on every event. Every correction in ResizeByRation
                    // keeps height / width equal to this value, so it stays the start ratio apart
                    // from rounding; for example, 200 by 100 gives 0.5.
                    double ratio = selectorGroupsItem.Height / selectorGroupsItem.Width;

                    // Only the four corners are handled. A Center or Stretch alignment on either
                    // axis falls through both switches, and the event changes nothing.
                    switch (VerticalAlignment)
                    {
                        case System.Windows.VerticalAlignment.Bottom:
                            double startBottom = Canvas.GetTop(selectorGroupsItem) + selectorGroupsItem.Height;
                            switch (HorizontalAlignment)
                            {
                                case System.Windows.HorizontalAlignment.Left:

                                    // Width before the resize; the quotient of the new width over
                                    // this becomes the scale for the other items.
                                    double startWidth = selectorGroupsItem.Width;
                                    double startLeft = Canvas.GetLeft(selectorGroupsItem);

                                    double deltaHorizontal = e.HorizontalChange;
                                    double deltaVertical = e.VerticalChange;

                                    // If the MinSize guard rejects the change, the group's width
                                    // stays the same, rate is 1 and the other items get zero
                                    // deltas.
                                    ChangeByBottomLeft(selectorGroupsItem,
                                               ref deltaHorizontal, ref deltaVertical, ratio);

                                    double newWidth = selectorGroupsItem.Width;
                                    double rate = 0;
                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        // Only top-level items other than the group are scaled.
                                        // Items with a ParentID are left out of this loop.
                                        if (item != selectorGroupsItem && item.ParentID == Guid.Empty)
                                        {
                                            ratio = item.Height / item.Width;
                                            // Worked example: group width 200 grows to 220, so
                                            // rate is 1.1, and a 50 by 30 item becomes 55 by 33.
                                            rate = newWidth / startWidth;
                                            // Each item keeps its own rotated top-right corner in
                                            // place, as the group does. Items are not moved toward
                                            // or away from the group's anchor.
                                            ChangeOtherLeftBottomEqualSize(item, ratio, rate);
                                        }
                                    }
                                    break;
                                case System.Windows.HorizontalAlignment.Right:
                                    startWidth = selectorGroupsItem.Width;
                                    startLeft = Canvas.GetLeft(selectorGroupsItem);
                                    double startRight = startLeft + selectorGroupsItem.Width;

                                    deltaHorizontal = e.HorizontalChange;
                                    deltaVertical = e.VerticalChange;

                                    // Bottom-right handle: the group's rotated top-left corner
                                    // stays fixed.
                                    ChangeByBottomRight(selectorGroupsItem,
                                               ref deltaHorizontal, ref deltaVertical, ratio);

                                    newWidth = selectorGroupsItem.Width;
                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != selectorGroupsItem && item.ParentID == Guid.Empty)
                                        {
                                            ratio = item.Height / item.Width;
                                            rate = newWidth / startWidth;
                                            // The other items keep their own rotated top-left
                                            // corners in place while scaling.
                                            ChangeOtherRightBottomEqualSize(item, ratio, rate);
                                        }
                                    }
                                    break;
                            }

                            break;
                        case System.Windows.VerticalAlignment.Top:
                            double startTop = Canvas.GetTop(selectorGroupsItem);
                            switch (HorizontalAlignment)
                            {
                                case System.Windows.HorizontalAlignment.Left:
                                    double startWidth = selectorGroupsItem.Width;
                                    double startLeft = Canvas.GetLeft(selectorGroupsItem);

                                    double deltaHorizontal = e.HorizontalChange;
                                    double deltaVertical = e.VerticalChange;

                                    // Top-left handle: when unrotated, the group's bottom-right
                                    // corner stays put.
                                    ChangeByTopLeft(selectorGroupsItem,
                                               ref deltaHorizontal, ref deltaVertical, ratio);

                                    double newWidth = selectorGroupsItem.Width;
                                    double rate = 0;
                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != selectorGroupsItem && item.ParentID == Guid.Empty)
                                        {
                                            ratio = item.Height / item.Width;
                                            rate = newWidth / startWidth;
                                            // Same rate-based scaling, with each item positioned
                                            // by the top-left formulas of ChangeByTopLeft.
                                            ChangeOtherLeftTopEqualSize(item, ratio, rate);
                                        }
                                    }
                                    break;
                                case System.Windows.HorizontalAlignment.Right:
                                    startWidth = selectorGroupsItem.Width;
                                    startLeft = Canvas.GetLeft(selectorGroupsItem);
                                    double startRight = startLeft + selectorGroupsItem.Width;

                                    deltaHorizontal = e.HorizontalChange;
                                    deltaVertical = e.VerticalChange;

                                    // Top-right handle: when unrotated, the group's left edge and
                                    // bottom stay put.
                                    ChangeByTopRight(selectorGroupsItem,
                                             ref deltaHorizontal, ref deltaVertical, ratio);

                                    newWidth = selectorGroupsItem.Width;
                                    rate = 0;
                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != selectorGroupsItem && item.ParentID == Guid.Empty)
                                        {
                                            ratio = item.Height / item.Width;
                                            rate = newWidth / startWidth;
                                            ChangeOtherTopRightEqualSize(item, ratio, rate);
                                        }
                                    }
                                    break;
                            }

                            break;
                    }


                    // Marked handled so the event is not routed further once the group has been
                    // processed.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Bottom-left handle on the group. Deltas are amounts to remove from the size, positive
        /// shrinking and negative growing, as the MinSize guard compares Height - deltaVertical.
        /// Returns false and changes nothing when either side would fall below MinSize.
        /// </summary>
        bool ChangeByBottomLeft(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            // Dragging down gives a positive VerticalChange and so a negative delta, which grows
            // the height; dragging right shrinks the width. Math.Min caps a shrink at the current
            // size, so a 250 shrink on width 200 becomes 200, while growth is not capped.
            double deltaVertical = Math.Min(-verticalChange, item.Height);
            double deltaHorizontal = Math.Min(horizontalChange, item.Width);

            // One of the two deltas is recomputed from the other so that height / width keeps the
            // given ratio.
            ResizeByRation(item, ref deltaHorizontal, ref deltaVertical, ratio);

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewLeft, dblNewTop;
                // The rotated top-right corner is the anchor that stays still on screen.
                LeftBottomResizeChangeLeftTop(item, dblAngle, deltaVertical, deltaHorizontal, out dblNewLeft, out dblNewTop);

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                // The selector frame follows the group right after each successful resize.
                SetSelectorSize();
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Copies the group's model bounds from SwElement onto the selector frame. It does nothing
        /// until both the group and the selector are set.
        /// </summary>
        private void SetSelectorSize()
        {
            if (selectorGroupsItem != null && elementSelector != null)
            {
                Canvas.SetLeft(elementSelector, selectorGroupsItem.SwElement.DblX);
                Canvas.SetTop(elementSelector, selectorGroupsItem.SwElement.DblY);
                elementSelector.Width = selectorGroupsItem.SwElement.DblWidth;
                elementSelector.Height = selectorGroupsItem.SwElement.DblHeight;
            }
        }

        /// <summary>
        /// Bottom-right handle: the same guard and sign rules as ChangeByBottomLeft, anchored at
        /// the rotated top-left corner.
        /// </summary>
        bool ChangeByBottomRight(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            // Both changes are negated, so dragging right or down gives negative deltas that grow
            // the item; for example, HorizontalChange 12 becomes deltaHorizontal -12.
            double deltaVertical = Math.Min(-verticalChange, item.Height);
            double deltaHorizontal = Math.Min(-horizontalChange, item.Width);

            ResizeByRation(item, ref deltaHorizontal, ref deltaVertical, ratio);

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewLeft, dblNewTop;
                RightBottomResizeChangeLeftTop(item, dblAngle, deltaVertical, deltaHorizontal, out dblNewLeft, out dblNewTop);
                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                SetSelectorSize();
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// 左下角位置调整，导致左上角位置变化
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dblAngle"></param>
        /// <param name="deltaVertical"></param>
        /// <param name="deltaHorizontal"></param>
        /// <param name="dblNewLeft"></param>
        /// <param name="dblNewTop"></param>
        private void LeftBottomResizeChangeLeftTop(DesignerItem item,
            double dblAngle,
            double deltaVertical, double deltaHorizontal, out double dblNewLeft, out double dblNewTop)
        {
            //求中心点坐标
            double dblCenterX = Canvas.GetLeft(item);
            // Finds the unrotated left and top that keep the rotated top-right corner in place
            // after the size changes by the deltas. dblCenterX and dblCenterY hold the item's
            // current Canvas left and top.
            double dblCenterY = Canvas.GetTop(item);

            // The rotation pivot is the box midpoint; the corners below are rotated about it by
            // dblAngle.
            double dblMidX = dblCenterX + item.Width / 2;
            double dblMidY = dblCenterY + item.Height / 2;

            double dblRtRightX = dblCenterX + item.Width;
            double dblRtRightY = dblCenterY;

            //右上角顶点旋转之后的坐标
            double dblCurrRtTopX = (dblRtRightX - dblMidX) * Math.Cos(dblAngle) - (dblRtRightY - dblMidY) * Math.Sin(dblAngle) + dblMidX;
            // Standard 2D rotation about the midpoint: x' = dx cos - dy sin + cx and y' = dy cos +
            // dx sin + cy.
            double dblCurrRtTopY = (dblRtRightY - dblMidY) * Math.Cos(dblAngle) + (dblRtRightX - dblMidX) * Math.Sin(dblAngle) + dblMidY;

            double dblLTLeftX = dblCenterX;
            double dblLTLeftY = dblCenterY+item.Height;

            //左下角顶点旋转之后的坐标
            double dblCurrLTLeftX = (dblLTLeftX - dblMidX) * Math.Cos(dblAngle) - (dblLTLeftY - dblMidY) * Math.Sin(dblAngle) + dblMidX;
            // The rotated bottom-left corner fixes the direction of the diagonal the resize runs
            // along.
            double dblCurrLTLeftY = (dblLTLeftY - dblMidY) * Math.Cos(dblAngle) + (dblLTLeftX - dblMidX) * Math.Sin(dblAngle) + dblMidY;

            double dblNewDiagLength = Math.Sqrt(Math.Pow(item.Width, 2) + Math.Pow(item.Height, 2));
            // As named, dblNewDiagLength is the current diagonal and dblOldDiagLength is half the
            // resized diagonal. Their quotient places the resized box's midpoint on the current
            // diagonal, measured from the anchor. This works because the aspect ratio is kept, so
            // the new diagonal lies along the old one.
            double dblOldDiagLength = 0.5 * (Math.Sqrt(Math.Pow(item.Width - deltaHorizontal, 2) + Math.Pow(item.Height - deltaVertical, 2)));
            //右上角顶点坐标的缩小比例
            double dblRadio = dblOldDiagLength / dblNewDiagLength;

            // Point at fraction dblRadio from the rotated top-right corner toward the rotated
            // bottom-left corner, which is the resized box's midpoint on screen.
            double dblTempX = dblRadio * (dblCurrLTLeftX - dblCurrRtTopX) + dblCurrRtTopX;
            double dblTempY = dblRadio * (dblCurrLTLeftY - dblCurrRtTopY) + dblCurrRtTopY;

            // Rotating the anchor back by -dblAngle around that midpoint gives where the top-right
            // corner sits before rotation.
            double dblNewCorRTX = (dblCurrRtTopX - dblTempX) * Math.Cos(-dblAngle) - (dblCurrRtTopY - dblTempY) * Math.Sin(-dblAngle) + dblTempX;
            double dblNewCorRTY = (dblCurrRtTopY - dblTempY) * Math.Cos(-dblAngle) + (dblCurrRtTopX - dblTempX) * Math.Sin(-dblAngle) + dblTempY;

            // Worked example at angle 0: a 200 by 100 box at 0,0 growing by 20 and 10 has dblRadio
            // 0.55, midpoint 90,55 and anchor 200,0. The new left is therefore 200 - 220 = -20,
            // the top stays 0, and the right edge remains at 200.
            dblNewLeft = dblNewCorRTX - (item.Width - deltaHorizontal);
            dblNewTop = dblNewCorRTY;
        }

        /// <summary>
        /// 右下角位置调整，导致左上角顶点位置变换
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dblAngle"></param>
        /// <param name="deltaVertical"></param>
        /// <param name="deltaHorizontal"></param>
        /// <param name="dblNewLeft"></param>
        /// <param name="dblNewTop"></param>
        private void RightBottomResizeChangeLeftTop(DesignerItem item,
            double dblAngle,
            double deltaVertical, double deltaHorizontal, out double dblNewLeft, out double dblNewTop)
        {
            //求中心点坐标
            double dblCenterX = Canvas.GetLeft(item);
            // Finds the unrotated left and top that keep the rotated top-left corner in place when
            // the size changes by the deltas. dblCenterX and dblCenterY hold the current Canvas
            // left and top.
            double dblCenterY = Canvas.GetTop(item);

            double dblMidX = dblCenterX + item.Width / 2;
            double dblMidY = dblCenterY + item.Height / 2;

            double dblLeftStartX = dblCenterX;
            double dblLeftStartY = dblCenterY;

            //显然当前左上角顶点坐标为
            double dblLtTopX = (dblLeftStartX - dblMidX) * Math.Cos(dblAngle) - (dblLeftStartY - dblMidY) * Math.Sin(dblAngle) + dblMidX;
            // The rotated top-left corner is the anchor that must not move on screen.
            double dblLtTopY = (dblLeftStartY - dblMidY) * Math.Cos(dblAngle) + (dblLeftStartX - dblMidX) * Math.Sin(dblAngle) + dblMidY;


            double dblRightEndX = dblLeftStartX + item.Width;
            double dblRightEndY = dblLeftStartY + item.Height;

            //右下角顶点旋转角度之后的坐标
            double dblCurrRtBottomX = (dblRightEndX - dblMidX) * Math.Cos(dblAngle) - (dblRightEndY - dblMidY) * Math.Sin(dblAngle) + dblMidX;
            // Rotated bottom-right corner; the anchor and this point span the diagonal the resize
            // runs along.
            double dblCurrRtBottomY = (dblRightEndY - dblMidY) * Math.Cos(dblAngle) + (dblRightEndX - dblMidX) * Math.Sin(dblAngle) + dblMidY;

            //求当前对角线的距离
            double dblOldDiagLength = Math.Sqrt(Math.Pow(item.Width, 2) + Math.Pow(item.Height, 2));
            // Half the resized diagonal over the current one. With the aspect ratio kept, the
            // resized box's midpoint lies on the current diagonal at this fraction from the
            // anchor.
            double dblNewDiagLength = 0.5 * (Math.Sqrt(Math.Pow(item.Width - deltaHorizontal, 2) + Math.Pow(item.Height - deltaVertical, 2)));
            //右上角顶点坐标的缩小比例
            double dblRadio = dblNewDiagLength / dblOldDiagLength;

            //求得缩小后的左上角顶点坐标
            double dblTempX = dblRadio * (dblCurrRtBottomX - dblLtTopX) + dblLtTopX;
            // Example at angle 0: 200 by 100 at 0,0 growing to 220 by 110 gives dblRadio 0.55 and
            // midpoint 110,55.
            double dblTempY = dblRadio * (dblCurrRtBottomY - dblLtTopY) + dblLtTopY;

            //反向求左上角未旋转之前的坐标位置
            double dblRealX = (dblLtTopX - dblTempX) * Math.Cos(-dblAngle) - (dblLtTopY - dblTempY) * Math.Sin(-dblAngle) + dblTempX;
            // Rotating the anchor by -dblAngle about the new midpoint undoes the rotation. At
            // angle 0 it returns 0,0, so the top-left stays.
            double dblRealY = (dblLtTopY - dblTempY) * Math.Cos(-dblAngle) + (dblLtTopX - dblTempX) * Math.Sin(-dblAngle) + dblTempY;

            dblNewLeft = dblRealX;
            dblNewTop = dblRealY;
        }

        /// <summary>
        /// Top-left handle: positive changes shrink the item, since dragging the corner down or
        /// right pulls it inward. The new left and top are corrected with sine and cosine terms
        /// weighted by RenderTransformOrigin.
        /// </summary>
        bool ChangeByTopLeft(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            // No negation here: a VerticalChange of 8 shrinks the height by 8, capped at the
            // current height.
            double deltaVertical = Math.Min(verticalChange, item.Height);
            double deltaHorizontal = Math.Min(horizontalChange, item.Width);

            ResizeByRation(item, ref deltaHorizontal, ref deltaVertical, ratio);

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                // At angle 0 the cosine terms cancel the origin parts and the sine terms vanish.
                // The top then becomes top + deltaVertical and the left becomes left +
                // deltaHorizontal, so the bottom-right corner stays put.
                double dblNewTop = Canvas.GetTop(item) +
                   deltaVertical * Math.Cos(-dblAngle) + item.RenderTransformOrigin.Y * deltaVertical * (1 - Math.Cos(-dblAngle));
                dblNewTop += deltaHorizontal * Math.Sin(dblAngle) - item.RenderTransformOrigin.X * deltaHorizontal * Math.Sin(dblAngle);

                double dblNewLeft = Canvas.GetLeft(item) +
                    deltaVertical * Math.Sin(-dblAngle) - item.RenderTransformOrigin.Y * deltaVertical * Math.Sin(-dblAngle);
                dblNewLeft += deltaHorizontal * Math.Cos(dblAngle) + item.RenderTransformOrigin.X * deltaHorizontal * (1 - Math.Cos(dblAngle));

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                SetSelectorSize();
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Top-right handle: VerticalChange is used as is and HorizontalChange is negated, so
        /// dragging up or right gives negative deltas that grow the item.
        /// </summary>
        bool ChangeByTopRight(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            double deltaVertical = Math.Min(verticalChange, item.Height);
            double deltaHorizontal = Math.Min(-horizontalChange, item.Width);

            ResizeByRation(item, ref deltaHorizontal, ref deltaVertical, ratio);

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                // At angle 0 the width terms vanish, leaving the left unchanged and the top moved
                // by deltaVertical, so the left and bottom edges hold still.
                double dblNewTop = Canvas.GetTop(item) +
                   deltaVertical * Math.Cos(-dblAngle) + item.RenderTransformOrigin.Y * deltaVertical * (1 - Math.Cos(-dblAngle));
                dblNewTop -= item.RenderTransformOrigin.X * deltaHorizontal * Math.Sin(dblAngle);

                double dblNewLeft = Canvas.GetLeft(item) +
                    deltaVertical * Math.Sin(-dblAngle) - item.RenderTransformOrigin.Y * deltaVertical * Math.Sin(-dblAngle);
                dblNewLeft += deltaHorizontal * (item.RenderTransformOrigin.X * (1 - Math.Cos(dblAngle)));

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                SetSelectorSize();
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// 按照比例调整
        /// </summary>
        /// <param name="item"></param>
        /// <param name="deltaHorizontal"></param>
        /// <param name="deltaVertical"></param>
        /// <param name="ratio"></param>
        private void ResizeByRation(DesignerItem item, ref double deltaHorizontal, ref double deltaVertical, double ratio)
        {
            // Makes newHeight / newWidth equal ratio by recomputing one delta from the other.
            // Height - ratio * (Width - deltaHorizontal) lets width drive; Width - (Height -
            // deltaVertical) / ratio lets height drive. Example: 200 by 100, ratio 0.5, deltas -20
            // and -4 with isX false, so width drives, deltaVertical becomes 100 - 0.5 * 220 = -10,
            // and isX turns true.
            if (Math.Abs(deltaHorizontal) < Math.Abs(deltaVertical))
            {
                // Vertical movement is larger. If the last call let width drive and the height
                // grows, height now drives; for example, a 220 by 110 box with deltas -2 and -6
                // gives deltaHorizontal 220 - 116 / 0.5 = -12.
                if (isX && deltaVertical <= 0)
                {
                    deltaHorizontal = item.Width - (item.Height - deltaVertical) / ratio;
                    isX = false;
                }
                else
                {
                    // Reached when the height shrinks or the last call let height drive; the width
                    // delta then drives.
                    deltaVertical = item.Height - ratio * (item.Width - deltaHorizontal);
                    isX = true;
                }
            }
            else
            {
                // Horizontal movement is at least as large. A growing width drives unless the last
                // call already let width drive.
                if (deltaHorizontal <= 0 && !isX)
                {
                    deltaVertical = item.Height - ratio * (item.Width - deltaHorizontal);
                    isX = true;
                }
                else
                {
                    // Shrinking width, or width drove last time: height drives, and the width
                    // delta is recomputed.
                    deltaHorizontal = item.Width - (item.Height - deltaVertical) / ratio;
                    isX = false;
                }
            }
        }

        /// <summary>
        /// Scales an item other than the group by rate and places it with the same formulas as
        /// ChangeByTopLeft, so at angle 0 its bottom-right corner stays still. Both sides use one
        /// factor, so the aspect ratio is kept without ResizeByRation.
        /// </summary>
        bool ChangeOtherLeftTopEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            double width = item.Width;
            double height = item.Height;

            // Example: 50 by 30 with rate 1.1 gives 55 by 33 and deltas -5 and -3; with rate 0.9
            // the deltas would be 5 and 3.
            double dblNewWidth = width * rate;
            double dblNewHeight = height * rate;

            double deltaVertical = height - dblNewHeight;
            double deltaHorizontal = width - dblNewWidth;

            // When scaling would drop a side below MinSize, this item is left as is for this event
            // while the group still changes.
            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewTop = Canvas.GetTop(item) +
                   deltaVertical * Math.Cos(-dblAngle) + item.RenderTransformOrigin.Y * deltaVertical * (1 - Math.Cos(-dblAngle));
                dblNewTop += deltaHorizontal * Math.Sin(dblAngle) - item.RenderTransformOrigin.X * deltaHorizontal * Math.Sin(dblAngle);

                double dblNewLeft = Canvas.GetLeft(item) +
                    deltaVertical * Math.Sin(-dblAngle) - item.RenderTransformOrigin.Y * deltaVertical * Math.Sin(-dblAngle);
                dblNewLeft += deltaHorizontal * Math.Cos(dblAngle) + item.RenderTransformOrigin.X * deltaHorizontal * (1 - Math.Cos(dblAngle));

                // No SetSelectorSize call here: the frame tracks the group only, and the group's
                // own call already updated it.
                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);


                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Top-right counterpart for non-group items: rate scaling with the ChangeByTopRight
        /// formulas, so at angle 0 the left and bottom edges stay.
        /// </summary>
        bool ChangeOtherTopRightEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            double width = item.Width;
            double height = item.Height;

            double dblNewWidth = width * rate;
            double dblNewHeight = height * rate;

            double deltaVertical = height - dblNewHeight;
            double deltaHorizontal = width - dblNewWidth;

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewTop = Canvas.GetTop(item) +
                   deltaVertical * Math.Cos(-dblAngle) + item.RenderTransformOrigin.Y * deltaVertical * (1 - Math.Cos(-dblAngle));
                dblNewTop -= item.RenderTransformOrigin.X * deltaHorizontal * Math.Sin(dblAngle);

                double dblNewLeft = Canvas.GetLeft(item) +
                    deltaVertical * Math.Sin(-dblAngle) - item.RenderTransformOrigin.Y * deltaVertical * Math.Sin(-dblAngle);
                dblNewLeft += deltaHorizontal * (item.RenderTransformOrigin.X * (1 - Math.Cos(dblAngle)));

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);

                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Bottom-left counterpart for non-group items: rate scaling anchored at the item's rotated
        /// top-right corner via LeftBottomResizeChangeLeftTop.
        /// </summary>
        bool ChangeOtherLeftBottomEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            double width = item.Width;
            double height = item.Height;

            double dblNewWidth = width * rate;
            double dblNewHeight = height * rate;

            double deltaVertical = height - dblNewHeight;
            double deltaHorizontal = width - dblNewWidth;

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewLeft, dblNewTop;
                LeftBottomResizeChangeLeftTop(item, dblAngle, deltaVertical, deltaHorizontal, out dblNewLeft, out dblNewTop);

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Bottom-right counterpart: rate scaling anchored at the item's rotated top-left corner
        /// via RightBottomResizeChangeLeftTop.
        /// </summary>
        bool ChangeOtherRightBottomEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isOk = false;

            double dblAngle = dictRadian[item.ID];

            double width = item.Width;
            double height = item.Height;

            double dblNewWidth = width * rate;
            double dblNewHeight = height * rate;

            double deltaVertical = height - dblNewHeight;
            double deltaHorizontal = width - dblNewWidth;

            if (item.Height - deltaVertical >= item.MinSize &&
                item.Width - deltaHorizontal >= item.MinSize)
            {
                double dblNewLeft, dblNewTop;
                RightBottomResizeChangeLeftTop(item, dblAngle, deltaVertical, deltaHorizontal, out dblNewLeft, out dblNewTop);

                item.DragSize(deltaHorizontal, deltaVertical, dblNewLeft, dblNewTop);
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Ends a drag. It ungroups the temporary group, notifies each item, completes the history
        /// records with the new bounds and submits them, then resets per-drag state. Temporary
        /// items are released even when a step throws.
        /// </summary>
        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // Ungrouping comes first, before each item's final bounds are read from SwElement
                // for the history records.
                DesignerVM.UnGroupByItem(selectorGroupsItem);

                if (elementSelector != null)
                {
                    elementSelector.IsWorking = false;
                    // Repositions the selector now that the group is gone.
                    selectorView.SetSelectorLocation();

                    foreach (var item in lstSelectionItems)
                    {
                        // The group item is skipped because it has no history record.
                        if (item.ID != selectorGroupsItem.ID)
                        {
                            // Counterpart of the OnSizeChangeStart call made at drag start.
                            item.OnSizeChangeEnd();

                            if (item is PenStrokeItem)
                            {
                                //记录笔迹操作至历史记录中心
                                var operatorParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as SWStrokeBoundsOperaterParam;
                                // The stroke record made at drag start is found by item ID and
                                // completed with the post-resize bounds and stylus points.
                                operatorParam.NewX = item.SwElement.DblX;
                                operatorParam.NewY = item.SwElement.DblY;
                                operatorParam.NewWidth = item.SwElement.DblWidth;
                                operatorParam.NewHeight = item.SwElement.DblHeight;
                                operatorParam.NewRotate = item.SwElement.DblRotate;
                                operatorParam.NewStylusPoints = JsonHelper.ToJson((item.SwElement as TalmeRen.Entity.Elements.Pen.SWStroke).StylusPoints);
                            }
                            else
                            {
                                if (item is LineSegmentItem lineItem)
                                {
                                    // Line segments produce their own record here; a null result
                                    // adds nothing.
                                    var lineParam = lineItem.EndRoomCtrl();
                                    if (lineParam != null)
                                        historyParams.Add(lineParam);
                                }
                                else
                                {
                                    // Found by ID among the records from drag start; the cast
                                    // picks the move, resize and rotate record.
                                    var operatorParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                                    operatorParam.DblLocationXNew = item.SwElement.DblX;
                                    operatorParam.DblLocationYNew = item.SwElement.DblY;
                                    operatorParam.DblWidthNew = item.SwElement.DblWidth;
                                    operatorParam.DblHeightNew = item.SwElement.DblHeight;
                                    operatorParam.RotateAngelNew = item.SwElement.DblRotate;

                                    // IsMovedOld is read before OnDragCompleted may run and
                                    // IsMovedNew after it, so the record holds the flag on both
                                    // sides of that call.
                                    operatorParam.IsMovedOld = item.SwElement.IsMoved;
                                    if (operatorParam.IsMoved)
                                        item.OnDragCompleted();
                                    operatorParam.IsMovedNew = item.SwElement.IsMoved;
                                }
                            }

                        }
                    }

                    // All records gathered during this drag go to the history service in one call.
                    ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                    // The list is a reused field, so it is emptied for the next drag.
                    historyParams.Clear();

                }

                // Resets the axis memory, so the next drag's first ResizeByRation call starts from
                // the isX false branches.
                isX = false;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // Runs even when a step above threw, matching the IsTempItem flag set on the group
                // at drag start.
                ServiceRegistry.DesignerCanvas.ReleaseAllTempItem();
            }
        }


    }
}
