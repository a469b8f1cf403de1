/*
 * Implements an on-screen drawing compass as a WPF control: a root canvas, canRoot, whose origin
 * is the compass pivot, carries two legs and a pen drawn as rotated path geometries around a hinge
 * point, plus thumbs that move, open, rotate or draw with the compass. The hinge, midPoint, is
 * held in root-local coordinates and sets the leg length and the pen tip, which sits at twice its
 * X on the local baseline; DrawCompassesThumb rebuilds the pen and leg shapes from it. The drag
 * handlers share fields, so each DragStarted must reset the state its DragDelta reads: pivot and
 * pen tip in host canvas coordinates, start vectors and swept angles. The drawing thumb shows an
 * arc preview while the compass turns, and on release passes an SWCircle, shifted by AspectOffset,
 * to DrawingCircleData.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.RulerGauge.Common;
using TalmeRen.RulerGauge.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.Geometry;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
using TalmeRen.Entity;
using System.Collections.Generic;

namespace TalmeRen.RulerGauge
{
    /// <summary>
    /// UcCompasses.xaml 的交互逻辑
    /// </summary>
    public partial class UcCompasses : UcRulerGauge
    {
        #region 私有变量
        /// <summary>
        /// 可变的默认Brush画笔颜色
        /// </summary>
        public Brush DefaultBrush { get; set; }
        /// <summary>
        /// 圆心点
        /// </summary>
        private Point centerPoint = new Point();//不能设为Nullable Struct无法和null比较。
        /// <summary>
        /// 中心移动框的旋转矩阵
        /// </summary>
        private RotateTransform rotateTransform;//可为null
        /// <summary>
        /// 中间拖动框，也就是中间框
        /// </summary>
        private Point midPoint = new Point();
        /// <summary>
        /// 绘图起始点
        /// </summary>
        private Point startPoint = new Point();
        /// <summary>
        /// 绘图终点
        /// </summary>
        private Point endPoint = new Point();
        /// <summary>
        /// 绘制圆弧角度时，笔尖坐标
        /// </summary>
        private Point penStartedPoint = new Point();
        /// <summary>
        /// 半径长度
        /// </summary>
        private double radius;
        /// <summary>
        /// 两腿高度
        /// </summary>
        private double legHeight;
        /// <summary>
        /// 起始向量
        /// </summary>
        private Vector startVector = new Vector();
        /// <summary>
        /// 结束向量
        /// </summary>
        private Vector lastVector = new Vector();
        /// <summary>
        /// 起始角度
        /// </summary>
        private double initialAngle;
        /// <summary>
        /// 顺时针圆心角
        /// </summary>
        private double clockwiseAngle;
        /// <summary>
        /// 逆时针圆心角
        /// </summary>
        private double countClockwiseAngle;
        /// <summary>
        /// 圆心角度
        /// </summary>
        private double arcAngle;
        /// <summary>
        /// 记录画笔上部是否经过半圆，也领标记角度显示问题
        /// </summary>
        private bool isHasDrawingSemiCircular;
        /// <summary>
        /// 画笔尖角度
        /// </summary>
        const double penSharpAngle = 40 * Math.PI / 180;
        /// <summary>
        /// 画笔尖长度
        /// </summary>
        const double penSharpLength = 30;
        /// <summary>
        /// 画圆时的线条
        /// </summary>
        Line lineButtom2;
        /// <summary>
        /// 扇形显示长度（角度）
        /// </summary>
        const double ANGLE_TIP_RADIUS = 15;
        /// <summary>
        /// 扇形显示起始点
        /// </summary>
        Point angleTipStartPoint = new Point();
        /// <summary>
        /// 绘制过程中上一个拖动的线的长度，为null则不用比较
        /// </summary>
        private double? DrawEllipseLineLength = null;
        /// <summary>
        /// 显示扇形等角度
        /// </summary>
        private double? DrawEllipseEqualAngle = null;
        /// <summary>
        /// 旋转方向
        /// </summary>
        SweepDirection direct = SweepDirection.Clockwise;
        #endregion
        #region 初始化
        /// <summary>
        /// DefaultBrush is set first, and InitEvent runs after InitializeComponent because it
        /// subscribes to the named thumbs that InitializeComponent creates; subscribing earlier
        /// would reach null fields.
        /// </summary>
        public UcCompasses()
        {
            DefaultBrush = Brushes.Black;
            InitializeComponent();
            InitEvent();
        }

        /// <summary>
        /// Loaded can fire again each time the control is re-added to the visual tree; BoolLoad,
        /// set inside InitData, keeps the initial positioning and hinge setup from running twice.
        /// </summary>
        private void UcCompasses_Loaded(object sender, RoutedEventArgs e)
        {
            if (!BoolLoad) { InitData(); }
        }

        /// <summary>
        /// Caches the root canvas rotation for the whole move drag; it stays null if the compass
        /// has never been rotated, and DragDelta then uses the raw offset.
        /// </summary>
        private void thbMove_DragStarted(object sender, DragStartedEventArgs e)
        {
            //拖动开始
            rotateTransform = canRoot.RenderTransform as RotateTransform;
        }

        private void thbMove_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Thumb drag changes are measured in the thumb's own coordinate space, which turns
            // with canRoot; mapping them through the cached rotation gives the step in the host
            // canvas, so the compass follows the mouse at any angle. Example: at 90° a 10 px drag
            // along the thumb's X maps to (0, 10).
            Point offset = new Point(e.HorizontalChange, e.VerticalChange);
            //注意，以Parent的角度为基础
            if (rotateTransform != null)
            {
                offset = rotateTransform.Transform(offset);
            }
            Canvas.SetLeft(canRoot, Canvas.GetLeft(canRoot) + offset.X);
            Canvas.SetTop(canRoot, Canvas.GetTop(canRoot) + offset.Y);
            // The pivot is re-read in host canvas coordinates through screen space so that later
            // radius and arc code see the moved centre.
            centerPoint = can.PointFromScreen(canRoot.PointToScreen(new Point(0, 0)));
        }

        private void thbMove_DragCompleted(object sender, DragCompletedEventArgs e)
        {
        }

        private void thbResize_DragStarted(object sender, DragStartedEventArgs e)
        {

            // Remembers the hinge at drag start in root-local coordinates, so DragDelta offsets
            // from a fixed value instead of accumulating steps; startPoint is shared with arc
            // drawing, which resets it in its own DragStarted.
            startPoint = midPoint;
            tbRTip.Visibility = Visibility.Visible;
            lineButtom.Visibility = Visibility.Visible;
        }

        private void thbResize_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point newMidPoint = new Point();
            // The hinge moves half the horizontal drag because the pen tip sits at twice the hinge
            // X, so the tip moves by the full drag.
            newMidPoint.X = startPoint.X + e.HorizontalChange / 2;
            // Y is recomputed on the circle of radius legHeight about the pivot so the legs keep
            // their length while opening. Example from the initial hinge (60, -320): legHeight ≈
            // 325.6; a 40 px drag gives X = 80 and Y = -√(106000 - 6400) ≈ -315.6, with the pen
            // tip at local (160, 0).
            newMidPoint.Y = -Math.Sqrt(Math.Pow(legHeight, 2) - Math.Pow(newMidPoint.X, 2));
            // Rejects hinges left of the pivot or beyond the leg length, where the square root
            // above is NaN; the previous hinge is then kept unchanged.
            if (newMidPoint.X < 0 || newMidPoint.X > legHeight) { return; }
            midPoint = newMidPoint;
            // DrawCompassesThumb recomputes legHeight from this point, which gives the same value
            // because the point lies on that circle, and redraws the legs, pen and baseline guide.
            DrawCompassesThumb(newMidPoint);
            // radius is the distance from the pivot to the new pen tip, both taken in host canvas
            // coordinates.
            penStartedPoint = can.PointFromScreen(canRoot.PointToScreen(new Point(midPoint.X * 2, 0)));
            Vector v1 = Point.Subtract(penStartedPoint, centerPoint);
            radius = v1.Length;
            // Re-centres the radius label on the baseline guide, whose X2 DrawCompassesThumb has
            // just set to the pen tip X.
            Canvas.SetLeft(tbRTip, lineButtom.X2 / 2 - tbRTip.ActualWidth / 2);
        }

        private void thbResize_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            tbRTip.Visibility = Visibility.Collapsed;
            lineButtom.Visibility = Visibility.Collapsed;
        }

        private void thbRoate_DragStarted(object sender, DragStartedEventArgs e)
        {
            FrameworkElement thb = (FrameworkElement)sender;
            // Capturing the mouse keeps DragDelta arriving while the pointer leaves the small
            // thumb during a wide sweep; DragCompleted releases it.
            thb.CaptureMouse();
            // The pivot is refreshed because the compass may have been moved or resized since the
            // last drag; every vector below is measured from it.
            centerPoint = can.PointFromScreen(canRoot.PointToScreen(new Point(0, 0)));

            Point currentPoint = Mouse.GetPosition(can);
            // startVector anchors the total rotation for this drag, while lastVector follows the
            // previous move so the turning direction can be told step by step.
            startVector = Point.Subtract(currentPoint, centerPoint);
            lastVector = startVector;

            rotateTransform = canRoot.RenderTransform as RotateTransform;
            // With no rotation yet, a RotateTransform(0) is installed so DragDelta can cast it and
            // set its Angle; the rotateTransform field itself stays null in that case.
            if (rotateTransform == null)
            {
                canRoot.RenderTransform = new RotateTransform(0);
                initialAngle = 0;
            }
            else
            {
                initialAngle = rotateTransform.Angle;
            }
            // The pen tip is local (2·midPoint.X, 0); startPoint and endPoint both begin there so
            // the arc starts with zero length, and the swept angles and large-arc flag are cleared
            // for the new drag.
            penStartedPoint = can.PointFromScreen(canRoot.PointToScreen(new Point(midPoint.X * 2, 0)));
            startPoint = penStartedPoint;
            endPoint = penStartedPoint;
            clockwiseAngle = 0;
            countClockwiseAngle = 0;
            arcAngle = 0;
            isHasDrawingSemiCircular = false;
            Vector v1 = Point.Subtract(penStartedPoint, centerPoint);
            radius = v1.Length;

            // angleTipStartPoint lies ANGLE_TIP_RADIUS (15) px from the pivot towards the pen tip
            // and is where the small angle sector near the centre starts.
            VectorHelper v11 = new VectorHelper(penStartedPoint.X - centerPoint.X, penStartedPoint.Y - centerPoint.Y);
            v11.length = ANGLE_TIP_RADIUS;
            angleTipStartPoint = new Point(v11.x + centerPoint.X, v11.y + centerPoint.Y);
            //线画线
            if (thb.Name == "thbDrawEllipse")
            {
                // Only the drawing thumb starts a preview; the rotate thumb just turns the
                // compass. The arc path is emptied so no shape from an earlier drag shows.
                circularArcPath.Stroke = DefaultBrush;
                circularArcPath.StrokeThickness = 4;
                circularArcPath.Data = null;
                circularArcPath.Visibility = Visibility.Visible;
                lineButtom.Visibility = Visibility.Visible;
                // lineButtom lives in the rotating root canvas, so a copy styled like it is added
                // to the host canvas from the pivot to the starting pen tip and stays fixed as the
                // start-direction marker; DragCompleted removes it.
                lineButtom2 = new Line();
                lineButtom2.Stroke = lineButtom.Stroke;
                lineButtom2.StrokeThickness = lineButtom.StrokeThickness;
                lineButtom2.StrokeDashArray = lineButtom.StrokeDashArray;
                lineButtom2.X1 = centerPoint.X;
                lineButtom2.Y1 = centerPoint.Y;
                lineButtom2.X2 = penStartedPoint.X;
                lineButtom2.Y2 = penStartedPoint.Y;
                can.Children.Add(lineButtom2);
                angleTip.Data = null;
                angleTip.Visibility = Visibility.Visible;
                // The angle label sits below and left of the pivot, offset by the sector radius.
                Canvas.SetLeft(tbAngleTip, centerPoint.X - ANGLE_TIP_RADIUS);
                Canvas.SetTop(tbAngleTip, centerPoint.Y + ANGLE_TIP_RADIUS);
                Canvas.SetLeft(tbRTip, lineButtom.X2 / 2 - tbRTip.ActualWidth / 2);

                tbAngleTip.Text = string.Format("∠{0}°", arcAngle.ToString("0"));
                tbRTip.Visibility = tbAngleTip.Visibility = Visibility.Visible;
            }
        }
        private void thbRoate_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement thb = (FrameworkElement)sender;

            Vector currentVector = Point.Subtract(Mouse.GetPosition(can), centerPoint);
            // Vector.AngleBetween returns degrees between -180 and 180; with the host canvas Y
            // axis pointing down, positive values turn clockwise on screen, and the rotation set
            // below keeps the compass aligned with the mouse around the pivot.
            double angle = Vector.AngleBetween(startVector, currentVector);
            // Read back from canRoot rather than the field, because DragStarted may have installed
            // a new transform without storing it.
            var transform = canRoot.RenderTransform as RotateTransform;
            transform.Angle = initialAngle + angle;
            // The step since the previous move decides the sweep direction; when it flips, the
            // last chord length is forgotten and the current arcAngle is kept in
            // DrawEllipseEqualAngle, which makes later moves skip redrawing while arcAngle still
            // equals it.
            double thisAngle = Vector.AngleBetween(lastVector, currentVector);
            if (thisAngle >= 0)
            {
                if (direct != SweepDirection.Clockwise)
                {
                    DrawEllipseLineLength = null;
                    DrawEllipseEqualAngle = arcAngle;
                }
                direct = SweepDirection.Clockwise;
            }
            else
            {
                if (direct != SweepDirection.Counterclockwise)
                {
                    DrawEllipseLineLength = null;
                    DrawEllipseEqualAngle = arcAngle;
                }
                direct = SweepDirection.Counterclockwise;
            }
            lastVector = currentVector;
            //线画线
            if (thb.Name == "thbDrawEllipse")
            {
                // curAngle maps the total angle into [0, 360) and curAngle2 into (-360, 0], the
                // clockwise and counter-clockwise readings of one position. Example: angle -30
                // gives 330 and -30; angle 30 gives 30 and -330.
                double curAngle = angle;
                if (curAngle < 0)
                {
                    curAngle += 360;
                }
                double curAngle2 = angle;
                if (curAngle2 > 0)
                {
                    curAngle2 -= 360;
                }
                // Extremes only grow: a reading is accepted only when it beats both stored
                // extremes, and then only the one matching the current direction changes. Example:
                // after clockwiseAngle 30, moving back to angle 20 gives curAngle 20, not above
                // 30, so nothing is updated.
                if (curAngle > clockwiseAngle
                    && curAngle2 < countClockwiseAngle)
                {
                    if (direct == SweepDirection.Clockwise)
                    {
                        clockwiseAngle = curAngle;
                    }
                    else
                    {
                        // Counter-clockwise growth moves the arc start: startPoint becomes the pen
                        // start turned by the negative angle and the sector start is recomputed
                        // from it, so both arcs are drawn clockwise from the counter-clockwise
                        // extreme.
                        countClockwiseAngle = curAngle2;
                        startPoint = CalcEndPoint(centerPoint, penStartedPoint, angle);

                        VectorHelper v11 = new VectorHelper(startPoint.X - centerPoint.X, startPoint.Y - centerPoint.Y);
                        v11.length = ANGLE_TIP_RADIUS;
                        angleTipStartPoint = new Point(v11.x + centerPoint.X, v11.y + centerPoint.Y);
                    }
                }
                // arcAngle is the whole swept span, e.g. clockwise 30 plus counter-clockwise -10
                // gives 40; once it is 360 it stays 360 for the rest of the drag.
                arcAngle = arcAngle != 360 ? Math.Abs(clockwiseAngle) + Math.Abs(countClockwiseAngle) : 360;

                // Chord between the current start and the end point left by the previous move; the
                // early return below leaves both the label and DrawEllipseLineLength untouched.
                Double lineLength = MathHelper.GetLineLength(startPoint, endPoint);
                //如果两次都完全相同，则不再绘图，提升效率。
                if (DrawEllipseEqualAngle == arcAngle) { return; }
                // A full circle is taken when the chord is unchanged since the previous move, or
                // has dropped to zero after an earlier measurement; the end point goes back to the
                // start and both path and sector become complete ellipses.
                if (DrawEllipseLineLength == lineLength || (DrawEllipseLineLength != null && lineLength == 0))
                {
                    arcAngle = 360;
                    endPoint = startPoint;
                    circularArcPath.Data = new EllipseGeometry(centerPoint, radius, radius);
                    angleTip.Data = new EllipseGeometry(centerPoint, ANGLE_TIP_RADIUS, ANGLE_TIP_RADIUS);
                }
                else
                {
                    // The large-arc flag latches once 180° is reached, because ArcSegment
                    // otherwise joins the two points by the shorter arc; arcAngle only grows
                    // within a drag, so the flag never has to be cleared there.
                    if (arcAngle >= 180) { isHasDrawingSemiCircular = true; }
                    endPoint = CalcEndPoint(centerPoint, startPoint, arcAngle);
                    circularArcPath.Data = CircularArcGeometryFactory(centerPoint, startPoint, endPoint, radius,
                        SweepDirection.Clockwise,
                        isHasDrawingSemiCircular, false);
                    // The sector uses the same span on the 15 px circle and is closed back to the
                    // pivot.
                    angleTip.Data = CircularArcGeometryFactory(centerPoint, angleTipStartPoint, CalcEndPoint(centerPoint, angleTipStartPoint, arcAngle), ANGLE_TIP_RADIUS,
                    SweepDirection.Clockwise,
                    isHasDrawingSemiCircular, true);
                }
                // Kept for the next move's chord comparison above.
                DrawEllipseLineLength = lineLength;
                
                tbAngleTip.Text = string.Format("{0}°", arcAngle.ToString("0"));
            }
        }

        private void thbRoate_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            FrameworkElement thb = (FrameworkElement)sender;

            thb.ReleaseMouseCapture();

            // lineButtom2 stays null until the first drawing drag, so a plain rotate before any
            // drawing must skip the removal.
            if (lineButtom2 != null)
            {
                can.Children.Remove(lineButtom2);
            }
            lineButtom.Visibility = Visibility.Collapsed;
            angleTip.Visibility = Visibility.Collapsed;
            tbRTip.Visibility = tbAngleTip.Visibility = Visibility.Collapsed;
            circularArcPath.Visibility = Visibility.Collapsed;
            //线画线
            if (thb.Name == "thbDrawEllipse")
            {
                DrawEllipseLineLength = null;
                // No circle is reported without a preview or without a DrawingCircleData handler.
                if (circularArcPath.Data == null || DrawingCircleData == null) { return; }
                // Ends within 10 px of the pivot are dropped, so a near-zero radius produces no
                // circle.
                if (MathHelper.GetLineLength(centerPoint, endPoint) <= 10) { return; }
                SWCircle sWCircle = new SWCircle();
                sWCircle.Angle = arcAngle;
                sWCircle.Radius = radius;
                sWCircle.CenterPoint = new SWPoint(centerPoint);
                sWCircle.EndPoint = new SWPoint(endPoint);

                // Centre and end are shifted from host canvas coordinates by AspectOffset before
                // the circle is handed over; angle and radius pass unchanged.
                sWCircle.CenterPoint.DblX -= AspectOffset.X;
                sWCircle.EndPoint.DblX -= AspectOffset.X;
                sWCircle.CenterPoint.DblY -= AspectOffset.Y;
                sWCircle.EndPoint.DblY -= AspectOffset.Y;
                DrawingCircleData(sWCircle);
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// close ruler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // CloseRuler receives this control and is raised only when a handler is attached.
            if (CloseRuler != null)
            {
                CloseRuler(this);
            }
        }
        #endregion
        #region Methods
        private void InitEvent()
        {
            // The two move thumbs share one set of handlers, as do the rotate and draw thumbs; the
            // rotate handlers tell drawing apart by the sender's Name.
            Loaded += UcCompasses_Loaded;
            thbMove.DragStarted += thbMove_DragStarted;
            thbLeftMove.DragStarted += thbMove_DragStarted;
            thbMove.DragDelta += thbMove_DragDelta;
            thbLeftMove.DragDelta += thbMove_DragDelta;
            thbMove.DragCompleted += thbMove_DragCompleted;
            thbLeftMove.DragCompleted += thbMove_DragCompleted;
            thbRightResize.DragStarted += thbResize_DragStarted;
            thbRightResize.DragDelta += thbResize_DragDelta;
            thbRightResize.DragCompleted += thbResize_DragCompleted;
            thbRightRoate.DragStarted += thbRoate_DragStarted;
            thbDrawEllipse.DragStarted += thbRoate_DragStarted;
            thbRightRoate.DragDelta += thbRoate_DragDelta;
            thbDrawEllipse.DragDelta += thbRoate_DragDelta;
            thbRightRoate.DragCompleted += thbRoate_DragCompleted;
            thbDrawEllipse.DragCompleted += thbRoate_DragCompleted;
        }

        private void InitData()
        {
            // PositionCenter places the pivot before the first hinge is drawn, and BoolLoad is set
            // so later Loaded events skip this setup.
            PositionCenter(null);
            BoolLoad = true;
            // Initial hinge in root-local coordinates, 60 right of and 320 above the pivot, giving
            // legHeight ≈ 325.6 and a pen tip at (120, 0).
            midPoint = new Point(60, -320);
            DrawCompassesThumb(midPoint);
        }
        public override void PositionCenter(Panel panel)
        {
            // The panel argument is not read; placement uses Parent, which has to be a Panel for
            // the cast, and its ActualWidth and ActualHeight are zero until layout has run.
            var parentWidth = ((Panel)Parent).ActualWidth;
            var parentHeight = ((Panel)Parent).ActualHeight;
            Canvas.SetLeft(canRoot, (parentWidth - 125) / 2);
            Canvas.SetTop(canRoot, (parentHeight - 370) / 2 + 370);
            // Refreshes the pivot in host canvas coordinates after canRoot has been placed.
            centerPoint = can.PointFromScreen(canRoot.PointToScreen(new Point(0, 0)));
        }
        /// <summary>
        /// 绘图
        /// </summary>
        /// <param name="centerPoint"></param>
        private void DrawCompassesThumb(Point centerPoint)
        {
            // The parameter is the hinge, not the pivot, and hides the centerPoint field here;
            // legHeight and the hinge angle come from its vector from the local origin, which is
            // the pivot.
            VectorHelper vector = new VectorHelper(centerPoint.X, centerPoint.Y);
            //两条腿长
            legHeight = vector.length;
            //旋转角度
            var rotateAngle = vector.angle;
            // The move, close and draw thumbs are placed at fixed offsets around the hinge, so
            // they travel with it as the compass opens.
            Canvas.SetLeft(thbMove, centerPoint.X - thbMove.Width / 2);
            Canvas.SetTop(thbMove, centerPoint.Y - thbMove.Height / 2 - 10);
            Canvas.SetLeft(btnClose, centerPoint.X - btnClose.Width / 2);
            Canvas.SetTop(btnClose, centerPoint.Y - btnClose.Height / 2 - 140);
            Canvas.SetLeft(thbDrawEllipse, centerPoint.X - thbDrawEllipse.Width / 2);
            Canvas.SetTop(thbDrawEllipse, centerPoint.Y - thbDrawEllipse.Height - 45);
            // The baseline guide runs along the local X axis from the pivot to the pen tip at
            // twice the hinge X.
            lineButtom.X1 = 0;
            lineButtom.Y1 = 0;
            lineButtom.X2 = centerPoint.X * 2;
            lineButtom.Y2 = 0;
            Canvas.SetLeft(tbRTip, lineButtom.X2 / 2 - tbRTip.ActualWidth / 2);
            Path path = null;
            // Each leg is the "pathMain" element of a thumb template, so templates must be applied
            // and contain that part before this runs; FindName returns null otherwise.
            path = thbRightResize.Template.FindName("pathMain", thbRightResize) as Path;
            path.Data = GenPenGeometry(new Point(centerPoint.X, centerPoint.Y), legHeight, penSharpLength);
            // Pen and right leg turn about the hinge by the negated hinge angle, the pen with
            // ANGLE_TIP_RADIUS added to that angle.
            path.RenderTransform = new RotateTransform(-rotateAngle + ANGLE_TIP_RADIUS, centerPoint.X, centerPoint.Y);
            path = thbRightRoate.Template.FindName("pathMain", thbRightRoate) as Path;
            path.Data = GenRightLegGeometry(new Point(centerPoint.X, centerPoint.Y), legHeight, penSharpLength);
            path.RenderTransform = new RotateTransform(-rotateAngle, centerPoint.X, centerPoint.Y);

            path = thbLeftMove.Template.FindName("pathMain", thbLeftMove) as Path;
            // The left leg is built only while its Data is null, so later calls keep the first
            // shape and only reset its rotation about the pivot to the hinge angle, mirroring the
            // right leg's -rotateAngle.
            if (path.Data == null)
            {
                path.Data = GenLeftLegGeometry(new Point(0, 0), legHeight, penSharpLength);
            }
            path.RenderTransform = new RotateTransform(rotateAngle, 0, 0);
        }
        /// <summary>
        /// 计算终点坐标
        /// </summary>
        /// <param name="centerPoint">圆心</param>
        /// <param name="startPoint">起点</param>
        /// <param name="angle">起点与终点之间的夹角（角度）</param>
        /// <returns></returns>
        private Point CalcEndPoint(Point centerPoint, Point startPoint, double angle)
        {
            // Only the angle of the pivot-to-start vector is changed, by angle degrees, and adding
            // the pivot back returns a point in the same coordinate space as the inputs.
            var v1 = Point.Subtract(startPoint, centerPoint);
            var v2 = new VectorHelper(v1.X, v1.Y);
            v2.angle += angle;
            return new Point(v2.x + centerPoint.X, v2.y + centerPoint.Y);
        }
        /// <summary>
        /// 圆弧或扇形几何图形
        /// </summary>
        /// <param name="centerPoint"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="radius"></param>
        /// <param name="sweepDirection">绘图方向</param>
        /// <param name="isLargeArc">是否大于半圆</param>
        /// <param name="isSector">是否是扇形</param>
        /// <returns></returns>
        private PathGeometry CircularArcGeometryFactory(Point centerPoint, Point startPoint, Point endPoint, double radius, SweepDirection sweepDirection, bool isLargeArc, bool isSector)
        {
            // Size uses the radius on both axes, so the segment is circular; two end points still
            // allow a short and a long arc per direction, and IsLargeArc picks between them.
            ArcSegment arcSegment = new ArcSegment();
            arcSegment.SweepDirection = sweepDirection;
            arcSegment.IsLargeArc = isLargeArc;
            arcSegment.Size = new Size(radius, radius);
            arcSegment.Point = endPoint;
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(arcSegment);
            // A sector adds a line back to the centre and closes the figure, so it can be filled
            // as a pie slice; an open arc only strokes the rim.
            if (isSector)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = centerPoint;
                pathSegmentCollection.Add(lineSegment);
            }
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = isSector;
            pathFigure.StartPoint = startPoint;
            pathFigure.Segments = pathSegmentCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return pathGeometry;
        }

        /// <summary>
        /// 左腿几何图形
        /// </summary>
        /// <param name="orignPoint"></param>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private PathGeometry GenLeftLegGeometry(Point orignPoint, double length, double width)
        {
            // With the origin (0, 0) that DrawCompassesThumb passes, the four points close a
            // rectangle length long on the local X axis and width tall above it.
            Point p1 = orignPoint;
            Point p2 = new Point();
            p2.X = p1.X + length;
            p2.Y = p1.Y;
            Point p3 = new Point();
            p3.X = p2.X;
            p3.Y = p2.Y - width;
            Point p4 = new Point();
            p4.X = 0;
            p4.Y = p3.Y;
            PolyLineSegment polyLineSegment = new PolyLineSegment();
            polyLineSegment.Points = new PointCollection { p1, p2, p3, p4 };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(polyLineSegment);
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = true;
            pathFigure.StartPoint = p1;
            pathFigure.Segments = pathSegmentCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return pathGeometry;
        }
        /// <summary>
        /// 画笔几何图形
        /// </summary>
        /// <param name="orignPoint"></param>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private PathGeometry GenPenGeometry(Point orignPoint, double length, double width)
        {
            // triangleSideLength reduces to width·cos 20°; with width 30 it is ≈ 28.19, so p1
            // moves right by 58 + 9.64 and up by 94 - 26.49 from the hinge.
            double triangleSideLength = width / Math.Tan(penSharpAngle / 2) * Math.Sin(penSharpAngle / 2);
            Point p1 = orignPoint;
            p1.X += 58 + triangleSideLength * Math.Sin(penSharpAngle / 2);
            p1.Y -= 94 - triangleSideLength * Math.Cos(penSharpAngle / 2);
            Point p2 = new Point();
            // The pen length is legHeight minus the tip allowances 30/cos 20° ≈ 31.93 and 30/tan
            // 20° ≈ 82.42, plus 35, about legHeight - 79.35, ≈ 246.2 for the initial hinge; the
            // height is width + 45 = 75.
            p2.X = p1.X + length - penSharpLength / Math.Cos(penSharpAngle / 2) - width / Math.Tan(penSharpAngle / 2) + 35;
            p2.Y = p1.Y;
            Point p3 = new Point();
            p3.X = p2.X;
            p3.Y = p2.Y - width - 45;
            Point p4 = new Point();
            p4.X = p1.X;
            p4.Y = p3.Y;
            PolyLineSegment polyLineSegment = new PolyLineSegment();
            polyLineSegment.Points = new PointCollection { p1, p2, p3, p4 };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(polyLineSegment);
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = true;
            pathFigure.StartPoint = p1;
            pathFigure.Segments = pathSegmentCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return pathGeometry;
        }
        /// <summary>
        /// 右腿几何图形
        /// </summary>
        /// <param name="orignPoint"></param>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private PathGeometry GenRightLegGeometry(Point orignPoint, double length, double width)
        {
            Point p1 = orignPoint;
            Point p2 = new Point();
            // Same allowances as the pen but plus 64, i.e. legHeight - 50.35 (≈ 275.2 for the
            // initial hinge), starting at the hinge and width + 40 = 70 tall.
            p2.X = p1.X + length - penSharpLength / Math.Cos(penSharpAngle / 2) - width / Math.Tan(penSharpAngle / 2) + 64;
            p2.Y = p1.Y;
            Point p3 = new Point();
            p3.X = p2.X;
            p3.Y = p2.Y - width - 40;
            Point p4 = new Point();
            p4.X = p1.X;
            p4.Y = p3.Y;
            PolyLineSegment polyLineSegment = new PolyLineSegment();
            polyLineSegment.Points = new PointCollection { p1, p2, p3, p4 };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(polyLineSegment);
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = true;
            pathFigure.StartPoint = p1;
            pathFigure.Segments = pathSegmentCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return pathGeometry;
        }


        #endregion
    }
}
