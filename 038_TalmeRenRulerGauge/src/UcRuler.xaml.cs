/*
 * An on-screen ruler that the user can move, rotate about its render origin and stretch
 * lengthwise, and that can draw a straight line along its scale edge. Each gesture is a pair of
 * handlers sharing fields: a DragStarted handler records the state and the matching DragDelta
 * handler applies changes against it. Line drawing runs through press, move and release, using
 * boolDraw and line. ShowScale is the status text: it is cleared on move and at resize start,
 * shows degrees while rotating and shows centimetres while drawing. On release the line's
 * endpoints go to DrawlineData in screen coordinates less AspectOffset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.RulerGauge.Controls;


namespace TalmeRen.RulerGauge
{
    public partial class UcRuler : UcRulerGauge
    {
        #region 字段变量（部分控件偏移量）

        /// <summary>
        /// 显示比例（控件距离左边位置）
        /// </summary>
        private readonly double ShowScaleLeft;

        /// <summary>
        /// 可调整触摸控件（控件距离右边位置）
        /// </summary>
        private readonly double thbResizeLeft;

        /// <summary>
        /// 触摸旋转控件（控件距离右边位置）
        /// </summary>
        private readonly double thbRotateLeft;

        /// <summary>
        /// 关闭（控件距离右边位置）
        /// </summary>
        private readonly double btnCloseLeft;

        #endregion

        #region 旋转触摸

        // 中心点
        private Point centerPoint;

        // 原始的开始角度
        private double initialAngle;

        // 开始的点坐标
        private Vector startVector;
        #endregion


        #region 长度拉伸触摸

        // 角度
        private double angle;

        // 变换原点
        private Point transformOrigin;

        #endregion

        #region 画线

        // 是否可以画线（第一次进入必须按压画线区域）
        private bool boolDraw;

        // 线
        private Line line;

        #endregion

        #region 属性访问器

        /// <summary>
        /// 主画布
        /// </summary>
        private Canvas canvasMain
        {
            get { return this.canvas; }
        }

        /// <summary>
        /// 容器
        /// </summary>
        private Canvas CanContainer
        {
            get { return this.canContainer; }
        }

        /// <summary>
        /// 画线区域
        /// </summary>
        private Canvas CanLine
        {
            get { return this.canLine; }
        }

        #endregion

        #region 构造函数

        public UcRuler()
        {
            InitializeComponent();

            // These offsets are read once from the XAML layout. Right-side controls keep their
            // distance from the container's right edge, so canContainer_SizeChanged can re-anchor
            // them when the width changes.
            ShowScaleLeft = Canvas.GetLeft(tbkShowScale);
            thbResizeLeft = CanContainer.Width - Canvas.GetLeft(thbResize);
            thbRotateLeft = CanContainer.Width - Canvas.GetLeft(thbRotate);
            btnCloseLeft = CanContainer.Width - Canvas.GetLeft(btnClose);

            // Both bounds are multiples of LengthPixel, the same unit that line lengths are
            // divided by to show centimetres. thbResize_DragDelta ignores any step that would
            // leave this range.
            this.ResizeMaxValue = LengthPixel * 30; //限制可调整大小最大为30cm
            this.ResizeMinValue = LengthPixel * 12; //限制可调整大小最小为12cm
            this.Loaded += UcRuler_Loaded;
        }

        #endregion

        /// <summary>
        /// 控件加载（设置控件中心点）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcRuler_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once in WPF, so BoolLoad ensures the ruler is centred only
            // on the first load.
            if (!BoolLoad)
            {
                PositionCenter(CanContainer);
                BoolLoad = true;
            }
        }

        #region 控件所有按压触摸的效果事件

        /// <summary>
        /// 当控件容器宽高发生改变时，修改相应控件的边距
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a width of 400 with thbRotate at left 360 stores 40. After the width grows
            // to 500, thbRotate moves to 460 and keeps its gap to the right edge.
            Canvas.SetLeft(thbRotate, CanContainer.Width - thbRotateLeft);
            Canvas.SetLeft(thbResize, CanContainer.Width - thbResizeLeft);
            Canvas.SetLeft(btnClose, CanContainer.Width - btnCloseLeft);
            Canvas.SetLeft(tbkShowScale, ShowScaleLeft);
        }

        /// <summary>
        /// 控件进行移动
        /// </summary>
        private void thbMove_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (ShowScale != string.Empty)
            {
                ShowScale = string.Empty;
            }

            // The thumb reports its change in the ruler's rotated frame. Passing it through the
            // container's rotation gives parent-canvas axes: at 90°, a horizontal change of (10,0)
            // becomes (0,10).
            System.Windows.Point pp = new System.Windows.Point(e.HorizontalChange, e.VerticalChange);

            RotateTransform rt = CanContainer.RenderTransform as RotateTransform;
            if (rt != null)
            {
                pp = rt.Transform(pp);
            }

            // Canvas.GetLeft and GetTop return NaN when no value is set, and NaN plus a delta
            // stays NaN. So both are set to 0 before the first move.
            if (CanContainer.ReadLocalValue(Canvas.LeftProperty) == DependencyProperty.UnsetValue)
            {
                Canvas.SetLeft(CanContainer, 0);
            }
            if (CanContainer.ReadLocalValue(Canvas.TopProperty) == DependencyProperty.UnsetValue)
            {
                Canvas.SetTop(CanContainer, 0);
            }
            Canvas.SetLeft(CanContainer, Canvas.GetLeft(CanContainer) + pp.X);
            Canvas.SetTop(CanContainer, Canvas.GetTop(CanContainer) + pp.Y);
        }

        /// <summary>
        ///  控件旋转（旋转开始）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The pivot is the RenderTransformOrigin scaled to the container's size and mapped
            // into the main canvas. startVector runs from this pivot to the pointer and is what
            // Thumb_DragDelta measures angles from.
            centerPoint = CanContainer.TranslatePoint(new Point(CanContainer.Width * CanContainer.RenderTransformOrigin.X,
                CanContainer.Height * CanContainer.RenderTransformOrigin.Y), canvasMain);
            Point startPoint = Mouse.GetPosition(canvasMain);
            startVector = Point.Subtract(startPoint, centerPoint);

            RotateTransform rt = CanContainer.RenderTransform as RotateTransform;
            // When there is no RotateTransform, including when another transform type is present,
            // a zero rotation is installed. Thumb_DragDelta depends on this, because it casts
            // without a null check.
            if (rt == null)
            {
                CanContainer.RenderTransform = new RotateTransform(0);
                initialAngle = 0;
            }
            else
            {
                initialAngle = rt.Angle;
            }
        }

        /// <summary>
        /// 控件旋转（旋转中）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point newPoint = Mouse.GetPosition(canvasMain);
            Vector newVector = Point.Subtract(newPoint, centerPoint);
            // AngleBetween gives the signed angle in degrees swept since the drag began. It is
            // rounded to whole degrees and added to the starting angle: a start of 30 plus a sweep
            // of 15.4 gives 45.
            double angle = Vector.AngleBetween(startVector, newVector);

            RotateTransform rt = CanContainer.RenderTransform as RotateTransform;
            rt.Angle = initialAngle + Math.Round(angle, 0);
            this.CanContainer.InvalidateMeasure();
            // The display folds the angle into 0–179: an angle of -200 shows as 20°.
            ShowScale = $"{(Math.Abs(rt.Angle) % 180).ToString()}°";
        }

        /// <summary>
        /// 控件长度进行移动（长度移动开始）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void thbResize_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (ShowScale != string.Empty)
            {
                ShowScale = string.Empty;
            }

            transformOrigin = CanContainer.RenderTransformOrigin;
            RotateTransform rt = CanContainer.RenderTransform as RotateTransform;
            if (rt != null)
            {
                // Degrees are converted to radians for the Math.Sin and Math.Cos calls in
                // thbResize_DragDelta.
                angle = (rt.Angle * Math.PI) / 180; //角度转 π 单位
            }
            else
            {
                angle = 0;
            }
        }

        /// <summary>
        /// 控件长度进行移动（长度移动中）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void thbResize_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // ratioW is how much the width shrinks, and it is negative when growing. Dragging
            // right by 10 gives -10, which widens the ruler by 10. Shrinking is capped so
            // ActualWidth does not fall below MinWidth.
            double ratioW = Math.Min(-e.HorizontalChange, CanContainer.ActualWidth - CanContainer.MinWidth);
            // If the new width would leave the min–max range, the step is dropped entirely rather
            // than clamped.
            if (CanContainer.Width + e.HorizontalChange < ResizeMinValue ||
                CanContainer.Width + e.HorizontalChange > ResizeMaxValue)
            {
                return;
            }

            // When the ruler is rotated, changing its width moves the pivot, which sits at
            // transformOrigin.X of the width. Top and Left are corrected by sin and (1 − cos)
            // terms. At angle 0 both terms are zero, and only the width changes.
            Canvas.SetTop(CanContainer,
                Canvas.GetTop(CanContainer) - transformOrigin.X * ratioW * Math.Sin(angle));
            Canvas.SetLeft(CanContainer,
                Canvas.GetLeft(CanContainer) + ratioW * transformOrigin.X *
                (1 - Math.Cos(angle)));

            CanContainer.Width -= ratioW;
        }

        #endregion

        #region 区域画线的效果事件

        /// <summary>
        /// 鼠标按下，开如画直线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canLine_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The drawing area is temporarily widened to twice the main canvas width and shifted
            // left by one width. This lets the pointer keep drawing past either end of the ruler.
            CanLine.Width = canvasMain.ActualWidth * 2;
            CanLine.Margin = new Thickness(-canvasMain.ActualWidth, 0, 0, 0);

            Color color;
            double thickNess;
            DrawLineSetting(out color, out thickNess);

            line = new Line();
            line.X1 = line.X2 = e.GetPosition(CanLine).X - CanLine.Margin.Left;
            // The stroke is centred on Y, so raising it by half its thickness makes its lower edge
            // sit on the top of brdScale.
            line.Y1 = line.Y2 = Canvas.GetTop(brdScale) - thickNess / 2;
            line.Stroke = new SolidColorBrush(color);
            line.StrokeThickness = thickNess;

            CanLine.Children.Add(line);

            boolDraw = true;
            // Capture makes canLine_MouseMove and canLine_MouseUp arrive even when the pointer
            // leaves the area.
            CanLine.CaptureMouse();
        }

        /// <summary>
        /// 鼠标移动，线的另一端点同时移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canLine_MouseMove(object sender, MouseEventArgs e)
        {
            if (boolDraw)
            {
                if (e.GetPosition(CanLine).X > 0)
                {
                    if (e.LeftButton == MouseButtonState.Pressed && line != null)
                    {
                        // Y2 is pinned to Y1, so the line stays horizontal along the ruler. Its
                        // length in cm is the pixel span divided by LengthPixel and rounded to one
                        // decimal: 100 px with LengthPixel 40 shows 2.5cm.
                        line.X2 = e.GetPosition(CanLine).X;
                        line.Y2 = line.Y1;
                        ShowScale = $"{(Math.Round(Math.Abs(line.X2 - line.X1) / LengthPixel, 1)).ToString()}cm";
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标抬起，直线完成    
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canLine_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The area is restored to the container's width and zero margin, and capture and
            // drawing mode end before the result is processed.
            CanLine.Width = CanContainer.Width;
            CanLine.Margin = new Thickness(0);
            CanLine.ReleaseMouseCapture();
            boolDraw = false;

            try
            {
                // Endpoints are ordered left to right so startPoint has the smaller X. Then they
                // are converted to screen pixels and shifted by AspectOffset.
                Point startPoint = new Point(line.X1, line.Y1);
                Point endPoint = new Point(line.X2, line.Y2);
                if (line.X1 > line.X2)
                {
                    startPoint = new Point(line.X2, line.Y2);
                    endPoint = new Point(line.X1, line.Y1);
                }

                startPoint = line.PointToScreen(startPoint);
                endPoint = line.PointToScreen(endPoint);

                startPoint.X = startPoint.X - AspectOffset.X;
                endPoint.X = endPoint.X - AspectOffset.X;

                startPoint.Y = startPoint.Y - AspectOffset.Y;
                endPoint.Y = endPoint.Y - AspectOffset.Y;
                DrawlineData(startPoint, endPoint);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The temporary line is removed in every case, so no drawn line stays on the ruler
                // itself.
                CanLine.Children.Remove(line);
            }

        }

        #endregion

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing is passed to CloseRuler with this control as the argument.
            CloseRuler(this);
        }
    }
}
