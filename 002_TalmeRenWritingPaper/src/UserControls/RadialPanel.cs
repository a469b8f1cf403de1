/*
 * Lays its children out evenly around an ellipse and turns each one to follow its angle. Children
 * are measured at their natural size. Arrange places child i at i × 360/n degrees counterclockwise
 * from the right, on an ellipse centred in the panel whose radii are the panel's width and height
 * divided by 2.4.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.WritingPaper.UserControls
{
    public class RadialPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement element in Children)
            {
                element.Measure(
                    new Size(double.PositiveInfinity, double.PositiveInfinity)
                    );
            }

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (Children.Count == 0)
            {
                return finalSize;
            }

            double angle = 0;
            // With 4 children in a 240×120 panel, the step is 90° and the radii are 100 and 50.
            // The second child is centred 50 above the panel centre (cos 90° = 0, -sin 90° = -1)
            // and rotated by -90°.
            double step = Math.PI * 2 / Children.Count;
            double radiusX = finalSize.Width / 2.4;
            double radiusY = finalSize.Height / 2.4;

            int nIndex = 0;
            double deltaAngle = 360.0 / Children.Count;
            double currentAngle = 0;

            foreach (UIElement element in Children)
            {
                currentAngle = deltaAngle * nIndex++;
                double xOffset = element.DesiredSize.Width / 2;
                double yOffset = element.DesiredSize.Height / 2;

                RotateTransform transform = new RotateTransform();
                transform.CenterX = xOffset;
                transform.CenterY = yOffset;
                // The negative angle turns the child counterclockwise about its own centre,
                // matching the counterclockwise placement computed from angle.
                transform.Angle = -currentAngle;
                element.RenderTransform = transform;

                Point pos = new Point(Math.Cos(angle) * radiusX, -Math.Sin(angle) * radiusY);
                Point newPos = new Point(
                    finalSize.Width / 2 + pos.X - element.DesiredSize.Width / 2,
                    finalSize.Height / 2 + pos.Y - element.DesiredSize.Height / 2
                    );

                element.Arrange(new Rect(newPos.X,
                    newPos.Y,
                    element.DesiredSize.Width,
                    element.DesiredSize.Height
                    ));

                angle += step;
            }
            return finalSize;
        }
    }
}
