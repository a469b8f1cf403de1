/*
 * Draws a tick scale along either the bottom or the left edge of a triangle ruler, with a tick
 * every 4 pixels, longer ticks at every fifth and tenth, and a number at every tenth tick after
 * the first. The tick count depends on the ruler kind, read from a UcTriangleRuler DataContext,
 * and on which edge flag is set; if both flags are true, the bottom edge wins. Only
 * HorizontalScale triggers a redraw when it changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.RulerGauge.Controls
{
    public class TriangleRulerScale : Shape
    {
        /// <summary>
        /// Filled on the first render that has a DataContext; the two kind flags are copied then
        /// and not read again.
        /// </summary>
        private UcTriangleRuler ucTriangleRuler;
        bool Is45TriangleRuler;
        bool Is30TriangleRuler;

        /// <summary>
        /// 水平长度，用于计算水平刻度的长度
        /// </summary>
        public double HorizontalScale
        {
            get { return (double)GetValue(HorizontalScaleProperty); }
            set { SetValue(HorizontalScaleProperty, value); }
        }

        /// <summary>
        /// Default 0; its callback invalidates the visual. It sets the tick count only for the
        /// bottom edge of the 30-degree ruler.
        /// </summary>
        public static readonly DependencyProperty HorizontalScaleProperty =
            DependencyProperty.Register("HorizontalScale", typeof(double), typeof(TriangleRulerScale), 
                new PropertyMetadata(0d, new PropertyChangedCallback(ScalePropertyChangedCallback)));


        /// <summary>
        /// 垂直方向的长度，用于计算垂直刻度的长度
        /// </summary>        
        public double VerticalAlignmentScale
        {
            get { return (double)GetValue(VerticalAlignmentScaleProperty); }
            set { SetValue(VerticalAlignmentScaleProperty, value); }
        }

        /// <summary>
        /// Gives the y of the bottom edge and the base for left-edge ticks, and the tick count in
        /// the other cases; it has no change callback.
        /// </summary>
        public static readonly DependencyProperty VerticalAlignmentScaleProperty =
            DependencyProperty.Register("VerticalAlignmentScale", typeof(double), typeof(TriangleRulerScale), new PropertyMetadata(0d));

        public bool BoolDrawBottomScale
        {
            get { return (bool)GetValue(BoolDrawBottomScaleProperty); }
            set { SetValue(BoolDrawBottomScaleProperty, value); }
        }

        /// <summary>
        /// Both edge flags default to false; with neither set, nothing is drawn.
        /// </summary>
        public static readonly DependencyProperty BoolDrawBottomScaleProperty =
            DependencyProperty.Register("BoolDrawBottomScale", typeof(bool), typeof(TriangleRulerScale), new PropertyMetadata());


        public bool BoolDrawLeftScale
        {
            get { return (bool)GetValue(BoolDrawLeftScaleProperty); }
            set { SetValue(BoolDrawLeftScaleProperty, value); }
        }

        public static readonly DependencyProperty BoolDrawLeftScaleProperty =
            DependencyProperty.Register("BoolDrawLeftScale", typeof(bool), typeof(TriangleRulerScale), new PropertyMetadata());


        /// <summary>
        /// Brush for both the ticks and the labels; it has no default.
        /// </summary>
        public Brush TriangleRulerScaleBrush
        {
            get { return (Brush)GetValue(TriangleRulerScaleBrushProperty); }
            set { SetValue(TriangleRulerScaleBrushProperty, value); }
        }

        public static readonly DependencyProperty TriangleRulerScaleBrushProperty =
            DependencyProperty.Register("TriangleRulerScaleBrush", typeof(Brush), typeof(TriangleRulerScale), new PropertyMetadata());

        public virtual void DrawGeometry(StreamGeometryContext context)
        {

        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry() { FillRule = FillRule.Nonzero };

                using (var context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static void ScalePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as TriangleRulerScale).InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (ucTriangleRuler == null && DataContext != null)
            {
                ucTriangleRuler = (UcTriangleRuler)DataContext;
                Is45TriangleRuler = ucTriangleRuler.Is45TriangleRuler;
                Is30TriangleRuler = ucTriangleRuler.Is30TriangleRuler;
            }


            // Keeps its last value between ticks, but it is only drawn on the tick where it was
            // just set.
            int labelNumber = 0;
            // Ticks are 4 pixels apart, and bottom ticks start 24 pixels from the left.
            int intervalPX = 4;
            double startLeft = 24;
            int tickCount = 0;


            if (Is45TriangleRuler)
            {
                // E.g. a 45-degree ruler with VerticalAlignmentScale 470 gives (470 − 70) / 4 =
                // 100, so ticks 0 to 100 are drawn. If neither kind flag is set, the count stays 0
                // and only Range 0 is drawn.
                tickCount = (int)(VerticalAlignmentScale - (10 + 20 + 40)) / intervalPX;
            }
            else if (Is30TriangleRuler)
            {
                if (BoolDrawBottomScale)
                {
                    // Subtracts 90 in total, e.g. HorizontalScale 490 gives 100 ticks.
                    tickCount = (int)(HorizontalScale - (10 + 20 + 40 + 4) - 8 - 8) / intervalPX;
                }
                else if (BoolDrawLeftScale)
                {
                    tickCount = (int)(VerticalAlignmentScale - (10 + 20 + 40)) / intervalPX;
                }
            }


            for (int Range = 0; Range <= tickCount; Range++)
            {

                // Length is 10 by default, 15 at odd multiples of 5 and 20 at multiples of 10. For
                // example, Range 5 gets 15, and Range 10 gets 20 with label 1.
                var varLen = 10;
                if (Range % 5 == 0)
                {
                    if (Range % 2 == 1)
                    {
                        varLen = 15;
                    }
                    else
                    {
                        varLen = 20;
                    }

                    if (Range % 10 == 0)
                    {
                        labelNumber = Range / 10;
                    }
                }

                double varTop = varLen;
                // Bottom ticks rise from the bottom edge, so their top is VerticalAlignmentScale
                // minus the tick length.
                if (BoolDrawBottomScale)
                {
                    if (varLen == 10)
                    {
                        varTop = VerticalAlignmentScale - 10;
                    }
                    else if (varLen == 20)
                    {
                        varTop = VerticalAlignmentScale - 20;
                    }
                    else if (varLen == 15)
                    {
                        varTop = VerticalAlignmentScale - 15;
                    }
                }
                else if (BoolDrawLeftScale)
                {
                    // Left ticks stack upward 4 pixels apart from 20 pixels above the bottom. For
                    // example, height 470 puts Range 0 at 450 and Range 100 at 50.
                    varTop = VerticalAlignmentScale - intervalPX * Range - 20;
                }


                var lSegment = new PathSegmentCollection();
                lSegment.Add(new LineSegment(new Point(startLeft, varTop), false));
                var pF = new PathFigure(new Point(startLeft, VerticalAlignmentScale), lSegment, true);

                PathGeometry pGeometry = new PathGeometry();
                pGeometry.Figures.Add(pF);

                // Range 0 gets a long tick but no number because its label value is 0.
                if (varLen == 20 && labelNumber != 0)
                {
                    var typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                    var ft = new FormattedText(labelNumber.ToString(), new System.Globalization.CultureInfo("zh-cn"), FlowDirection.LeftToRight, typeface, 16, TriangleRulerScaleBrush);
                    if (BoolDrawLeftScale)
                    {
                        // On the left edge, the number sits 8 pixels right of the tick end and is
                        // raised 8 pixels.
                        drawingContext.DrawText(ft, new Point(varLen + 8, varTop - 8));
                    }
                    else if (BoolDrawBottomScale)
                    {
                        // On the bottom edge, the number is centered on the tick with its top 40
                        // pixels above the edge.
                        double lTopValue = varLen + 16 + intervalPX;
                        drawingContext.DrawText(ft, new Point(startLeft - ft.Width / 2, VerticalAlignmentScale - lTopValue));
                    }
                }

                if (BoolDrawBottomScale)
                {
                    // Draws a 2-pixel line from 1 pixel above the bottom edge, then moves right to
                    // the next tick position.
                    drawingContext.DrawLine(new Pen(TriangleRulerScaleBrush, 2), new Point(startLeft, VerticalAlignmentScale - 1), new Point(startLeft, varTop));
                    startLeft += intervalPX;
                }
                else if (BoolDrawLeftScale)
                {
                    // On the left edge, draws a horizontal line from x = 1 out to the tick length.
                    drawingContext.DrawLine(new Pen(TriangleRulerScaleBrush, 2), new Point(1, varTop), new Point(varLen, varTop));
                }
            }
        }
    }
}
