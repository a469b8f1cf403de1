/*
 * Draws a straight line segment either by press, drag and release or by click then click, showing
 * a floating angle and length tip while the mouse moves. The first left press creates the line
 * item on this canvas and stores _startPoint, and moves stretch the item from there. A release or
 * a second press at least 30 px from the start calls EndDrawing, which moves the item onto the
 * designer page, selects it and records history. Dispose then removes the tip, and a right-click
 * cancels back to the selector.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Controls.Panels
{
    public class DrawLineSegmentCanvas : Canvas
    {
        /// <summary>
        /// Whether this holds a value decides if a left press starts a line or tries to finish it.
        /// </summary>
        private Point? _startPoint;
        private LineSegmentItem _lineSegmentItem;
        private TipAdorner _tipAdorner;

        public DrawLineSegmentCanvas()
        {
            this.Background = Brushes.Transparent;
            this.Cursor = Cursors.Pen;
        }

        /// <summary>
        /// 重写OnMouseLeftButtonDown
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The same handler both starts the line and, on a later press, ends it.
            try
            {
                base.OnMouseLeftButtonDown(e);
                var p = e.GetPosition(this);
                if (!_startPoint.HasValue)
                {
                    if (e.LeftButton != MouseButtonState.Pressed)
                    {
                        return;
                    }
                    _lineSegmentItem = DesignerItem.CreateDesignerItemByType(SWElementType.SolidLine) as LineSegmentItem;
                    // The stroke follows the page background as reported by the toolbar. If no
                    // colour comes back, the item keeps its default stroke here, while EndDrawing
                    // falls back to black.
                    var penColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(            BribeRex.Common.ServiceRegistry.DesignerPage.SwPage, false);
                    if (penColor != null)
                    {
                        _lineSegmentItem.SwElement.StrStrokeColor = penColor.ToString();
                    }
                    _startPoint = p;
                    Canvas.SetLeft(_lineSegmentItem, _startPoint.Value.X);
                    Canvas.SetTop(_lineSegmentItem, _startPoint.Value.Y);
                    this.Children.Add(_lineSegmentItem);
                }
                else
                {
                    // A second press closer than 30 px to the start is ignored, so drawing
                    // continues instead of ending with a near-zero line.
                    var length = MathHelper.GetLineLength(_startPoint.Value, p);
                    if (length < 30) { return; }

                    // 绘画结束
                    this.EndDrawing();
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
                // There is nothing to stretch until a press has created the item.
                if (_lineSegmentItem == null) { return; }

                var p = e.GetPosition(this);
                this.UpdateTips(p);

                // Disabled during the drag so the item itself does not react to the mouse.
                _lineSegmentItem.Focusable = false;
                _lineSegmentItem.IsEnabled = false;

                // Re-spans the item from the fixed start to the cursor on every move.
                _lineSegmentItem.SetItemRect(_startPoint.Value, p);
            }
            catch (Exception ex)
            {
                this.Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (_lineSegmentItem != null)
            {
                // 未添加进设计器中
                if (!ServiceRegistry.DesignerCanvas.Children.Contains(_lineSegmentItem))
                {
                    this.OnMouseLeftButtonUp(null);
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Returns at once for a null event, such as the one OnMouseLeave passes, or before
                // any press. A release under 30 px keeps drawing, so a later press can end the
                // line click by click.
                if (e == null || ! _startPoint.HasValue) { return; }
                var p = e.GetPosition(this);
                var length = MathHelper.GetLineLength(_startPoint.Value, p);
                if (length < 30) { return; }

                // 绘画结束
                this.EndDrawing();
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
        /// 初始化辅助线提示控件TipAdorner
        /// </summary>
        private void InitialTipAdorner()
        {
            // The tip goes on the adorner layer of the window's content panel rather than this
            // canvas, so it is drawn over the whole window.
            var parent = ServiceRegistry.WinBase.Content as Panel;
            var layer = AdornerLayer.GetAdornerLayer(parent);
            _tipAdorner = new TipAdorner(parent);
            layer.Add(_tipAdorner);
        }
        private void UpdateTips(Point lastPoint)
        {
            if (_tipAdorner == null)
            {
                this.InitialTipAdorner();
            }
            // Length is truncated to whole units, so start (0, 0) and cursor (30, 40) give 50. The
            // angle is taken at the start between the cursor and a point 100 px to the right,
            // which measures it against the horizontal.
            var length = (int)MathHelper.GetLineLength(_startPoint.Value, lastPoint);
            var startPoint = new Point(_startPoint.Value.X + 100, _startPoint.Value.Y);
            var angle = (int)MathHelper.GetAngle(_startPoint.Value, startPoint, lastPoint);
            // The tip is placed at the mouse in the content panel's coordinates and shows the
            // angle in degrees and the length.
            _tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel), string.Format("角度: {0}°   长度: {1}", angle, length));
        }

        /// <summary>
        /// Can run more than once, as it does after EndDrawing; the tip is removed only if one is
        /// present.
        /// </summary>
        public void Dispose()
        {
            this._lineSegmentItem = null;
            this.IsHitTestVisible = false;
            this.ReleaseMouseCapture();
            if (_tipAdorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
                layer.Remove(_tipAdorner);
                this._tipAdorner = null;
            }
        }

        /// <summary>
        /// 绘画结束
        /// </summary>
        private void EndDrawing()
        {
            if (_lineSegmentItem != null)
            {
                _lineSegmentItem.Focusable = true;
                _lineSegmentItem.IsEnabled = true;
                // Clamping to MinSize keeps a box for horizontal or vertical lines, whose other
                // side would be near zero.
                _lineSegmentItem.Width = Math.Max(_lineSegmentItem.MinSize, _lineSegmentItem.Width);
                _lineSegmentItem.Height = Math.Max(_lineSegmentItem.MinSize, _lineSegmentItem.Height);
                Color? penColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false);
                // The stroke colour is read again from the page background, with black used when
                // none is returned.
                _lineSegmentItem.SwElement.StrStrokeColor = (penColor ?? Colors.Black).ToString();
                // The item leaves this canvas first, because a WPF element can have only one
                // parent panel.
                this.Children.Clear();

                // 添加到设计器中
                ServiceRegistry.DesignerPage.AddDesignerItem(_lineSegmentItem);
                DesignerMode.ExecuteSelector();
                ServiceRegistry.SelectionService.SelectItem(_lineSegmentItem);

                ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();

                // 添加历史记录
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam() { ID = _lineSegmentItem.ID, PageID = ServiceRegistry.DesignerPage.SwPage.Guid, Type = _lineSegmentItem.SwElement.SwElementType, SWElementOld = null, SWElementNew = _lineSegmentItem.SwElement.Clone(true) });
            }
            // Runs whether or not an item existed, so any tip adorner is removed.
            this.Dispose();
        }
    }
}
