/*
 * Draws a horizontal ruler scale straight onto the drawing context in OnRender, as tick marks and
 * numeric labels spread along HorizontalScale pixels. A change to HorizontalScale invalidates the
 * visual, so the ticks are redrawn for the new length. ScaleBrush is read at render time for both
 * the pen and the text. The shape's defining geometry comes from the virtual DrawGeometry hook,
 * which adds nothing in this class.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.RulerGauge.Controls
{
    public class HorizontalRulerScale : Shape
    {
        public static readonly DependencyProperty HorizontalScaleProperty = DependencyProperty.Register(
            "HorizontalScale", typeof(double), typeof(HorizontalRulerScale),
            new PropertyMetadata(0D, ScalePropertyChangedCallback));

        public static readonly DependencyProperty ScaleBrushProperty = DependencyProperty.Register(
            "ScaleBrush",
            typeof(Brush), typeof(HorizontalRulerScale), new PropertyMetadata());

        public virtual void DrawGeometry(StreamGeometryContext context)
        {
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry { FillRule = FillRule.Nonzero };
                using (StreamGeometryContext context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        public double HorizontalScale
        {
            get { return (double)GetValue(HorizontalScaleProperty); }
            set { SetValue(HorizontalScaleProperty, value); }
        }

        public Brush ScaleBrush
        {
            get { return (Brush)GetValue(ScaleBrushProperty); }
            set { SetValue(ScaleBrushProperty, value); }
        }

        /// <summary>
        /// Runs on every HorizontalScale change and forces OnRender to run again.
        /// </summary>
        private static void ScalePropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            ((dependencyObject as HorizontalRulerScale)).InvalidateVisual();
        }

        /// <summary>
        /// The base Shape rendering is not called, so the ticks and labels drawn here are the whole
        /// visible output.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            double txtTopDistance = 30;
            int labelNumber = 0;
            int tickSpacing = 4;
            int drawPoint = 1;//+1开始绘制
            // Ticks are 4 pixels apart, starting at x = 1. For HorizontalScale 400, (400 - 4) / 4
            // = 99, so i runs 0..99 and the last tick is at 1 + 99 * 4 = 397. Integer division
            // truncates toward zero, so a scale of 1 to 7 gives 0 and draws one tick, while the
            // default 0 gives -1 and draws none.
            int scaleTotal = ((int)this.HorizontalScale - tickSpacing) / tickSpacing;
            for (int i = 0; i <= scaleTotal; i++)//绘制三角尺最后一个刻度 i<=len/tickSpacing
            {
                double dot = 10;
                // Odd multiples of five (5, 15, ...) reach 18 pixels, multiples of ten reach 23,
                // and other ticks stay at 10. Only multiples of ten get length 23, so labelNumber
                // is refreshed for exactly the labelled ticks; for example, i = 30 gives 3.
                if (i % 5 == 0)
                {
                    if (i % 2 == 1)
                    {
                        dot = 18;
                    }
                    else
                    {
                        dot = 23;
                    }
                    if (i % 10 == 0)
                    {
                        labelNumber = i / 10;
                    }
                }
                //开始画
                PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
                myPathSegmentCollection.Add(new LineSegment(new Point(drawPoint, dot), false));
                //绘制实线
                PathFigure myPathFigure = 
                    new PathFigure(new Point(drawPoint, 0F), myPathSegmentCollection, true)
                    ;
                PathGeometry myPathGeometry = new PathGeometry();
                myPathGeometry.Figures.Add(myPathFigure);
                //画线
                drawingContext.DrawLine(new Pen(ScaleBrush, 2), new Point(drawPoint, 0F), new Point(drawPoint, dot));
                // The tick at i = 0 carries label 0 and is left bare. Other labels sit 30 pixels
                // down, centred on their tick by shifting left half the text width.
                if (dot == 23 && labelNumber != 0)
                {
                    Typeface typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                    FormattedText ft = new FormattedText(labelNumber.ToString(), new CultureInfo("zh-cn"), FlowDirection.LeftToRight, typeface, 16, ScaleBrush);
                    drawingContext.DrawText(ft, new Point(drawPoint - ft.Width / 2, txtTopDistance));
                }
                drawPoint = drawPoint + tickSpacing;
            }
        }
    }
}
