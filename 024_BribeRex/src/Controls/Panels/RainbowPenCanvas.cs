/*
 * Draws one freehand stroke with the mouse and turns it into a movable page item. A left press
 * builds a live Path and captures the pointer, and each move appends a point. Releasing the
 * button, or leaving the canvas while it is held, saves the stroke as a RainbowPenItem with a
 * history entry and then resets the stroke state. A right press calls DesignerMode.ExecuteSelector
 * and also resets the stroke state.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Controls.Panels
{
    public class RainbowPenCanvas : Canvas
    {
        #region variables

        /// <summary>
        /// Null whenever no stroke is in progress; the move, release and leave handlers check it.
        /// </summary>
        private Path _curPath;
        /// <summary>
        /// Collects the stroke's points. The saved item is built from this segment, so it must be
        /// read before Dispose clears it.
        /// </summary>
        private PolyLineSegment _curPolylineSegment;
        /// <summary>
        /// A tiny ellipse kept at the latest pointer position. When stroked with the pen it shows
        /// the current end of the line as a dot.
        /// </summary>
        private EllipseGeometry _ellipseGeometry;

        #endregion

        #region constructors

        public RainbowPenCanvas()
        {
            Background = Brushes.Transparent;
        }

        #endregion

        #region override methods

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            // Plain mouse movement shows the arrow, while promoted stylus input keeps the pen
            // cursor set on stylus down.
            if (e.StylusDevice == null)
            {
                Cursor = Cursors.Arrow;
            }
        }

        protected override void OnPreviewStylusDown(StylusDownEventArgs e)
        {
            base.OnPreviewStylusDown(e);

            // 关闭弹出菜单
            ServiceRegistry.WinBase.CloseAllPopup();
            //隐藏页面容器
            ServiceRegistry.DocumentVM.PageControllerVM.HidePageContainer();

            const string cursorName = "BribeRex.Images.PenCursor.cur";
            // The pen cursor is loaded from a resource embedded in this assembly.
            Cursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(cursorName));
        }

        // 鼠标按下
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);

                ServiceRegistry.WinBase.CloseAllPopup();

                ServiceRegistry.DocumentVM.PageControllerVM.HidePageContainer();

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    var point = e.GetPosition(this);

                    // 初始化
                    InitialPath(point);

                    // Capturing the mouse keeps move and release events coming to this canvas
                    // while the pointer is outside it, until Dispose releases the capture.
                    CaptureMouse();
                }
                else
                {
                    // 退出彩虹笔，此时按下的应该是右键
                    DesignerMode.ExecuteSelector();

                    Dispose();
                }
            }
            catch (Exception ex)
            {
                // On any failure the stroke state is reset and the capture released before the
                // error is shown.
                Dispose();

                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);

            // 退出彩虹笔
            DesignerMode.ExecuteSelector();

            Dispose();
        }

        // 鼠标移动
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);

                if (e.LeftButton == MouseButtonState.Pressed && null != _curPath)
                {
                    var point = e.GetPosition(this);

                    // Each move event adds exactly one point, so the density of points follows the
                    // rate of mouse events.
                    _curPolylineSegment?.Points.Add(point);

                    if (null != _ellipseGeometry)
                    {
                        _ellipseGeometry.Center = point;
                    }
                }
            }
            catch (Exception ex)
            {
                Dispose();
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        // 鼠标释放
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // A release with no stroke in progress, such as one whose press began elsewhere,
                // saves nothing.
                if (null == _curPath)
                {
                    return;
                }

                SavePathAsDesignerItem(_curPath);

                Dispose();
            }
            catch (Exception ex)
            {
                Dispose();

                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion

        #region public methods

        public void Release()
        {
            Dispose();
        }

        #endregion

        #region private methods

        private void InitialPath(Point startPoint)
        {
            // 初始化
            _curPath = new Path();

            var color = ServiceRegistry.DocumentVM.ToolBarVM.PenColor;

            // 当前模式为桌面模式，切正在使用纯色背景
            if (StartupManager.Instance.Mode == AppStartupMode.Desktop &&
                ServiceRegistry.DocumentVM.PageControllerVM.
                    SelectedPageVM.SwPage.SwBackground.SwBackgroundType == SWBackgroundType.Pure)
            {
                // 解码
                try
                {
                    // In desktop mode on a plain-colour page, the background's colour string and
                    // the pen colour are passed to ColorHelper.CheckColorAndReturn, and its result
                    // replaces the pen colour. If the string cannot be parsed, the error is shown
                    // and the toolbar colour is kept.
                    color = ColorHelper.CheckColorAndReturn((Color)System.Windows.Media.ColorConverter.
                         ConvertFromString(ServiceRegistry.DocumentVM.PageControllerVM.
                             SelectedPageVM.SwPage.SwBackground.StrSourceOrKey), color);
                }
                catch (Exception exception)
                {
                    ShowMessageBox.ShowError(exception.Message, exception);
                }
            }

            _curPath.Stroke = new SolidColorBrush(color);
            _curPath.StrokeThickness = ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize;

            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = startPoint;

            // 线段
            _curPolylineSegment = new PolyLineSegment();
            _curPolylineSegment.Points.Add(startPoint);
            _curPolylineSegment.IsStroked = true;
            _curPolylineSegment.IsSmoothJoin = true;

            pathFigure.IsClosed = false;
            pathFigure.IsFilled = false;
            pathFigure.Segments.Add(_curPolylineSegment);

            pathGeometry.Figures.Add(pathFigure);

            // The group holds a 0.1-radius dot at the start, the polyline, and the moving end dot.
            // Stroked with the pen, the dots leave a visible mark even for a click without
            // movement.
            var geometryGroup = new GeometryGroup();

            // 补齐第一个点
            geometryGroup.Children.Add(new EllipseGeometry(startPoint, 0.1, 0.1));
            geometryGroup.Children.Add(pathGeometry);

            _ellipseGeometry = new EllipseGeometry(startPoint, 0.1, 0.1);
            geometryGroup.Children.Add(_ellipseGeometry);

            _curPath.Data = geometryGroup;

            Children.Add(_curPath);
        }

        private void Dispose()
        {
            _curPath = null;
            _curPolylineSegment = null;
            _ellipseGeometry = null;

            // Only the references and the capture are released here. Removing the preview path
            // from the canvas is done in SavePathAsDesignerItem.
            ReleaseMouseCapture();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || null == _curPath)
            {
                return;
            }

            // Leaving while the button is held finishes the stroke as if it had been released. The
            // null argument is never read by that handler.
            OnMouseLeftButtonUp(null);
        }

        private void SavePathAsDesignerItem(Path path)
        {
            // 拷贝后以DesignerItem的形式加入画板，以便允许移动
            var rainbowPenItem = DesignerItem.CreateDesignerItemByType(SWElementType.RainbowPenItem) as RainbowPenItem;

            ServiceRegistry.DesignerPage.AddDesignerItem(rainbowPenItem);

            rainbowPenItem.UpdateLayout();

            // The item's position, size and points are filled from the live path, and
            // AspectRatioHelper.AppendOffset is then applied to the element.
            UpdateSWRainborPen(rainbowPenItem, path);

            // 补偿偏移量
            AspectRatioHelper.AppendOffset(rainbowPenItem.SwElement);

            // 加入历史记录
            CreateDeleteItemOperaterParam param = new CreateDeleteItemOperaterParam
            {
                ID = rainbowPenItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = rainbowPenItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = rainbowPenItem.SwElement.Clone(true)
            };

            // 记录历史
            Children.Remove(_curPath);

            // The history entry, with no old element and a Clone(true) copy as the new one,
            // records the creation after the live preview path has been removed.
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        private void UpdateSWRainborPen(RainbowPenItem rainbowPenItem, Path path)
        {
            // The bounds include the pen thickness, so the item covers the whole visible stroke,
            // and the points are shifted to be relative to its top-left. Example: a pen of 4 and a
            // single click at (100,100) give bounds near (97.9,97.9) of size 4.2, and the point
            // becomes about (2.1,2.1).
            var bounds = path.Data.GetRenderBounds(new Pen(path.Stroke,path.StrokeThickness));
            var swRainbowPen = rainbowPenItem.SwElement as SWRainbowPen;
            var points = _curPolylineSegment.Points;
            // 平移后端
            swRainbowPen.PolylinePoints = TranslateAllPoints(points, -bounds.X, -bounds.Y);
            // The brush's string form, which for a SolidColorBrush is a hex colour, is stored as
            // the stroke colour.
            swRainbowPen.StrStrokeColor = path.Stroke.ToString();
            swRainbowPen.IntStrokeThickness = path.StrokeThickness.ToInt32();
            swRainbowPen.DblX = bounds.X;
            swRainbowPen.DblY = bounds.Y;
            swRainbowPen.DblWidth = bounds.Width;
            swRainbowPen.DblHeight = bounds.Height;
            rainbowPenItem.InitialPathByData(swRainbowPen);
        }

        PointCollection TranslateAllPoints(PointCollection points, double offsetX, double offsetY)
        {
            // Builds a new collection, leaving the live segment's points untouched.
            var result = new PointCollection();
            foreach (var p in points)
            {
                result.Add(MathHelper.TranslatePoint(p, offsetX, offsetY));
            }
            return result;
        }

        #endregion
    }
}
