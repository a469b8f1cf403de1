/*
 * Any change to the source, the shape or a ratio redraws the control, because every property is
 * registered with AffectsRender. OnRender then builds a new image brush whose viewbox is the clip
 * rectangle, and fills the control's render bounds with it as an ellipse or a rectangle. With the
 * defaults (rectangle, and ratios 0, 0, 1, 1) the whole image is drawn in a rectangle, and nothing
 * is drawn while Source is null.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using TalmeRen.Enumerates;

namespace TalmeRen.ImageEditor
{
    /// <summary>
    /// Shows the part of the image that the clip ratios select, stretched over the whole control
    /// and cut to the clipping shape. The image is the ImageSource of the data context (the
    /// picture element); the ratios are fractions of the whole image, so 0, 0, 1, 1 shows all of
    /// it.
    /// </summary>
    public class ClippingImage : FrameworkElement
    {
        /// <summary>
        /// Filled by the binding set in the constructor rather than assigned by callers.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(ClippingImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SwClippingShapeProperty =
            DependencyProperty.Register("SwClippingShape", typeof(SWClippingShape), typeof(ClippingImage), new FrameworkPropertyMetadata(SWClippingShape.Rectangle, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ClipXRatioProperty =
            DependencyProperty.Register("ClipXRatio", typeof(double), typeof(ClippingImage), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ClipYRatioProperty =
            DependencyProperty.Register("ClipYRatio", typeof(double), typeof(ClippingImage), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ClipWidthRatioProperty =
            DependencyProperty.Register("ClipWidthRatio", typeof(double), typeof(ClippingImage), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ClipHeightRatioProperty =
            DependencyProperty.Register("ClipHeightRatio", typeof(double), typeof(ClippingImage), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public SWClippingShape SwClippingShape
        {
            get { return (SWClippingShape)GetValue(SwClippingShapeProperty); }
            set { SetValue(SwClippingShapeProperty, value); }
        }

        public double ClipXRatio
        {
            get { return (double)GetValue(ClipXRatioProperty); }
            set { SetValue(ClipXRatioProperty, value); }
        }

        public double ClipYRatio
        {
            get { return (double)GetValue(ClipYRatioProperty); }
            set { SetValue(ClipYRatioProperty, value); }
        }

        public double ClipWidthRatio
        {
            get { return (double)GetValue(ClipWidthRatioProperty); }
            set { SetValue(ClipWidthRatioProperty, value); }
        }

        public double ClipHeightRatio
        {
            get { return (double)GetValue(ClipHeightRatioProperty); }
            set { SetValue(ClipHeightRatioProperty, value); }
        }

        public ClippingImage()
        {
            // The binding path is resolved against the DataContext, so the image follows whatever
            // data context is set or inherited. Setting Source directly would replace this binding
            // with a local value.
            SetBinding(SourceProperty, new Binding("ImageSource"));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Source == null)
            {
                return;
            }
            // The viewbox is in fractions of the image. Example: ratios 0.25, 0, 0.5, 1 on an
            // image 400 wide take x from 100 to 300, and Fill stretches that strip over the full
            // render width, so a control of a different aspect distorts it.
            ImageBrush brush = new ImageBrush(Source)
            {
                Viewbox = new Rect(ClipXRatio, ClipYRatio, ClipWidthRatio, ClipHeightRatio),
                ViewboxUnits = BrushMappingMode.RelativeToBoundingBox,
                Stretch = Stretch.Fill
            };
            // The bounds start at 0, 0 with the render size, so the shape covers the control's own
            // area.
            Rect bounds = new Rect(RenderSize);
            if (SwClippingShape == SWClippingShape.Ellipse)
            {
                // The ellipse is centred with radii of half the width and half the height, so it
                // touches all four edges.
                drawingContext.DrawEllipse(brush, null, new Point(bounds.Width / 2, bounds.Height / 2), bounds.Width / 2, bounds.Height / 2);
            }
            else
            {
                // Any shape other than Ellipse is drawn as a rectangle.
                drawingContext.DrawRectangle(brush, null, bounds);
            }
        }
    }
}
