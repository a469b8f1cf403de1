/*
 * Shows a floating label with the angle and length of a BaseLine. The label is an adorner on a
 * panel's adorner layer, so it is drawn above that panel's content. The constructor builds a
 * shadowed Border holding a TextBlock and attaches itself to the layer. LabelUpdate then moves the
 * label next to the mouse and rewrites its text, and Remove detaches it. Placement is done by
 * GetDesiredTransform, which appends a translation by the stored left and top each time the layer
 * updates the adorner; layout plays no part in it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public class DrawingLabel: Adorner
    {
        /// <summary>
        /// The Border built in the constructor is the adorner's single visual child, and
        /// GetVisualChild returns it for any index.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        private FontFamily labelFontFamily = new FontFamily("Microsoft YaHei");
        private double labelFontSize { get; set; } = 12;
        private Brush labelForeground = new SolidColorBrush(Color.FromRgb(94, 99, 107));
        private Brush labelBackground { get; set; } = Brushes.White;
        private Brush borderBrush = Brushes.LightGray;
        private Color borderColor = Colors.Black;
        private double borderThickness = 1.0;
        private BaseLine labelOfLine;
        private Border labelBorder;
        private TextBlock labelBlock;
        private double left;
        private double top;
        private double labelXOffset = 50;
        private double labelYOffset = 10;
        private double rectWidth = 180;
        private double rectHeight = 40;
        private double rectRadius = 2;
        private double blurRadius = 15;
        private double effectOpacity = 0.5;
        private double paddingHor = 5;
        private double paddingVer = 5;
        private bool bShowByEnd = true;

        /// <summary>
        /// Building the label also shows it. If adPanel already has an adorner layer above it, the
        /// label is added there at once; otherwise it is built but never attached.
        /// </summary>
        public DrawingLabel(BaseLine bl, Panel adPanel) : base(adPanel)
        {
            labelOfLine = bl;

            labelBorder = new Border();
            labelBorder.Background = Brushes.White;
            labelBorder.BorderBrush = Brushes.LightGray;
            labelBorder.BorderThickness = new Thickness(1);
            labelBorder.CornerRadius = new CornerRadius(2);

            labelBlock = new TextBlock();
            labelBlock.Margin = new Thickness(10);
            labelBlock.HorizontalAlignment = HorizontalAlignment.Center;
            labelBlock.VerticalAlignment = VerticalAlignment.Center;
            labelBlock.Foreground = labelForeground;
            labelBlock.FontSize = labelFontSize;

            labelBorder.Child = labelBlock;
            AddVisualChild(labelBorder);
            System.Windows.Media.Effects.DropShadowEffect border_shadow = new System.Windows.Media.Effects.DropShadowEffect();
            border_shadow.BlurRadius = 10;
            border_shadow.Color = System.Windows.Media.Colors.Black;
            border_shadow.Opacity = 0.15;
            border_shadow.ShadowDepth = 2;
            labelBorder.Effect = border_shadow;

            // These replace the field initializers, so the label sits 20 px right of the pointer
            // and 10 px below it.
            labelXOffset = 20;
            labelYOffset = 10;

            var adLayer = AdornerLayer.GetAdornerLayer(adPanel);
            if (adLayer != null)
                adLayer.Add(this);
        }

        /// <summary>
        /// Moves the label to the current mouse position plus the offsets and rewrites its text; a
        /// pointer at (100, 40) gives left 120 and top 50. The coordinates are taken relative to
        /// the window's content panel, but GetDesiredTransform applies them in the adorned panel's
        /// space.
        /// </summary>
        public void LabelUpdate(bool bIsEnd)
        {
            bShowByEnd = bIsEnd;
            var win = TalmeRen.Utilities.VisualHelper.FindParent<Window>(labelOfLine.LineCanvas);
            var pos = System.Windows.Input.Mouse.GetPosition(win.Content as Panel);

            left = pos.X + labelXOffset;
            top = pos.Y + labelYOffset;

            labelBlock.Text = BuildShowString();

            // The layer is the visual parent, null until the adorner has been added to it; calling
            // Update is what makes the layer re-query the transform with the new left and top.
            var adLayer = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (adLayer != null)
                adLayer.Update(this.AdornedElement);
        }

        /// <summary>
        /// Detaches the label from the adorner layer found for the window's content panel. That
        /// layer holds the label only when it is the same layer the constructor found for adPanel.
        /// </summary>
        public void Remove()
        {
            var win = TalmeRen.Utilities.VisualHelper.FindParent<Window>(labelOfLine.LineCanvas);
            var adLayer = AdornerLayer.GetAdornerLayer(win.Content as Panel);

            if (adLayer != null)
                adLayer.Remove(this);
        }

        /// <summary>
        /// The angle is written in full, while the length goes through Math.Round with its default
        /// round-half-to-even rule, so 99.6 shows as 100 and 2.5 shows as 2.
        /// </summary>
        private string BuildShowString()
        {
            double angle = labelOfLine.GetLineDegree();
            double lineLength = labelOfLine.LineLength;
            string showStr = "角度: " + angle.ToString() + "°  长度: " + Math.Round(lineLength, 0).ToString();
            return showStr;
        }

        private void SetLabelPos()
        {
            Canvas.SetLeft(labelBorder, labelOfLine.EndPoint.X + labelXOffset);
            Canvas.SetTop(labelBorder, labelOfLine.EndPoint.Y + labelYOffset);
        }

        protected override Visual GetVisualChild(int index)
        {
            return labelBorder;
        }

        /// <summary>
        /// The border is measured with the size the layer offers, and the adorner asks for exactly
        /// the border's desired size.
        /// </summary>
        protected override Size MeasureOverride(Size finalSize)
        {
            labelBorder.Measure(finalSize);
            return labelBorder.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The border is arranged at the adorner's origin; the real offset comes from the
            // translation in GetDesiredTransform.
            labelBorder.Arrange(new Rect(labelBorder.DesiredSize));
            return finalSize;
        }

        /// <summary>
        /// Keeps the layer's own transform for the adorned element and appends the translation by
        /// left and top, so the label follows each LabelUpdate once the layer calls this again.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(left, top));
            return result;
        }
    }
}
