// Stand-in for the Blend SDK's Microsoft.Expression.Shapes.RegularPolygon (not served by any registry here):
// PointCount corners on the ellipse of its box, starting at the top; an InnerRadius below 1 puts a corner
// at that fraction of the radius between each two, which makes a star.
using System;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Expression.Shapes
{
    public class RegularPolygon : PrimitiveShape
    {
        public static readonly DependencyProperty PointCountProperty =
            DependencyProperty.Register("PointCount", typeof(double), typeof(RegularPolygon), new FrameworkPropertyMetadata(6d, GeometryOptions));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(RegularPolygon), new FrameworkPropertyMetadata(1d, GeometryOptions));

        public double PointCount
        {
            get { return (double)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry CreateGeometry(Rect bounds)
        {
            int count = Math.Max(3, (int)Math.Round(PointCount));
            double inner = Math.Max(0, Math.Min(1, InnerRadius));
            bool star = inner < 1;
            int corners = star ? count * 2 : count;
            var center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

            var figure = new PathFigure { IsClosed = true, IsFilled = true };
            for (int i = 0; i < corners; i++)
            {
                double scale = star && i % 2 == 1 ? inner : 1;
                double angle = -Math.PI / 2 + 2 * Math.PI * i / corners;
                var corner = new Point(center.X + Math.Cos(angle) * bounds.Width / 2 * scale,
                                       center.Y + Math.Sin(angle) * bounds.Height / 2 * scale);
                if (i == 0)
                    figure.StartPoint = corner;
                else
                    figure.Segments.Add(new LineSegment(corner, true));
            }
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
    }
}
