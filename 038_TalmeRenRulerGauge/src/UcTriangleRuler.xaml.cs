/*
 * Drives an on-screen triangle ruler in a 45-degree or a 30-degree layout, chosen by two flags.
 * The ruler can be dragged, rotated and resized, and it draws straight measured lines along its
 * edges. All handlers work on one container canvas: Canvas.Left and Canvas.Top give its position,
 * a RotateTransform gives its rotation, and its Width drives its Height. Loaded sets the first
 * size, size changes reposition the thumbs and rebuild the clip, and the drag fields carry values
 * from each DragStarted to the matching DragDelta. A finished line is reported in screen
 * coordinates through DrawlineData.
 */
using TalmeRen.RulerGauge.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.RulerGauge
{
    /// <summary>
    /// UcTriangleRuler.xaml 的交互逻辑
    /// </summary>
    public partial class UcTriangleRuler : Controls.UcRulerGauge
    {
        #region 构造函数
        public UcTriangleRuler()
        {
            InitializeComponent();
            this.DataContext= this;
            this.Loaded += UcTriangleRuler_Loaded;
        }
        private void UcTriangleRuler_Loaded(object sender, RoutedEventArgs e)
        {
            // BoolLoad limits the initial sizing to the first Loaded event, so later Loaded events
            // do not reset a size the user changed. With neither flag set, no size is applied, but
            // the control is still marked as loaded and centred.
            if (!this.BoolLoad)
            {
                if (Is30TriangleRuler)
                {
                    this.CanContainer.Width = Default30TriangleRulerWidth;
                    this.CanContainer.Height = Default30TriangleRulerHeight;
                    // The limits are 25 and 6 times LengthPixel plus a fixed 74, or plus 70 in the
                    // 45-degree layout.
                    this.ResizeMaxValue = LengthPixel * 25+74;
                    this.ResizeMinValue = LengthPixel * 6+74;
                }
                else if (Is45TriangleRuler)
                {
                    this.CanContainer.Width = 433;
                    this.CanContainer.Height = 433;
                    this.ResizeMaxValue = LengthPixel * 25 + 70;
                    this.ResizeMinValue = LengthPixel * 6 + 70;
                }
                this.BoolLoad = true;
                PositionCenter(CanContainer);
            }
        }
        #endregion

        #region  依赖属性
        /// <summary>
        /// 45度三角板
        /// </summary>
        public bool Is45TriangleRuler
        {
            get { return (bool)GetValue(Is45TriangleRulerProperty); }
            set { SetValue(Is45TriangleRulerProperty, value); }
        }
        public static readonly DependencyProperty Is45TriangleRulerProperty =
            DependencyProperty.Register("Is45TriangleRuler", typeof(bool), typeof(UcTriangleRuler),
                new PropertyMetadata(false));
        /// <summary>
        /// 30度三角板
        /// </summary>
        public bool Is30TriangleRuler
        {
            get { return (bool)GetValue(Is30TriangleRulerProperty); }
            set { SetValue(Is30TriangleRulerProperty, value); }
        }
        public static readonly DependencyProperty Is30TriangleRulerProperty =
            DependencyProperty.Register("Is30TriangleRuler", typeof(bool), typeof(UcTriangleRuler),
                new PropertyMetadata(false));

        #endregion

        #region  事件
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseRuler.Invoke(this);
        }
        #endregion

        #region  事件
        private void canContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The 45-degree layout uses fixed offsets and offsets from the height. The 30-degree
            // layout scales each position by the ratio of the current size to the default size. At
            // width 308, half of 616, the close button's left is 308 / 616 * 70 = 35.
            if (Is45TriangleRuler)
            {
                Canvas.SetLeft(tbkShowScale, 60);
                Canvas.SetTop(tbkShowScale, CanContainer.Height - 72);

                Canvas.SetLeft(btnClose, 53);
                Canvas.SetTop(btnClose, 100);

                Canvas.SetLeft(thbResize, CanContainer.Height / 2 - 48);
                Canvas.SetTop(thbResize, CanContainer.Height / 2);

                Canvas.SetLeft(thbRotate, CanContainer.Height - 143);
                Canvas.SetTop(thbRotate, CanContainer.Height - 94);
            }
            else if (Is30TriangleRuler)
            {
                Canvas.SetLeft(tbkShowScale, 60);
                Canvas.SetTop(tbkShowScale, CanContainer.Height - 72);

                Canvas.SetLeft(btnClose, CanContainer.Width / Default30TriangleRulerWidth * 70);
                Canvas.SetTop(btnClose, CanContainer.Height / Default30TriangleRulerHeight * 80);

                Canvas.SetLeft(thbResize, CanContainer.Width / Default30TriangleRulerWidth * 220);
                Canvas.SetTop(thbResize, CanContainer.Height / Default30TriangleRulerHeight * 172);

                Canvas.SetLeft(thbRotate, CanContainer.Width / Default30TriangleRulerWidth * 375);
                Canvas.SetTop(thbRotate, CanContainer.Height / Default30TriangleRulerHeight * 266);
            }
            UpdateTriangleRulerParameter();
        }

        private void thbMove_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (ShowScale != string.Empty)
            {
                ShowScale = string.Empty;
            }
            // The drag delta is turned by the container's rotation before it is added to
            // Canvas.Left and Canvas.Top, so a rotated ruler moves along the parent canvas's axes.
            Point point = new Point(e.HorizontalChange, e.VerticalChange);
            RotateTransform canvasAngle = this.CanContainer.RenderTransform as RotateTransform;
            if (canvasAngle != null)
            {
                point = canvasAngle.Transform(point);
            }
            // Canvas.GetLeft and GetTop return NaN when no value is set, and NaN plus any delta
            // stays NaN, so both are seeded with 0 first.
            if (this.CanContainer.ReadLocalValue(Canvas.LeftProperty) == DependencyProperty.UnsetValue)
                Canvas.SetLeft(this.CanContainer, 0);
            if (this.CanContainer.ReadLocalValue(Canvas.TopProperty) == DependencyProperty.UnsetValue)
                Canvas.SetTop(this.CanContainer, 0);
            Canvas.SetLeft(this.CanContainer, Canvas.GetLeft(this.CanContainer) + point.X);
            Canvas.SetTop(this.CanContainer, Canvas.GetTop(this.CanContainer) + point.Y);
        }
        #endregion

        #region  事件
        /// <summary>
        /// 中心点
        /// </summary>
        private Point centerPoint = new Point();
        /// <summary>
        /// These fields hold the rotation drag state. centerPoint is the rotation centre in the
        /// outer canvas, startVector runs from that centre to the mouse at drag start, and
        /// initialAngle is the rotation at that moment.
        /// </summary>
        private double initialAngle;
        private Vector startVector;
        private void Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // The centre is RenderTransformOrigin scaled by Width and Height, then translated into
            // the outer canvas. For example, origin (0.5, 0.5) on a 433 by 433 container gives
            // (216.5, 216.5).
            this.centerPoint = this.CanContainer.TranslatePoint(
                new Point(this.CanContainer.Width * this.CanContainer.RenderTransformOrigin.X, this.CanContainer.Height * this.CanContainer.RenderTransformOrigin.Y),
                this.canvas);
            Point startPoint = Mouse.GetPosition(this.canvas);
            this.startVector = Point.Subtract(startPoint, this.centerPoint);
            RotateTransform transform = this.CanContainer.RenderTransform as RotateTransform;
            // A missing transform, or one that is not a rotation, is replaced by a zero rotation,
            // so the cast in the delta handler finds a RotateTransform.
            if (transform == null)
            {
                this.CanContainer.RenderTransform = new RotateTransform(0);
                initialAngle = 0;
            }
            else
            {
                initialAngle = transform.Angle;
            }
        }
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point currentPoint = Mouse.GetPosition(this.canvas);
            Vector deltaVector = Point.Subtract(currentPoint, this.centerPoint);
            // AngleBetween returns signed degrees, from -180 to 180, between the start direction
            // and the current direction. The result is rounded and added to the start angle
            // instead of being accumulated, so rounding does not drift across events.
            double angle = Vector.AngleBetween(this.startVector, deltaVector);
            RotateTransform rotateTransform = this.CanContainer.RenderTransform as RotateTransform;
            rotateTransform.Angle = initialAngle + Math.Round(angle, 0);
            this.CanContainer.InvalidateMeasure();
            // The readout folds the angle into 0 up to 180. An angle of -200 gives 200 % 180 = 20,
            // shown as 20°.
            this.ShowScale = (Math.Abs(rotateTransform.Angle) % 180).ToString() + "°";
        }
        #endregion

        #region  事件
        /// <summary>
        /// 中心点
        /// </summary>
        private Point transformOrigin;
        /// <summary>
        /// These fields hold the resize drag state, captured at drag start: the container's
        /// RenderTransformOrigin and its rotation in radians.
        /// </summary>
        private double angle;
        private void thbResize_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            if (ShowScale != string.Empty)
            {
                ShowScale = string.Empty;
            }
            transformOrigin = this.CanContainer.RenderTransformOrigin;
            RotateTransform angleTransform = this.CanContainer.RenderTransform as RotateTransform;
            if (angleTransform != null)
            {
                angle = angleTransform.Angle * Math.PI / 180;
            }
            else
            {
                angle = 0;
            }
        }
        private void thbResize_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The vertical drag sets the size: dragging down shrinks the ruler and dragging up
            // grows it. The shrink is capped at the current ActualHeight minus ResizeMinValue. The
            // early returns test Height and Width plus the horizontal drag against the limits, and
            // skip the event when either check fails.
            double verticalChange = Math.Min(e.VerticalChange, this.CanContainer.ActualHeight - ResizeMinValue);
            if (CanContainer.Height + e.HorizontalChange < ResizeMinValue)
            {
                return;
            }
            if (CanContainer.Width + e.HorizontalChange > ResizeMaxValue)
            {
                return;
            }
            // Top and Left shift along the rotated vertical axis. At angle 0, cos is 1 and sin is
            // 0, so a 10-pixel drag down adds 10 to Top and removes 10 from Width. In the
            // 45-degree layout, the size handler then removes 10 from Height, so the bottom edge
            // stays in place.
            Canvas.SetTop(this.CanContainer, Canvas.GetTop(this.CanContainer) + verticalChange * Math.Cos(-angle) +
                 transformOrigin.Y * verticalChange * (1 - Math.Cos(-angle)));
            Canvas.SetLeft(this.CanContainer, Canvas.GetLeft(this.CanContainer) + verticalChange * Math.Sin(-angle) -
                transformOrigin.Y * verticalChange * Math.Sin(-angle));
            this.CanContainer.Width -= verticalChange;
        }
        #endregion

        #region 变量
        private Canvas CanContainer
        {
            get
            {
                return canContainer;
            }
        }
        /// <summary>
        /// boolDraw marks a stroke in progress between mouse down and mouse up, and line is that
        /// temporary stroke.
        /// </summary>
        private Boolean boolDraw;
        private Line line;
        private Canvas CanLine
        {
            get
            {
                return canLine;
            }
        }
        private Canvas VCanLine
        {
            get
            {
                return VcanLine;
            }
        }
        /// <summary>
        /// This is the default 30-degree size that the positions above scale against. It fits the
        /// height rule, because 616 - 243 = 373.
        /// </summary>
        private readonly Double Default30TriangleRulerWidth = 616;
        private readonly Double Default30TriangleRulerHeight = 373; 
        #endregion


        #region 事件
        private void canDrawLine_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Canvas currentCanvas = sender as Canvas;
            if (currentCanvas != null)
            {
                line = new Line();
                Color color;
                double thickness;
                DrawLineSetting(out color, out thickness);
                switch (currentCanvas.Name)
                {
                    case "canLine":
                        // While drawing, the strip is widened to twice the outer canvas's width
                        // and pulled left by that width, so the stroke can run past the ruler on
                        // both sides. The margin takes effect only at the next layout, so
                        // subtracting it shifts the click into the widened strip. With ActualWidth
                        // 800, a click at x 50 starts at 850.
                        CanLine.Width = canvas.ActualWidth * 2;
                        CanLine.Margin = new Thickness(-canvas.ActualWidth, 0, 0, 0);
                        line.X1 = line.X2 = e.GetPosition(currentCanvas).X- CanLine.Margin.Left;
                        line.Y1 = line.Y2 = Canvas.GetTop(brdScale) + currentCanvas.Height / 2 + thickness / 2;
                        break;
                    case "VcanLine":
                        VCanLine.Height = canvas.ActualWidth * 2;
                        VCanLine.Margin = new Thickness(0, -canvas.ActualWidth, 0, 0);
                        line.X1 = line.X2 = Canvas.GetLeft(brdScale) + currentCanvas.Width / 2 - thickness / 2;
                        line.Y1 = line.Y2 = e.GetPosition(currentCanvas).Y- VCanLine.Margin.Top;
                        break;
                    default:
                        break;
                }
                line.Stroke = new SolidColorBrush(color);
                line.StrokeThickness = thickness;
                currentCanvas.Children.Add(line);
                boolDraw = true;
                // Capture keeps move and up events on this strip after the pointer leaves it.
                currentCanvas.CaptureMouse();
            }
        }
        private void canDrawLine_MouseMove(object sender, MouseEventArgs e)
        {
            if (boolDraw && e.LeftButton == MouseButtonState.Pressed && line != null)
            {
                Canvas currentCanvas = sender as Canvas;
                if (currentCanvas != null)
                {
                    switch (currentCanvas.Name)
                    {
                        case "canLine":
                            // Positions left of the strip, or above it in the vertical case, are
                            // ignored, and the end stays where it was.
                            if (e.GetPosition(currentCanvas).X < 0)
                            {
                                return;
                            }
                            line.X2 = e.GetPosition(currentCanvas).X;
                            line.Y2 = line.Y1;
                            // The length is the pixel distance divided by LengthPixel, rounded to
                            // one decimal. With LengthPixel 40, a 100-pixel line reads 2.5cm.
                            ShowScale = Math.Round(Math.Abs((line.X2 - line.X1) / LengthPixel), 1).ToString() + "cm";
                            break;
                        case "VcanLine":
                            if (e.GetPosition(currentCanvas).Y < 0)
                            {
                                return;
                            }
                            line.X2 = line.X1;
                            line.Y2 = e.GetPosition(currentCanvas).Y;
                            ShowScale = Math.Round(Math.Abs((line.Y2 - line.Y1) / LengthPixel), 1).ToString() + "cm";
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        private void canDrawLine_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Canvas currentCanvas = sender as Canvas;
            if (currentCanvas != null)
            {
                try
                {
                    currentCanvas.ReleaseMouseCapture();
                    boolDraw = false;
                    switch (currentCanvas.Name)
                    {
                        case "canLine":
                            CanLine.Width = CanContainer.Width;
                            CanLine.Margin = new Thickness(0, 0, 0, 0);
                            break;
                        case "VcanLine":
                            VCanLine.Height = CanContainer.Height;
                            VCanLine.Margin = new Thickness(0, 0, 0, 0);
                            break;
                        default:
                            break;
                    }
                    if (DrawlineData != null && line != null)
                    {
                        Point point1 = new Point(line.X1, line.Y1);
                        Point point2 = new Point(line.X2, line.Y2);
                        // The endpoints are ordered left to right. A vertical line has equal X
                        // values, so it keeps its drawn order.
                        if (line.X1 > line.X2)
                        {
                            point1 = new Point(line.X2, line.Y2);
                            point2 = new Point(line.X1, line.Y1);
                        }
                        // PointToScreen needs the line still in the visual tree, which is why the
                        // line is removed only in finally. AspectOffset is then subtracted from
                        // both points.
                        point1 = line.PointToScreen(point1);
                        point2 = line.PointToScreen(point2);
                        point1.X = point1.X - AspectOffset.X;
                        point2.X = point2.X - AspectOffset.X;
                        point1.Y = point1.Y - AspectOffset.Y;
                        point2.Y = point2.Y - AspectOffset.Y;
                        DrawlineData(point1, point2);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The temporary stroke is removed even when the conversion or the callback
                    // throws, because any exception is caught above.
                    currentCanvas.Children.Remove(line);
                }
            }
        }
        #endregion


        #region 方法
        /// <summary>
        /// 更新三角板参数
        /// </summary>
        private void UpdateTriangleRulerParameter()
        {
            // The 45-degree ruler stays square, and the 30-degree ruler is 243 pixels shorter than
            // it is wide. The horizontal strip matches the bottom side.
            if (Is45TriangleRuler)
            {
                CanContainer.Height = CanContainer.Width;
                CanLine.Width = CanContainer.Height;
            }
            else if (Is30TriangleRuler)
            {
                CanContainer.Height = CanContainer.Width - 243;
                CanLine.Width = CanContainer.Width;
            }
            // The horizontal strip straddles the bottom edge and the vertical strip straddles the
            // left edge.
            Canvas.SetLeft(CanLine, 24);
            Canvas.SetTop(CanLine, CanContainer.Height - CanLine.Height / 2);
            VCanLine.Height = CanContainer.Height;
            Canvas.SetLeft(VCanLine, 0 - VCanLine.Width / 2);
            Canvas.SetTop(VCanLine, -20);
            ClipShape(this.brdScale);
        }
        /// <summary>
        /// 截取形状
        /// </summary>
        /// <param name="control"></param>
        private void ClipShape(FrameworkElement control)
        {
            control.Clip = UpdateClipPattern();
        }
        /// <summary>
        /// Builds a right triangle with its right angle at the bottom left. Its points are the
        /// bottom-left corner, the top-left corner, and a bottom-right corner at the height
        /// (45-degree) or the width (30-degree). The open figure is filled as closed when it is
        /// used as a clip. With neither flag set, all points stay at (0, 0), which gives a clip
        /// with no area.
        /// </summary>
        private Geometry UpdateClipPattern()
        {
            PathFigure pathFigure = new PathFigure();
            LineSegment lineSegment1 = new LineSegment();
            LineSegment lineSegment2 = new LineSegment();
            if (Is45TriangleRuler)
            {
                pathFigure.StartPoint = new Point(0, CanContainer.Height);
                lineSegment1.Point = new Point(0, 0);
                lineSegment2.Point = new Point(CanContainer.Height, CanContainer.Height);
            }
            else if (Is30TriangleRuler)
            {
                pathFigure.StartPoint = new Point(0, CanContainer.Height);
                lineSegment1.Point = new Point(0, 0);
                lineSegment2.Point = new Point(CanContainer.Width, CanContainer.Height);
            }
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(lineSegment1);
            pathSegmentCollection.Add(lineSegment2);
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathFigure.Segments = pathSegmentCollection;
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return pathGeometry;
        }
        #endregion
    }
}
