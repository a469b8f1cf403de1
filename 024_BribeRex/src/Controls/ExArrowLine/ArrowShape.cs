using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Converters.ShapeItem;
using TalmeRen.Enumerates;

namespace BribeRex.Controls.ExArrowLine
{
    /// <summary>
    /// 带箭头的线条基类：两端按箭头样式画出箭头，虚线样式转为 StrokeDashArray
    /// </summary>
    public abstract class ArrowShape : Shape
    {
        /// <summary>
        /// 箭头样式
        /// </summary>
        public static readonly DependencyProperty SwArrowStyleProperty =
            DependencyProperty.Register("SwArrowStyle", typeof(SWArrowStyle), typeof(ArrowShape),
                new FrameworkPropertyMetadata(SWArrowStyle.NULL, FrameworkPropertyMetadataOptions.AffectsRender));

        public SWArrowStyle SwArrowStyle
        {
            get => (SWArrowStyle)GetValue(SwArrowStyleProperty);
            set => SetValue(SwArrowStyleProperty, value);
        }

        /// <summary>
        /// 虚线样式
        /// </summary>
        public static readonly DependencyProperty SwDottedStyleProperty =
            DependencyProperty.Register("SwDottedStyle", typeof(SWDottedStyle), typeof(ArrowShape),
                new FrameworkPropertyMetadata(SWDottedStyle.NULL, FrameworkPropertyMetadataOptions.AffectsRender, OnSwDottedStyleChanged));

        public SWDottedStyle SwDottedStyle
        {
            get => (SWDottedStyle)GetValue(SwDottedStyleProperty);
            set => SetValue(SwDottedStyleProperty, value);
        }

        private static void OnSwDottedStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (ArrowShape)d;
            shape.StrokeDashArray = new DottedStyleToDashArrayConverter().Convert(e.NewValue, typeof(DoubleCollection), null, null) as DoubleCollection;
        }

        protected ArrowShape()
        {
            StrokeStartLineCap = PenLineCap.Round;
            StrokeEndLineCap = PenLineCap.Round;
            StrokeLineJoin = PenLineJoin.Round;
        }

        /// <summary>
        /// 箭头的大小随线宽变化
        /// </summary>
        protected double ArrowSize => Math.Max(10, StrokeThickness * 3);

        /// <summary>
        /// 在 tip 处画一个指向 tip 方向（from→tip）的端点图形
        /// </summary>
        protected void DrawHead(StreamGeometryContext context, Point from, Point tip, HeadKind kind)
        {
            Vector direction = tip - from;
            if (kind == HeadKind.None || direction.Length == 0)
            {
                return;
            }
            direction.Normalize();
            Vector normal = new Vector(-direction.Y, direction.X);
            double size = ArrowSize;
            Point back = tip - direction * size;
            switch (kind)
            {
                case HeadKind.Solid:
                case HeadKind.Hollow:
                    bool isSolid = kind == HeadKind.Solid;
                    context.BeginFigure(back + normal * size / 2, isSolid, isSolid);
                    context.LineTo(tip, true, true);
                    context.LineTo(back - normal * size / 2, true, true);
                    break;
                case HeadKind.Rect:
                    Point center = tip - direction * size / 2;
                    context.BeginFigure(center + (direction + normal) * size / 2, true, true);
                    context.LineTo(center + (direction - normal) * size / 2, true, true);
                    context.LineTo(center - (direction + normal) * size / 2, true, true);
                    context.LineTo(center - (direction - normal) * size / 2, true, true);
                    break;
                case HeadKind.Circle:
                    Size radius = new Size(size / 2, size / 2);
                    context.BeginFigure(tip, true, true);
                    context.ArcTo(back, radius, 0, false, SweepDirection.Clockwise, true, true);
                    context.ArcTo(tip, radius, 0, false, SweepDirection.Clockwise, true, true);
                    break;
                case HeadKind.VerticalLine:
                    context.BeginFigure(tip + normal * size / 2, false, false);
                    context.LineTo(tip - normal * size / 2, true, true);
                    break;
                case HeadKind.Semicircle:
                    context.BeginFigure(tip + normal * size / 2, false, false);
                    context.ArcTo(tip - normal * size / 2, new Size(size / 2, size / 2), 0, false, SweepDirection.Clockwise, true, true);
                    break;
            }
        }

        /// <summary>
        /// 起点、终点的端点图形
        /// </summary>
        protected void GetHeads(out HeadKind startHead, out HeadKind endHead)
        {
            startHead = HeadKind.None;
            endHead = HeadKind.None;
            switch (SwArrowStyle)
            {
                case SWArrowStyle.SolidEnd: endHead = HeadKind.Solid; break;
                case SWArrowStyle.SolidStart: startHead = HeadKind.Solid; break;
                case SWArrowStyle.SolidBoth: startHead = endHead = HeadKind.Solid; break;
                case SWArrowStyle.HollowEnd: endHead = HeadKind.Hollow; break;
                case SWArrowStyle.HollowStart: startHead = HeadKind.Hollow; break;
                case SWArrowStyle.HollowBoth: startHead = endHead = HeadKind.Hollow; break;
                case SWArrowStyle.RectEnd: endHead = HeadKind.Rect; break;
                case SWArrowStyle.RectStart: startHead = HeadKind.Rect; break;
                case SWArrowStyle.RectBoth: startHead = endHead = HeadKind.Rect; break;
                case SWArrowStyle.CircleStart: startHead = HeadKind.Circle; break;
                case SWArrowStyle.CircleBoth: startHead = endHead = HeadKind.Circle; break;
                case SWArrowStyle.VerticalLineStart: startHead = HeadKind.VerticalLine; break;
                case SWArrowStyle.VerticalLineBoth: startHead = endHead = HeadKind.VerticalLine; break;
                case SWArrowStyle.LeftSemicircle: startHead = HeadKind.Semicircle; break;
                case SWArrowStyle.RightSemicircle: endHead = HeadKind.Semicircle; break;
            }
        }

        /// <summary>
        /// 端点图形
        /// </summary>
        protected enum HeadKind
        {
            None,
            Solid,
            Hollow,
            Rect,
            Circle,
            VerticalLine,
            Semicircle
        }
    }
}
