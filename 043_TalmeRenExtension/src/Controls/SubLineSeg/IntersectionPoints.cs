/*
 * Marks a point on a canvas with a small red disk centered on it, whose size and border depend on
 * the point type. The point's coordinates are kept until the marker is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public class IntersectionPoints
    {
        private Point InterPoint;
        private Ellipse InterPointEllipse;
        private Canvas PointCanvas;
        // 正常交点的半径大小
        public double NormalPointThickness { get; set; } = 12;
        // 查找点的半径大小
        public double SearchPointThickness { get; set; } = 8;
        public double SearchInterPointThickness { get; set; } = 14;
        public Brush PointFillBrush { get; set; } = Brushes.Red;
        public Brush PointBorderBrush { get; set; } = new SolidColorBrush(Color.FromArgb(0xFF, 94, 99, 107));
        public double PointStrokeThickness { get; set; } = 1d;

        /// <summary>
        /// The ellipse is built from the property values at construction, so changing the size or
        /// brush properties later, even through an object initializer, does not alter it. Normal
        /// points get a 12 px disk, search points an 8 px disk with a 1 px border, and
        /// intersection-type points a 14 px disk.
        /// </summary>
        public IntersectionPoints(Point p, Canvas canvas, PointType pType = PointType.NORMAL_TYPE)
        {
            this.InterPoint = p;
            this.PointCanvas = canvas;
            InterPointEllipse = new Ellipse();
            InterPointEllipse.Name = "interse";

            InterPointEllipse.Fill = PointFillBrush;
            double pointThickness = NormalPointThickness;
            if (pType == PointType.SEARCH_TYPE)
            {
                InterPointEllipse.Stroke = PointBorderBrush;
                InterPointEllipse.StrokeThickness = PointStrokeThickness;
                pointThickness = SearchPointThickness;
            }
            else if (pType == PointType.INTER_TYPE)
            {
                pointThickness = SearchInterPointThickness;
            }
            InterPointEllipse.Width = pointThickness;
            InterPointEllipse.Height = pointThickness;
            // The marker takes no keyboard focus and is disabled for input.
            InterPointEllipse.Focusable = false;
            InterPointEllipse.IsEnabled = false;

            // Offsetting by half the diameter centers the disk on p; for a normal point at (100,
            // 50), the ellipse's corner is at (94, 44).
            Canvas.SetLeft(InterPointEllipse, p.X - pointThickness / 2);
            Canvas.SetTop(InterPointEllipse, p.Y - pointThickness / 2);

            PointCanvas.Children.Add(InterPointEllipse);
        }

        /// <summary>
        /// After removal, the stored point becomes NaN in both coordinates, which GetPointVal then
        /// returns. If the marker is already off the canvas, nothing changes.
        /// </summary>
        public void RemovePoint()
        {
            if (PointCanvas.Children.Contains(InterPointEllipse))
            {
                PointCanvas.Children.Remove(InterPointEllipse);
                InterPoint = new Point(double.NaN, double.NaN);
            }
        }

        public Point GetPointVal()
        {
            return InterPoint;
        }

    }
}
