/*
 * Rotates a line element about its midpoint while the user drags a handle placed a fixed distance
 * to one side of the line. DragStarted finds the item, its canvas and the handle position, and
 * records the starting angle. The first DragDelta then runs ThumbDragStarted, which sets
 * _isDragging, takes an undo snapshot or notifies the item, and hides the selector decorator. Each
 * delta measures the turn around the midpoint, snaps the resulting angle, and rotates both
 * endpoints and the handle by the snapped amount. DragCompleted rebases the endpoints onto their
 * bounding box, resizes the item, commits history or notifies the item, and removes the angle tip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex.Common;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Thumbs.MovePoint
{
    public class LineRotateThumb : Thumb
    {
        /// <summary>
        ///     被调整对象
        /// </summary>
        private DesignerItem _designerItem;

        /// <summary>
        ///     设计器
        /// </summary>
        private DesignerCanvas _designerCanvas;

        /// <summary>
        ///     选中对象
        /// </summary>
        private SWLine _swLine;

        /// <summary>
        ///     旋转点到线的距离
        /// </summary>
        private const double RotatePointLineHeight = 24;

        /// <summary>
        ///     旋转角度在此误差内的角度将被修正为标准角度
        /// </summary>
        private const double AngleTolerance = 5;

        /// <summary>
        ///     旋转点
        /// </summary>
        private Point _rotatePointPos;

        /// <summary>
        ///     是否正在转动线条
        /// </summary>
        private bool _isDragging;

        /// <summary>
        ///     原始角度
        /// </summary>
        private double _originalAngle;

        /// <summary>
        ///     角度显示框
        /// </summary>
        private TipAdorner _tipAdorner;

        /// <summary>
        ///     箭头点位置更改历史操作参数
        /// </summary>
        private SWLinePointChangeOperaterParam _linePointChangeOprParam;
        public LineRotateThumb()
        {
            this.DragStarted += LineRotateThumb_DragStarted;
            this.DragDelta += LineRotateThumb_DragDelta;
            this.DragCompleted += LineRotateThumb_DragCompleted;
        }

        /// <summary>
        ///     旋转线条开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineRotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The item is read from Tag only on the first drag and then reused, so Tag must
            // already hold a DesignerItem whose SwElement is an SWLine.
            if (_designerItem == null)
            {
                _designerItem = this.Tag as DesignerItem;
                _swLine = _designerItem.SwElement as SWLine;
            }

            if (_designerItem != null && VisualTreeHelper.GetParent(_designerItem) is DesignerCanvas)
            {
                _designerCanvas = VisualTreeHelper.GetParent(_designerItem) as DesignerCanvas;
            }

            // The handle position is recomputed from the current endpoints at each drag start,
            // because an earlier drag may have moved the line.
            _rotatePointPos = this.CalculateRotatePoint(_swLine.StartSwPoint.ToPoint(), _swLine.EndSwPoint.ToPoint());
            // GetNearAngle prefers to snap back to this angle, so the line can be returned to
            // where the drag began.
            this._originalAngle = _swLine.DblLineAngle;
            UpdateTips();
        }

        /// <summary>
        ///     旋转线条中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineRotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Setup that needs real movement runs on the first delta rather than in DragStarted,
            // so a click with no movement leaves _isDragging false and DragCompleted skips the
            // resize.
            if (!_isDragging)
            {
                ThumbDragStarted();
            }

            if (_designerItem != null && _designerCanvas != null && _designerItem.IsSelected)
            {
                Point sp = _swLine.StartSwPoint.ToPoint();
                Point ep = _swLine.EndSwPoint.ToPoint();
                Point middle = MathHelper.GetMiddlePoint(sp, ep);

                // The pointer position is taken as the handle offset by the drag change;
                // bearingAngle is the turn from the handle to that position, seen from the
                // midpoint.
                Point mousePosAbsolute = new Point(_rotatePointPos.X + e.HorizontalChange, _rotatePointPos.Y + e.VerticalChange);
                double bearingAngle = MathHelper.GetAngle(middle, _rotatePointPos, mousePosAbsolute);

                double angle = _swLine.DblLineAngle + bearingAngle;
                angle = this.ConvertToValidAngle(angle);

                double nearAngle = GetNearAngle(angle);
                // The turn actually applied is the snapped angle minus the current one, so the
                // endpoints land exactly on the snapped value: a current angle of 88 and a raw
                // turn of 4 give 92, which snaps to 90, so the line turns by 2.
                bearingAngle = nearAngle - _swLine.DblLineAngle;

                Point nssp = MathHelper.RotatePoint(sp, middle, bearingAngle);
                Point nsep = MathHelper.RotatePoint(ep, middle, bearingAngle);

                _swLine.DblLineAngle = nearAngle;
                _swLine.StartSwPoint.DblX = nssp.X;
                _swLine.StartSwPoint.DblY = nssp.Y;
                _swLine.EndSwPoint.DblX = nsep.X;
                _swLine.EndSwPoint.DblY = nsep.Y;

                // The handle turns with the line so that the next delta measures from where the
                // handle now sits.
                _rotatePointPos = MathHelper.RotatePoint(_rotatePointPos, middle, bearingAngle);
                this._designerCanvas.InvalidateMeasure();

                // Only teaching arrow lines are told the applied turn; for other items the cast
                // gives null and nothing is called.
                TeachingArrowLineItem teachingArrowLine = _designerItem as TeachingArrowLineItem;
                teachingArrowLine?.HandleDragMiddleRotatePointDelta(bearingAngle);
                UpdateTips();

                e.Handled = true;
            }
        }

        /// <summary>
        ///     旋转线条结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineRotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // After a real rotation the endpoints are shifted so the smaller X and the smaller Y
            // become 0, and the item origin moves by the same amount. Example: start (-10, 5) and
            // end (30, 40) give endpoints (0, 0) and (40, 35), left DblX - 10, top DblY + 5, width
            // 40 and height 35.
            if (_isDragging && _designerItem != null)
            {
                double left = 0;
                double top = 0;
                double width = 0;
                double height = 0;
                double minX = System.Math.Min(_swLine.StartSwPoint.DblX, _swLine.EndSwPoint.DblX);
                double minY = System.Math.Min(_swLine.StartSwPoint.DblY, _swLine.EndSwPoint.DblY);
                _swLine.StartSwPoint.DblX -= minX;
                _swLine.EndSwPoint.DblX -= minX;
                _swLine.StartSwPoint.DblY -= minY;
                _swLine.EndSwPoint.DblY -= minY;
                left = _swLine.DblX + minX;
                top = _swLine.DblY + minY;
                width = System.Math.Abs(_swLine.StartSwPoint.DblX - _swLine.EndSwPoint.DblX);
                height = System.Math.Abs(_swLine.StartSwPoint.DblY - _swLine.EndSwPoint.DblY);
                _designerItem.SetItemRect(left, top, width, height);
            }

            // This runs whether or not a delta occurred. A segment item gets its end call and its
            // option values are re-initialised. An arrow line records one undo step from OldLine
            // and a clone of the current line. Any other item goes to the teaching arrow line
            // handler.
            LineSegmentItem segmentItem = _designerItem as LineSegmentItem;
            if (segmentItem != null)
            {
                segmentItem.SingleMainLineMoveScaleRotateEnd();
                ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
            }
            else if (_designerItem is ArrowLineItem && _linePointChangeOprParam != null)
            {
                _linePointChangeOprParam.NewLine = _swLine.Clone(true) as SWLine;
                ServiceRegistry.HistoryHelper.AddHistory(_linePointChangeOprParam);
            }
            else 
            {
                TeachingArrowLineItem teachingArrowLine = _designerItem as TeachingArrowLineItem;
                teachingArrowLine?.HandleDragMiddleRotatePointEnd();
            }

            // The tip lives in the adorner layer of the window content, not the canvas, so it is
            // removed from there and cleared so that the next drag creates a new one.
            if (_tipAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(
                        ServiceRegistry.WinBase.Content as Panel).Remove(_tipAdorner);
                this._tipAdorner = null;
            }

            this._designerCanvas?.SetSelectorDecorator(true);

            _isDragging = false;
        }

        private void InitialTipAdorner()
        {
            // The tip is hosted on the window content, the same element UpdateTips reads the mouse
            // position against, so that content must be a Panel with an adorner layer.
            AdornerLayer layer =
                AdornerLayer.GetAdornerLayer(
                    ServiceRegistry.WinBase.Content as Panel);
            _tipAdorner = new TipAdorner((ServiceRegistry.WinBase.Content as Panel));

            layer.Add(_tipAdorner);
        }

        /// <summary>
        ///     更新显示角度
        /// </summary>
        private void UpdateTips()
        {
            if (_tipAdorner == null)
            {
                this.InitialTipAdorner();
            }

            // Shows the current line angle at the mouse, rounded to a whole degree.
            _tipAdorner.Update(
            Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel),
            $"角度: {_swLine.DblLineAngle:N0}°");
        }

        /// <summary>
        ///     返回校准后的近似对准点
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private double GetNearAngle(double angle)
        {
            // Both angles are normalised first, and the starting angle wins over the right angles:
            // with an original angle of 40, anything from 35 to 45 returns 40. Otherwise, angles
            // within 5 of 0/360, 90, 180 or 270 snap to that value. For example, 93 gives 90 and
            // 357 gives 0, while 100 is returned unchanged.
            angle = this.ConvertToValidAngle(angle);
            double originalAngle = this.ConvertToValidAngle(this._originalAngle);

            if (angle >= (originalAngle - AngleTolerance) &&
                            angle <= (originalAngle + AngleTolerance))
            {
                return originalAngle;
            }
            if (angle >= (360 - AngleTolerance) && angle <= 360)
            {
                return 0;
            }

            if (angle >= 0 && angle <= AngleTolerance)
            {
                return 0;
            }

            if (angle >= (90 - AngleTolerance) && angle <= (90 + AngleTolerance))
            {
                return 90;
            }

            if (angle >= (180 - AngleTolerance) && angle <= (180 + AngleTolerance))
            {
                return 180;
            }

            if (angle >= (270 - AngleTolerance) && angle <= (270 + AngleTolerance))
            {
                return 270;
            }
            return angle;
        }

        /// <summary>
        ///     将角度转换为0-360度的角度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private double ConvertToValidAngle(double angle)
        {
            // Positive angles are reduced modulo 360, so 725 gives 5. Zero and negative angles are
            // counted back from 360, so -30 gives 330, and both 0 and -360 give 360, which
            // GetNearAngle then maps to 0.
            if (angle > 0)
            {
                angle = angle % 360;
            }
            else
            {
                angle = 360 - System.Math.Abs(angle) % 360;
            }
            return angle;
        }

        /// <summary>
        ///     开始拖动
        /// </summary>
        private void ThumbDragStarted()
        {
            if (_designerItem == null)
            {
                _designerItem = this.Tag as DesignerItem;
                _swLine = _designerItem.SwElement as SWLine;
            }

            // Setup proceeds only when the item sits directly on a DesignerCanvas; otherwise
            // _isDragging stays false and this is retried on every delta.
            if (_designerItem != null && VisualTreeHelper.GetParent(_designerItem) is DesignerCanvas)
            {
                _isDragging = true;
                _designerCanvas = VisualTreeHelper.GetParent(_designerItem) as DesignerCanvas;

                if (_designerItem is ArrowLineItem)
                {
                    // This runs before the first delta changes anything, so OldLine holds the line
                    // as it was before rotation; DragCompleted adds NewLine and submits it.
                    _linePointChangeOprParam = new SWLinePointChangeOperaterParam
                    {
                        ID = _swLine.ID,
                        Type = _swLine.SwElementType,
                        OldLine = _swLine.Clone(true) as SWLine
                    };
                }
                else if (_designerItem is LineSegmentItem segmentItem)
                {
                    segmentItem.SingleMainLineMoveScaleRotateStart();
                }
                else
                {
                    TeachingArrowLineItem teachingArrowLine = _designerItem as TeachingArrowLineItem;
                    teachingArrowLine?.HandleDragMiddleRotatePointStart();
                }

                _designerCanvas.HideSelectorDecorator();
            }
        }

        /// <summary>
        ///     计算
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private Point CalculateRotatePoint(Point startPoint, Point endPoint)
        {
            // The handle sits RotatePointLineHeight from the midpoint. Exactly horizontal or
            // vertical lines are placed directly: a line from (0, 0) to (100, 0) puts it at (50,
            // -24), and the reverse direction at (50, 24). Any other line rotates the point 24
            // right of the midpoint by the angle MathHelper.GetAngle returns for the horizontal
            // ray from the start and the end point, less 90.
            Point middle = MathHelper.GetMiddlePoint(startPoint, endPoint);
            double bearingAngle = MathHelper.GetAngle(startPoint, new Point(startPoint.X + 50, startPoint.Y),
                endPoint);

            Point rotatePoint;
            if (startPoint.X > endPoint.X && startPoint.Y.Equal(endPoint.Y))
            {
                rotatePoint = new Point(middle.X, middle.Y + RotatePointLineHeight);
            }
            else if (startPoint.X < endPoint.X && startPoint.Y.Equal(endPoint.Y))
            {
                rotatePoint = new Point(middle.X, middle.Y - RotatePointLineHeight);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y < endPoint.Y)
            {
                rotatePoint = new Point(middle.X + RotatePointLineHeight, middle.Y);
            }
            else if (startPoint.X.Equal(endPoint.X) && startPoint.Y > endPoint.Y)
            {
                rotatePoint = new Point(middle.X - RotatePointLineHeight, middle.Y);
            }
            else
            {
                rotatePoint = MathHelper.RotatePoint(new Point(middle.X + RotatePointLineHeight, middle.Y), middle, bearingAngle - 90);
            }

            return rotatePoint;
        }
    }
}
