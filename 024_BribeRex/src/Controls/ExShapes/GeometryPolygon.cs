using System.Linq;
using System.Windows;
using System.Windows.Media;
using BribeRex.Converters.ShapeItem;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Enumerates;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 多边形：按元素的顶点连线；绘制过程中不闭合，并连到当前鼠标所在的点
    /// </summary>
    public class GeometryPolygon : CustomRenderGeometry
    {
        /// <summary>
        /// 虚线样式
        /// </summary>
        public static readonly DependencyProperty SwDottedStyleProperty =
            DependencyProperty.Register("SwDottedStyle", typeof(SWDottedStyle), typeof(GeometryPolygon),
                new PropertyMetadata(SWDottedStyle.None, OnSwDottedStyleChanged));

        public SWDottedStyle SwDottedStyle
        {
            get => (SWDottedStyle)GetValue(SwDottedStyleProperty);
            set => SetValue(SwDottedStyleProperty, value);
        }

        private static void OnSwDottedStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var polygon = (GeometryPolygon)d;
            polygon.StrokeDashArray = new DottedStyleToDashArrayConverter().Convert(e.NewValue, typeof(DoubleCollection), null, null) as DoubleCollection;
        }

        private SWPolygon _swPolygon;

        /// <summary>
        /// 是否闭合
        /// </summary>
        private bool _isClosed = true;

        /// <summary>
        /// 绘制中鼠标所在的点
        /// </summary>
        private Point? _drawingPoint;

        /// <summary>
        /// 设置多边形元素
        /// </summary>
        public void SetPolygon(SWPolygon swPolygon)
        {
            _swPolygon = swPolygon;
            ReDraw(true);
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="isClosed">是否闭合（绘制中加点时不闭合）</param>
        public void ReDraw(bool isClosed)
        {
            _isClosed = isClosed;
            RenderGeometry = BuildGeometry();
            InvalidateVisual();
        }

        /// <summary>
        /// 绘制中：连到当前点
        /// </summary>
        public void Drawing(Point drawingPoint)
        {
            _drawingPoint = drawingPoint;
            ReDraw(false);
        }

        /// <summary>
        /// 结束绘制，闭合多边形
        /// </summary>
        public void EndDrawing()
        {
            _drawingPoint = null;
            ReDraw(true);
        }

        /// <summary>
        /// 平移、旋转所有顶点
        /// </summary>
        public void TransformPoint(double offsetX, double offsetY, double rotate)
        {
            _swPolygon.TransformPoint(offsetX, offsetY, rotate);
            ReDraw(_isClosed);
        }

        protected override Geometry DefiningGeometry => RenderGeometry ?? Geometry.Empty;

        private Geometry BuildGeometry()
        {
            StreamGeometry geometry = new StreamGeometry();
            var points = _swPolygon?.LstPoint?.Select(p => p.ToPoint()).ToList();
            if (points != null && points.Count > 0)
            {
                if (_drawingPoint != null)
                {
                    points.Add(_drawingPoint.Value);
                }
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(points[0], isFilled: _isClosed, isClosed: _isClosed);
                    context.PolyLineTo(points.Skip(1).ToList(), isStroked: true, isSmoothJoin: true);
                }
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
