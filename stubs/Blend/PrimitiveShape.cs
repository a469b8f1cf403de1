// Stand-in for the Blend SDK's shape base (Microsoft.Expression.Shapes, not served by any registry here):
// a Shape whose outline is built for the size it is arranged to, inset by half the stroke.
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Shapes
{
    public abstract class PrimitiveShape : Shape
    {
        protected const FrameworkPropertyMetadataOptions GeometryOptions =
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender;

        private Geometry geometry = Geometry.Empty;

        protected override Geometry DefiningGeometry
        {
            get { return geometry; }
        }

        /// <summary>Builds the outline inside the given box.</summary>
        protected abstract Geometry CreateGeometry(Rect bounds);

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double inset = double.IsNaN(StrokeThickness) || Stroke == null ? 0 : StrokeThickness / 2;
            var bounds = new Rect(inset, inset, System.Math.Max(0, finalSize.Width - 2 * inset), System.Math.Max(0, finalSize.Height - 2 * inset));
            geometry = bounds.Width > 0 && bounds.Height > 0 ? CreateGeometry(bounds) : Geometry.Empty;
            return base.ArrangeOverride(finalSize);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == StrokeThicknessProperty || e.Property == StrokeProperty)
                InvalidateArrange();
        }
    }
}
