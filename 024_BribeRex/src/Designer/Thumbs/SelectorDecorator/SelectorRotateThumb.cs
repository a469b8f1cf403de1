/*
 * Rotates the current selection when this thumb is dragged, and records the change as one undoable
 * history step. On drag start the selected items are grouped into a temporary item, and each
 * item's starting angle, position and the group's centre are stored. Each drag delta measures the
 * mouse angle around the selector's centre and, working from those stored start values, turns
 * every item's angle and moves each grouped child around the group centre. When a single plain
 * item is rotated, the angle snaps to its start angle or to a right angle, and a tip shows the
 * live rotation. On drag end the group is dissolved, per-type history parameters are completed and
 * handed to the history helper, and temporary items are released.
 */
using BribeRex.Common;
using BribeRex.Common.Structs;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Designer.Thumbs.SelectorDecorator
{
    /// <summary>
    /// Thumb that turns every selected item about a shared centre. The three drag handlers must run
    /// in order, because the later ones read the fields that DragStarted fills.
    /// </summary>
    public class SelectorRotateThumb : Thumb
    {
        #region ctor
        public SelectorRotateThumb()
        {
            DragStarted += RotateThumb_DragStarted;
            DragDelta += RotateThumb_DragDelta;
            DragCompleted += RotateThumb_DragCompleted;
        }
        #endregion

        #region private fileds
        /// <summary>
        /// The selector this thumb belongs to. It is taken from DataContext at drag start, and its
        /// visual parent becomes the coordinate space for all mouse math.
        /// </summary>
        private ElementSelector elementSelector;
        private SelectorView selectorView;
        /// <summary>
        /// Temporary group made from the current selection. Its centre is the pivot for grouped
        /// children, and it is dissolved on drag end.
        /// </summary>
        private DesignerItem selectorGroupsItem;
        /// <summary>
        /// Deferred LINQ query over ServiceRegistry.Selection. Each foreach runs it again, so it
        /// reflects the selection at that moment, minus TreeBaseItem entries.
        /// </summary>
        private IEnumerable<DesignerItem> lstSelectionItems;
        private Point centerPoint;
        private Vector startVector;
        private TipAdorner _tipAdorner;
        /// <summary>
        /// Set only when a single plain item is rotated. It turns on angle snapping and the angle
        /// tip.
        /// </summary>
        private DesignerItem _draggingSingleDI = null;
        private double _originalAngle = 0;
        /// <summary>
        /// Snapping window in degrees on each side of a target angle.
        /// </summary>
        private const double AngleTolerance = 5;

        /// <summary>
        /// Undo parameters built during one drag. Most are created at start and completed at end;
        /// line segments add theirs only at end.
        /// </summary>
        private List<OperaterParamBase> historyParams = new List<OperaterParamBase>();
        /// <summary>
        /// Start angle, start position and group centre for each item, keyed by item ID. Deltas are
        /// always computed from these, so rounding errors do not build up over many moves.
        /// </summary>
        private Dictionary<Guid, ItemOregionInfomation> dictInitialInfo = new Dictionary<Guid, ItemOregionInfomation>();
        #endregion

        #region private methods
        /// <summary>
        /// Builds the temporary group and decides whether snapping applies. It captures the pivot
        /// and the start mouse vector, snapshots each item, and opens history entries.
        /// </summary>
        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            elementSelector = this.DataContext as ElementSelector;
            selectorView = VisualTreeHelper.GetParent(elementSelector) as SelectorView;
            // Grouping must happen before the selection is inspected below. The group item is
            // added to the selection afterwards.
            selectorGroupsItem = DesignerVM.GroupSelectedItems();
            selectorGroupsItem.IsTempItem = true;
            _draggingSingleDI = null;
            // Snapping is offered only for one selected item that is not a group, teaching shape,
            // eraser or erasable shape.
            if (ServiceRegistry.Selection.Count == 1)
            {

                var item = ServiceRegistry.Selection[0] as DesignerItem;
                if (!item.IsGroup && !(item is TeachingShapeItem) && !(item is TalmeRen.Interface.Paint.IEraser) && !(item is ErasableShapeItem))
                {
                    _draggingSingleDI = ServiceRegistry.Selection[0] as DesignerItem;
                    _originalAngle = _draggingSingleDI.SwElement.DblRotate;
                }
            }
            ServiceRegistry.SelectionService.AddToSelection(selectorGroupsItem);
            if (selectorGroupsItem != null)
            {
                // A count of two here means one text item plus the group just added, so the text
                // item shows its thickness while it turns.
                if (ServiceRegistry.Selection.Count == 2 && ServiceRegistry.Selection[0] is TextItem)
                {
                    (ServiceRegistry.Selection[0] as TextItem).ShowThicknessOnTeachingRotate(true);
                }
                lstSelectionItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => !(item is TreeBaseItem));

                // Pivot is the selector's render-transform origin, converted into selector-view
                // coordinates. For example, a 200×100 selector with origin (0.5, 0.5) pivots at
                // its local (100, 50).
                centerPoint = (elementSelector).TranslatePoint(
                    new Point(elementSelector.Width * elementSelector.RenderTransformOrigin.X,
                              elementSelector.Height * elementSelector.RenderTransformOrigin.Y),
                              selectorView);

                Point startPoint = Mouse.GetPosition(selectorView);

                // Reference vector from the pivot to the mouse. Later angles are measured against
                // it.
                startVector = Point.Subtract(startPoint, centerPoint);

                // Cleared so that entries from an earlier drag do not remain. Dictionary.Add below
                // throws if the same ID appears twice.
                dictInitialInfo.Clear();
                foreach (var item in lstSelectionItems)
                {
                    item.OnRotateStart();
                    Point itemLocation = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
                    // Stored parent centre is the group item's centre at drag start, not the
                    // selector's pivot.
                    double parentLeft = Canvas.GetLeft(selectorGroupsItem) + selectorGroupsItem.Width / 2;
                    double parentTop = Canvas.GetTop(selectorGroupsItem) + selectorGroupsItem.Height / 2;
                    dictInitialInfo.Add(item.ID, new ItemOregionInfomation
                    {
                        Angle = item.CurrentRotate.Angle,
                        Positon = itemLocation,
                        ParentCenter = new Point(parentLeft, parentTop)
                    });
                    //PenStroke和TeachingShape的操作装填的历史记录放在鼠标抬起时保存
                    if (item.ID != selectorGroupsItem.ID)
                    {
                        // The group item itself gets no history entry. Each other item type gets
                        // its own kind of parameter, and line segments only prepare for
                        // manipulation here.
                        if (item is PenStrokeItem)
                        {
                            // Stroke history keeps the old bounds and rotation, plus the stylus
                            // points serialised to JSON, so the exact point geometry can be
                            // restored.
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
                        else if (item is LineSegmentItem)
                        {
                            var lineItem = item as LineSegmentItem;
                            lineItem.PrepareStartManipulation();
                        }
                        else if (item is TeachingShapeItem)
                        {
                            historyParams.Add(new TeachingShapeRotateOperaterParam()
                            {
                                ID = item.ID,
                                Type = item.SwElement.SwElementType,
                            });
                        }
                        else if (item is ErasableShapeItem)
                        {
                            historyParams.Add(new ErasableShapeRotateOperaterParam()
                            {
                                ID = item.ID,
                                Type = item.SwElement.SwElementType,
                            });
                        }
                        else
                        {
                            historyParams.Add(new MoveResizeRotateOperaterParam()
                            {
                                ID = item.ID,
                                Type = item.SwElement.SwElementType,
                                Action = TalmeRen.Enumerates.SWOperationAction.Rotate,
                                DblLocationXOld = item.SwElement.DblX,
                                DblLocationYOld = item.SwElement.DblY,
                                DblWidthOld = item.SwElement.DblWidth,
                                DblHeightOld = item.SwElement.DblHeight,
                                RotateAngelOld = item.SwElement.DblRotate
                            });
                        }
                    }
                }
                // Shows the tip at once for single-item rotation, before any mouse movement.
                if (_draggingSingleDI != null) UpdateTips();
            }
        }

        /// <summary>
        /// Turns the mouse movement into a rotation delta and applies it to every snapshotted item,
        /// starting again from its stored start values.
        /// </summary>
        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (selectorGroupsItem != null)
                {
                    elementSelector.IsWorking = true;

                    Point currentPoint = Mouse.GetPosition(selectorView);

                    Vector deltaVector = Point.Subtract(currentPoint, centerPoint);
                    // Vector.AngleBetween gives signed degrees in the range -180 to 180. It is
                    // then converted to radians for the trigonometry below.
                    double angle = Vector.AngleBetween(startVector, deltaVector);

                    angle = angle * System.Math.PI / 180;
                    // With snapping, the raw target angle is snapped and the delta is recomputed
                    // from it. For example, a start of 40° plus a 48° drag gives 88°, which snaps
                    // to 90, so the applied delta becomes 50°.
                    if (_draggingSingleDI != null)
                    {
                        var tempAngle = _originalAngle + angle * 180 / Math.PI;
                        var finalAngle = GetNearAngle(tempAngle);
                        angle = (finalAngle - _originalAngle) * Math.PI / 180;
                    }

                    foreach (var item in lstSelectionItems)
                    {
                        if (dictInitialInfo.ContainsKey(item.ID))
                        {
                            // Only items that have a parent are moved. Their centre is rotated
                            // about the stored group centre with the standard 2D rotation matrix,
                            // then turned back into a top-left position.
                            if (item.ParentID != Guid.Empty)
                            {
                                double parentLeft = dictInitialInfo[item.ID].ParentCenter.X;
                                double parentTop = dictInitialInfo[item.ID].ParentCenter.Y;

                                double childLeft = dictInitialInfo[item.ID].Positon.X + item.Width / 2;
                                double childTop = dictInitialInfo[item.ID].Positon.Y + item.Height / 2;

                                // Worked example: a child centre at (+10, 0) from the parent,
                                // turned 90°, lands at (0, +10). That is clockwise on screen,
                                // because the y axis points down.
                                double newChildLeft = (childLeft - parentLeft) * System.Math.Cos(angle) - (childTop - parentTop) * System.Math.Sin(angle) + parentLeft;
                                double newChildTop = (childTop - parentTop) * System.Math.Cos(angle) + (childLeft - parentLeft) * System.Math.Sin(angle) + parentTop;

                                Canvas.SetLeft(item, newChildLeft - item.Width / 2);
                                Canvas.SetTop(item, newChildTop - item.Height / 2);
                            }
                            var tempAngle = dictInitialInfo[item.ID].Angle + angle * 180 / Math.PI;
                            // The angle is normalised into the positive range. For example, 350 +
                            // 20 = 370 becomes 10, and -30 becomes 330.
                            item.CurrentRotate.Angle = ConvertToValidAngle(tempAngle);
                        }
                    }

                    // The selector's transform follows the group item's stored rotation, not the
                    // local delta.
                    elementSelector.RenderTransform = new RotateTransform(selectorGroupsItem.SwElement.DblRotate);

                    (elementSelector).InvalidateMeasure();
                    if (_draggingSingleDI != null) UpdateTips();
                }
            }
            catch (Exception ex)
            {
                // Any failure during a move is shown as an error dialog instead of ending the
                // drag.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Dissolves the group, removes the tip, completes each item's history parameter and
        /// commits them all as one history step. Temporary items are released even if an error
        /// occurs.
        /// </summary>
        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // Ungrouping happens first, so the rotation values read below are the items' own,
                // not the group's.
                DesignerVM.UnGroupByItem(selectorGroupsItem);
                if (_tipAdorner != null)
                {
                    AdornerLayer.GetAdornerLayer((ServiceRegistry.WinBase.Content as Panel)).Remove(_tipAdorner);
                    _tipAdorner = null;
                }
                _draggingSingleDI = null;
                if (elementSelector != null)
                {
                    // Once ungrouped, a single text item is the whole selection again, so its
                    // thickness display is turned off.
                    if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is TextItem)
                    {
                        (ServiceRegistry.Selection[0] as TextItem).ShowThicknessOnTeachingRotate(false);
                    }
                    elementSelector.IsWorking = false;

                    foreach (var item in lstSelectionItems)
                    {
                        if (item.ID != selectorGroupsItem.ID)
                        {
                            // Teaching-shape and erasable-shape rotations are read before
                            // OnRotateEnd runs on the item.
                            double shapeRotateA = 0;
                            if (item is TeachingShapeItem)
                            {
                                shapeRotateA = item.SwElement.DblRotate;
                            }
                            double shapeRotate = 0;
                            if (item is ErasableShapeItem)
                            {
                                shapeRotate = item.SwElement.DblRotate;
                            }
                            item.OnRotateEnd();
                            if (item is PenStrokeItem)
                            {
                                SWStrokeBoundsOperaterParam param = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as SWStrokeBoundsOperaterParam;
                                param.NewX = item.SwElement.DblX;
                                param.NewY = item.SwElement.DblY;
                                param.NewWidth = item.SwElement.DblWidth;
                                param.NewHeight = item.SwElement.DblHeight;
                                param.NewRotate = item.SwElement.DblRotate;
                                param.NewStylusPoints = JsonHelper.ToJson((item.SwElement as SWStroke).StylusPoints);
                            }
                            else if (item is TeachingShapeItem)
                            {
                                TeachingShapeRotateOperaterParam param = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as TeachingShapeRotateOperaterParam;
                                param.RotateAngle = shapeRotateA;
                            }
                            else if (item is ErasableShapeItem)
                            {
                                ErasableShapeRotateOperaterParam param = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as ErasableShapeRotateOperaterParam;
                                // An erasable shape whose recorded rotation is zero has its
                                // history entry removed, so nothing is recorded for it.
                                if (shapeRotate == 0)
                                {
                                    historyParams.Remove(param);
                                }
                                else
                                {
                                    param.RotateAngle = shapeRotate;
                                }
                            }
                            else
                            {
                                // Line segments have no entry from drag start. Theirs comes from
                                // EndManipulation or RotateSingleLine, and is added only if one is
                                // returned.
                                var lineSeg = item as LineSegmentItem;
                                if (lineSeg != null)
                                {
                                    if (lineSeg.HasSubLine)
                                    {
                                        lineSeg.UpdateUcSubLineSegLocation();
                                    }
                                    //为了整除后的直线紧身框位置计算正确 需要在addhistory前调用
                                    double iniAngle = item.CurrentRotate.Angle;

                                    lineSeg.InitRotateTransform();
                                    lineSeg.BindingRotate();

                                    OperaterParamBase param;
                                    if (lineSeg.HasSubLine)
                                    {
                                        lineSeg.RotateUcSubLineSegWithoutHistory(iniAngle);
                                        param = lineSeg.EndManipulation();
                                    }
                                    else
                                    {
                                        param = lineSeg.RotateSingleLine(item.SwElement.DblRotate);
                                    }
                                    if (param != null)
                                    {
                                        historyParams.Add(param);
                                    }
                                }
                                else
                                {
                                    MoveResizeRotateOperaterParam param = historyParams.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
                                    param.DblLocationXNew = item.SwElement.DblX;
                                    param.DblLocationYNew = item.SwElement.DblY;
                                    param.DblWidthNew = item.SwElement.DblWidth;
                                    param.DblHeightNew = item.SwElement.DblHeight;
                                    param.RotateAngelNew = item.SwElement.DblRotate;
                                    // IsMoved is recorded before and after OnDragCompleted, so
                                    // undo can restore the moved state as well as the geometry.
                                    param.IsMovedOld = item.SwElement.IsMoved;
                                    if (param.IsMoved)//由IsMoved引起的组的变化更用保存到History中（组件的属性虽然变化了 但页面的状态不变）
                                    {
                                        item.OnDragCompleted();
                                    }
                                    param.IsMovedNew = item.SwElement.IsMoved;
                                }
                            }
                        }
                    }
                    // Repositions the selector around the new bounds. The collected parameters are
                    // then pushed and cleared, ready for the next drag.
                    selectorView.SetSelectorLocation();
                    ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                    historyParams.Clear();
                }

            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
            finally
            {
                // Runs even after an exception, so the temporary group item does not stay on the
                // canvas.
                ServiceRegistry.DesignerCanvas.ReleaseAllTempItem();
            }
        }

        #endregion

        #region for tip
        /// <summary>
        /// Places the tip on the adorner layer of the main window's root panel. The same layer is
        /// used when the tip is removed on drag end.
        /// </summary>
        private void InitialTipAdorner()
        {
            var aLayer =
                AdornerLayer.GetAdornerLayer(
                    ServiceRegistry.WinBase.Content as Panel);
            _tipAdorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
            aLayer.Add(_tipAdorner);
        }

        /// <summary>
        /// Creates the tip on first use, then moves it to the mouse. It shows the single item's
        /// stored rotation, rounded to whole degrees.
        /// </summary>
        private void UpdateTips()
        {
            if (_draggingSingleDI == null) return;
            if (_tipAdorner == null)
            {
                InitialTipAdorner();
            }
            _tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel),
                                string.Format("角度: {0:N0}°", _draggingSingleDI.SwElement.DblRotate));
        }

        #endregion

        #region for AngleTolerance
        /// <summary>
        /// Snaps a degree value to the item's start angle, to 0, 90, 180 or 270 when it lies within
        /// the tolerance, and checks the start angle first. For example, with a start of 40, 43
        /// returns 40, 357 returns 0, and 120 is returned unchanged.
        /// </summary>
        private double GetNearAngle(double angle)
        {
            angle = ConvertToValidAngle(angle);
            double iniAngle = ConvertToValidAngle(_originalAngle);
            if (angle >= iniAngle - AngleTolerance && angle <= iniAngle + AngleTolerance) return iniAngle;
            if (angle >= 360 - AngleTolerance && angle <= 360) return 0;
            if (angle >= 0 && angle <= AngleTolerance) return 0;

            if (angle >= 90 - AngleTolerance && angle <= 90 + AngleTolerance) return 90;
            if (angle >= 180 - AngleTolerance && angle <= 180 + AngleTolerance) return 180;
            if (angle >= 270 - AngleTolerance && angle <= 270 + AngleTolerance) return 270;
            return angle;
        }

        /// <summary>
        /// Positive values are reduced modulo 360. Zero and negative values become 360 minus their
        /// absolute value modulo 360, so -30 gives 330 and 0 gives 360.
        /// </summary>
        private double ConvertToValidAngle(double angle)
        {
            if (angle > 0)
                angle %= 360;
            else
                angle = 360 - System.Math.Abs(angle) % 360;
            return angle;
        }
        #endregion
    }
}
