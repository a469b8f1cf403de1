/*
 * Rotates the selected designer items around the dragged item's render-transform origin while this
 * thumb is dragged, snapping the angle to the starting angle or to 0, 90, 180 or 270 degrees
 * within 5 degrees. DragStarted snapshots each rotatable, unlocked selected item's angle, position
 * and parent center in dictInitialInfo and records a before-state undo parameter in Historys.
 * DragDelta turns the mouse sweep into one snapped delta angle, applies it to every item, and
 * orbits items that have a parent around that parent's stored center. DragCompleted fills in the
 * after-state, removes the angle tip and passes Historys to the history helper. The handlers
 * depend on this order, because the later two read fields that DragStarted sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex.Common;
using BribeRex.Common.Structs;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs
{
    /// <summary>
    /// Thumb that is used to rotate a designer item.
    /// </summary>
    public class RotateThumb : Thumb
    {
        /// <summary>
        /// Angle read-out shown near the mouse while rotating. UpdateTips creates it lazily and
        /// DragCompleted removes it.
        /// </summary>
        private TipAdorner _tipAdorner;

        public RotateThumb()
        {
            DragStarted += new DragStartedEventHandler(RotateThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(RotateThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(RotateThumb_DragCompleted);
        }

        /// <summary>
        /// The item that owns this thumb through DataContext. Its ID selects the snapshot that
        /// drives the shared rotation angle.
        /// </summary>
        private DesignerItem designerItem;
        private DesignerCanvas designerCanvas;

        /// <summary>
        /// Deferred LINQ query, so it is evaluated again against the current selection each time a
        /// handler enumerates it.
        /// </summary>
        private IEnumerable<DesignerItem> lstSelectionItems;

        /// <summary>
        /// Rotation pivot in canvas coordinates. startVector runs from this pivot to the mouse
        /// position at drag start.
        /// </summary>
        private Point centerPoint;
        private Vector startVector;
        /// <summary>
        /// Snap tolerance in degrees, used only for the starting-angle band. The fixed bands in
        /// GetNearAngle use literal values.
        /// </summary>
        private const double AngleTolerance = 5;

        /// <summary>
        /// Per-item state at drag start, keyed by ID and cleared on each DragStarted. Positon holds
        /// the Canvas left/top and ParentCenter the parent's center.
        /// </summary>
        private Dictionary<Guid, ItemOregionInfomation> dictInitialInfo = new Dictionary<Guid, ItemOregionInfomation>();
        void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                designerItem = DataContext as DesignerItem;
                if (designerItem != null)
                {
                    designerItem.DisableEdit(false);
                    designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                    lstSelectionItems =
                        designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                            .Where(item => item.AllowRotate && !item.SwElement.IsLock);

                    // RenderTransformOrigin is relative, so it is scaled by the item's size. An
                    // origin of (0.5,0.5) on a 200x100 item gives the local point (100,50), which
                    // is then translated into canvas space.
                    centerPoint =
                        designerItem.TranslatePoint(
                            new Point(designerItem.Width * designerItem.RenderTransformOrigin.X,
                                      designerItem.Height * designerItem.RenderTransformOrigin.Y), designerCanvas);

                    Point startPoint = Mouse.GetPosition(designerCanvas);
                    startVector = Point.Subtract(startPoint, centerPoint);

                    dictInitialInfo.Clear();
                    foreach (DesignerItem dItem in lstSelectionItems)
                    {
                        dItem.IsWorking = true;
                        dItem.OnRotateStart();
                        Point pot = new Point(Canvas.GetLeft(dItem), Canvas.GetTop(dItem));
                        // When no DesignerItem root is found, the parent center stays (0,0). It is
                        // only used for items whose ParentID is set.
                        var parent = designerCanvas.SelectionService.GetRoot(lstSelectionItems, dItem) as DesignerItem;
                        double px = 0;
                        double py = 0;
                        if (parent != null)
                        {
                            // Parent center is taken from its Canvas left/top plus half its width
                            // and height, without its own transform.
                            px = Canvas.GetLeft(parent) + parent.Width / 2;
                            py = Canvas.GetTop(parent) + parent.Height / 2;
                        }
                        dictInitialInfo.Add(dItem.ID,
                                            new ItemOregionInfomation
                                                {
                                                    Angle = dItem.CurrentRotate.Angle,
                                                    Positon = pot,
                                                    ParentCenter = new Point(px, py)
                                                });


                        // The before-state depends on the item type. Pen strokes store bounds,
                        // rotation and stylus points as JSON, and erasable shapes store only ID
                        // and type. Line segments store nothing here because their history is
                        // built in DragCompleted. All other items store location, size and
                        // rotation.
                        if (dItem is PenStrokeItem)
                        {
                            Historys.Add(new SWStrokeBoundsOperaterParam
                                {
                                    ID = dItem.ID,
                                    Type = dItem.SwElement.SwElementType,
                                    OldX = dItem.SwElement.DblX,
                                    OldY = dItem.SwElement.DblY,
                                    OldWidth = dItem.SwElement.DblWidth,
                                    OldHeight = dItem.SwElement.DblHeight,
                                    OldRotate = dItem.SwElement.DblRotate,
                                    OldStylusPoints = (dItem.SwElement as SWStroke).StylusPoints.ToJson()
                                });
                        }
                        else if (dItem is ErasableShapeItem)
                        {
                            Historys.Add(new ErasableShapeRotateOperaterParam
                            {
                                ID = dItem.ID,
                                Type = dItem.SwElement.SwElementType,
                            });
                        }
                        else if (dItem is LineSegmentItem)
                        {

                        }
                        else
                        {
                            Historys.Add(new MoveResizeRotateOperaterParam
                                {
                                    ID = dItem.ID,
                                    Type = dItem.SwElement.SwElementType,
                                    DblLocationXOld = dItem.SwElement.DblX,
                                    DblLocationYOld = dItem.SwElement.DblY,
                                    DblWidthOld = dItem.SwElement.DblWidth,
                                    DblHeightOld = dItem.SwElement.DblHeight,
                                    RotateAngelOld = dItem.SwElement.DblRotate
                                });
                        }

                        // Only a main line with no sub-lines gets the single-line start hook.
                        if (dItem is LineSegmentItem && !(dItem as LineSegmentItem).HasSubLine)
                        {
                            (dItem as LineSegmentItem).SingleMainLineMoveScaleRotateStart();
                        }
                    }
                    // Shows the tip as soon as the drag begins.
                    UpdateTips();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and do not propagate out of the event handler.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                // Both fields stay null when DataContext was not a DesignerItem at drag start.
                if (designerItem != null && designerCanvas != null)
                {
                    Point currentPoint = Mouse.GetPosition(designerCanvas);
                    Vector deltaVector = Point.Subtract(currentPoint, centerPoint);

                    // AngleBetween gives signed degrees. The radian conversion is undone on the
                    // next line, so currentAngle is the initial angle plus the swept degrees. For
                    // example, an initial 30 with a 62-degree sweep gives 92.
                    double angle = Vector.AngleBetween(startVector, deltaVector);
                    angle = angle * Math.PI / 180;
                    double currentAngle = dictInitialInfo[designerItem.ID].Angle + angle * 180 / Math.PI;

                    // The delta runs from the initial angle to the snapped angle. With 92,
                    // GetNearAngle returns 90, so bestAngle is 60 degrees in radians. Every item
                    // receives this same delta, which keeps their relative angles.
                    double bestAngle = (GetNearAngle(currentAngle) - dictInitialInfo[designerItem.ID].Angle) * Math.PI / 180; //当前和初始化的角度

                    foreach (DesignerItem dItem in lstSelectionItems)
                    {
                        // Items with a parent move their initial center by a rotation around
                        // ParentCenter. At 90 degrees, center (200,100) around (100,100) gives
                        // newX = 100*0 - 0*1 + 100 = 100 and newY = 0*0 + 100*1 + 100 = 200.
                        if (dItem.ParentID != Guid.Empty)
                        {
                            double px = dictInitialInfo[dItem.ID].ParentCenter.X;
                            double py = dictInitialInfo[dItem.ID].ParentCenter.Y;
                            double x = dictInitialInfo[dItem.ID].Positon.X + dItem.Width / 2;
                            double y = dictInitialInfo[dItem.ID].Positon.Y + dItem.Height / 2;

                            var newX = ((x - px) * Math.Cos(bestAngle) - (y - py) * Math.Sin(bestAngle)) + px;
                            var newY = (y - py) * Math.Cos(bestAngle) + (x - px) * Math.Sin(bestAngle) + py;
                            // Converts the new center back to a top-left position by subtracting
                            // half the size.
                            Canvas.SetLeft(dItem, newX - dItem.Width / 2);
                            Canvas.SetTop(dItem, newY - dItem.Height / 2);
                        }

                        // The item angle is rebuilt from its own start angle each time, not
                        // accumulated, so repeated deltas do not drift.
                        double itemAngle = dictInitialInfo[dItem.ID].Angle + bestAngle * 180 / Math.PI;
                        itemAngle = ConvertToValidAngle(itemAngle);
                        dItem.CurrentRotate.Angle = itemAngle;
                        // Requests a new layout pass so the new angle takes effect.
                        dItem.InvalidateMeasure();
                    }

                    UpdateTips();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // Null when no DragStarted ran, for example when DataContext was not a
                // DesignerItem.
                if (lstSelectionItems != null)
                {
                    foreach (DesignerItem item in lstSelectionItems)
                    {
                        double rotate = 0;
                        // The erasable shape's rotation is read before OnRotateEnd runs.
                        if (item is ErasableShapeItem)
                        {
                            rotate = item.SwElement.DblRotate;
                        }
                        item.IsWorking = false;
                        item.OnRotateEnd();
                        if (item is PenStrokeItem)
                        {
                            // Picks up the parameter stored by ID in DragStarted and completes it
                            // with the post-rotation bounds and stylus points.
                            var param =
                                Historys.FirstOrDefault(p => p.ID.Equals(item.ID)) as
                                SWStrokeBoundsOperaterParam;
                            param.NewX = item.SwElement.DblX;
                            param.NewY = item.SwElement.DblY;
                            param.NewWidth = item.SwElement.DblWidth;
                            param.NewHeight = item.SwElement.DblHeight;
                            param.NewRotate = item.SwElement.DblRotate;
                            param.NewStylusPoints = (item.SwElement as SWStroke).StylusPoints.ToJson();
                        }
                        else if (item is ErasableShapeItem)
                        {
                            var param =
                                Historys.FirstOrDefault(p => p.ID.Equals(item.ID)) as
                                ErasableShapeRotateOperaterParam;
                            // An erasable shape that ends at zero rotation drops its history
                            // entry. Otherwise the entry gets the rotation captured before
                            // OnRotateEnd.
                            if (rotate == 0)
                            {
                                Historys.Remove(param);
                            }
                            else
                            {
                                param.RotateAngle = rotate;
                            }
                        }
                        else if (item is LineSegmentItem)
                        {
                            // Line segments rebuild their rotate transform and binding first. The
                            // history parameter returned by RotateLineSegmentItem is added only
                            // when it is not null.
                            var lineSegmentItem = item as LineSegmentItem;
                            lineSegmentItem.InitRotateTransform();
                            lineSegmentItem.BindingRotate();
                            var rp = lineSegmentItem.RotateLineSegmentItem(lineSegmentItem.SwElement.DblRotate);
                            if (rp != null)
                            {
                                Historys.Add(rp);
                            }
                        }
                        else
                        {
                            var param =
                               Historys.FirstOrDefault(p => p.ID.Equals(item.ID)) as
                               MoveResizeRotateOperaterParam;
                            param.DblLocationXNew = item.SwElement.DblX;
                            param.DblLocationYNew = item.SwElement.DblY;
                            param.DblWidthNew = item.SwElement.DblWidth;
                            param.DblHeightNew = item.SwElement.DblHeight;
                            param.RotateAngelNew = item.SwElement.DblRotate;
                            // IsMovedOld is read before OnDragCompleted and IsMovedNew after it,
                            // so the entry records any change to the flag. param.IsMoved decides
                            // whether the hook runs.
                            param.IsMovedOld = item.SwElement.IsMoved;
                            if (param.IsMoved)
                            {
                                item.OnDragCompleted();
                            }
                            param.IsMovedNew = item.SwElement.IsMoved;
                        }
                    }

                    // Removes the tip from the same adorner layer it was added to and clears the
                    // field, so the next drag creates a fresh one.
                    if (_tipAdorner != null)
                    {
                        var layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
                        layer.Remove(_tipAdorner);
                        _tipAdorner = null;
                    }

                    // All entries from this drag go to history as one batch. The list is then
                    // emptied for the next drag.
                    ServiceRegistry.HistoryHelper.AddHistory(Historys);
                    Historys.Clear();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #region Tips

        /// <summary>
        /// Places the adorner over the main window's content panel.
        /// </summary>
        private void InitialTipAdorner()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
            _tipAdorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
            layer.Add(_tipAdorner);
        }


        /// <summary>
        /// Creates the tip on first use. The text is the dragged item's DblRotate formatted with no
        /// decimals.
        /// </summary>
        private void UpdateTips()
        {
            if (_tipAdorner == null)
                InitialTipAdorner();
            _tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel),
                               string.Format("角度: {0:N0}°", designerItem.SwElement.DblRotate));
        }
        #endregion

        #region 角度

        /// <summary>
        /// Snap order is the item's starting angle within plus or minus AngleTolerance first, then
        /// 0, 90, 180 and 270 within 5 degrees, otherwise the normalized angle. With a start of 30:
        /// 33 gives 30, 357 gives 0, 92 gives 90 and 140 gives 140.
        /// </summary>
        private double GetNearAngle(double angle)
        {
            angle = ConvertToValidAngle(angle);

            if (dictInitialInfo.ContainsKey(designerItem.ID))
            {
                var oldA = ConvertToValidAngle(dictInitialInfo[designerItem.ID].Angle);
                if (angle >= oldA - AngleTolerance && angle <= oldA + AngleTolerance)
                {
                    return oldA;
                }
            }

            if (angle >= 355 && angle <= 360)
            {
                return 0;
            }

            if (angle >= 0 && angle <= 5)
            {
                return 0;
            }

            if (angle >= 85 && angle <= 95)
            {
                return 90;
            }

            if (angle >= 175 && angle <= 185)
            {
                return 180;
            }

            if (angle >= 265 && angle <= 275)
            {
                return 270;
            }
            return angle;
        }

        /// <summary>
        /// Positive input becomes angle % 360, in [0,360). Zero or negative input becomes 360 -
        /// |angle| % 360, so 0 gives 360, -30 gives 330 and -360 gives 360.
        /// </summary>
        private double ConvertToValidAngle(double angle)
        {
            if (angle > 0)
            {
                angle = angle % 360;
            }
            else
            {
                angle = 360 - Math.Abs(angle) % 360;
            }
            return angle;
        }
        #endregion

        /// <summary>
        /// Undo parameters for the current drag, filled in DragStarted and DragCompleted, then
        /// cleared after being handed to the history helper.
        /// </summary>
        List<OperaterParamBase> Historys = new List<OperaterParamBase>();
    }
}
