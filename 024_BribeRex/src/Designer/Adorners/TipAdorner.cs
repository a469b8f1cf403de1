/*
 * Shows a floating tip box next to an adorned element: white, lightly bordered, rounded and
 * shadowed, with a TextBlock inside. Update sets the text and the position. The position setters
 * store the point plus fixed offsets and ask the adorner layer to refresh, which re-reads
 * GetDesiredTransform. The box is the only visual child. It is measured and arranged at the origin
 * and moved into place by a translation.
 */
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace BribeRex.Designer.Adorners
{
    public class TipAdorner : Adorner
    {
        #region Creation
        /// <summary>
        /// These hold the final translation, with XOffset and YOffset already added.
        /// </summary>
        double left;
        double top;

        TextBlock textBlock;
        /// <summary>
        /// Initializes a new instance of the TipAdorner class.
        /// </summary>
        /// <param name="adornedElement">Element to be adorned.</param>
        public TipAdorner(UIElement adornedElement) : base(adornedElement)
        {
            Border border = new Border();
            border.Background = Brushes.White;
            border.BorderBrush = Brushes.LightGray;
            border.BorderThickness = new Thickness(1);
            border.CornerRadius = new CornerRadius(2);
            textBlock = new TextBlock();
            textBlock.Margin = new Thickness(10);
            textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            textBlock.Foreground = ColorHelper.ConvertToSolidColorBrush("#5e636b");
            textBlock.FontSize = 12;
            border.Child = textBlock;
            DropShadowEffect shadowEffect = new DropShadowEffect();
            shadowEffect.BlurRadius = 10;
            shadowEffect.Color = Colors.Black;
            shadowEffect.Opacity = 0.15;
            shadowEffect.ShadowDepth = 2;
            border.Effect = shadowEffect;
            // The offsets are set here, before any Update call, because the position setters add
            // them at assignment time.
            XOffset = 20;
            YOffset = 10;
            TipsElement = border;
            AddVisualChild(TipsElement);
        }

        public void Update(System.Windows.Point point, string content)
        {
            // Assigning the point runs the setters. For example, (100,50) gives left 120 and top
            // 60.
            LeftOffset = point.X;
            TopOffset = point.Y;
            textBlock.Text = content;
        }
        #endregion

        #region Offset
        void UpdatePosition()
        {
            // If the adorner is not yet in a layer, only the stored fields change; the layer
            // applies them when it next queries the transform.
            AdornerLayer adornerLayer = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (adornerLayer != null)
            {
                adornerLayer.Update(AdornedElement);
            }
        }

        /// <summary>
        /// The getter returns the stored value including XOffset. Assigning a read value back adds
        /// the offset again, so 120 becomes 140.
        /// </summary>
        public double LeftOffset
        {
            get { return left; }
            set
            {
                left = value + XOffset;
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return top; }
            set
            {
                top = value + YOffset;
                UpdatePosition();
            }
        }
        #endregion

        #region Visual Tree & Rendering

        protected UIElement TipsElement;

        protected double XOffset;
        protected double YOffset;

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return TipsElement;
        }

        protected override Size MeasureOverride(Size finalSize)
        {
            // The tip is measured with the available size, and its desired size becomes the
            // adorner's size.
            TipsElement.Measure(finalSize);
            return TipsElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The tip is arranged at the origin; its placement comes from the translation below.
            TipsElement.Arrange(new Rect(TipsElement.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation uses the offset-adjusted left and top, not the raw point.
            result.Children.Add(new TranslateTransform(this.left, this.top));
            return result;
        }
        #endregion
    }
}
