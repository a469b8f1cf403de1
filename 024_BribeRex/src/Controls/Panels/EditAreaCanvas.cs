/*
 * Turns mouse drags into new designer items on a transparent overlay canvas that ignores hit
 * testing until Active supplies an element type. A left press creates the item for that type at
 * the press point, and each move stretches it between the press point and the pointer. Releasing
 * the button, or leaving the canvas, moves the item onto the designer page, selects it and records
 * an undoable creation. Shape drags with near-equal sides snap to equal sides and show an adorner;
 * angle-measuring drags show an angle and length tip; text drags show an outline rectangle.
 * Dispose resets the element type to NullType, so the next press returns to selector mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using BribeRex.Controls.ExShapes.Adorner;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;
using System.Windows.Shapes;
using System.Windows.Ink;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using System.Runtime.CompilerServices;
using BribeRex.Designer.Adorners;

namespace BribeRex.Controls.Panels
{
    /// <summary>
    /// 带编辑区域的画布
    /// </summary>
    public class EditAreaCanvas : Canvas
    {
        /// <summary>
        /// Item being drawn; it is non-null only between a left press and the end of that drag or
        /// Dispose.
        /// </summary>
        private DesignerItem designerItem;//画图时使用
        /// <summary>
        /// Element type chosen by Active; NullType means no drawing is armed.
        /// </summary>
        TalmeRen.Enumerates.SWElementType swElementType;
        /// <summary>
        /// Press position in this canvas's coordinates; together with currentPoint it spans the
        /// item's rectangle.
        /// </summary>
        private Point startPoint;
        private EqualLengthAdorner equalLengthAdorner;
        private Point currentPoint;
        /// <summary>
        /// Outline shown while a text item is dragged; it is reset to null on release so the next
        /// text drag builds a new one.
        /// </summary>
        private Path _textRectPath;
        private TipAdorner _tipAdorner;

        public EditAreaCanvas()
        {
            // A transparent brush, unlike a null background, lets the whole canvas receive mouse
            // input once hit testing is on.
            this.Background = Brushes.Transparent;
            // Stays off until Active, so the overlay does not take clicks meant for the page
            // beneath it.
            this.IsHitTestVisible = false;
            this.Cursor = Cursors.Pen;
        }

        #region 鼠标操作

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // Only an armed element type starts a drawing; any other press leaves drawing
                // mode.
                if (e.LeftButton == MouseButtonState.Pressed && this.swElementType != TalmeRen.Enumerates.SWElementType.NullType)
                {
                    designerItem = DesignerItem.CreateDesignerItemByType(swElementType);
                    // Uses the toolbar's pen color for the current page background; when that
                    // returns null, the item's own stroke color is parsed and written back.
                    designerItem.SwElement.StrStrokeColor = (ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false) ?? ColorHelper.ConvertToColor(designerItem.SwElement.StrStrokeColor)).ToString();
                    startPoint = e.GetPosition(this);
                    currentPoint = startPoint;
                    // The item starts at the press point, and SetItemRect resizes it as the
                    // pointer moves.
                    SetLeft(designerItem, startPoint.X);
                    SetTop(designerItem, startPoint.Y);
                    this.Children.Add(designerItem);
                    if (swElementType == TalmeRen.Enumerates.SWElementType.Text && _textRectPath == null)
                    {
                        _textRectPath = this.InitialTextRectPath();
                        this.Children.Add(_textRectPath);
                    }
                }
                else
                {
                    // Switches back to the selector and disarms this canvas, so an unarmed press
                    // creates nothing.
                    DesignerMode.ExecuteSelector();
                    Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure disarms the canvas before reporting it; Dispose nulls designerItem, so
                // later moves no longer resize a half-drawn item.
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private Path InitialTextRectPath()
        {
            return new Path() { Stroke = Application.Current.TryFindResource("C1_Brush") as SolidColorBrush, StrokeThickness = 2, Fill = Brushes.Transparent };
        }

        private void InitialTipAdorner()
        {
            // The tip adorner sits on the adorner layer of the main window's content, so its
            // position is taken in that panel's coordinates rather than this canvas's.
            var layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
            _tipAdorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
            layer.Add(_tipAdorner);
        }

        private void UpdateTips(Point lastPoint)
        {
            // Only angle-measuring drags show a tip; the adorner is created on first use and
            // removed by Dispose.
            if (swElementType == TalmeRen.Enumerates.SWElementType.AngleMeasuring)
            {
                if (_tipAdorner == null)
                {
                    this.InitialTipAdorner();
                }
                var length = (int)MathHelper.GetLineLength(startPoint, lastPoint);
                // The reference point lies 100 units to the right of the start on the same
                // horizontal. Both the angle and the length are truncated to whole numbers.
                var virtualEndPoint = new Point(startPoint.X + 100, startPoint.Y);
                var angle = (int)MathHelper.GetAngle(startPoint, virtualEndPoint, lastPoint);
                this._tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel), $"角度: {angle}°   长度: {length}");
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                // Moves are ignored unless a drag that began with a left press on an armed canvas
                // is still in progress.
                if (e.LeftButton == MouseButtonState.Pressed && designerItem != null)
                {
                    currentPoint = e.GetPosition(this);
                    UpdateTips(currentPoint);
                    // The item stays unfocusable and disabled during the drag; the release enables
                    // it again.
                    designerItem.Focusable = false;
                    designerItem.IsEnabled = false;

                    if (designerItem is TeachingShapeItem || designerItem is ShapeItem)
                    {
                        // Snapping starts only once the item is over 20 units in both dimensions,
                        // so small first movements are not forced square.
                        if (designerItem.ActualWidth > 20 && designerItem.ActualHeight > 20)
                        {
                            var rect = new Rect(startPoint, currentPoint);
                            // Sides within 25 units of each other count as equal; for example, a
                            // 100 by 90 drag snaps to 100 by 100.
                            var equalLength = Math.Abs(rect.Width - rect.Height) < 25d;
                            if (equalLength)
                            {
                                currentPoint = this.GetEqualLengthEndPoint(startPoint, currentPoint);
                            }
                            designerItem.SetItemRect(startPoint, currentPoint);
                            if (equalLength)
                            {
                                if (equalLengthAdorner == null)
                                {
                                    this.AddEqualLengthAdorner();
                                }
                                else
                                {
                                    this.UpdateEqualLengthAdorner();
                                }
                            }
                            else
                            {
                                this.RemoveEqualLengthAdorner();
                            }
                        }
                        else
                        {
                            designerItem.SetItemRect(startPoint, currentPoint);
                            this.RemoveEqualLengthAdorner();
                        }
                    }
                    else if (designerItem is TextItem)
                    {
                        // The outline follows the drag rectangle, which Rect normalises when the
                        // pointer is above or left of the start.
                        _textRectPath.Data = new RectangleGeometry(new Rect(startPoint, currentPoint));
                        designerItem.SetItemRect(startPoint, currentPoint);
                    }
                    else
                    {
                        designerItem.SetItemRect(startPoint, currentPoint);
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
        /// Lengthens the shorter side of the drag rectangle to match the longer one, extending in
        /// the direction of the pointer from the start. Example: start (0,0) and end (100,90) give
        /// width 100 over height 90, and start Y is below end Y, so the result is (100,100). Start
        /// (0,0) and end (-80,-95) give (-95,-95).
        /// </summary>
        private Point GetEqualLengthEndPoint(Point startPoint, Point endPoint)
        {
            var rect = new Rect(startPoint, endPoint);
            if (rect.Width > rect.Height)
            {
                if (startPoint.Y > endPoint.Y) return new Point(endPoint.X, endPoint.Y - (rect.Width - rect.Height));
                else return new Point(endPoint.X, endPoint.Y + (rect.Width - rect.Height));
            }
            else
            {
                if (startPoint.X > endPoint.X) return new Point(endPoint.X - (rect.Height - rect.Width), endPoint.Y);
                else return new Point(endPoint.X + (rect.Height - rect.Width), endPoint.Y);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving the canvas finishes a drag as if the button were released, unless the item
            // is already on the designer canvas or an equal-length snap is showing. The null
            // argument is fine because the release handler does not read its event data.
            if (this.designerItem != null && this.equalLengthAdorner == null && !ServiceRegistry.DesignerCanvas.Children.Contains(designerItem))
            {
                this.OnMouseLeftButtonUp(null);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                if (this.designerItem != null)
                {
                    designerItem.Focusable = true;
                    designerItem.IsEnabled = true;
                    this.RemoveEqualLengthAdorner();
                    // Teaching shapes and arrow lines get a default size when the drag moved less
                    // than 10 units on both axes, so the drag is treated as a click.
                    if (designerItem is TeachingShapeItem || designerItem is TeachingArrowLineItem)
                    {
                        if (Math.Abs(currentPoint.X - startPoint.X) < 10 && Math.Abs(currentPoint.Y - startPoint.Y) < 10)
                        {
                            if (designerItem is TeachingShapeItem temp)
                            {
                                temp.SetDefaultItemSize();
                            }
                            else
                            {
                                var defaultSzie = designerItem.GetDefaultSize();
                                // An arrow line clicked in place becomes a horizontal line of the
                                // default width, starting at the press point.
                                designerItem.SetItemRect(startPoint, new Point(startPoint.X + defaultSzie.Width, startPoint.Y));
                            }
                        }
                        else
                        {
                            designerItem.Width = designerItem.Width;
                            designerItem.Height = designerItem.Height;
                        }
                    }
                    else
                    {
                        // Other items are raised to at least MinSize in each dimension.
                        designerItem.Width = Math.Max(designerItem.MinSize, designerItem.Width);
                        designerItem.Height = Math.Max(designerItem.MinSize, designerItem.Height);
                    }
                    if (designerItem is TextItem)
                    {
                        // Text items are at least 165 units wide, so a text drag 80 units wide
                        // ends up 165 wide.
                        designerItem.Width = designerItem.Width < 165 ? 165 : designerItem.Width;
                    }
                    // Clearing this canvas detaches the item and the text outline. A WPF element
                    // can have only one parent panel, so the item must leave this canvas before
                    // the page adds it.
                    this.Children.Clear();
                    _textRectPath = null;
                    ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
                    DesignerMode.ExecuteSelector();
                    ServiceRegistry.SelectionService.SelectItem(designerItem);
                    ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
                    if (designerItem is TeachingShapeItem)
                    {
                        designerItem.UpdateLayout();
                        ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                    }
                    // The creation is recorded with no old element and a clone of the new one, so
                    // undo can delete the item and redo can rebuild it.
                    ServiceRegistry.HistoryHelper.AddHistory(new HistoryCenter.OperaterParameter.CreateDeleteItemOperaterParam()
                    {
                        ID = designerItem.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = designerItem.SwElement.SwElementType,
                        SWElementOld = null,
                        SWElementNew = designerItem.SwElement.Clone(true)
                    });
                    if (this.swElementType == TalmeRen.Enumerates.SWElementType.Text)
                    {
                        (designerItem as TextItem).SetFocusOnCreate();
                    }
                }

                // Disarms after every release, including one with no drawing in progress, so each
                // armed tool draws one item.
                this.Dispose();
            }
            catch (Exception ex)
            {
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// A right press leaves drawing mode and returns to the selector.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            this.Dispose();
            DesignerMode.ExecuteSelector();
        }

        #endregion

        /// <summary>
        /// Arms the canvas for one element type: mouse input is enabled and the current selection
        /// is cleared before drawing begins.
        /// </summary>
        public void Active(TalmeRen.Enumerates.SWElementType elementType)
        {
            this.swElementType = elementType;
            this.IsHitTestVisible = true;
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();

            if (elementType == TalmeRen.Enumerates.SWElementType.Text)
            {
                this.Cursor = Cursors.Pen;
            }
        }

        /// <summary>
        /// Disarms the canvas: with NullType the next left press switches to the selector instead
        /// of drawing, and any tip adorner is removed from the window's adorner layer.
        /// </summary>
        public void Dispose()
        {
            this.swElementType = TalmeRen.Enumerates.SWElementType.NullType;
            designerItem = null;
            this.IsHitTestVisible = false;
            //release mouse
            this.ReleaseMouseCapture();
            if (this._tipAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel).Remove(this._tipAdorner);
                this._tipAdorner = null;
            }
        }

        /// <summary>
        /// The adorner goes on the item's own adorner layer, so it must be removed while
        /// designerItem still refers to that item.
        /// </summary>
        private void AddEqualLengthAdorner()
        {
            if (this.equalLengthAdorner == null)
            {
                this.equalLengthAdorner = new EqualLengthAdorner(this.designerItem, this.designerItem.SwElement.IntStrokeThickness);
            }
            AdornerLayer.GetAdornerLayer(designerItem).Add(this.equalLengthAdorner);
        }

        private void RemoveEqualLengthAdorner()
        {
            if (this.equalLengthAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(designerItem).Remove(this.equalLengthAdorner);
                this.equalLengthAdorner = null;
            }
        }

        /// <summary>
        /// Asks the item's adorner layer to update, so the adorner follows the resized item.
        /// </summary>
        internal void UpdateEqualLengthAdorner()
        {
            if (equalLengthAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(designerItem).Update();
            }
        }
    }
}
