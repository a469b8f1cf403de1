/*
 * Provides an overlay canvas on which the user draws new circles, edits existing ones, or sets the
 * sweep of a single-circle arc, depending on the EditMode it was built with. Mouse and touch
 * handlers turn presses, moves and releases into changes on WPF Path objects. Several dictionaries
 * tie each circle path to its center and end point paths, and tie model circles and points to
 * those paths. When a gesture ends, the paths are written back into the SWGeometryCircle model and
 * a history entry is saved. UpdateDesignerItem then fits the item to the new bounds, and Exit or
 * Release clears the canvas and shows the item again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Common;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Panels
{
    /// <summary>
    /// In Draw mode the canvas starts empty and creates the item on the first press. With an item
    /// it rebuilds that item's circles, or its arc handles, as paths that can be dragged.
    /// </summary>
    public class GeometryCircleCanvas : Canvas
    {
        /// <summary>
        /// Canvas position of the press that started the current gesture, or null when no gesture
        /// is running. In Draw mode it is also the center of the circle being sized, and move
        /// deltas are measured from it.
        /// </summary>
        private Point? _dragStartPoint;
        /// <summary>
        /// Path that receives moves. In Draw mode it is the end point of the circle being drawn and
        /// is cleared when that circle is finished. In Edit mode it is the pressed circle or point.
        /// In arc mode it is the end handle made by InitialArcPaths, and it stays set.
        /// </summary>
        private Path _draggingPath;
        /// <summary>
        /// Circle path whose radius follows the pointer while a circle is being drawn; null between
        /// circles.
        /// </summary>
        private Path _drawingCircle;
        private GeometryCircleItem _geometryCircleItem;
        private SWGeometryCircle _swGeometryCircle;
        private TipAdorner adorner;
        private EditMode _editMode;
        /// <summary>
        /// Dashed outline drawn a few units outside a circle while that circle is dragged in Edit
        /// mode; hidden at other times.
        /// </summary>
        private Path _tempCirclePath;
        /// <summary>
        /// Pending change record that holds the old state of the element. SaveNewHistory fills in
        /// the new state, pushes the record and resets this field to null, so the next press starts
        /// a new record.
        /// </summary>
        private GeometryCircleChangeOperatorParam _operationHistory;

        /// <summary>
        /// Circle path mapped to its two point paths, with the center point first and the end point
        /// second; HandleDragCircle relies on this order.
        /// </summary>
        private Dictionary<Path, List<Path>> _dicCircleAndPoints = new Dictionary<Path, List<Path>>();
        /// <summary>
        /// Center point path mapped to every circle path that uses it as center, so several circles
        /// can share one center handle.
        /// </summary>
        private Dictionary<Path, List<Path>> _dicCenterPointAndCircles = new Dictionary<Path, List<Path>>();
        /// <summary>
        /// End point path mapped to the single circle path it sets the radius of.
        /// </summary>
        private Dictionary<Path, Path> _dicEndPointAndCircle = new Dictionary<Path, Path>();
        /// <summary>
        /// Snapshot of point centers taken when a circle is pressed; drag positions are computed as
        /// snapshot plus total delta.
        /// </summary>
        private Dictionary<Path, Point> _dicPathAndOriginalCenterPoint = new Dictionary<Path, Point>();

        /// <summary> 圆心与圆的关系 </summary>
        private Dictionary<SWCircle, Path> _dicCircleModelAndCirclePath = new Dictionary<SWCircle, Path>();
        /// <summary> 端点与对应的Path </summary>
        private Dictionary<SWPoint, Path> _dicPointModelAndPointPath = new Dictionary<SWPoint, Path>();

        #region 弧形相关属性
        /// <summary>
        /// Outline of the arc or sector being set, drawn at the circle's radius.
        /// </summary>
        private Path _arcPath;
        /// <summary>
        /// Small sector near the center that marks the swept angle.
        /// </summary>
        private Path _fanPath;
        /// <summary>
        /// Text geometry showing the angle in degrees.
        /// </summary>
        private Path _degreesTextPath;
        /// <summary>
        /// Radius of the small marker sector drawn around the center.
        /// </summary>
        private const double FAN_PATH_LENGTH = 25;
        /// <summary>
        /// Distance from the center at which the degree label is placed.
        /// </summary>
        private const double DEGREES_TEXT_PATH_LENGTH = 42;
        /// <summary>
        /// Circles use the lower z-index so point handles drawn at POINT_PATH_Z_INDEX stay on top
        /// and can be hit.
        /// </summary>
        private const int CIRCLE_Z_INDEX = 1;
        private const int POINT_PATH_Z_INDEX = 2;

        /// <summary> 弧形绘制的起点(圆形的起点) </summary>
        private Point _arcFirstPoint;
        #endregion

        /// <summary>
        /// Shared setup for both constructors: stores the mode, sets the cursor and background, and
        /// attaches the input handlers.
        /// </summary>
        public GeometryCircleCanvas(EditMode mode)
        {
            _editMode = mode;
            if (!StartupManager.Instance.IsTeaching)
            {
                Cursor = Cursors.Hand;
            }
            // A transparent brush, unlike a null background, lets WPF hit-test empty areas.
            // Presses on the blank canvas therefore arrive here, with a source that is not a Path.
            Background = Brushes.Transparent;
            // Input handlers are attached once, here, for the canvas's whole life.
            RegisterEvents();
        }

        /// <summary>
        /// Opens an existing item. The restore step builds the circle or arc paths first, and the
        /// dashed outline is added afterwards. The outline needs _swGeometryCircle for its stroke
        /// thickness, so it cannot be built before the model is read. A canvas made with only a
        /// mode has no outline path.
        /// </summary>
        public GeometryCircleCanvas(GeometryCircleItem geomtryItem, EditMode mode) : this(mode)
        {
            _geometryCircleItem = geomtryItem;
            // The as-cast leaves the model null if the item's element is not an SWGeometryCircle.
            _swGeometryCircle = _geometryCircleItem.SwElement as SWGeometryCircle;

            RestoreGeomtryCircleItem();
            InitialTempCirclePath();
        }

        /// <summary>
        /// Left press. Draw mode hands off to HandleDrawingMouseDown. In Edit mode, a press on a
        /// path starts a drag and a press elsewhere commits and exits. In the remaining mode only
        /// the arc handle can be dragged; pressing anything else commits and exits.
        /// </summary>
        private void ThumbCanvasForCircle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //关闭所有弹出框
            ServiceRegistry.WinBase.CloseAllPopup();

            try
            {
                Point pt = e.GetPosition(this);

                // A mouse event raised from a stylus or touch carries a StylusDevice. Ignoring it
                // keeps touch input from being handled twice, because the touch handlers below
                // already process it.
                if (e.StylusDevice != null)
                {
                    return;
                }

                if (_editMode == EditMode.Draw)
                {
                    HandleDrawingMouseDown(pt, e.Source);
                    return;
                }

                if (_editMode == EditMode.Edit)
                {
                    // The source is not a Path, which means the transparent background was hit.
                    // The edit is written into the existing item without adding a new one (false),
                    // and the overlay is closed.
                    if (!(e.Source is Path))
                    {
                        _dicPathAndOriginalCenterPoint.Clear();
                        _dragStartPoint = null;
                        UpdateDesignerItem(false);
                        Exit();
                        return;
                    }

                    _dragStartPoint = pt;
                    Path selectedPath = e.Source as Path;
                    // Tags are set when the paths are created: "IsCircle" for circle outlines and
                    // "IsPoint" for center and end handles.
                    if (selectedPath.Tag.ToString() == "IsCircle")
                    {
                        // For a circle, both point centers are recorded before anything moves so
                        // that HandleDragCircle can offset them from fixed origins. The outline is
                        // then shown around the pressed circle.
                        StoreAllCirclePointPathCenterPoint(selectedPath);
                        ShowTempCirclePath(selectedPath);
                    }

                    _draggingPath = selectedPath;

                    //添加历史记录
                    if (_operationHistory == null)
                    {
                        InitialNewHistory();
                    }
                    // Mouse capture keeps move and release events coming to this path even when
                    // the pointer leaves its small shape.
                    selectedPath.CaptureMouse();
                }
                else
                {
                    // Arc mode: only the end handle is draggable. Any other press writes the arc
                    // back and closes the overlay.
                    if (!Equals(e.Source, _draggingPath))
                    {
                        UpdateDesignerItem(false);
                        Exit();
                        return;
                    }

                    _dragStartPoint = pt;

                    //添加历史记录
                    if (_operationHistory == null)
                    {
                        InitialNewHistory();
                    }
                    _draggingPath.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Pointer move. In Draw mode the drawing circle is resized. In Edit mode, while the button
        /// is held, the drag is dispatched by tag. In arc mode the angle is recomputed from the arc
        /// start to the pointer and the arc is redrawn.
        /// </summary>
        private void ThumbCanvasForCircle_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point curPoint = e.GetPosition(this);

                if (e.StylusDevice != null)
                {
                    return;
                }

                // With no path to move there is nothing to update in any mode.
                if (_draggingPath == null)
                {
                    return;
                }

                if (_editMode == EditMode.Draw)
                {
                    // Moves with no circle started, such as hovering before the first press, are
                    // ignored.
                    if (!_dragStartPoint.HasValue)
                    {
                        return;
                    }
                    UpdateCirclePath(_dragStartPoint.Value, curPoint, _drawingCircle, _draggingPath);
                    return;
                }

                if (_editMode == EditMode.Edit)
                {
                    if (!_dragStartPoint.HasValue)
                    {
                        return;
                    }
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        // Deltas are totals from the press, not per-event steps, so positions are
                        // rebuilt from fixed origins on each move. Example: press at (100,100),
                        // pointer now at (130,90), gives delta (30,-10).
                        double deltaX = curPoint.X - _dragStartPoint.Value.X;
                        double deltaY = curPoint.Y - _dragStartPoint.Value.Y;
                        if (_draggingPath.Tag.ToString() == "IsCircle")
                        {
                            HandleDragCircle(_draggingPath, deltaX, deltaY);
                        }
                        else
                        {
                            HandleDragPoint(_draggingPath, deltaX, deltaY);
                        }
                    }

                    return;
                }

                //绘制弧形
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                // Arc mode works only on the first circle of the element.
                SWCircle swCircle = _swGeometryCircle.CircleList[0];
                // The angle is measured about the circle center, from the fixed arc start point to
                // the current pointer.
                double angle = MathHelper.GetAngle(swCircle.CenterPoint.ToPoint(), _arcFirstPoint, curPoint);
                // The handle is placed on the center-to-pointer line at the circle's radius,
                // rather than under the raw pointer, so it stays on the circle's edge.
                Point endPoint = MathHelper.GetPointInLine(swCircle.CenterPoint.DblX, swCircle.CenterPoint.DblY, curPoint.X, curPoint.Y, swCircle.Radius);
                DrawArcByAngle(_arcFirstPoint, endPoint, swCircle.CenterPoint.ToPoint(), angle, swCircle.Radius);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Release. In Draw mode the circle is finished only if the drag covered more than 10
        /// units. In Edit mode a history entry is saved if the pointer moved, and the drag state is
        /// cleared. In arc mode the change is saved and capture is released.
        /// </summary>
        private void ThumbCanvasForCircle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                return;
            }

            Point endPoint = e.GetPosition(this);

            if (_editMode == EditMode.Draw)
            {
                if (_draggingPath == null || !_dragStartPoint.HasValue)
                {
                    return;
                }

                // A short drag leaves the circle in progress with capture still held. Moves keep
                // resizing it, and the next press finalizes it in HandleDrawingMouseDown. Example:
                // press (0,0), release (6,8): the length is exactly 10, so drawing continues.
                if (MathHelper.GetLineLength(_dragStartPoint.Value, endPoint) <= 10)
                {
                    return;
                }

                // The final radius is the distance from the press point to the release point.
                UpdateCirclePath(_dragStartPoint.Value, endPoint, _drawingCircle, _draggingPath);

                if (_draggingPath != null && _draggingPath.IsMouseCaptured)
                {
                    _draggingPath.ReleaseMouseCapture();
                }

                // Clearing these lets the next press start a new circle or commit the drawing.
                _draggingPath = null;
                _drawingCircle = null;
                _dragStartPoint = null;
                return;
            }

            if (_editMode == EditMode.Edit)
            {
                if (!_dragStartPoint.HasValue || _draggingPath == null)
                {
                    return;
                }

                EllipseGeometry draggingPathEllipse = _draggingPath.Data as EllipseGeometry;
                // A history entry is saved only when the pointer moved more than 3 units in X or Y
                // from the press position.
                if (Math.Abs(endPoint.X - _dragStartPoint.Value.X) > 3 || Math.Abs(endPoint.Y - _dragStartPoint.Value.Y) > 3)
                {
                    // SaveNewHistory first writes the dragged paths into the model, then stores
                    // the new state beside the old one.
                    SaveNewHistory();
                }

                if (_draggingPath != null)
                {
                    // The snapshot only belongs to one circle drag, so it is discarded on release.
                    _dicPathAndOriginalCenterPoint.Clear();
                    if (_draggingPath.IsMouseCaptured)
                    {
                        _draggingPath.ReleaseMouseCapture();
                    }
                }
                _dragStartPoint = null;
                _tempCirclePath.Visibility = Visibility.Collapsed;
            }
            else
            {
                // In arc mode every release saves the change. SaveNewHistory does nothing if no
                // record is pending.
                SaveNewHistory();
                //释放操作的控件
                if (_draggingPath != null && _draggingPath.IsMouseCaptured)
                {
                    _draggingPath.ReleaseMouseCapture();
                }
                _dragStartPoint = null;
            }
        }

        /// <summary>
        /// Right press ends the session. In Draw mode with no circles drawn, it exits without
        /// creating an item. Otherwise it finishes any circle in progress at the pointer and adds
        /// the item as new (true). In the other modes it releases capture, writes the changes into
        /// the existing item and exits.
        /// </summary>
        private void ThumbCanvasForCircle_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point pt = e.GetPosition(this);
            if (e.StylusDevice != null)
            {
                return;
            }

            if (_editMode == EditMode.Draw)
            {
                // No circle has been drawn yet, so no item is created or added to the page.
                if (_dicCircleAndPoints.Count == 0)
                {
                    Exit();
                    return;
                }

                // A circle still held by capture is completed at the right-click position before
                // the commit.
                if (_draggingPath != null && _draggingPath.IsMouseCaptured && _dragStartPoint.HasValue)
                {
                    UpdateCirclePath(_dragStartPoint.Value, pt, _drawingCircle, _draggingPath);
                    _draggingPath.ReleaseMouseCapture();
                    _draggingPath = null;
                    _drawingCircle = null;
                    _dragStartPoint = null;
                }

                UpdateDesignerItem(true);
                Exit();
                return;
            }

            if (_draggingPath != null && _draggingPath.IsMouseCaptured)
            {
                _draggingPath.ReleaseMouseCapture();
                _dragStartPoint = null;
            }

            UpdateDesignerItem(false);
            Exit();
        }

        /// <summary>
        /// Touch version of the left press. Its logic matches the mouse handler, but capture goes
        /// through the touch device and no stylus filter is needed.
        /// </summary>
        private void ThumbCanvasForCircle_TouchDown(object sender, TouchEventArgs e)
        {
            //关闭所有弹出框
            ServiceRegistry.WinBase.CloseAllPopup();

            try
            {
                Point pt = e.GetTouchPoint(this).Position;

                if (_editMode == EditMode.Draw)
                {
                    HandleDrawingMouseDown(pt, e.Source);
                    return;
                }

                if (_editMode == EditMode.Edit)
                {
                    if (!(e.Source is Path))
                    {
                        _dicPathAndOriginalCenterPoint.Clear();
                        _dragStartPoint = null;
                        UpdateDesignerItem(false);
                        Exit();
                        return;
                    }

                    _dragStartPoint = pt;
                    Path selectedPath = e.Source as Path;
                    if (selectedPath.Tag.ToString() == "IsCircle")
                    {
                        StoreAllCirclePointPathCenterPoint(selectedPath);
                        ShowTempCirclePath(selectedPath);
                    }

                    _draggingPath = selectedPath;

                    //添加历史记录
                    if (_operationHistory == null)
                    {
                        InitialNewHistory();
                    }
                    // Touch capture binds this touch device's later moves and lift to the dragged
                    // path.
                    e.TouchDevice.Capture(_draggingPath);
                }
                else
                {
                    if (!Equals(e.Source, _draggingPath))
                    {
                        UpdateDesignerItem(false);
                        Exit();
                        return;
                    }

                    _dragStartPoint = pt;

                    //添加历史记录
                    if (_operationHistory == null)
                    {
                        InitialNewHistory();
                    }
                    e.TouchDevice.Capture(_draggingPath);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Touch version of the move handler. A touch move implies contact, so there is no
        /// pressed-button check.
        /// </summary>
        private void ThumbCanvasForCircle_TouchMove(object sender, TouchEventArgs e)
        {
            try
            {
                Point curPoint = e.GetTouchPoint(this).Position;

                if (_editMode == EditMode.Draw)
                {
                    if (!_dragStartPoint.HasValue || _draggingPath == null)
                    {
                        return;
                    }
                    UpdateCirclePath(_dragStartPoint.Value, curPoint, _drawingCircle, _draggingPath);
                }
                else if (_editMode == EditMode.Edit)
                {
                    if (_draggingPath != null && _dragStartPoint.HasValue)
                    {
                        double deltaX = curPoint.X - _dragStartPoint.Value.X;
                        double deltaY = curPoint.Y - _dragStartPoint.Value.Y;
                        if (_draggingPath.Tag.ToString() == "IsCircle")
                        {
                            HandleDragCircle(_draggingPath, deltaX, deltaY);
                        }
                        else
                        {
                            HandleDragPoint(_draggingPath, deltaX, deltaY);
                        }
                    }
                }
                else
                {
                    // Arc mode redraws only while the handle exists; the math matches the mouse
                    // version.
                    if (_draggingPath == null)
                    {
                        return;
                    }

                    SWCircle swCircle = _swGeometryCircle.CircleList[0];
                    double angle = MathHelper.GetAngle(swCircle.CenterPoint.ToPoint(), _arcFirstPoint, curPoint);
                    Point endPoint = MathHelper.GetPointInLine(swCircle.CenterPoint.DblX, swCircle.CenterPoint.DblY, curPoint.X, curPoint.Y, swCircle.Radius);
                    DrawArcByAngle(_arcFirstPoint, endPoint, swCircle.CenterPoint.ToPoint(), angle, swCircle.Radius);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Touch version of the release handler. It uses the same 10-unit finishing rule in Draw
        /// mode and the same 3-unit history rule in Edit mode. Capture is released only if this
        /// touch device is bound to the dragged path.
        /// </summary>
        private void ThumbCanvasForCircle_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                Point endPoint = e.GetTouchPoint(this).Position;

                if (_editMode == EditMode.Draw)
                {
                    if (_draggingPath != null && _dragStartPoint.HasValue)
                    {
                        // A touch lift within 10 units of the start keeps the circle in progress,
                        // as with the mouse.
                        if (MathHelper.GetLineLength(_dragStartPoint.Value, endPoint) <= 10)
                        {
                            return;
                        }

                        UpdateCirclePath(_dragStartPoint.Value, endPoint, _drawingCircle, _draggingPath);

                        if (_draggingPath != null && Equals(e.TouchDevice.Target, _draggingPath))
                        {
                            _draggingPath.ReleaseTouchCapture(e.TouchDevice);
                        }
                        _draggingPath = null;
                        _drawingCircle = null;
                        _dragStartPoint = null;
                    }
                    return;
                }

                if (_editMode == EditMode.Edit)
                {
                    if (!_dragStartPoint.HasValue || _draggingPath == null)
                    {
                        return;
                    }

                    EllipseGeometry draggingPathEllipse = _draggingPath.Data as EllipseGeometry;
                    if (Math.Abs(endPoint.X - _dragStartPoint.Value.X) > 3 || Math.Abs(endPoint.Y - _dragStartPoint.Value.Y) > 3)
                    {
                        SaveNewHistory();
                    }

                    if (_draggingPath != null)
                    {
                        _dicPathAndOriginalCenterPoint.Clear();
                        if (Equals(e.TouchDevice.Target, _draggingPath))
                        {
                            _draggingPath.ReleaseTouchCapture(e.TouchDevice);
                        }
                    }
                    _dragStartPoint = null;
                    _tempCirclePath.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Arc mode: every lift saves the change, matching the mouse release.
                    SaveNewHistory();
                    if (_draggingPath != null && Equals(e.TouchDevice.Captured, _draggingPath))
                    {
                        _draggingPath.ReleaseTouchCapture(e.TouchDevice);
                    }
                    _dragStartPoint = null;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this more than once still leaves
        /// exactly one subscription per event.
        /// </summary>
        private void RegisterEvents()
        {
            MouseLeftButtonDown -= ThumbCanvasForCircle_MouseLeftButtonDown;
            MouseMove -= ThumbCanvasForCircle_MouseMove;
            MouseLeftButtonUp -= ThumbCanvasForCircle_MouseLeftButtonUp;
            TouchDown -= ThumbCanvasForCircle_TouchDown;
            TouchMove -= ThumbCanvasForCircle_TouchMove;
            TouchUp -= ThumbCanvasForCircle_TouchUp;
            MouseRightButtonDown -= ThumbCanvasForCircle_MouseRightButtonDown;

            MouseLeftButtonDown += ThumbCanvasForCircle_MouseLeftButtonDown;
            MouseMove += ThumbCanvasForCircle_MouseMove;
            MouseLeftButtonUp += ThumbCanvasForCircle_MouseLeftButtonUp;
            TouchDown += ThumbCanvasForCircle_TouchDown;
            TouchMove += ThumbCanvasForCircle_TouchMove;
            TouchUp += ThumbCanvasForCircle_TouchUp;
            MouseRightButtonDown += ThumbCanvasForCircle_MouseRightButtonDown;
        }

        /// <summary>
        /// Builds the dashed 4-on, 4-off outline, hidden and with zero size at the origin.
        /// ShowTempCirclePath later sets its center and radius. The stroke uses the page-background
        /// pen color, or the C1_Color resource if none is returned.
        /// </summary>
        private void InitialTempCirclePath()
        {
            _tempCirclePath = new Path()
            {
                Stroke = new SolidColorBrush(ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false) ?? (Color)Application.Current.TryFindResource("C1_Color")),
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                StrokeDashArray = new DoubleCollection() { 4, 4 },
                Visibility = Visibility.Collapsed,
                Data = new EllipseGeometry(new Point(0, 0), 0, 0)
            };
            // Given the circle z-index and added after the circles, it is drawn above them but
            // below the point handles.
            Panel.SetZIndex(_tempCirclePath, CIRCLE_Z_INDEX);
            Children.Add(_tempCirclePath);
        }

        /// <summary> 还原GeomtryCircleItem对象 </summary>
        private void RestoreGeomtryCircleItem()
        {
            // Records the element's stored position, size, rotation and circle data before
            // anything changes. The first edit's history entry compares against this state.
            _operationHistory = new GeometryCircleChangeOperatorParam()
            {
                ID = _swGeometryCircle.ID,
                Type = _swGeometryCircle.SwElementType,
                OldItemX = _swGeometryCircle.DblX,
                OldItemY = _swGeometryCircle.DblY,
                OldItemWidth = _swGeometryCircle.DblWidth,
                OldItemHeight = _swGeometryCircle.DblHeight,
                OldItemRotate = _swGeometryCircle.DblRotate,
                OldCirclesDataJson = JsonHelper.ToJson(_swGeometryCircle.CircleList),
            };
            // Moves the stored points by the item's position and rotation, the reverse of the
            // (-rect.X, -rect.Y, 0) shift in UpdateDesignerItem, so the paths built next use
            // canvas coordinates.
            _swGeometryCircle.TransformAllPoints(_swGeometryCircle.DblX, _swGeometryCircle.DblY, _swGeometryCircle.DblRotate);
            if (_editMode == EditMode.Edit)
            {
                // Exactly one circle whose Angle is not within 0.01 of 361 opens as an arc, and
                // the mode switches so the input handlers treat it as an arc. Angle 361 is the
                // value InitialArc treats as a full circle. Example: Angle 90 opens as an arc;
                // Angle 361 opens for normal circle editing; Angle 360 also differs by more than
                // 0.01 and opens as an arc.
                if (_swGeometryCircle.CircleList.Count == 1 && Math.Abs(_swGeometryCircle.CircleList[0].Angle - 361) > 0.01)
                {
                    InitialArcPaths();
                    var arcCircle = _swGeometryCircle.CircleList[0];
                    InitialArc(arcCircle);
                    _editMode = EditMode.SetArc;
                    return;
                }

                // Every other case in Edit mode builds draggable circle and point paths from the
                // model.
                RestoreGeometryCircle(_swGeometryCircle);
                return;
            }

            // The arc mode can also be requested directly; it uses the first circle.
            if (_editMode == EditMode.SetArc)
            {
                InitialArcPaths();
                var arcCircle = _swGeometryCircle.CircleList[0];
                InitialArc(arcCircle);
            }
        }

        /// <summary>
        /// Creates the four arc-mode paths: the small sector, the arc outline, the end handle and
        /// the degree label. Their Data is filled by DrawArcByAngle. The handle is assigned to
        /// _draggingPath here, which is what lets the arc-mode handlers run.
        /// </summary>
        private void InitialArcPaths()
        {
            SolidColorBrush strokeBrush = ColorHelper.ConvertToSolidColorBrush(_swGeometryCircle.StrStrokeColor);
            SolidColorBrush pointBrush = ColorHelper.ConvertToSolidColorBrush(_swGeometryCircle.StrPointPathFillColor);
            SolidColorBrush fillBrush = ColorHelper.ConvertToSolidColorBrush(_swGeometryCircle.StrFillColor);
            //扇形
            _fanPath = new Path()
            {
                Stroke = strokeBrush,
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                StrokeLineJoin = PenLineJoin.Bevel,
                Fill = fillBrush,
            };
            // The marker sector and the label share the point z-index so they stay above the arc
            // outline.
            Panel.SetZIndex(_fanPath, POINT_PATH_Z_INDEX);
            Children.Add(_fanPath);

            //弧
            _arcPath = new Path()
            {
                Stroke = strokeBrush,
                Fill = fillBrush,
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                StrokeLineJoin = PenLineJoin.Bevel,
            };
            Panel.SetZIndex(_arcPath, CIRCLE_Z_INDEX);
            Children.Add(_arcPath);

            //端点
            _draggingPath = new Path()
            {
                Stroke = pointBrush,
                Fill = pointBrush,
                Data = new EllipseGeometry(new Point(0, 0), _swGeometryCircle.PointPathRadius, _swGeometryCircle.PointPathRadius)
            };
            Panel.SetZIndex(_draggingPath, POINT_PATH_Z_INDEX);
            Children.Add(_draggingPath);

            //角度, 这里可能会与扇形颜色一致, 与扇形Z轴保持一致
            _degreesTextPath = new Path()
            {
                Stroke = new SolidColorBrush(ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false) ?? (Color)Application.Current.TryFindResource("C3_Color")),
                StrokeThickness = 0.5d,
                Fill = (Application.Current.TryFindResource("C3_Brush") as SolidColorBrush)
            };
            Panel.SetZIndex(_degreesTextPath, POINT_PATH_Z_INDEX);
            Children.Add(_degreesTextPath);
        }

        /// <summary> 还原GeometryCircle </summary>
        private void RestoreGeometryCircle(SWGeometryCircle swGeometryCircle)
        {
            // Rebuilds all path maps from the model. Existing entries are dropped first so a
            // second call does not mix old paths with new ones.
            _dicCenterPointAndCircles.Clear();
            _dicCircleAndPoints.Clear();
            _dicEndPointAndCircle.Clear();
            _dicCircleModelAndCirclePath.Clear();
            _dicPointModelAndPointPath.Clear();

            // These two lookups are local and keyed by model ID. They let circles that share a
            // point ID share one handle path.
            Dictionary<Guid, Path> dicID2PointPath = new Dictionary<Guid, Path>();
            Dictionary<Guid, Path> dicID2CirclePath = new Dictionary<Guid, Path>();

            foreach (SWCircle item in swGeometryCircle.CircleList)
            {
                Path circlePath = CreateCirclePath(item);
                Panel.SetZIndex(circlePath, CIRCLE_Z_INDEX);
                Children.Add(circlePath);
                dicID2CirclePath[item.ID] = circlePath;

                Path centerPointPath, endPointPath;
                // A point already used by an earlier circle reuses its path. Example: two circles
                // with the same center ID produce one center path and two circle paths.
                if (dicID2PointPath.ContainsKey(item.CenterPoint.ID))
                {
                    centerPointPath = dicID2PointPath[item.CenterPoint.ID];
                }
                else
                {
                    centerPointPath = CreatePointPath(item.CenterPoint);
                    dicID2PointPath[item.CenterPoint.ID] = centerPointPath;

                    Panel.SetZIndex(centerPointPath, POINT_PATH_Z_INDEX);
                    Children.Add(centerPointPath);
                }
                if (dicID2PointPath.ContainsKey(item.EndPoint.ID))
                {
                    endPointPath = dicID2PointPath[item.EndPoint.ID];
                }
                else
                {
                    endPointPath = CreatePointPath(item.EndPoint);
                    dicID2PointPath[item.EndPoint.ID] = endPointPath;

                    Panel.SetZIndex(endPointPath, POINT_PATH_Z_INDEX);
                    Children.Add(endPointPath);
                }

                // If two circles named the same end point ID, this map keeps the later circle for
                // that end path.
                _dicEndPointAndCircle[endPointPath] = circlePath;
                // The center is stored first and the end point second, the order HandleDragCircle
                // relies on.
                _dicCircleAndPoints[circlePath] = new List<Path> { centerPointPath, endPointPath };
            }

            // The center-to-circles map comes from the model's own relation, not from the loop
            // above. Only IDs that produced paths here are included.
            foreach (var item in swGeometryCircle.DicCenterPointIdAndCirclesRelation)
            {
                if (dicID2PointPath.ContainsKey(item.Key))
                {
                    Path centerPointPath = dicID2PointPath[item.Key];
                    _dicCenterPointAndCircles[centerPointPath] = new List<Path>();

                    foreach (SWCircle circleModel in item.Value)
                    {
                        if (dicID2CirclePath.ContainsKey(circleModel.ID))
                        {
                            _dicCenterPointAndCircles[centerPointPath].Add(dicID2CirclePath[circleModel.ID]);
                        }
                    }
                }
            }
        }

        /// <summary> 创建图形 </summary>
        private Path CreateCirclePath(SWCircle swCircle)
        {
            // A circle path is drawn at the model's center and radius using the element's stroke,
            // fill and thickness. It is registered so UpdateDataItem() and ResetVisual can map the
            // model circle back to it.
            Path path = new Path()
            {
                Data = new EllipseGeometry(swCircle.CenterPoint.ToPoint(), swCircle.Radius, swCircle.Radius),
                Stroke = ColorHelper.ConvertToSolidColorBrush(_swGeometryCircle.StrStrokeColor),
                Fill = ColorHelper.ConvertToSolidColorBrush(_swGeometryCircle.StrFillColor),
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                Tag = "IsCircle"
            };

            _dicCircleModelAndCirclePath[swCircle] = path;
            return path;
        }

        /// <summary> 创建端点 </summary>
        private Path CreatePointPath(SWPoint swPoint)
        {
            // Point handles have the shared point radius and a background-dependent stroke color.
            // They are keyed by the SWPoint instance, and UpdateDataItem() later looks up end
            // points through this map.
            Path path = new Path()
            {
                Data = new EllipseGeometry(swPoint.ToPoint(), _swGeometryCircle.PointPathRadius, _swGeometryCircle.PointPathRadius),
                Stroke = new SolidColorBrush(ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false) ?? (Color)Application.Current.TryFindResource("C14_Color")),
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                Fill = (Application.Current.TryFindResource("C0_Brush") as SolidColorBrush),
                Tag = "IsPoint"
            };

            _dicPointModelAndPointPath[swPoint] = path;
            return path;
        }

        private void UpdateTips(Point lastPoint)
        {
        }

        /// <summary>
        /// Closes the overlay: removes every child and sets the path maps to null, so this canvas
        /// is not used for further gestures. It then re-applies the current operation type and, if
        /// the item has circles, selects it, opens its options panel and makes it visible again.
        /// </summary>
        private void Exit()
        {
            this.Children.Clear();
            _dragStartPoint = null;
            _dicCenterPointAndCircles = null;
            _dicCircleAndPoints = null;
            _dicEndPointAndCircle = null;
            _dicPathAndOriginalCenterPoint = null;

            ServiceRegistry.DesignerMode.SetOperationType(ServiceRegistry.DesignerMode.OperationType);
            // In Draw mode with nothing drawn there is no item, so nothing is selected.
            if (_geometryCircleItem != null && _swGeometryCircle.CircleList.Count > 0)
            {
                ServiceRegistry.SelectionService.SelectItem(_geometryCircleItem);
                ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
                _geometryCircleItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary> 显示临时圆框 </summary>
        private void ShowTempCirclePath(Path path)
        {
            EllipseGeometry tempCircleEllipse = _tempCirclePath.Data as EllipseGeometry;
            EllipseGeometry pathEllipse = path.Data as EllipseGeometry;

            tempCircleEllipse.Center = pathEllipse.Center;
            tempCircleEllipse.RadiusX = pathEllipse.RadiusX + _swGeometryCircle.IntStrokeThickness + 3;
            tempCircleEllipse.RadiusY = pathEllipse.RadiusY + _swGeometryCircle.IntStrokeThickness + 3;
            if (_tempCirclePath.Visibility != Visibility.Visible)
            {
                _tempCirclePath.Visibility = Visibility.Visible;
            }
        }

        /// <summary> 处理绘制模式下的鼠标按下事件 </summary>
        private void HandleDrawingMouseDown(Point p, object sourceControl)
        {
            if (_draggingPath == null)
            {
                if (!(sourceControl is Path))
                {
                    // Circles already exist, so a blank-area press ends drawing and adds the item
                    // to the page as new.
                    if (_dicCircleAndPoints.Keys.Count > 0)
                    {
                        _drawingCircle = null;
                        _dragStartPoint = null;
                        UpdateDesignerItem(true);
                        Exit();
                        return;
                    }

                    // The item and model are created on the first blank-area press, not in the
                    // constructor. Its stroke color becomes the page-background pen color, or the
                    // item's own color if none is returned.
                    _geometryCircleItem =
                        DesignerItem.CreateDesignerItemByType(SWElementType.GeometryCircleItem) as GeometryCircleItem;
                    Color newStrokeLineColor =
                        ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage
                            .SwPage, false) ?? ColorHelper.ConvertToColor(_geometryCircleItem.SwElement.StrStrokeColor);
                    _geometryCircleItem.SwElement.StrStrokeColor = newStrokeLineColor.ToString();
                    _swGeometryCircle = _geometryCircleItem.SwElement as SWGeometryCircle;
                    _dragStartPoint = p;
                    BeginDrawCircle();
                    return;
                }

                Path citem = sourceControl as Path;
                if (citem.Tag.ToString() == "IsPoint")
                {
                    // The new circle's center is snapped to the existing handle's center, so it
                    // shares that point. InitialDataItem later matches points by exact center
                    // equality.
                    _dragStartPoint = (citem.Data as EllipseGeometry).Center;
                    BeginDrawCircle(citem);
                    return;
                }
                // A press on a circle outline ends drawing.
                _drawingCircle = null;
                _dragStartPoint = null;
                UpdateDesignerItem(true);
                Exit();
                return;
            }

            if (!_dragStartPoint.HasValue)
            {
                return;
            }

            // A press while a circle is held (after a release within 10 units) fixes its radius at
            // this position, then clears the state for the next circle.
            UpdateCirclePath(_dragStartPoint.Value, p, _drawingCircle, _draggingPath);
            if (_draggingPath != null && _draggingPath.IsMouseCaptured)
            {
                _draggingPath.ReleaseMouseCapture();
            }
            _draggingPath = null;
            _drawingCircle = null;
            _dragStartPoint = null;
        }

        /// <summary> 保存所有圆的圆心位置 </summary>
        /// <param name="path">圆</param>
        private void StoreAllCirclePointPathCenterPoint(Path path)
        {
            _dicPathAndOriginalCenterPoint.Clear();
            if (_dicCircleAndPoints.ContainsKey(path))
            {
                foreach (var item in _dicCircleAndPoints[path])
                {
                    _dicPathAndOriginalCenterPoint[item] = (item.Data as EllipseGeometry).Center;
                }
            }
        }

        /// <summary> 开始绘制圆 </summary>
        private void BeginDrawCircle()
        {
            if (!_dragStartPoint.HasValue)
            {
                return;
            }

            Path centerPointPath = new Path()
            {
                Fill = ConvertToSolidColorBrush(_swGeometryCircle.StrPointPathFillColor),
                Stroke = ConvertToSolidColorBrush(_swGeometryCircle.StrPointPathFillColor),
                Data = new EllipseGeometry(_dragStartPoint.Value, _swGeometryCircle.PointPathRadius, _swGeometryCircle.PointPathRadius),
                Tag = "IsPoint"
            };
            Panel.SetZIndex(centerPointPath, POINT_PATH_Z_INDEX);
            Children.Add(centerPointPath);

            BeginDrawCircle(centerPointPath);
        }

        /// <summary> 开始绘制圆 </summary>
        private void BeginDrawCircle(Path centerPointPath)
        {
            if (_dragStartPoint == null)
            {
                return;
            }

            //绘制圆
            //圆属性部分
            Path circle = new Path()
            {
                Stroke = ConvertToSolidColorBrush(_swGeometryCircle.StrStrokeColor),
                StrokeThickness = _swGeometryCircle.IntStrokeThickness,
                Fill = ConvertToSolidColorBrush(_swGeometryCircle.StrFillColor),
                Data = new EllipseGeometry(_dragStartPoint.Value, _swGeometryCircle.PointPathRadius, _swGeometryCircle.PointPathRadius),
                Tag = "IsCircle"
            };
            _drawingCircle = circle;
            Panel.SetZIndex(_drawingCircle, CIRCLE_Z_INDEX);
            Children.Add(circle);

            //端点
            Path endPointPath = new Path()
            {
                Fill = ConvertToSolidColorBrush(_swGeometryCircle.StrPointPathFillColor),
                Stroke = ConvertToSolidColorBrush(_swGeometryCircle.StrPointPathFillColor),
                Data = new EllipseGeometry(_dragStartPoint.Value, _swGeometryCircle.PointPathRadius, _swGeometryCircle.PointPathRadius),
                Tag = "IsPoint"
            };
            _draggingPath = endPointPath;
            Panel.SetZIndex(_draggingPath, POINT_PATH_Z_INDEX);
            Children.Add(endPointPath);

            //存储相关信息
            //圆心
            if (_dicCenterPointAndCircles.ContainsKey(centerPointPath))
            {
                _dicCenterPointAndCircles[centerPointPath].Add(circle);
            }
            else
            {
                _dicCenterPointAndCircles[centerPointPath] = new List<Path>() { circle };
            }

            //圆
            _dicCircleAndPoints[circle] = new List<Path>() { centerPointPath, endPointPath };

            //端点
            _dicEndPointAndCircle[endPointPath] = circle;

            endPointPath.CaptureMouse();
        }

        /// <summary> SolidColor转Brush </summary>
        private SolidColorBrush ConvertToSolidColorBrush(string strColor)
        {
            return ColorHelper.ConvertToSolidColorBrush(strColor);
        }

        /// <summary> 更新图形 </summary>
        /// <param name="startPoint">圆心</param>
        /// <param name="endPoint">第二个端点位置</param>
        /// <param name="circle">绘制中的圆</param>
        /// <param name="endPointPath">第二个端点</param>
        private void UpdateCirclePath(Point startPoint, Point endPoint, Path circle, Path endPointPath)
        {
            if (endPointPath == null || circle == null)
            {
                return;
            }

            (endPointPath.Data as EllipseGeometry).Center = endPoint;
            double length = MathHelper.GetLineLength(endPoint, startPoint);
            EllipseGeometry cirlcleData = circle.Data as EllipseGeometry;
            cirlcleData.RadiusX = length;
            cirlcleData.RadiusY = length;
        }

        /// <summary> 拖拽圆心及圆时产生的联动 </summary>
        private void HandleDragCircle(Path draggingCircle, double deltaX, double deltaY)
        {
            if (!_dicCircleAndPoints.ContainsKey(draggingCircle))
            {
                return;
            }

            // The center comes first, so the dragged circle is briefly measured to its
            // not-yet-moved end point. The end branch then corrects it. Example: center (100,100),
            // end (150,100), delta (10,0): center to (110,100), radius 40; end to (160,100),
            // radius back to 50.
            foreach (var pointPath in _dicCircleAndPoints[draggingCircle])
            {
                EllipseGeometry egCenter = pointPath.Data as EllipseGeometry;
                //更新位置
                if (_dicPathAndOriginalCenterPoint.ContainsKey(pointPath))
                {
                    egCenter.Center = new Point(_dicPathAndOriginalCenterPoint[pointPath].X + deltaX, _dicPathAndOriginalCenterPoint[pointPath].Y + deltaY);
                }

                //改变圆心与圆
                if (_dicCenterPointAndCircles.ContainsKey(pointPath))
                {
                    foreach (Path p in _dicCenterPointAndCircles[pointPath])
                    {
                        if (_dicCircleAndPoints.ContainsKey(p))
                        {
                            // The other point of each circle is its end handle, found as the list
                            // entry that is not this center.
                            Path path = _dicCircleAndPoints[p].FirstOrDefault(a => a != pointPath);
                            if (path != null)
                            {
                                EllipseGeometry egEindPointPath = path.Data as EllipseGeometry;
                                double radius = MathHelper.GetLineLength(egCenter.Center, egEindPointPath.Center);

                                EllipseGeometry pathEllipseG = p.Data as EllipseGeometry;
                                pathEllipseG.RadiusX = radius;
                                pathEllipseG.RadiusY = radius;
                                pathEllipseG.Center = egCenter.Center;
                            }
                        }
                    }
                }

                //改变圆与圆尾（异位）
                if (_dicEndPointAndCircle.ContainsKey(pointPath))
                {
                    EllipseGeometry egEindPoint = _dicEndPointAndCircle[pointPath].Data as EllipseGeometry;
                    double radius = MathHelper.GetLineLength(egCenter.Center, egEindPoint.Center);
                    egEindPoint.RadiusX = radius;
                    egEindPoint.RadiusY = radius;
                }
            }

            // Here _draggingPath is the pressed circle, so the outline follows it.
            UpdateTempCircle(_draggingPath);
        }

        /// <summary> 更新临时圆,与圆心或圆的位置同步变化，但与Circle对象没有实际关系, 不会记录到Circle对象中 </summary>
        private void UpdateTempCircle(Path path)
        {
            EllipseGeometry tempCircleEllipse = _tempCirclePath.Data as EllipseGeometry;
            EllipseGeometry pathEllipse = path.Data as EllipseGeometry;

            tempCircleEllipse.Center = pathEllipse.Center;
            tempCircleEllipse.RadiusX = pathEllipse.RadiusX + _swGeometryCircle.IntStrokeThickness + 3;
            tempCircleEllipse.RadiusY = pathEllipse.RadiusY + _swGeometryCircle.IntStrokeThickness + 3;
        }

        /// <summary> 拖拽交点时产生的联动 </summary>
        private void HandleDragPoint(Path draggingPoint, double deltaX, double deltaY)
        {
            if (_dragStartPoint == null)
            {
                return;
            }

            Point dragStartPoint = _dragStartPoint.Value;
            EllipseGeometry dragPointEllipseGeometry = draggingPoint.Data as EllipseGeometry;
            dragPointEllipseGeometry.Center = new Point(dragStartPoint.X + deltaX, dragStartPoint.Y + deltaY);

            //更新圆与圆心
            if (_dicCenterPointAndCircles.ContainsKey(draggingPoint))
            {
                // Each circle using this point as center is re-centered on it, with the radius
                // measured to that circle's other handle.
                foreach (Path paths in _dicCenterPointAndCircles[draggingPoint])
                {
                    if (_dicCircleAndPoints.ContainsKey(paths))
                    {
                        Path path = _dicCircleAndPoints[paths].FirstOrDefault(a => a != draggingPoint);
                        if (path != null)
                        {
                            EllipseGeometry egEindPointPath = path.Data as EllipseGeometry;
                            double radius = MathHelper.GetLineLength(dragPointEllipseGeometry.Center, egEindPointPath.Center);

                            EllipseGeometry pathEllipseG = paths.Data as EllipseGeometry;
                            pathEllipseG.RadiusX = radius;
                            pathEllipseG.RadiusY = radius;
                            pathEllipseG.Center = new Point(dragStartPoint.X + deltaX, dragStartPoint.Y + deltaY);
                        }
                    }
                }
            }

            //更新圆尾部与圆
            if (_dicEndPointAndCircle.ContainsKey(draggingPoint))
            {
                EllipseGeometry egCircle = _dicEndPointAndCircle[draggingPoint].Data as EllipseGeometry;
                double radius = MathHelper.GetLineLength((draggingPoint.Data as EllipseGeometry).Center, egCircle.Center);
                egCircle.RadiusX = radius;
                egCircle.RadiusY = radius;
            }
        }

        /// <summary> 更新原型 </summary>
        private void UpdateDesignerItem(bool isFirstCreate)
        {
            // In Draw mode nothing exists before the first press, so there is nothing to commit.
            if (_swGeometryCircle == null)
            {
                return;
            }

            UpdateDataItem(_swGeometryCircle);

            //根据路径计算外接矩形
            Rect rect = _swGeometryCircle.GetBounds();

            _geometryCircleItem.SwElement.DblRotate = 0;     //每次更新旋转角度都设置为0
            _geometryCircleItem.SwElement.DblX = rect.X;
            _geometryCircleItem.SwElement.DblY = rect.Y;
            _geometryCircleItem.SwElement.DblWidth = rect.Width;
            _geometryCircleItem.SwElement.DblHeight = rect.Height;

            //修正线的端点坐标
            _swGeometryCircle.TransformAllPoints(-rect.X, -rect.Y, 0);
            _geometryCircleItem.DrawUI(_swGeometryCircle);
            if (isFirstCreate)
            {
                ServiceRegistry.DesignerPage.AddDesignerItem(_geometryCircleItem);

                //记录历史
                var operation = new CreateDeleteItemOperaterParam()
                {
                    ID = _geometryCircleItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = _swGeometryCircle.SwElementType,
                    SWElementOld = null,
                    SWElementNew = _swGeometryCircle.Clone(true)
                };
                ServiceRegistry.HistoryHelper.AddHistory(operation);
            }
        }

        /// <summary>
        /// Chooses how paths become model data. Draw mode rebuilds the whole circle list. Arc mode
        /// updates the first circle's end point and angle. Other modes copy geometry into the model
        /// objects the paths were built from.
        /// </summary>
        private void UpdateDataItem(SWGeometryCircle swGeometryCircle)
        {
            if (_editMode == EditMode.Draw)
            {
                InitialDataItem(_swGeometryCircle);
                return;
            }

            if (_editMode == EditMode.SetArc)
            {
                SWCircle swCircle = swGeometryCircle.CircleList[0];
                //处理弧
                if (_draggingPath != null)
                {
                    // A new SWPoint is created on each update, so the end relation is cleared and
                    // re-keyed to the new point's ID.
                    var swDragTag = new SWPoint((_draggingPath.Data as EllipseGeometry).Center);
                    swCircle.EndPoint = swDragTag;

                    swGeometryCircle.DicEndPointAndCircleRelation.Clear();
                    swGeometryCircle.DicEndPointAndCircleRelation[swDragTag.ID] = swCircle;
                }

                Point centerPoint = swCircle.CenterPoint.ToPoint();
                // The angle runs from the fixed arc start to the end point about the center, and
                // is stored on both the circle and the element.
                double angle = MathHelper.GetAngle(centerPoint, _arcFirstPoint, swCircle.EndPoint.ToPoint());
                swCircle.Angle = angle;
                _swGeometryCircle.Angle = swCircle.Angle;
                return;
            }

            UpdateDataItem();
        }

        /// <summary> 当编辑模式为Draw时增加初始化相关数据 </summary>
        private void InitialDataItem(SWGeometryCircle swGeometryCircle)
        {
            swGeometryCircle.CircleList.Clear();
            swGeometryCircle.DicCenterPointIdAndCirclesRelation.Clear();
            swGeometryCircle.DicEndPointAndCircleRelation.Clear();

            Dictionary<Path, SWPoint> dicPathAndPointModel = new Dictionary<Path, SWPoint>();

            foreach (var pointAndCirclePair in _dicCircleAndPoints)
            {
                SWCircle swCircle = new SWCircle();
                EllipseGeometry egCirlcle = pointAndCirclePair.Key.Data as EllipseGeometry;
                // The circles are round, so RadiusX is taken as the radius.
                swCircle.Radius = egCirlcle.RadiusX;
                foreach (Path p in pointAndCirclePair.Value)
                {
                    EllipseGeometry egPointPath = p.Data as EllipseGeometry;
                    // The point whose center exactly equals the circle's center is the center
                    // point; the other is the end point. This works because drawing snaps the
                    // circle center to the center handle.
                    if (egPointPath.Center == egCirlcle.Center)
                    {
                        if (dicPathAndPointModel.ContainsKey(p))
                        {
                            swCircle.CenterPoint = dicPathAndPointModel[p];
                        }
                        else
                        {
                            swCircle.CenterPoint = new SWPoint(egPointPath.Center);
                            dicPathAndPointModel[p] = swCircle.CenterPoint;
                        }

                        // Circles that share a center point collect under that point's ID.
                        if (swGeometryCircle.DicCenterPointIdAndCirclesRelation.ContainsKey(swCircle.CenterPoint.ID))
                        {
                            swGeometryCircle.DicCenterPointIdAndCirclesRelation[swCircle.CenterPoint.ID].Add(swCircle);
                        }
                        else
                        {
                            swGeometryCircle.DicCenterPointIdAndCirclesRelation[swCircle.CenterPoint.ID] = new List<SWCircle> { swCircle };
                        }
                    }
                    else
                    {
                        if (dicPathAndPointModel.ContainsKey(p))
                        {
                            swCircle.EndPoint = dicPathAndPointModel[p];
                        }
                        else
                        {
                            swCircle.EndPoint = new SWPoint(egPointPath.Center);
                            dicPathAndPointModel[p] = swCircle.EndPoint;
                        }

                        swGeometryCircle.DicEndPointAndCircleRelation[swCircle.EndPoint.ID] = swCircle;
                    }
                }
                swGeometryCircle.CircleList.Add(swCircle);
            }
        }

        /// <summary>
        /// Copies the edited geometry back into the model circles the paths were built from: radius
        /// and center from the circle path, end point from its handle. It uses the circle model
        /// map, so only circles created by CreateCirclePath are updated.
        /// </summary>
        private void UpdateDataItem()
        {
            foreach (var cp in _dicCircleModelAndCirclePath)
            {
                SWCircle circle = cp.Key;
                EllipseGeometry egCirlcle = cp.Value.Data as EllipseGeometry;   //拿到修改后的数据
                circle.Radius = egCirlcle.RadiusX;
                circle.CenterPoint.DblX = egCirlcle.Center.X;
                circle.CenterPoint.DblY = egCirlcle.Center.Y;

                EllipseGeometry egEidnPoint = _dicPointModelAndPointPath[circle.EndPoint].Data as EllipseGeometry;
                circle.EndPoint.DblX = egEidnPoint.Center.X;
                circle.EndPoint.DblY = egEidnPoint.Center.Y;
            }
        }

        /// <summary> 保存GeomtryCircle操作的历史记录 </summary>
        private void SaveNewHistory()
        {
            if (_operationHistory == null)
            {
                return;
            }

            UpdateDataItem(_swGeometryCircle);
            //根据路径计算外接矩形并记录操作
            SWGeometryCircle historyGeomtryCircle = _swGeometryCircle.Clone(true) as SWGeometryCircle;
            Rect rect = historyGeomtryCircle.GetBounds();
            historyGeomtryCircle.TransformAllPoints(-rect.X, -rect.Y, 0);  //得到的坐标可能是负数

            _operationHistory.NewItemX = rect.X;
            _operationHistory.NewItemY = rect.Y;
            _operationHistory.NewItemWidth = rect.Width;
            _operationHistory.NewItemHeight = rect.Height;
            _operationHistory.NewItemRotate = 0;
            _operationHistory.NewCirclesDataJson = JsonHelper.ToJson(historyGeomtryCircle.CircleList);

            //记录操作
            ServiceRegistry.HistoryHelper.AddHistory(_operationHistory);
            _operationHistory = null;
        }

        /// <summary> 初始化历史操作记录 </summary>
        private void InitialNewHistory()
        {
            if (_operationHistory != null)
            {
                return;
            }

            //根据路径计算外接矩形并记录操作(保存修改之前的Rect)
            SWGeometryCircle historyGeomtryCircle = _swGeometryCircle.Clone(true) as SWGeometryCircle;
            Rect rect = historyGeomtryCircle.GetBounds();
            historyGeomtryCircle.TransformAllPoints(-rect.X, -rect.Y, 0);  //得到的坐标可能是负数
            _operationHistory = new GeometryCircleChangeOperatorParam()
            {
                ID = _swGeometryCircle.ID,
                Type = _swGeometryCircle.SwElementType,
                OldItemX = rect.X,
                OldItemY = rect.Y,
                OldItemWidth = rect.Width,
                OldItemHeight = rect.Height,
                OldItemRotate = 0,
                OldCirclesDataJson = JsonHelper.ToJson(historyGeomtryCircle.CircleList),
            };
        }

        /// <summary>
        /// Public teardown that commits without reselecting the item. A canvas made with only a
        /// mode and never drawn on has no children, so it returns before touching the null item.
        /// Otherwise any capture is released, the item is committed (as a new item only in Draw
        /// mode), and the canvas is cleared.
        /// </summary>
        public void Release()
        {
            if (Children.Count == 0)
            {
                return;
            }
            //释放操作的控件
            if (_draggingPath != null && _draggingPath.IsMouseCaptured)
            {
                _draggingPath.ReleaseMouseCapture();
                _dragStartPoint = null;
            }
            UpdateDesignerItem(_editMode == EditMode.Draw);
            Children.Clear();
            _dragStartPoint = null;
            _dicCenterPointAndCircles = null;
            _dicCircleAndPoints = null;
            _dicEndPointAndCircle = null;
            _dicPathAndOriginalCenterPoint = null;
            _geometryCircleItem.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Public reverse of UpdateDataItem(): moves the circle paths and handles back to the
        /// model's current centers, radii and end points. A center handle follows its circle's
        /// center.
        /// </summary>
        public void ResetVisual()
        {
            foreach (var item in _swGeometryCircle.CircleList)
            {
                if (_dicCircleModelAndCirclePath.ContainsKey(item))
                {
                    EllipseGeometry eg = _dicCircleModelAndCirclePath[item].Data as EllipseGeometry;
                    eg.Center = item.CenterPoint.ToPoint();
                    eg.RadiusX = item.Radius;
                    eg.RadiusY = item.Radius;

                    if (_dicPointModelAndPointPath.ContainsKey(item.CenterPoint))
                    {
                        EllipseGeometry egPoint = _dicPointModelAndPointPath[item.CenterPoint].Data as EllipseGeometry;
                        egPoint.Center = eg.Center;
                    }
                }
                if (_dicPointModelAndPointPath.ContainsKey(item.EndPoint))
                {
                    EllipseGeometry eg = _dicPointModelAndPointPath[item.EndPoint].Data as EllipseGeometry;
                    eg.Center = item.EndPoint.ToPoint();
                }
            }
        }

        #region 绘制弧形
        /// <summary>
        /// 绘制弧形
        /// </summary>
        private void InitialArc(SWCircle swCircle)
        {
            //360°圆需要特殊处理, 创建自定义的Geometry数据
            if (Math.Abs(swCircle.Angle - 361) < 0.01)
            {
                _arcFirstPoint = new Point(swCircle.CenterPoint.DblX - swCircle.Radius, swCircle.CenterPoint.DblY);
                swCircle.Angle = 360;
                _swGeometryCircle.Angle = 360;
                DrawArcByAngle(_arcFirstPoint, _arcFirstPoint, swCircle.CenterPoint.ToPoint(), 360, swCircle.Radius);
                return;
            }

            //计算出第一个点, 以此点 + 圆点 + 第二个点计算出角度 与 swCircle.Angle的角度相等, 即弧的第一个点
            _arcFirstPoint = MathHelper.RotatePoint(swCircle.EndPoint.ToPoint(), swCircle.CenterPoint.ToPoint(), -swCircle.Angle);
            DrawArcByAngle(_arcFirstPoint, swCircle.EndPoint.ToPoint(), swCircle.CenterPoint.ToPoint(), swCircle.Angle, swCircle.Radius);
        }

        /// <summary>
        /// 根据角度进行弧形绘制
        /// </summary>
        /// <param name="firstPoint">弧形第一个点</param>
        /// <param name="endPoint">弧形第二个点</param>
        /// <param name="centerPoint">圆心</param>
        /// <param name="angle">两个点围绕圆心组成的弧度</param>
        /// <param name="radius">半径（圆角半径）</param>
        private void DrawArcByAngle(Point firstPoint, Point endPoint, Point centerPoint, double angle, double radius)
        {
            #region .绘制圆弧
            (_draggingPath.Data as EllipseGeometry).Center = endPoint;

            //绘制360°圆弧：使用圆形+线段的方式（没有围绕圆心旋转，这个点保存的X,Y永远是相对于圆心的点位置, 在端点互换时就需要特殊处理）
            if (Math.Abs(angle - 360) < 0.01)
            {
                GeometryGroup ggArc = new GeometryGroup();
                ggArc.Children.Add(new EllipseGeometry(centerPoint, radius, radius));
                // A full circle has no sector edges, so a center-to-start line shows where the
                // sweep begins.
                ggArc.Children.Add(new LineGeometry(centerPoint, firstPoint));
                _arcPath.Data = ggArc;

                GeometryGroup ggFan = new GeometryGroup();
                ggFan.Children.Add(new EllipseGeometry(centerPoint, FAN_PATH_LENGTH, FAN_PATH_LENGTH));
                // 大圆内必有一小圆, 不绘制LineGeometry
                _fanPath.Data = ggFan;
            }
            else
            {
                //绘制两点(圆心一定)组成的Path
                _arcPath.Data = GeometryHelper.CreateFanShape(firstPoint, endPoint, centerPoint, angle, radius);

                //绘制小扇形
                Point bigLinePoint1 = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, firstPoint.X, firstPoint.Y, FAN_PATH_LENGTH);
                // The marker sector uses points at FAN_PATH_LENGTH along the same two
                // center-to-point directions as the arc.
                Point bigLinePoint2 = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, endPoint.X, endPoint.Y, FAN_PATH_LENGTH);
                _fanPath.Data = GeometryHelper.CreateFanShape(bigLinePoint1, bigLinePoint2, centerPoint, angle, FAN_PATH_LENGTH);
            }

            //计算文字放置的点
            Point arcPoint1 = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, firstPoint.X, firstPoint.Y, DEGREES_TEXT_PATH_LENGTH);
            Point arcPoint2 = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, endPoint.X, endPoint.Y, DEGREES_TEXT_PATH_LENGTH);
            Point middlePoint = MathHelper.GetMiddlePoint(arcPoint1, arcPoint2);
            // The angle is formatted with no decimals, so 90.4 is shown as "90°".
            _degreesTextPath.Data = GetTextPath(angle.ToString("N0") + "°", "MicrosoftYaHei", 14, centerPoint, middlePoint);
            #endregion
        }

        /// <summary>
        /// 获得一个字符串的Path
        /// </summary>
        public Geometry GetTextPath(string word, string fontFamily, int fontSize, Point centerPoint, Point middlePoint)
        {
            Typeface typeface = new Typeface(fontFamily);
            return GetTextPath(word, typeface, fontSize, centerPoint, middlePoint);
        }

        /// <summary>
        /// 获得一个字符串的Path
        /// </summary>
        public Geometry GetTextPath(string word, Typeface typeface, int fontSize, Point centerPoint, Point middlePoint)
        {
            FormattedText tempFormattedText = new FormattedText(word,
                System.Threading.Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black
                );
            Point arcPoint2 = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, middlePoint.X, middlePoint.Y, DEGREES_TEXT_PATH_LENGTH);
            arcPoint2.X -= tempFormattedText.Width / 2;
            arcPoint2.Y -= tempFormattedText.Height / 2;
            return tempFormattedText.BuildGeometry(arcPoint2);
        }
        #endregion
    }
}
