/*
 * A WPF Thumb that resizes the designer items selected on a DesignerCanvas, including rotated
 * ones, and records the change for undo. DragStarted takes the item from the DataContext, gathers
 * the selected items that may be resized, stores each one's rotation in radians by ID, saves their
 * old geometry as history parameters and gives the reference line the bounds of the other
 * unrotated items. DragDelta resizes the primary item by one edge, or by a corner with its aspect
 * ratio kept, lets the reference line adjust it, then applies a matching change to the other
 * selected items. DragCompleted writes the new geometry into the saved parameters and pushes them
 * to the history helper, so DragStarted must run first: every resize helper reads dictRadian by
 * item ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using System.Windows.Controls;
using System.Drawing;
using System.Linq;
using Point = System.Windows.Point;
using BribeRex.Designer.ReferenceLine;
using BribeRex.HistoryCenter;
using TalmeRen.Utilities;
using TalmeRen.Entity;
using TalmeRen.Entity.Cursors;
using TalmeRen.ExMessageBox;
using TalmeRen.Entity.Elements.Pen;
using System.Windows.Input;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Utilities;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs
{
    /// <summary>
    /// 缩放控件
    /// </summary>
    public class ResizeThumb : Thumb
    {
        #region Private Members

        /// <summary>
        /// Item this thumb belongs to, read from DataContext on mouse enter and again at drag
        /// start; DragDelta does nothing while it is null.
        /// </summary>
        private DesignerItem designerItem;
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// Items picked at drag start for resizing; DragDelta resizes the others alongside
        /// designerItem, and DragCompleted walks this list to finish each item and fill in its
        /// history record.
        /// </summary>
        private List<DesignerItem> lstSelectionItems;

        //缩放的方向
        private bool isX = false;

        //历史操作参数
        private List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase> historyParams = new List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase>();

        //选中控件的角度
        private Dictionary<Guid, double> dictRadian = new Dictionary<Guid, double>();
        #endregion

        #region Constructor

        /// <summary>
        /// Wires the three drag phases and the cursor update; the list is created here so
        /// DragCompleted can loop over it even before a drag has started.
        /// </summary>
        public ResizeThumb()
        {
            lstSelectionItems = new List<DesignerItem>();

            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
            DragCompleted += ResizeThumb_DragCompleted;

            this.MouseEnter += ResizeThumb_MouseEnter;
        }

        /// <summary>
        /// Builds a cursor turned to match the thumb's direction on the rotated item, so the arrow
        /// points across the edge or corner being dragged.
        /// </summary>
        void ResizeThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                designerItem = this.DataContext as DesignerItem;
                if (designerItem != null)
                {
                    double angel = 0;
                    angel = designerItem.CurrentRotate.Angle;

                    // The item's rotation plus the thumb's base direction, wrapped to below 360;
                    // e.g. a top-left thumb (135) on an item turned 300 degrees gives 435 % 360 =
                    // 75. A negative rotation keeps its sign under C#'s %.
                    angel += GetCurrentLocation();
                    angel %= 360;

                    // The cursor image is loaded from the application's resources and passed, with
                    // the angle, to ImageHelper.BitmapSourceToBitmap; BitmapCursor.CreateBmpCursor
                    // turns the result into the cursor.
                    BitmapFrame bitmapframe = BitmapFrame.Create(new Uri("pack://application:,,,/Images/Cursors/resizecur.png"), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    Cursor cur = BitmapCursor.CreateBmpCursor(ImageHelper.Instance.BitmapSourceToBitmap(bitmapframe, angel));
                    this.Cursor = cur;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Base cursor angle from where the thumb sits, using its alignments: corners give 135,
        /// 225, 45 or 315, top and bottom edges give 0, left and right edges give 90. Corner pairs
        /// are tested first, so Top with Left reaches 135 and never the plain Top branch; any other
        /// mix returns 0.
        /// </summary>
        private double GetCurrentLocation()
        {
            double angle = 0;

            if (this.VerticalAlignment == System.Windows.VerticalAlignment.Top && this.HorizontalAlignment == HorizontalAlignment.Left)
            {
                angle = 135;
            }
            else if (this.VerticalAlignment == System.Windows.VerticalAlignment.Top && this.HorizontalAlignment == HorizontalAlignment.Right)
            {
                angle = 225;
            }
            else if (this.VerticalAlignment == System.Windows.VerticalAlignment.Bottom && this.HorizontalAlignment == HorizontalAlignment.Left)
            {
                angle = 45;
            }
            else if (this.VerticalAlignment == System.Windows.VerticalAlignment.Bottom && this.HorizontalAlignment == HorizontalAlignment.Right)
            {
                angle = 315;
            }
            else if (this.VerticalAlignment == System.Windows.VerticalAlignment.Top)
            {
                angle = 0;
            }
            else if (this.VerticalAlignment == System.Windows.VerticalAlignment.Bottom)
            {
                angle = 0;
            }
            else if (this.HorizontalAlignment == HorizontalAlignment.Left)
            {
                angle = 90;
            }
            else if (this.HorizontalAlignment == HorizontalAlignment.Right)
            {
                angle = 90;
            }

            return angle;
        }

        #endregion

        #region 缩放
        /// <summary>
        /// 拖动开始事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Drops any records left over from an earlier drag, before the try, so a failure later
            // in this method never leaves stale entries for DragCompleted.
            historyParams.Clear();

            try
            {
                designerItem = this.DataContext as DesignerItem;
                if (designerItem != null)
                {
                    designerItem.DisableEdit();

                    // The item's visual parent must be the DesignerCanvas; its children are
                    // scanned below for both the selection and the reference-line bounds.
                    designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                    //清空
                    dictRadian.Clear();
                    lstSelectionItems.Clear();

                    // The reference line is fetched from the element manager; its IsOpenGirdLine
                    // flag decides whether other items' bounds are collected for alignment.
                    UcReferenceLine refLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();
                    List<Rect> rectContainLines = new List<Rect>();

                    // One pass over every DesignerItem on the canvas serves two purposes: selected
                    // items that qualify join the resize set, and unselected, unrotated items
                    // become alignment targets.
                    foreach (DesignerItem item in designerCanvas.Children.OfType<DesignerItem>())
                    {
                        if (item.IsSelected)
                        {
                            //仅获取选中的进行缩放操作，不包括线段
                            if (!(item is TreeBaseItem) && item.AllowResize && !item.SwElement.IsLock)
                            {
                                item.IsWorking = true;
                                // The rotation is taken once here in radians; every resize helper
                                // reads it by ID, so an item that did not qualify here has no
                                // entry and cannot be passed to them.
                                dictRadian.Add(item.ID, GetRadian(item));
                                lstSelectionItems.Add(item);

                                // Pen strokes store their stylus points as JSON next to the
                                // bounds, since resizing a stroke changes its points as well as
                                // its box; DragCompleted fills the matching New fields.
                                if (item is PenStrokeItem)
                                {
                                    historyParams.Add(new SWStrokeBoundsOperaterParam()
                                    {
                                        ID = item.ID,
                                        Type = item.SwElement.SwElementType,
                                        OldX = item.SwElement.DblX,
                                        OldY = item.SwElement.DblY,
                                        OldWidth = item.SwElement.DblWidth,
                                        OldHeight = item.SwElement.DblHeight,
                                        OldRotate = item.SwElement.DblRotate,
                                        OldStylusPoints = JsonHelper.ToJson((item.SwElement as SWStroke).StylusPoints)
                                    });
                                }
                                else if (!(item is BribeRex.Designer.DesignerItems.LineSegmentItem))
                                {
                                    // Other items, except line segments, get a move/resize/rotate
                                    // record holding their old position, size and rotation; line
                                    // segments get their record from EndRoomCtrl at drag end
                                    // instead.
                                    historyParams.Add(new MoveResizeRotateOperaterParam
                                    {
                                        ID = item.ID,
                                        Type = item.SwElement.SwElementType,
                                        DblLocationXOld = item.SwElement.DblX,
                                        DblLocationYOld = item.SwElement.DblY,
                                        DblWidthOld = item.SwElement.DblWidth,
                                        DblHeightOld = item.SwElement.DblHeight,
                                        RotateAngelOld = item.SwElement.DblRotate
                                    });
                                }

                                // Notifies the item that a size change is beginning; OnSizeChange
                                // and OnSizeChangeEnd follow during and after the drag.
                                item.OnSizeChangeStart();
                            }
                        }

                        //线
                        if (!item.GetIsRotated()
                            && !refLine.IsOpenGirdLine
                            && item != designerItem
                            && !lstSelectionItems.Contains(item))
                        {
                            // Only items outside the resize set, other than the dragged one, and
                            // not rotated are added, and only when grid lines are off, so the
                            // thumb aligns to still, axis-aligned boxes.
                            rectContainLines.Add(item.GetBounds());
                        }
                    }

                    // Hands the collected rectangles to the reference line before any DragDelta,
                    // so DrawResizeLine can compare against them.
                    refLine.InitDatas(rectContainLines);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Degrees to radians for Math.Sin and Math.Cos; e.g. 90 degrees gives PI/2, about 1.5708.
        /// </summary>
        private double GetRadian(DesignerItem item)
        {
            return item.CurrentRotate.Angle * System.Math.PI / 180;
        }

        /// <summary>
        /// Decides whether another selected item follows an edge drag: it must not be the dragged
        /// item, must allow free scaling, must have no parent (ParentID empty) and must not be an
        /// arrow line or teaching arrow line.
        /// </summary>
        private bool ScaleFilter(DesignerItem item)
        {
            if (item != designerItem
                && item.CanFreeScale)
            {
                if (item.ParentID == Guid.Empty && !(item is ArrowLineItem) && !(item is TeachingArrowLineItem))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 拖动的过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                // Handles edge thumbs first, then corner thumbs; the alignment switches are
                // arranged so one thumb falls into at most one of the two blocks.
                if (designerItem != null)
                {
                    //留边的DesignerItem
                    if (this.VerticalAlignment == System.Windows.VerticalAlignment.Center
                        || this.VerticalAlignment == System.Windows.VerticalAlignment.Stretch
                        || this.HorizontalAlignment == System.Windows.HorizontalAlignment.Center
                        || this.HorizontalAlignment == System.Windows.HorizontalAlignment.Stretch)
                    {
                        // An edge thumb has Center or Stretch on one axis; the vertical switch
                        // handles Top or Bottom, the horizontal switch handles Left or Right, and
                        // an axis with Center or Stretch matches no case.
                        VerticalAlignment vertical = this.VerticalAlignment;

                        switch (vertical)
                        {
                            case System.Windows.VerticalAlignment.Top:

                                var topOld = Canvas.GetTop(designerItem);
                                // The dragged item is resized, then adjusted by the reference
                                // line; the others below get the raw drag delta, not the adjusted
                                // amount.
                                ChangeByTop(designerItem, e.VerticalChange);

                                DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.Top);
                                var topNew = Canvas.GetTop(designerItem);

                                // Each other item that passes ScaleFilter moves its own top edge
                                // by the same vertical change, in its own rotation.
                                foreach (var item in lstSelectionItems)
                                {
                                    if (ScaleFilter(item))
                                    {
                                        ChangeByTop(item, e.VerticalChange);
                                    }
                                }
                                break;
                            case System.Windows.VerticalAlignment.Bottom:

                                var top = Canvas.GetTop(designerItem) + designerItem.Height;
                                // Bottom edge: same order as Top, resize the dragged item, let the
                                // reference line adjust it, then repeat the raw delta on filtered
                                // items.
                                ChangeByBottom(designerItem, e.VerticalChange);

                                DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.Bottom);
                                var topN = Canvas.GetTop(designerItem);
                                var heighN = designerItem.Height;

                                foreach (var item in lstSelectionItems)
                                {
                                    if (ScaleFilter(item))
                                    {
                                        ChangeByBottom(item, e.VerticalChange);
                                    }
                                }
                                break;
                        }

                        switch (this.HorizontalAlignment)
                        {
                            case System.Windows.HorizontalAlignment.Left:

                                var leftOld = Canvas.GetLeft(designerItem);
                                // Left edge: the horizontal change is applied to the dragged item,
                                // adjusted by DrawResizeLine, then repeated on each item passing
                                // ScaleFilter.
                                ChangeByLeft(designerItem, e.HorizontalChange);
                                DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.Left);
                                var leftNew = Canvas.GetLeft(designerItem);
                                foreach (DesignerItem item in lstSelectionItems)
                                {
                                    if (ScaleFilter(item))
                                    {
                                        ChangeByLeft(item, e.HorizontalChange);
                                    }
                                }
                                break;
                            case System.Windows.HorizontalAlignment.Right:

                                var left = Canvas.GetLeft(designerItem) + designerItem.Width;

                                // Right edge: a positive change grows the item to the right; other
                                // filtered items receive the same change.
                                ChangeByRight(designerItem, e.HorizontalChange);
                                DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.Right);
                                var leftN = Canvas.GetLeft(designerItem);
                                var widN = designerItem.Width;

                                foreach (DesignerItem item in lstSelectionItems)
                                {
                                    if (ScaleFilter(item))
                                    {
                                        ChangeByRight(item, e.HorizontalChange);
                                    }
                                }
                                break;
                        }
                    }

                    // Height-to-width ratio kept by corner drags; e.g. a 200 by 100 item gives
                    // 0.5. It is reused as the per-item ratio inside the loops below.
                    double fMinStep = designerItem.Height / designerItem.Width;
                    switch (this.VerticalAlignment)
                    {
                        case System.Windows.VerticalAlignment.Top:

                            //获取bounds的原始宽高
                            var topTemp = Canvas.GetTop(designerItem);
                            var heighTemp = designerItem.Height;

                            switch (this.HorizontalAlignment)
                            {
                                case System.Windows.HorizontalAlignment.Left:

                                    var widTemp = designerItem.Width;
                                    var leftTemp = Canvas.GetLeft(designerItem);

                                    var deltaXLeftTop = e.HorizontalChange;
                                    var deltaYLeftTop = e.VerticalChange;
                                    // The corner helper receives the deltas by ref but positions
                                    // the item from its own ratio-limited values.
                                    ChangeByTopLeft(designerItem, ref deltaXLeftTop, ref deltaYLeftTop, fMinStep);

                                    //获取bounds的新的宽高
                                    var widN = designerItem.Width;
                                    DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.LeftTop);

                                    // For corners the other items need only be different from the
                                    // dragged one and have no parent; unlike edge drags,
                                    // ScaleFilter is not used, so CanFreeScale and the arrow
                                    // checks do not apply here.
                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != designerItem && item.ParentID == Guid.Empty)
                                        {
                                            fMinStep = item.Height / item.Width;

                                            // Scale factor is the dragged item's width after the
                                            // ratio-limited resize but before DrawResizeLine ran;
                                            // e.g. 200 growing to 220 gives 1.1, and a 100 by 50
                                            // item becomes 110 by 55.
                                            var f = widN / widTemp;

                                            ChangeOtherLeftTopEqualSize(item, fMinStep, f);
                                        }
                                    }
                                    break;
                                case System.Windows.HorizontalAlignment.Right:

                                    var widtemp = designerItem.Width;
                                    var lefttemp = Canvas.GetLeft(designerItem);
                                    var wid = designerItem.Width;

                                    var deltaX = e.HorizontalChange;
                                    var deltaY = e.VerticalChange;
                                    // Top-right corner: height follows the top-edge rules and
                                    // width the right-edge rules, with the ratio keeping their
                                    // proportion.
                                    ChangeByTopRight(designerItem, ref deltaX, ref deltaY, fMinStep);

                                    //获取bounds的新的宽高
                                    var width = designerItem.Width;
                                    DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.RightTop);

                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != designerItem && item.ParentID == Guid.Empty)
                                        {
                                            fMinStep = item.Height / item.Width;

                                            var f = width / widtemp;

                                            ChangeOtherTopRightEqualSize(item, fMinStep, f);
                                        }
                                    }
                                    break;
                            }
                            break;
                        case System.Windows.VerticalAlignment.Bottom:

                            var toptemp = Canvas.GetTop(designerItem);
                            var heig = designerItem.Height;

                            switch (this.HorizontalAlignment)
                            {
                                case System.Windows.HorizontalAlignment.Left:

                                    var oldWidthLB = designerItem.Width;
                                    var lefttemp1 = Canvas.GetLeft(designerItem);

                                    var deltaXLB = e.HorizontalChange;
                                    var deltaYLB = e.VerticalChange;
                                    // Bottom-left corner: the new top-left is found from the
                                    // rotated geometry in LeftBottomResizeChangeLeftTop, which
                                    // keeps the top-right corner fixed.
                                    ChangeByBottomLeft(designerItem, ref deltaXLB, ref deltaYLB, fMinStep);

                                    var newWidthLB = designerItem.Width;
                                    DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.LeftBottom);

                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != designerItem && item.ParentID == Guid.Empty)
                                        {
                                            fMinStep = item.Height / item.Width;

                                            var f = newWidthLB / oldWidthLB;

                                            ChangeOtherLeftBottomEqualSize(item, fMinStep, f);
                                        }
                                    }
                                    break;
                                case System.Windows.HorizontalAlignment.Right:

                                    var oldWidthRB = designerItem.Width;
                                    var lefttemp2 = Canvas.GetLeft(designerItem);
                                    var wid2 = designerItem.Width;

                                    var deltaXRB = e.HorizontalChange;
                                    var deltaYRB = e.VerticalChange;
                                    // Bottom-right corner: RightBottomResizeChangeLeftTop keeps
                                    // the top-left corner fixed while the item grows or shrinks.
                                    ChangeByBottomRight(designerItem, ref deltaXRB, ref deltaYRB, fMinStep);

                                    var newWidthRB = designerItem.Width;
                                    DrawResizeLine(designerItem, UcReferenceLine.EnumEdgeTypeToResize.RightBottom);

                                    foreach (DesignerItem item in lstSelectionItems)
                                    {
                                        if (item != designerItem && item.ParentID == Guid.Empty)
                                        {
                                            fMinStep = item.Height / item.Width;

                                            var f = newWidthRB / oldWidthRB;

                                            ChangeOtherRightBottomEqualSize(item, fMinStep, f);
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                    // Marks the routed DragDelta event handled once the thumb has applied the
                    // change, so it does not travel further up the tree.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 拖动下边缘
        /// </summary>
        /// <param name="item"></param>
        /// <param name="verticalChange"></param>
        /// <returns></returns>
        private bool ChangeByBottom(DesignerItem item, double verticalChange)
        {
            // Bottom edge: here the amount is how much the height shrinks, so it is the negated
            // vertical change, capped at the current height.
            bool isChange = false;

            double angle = dictRadian[item.ID];

            // Dragging down 10 gives verticalChange 10 and height -10, so a 100-high item becomes
            // 110; the cap stops a single step from removing more than the full height.
            double height = Math.Min(-verticalChange, item.Height);

            if ((item.Height - height) >= item.MinSize)
            {
                // These offsets move the box so the top edge stays put on screen under rotation;
                // at angle 0 both terms are 0, and with origin 0.5 at any angle the rendered
                // top-edge midpoint is unchanged.
                Canvas.SetTop(item, Canvas.GetTop(item) + item.RenderTransformOrigin.Y * height * (1 - Math.Cos(-angle)));
                Canvas.SetLeft(item, Canvas.GetLeft(item) - height * item.RenderTransformOrigin.Y * Math.Sin(-angle));

                // Ratio of new to old height, e.g. 110 / 100 = 1.1, handed to OnSizeChange as the
                // vertical factor with 1 for horizontal.
                double scale = (item.Height - height) / item.Height;

                item.Height -= height;
                isChange = true;

                item.OnSizeChange(1, scale);
            }

            return isChange;
        }

        /// <summary>
        /// 拖动上边缘
        /// </summary>
        /// <param name="item"></param>
        /// <param name="verticalChange"></param>
        /// <returns></returns>
        private bool ChangeByTop(DesignerItem item, double verticalChange)
        {
            bool isChange = false;

            double angle = dictRadian[item.ID];
            // Top edge: a drag up of 10 gives verticalChange -10, so the height grows by 10 and,
            // at angle 0, the top moves up by 10.
            double height = Math.Min(verticalChange, item.Height);

            if ((item.Height - height) >= item.MinSize)
            {
                // The first term moves the top edge along the rotated axis; the origin terms
                // correct for turning about RenderTransformOrigin, so the bottom edge keeps its
                // place.
                Canvas.SetTop(item, Canvas.GetTop(item) + height * Math.Cos(-angle) + item.RenderTransformOrigin.Y * height * (1 - Math.Cos(-angle)));
                Canvas.SetLeft(item, Canvas.GetLeft(item) + height * Math.Sin(-angle) - item.RenderTransformOrigin.Y * height * Math.Sin(-angle));

                double scale = (item.Height - height) / item.Height;

                item.Height -= height;
                isChange = true;

                item.OnSizeChange(1, scale);
            }

            return isChange;
        }

        /// <summary>
        /// 拖动左边缘
        /// </summary>
        /// <param name="item"></param>
        /// <param name="horizontalChange"></param>
        /// <returns></returns>
        private bool ChangeByLeft(DesignerItem item, double horizontalChange)
        {
            bool isChange = false;

            double angle = dictRadian[item.ID];
            // Left edge: a drag left of 10 gives width -10, so the width grows by 10 and, at angle
            // 0, the left moves by -10.
            double width = Math.Min(horizontalChange, item.Width);

            if ((item.Width - width) >= item.MinSize)
            {
                // Same pattern as the top edge with sine and cosine swapped for the horizontal
                // axis, keeping the right edge fixed under rotation.
                Canvas.SetTop(item, Canvas.GetTop(item) + width * Math.Sin(angle) - item.RenderTransformOrigin.X * width * Math.Sin(angle));
                Canvas.SetLeft(item, Canvas.GetLeft(item) + width * Math.Cos(angle) + item.RenderTransformOrigin.X * width * (1 - Math.Cos(angle)));

                double scale = (item.Width - width) / item.Width;

                item.Width -= width;
                isChange = true;

                item.OnSizeChange(scale, 1);
            }

            return isChange;
        }

        /// <summary>
        /// 拖动右边缘
        /// </summary>
        /// <param name="item"></param>
        /// <param name="horizontalChange"></param>
        /// <returns></returns>
        private bool ChangeByRight(DesignerItem item, double horizontalChange)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];
            // Right edge: the amount is the negated horizontal change, so a drag right of 10
            // widens the item by 10.
            double width = Math.Min(-horizontalChange, item.Width);

            if ((item.Width - width) >= item.MinSize)
            {
                // At angle 0 neither position term changes anything; with rotation they correct
                // for the center of rotation shifting as the width changes.
                Canvas.SetTop(item, Canvas.GetTop(item) - item.RenderTransformOrigin.X * width * Math.Sin(angle));
                Canvas.SetLeft(item, Canvas.GetLeft(item) + width * item.RenderTransformOrigin.X * (1 - Math.Cos(angle)));

                double scale = (item.Width - width) / item.Width;

                item.Width -= width;
                isChanged = true;

                item.OnSizeChange(scale, 1);
            }

            return isChanged;
        }

        /// <summary>
        /// Bottom-left corner resize for the dragged item; height comes from the bottom-edge rule
        /// and width from the left-edge rule before the ratio is applied.
        /// </summary>
        private bool ChangeByBottomLeft(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];
            double height = Math.Min(-verticalChange, item.Height);
            double width = Math.Min(horizontalChange, item.Width);

            // Both values are shrink amounts (negative means grow); ResizeByRation rewrites one of
            // them so the new height equals ratio times the new width.
            ResizeByRation(item, ref width, ref height, ratio);

            if ((item.Height - height >= item.MinSize) && (item.Width - width >= item.MinSize))
            {
                double dblNewLeft;
                double dblNewTop;
                // The rotated-geometry helper supplies a new top-left; both shrink amounts and
                // that corner go to DragSize together, and nothing changes unless both resulting
                // sides stay at least MinSize.
                LeftBottomResizeChangeLeftTop(item, angle, height, width, out dblNewLeft, out dblNewTop);

                item.DragSize(width, height, dblNewLeft, dblNewTop);

                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Bottom-right corner resize; both shrink amounts are negated drag changes, since growing
        /// down and right enlarges the item.
        /// </summary>
        private bool ChangeByBottomRight(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];
            double height = Math.Min(-verticalChange, item.Height);
            double width = Math.Min(-horizontalChange, item.Width);

            ResizeByRation(item, ref width, ref height, ratio);

            if ((item.Height - height >= item.MinSize) && (item.Width - width >= item.MinSize))
            {
                double dblNewLeft;
                double dblNewTop;
                // RightBottomResizeChangeLeftTop supplies the top-left that keeps the rotated
                // top-left corner in place.
                RightBottomResizeChangeLeftTop(item, angle, height, width, out dblNewLeft, out dblNewTop);

                item.DragSize(width, height, dblNewLeft, dblNewTop);

                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Finds the unrotated top-left that keeps the rotated top-right corner fixed while the
        /// item gets new size W - deltaHorizontal by H - deltaVertical; corners are turned about
        /// the item's center by the angle in radians.
        /// </summary>
        private void LeftBottomResizeChangeLeftTop(DesignerItem item, double dblAngle, double deltaVertical, double deltaHorizontal, out double dblNewLeft, out double dblNewTop)
        {
            //原始左上角
            double left = Canvas.GetLeft(item);
            double top = Canvas.GetTop(item);
            //中心点
            double Cx = left + item.Width / 2;
            double Cy = top + item.Height / 2;
            //原始右上角
            double Ax = left + item.Width;
            double Ay = top;
            //旋转后右上角
            double Adotx = (Ax - Cx) * Math.Cos(dblAngle) - (Ay - Cy) * Math.Sin(dblAngle) + Cx;
            double Adoty = (Ay - Cy) * Math.Cos(dblAngle) + (Ax - Cx) * Math.Sin(dblAngle) + Cy;

            //原始左下角
            double Dx = left;
            double Dy = top + item.Height;
            //旋转后左下角
            double Ddotx = (Dx - Cx) * Math.Cos(dblAngle) - (Dy - Cy) * Math.Sin(dblAngle) + Cx;
            double Ddoty = (Dy - Cy) * Math.Cos(dblAngle) + (Dx - Cx) * Math.Sin(dblAngle) + Cy;
            //右上角固定，沿对角线求缩放后的中心点
            //dbWidth为原始对角线长度，dbDenominator为缩放后对角线长度的一半
            double dbWidth = Math.Sqrt(Math.Pow(item.Width, 2) + Math.Pow(item.Height, 2));
            double dbDenominator = 0.5 * Math.Sqrt(Math.Pow(item.Width - deltaHorizontal, 2) + Math.Pow(item.Height - deltaVertical, 2));
            // The vector from the rotated top-right to the rotated bottom-left has the old
            // diagonal's length, so scaling it by half-new over old diagonal places the new center
            // half a new diagonal from the fixed corner along that line.
            double Ddottinyx = (dbDenominator / dbWidth) * (Ddotx - Adotx) + Adotx;
            double Ddottiny = (dbDenominator / dbWidth) * (Ddoty - Adoty) + Adoty;
            //将旋转后的右上角绕新的中心点还原
            double Dtx = (Adotx - Ddottinyx) * Math.Cos(-dblAngle) - (Adoty - Ddottiny) * Math.Sin(-dblAngle) + Ddottinyx;
            double Dty = (Adoty - Ddottiny) * Math.Cos(-dblAngle) + (Adotx - Ddottinyx) * Math.Sin(-dblAngle) + Ddottiny;
            //求得还原后的右上角点为：Dtx,Dty
            //左上角求出
            dblNewLeft = Dtx - (item.Width - deltaHorizontal);
            dblNewTop = Dty;
        }


        /// <summary>
        /// Mirror of the bottom-left helper: the rotated top-left is fixed and the new center lies
        /// along the diagonal toward the rotated bottom-right.
        /// </summary>
        private void RightBottomResizeChangeLeftTop(DesignerItem item, double dblAngle, double deltaVertical, double deltaHorizontal, out double dblNewLeft, out double dblNewTop)
        {
            //原始左上角
            double left = Canvas.GetLeft(item);
            double top = Canvas.GetTop(item);
            //中心点
            double Cx = left + item.Width / 2;
            double Cy = top + item.Height / 2;

            double Ox = -item.Width / 2;
            double Oy = -item.Height / 2;
            //旋转后左上角
            double Aox = Ox * Math.Cos(dblAngle) - Oy * Math.Sin(dblAngle) + left + item.Width / 2;
            double Aoy = Oy * Math.Cos(dblAngle) + Ox * Math.Sin(dblAngle) + top + item.Height / 2;
            //原始右下角
            double Bx = left + item.Width;
            double By = top + item.Height;
            //旋转后右下角
            double Bdotx = (Bx - Cx) * Math.Cos(dblAngle) - (By - Cy) * Math.Sin(dblAngle) + Cx;
            double Bdoty = (By - Cy) * Math.Cos(dblAngle) + (Bx - Cx) * Math.Sin(dblAngle) + Cy;

            //左上角固定，沿对角线求缩放后的中心点
            //dbWidth为原始对角线长度，dbDenominator为缩放后对角线长度的一半

            double dbWidth = Math.Sqrt(Math.Pow(item.Width, 2) + Math.Pow(item.Height, 2));
            // Half the new diagonal, over the old diagonal, is the fraction of the way from the
            // fixed corner to the rotated bottom-right where the new center sits.
            double dbDenominator = 0.5 * Math.Sqrt(Math.Pow(item.Width - deltaHorizontal, 2) + Math.Pow(item.Height - deltaVertical, 2));
            double Bdottinyx = (dbDenominator / dbWidth) * (Bdotx - Aox) + Aox;
            double Bdottiny = (dbDenominator / dbWidth) * (Bdoty - Aoy) + Aoy;
            //将旋转后的左上角绕新的中心点还原
            double Btnx = (Aox - Bdottinyx) * Math.Cos(-dblAngle) - (Aoy - Bdottiny) * Math.Sin(-dblAngle) + Bdottinyx;
            double Btny = (Aoy - Bdottiny) * Math.Cos(-dblAngle) + (Aox - Bdottinyx) * Math.Sin(-dblAngle) + Bdottiny;

            //求得还原后的左上角点为：Btnx,Btny
            dblNewLeft = Btnx;
            dblNewTop = Btny;
        }

        /// <summary>
        /// Top-left corner: the top-edge and left-edge offsets from ChangeByTop and ChangeByLeft
        /// are combined into one new position, keeping the rotated bottom-right corner still.
        /// </summary>
        private bool ChangeByTopLeft(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];
            double height = Math.Min(verticalChange, item.Height);
            double width = Math.Min(horizontalChange, item.Width);
            ResizeByRation(item, ref width, ref height, ratio);

            if ((item.Height - height >= item.MinSize) && (item.Width - width >= item.MinSize))
            {
                // At angle 0 this reduces to top + height and left + width, e.g. growing by 20 and
                // 10 moves a box at (0,0) to (-20,-10).
                double newTop = Canvas.GetTop(item) + height * Math.Cos(-angle) + item.RenderTransformOrigin.Y * height * (1 - Math.Cos(-angle));
                newTop = newTop + width * Math.Sin(angle) - item.RenderTransformOrigin.X * width * Math.Sin(angle);
                double newLeft = Canvas.GetLeft(item) + height * Math.Sin(-angle) - item.RenderTransformOrigin.Y * height * Math.Sin(-angle);
                newLeft = newLeft + width * Math.Cos(angle) + item.RenderTransformOrigin.X * width * (1 - Math.Cos(angle));

                item.DragSize(width, height, newLeft, newTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Top-right corner: top-edge offsets plus right-edge offsets, so the rotated bottom-left
        /// corner stays still.
        /// </summary>
        private bool ChangeByTopRight(DesignerItem item, ref double horizontalChange, ref double verticalChange, double ratio)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];
            double height = Math.Min(verticalChange, item.Height);
            double width = Math.Min(-horizontalChange, item.Width);
            ResizeByRation(item, ref width, ref height, ratio);

            if ((item.Height - height >= item.MinSize) && (item.Width - width >= item.MinSize))
            {
                // At angle 0 the top moves by the height change and the left stays where it is.
                double newTop = Canvas.GetTop(item) + height * Math.Cos(-angle) + item.RenderTransformOrigin.Y * height * (1 - Math.Cos(-angle));
                newTop = newTop - item.RenderTransformOrigin.X * width * Math.Sin(angle);
                double newLeft = Canvas.GetLeft(item) + height * Math.Sin(-angle) - item.RenderTransformOrigin.Y * height * Math.Sin(-angle);
                newLeft = newLeft + width * item.RenderTransformOrigin.X * (1 - Math.Cos(angle));

                item.DragSize(width, height, newLeft, newTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// 垂直方向主导改变水平方向
        /// </summary>
        /// <param name="deltaH">h</param>
        /// <param name="deltaV">v</param>
        /// <param name="ratio">h/v</param>
        private void ResizeRelative(ref double deltaH, ref double deltaV, double ratio)
        {
            // Both zero leaves the values as they are; otherwise deltaH is always set to deltaV /
            // ratio, e.g. deltaV 10 with ratio 0.5 gives 20.
            if (deltaH == 0 && deltaV == 0)
            {
                return;
            }
            if (deltaH == 0)
            {
                deltaH = deltaV / ratio;
                return;
            }

            deltaH = deltaV / ratio;
        }

        /// <summary>
        /// Rewrites one shrink amount so the new height equals ratio times the new width. isX
        /// persists across DragDelta events and remembers whether the vertical amount was derived
        /// last; it steers which side leads and is reset in DragCompleted.
        /// </summary>
        private void ResizeByRation(DesignerItem item, ref double deltaHorizontal, ref double deltaVertical, double ratio)
        {
            // When the horizontal move is smaller, the height normally follows the width; the
            // exception is when the height already followed last time and the vertical amount
            // grows or is zero, then the width follows the height instead.
            if (Math.Abs(deltaHorizontal) < Math.Abs(deltaVertical))
            {
                if (isX && deltaVertical <= 0)
                {
                    deltaHorizontal = item.Width - (item.Height - deltaVertical) / ratio;
                    isX = false;
                    return;
                }

                // New height = ratio * new width; e.g. width 200, height 100, ratio 0.5,
                // deltaHorizontal -20 gives 100 - 0.5 * 220 = -10, a 220 by 110 result.
                deltaVertical = item.Height - ratio * (item.Width - deltaHorizontal);
                isX = true;
            }
            else
            {
                // With the larger or equal horizontal move, a grow or zero horizontal step makes
                // the height follow, unless the height followed last time; otherwise the width
                // follows the height.
                if (deltaHorizontal <= 0 && !isX)
                {
                    deltaVertical = item.Height - ratio * (item.Width - deltaHorizontal);
                    isX = true;
                    return;
                }

                deltaHorizontal = item.Width - (item.Height - deltaVertical) / ratio;
                isX = false;
            }
        }

        /// <summary>
        /// Resizes another selected item by the factor taken from the dragged item, keeping its own
        /// bottom-right corner on screen by the same position rules as ChangeByTopLeft.
        /// </summary>
        private bool ChangeOtherLeftTopEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];

            double owidth = item.Width;
            double oheight = item.Height;

            // Both sides scale by the same rate, so the item keeps its own proportions; the shrink
            // amounts are old minus new, e.g. rate 1.1 on 100 gives -10.
            double widthOther = owidth * rate;
            double heightOther = oheight * rate;

            double deltaWidth = owidth - widthOther;
            double deltaHeight = oheight - heightOther;

            // An item that would drop below MinSize on either side is left untouched for this step
            // while others still resize.
            if ((item.Height - deltaHeight >= item.MinSize) && (item.Width - deltaWidth >= item.MinSize))
            {
                double newTop = Canvas.GetTop(item) + deltaHeight * Math.Cos(-angle) + item.RenderTransformOrigin.Y * deltaHeight * (1 - Math.Cos(-angle));
                newTop = newTop + deltaWidth * Math.Sin(angle) - item.RenderTransformOrigin.X * deltaWidth * Math.Sin(angle);
                double newLeft = Canvas.GetLeft(item) + deltaHeight * Math.Sin(-angle) - item.RenderTransformOrigin.Y * deltaHeight * Math.Sin(-angle);
                newLeft = newLeft + deltaWidth * Math.Cos(angle) + item.RenderTransformOrigin.X * deltaWidth * (1 - Math.Cos(angle));

                item.DragSize(deltaWidth, deltaHeight, newLeft, newTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Same as the top-left version but with the top-right position rules, so the item's
        /// bottom-left stays put.
        /// </summary>
        private bool ChangeOtherTopRightEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];

            double owidth = item.Width;
            double oheight = item.Height;
            double widthOther = owidth * rate;
            double heightOther = oheight * rate;

            double deltaWidth = owidth - widthOther;
            double deltaHeight = oheight - heightOther;

            if ((item.Height - deltaHeight >= item.MinSize) && (item.Width - deltaWidth >= item.MinSize))
            {
                double newTop = Canvas.GetTop(item) + deltaHeight * Math.Cos(-angle) + item.RenderTransformOrigin.Y * deltaHeight * (1 - Math.Cos(-angle));
                newTop = newTop - item.RenderTransformOrigin.X * deltaWidth * Math.Sin(angle);
                double newLeft = Canvas.GetLeft(item) + deltaHeight * Math.Sin(-angle) - item.RenderTransformOrigin.Y * deltaHeight * Math.Sin(-angle);
                newLeft = newLeft + deltaWidth * item.RenderTransformOrigin.X * (1 - Math.Cos(angle));

                item.DragSize(deltaWidth, deltaHeight, newLeft, newTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Scales another item by rate while keeping its rotated top-right corner fixed, reusing
        /// the bottom-left geometry helper.
        /// </summary>
        private bool ChangeOtherLeftBottomEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];

            double owidth = item.Width;
            double oheight = item.Height;

            double widthOther = owidth * rate;
            double heightOther = oheight * rate;

            double deltaWidth = owidth - widthOther;
            double deltaHeight = oheight - heightOther;

            if ((item.Height - deltaHeight >= item.MinSize) && (item.Width - deltaWidth >= item.MinSize))
            {
                double dblNewLeft;
                double dblNewTop;
                // Old and new sizes come from rate, so the helper's half-diagonal fraction is the
                // same rate for this item.
                LeftBottomResizeChangeLeftTop(item, angle, deltaHeight, deltaWidth, out dblNewLeft, out dblNewTop);

                item.DragSize(deltaWidth, deltaHeight, dblNewLeft, dblNewTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Scales another item by rate while keeping its rotated top-left corner fixed, reusing the
        /// bottom-right geometry helper.
        /// </summary>
        private bool ChangeOtherRightBottomEqualSize(DesignerItem item, double ratio, double rate)
        {
            bool isChanged = false;

            double angle = dictRadian[item.ID];

            double owidth = item.Width;
            double oheight = item.Height;

            double widthOther = owidth * rate;
            double heightOther = oheight * rate;

            double deltaWidth = owidth - widthOther;
            double deltaHeight = oheight - heightOther;

            if ((item.Height - deltaHeight >= item.MinSize) && (item.Width - deltaWidth >= item.MinSize))
            {
                double dblNewLeft;
                double dblNewTop;
                RightBottomResizeChangeLeftTop(item, angle, deltaHeight, deltaWidth, out dblNewLeft, out dblNewTop);

                item.DragSize(deltaWidth, deltaHeight, dblNewLeft, dblNewTop);
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// 拖动完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {

            try
            {
                // Finishes every item resized in this drag, completes its history record, then
                // clears the reference lines.
                if (lstSelectionItems != null)
                {
                    foreach (DesignerItem item in lstSelectionItems)
                    {
                        item.IsWorking = false;
                        item.OnSizeChangeEnd();

                        if (item is PenStrokeItem)
                        {
                            // The stroke's record was created at drag start under the same ID; its
                            // New fields capture the bounds and the stylus points as they are now.
                            var histParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as SWStrokeBoundsOperaterParam;

                            histParam.NewX = item.SwElement.DblX;
                            histParam.NewY = item.SwElement.DblY;
                            histParam.NewWidth = item.SwElement.DblWidth;
                            histParam.NewHeight = item.SwElement.DblHeight;
                            histParam.NewRotate = item.SwElement.DblRotate;
                            histParam.NewStylusPoints = JsonHelper.ToJson(((item.SwElement as SWStroke).StylusPoints));
                        }
                        else
                        {
                            // Line segments had no record at start; EndRoomCtrl may return one,
                            // and only a non-null result is added.
                            var lineItem = item as BribeRex.Designer.DesignerItems.LineSegmentItem;
                            if (lineItem != null)
                            {
                                var op = lineItem.EndRoomCtrl();
                                if (op != null)
                                {
                                    historyParams.Add(op);
                                }
                            }
                            else
                            {
                                // For other items the start-time record is found by ID and its New
                                // fields are filled from the element's current geometry.
                                MoveResizeRotateOperaterParam opParam = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;

                                opParam.DblLocationXNew = item.SwElement.DblX;
                                opParam.DblLocationYNew = item.SwElement.DblY;
                                opParam.DblWidthNew = item.SwElement.DblWidth;
                                opParam.DblHeightNew = item.SwElement.DblHeight;
                                opParam.RotateAngelNew = item.SwElement.DblRotate;
                                // IsMoved is read before and after OnDragCompleted, so the record
                                // holds the flag on both sides of that call when the parameter
                                // reports a move.
                                opParam.IsMovedOld = item.SwElement.IsMoved;

                                if (opParam.IsMoved)
                                {
                                    item.OnDragCompleted();
                                }

                                opParam.IsMovedNew = item.SwElement.IsMoved;
                            }
                        }
                    }

                    // Alignment lines drawn during the drag are removed once all items are
                    // finished.
                    var refLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();
                    refLine.RemoveAllLines();
                }

                // Resets the aspect-ratio lead so the next drag starts with the width and height
                // rules in their first state.
                isX = false;

                // The whole list goes to history as one entry for this drag, then is emptied for
                // the next drag.
                ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                historyParams.Clear();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// 按边缘类型画缩放参考线
        /// </summary>
        /// <param name="item"></param>
        /// <param name="edegType"></param>
        private void DrawResizeLine(FrameworkElement item, UcReferenceLine.EnumEdgeTypeToResize edegType)
        {
            // Only the dragged item comes through here; rotated items skip alignment because the
            // reference line works with axis-aligned rectangles.
            var designerItem = item as DesignerItem;
            //旋转后不画线
            if (designerItem.GetIsRotated())
            {
                return;
            }

            double left = Canvas.GetLeft(item);
            double top = Canvas.GetTop(item);

            var refLine = ServiceRegistry.Get<ElementManager>().Get<UcReferenceLine>();
            Rect targetRect = new Rect
            {
                X = left,
                Y = top,
                Width = item.Width,
                Height = item.Height
            };
            // The item's current box and the dragged edge or corner go to the reference line,
            // which returns the rectangle to use.
            Rect retRect = refLine.DrawResizeReferenceLine(targetRect, edegType);

            // The returned rectangle replaces left, width, top and height, so any adjustment made
            // by the reference line takes effect before the other items are scaled.
            Canvas.SetLeft(item, retRect.X);
            item.Width = retRect.Width;

            Canvas.SetTop(item, retRect.Y);
            item.Height = retRect.Height;
        }
        #endregion
    }
}
