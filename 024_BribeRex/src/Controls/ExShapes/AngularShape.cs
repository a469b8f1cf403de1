using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 角：顶点和两个边缘点，画出角弧并标出度数；多边形的每个顶点用一个，点击切换是否显示度数
    /// </summary>
    public class AngularShape : Shape
    {
        #region 属性
        public static readonly DependencyProperty DblAngleXProperty = Register("DblAngleX", 0.0);
        public static readonly DependencyProperty DblAngleYProperty = Register("DblAngleY", 0.0);
        public static readonly DependencyProperty DblEdgeX1Property = Register("DblEdgeX1", 0.0);
        public static readonly DependencyProperty DblEdgeY1Property = Register("DblEdgeY1", 0.0);
        public static readonly DependencyProperty DblEdgeX2Property = Register("DblEdgeX2", 0.0);
        public static readonly DependencyProperty DblEdgeY2Property = Register("DblEdgeY2", 0.0);
        public static readonly DependencyProperty IntAngleProperty = Register("IntAngle", 0);
        public static readonly DependencyProperty IsShowAngleProperty = Register("IsShowAngle", true);
        public static readonly DependencyProperty IsSelectedProperty = Register("IsSelected", false);

        private static DependencyProperty Register(string name, object defaultValue)
        {
            return DependencyProperty.Register(name, defaultValue.GetType(), typeof(AngularShape),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double DblAngleX { get => (double)GetValue(DblAngleXProperty); set => SetValue(DblAngleXProperty, value); }
        public double DblAngleY { get => (double)GetValue(DblAngleYProperty); set => SetValue(DblAngleYProperty, value); }
        public double DblEdgeX1 { get => (double)GetValue(DblEdgeX1Property); set => SetValue(DblEdgeX1Property, value); }
        public double DblEdgeY1 { get => (double)GetValue(DblEdgeY1Property); set => SetValue(DblEdgeY1Property, value); }
        public double DblEdgeX2 { get => (double)GetValue(DblEdgeX2Property); set => SetValue(DblEdgeX2Property, value); }
        public double DblEdgeY2 { get => (double)GetValue(DblEdgeY2Property); set => SetValue(DblEdgeY2Property, value); }
        public int IntAngle { get => (int)GetValue(IntAngleProperty); set => SetValue(IntAngleProperty, value); }
        public bool IsShowAngle { get => (bool)GetValue(IsShowAngleProperty); set => SetValue(IsShowAngleProperty, value); }

        /// <summary>
        /// 是否选中（编辑多边形时当前拖动的顶点）
        /// </summary>
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        /// <summary>
        /// 顶点
        /// </summary>
        public SWPoint SwAnglePoint { get; set; }

        /// <summary>
        /// 边缘点1
        /// </summary>
        public SWPoint SwEdgePoint1 { get; set; }

        /// <summary>
        /// 边缘点2
        /// </summary>
        public SWPoint SwEdgePoint2 { get; set; }

        /// <summary>
        /// 显示/隐藏度数改变
        /// </summary>
        public event EventHandler<bool> ShowAngleChangedEvent;
        #endregion

        public AngularShape()
        {
        }

        /// <summary>
        /// 多边形的角：顶点及相邻的两个点
        /// </summary>
        public AngularShape(SWPoint swAnglePoint, SWPoint swEdgePoint1, SWPoint swEdgePoint2)
        {
            SwAnglePoint = swAnglePoint;
            SwEdgePoint1 = swEdgePoint1;
            SwEdgePoint2 = swEdgePoint2;
            StrokeThickness = 2;
            // A transparent fill makes the whole sector take the click that shows or hides the degrees.
            Fill = Brushes.Transparent;
            Cursor = Cursors.Hand;
            SetBinding();
            BindingOperations.SetBinding(this, StrokeProperty, new Binding("StrFontColor") { Source = swAnglePoint });
        }

        /// <summary>
        /// 绑定三个点的坐标、度数及是否显示度数
        /// </summary>
        protected void SetBinding()
        {
            Bind(DblAngleXProperty, SwAnglePoint, "DblX");
            Bind(DblAngleYProperty, SwAnglePoint, "DblY");
            Bind(DblEdgeX1Property, SwEdgePoint1, "DblX");
            Bind(DblEdgeY1Property, SwEdgePoint1, "DblY");
            Bind(DblEdgeX2Property, SwEdgePoint2, "DblX");
            Bind(DblEdgeY2Property, SwEdgePoint2, "DblY");
            Bind(IntAngleProperty, SwAnglePoint, "IntAngle");
            Bind(IsShowAngleProperty, SwAnglePoint, "IsShowAngle");
        }

        private void Bind(DependencyProperty property, SWPoint source, string path)
        {
            BindingOperations.SetBinding(this, property, new Binding(path) { Source = source, Mode = BindingMode.OneWay });
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                if (SwAnglePoint == null)
                {
                    return geometry;
                }
                using (StreamGeometryContext context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// 绘制几何体：顶点处的角弧（扇形）
        /// </summary>
        public virtual void DrawGeometry(StreamGeometryContext context)
        {
            double radius = 20;
            Point anglePoint = new Point(DblAngleX, DblAngleY);
            Point point1 = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX1, DblEdgeY1, radius);
            Point point2 = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX2, DblEdgeY2, radius);
            SweepDirection sweepDirection = SwAnglePoint.ClockWise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

            context.BeginFigure(anglePoint, isFilled: true, isClosed: false);
            context.LineTo(point1, isStroked: false, isSmoothJoin: false);
            context.ArcTo(point2, new Size(radius, radius), 0, IntAngle > 180, sweepDirection, isStroked: true, isSmoothJoin: true);
            context.LineTo(anglePoint, isStroked: false, isSmoothJoin: false);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (IsShowAngle && SwAnglePoint != null)
            {
                Point anglePoint = new Point(DblAngleX, DblAngleY);
                Point point1 = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX1, DblEdgeY1, 40);
                Point point2 = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX2, DblEdgeY2, 40);
                Typeface typeface = new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                FormattedText formattedText = new FormattedText(IntAngle + "°", new CultureInfo("zh-cn"), FlowDirection.LeftToRight, typeface, 16, Stroke);
                // The label sits on the bisector, 40 units from the vertex (on the far side for a reflex angle).
                Point middle = MathHelper.GetMiddlePoint(point1, point2);
                Point textPoint = MathHelper.GetPointInLine(anglePoint.X, anglePoint.Y, middle.X, middle.Y, IntAngle > 180 ? -40 : 40);
                textPoint.X -= formattedText.Width / 2;
                textPoint.Y -= formattedText.Height / 2;
                drawingContext.DrawText(formattedText, textPoint);
            }
            if (IsSelected)
            {
                drawingContext.DrawEllipse(null, new Pen(Stroke, 2), new Point(DblAngleX, DblAngleY), 6, 6);
            }
            BaseOnRender(drawingContext);
        }

        /// <summary>
        /// 绘制图形本身（Shape 的默认绘制）
        /// </summary>
        protected void BaseOnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// 点击角切换是否显示度数
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            ToggleShowAngle();
            e.Handled = true;
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            ToggleShowAngle();
            e.Handled = true;
        }

        private void ToggleShowAngle()
        {
            if (SwAnglePoint == null)
            {
                return;
            }
            SwAnglePoint.IsShowAngle = !SwAnglePoint.IsShowAngle;
            ShowAngleChangedEvent?.Invoke(this, SwAnglePoint.IsShowAngle);
        }
    }
}
