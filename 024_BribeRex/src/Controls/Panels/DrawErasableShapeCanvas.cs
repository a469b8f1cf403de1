/*
 * Lets the user drag out an erasable-shape item, snapping it to equal width and height when the
 * two are close, then hands the item to the designer page. The canvas receives no input until
 * Active is called. A left press creates the item on this canvas, and moves resize it from the
 * press point. On release, or on leaving the canvas while no snap adorner is shown, the item moves
 * onto the page, is selected and is recorded in history. Dispose turns input off again, and a
 * right-click cancels back to the selector.
 */
using BribeRex.Common;
using BribeRex.Controls.ExShapes.Adorner;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Controls.Panels
{
    public class DrawErasableShapeCanvas : Canvas
    {

        /// <summary>
        /// The item being drawn, set from the press until Dispose. The move and leave handlers do
        /// nothing while it is null.
        /// </summary>
        private ErasableShapeItem erasableShapeItem;
        private Point startPoint;
        /// <summary>
        /// Non-null only while the square snap is in effect. It also stops OnMouseLeave from
        /// finishing the drawing.
        /// </summary>
        private EqualLengthAdorner equalLengthAdorner;
        /// <summary>
        /// The last drag position, possibly snapped. The release compares it with startPoint to
        /// detect a click without a drag.
        /// </summary>
        private Point currentPoint;
        public DrawErasableShapeCanvas()
        {
            this.Background = Brushes.Transparent;
            // No mouse input reaches this canvas until Active turns hit testing on.
            this.IsHitTestVisible = false;
            this.Cursor = Cursors.Pen;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The item is placed at the press point on this canvas, and OnMouseMove sets
                    // its size.
                    erasableShapeItem = DesignerItem.CreateDesignerItemByType(SWElementType.ErasableShape) as ErasableShapeItem;
                    startPoint = e.GetPosition(this);
                    currentPoint = startPoint;
                    Canvas.SetLeft(erasableShapeItem, startPoint.X);
                    Canvas.SetTop(erasableShapeItem, startPoint.Y);
                    this.Children.Add(erasableShapeItem);
                }
                else
                {
                    DesignerMode.ExecuteSelector();
                    this.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (e.LeftButton == MouseButtonState.Pressed && erasableShapeItem != null)
                {
                    currentPoint = e.GetPosition(this);
                    // Disabled during the drag so the item itself does not react to the mouse.
                    erasableShapeItem.Focusable = false;
                    erasableShapeItem.IsEnabled = false;
                    // ActualWidth and ActualHeight are the item's size from the last layout pass,
                    // so snapping starts only once the item has been laid out larger than 20 px
                    // each way.
                    if (erasableShapeItem.ActualWidth > 20 && erasableShapeItem.ActualHeight > 20)
                    {
                        Rect rect = new Rect(startPoint, currentPoint);
                        // The drag snaps when the sides differ by under 25 px: a 100 × 80 drag is
                        // squared, while 100 × 70 is not.
                        bool isEqualLength = Math.Abs(rect.Width - rect.Height) < 25;            //误差宽高吸附功能
                        if (isEqualLength)
                        {
                            currentPoint = GetEqualLengthEndPoint(startPoint, currentPoint);
                        }
                        erasableShapeItem.SetItemRect(startPoint, currentPoint);
                        if (isEqualLength)
                        {
                            // The adorner is created once when snapping starts and only refreshed
                            // while the snap continues.
                            if (equalLengthAdorner == null)
                            {
                                AddEqualLengthAdorner();
                            }
                            else
                            {
                                UpdateEqualLengthAdorner();
                            }
                        }
                        else
                        {
                            RemoveEqualLengthAdorner();
                        }
                    }
                    else
                    {
                        erasableShapeItem.SetItemRect(startPoint, currentPoint);
                        RemoveEqualLengthAdorner();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Extends the shorter side to match the longer one in the direction of the drag. From
        /// start (0, 0), end (100, 80) becomes (100, 100), while end (100, -80) becomes (100, -100)
        /// because it lies above the start.
        /// </summary>
        private Point GetEqualLengthEndPoint(Point beginPoint, Point endPoint)
        {
            Rect rect = new Rect(beginPoint, endPoint);
            if (rect.Width > rect.Height)
            {
                if (beginPoint.Y > endPoint.Y)
                {
                    return new Point(endPoint.X, endPoint.Y - (rect.Width - rect.Height));
                }
                return new Point(endPoint.X, endPoint.Y + (rect.Width - rect.Height));
            }
            else
            {
                if (beginPoint.X > endPoint.X)
                {
                    return new Point(endPoint.X - (rect.Height - rect.Width), endPoint.Y);
                }
                return new Point(endPoint.X + (rect.Height - rect.Width), endPoint.Y);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Finishes as if the button were released, unless the square snap is showing or the
            // item is already on the designer canvas. OnMouseLeftButtonUp never reads the null
            // event.
            if (erasableShapeItem != null && equalLengthAdorner == null && !ServiceRegistry.DesignerCanvas.Children.Contains(erasableShapeItem))
            {
                this.OnMouseLeftButtonUp(null);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                if (erasableShapeItem != null)
                {
                    erasableShapeItem.Focusable = true;
                    erasableShapeItem.IsEnabled = true;
                    this.RemoveEqualLengthAdorner();
                    // A drag under 10 px on both axes counts as a click, so the item takes its
                    // default size.
                    if (Math.Abs(currentPoint.X - startPoint.X) < 10 && Math.Abs(currentPoint.Y - startPoint.Y) < 10)
                    {
                        erasableShapeItem.SetDefaultItemSize();
                    }
                    else
                    {
                        erasableShapeItem.Width = erasableShapeItem.Width;
                        erasableShapeItem.Height = erasableShapeItem.Height;
                    }
                    // The item leaves this canvas before it is added to the page, because a WPF
                    // element can have only one parent panel.
                    this.Children.Clear();
                    ServiceRegistry.DesignerPage.AddDesignerItem(erasableShapeItem);
                    DesignerMode.ExecuteSelector();
                    ServiceRegistry.SelectionService.SelectItem(erasableShapeItem);
                    erasableShapeItem.UpdateLayout();
                    ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
                    ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                    // History is recorded last, with no old state and a clone of the element as
                    // the new state.
                    ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam() { ID = erasableShapeItem.ID, PageID = ServiceRegistry.DesignerPage.SwPage.Guid, Type = erasableShapeItem.SwElement.SwElementType, SWElementOld = null, SWElementNew = erasableShapeItem.SwElement.Clone(true) });
                }
                // Runs even when no item was being drawn, so any left release ends the session.
                this.Dispose();
            }
            catch (Exception ex)
            {
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            this.Dispose();
            DesignerMode.ExecuteSelector();
        }
        /// <summary>
        /// Enables input on this canvas and clears the current selection before drawing starts.
        /// </summary>
        public void Active()
        {
            this.IsHitTestVisible = true;
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
        }
        /// <summary>
        /// Drops the item reference and input, but leaves children in place; the release handler
        /// clears them before adding the item to the page.
        /// </summary>
        public void Dispose()
        {
            this.erasableShapeItem = null;
            this.IsHitTestVisible = false;
            this.ReleaseMouseCapture();
        }
        private void AddEqualLengthAdorner()
        {
            if (equalLengthAdorner == null)
            {
                // The adorner is built from the item and its stroke thickness and lives on the
                // item's adorner layer.
                equalLengthAdorner = new EqualLengthAdorner(erasableShapeItem, erasableShapeItem.SwElement.IntStrokeThickness);
            }
            AdornerLayer.GetAdornerLayer(erasableShapeItem).Add(equalLengthAdorner);
        }
        private void RemoveEqualLengthAdorner()
        {
            if (equalLengthAdorner != null)
            {
                // Nulling the field lets the next snap create a fresh adorner and allows finishing
                // on mouse leave again.
                AdornerLayer.GetAdornerLayer(erasableShapeItem).Remove(equalLengthAdorner);
                equalLengthAdorner = null;
            }
        }
        private void UpdateEqualLengthAdorner()
        {
            if (equalLengthAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(erasableShapeItem).Update();
            }
        }
    }
}
