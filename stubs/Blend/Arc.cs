// Stand-in for the Blend SDK's Microsoft.Expression.Shapes.Arc and Microsoft.Expression.Media.UnitType
// (not served by any registry here): the band of the ellipse of its box from StartAngle to EndAngle
// (degrees, 0 at the top, clockwise), ArcThickness wide in pixels or as a fraction of the radius.
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Expression.Media;

namespace Microsoft.Expression.Media
{
    public enum UnitType
    {
        Pixel,
        Percent
    }
}

namespace Microsoft.Expression.Shapes
{
    public class Arc : PrimitiveShape
    {
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, GeometryOptions));

        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(90d, GeometryOptions));

        public static readonly DependencyProperty ArcThicknessProperty =
            DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, GeometryOptions));

        public static readonly DependencyProperty ArcThicknessUnitProperty =
            DependencyProperty.Register("ArcThicknessUnit", typeof(UnitType), typeof(Arc), new FrameworkPropertyMetadata(UnitType.Pixel, GeometryOptions));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        public UnitType ArcThicknessUnit
        {
            get { return (UnitType)GetValue(ArcThicknessUnitProperty); }
            set { SetValue(ArcThicknessUnitProperty, value); }
        }

        protected override Geometry CreateGeometry(Rect bounds)
        {
            double rx = bounds.Width / 2, ry = bounds.Height / 2;
            var center = new Point(bounds.X + rx, bounds.Y + ry);
            double thickness = ArcThicknessUnit == UnitType.Percent ? ArcThickness * Math.Min(rx, ry) : ArcThickness;
            thickness = Math.Max(0, Math.Min(Math.Min(rx, ry), thickness));
            double sweep = EndAngle - StartAngle;

            if (Math.Abs(sweep) >= 360)
            {
                var ring = new GeometryGroup { FillRule = FillRule.EvenOdd };
                ring.Children.Add(new EllipseGeometry(center, rx, ry));
                if (thickness > 0)
                    ring.Children.Add(new EllipseGeometry(center, rx - thickness, ry - thickness));
                return ring;
            }

            var figure = new PathFigure { StartPoint = PointAt(center, rx, ry, StartAngle), IsFilled = thickness > 0 };
            figure.Segments.Add(ArcTo(center, rx, ry, EndAngle, sweep));
            if (thickness > 0)
            {
                double irx = rx - thickness, iry = ry - thickness;
                figure.Segments.Add(new LineSegment(PointAt(center, irx, iry, EndAngle), true));
                figure.Segments.Add(ArcTo(center, irx, iry, StartAngle, -sweep));
                figure.IsClosed = true;
            }
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }

        private static Point PointAt(Point center, double rx, double ry, double degrees)
        {
            double radians = (degrees - 90) * Math.PI / 180;
            return new Point(center.X + rx * Math.Cos(radians), center.Y + ry * Math.Sin(radians));
        }

        private static ArcSegment ArcTo(Point center, double rx, double ry, double toDegrees, double sweep)
        {
            return new ArcSegment(PointAt(center, rx, ry, toDegrees), new Size(Math.Max(0, rx), Math.Max(0, ry)), 0,
                Math.Abs(sweep) > 180, sweep >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true);
        }
    }
}
