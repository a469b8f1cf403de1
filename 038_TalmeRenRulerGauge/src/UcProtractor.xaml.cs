/*
 * Implements an on-screen protractor that the user can drag, rotate, resize and use to measure or
 * draw an angle between two cursors. One field, moperater, records which gesture is in progress.
 * Each press or drag start sets it and captures the mouse, and each move handler acts only in its
 * own mode. Each release resets it to None and commits the result (translation, rotation or
 * scale), so the next gesture starts from there. Changing ProtractorScaleTrans re-lays out the
 * arcs and buttons; releasing a cursor packs the center and cursor points into an SWAngular for
 * DrawingAngularArcData.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.RulerGauge.Controls;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.RulerGauge
{
    public partial class UcProtractor : UcRulerGauge
    {
        /// <summary>
        /// The gesture in progress. It gates every move and drag handler through the shared
        /// moperater field.
        /// </summary>
        private enum eOperater
        {
            None,
            Move,
            ChangeSize,
            Rotate
        }

        private eOperater moperater;
        /// <summary>
        /// Translation committed at the end of the last drag. A move adds the pointer delta to
        /// these, not to the live transform.
        /// </summary>
        private double translatetransX, translatetransY;
        private Path path;
        /// <summary>
        /// StartPoint is the press position, shared by the move, rotate and cursor gestures:
        /// window-relative for move and rotate, canvas-relative for cursors. centerPoint is the
        /// protractor center in control coordinates, the radius plus the current translation.
        /// </summary>
        private Point StartPoint, centerPoint;
        /// <summary>
        /// Rotation committed when the last rotate drag ended. AngularDataGet also reads it to pick
        /// the sweep direction for a 180° span.
        /// </summary>
        private double initialAngle;

        /// <summary>
        /// Scale factor of the protractor. The zoom drag keeps it within 1 to 2, but the setter
        /// itself does not clamp; each change re-lays out the control through the callback.
        /// </summary>
        public double ProtractorScaleTrans
        {
            get { return (double)GetValue(ProtractorScaleTransProperty); }
            set { SetValue(ProtractorScaleTransProperty, value); }
        }

        /// <summary>
        /// Switched to the C1_Brush resource while a zoom drag runs and back to red when it ends.
        /// </summary>
        public Brush ProtractorFontColor
        {
            get { return (Brush)GetValue(ProtractorFontColorProperty); }
            set { SetValue(ProtractorFontColorProperty, value); }
        }

        /// <summary>
        /// Set to red while a cursor is pressed in angle mode and to null on release. The change
        /// callback then turns null into C1_Brush.
        /// </summary>
        public Brush ProtractorDrawAngularColor
        {
            get { return (Brush)GetValue(ProtractorDrawAngularColorProperty); }
            set { SetValue(ProtractorDrawAngularColorProperty, value); }
        }

        /// <summary>
        /// Unscaled geometry: the center sits at (300, 300) in the path's own coordinates, and the
        /// layout numbers 600, 550 and 520 in the scale callback are measured against it.
        /// </summary>
        private double ProtractorRadius { get { return 300; } }

        private double ProtractorDiameter { get { return 600; } }

        /// <summary>
        /// Multiplies centerPoint before it is compared with window-relative mouse positions in the
        /// rotate handler.
        /// </summary>
        private double ScreenVisualRatio { get { return ScreenHelper.ScreenVisualRatio; } }
        private Path PathContent { get { return pathContent; } }

        private PathFigure PathContainer { get { return pathContainer; } }

        public UcProtractor()
        {
            InitializeComponent();
            IniEvent();
        }

        #region 事件方法
        /// <summary>
        /// BoolLoad guards against Loaded firing again, so sizing and centering run only once;
        /// IniData sets it.
        /// </summary>
        private void UcProtractor_Loaded(object sender, RoutedEventArgs e)
        {
            if (!BoolLoad)
            {
                IniData();
            }
        }

        /// <summary>
        /// Scale committed at the end of the last zoom drag. DragDelta always computes from this
        /// value, not from the live property.
        /// </summary>
        private double scale = 1;//用于记录放大系数

        #region 量角器内容路径相关
        /// <summary>
        /// 路径按钮应用鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PathContent_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps MouseMove arriving while the pointer leaves the path during a fast
            // drag.
            PathContent.CaptureMouse();
            StartPoint = e.GetPosition(null);
            moperater = eOperater.Move;
        }
        /// <summary>
        /// 路径按钮应用鼠标松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PathContent_MouseUp(object sender, MouseButtonEventArgs e)
        {
            moperater = eOperater.None;
            // Commit the translation so the next drag adds its delta to where this one ended.
            translatetransX = translatetrans.X;
            translatetransY = translatetrans.Y;
            PathContent.ReleaseMouseCapture();
        }
        /// <summary>
        /// 路径按钮应用鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PathContent_MouseMove(object sender, MouseEventArgs e)
        {
            if (moperater == eOperater.Move)
            {
                // Example: committed X 100, pressed at x 400, now at 450 gives translation 150 and
                // centerPoint.X 300 + 150 = 450.
                Point point = e.GetPosition(null);
                translatetrans.X = point.X - StartPoint.X + translatetransX;
                translatetrans.Y = point.Y - StartPoint.Y + translatetransY;
                centerPoint.X = ProtractorRadius + translatetrans.X;
                // centerPoint follows the translation so rotation and angle data use the moved
                // center.
                centerPoint.Y = ProtractorRadius + translatetrans.Y;
            }
        }
        #endregion

        #region 旋转移动按钮事件
        //鼠标松开，结束移动
        private void btnRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            btnRotate.ReleaseMouseCapture();
            moperater = eOperater.None;
            // Commit the rotation; the next rotate drag adds its own delta on top of this.
            initialAngle = rotatetrans.Angle;
        }
        //鼠标移动，实现旋转
        private void btnRotate_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (moperater == eOperater.Rotate)
            {
                Point endPoint = e.GetPosition(null);
                double startAngel, endAngel;
                int rotateAngle;
                // The mouse positions here are window-relative, so the center is brought into the
                // same space first.
                Point trueCenterPoint = new Point(centerPoint.X * ScreenVisualRatio, centerPoint.Y * ScreenVisualRatio);

                // Angle of the press point around the center, in degrees between -180 and 180. It
                // is fixed for the whole drag, so each move measures the total turn since the
                // press rather than a step.
                startAngel = Math.Atan2(StartPoint.Y - trueCenterPoint.Y, StartPoint.X - trueCenterPoint.X) / Math.PI * 180;
                rotateAngle = Convert.ToInt32(Math.Atan2(endPoint.Y - trueCenterPoint.Y, endPoint.X - trueCenterPoint.X) / Math.PI * 180 - startAngel);

                // No whole-degree change yet, so the transform is left alone.
                if (Math.Abs(rotateAngle) == 0) return;

                // C# keeps the sign in %, so a negative delta is shifted into 0 to 359, e.g. -30
                // becomes 330.
                endAngel = rotateAngle % 360;
                if (endAngel < 0) endAngel = endAngel + 360;

                // Add the committed angle, wrapping at 360. Example: committed 350 plus delta 20
                // gives (20 + 350) % 360 = 10.
                rotatetrans.Angle = ((endAngel + (initialAngle % 360)) % 360);
                // Rotate about the unscaled center of the protractor in its own coordinates.
                rotatetrans.CenterX = ProtractorRadius;
                rotatetrans.CenterY = ProtractorRadius;

                // WPF angles turn clockwise, so above 180 the turn is shown as a positive
                // counterclockwise amount (300 shows "60°"). At or below 180 it is shown negated
                // (30 shows "-30°").
                if (rotatetrans.Angle > 180)
                    ShowScale = ((360 - rotatetrans.Angle) % 180).ToString() + "°";
                else
                    ShowScale = (-rotatetrans.Angle % 180).ToString() + "°";
            }
        }
        //鼠标按下，开始旋转
        private void btnRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Recorded once per drag; the move handler measures every angle from this point.
            StartPoint = e.GetPosition(null);
            moperater = eOperater.Rotate;
            btnRotate.CaptureMouse();
        }

        #endregion

        #region 缩放按钮
        /// <summary>
        /// 拖动按钮应用拖动开始的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThZoom_DragStarted(object sender, DragStartedEventArgs e)
        {
            moperater = eOperater.ChangeSize;
            // The font color marks that a resize is in progress; DragCompleted restores red.
            ProtractorFontColor = (Brush)TryFindResource("C1_Brush");
            thZoom.CaptureMouse();
        }
        /// <summary>
        /// 拖动按钮应用拖动的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThZoom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (moperater == eOperater.ChangeSize)
            {
                // Dragging left enlarges: with scale 1, brdZoom left at 200 and a change of -100,
                // the value is 1 + 100 / 200 = 1.5.
                var value = scale + -e.HorizontalChange * (1 / Canvas.GetLeft(brdZoom));//获取转换倍数
                // Out-of-range values are dropped, not clamped, so the last in-range scale stays.
                if (value < 1 || value > 2) return;
                ProtractorScaleTrans = value;
            }
        }
        /// <summary>
        /// 拖动按钮应用拖动结束的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThZoom_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            thZoom.ReleaseMouseCapture();
            moperater = eOperater.None;
            // Commit the scale so the next drag starts from it.
            scale = ProtractorScaleTrans;
            ProtractorFontColor = Brushes.Red;
        }
        #endregion

        #region 量角器游标事件

        /// <summary>
        /// Default scale 1.0; the callback runs on every change to keep geometry and buttons in
        /// step.
        /// </summary>
        public static readonly DependencyProperty ProtractorScaleTransProperty =
            DependencyProperty.Register("ProtractorScaleTrans", typeof(double), typeof(UcProtractor), new PropertyMetadata(1.0, ProtractorScaleTransPropertyChangedCallback));

        /// <summary>
        /// Re-lays out everything from the scale. The path grows to scale × 600 by scale × 300. The
        /// ruler lines stretch from the base length held in their Tag, and the buttons move with
        /// the arc ends.
        /// </summary>
        public static void ProtractorScaleTransPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var ucProtractor = dependencyObject as UcProtractor;
            if (ucProtractor != null)
            {
                ucProtractor.PathContent.Width = ucProtractor.ProtractorScaleTrans * ucProtractor.ProtractorDiameter;
                ucProtractor.PathContent.Height = ucProtractor.ProtractorScaleTrans * ucProtractor.ProtractorRadius;
                ucProtractor.lineCursor.X2 = ucProtractor.lineCursor.Tag.ToDouble() * ucProtractor.ProtractorScaleTrans + 70;
                ucProtractor.linePoint.X2 = ucProtractor.linePoint.Tag.ToDouble() * ucProtractor.ProtractorScaleTrans;
                // Places splDraw 10 units past the right end of the scaled arc, at 300 + 300 ×
                // scale.
                Canvas.SetLeft(ucProtractor.splDraw, ucProtractor.ProtractorRadius + ucProtractor.ProtractorRadius * ucProtractor.ProtractorScaleTrans + 10);

                // Half the extra width. Example: scale 1.5 gives width 900 and offsetX 150, so
                // each arc end moves 150 outward.
                var offsetX = (ucProtractor.PathContent.Width - ucProtractor.ProtractorDiameter) / 2;
                // The close, zoom and rotate buttons keep fixed offsets from the arc ends. At
                // scale 1.5 brdClose goes to 300 - 450 + 120 = -30.
                Canvas.SetLeft(ucProtractor.brdClose, ucProtractor.ProtractorRadius - ucProtractor.ProtractorRadius * ucProtractor.ProtractorScaleTrans + 120);
                Canvas.SetTop(ucProtractor.brdZoom, ucProtractor.ProtractorRadius - ucProtractor.ProtractorRadius * ucProtractor.ProtractorScaleTrans + 90);
                Canvas.SetLeft(ucProtractor.brdRotate, ucProtractor.ProtractorRadius + ucProtractor.ProtractorRadius * ucProtractor.ProtractorScaleTrans - 140);
                // The outer, middle and inner rings (0 to 600, 50 to 550, 80 to 520) are each
                // widened symmetrically about x = 300 by offsetX.
                ArcSegment arc = ucProtractor.ArcSegmentGet(ucProtractor.PathContainer);
                arc.Point = new Point(600 + offsetX, arc.Point.Y);
                ucProtractor.PathContainer.StartPoint = new Point(0 - offsetX, ucProtractor.PathContainer.StartPoint.Y);
                arc = ucProtractor.ArcSegmentGet(ucProtractor.path1Container);
                arc.Point = new Point(550 + offsetX, arc.Point.Y);
                ucProtractor.path1Container.StartPoint = new Point(50 - offsetX, ucProtractor.path1Container.StartPoint.Y);
                arc = ucProtractor.ArcSegmentGet(ucProtractor.path2Container);
                arc.Point = new Point(520 + offsetX, arc.Point.Y);
                ucProtractor.path2Container.StartPoint = new Point(80 - offsetX, ucProtractor.path2Container.StartPoint.Y);
            }
        }


        /// <summary>
        /// Red by default; only the zoom drag changes it.
        /// </summary>
        public static readonly DependencyProperty ProtractorFontColorProperty =
            DependencyProperty.Register("ProtractorFontColor", typeof(Brush), typeof(UcProtractor), new PropertyMetadata(Brushes.Red));

        /// <summary>
        /// No default value is given, so this starts as null.
        /// </summary>
        public static readonly DependencyProperty ProtractorDrawAngularColorProperty =
            DependencyProperty.Register("ProtractorDrawAngularColor", typeof(Brush), typeof(UcProtractor), new PropertyMetadata(ProtractorDrawAngularColorPropertyChangedCallback));

        /// <summary>
        /// Replaces a null brush with C1_Brush. If the resource is not found, null is set again,
        /// which is no change and raises no further callback.
        /// </summary>
        public static void ProtractorDrawAngularColorPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var ucProtractor = dependencyObject as UcProtractor;
            if (ucProtractor != null)
            {
                if (ucProtractor.ProtractorDrawAngularColor == null)
                {
                    ucProtractor.ProtractorDrawAngularColor = (Brush)ucProtractor.TryFindResource("C1_Brush");
                }
            }
        }
        #endregion

        #region 量角器绘制角度
        /// <summary>
        /// Used by both cursors; sender tells which one is being dragged. StartPoint here is
        /// canvas-relative, unlike in the move and rotate handlers.
        /// </summary>
        private void EllipseCursor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Ellipse ellipse = (Ellipse)sender;
            if (ellipse == null) return;

            moperater = eOperater.Move;
            ellipse.CaptureMouse();
            StartPoint = e.GetPosition(canvas);

            // Arc mode adds a fresh preview path that the move handler fills in and the release
            // removes; angle mode only recolors.
            if (rdoArc.IsChecked == true)
            {
                path = new Path();
                path.Data = new PathGeometry();
                path.Stroke = Brushes.Red;
                path.StrokeThickness = 2;
                canvasMain.Children.Add(path);
            }
            else
            {
                ProtractorDrawAngularColor = Brushes.Red;
            }
        }

        private void EllipseCursor_MouseMove(object sender, MouseEventArgs e)
        {
            Ellipse ellipse = (Ellipse)sender;
            if (ellipse == null) return;

            Point point = e.GetPosition(canvas);
            if (moperater == eOperater.Move)
            {
                // A dead zone of 5 units on each axis around the press point keeps a plain click
                // from moving the cursor.
                if (Math.Abs(point.X - StartPoint.X) <= 5 && Math.Abs(point.Y - StartPoint.Y) <= 5) return;

                // Distance from the protractor center, taken as (ProtractorRadius,
                // ProtractorRadius) in canvas coordinates.
                double rCenterLength = Math.Sqrt(Math.Pow(point.X - ProtractorRadius, 2) + Math.Pow(point.Y - ProtractorRadius, 2));
                // Projects the pointer onto the circle of radius 300; the direction, and so the
                // angle below, is unchanged.
                double currentPositionX = ProtractorRadius + (point.X - ProtractorRadius) * ProtractorRadius / rCenterLength;
                double currentPositionY = ProtractorRadius + (point.Y - ProtractorRadius) * ProtractorRadius / rCenterLength;
                // Negated because screen y grows downward, so straight up reads as 90. Example: a
                // pointer at (300, 100) gives atan2(-200, 0) = -90, negated to 90.
                var guage = Math.Round((-Math.Atan2(currentPositionY - ProtractorRadius, currentPositionX - ProtractorRadius) / Math.PI * 180));

                // The cursor turns by rotating its parent panel, which must carry a
                // RotateTransform.
                RotateTransform ren = (RotateTransform)((Panel)ellipse.Parent).RenderTransform;

                // Only the upper half, 0 to 180, is accepted; below the diameter the cursor stays
                // where it was.
                if (guage >= 0 && guage <= 180)
                    ren.Angle = -guage;
                else
                    return;

                // The reading is the gap between the two cursor panels. Example: angles -30 and
                // -120 show "90°".
                ShowScale = Math.Abs(((RotateTransform)(wplCursor1.RenderTransform)).Angle - ((RotateTransform)(wplCursor2.RenderTransform)).Angle) + "°";
                
                // The live arc preview uses the same points and direction that the release will
                // pass on.
                if (rdoArc.IsChecked == true)
                {
                    SWAngular sWAngular = new SWAngular();
                    AngularDataGet(sWAngular);
                    Point centerPos = new Point(sWAngular.AngleSwPoint.DblX, sWAngular.AngleSwPoint.DblY);
                    Point firstPos = new Point(sWAngular.StartSwPoint.DblX, sWAngular.StartSwPoint.DblY);
                    Point secondPos = new Point(sWAngular.EndSwPoint.DblX, sWAngular.EndSwPoint.DblY);

                    // The radius is the distance from center to start point; the arc is drawn as a
                    // circle with no large-arc flag.
                    double radius = MathHelper.GetLineLength(centerPos, firstPos);
                    Size sizeRadius = new Size(radius, radius);
                    ArcSegment arcSegment = null;

                    // The first move creates the figure and later moves only update its segment
                    // and start point.
                    PathGeometry pathGeometry = (PathGeometry)path.Data;
                    if (pathGeometry.Figures.Count > 0)
                    {
                        PathFigure firstPathFigure = pathGeometry.Figures[0];
                        arcSegment = (ArcSegment)firstPathFigure.Segments[0];
                        arcSegment.Point = secondPos;
                        arcSegment.Size = sizeRadius;
                        arcSegment.RotationAngle = sWAngular.AngleSwPoint.IntAngle;
                        arcSegment.SweepDirection = sWAngular.AngleSwPoint.ClockWise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                        firstPathFigure.StartPoint = firstPos;
                    }
                    else
                    {
                        arcSegment = new ArcSegment(secondPos, sizeRadius, sWAngular.AngleSwPoint.IntAngle, false, sWAngular.AngleSwPoint.ClockWise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true);
                        PathFigure aPathFigure = new PathFigure
                        {
                            StartPoint = firstPos
                        };
                        aPathFigure.Segments.Add(arcSegment);
                        pathGeometry.Figures.Add(aPathFigure);
                    }

                    // The points are relative to the bounding box, so the path is placed at the
                    // box's top-left corner.
                    Canvas.SetLeft(path, sWAngular.DblX);
                    Canvas.SetTop(path, sWAngular.DblY);
                }
            }
        }

        /// <summary>
        /// Ends the cursor drag. The release builds the final SWAngular, with its type taken from
        /// whichever radio button is checked.
        /// </summary>
        private void EllipseCursor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Ellipse ellipse = (Ellipse)sender;
            if (ellipse == null) return;

            moperater = eOperater.None;
            ellipse.ReleaseMouseCapture();
            var swAngular = new SWAngular();

            if (rdoAngular.IsChecked == true)
            {
                swAngular.SwElementType = Enumerates.SWElementType.Angle;
                // Setting null raises the callback, which puts the C1_Brush resource in place.
                ProtractorDrawAngularColor = null;
            }
            else if (rdoArc.IsChecked == true)
            {
                swAngular.SwElementType = Enumerates.SWElementType.Arc;
                // The preview path is dropped; the final arc is drawn from the data passed below.
                if (canvasMain.Children.Contains(path))
                {
                    canvasMain.Children.Remove(path);
                }
            }

            AngularDataGet(swAngular);
            // AspectOffset is subtracted from the position only; the points inside stay relative
            // to the box.
            swAngular.DblX -= AspectOffset.X;
            swAngular.DblY -= AspectOffset.Y;
            DrawingAngularArcData(swAngular);
        }
        #endregion 

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseRuler(this);
        }
        #endregion events

        #region 方法
        /// <summary>
        /// Sizes the control and its canvas to the parent, which must be a Panel, then centers the
        /// protractor. It also sets the starting reading and gives the scale its radius.
        /// </summary>
        public void IniData()
        {
            Width = canvas.Width = (Parent as Panel).ActualWidth;
            Height = canvas.Height = (Parent as Panel).ActualHeight;
            PositionCenter(null);
            BoolLoad = true;
            ShowScale = "30°";
            pScale.ProtractorRadius = ProtractorRadius;
        }

        /// <summary>
        /// Called after InitializeComponent because the named elements must exist before handlers
        /// can be attached.
        /// </summary>
        public void IniEvent()
        {
            Loaded += UcProtractor_Loaded;
            #region 路径按钮
            PathContent.MouseDown += PathContent_MouseDown;
            PathContent.MouseMove += PathContent_MouseMove;
            PathContent.MouseUp += PathContent_MouseUp;
            #endregion
            #region 旋转移动按钮事件
            btnRotate.PreviewMouseDown += btnRotate_PreviewMouseDown;
            btnRotate.PreviewMouseMove += btnRotate_PreviewMouseMove;
            btnRotate.PreviewMouseUp += btnRotate_PreviewMouseUp;
            #endregion
            #region 缩放按钮
            thZoom.DragStarted += ThZoom_DragStarted;
            thZoom.DragDelta += ThZoom_DragDelta;
            thZoom.DragCompleted += ThZoom_DragCompleted;
            #endregion
            #region 量角器绘制角度
            ellipseCursor1.MouseDown += EllipseCursor_MouseDown;
            ellipseCursor1.MouseMove += EllipseCursor_MouseMove;
            ellipseCursor1.MouseUp += EllipseCursor_MouseUp;

            // The second cursor shares the first cursor's handlers; they rely on sender and on the
            // shared StartPoint and moperater.
            ellipseCursor2.MouseDown += EllipseCursor_MouseDown;
            ellipseCursor2.MouseMove += EllipseCursor_MouseMove;
            ellipseCursor2.MouseUp += EllipseCursor_MouseUp;
            #endregion
            btnClose.Click += BtnClose_Click;
        }


        /// <summary>
        /// 获取含有圆弧线段的容器里的线段
        /// </summary>
        /// <param name="pathFigure"></param>
        /// <returns></returns>
        private ArcSegment ArcSegmentGet(PathFigure pathFigure)
        {
            // Returns the first arc in the figure. If there is none, a new detached segment is
            // returned, so edits to it change nothing on screen.
            ArcSegment arc = (ArcSegment)pathFigure.Segments.FirstOrDefault(a => a is ArcSegment);
            if (arc == null) { arc = new ArcSegment(); }

            return arc;
        }

        /// <summary>
        /// 设置页面位置于中心
        /// </summary>
        public override void PositionCenter(Panel panel)
        {
            // Centers from the path's actual size, so the result depends on layout having run.
            // Example: width 1000 and path width 600 give X 200 and centerPoint.X 500. The panel
            // argument is not used.
            translatetrans.X = (Width - PathContent.ActualWidth) / 2;
            translatetrans.Y = (Height - PathContent.ActualHeight) / 2;
            // Committed like a finished drag, so the next move starts from the centered position.
            translatetransX = translatetrans.X;
            translatetransY = translatetrans.Y;
            centerPoint.X = ProtractorRadius + translatetrans.X;
            centerPoint.Y = ProtractorRadius + translatetrans.Y;
        }
        #endregion method

        #region 量角器绘制角度
        /// <summary>
        /// 检测画量角器角度路线的方向顺时针和逆时针
        /// </summary>
        /// <param name="center">圆心</param>
        /// <param name="first">第一个点，相对于圆心</param>
        /// <param name="second">第二个点，相对于圆心</param>
        /// <param name="angle">选择角度</param>
        /// <returns></returns>
        private bool CheckClockwise(Point center, Point first, Point second, double angle)
        {
            // True only when both angles round, away from zero, to the same whole degree; e.g.
            // 89.5 and 90 both round to 90.
            if (Math.Round(MathHelper.GetAngle(center, first, second), MidpointRounding.AwayFromZero) == Math.Round(angle, MidpointRounding.AwayFromZero)) return true;
            return false;
        }

        private void AngularDataGet(SWAngular sWAngular)
        {
            //获取移动按钮相对于当前控件的坐标点
            Rectangle cursor1 = rteCursor;
            // The top-left corner of each cursor marker, in this control's coordinates, the same
            // space as centerPoint.
            Point firstPoint = cursor1.TranslatePoint(new Point(0, 0), this);
            Rectangle cursor2 = rteCursor1;
            Point secondPoint = cursor2.TranslatePoint(new Point(0, 0), this);

            //得到外接矩形坐标
            Point[] aPoints = new Point[3] { centerPoint, firstPoint, secondPoint };
            // The bounding box of center and both cursor points. Example: center (500, 400), first
            // (300, 400), second (500, 200) gives the box at (300, 200), size 200 by 200.
            var axisX = aPoints.OrderBy(a => a.X);
            var axisY = aPoints.OrderBy(a => a.Y);

            Rect aTangentRect = new Rect(axisX.FirstOrDefault().X, axisY.FirstOrDefault().Y, axisX.LastOrDefault().X - axisX.FirstOrDefault().X, axisY.LastOrDefault().Y - axisY.FirstOrDefault().Y);

            // Width and height are the path's actual width plus the integer held in the cursor's
            // Tag.
            sWAngular.DblWidth = sWAngular.DblHeight = PathContent.ActualWidth + rteCursor.Tag.ToInt32();
            sWAngular.DblX = aTangentRect.X;
            sWAngular.DblY = aTangentRect.Y;
            //得到绘制角度或者圆弧外接矩形坐标
            sWAngular.AngleSwPoint.DblX = centerPoint.X - aTangentRect.X;
            sWAngular.AngleSwPoint.DblY = centerPoint.Y - aTangentRect.Y;
            // The point with the smaller X becomes the start; with equal X the second cursor
            // starts. In the example, start is (0, 200) and end is (200, 0), with the center at
            // (200, 200).
            if (firstPoint.X < secondPoint.X)
            {
                sWAngular.StartSwPoint.DblX = firstPoint.X - aTangentRect.X;
                sWAngular.StartSwPoint.DblY = firstPoint.Y - aTangentRect.Y;
                sWAngular.EndSwPoint.DblX = secondPoint.X - aTangentRect.X;
                sWAngular.EndSwPoint.DblY = secondPoint.Y - aTangentRect.Y;
            }
            else
            {
                sWAngular.StartSwPoint.DblX = secondPoint.X - aTangentRect.X;
                sWAngular.StartSwPoint.DblY = secondPoint.Y - aTangentRect.Y;
                sWAngular.EndSwPoint.DblX = firstPoint.X - aTangentRect.X;
                sWAngular.EndSwPoint.DblY = firstPoint.Y - aTangentRect.Y;
            }

            // The span between the cursors; its absolute value, truncated to an int, becomes
            // IntAngle.
            double aInterangle = ((RotateTransform)(wplCursor1.RenderTransform)).Angle - ((RotateTransform)(wplCursor2.RenderTransform)).Angle;
            Point aCenter = new Point(sWAngular.AngleSwPoint.DblX, sWAngular.AngleSwPoint.DblY);
            Point aFirst = new Point(sWAngular.StartSwPoint.DblX, sWAngular.StartSwPoint.DblY);
            Point aSecond = new Point(sWAngular.EndSwPoint.DblX, sWAngular.EndSwPoint.DblY);
            sWAngular.AngleSwPoint.IntAngle = (int)Math.Abs(aInterangle);

            //判断是顺时针还是逆时针
            bool aClockWise;

            //针对角度在180度且第一个游标点位于第三象限的情况做特殊处理
            if (initialAngle >= 90 && initialAngle <= 270 && sWAngular.AngleSwPoint.IntAngle == 180)
            {
                aClockWise = false;
            }
            else
            {
                // Clockwise only when the angle from center, start and end agrees with IntAngle to
                // the whole degree.
                aClockWise = CheckClockwise(aCenter, aFirst, aSecond, sWAngular.AngleSwPoint.IntAngle);
            }

            sWAngular.AngleSwPoint.ClockWise = aClockWise;
        }
        #endregion  量角器绘制角度
    }
}
