/*
 * Draws a half-circle protractor scale. OnRender paints 181 one-degree ticks along the arc, plus a
 * faint radial line at every tenth degree. A static change callback places rotated degree labels
 * on a separate Canvas that is held in Tag. Both use the same geometry: the center sits at
 * (HorizontalProtractorScale/2, HorizontalProtractorScale/2), and angle i maps to the center minus
 * r times (cos i, sin i). So 0 lies at the left end, 90 at the top and 180 at the right. Labels
 * are created once per ten-degree step, cached in dicScaleText and only moved on later calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.RulerGauge.Controls
{
    public class ProtractorScale : Shape
    {
        /// <summary>
        /// 半圆刻度长度
        /// </summary>
        public double HorizontalProtractorScale
        {
            get { return (double)GetValue(HorizontalProtractorScaleProperty); }
            set { SetValue(HorizontalProtractorScaleProperty, value); }
        }

        /// <summary>
        /// Defaults to 600 and is the only one of the three properties with a change callback, so
        /// labels are placed or moved only when this value changes. Because the callback fires only
        /// on a change of value, nothing is placed until the property is set to something other
        /// than its current value.
        /// </summary>
        public static readonly DependencyProperty HorizontalProtractorScaleProperty =
            DependencyProperty.Register("HorizontalProtractorScale", typeof(double), typeof(ProtractorScale),
                    new PropertyMetadata(600d, new PropertyChangedCallback(ProtractorScalePropertyChangedCallback)));

        ///<param name="ProtractorScaleTrans">100/量角器缩放比</param>   

        public double ProtractorScaleTrans
        {
            get { return (double)GetValue(pScaleTransProperty); }
            set { SetValue(pScaleTransProperty, value); }
        }

        /// <summary>
        /// Defaults to 1 and only values above 1 have an effect: both drawing paths shift every
        /// point up and left by ProtractorRadius × (value − 1). For example, 1.5 with radius 300
        /// moves everything by 150 pixels.
        /// </summary>
        public static readonly DependencyProperty pScaleTransProperty =
            DependencyProperty.Register("ProtractorScaleTrans", typeof(double), typeof(ProtractorScale),
                    new PropertyMetadata(1d));

        /// <summary>
        /// 半径
        /// </summary>
        public double ProtractorRadius
        {
            get { return (double)GetValue(ProtractorRadiusProperty); }
            set { SetValue(ProtractorRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to 300 and is used only as the multiplier for that shift, not as the arc
        /// radius, which comes from HorizontalProtractorScale / 2.
        /// </summary>
        public static readonly DependencyProperty ProtractorRadiusProperty =
            DependencyProperty.Register("ProtractorRadius", typeof(double), typeof(ProtractorScale),
                    new PropertyMetadata(300d));


        /// <summary>
        /// Maps each multiple of ten from 0 to 180 to its two labels: [0] is the outer reading i
        /// and [1] the inner reading 180 − i. Repeated callbacks therefore reuse and move the same
        /// TextBlocks instead of adding more to the Canvas.
        /// </summary>
        Dictionary<int, List<System.Windows.Controls.TextBlock>> dicScaleText = new Dictionary<int, List<System.Windows.Controls.TextBlock>>();
        /// <summary>
        /// 属性值更改时
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="e"></param>
        public static void ProtractorScalePropertyChangedCallback(DependencyObject dependencyObject,
                            DependencyPropertyChangedEventArgs e)
        {
            var ProtractorScale = dependencyObject as ProtractorScale;

            //量角器绘制文本
            if (ProtractorScale.Tag is System.Windows.Controls.Canvas)
            {
                var canvasRoot = (System.Windows.Controls.Canvas)ProtractorScale.Tag;

                // Half the scale length is both the arc radius and the x and y of the center, e.g.
                // 600 gives radius 300 centered at (300, 300).
                double protractorwidth = ProtractorScale.HorizontalProtractorScale / 2;
                double ltrans = 0;
                if (ProtractorScale.ProtractorScaleTrans > 1)
                {
                    ltrans = ProtractorScale.ProtractorScaleTrans - 1;
                }

                System.Windows.Controls.TextBlock textblock = null;
                System.Windows.Controls.TextBlock textblock1 = null;
                for (int i = 0; i <= 180; i++)
                {
                    System.Windows.Point p = new Point();
                    // Only every tenth degree gets labels, 19 positions in all.
                    if (i % 10 == 0)
                    {
                        double m_strx = Math.Cos(i * Math.PI / 180);
                        double m_stry = Math.Sin(i * Math.PI / 180);

                        if (ProtractorScale.dicScaleText.ContainsKey(i))
                        {
                            textblock = ProtractorScale.dicScaleText[i][0];
                            textblock1 = ProtractorScale.dicScaleText[i][1];
                        }
                        else
                        {
                            // A new outer label is 30×40 with hit testing off, its brush from the
                            // C1_Brush resource and 18 pixels of top padding.
                            textblock = new System.Windows.Controls.TextBlock();
                            textblock.IsHitTestVisible = false;
                            textblock.FontSize = 12;
                            textblock.Width = 30;
                            textblock.Height = 40;
                            textblock.Foreground = (System.Windows.Media.Brush)ProtractorScale.TryFindResource("C1_Brush");
                            textblock.TextAlignment = TextAlignment.Center;
                            textblock.Padding = new System.Windows.Thickness(0, 14 + 4, 0, 0);
                            textblock.Text = (i).ToString();

                            // The inner label starts as a XAML round-trip copy of the outer one,
                            // so it keeps its size, brush and alignment. It then gets a larger
                            // font, less padding and the complementary reading.
                            textblock1 = ProtractorScale.DeepCopy(textblock);
                            textblock1.FontSize = 14;
                            textblock1.Padding = new System.Windows.Thickness(0, 14 + 2, 0, 0);
                            textblock1.Text = (180 - i).ToString();

                            List<System.Windows.Controls.TextBlock> listblock = new List<System.Windows.Controls.TextBlock>();
                            listblock.Add(textblock);
                            listblock.Add(textblock1);
                            ProtractorScale.dicScaleText.Add(i, listblock);
                            // Both blocks are added to the Canvas only when first created.
                            canvasRoot.Children.Add(textblock);
                            canvasRoot.Children.Add(textblock1);
                        }
                        // Outer labels sit 60 pixels inside the arc. At the default size, i = 0
                        // gives the point (300 − 240, 300) = (60, 300), so Left is 45 and Top is
                        // 280 once the 30×40 block is centered on it.
                        double width = 60;
                        p.X = (int)(protractorwidth - (protractorwidth - width) * m_strx - ProtractorScale.ProtractorRadius * ltrans);
                        p.Y = (int)(protractorwidth - (protractorwidth - width) * m_stry - ProtractorScale.ProtractorRadius * ltrans);

                        var left = p.X - textblock.Width / 2;
                        var top = p.Y - textblock.Height / 2;
                        // The outer label reading 180 belongs to i = 180, the right end, and is
                        // lifted 8 pixels more than the others.
                        if (textblock.Text.ToString() != "180")
                        {
                            textblock.SetValue(System.Windows.Controls.Canvas.LeftProperty, left);
                            textblock.SetValue(System.Windows.Controls.Canvas.TopProperty, top);
                        }
                        else
                        {
                            textblock.SetValue(System.Windows.Controls.Canvas.LeftProperty, left);
                            textblock.SetValue(System.Windows.Controls.Canvas.TopProperty, top - 8);
                        }
                        // Rotating by i − 90 around the block's center turns each label along its
                        // radius: 0 at the top, −90 at the left end and +90 at the right end.
                        textblock.RenderTransform = new RotateTransform(i - 90, textblock.Width / 2, textblock.Height / 2);

                        // Inner labels sit 25 pixels inside the arc, e.g. i = 0 at the default
                        // size gives (25, 300); the inner label reading 180 is the one at i = 0.
                        width = 25;
                        p.X = (int)(protractorwidth - (protractorwidth - width) * m_strx - ProtractorScale.ProtractorRadius * ltrans);
                        p.Y = (int)(protractorwidth - (protractorwidth - width) * m_stry - ProtractorScale.ProtractorRadius * ltrans);
                        left = p.X - textblock1.Width / 2;
                        top = p.Y - textblock1.Height / 2;

                        if (textblock1.Text.ToString() != "180")
                        {
                            textblock1.SetValue(System.Windows.Controls.Canvas.LeftProperty, left);
                            textblock1.SetValue(System.Windows.Controls.Canvas.TopProperty, top);
                        }
                        else
                        {
                            textblock1.SetValue(System.Windows.Controls.Canvas.LeftProperty, left);
                            textblock1.SetValue(System.Windows.Controls.Canvas.TopProperty, top - 8);
                        }
                        textblock1.RenderTransform = new RotateTransform(i - 90, textblock1.Width / 2, textblock1.Height / 2);
                    }
                }
            }
            // Runs whether or not a Canvas was found, so the ticks are redrawn after every change.
            ProtractorScale.InvalidateVisual();
        }

        /// <summary>
        /// Clones by writing the object as XAML into memory and parsing it back, so only what
        /// XamlWriter can serialize carries over; the result must be castable to T.
        /// </summary>
        private T DeepCopy<T>(T obj)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Windows.Markup.XamlWriter.Save(obj, stream);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return (T)System.Windows.Markup.XamlReader.Load(stream);
        }

        /// <summary>
        /// Hook through which a subclass can fill DefiningGeometry; the empty body here leaves the
        /// geometry empty.
        /// </summary>
        public virtual void DrawGeometry(StreamGeometryContext context)
        {

        }

        /// <summary>
        /// Gets a Geometry that defines the shape. 
        /// If the property hasn't been set, it's an empty PathGeometry.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The stream is filled by DrawGeometry and frozen before it is returned.
                var geometry = new StreamGeometry() { FillRule = FillRule.Nonzero };

                using (var context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Does not call base.OnRender, so no Fill or Stroke of DefiningGeometry is painted; every
        /// visible tick comes from this method.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            double protractorwidth = HorizontalProtractorScale / 2;
            double ltrans = 0;
            if (ProtractorScaleTrans > 1)
            {
                ltrans = ProtractorScaleTrans - 1;
            }

            Point p1 = new Point();
            Point p2 = new Point();

            var brush = (Brush)TryFindResource("C1_Brush");

            //文字中间竖着线
            SolidColorBrush p2brush = new System.Windows.Media.SolidColorBrush();
            p2brush.Color = (Color)TryFindResource("C1_Color");
            p2brush.Opacity = 0.6;

            // One tick per degree, 181 in all.
            for (int i = 0; i <= 180; i++)
            {
                double m_strx = Math.Cos(i * Math.PI / 180);
                double m_stry = Math.Sin(i * Math.PI / 180);
                // The inner end lies at radius protractorwidth − 20 and the outer end p1 on the
                // arc, so ten-degree ticks are 20 pixels long. Here (int) truncates before the
                // shift is subtracted.
                p2.X = (int)(protractorwidth - (protractorwidth - 20) * m_strx) - ProtractorRadius * ltrans;
                p2.Y = (int)(protractorwidth - (protractorwidth - 20) * m_stry) - ProtractorRadius * ltrans;

                p1.X = (int)(protractorwidth - protractorwidth * m_strx) - ProtractorRadius * ltrans;
                p1.Y = (int)(protractorwidth - protractorwidth * m_stry) - ProtractorRadius * ltrans;
                if (i % 10 != 0)
                {
                    // For the other degrees, the inner end is replaced by the point GetPointInLine
                    // returns for the outer end, the 20-pixel end and 10.
                    p2 = TalmeRen.Utilities.MathHelper.GetPointInLine(p1.X, p1.Y, p2.X, p2.Y, 10);
                }

                drawingContext.DrawLine(new Pen(brush, 1), p1, p2);


                if (i % 10 == 0)
                {
                    // The faint line runs from 80 pixels inside the arc in to 50 pixels from the
                    // center, i.e. radii 220 to 50 at the default size, inside both label rings at
                    // radii 240 and 275.
                    var left = protractorwidth - 50 - 30;
                    var len = 50;

                    p2.X = (int)(protractorwidth - (len) * m_strx) - ProtractorRadius * ltrans;
                    p2.Y = (int)(protractorwidth - (len) * m_stry) - ProtractorRadius * ltrans;

                    p1.X = (int)(protractorwidth - (left) * m_strx) - ProtractorRadius * ltrans;
                    p1.Y = (int)(protractorwidth - (left) * m_stry) - ProtractorRadius * ltrans;
                    drawingContext.DrawLine(new Pen(p2brush, 1), p1, p2);
                }
            }
        }
    }
}
