/*
 * Draws and tracks one angle on a WPF Canvas, formed by three points with pTop as the vertex. The
 * constructor computes the degree and rounds it to a whole number. When a canvas is given, it also
 * adds a marker path (a small square at exactly 90, an arc otherwise) and a degree label. The
 * marker shows a dashed highlight on hover. A click or touch toggles it between marked (drawn in
 * the line brush, label visible) and unmarked (transparent, label collapsed), and each such toggle
 * is reported through OnAngleMarked. Visuals exist only on instances built with a canvas; the
 * points, degree and IsMarked are what JSON keeps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public class Angle
    {
        public Point pLeft { get; set; }
        public Point pTop { get; set; }
        public Point pRight { get; set; }
        /// <summary>
        /// Whole degrees after rounding in the constructor; it also selects the marker shape, the
        /// marker radius and the label distance.
        /// </summary>
        public double angleDegree { get; set; }

        /// <summary>
        /// Excluded from JSON along with angleidx and OnAngleMarked, so a deserialized angle
        /// carries no index, count or handler; Remove resets this count to 0.
        /// </summary>
        [JsonIgnore]
        public int UsedCount { get; set; } = 0;

        [JsonIgnore]
        public int angleidx { get; set; }

        private double AngleLineThickness = 1;
        /// <summary>
        /// Hover colors: an opaque green stroke and a fill at alpha 179 of 255, about 70 percent
        /// opaque.
        /// </summary>
        private Brush AngleLineFocusBrush = new SolidColorBrush(Color.FromArgb(255, 44, 139, 67));
        private Brush AngleFillFocusBrush = new SolidColorBrush(Color.FromArgb(179, 135, 206, 152));
        /// <summary>
        /// Two units on, two off, used only while the pointer is over the marker.
        /// </summary>
        private DoubleCollection AngleLineFocusDash = new DoubleCollection() { 2, 2 };
        
        /// <summary>
        /// Marker radii in pixels picked by GetAngleRadius; narrower angles get the larger radius.
        /// </summary>
        private double AngleMarkRadiusLessThirty = 40;
        private double AngleMarkRadiusLessHundred = 28;
        private double AngleMarkRadiusMoreHundred = 20;

        private bool bMarked = false;
        public bool IsMarked { get { return bMarked; } set { bMarked = value; } }

        private FontFamily angleFontFamily = new FontFamily("Microsoft YaHei");
        private double angleFontSize = 20.0;
        /// <summary>
        /// Extra distance handed to LineHelp.CalculateAngleMiddlePoint when placing the label.
        /// </summary>
        private double angleMarkOffset = 11.0;
        private Brush AngleBrush = Brushes.Transparent;

        /// <summary>
        /// Set only by the canvas constructor, and anglePath and angleTextBlock are created only
        /// there; the marking, brush and rotation methods expect them to exist.
        /// </summary>
        private Canvas angleCanvas;
        private Path anglePath;
        private FormattedText angleText;
        private TextBlock angleTextBlock;
        
        private String szPathName = "AnglePath";

        /// <summary>
        /// Used by Clone and by JSON deserialization; the result has no canvas, path or label.
        /// </summary>
        public Angle()
        {

        }

        public Angle(Point pLeftPoint, Point pTopPoint, Point pRightPoint,
            Brush mainLineBrush, Canvas canvas)
        {
            pLeft = pLeftPoint;
            pTop = pTopPoint;
            pRight = pRightPoint;

            AngleBrush = mainLineBrush;
            angleCanvas = canvas;

            // Example: 89.6 rounds to 90, so AddAngleMarkObject draws the square right-angle
            // marker rather than an arc.
            angleDegree = LineHelp.GetPointAngleDegree(pLeft, pTop, pRight);
            angleDegree = Math.Round(angleDegree);
            
            if (canvas != null)
            {
                this.AddAngleMarkObject();

                // angleMark adds the label to the canvas before the path is added, so explicit
                // z-indices are what keep the label above the marker.
                Panel.SetZIndex(anglePath, 0);
                Panel.SetZIndex(angleTextBlock, 1);
            }
        }

        /// <summary>
        /// Raised only by the click and touch handlers after a toggle, never by MarkAngle.
        /// </summary>
        public delegate void AngleMarked(bool bMarked, Angle angle);
        [JsonIgnore]
        public AngleMarked OnAngleMarked;

        /// <summary>
        /// The vertex must match with a 0.01 tolerance, while the arms may match in the same order
        /// or swapped, so an angle equals its mirror with left and right exchanged; degree and
        /// brush are not compared.
        /// </summary>
        public bool Equals(Angle angle)
        {
            if (LineHelp.PointCompareWithTollerance(this.pLeft, angle.pLeft, 0.01) &&
                LineHelp.PointCompareWithTollerance(this.pTop, angle.pTop, 0.01) &&
                LineHelp.PointCompareWithTollerance(this.pRight, angle.pRight, 0.01))
            {
                return true;
            }
            else if (LineHelp.PointCompareWithTollerance(this.pLeft, angle.pRight, 0.01) &&
                LineHelp.PointCompareWithTollerance(this.pTop, angle.pTop, 0.01) &&
                LineHelp.PointCompareWithTollerance(this.pRight, angle.pLeft, 0.01))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Copies the points, the degree and a clone of the brush into a canvas-less instance;
        /// marking state, UsedCount and the handler are not copied.
        /// </summary>
        public Angle Clone()
        {
            Angle cloneData = new Angle();

            cloneData.pLeft = this.pLeft;
            cloneData.pRight = this.pRight;
            cloneData.pTop = this.pTop;

            cloneData.angleDegree = this.angleDegree;

            cloneData.AngleBrush = this.AngleBrush.Clone();

            return cloneData;
        }

        /// <summary>
        /// While unmarked the brush is only stored; it becomes visible on the next mark or hover.
        /// </summary>
        public void AngleBrushChange(Brush brush)
        {
            this.AngleBrush = brush;

            if (bMarked)
            {
                anglePath.Stroke = AngleBrush;
                angleTextBlock.Foreground = AngleBrush;
            }
        }
        
        // 移除角度
        public void Remove()
        {
            // Each element is removed only if it is still on the canvas, so a repeated call
            // changes nothing but the count.
            if (angleCanvas != null && anglePath != null && angleCanvas.Children.Contains(anglePath))
            {
                angleCanvas.Children.Remove(anglePath);
            }
            if (angleCanvas != null && angleTextBlock != null && angleCanvas.Children.Contains(angleTextBlock))
            {
                angleCanvas.Children.Remove(angleTextBlock);
            }
            this.UsedCount = 0;
        }

        /// <summary>
        /// Sets the state directly and redraws without raising OnAngleMarked.
        /// </summary>
        public void MarkAngle(bool bMark)
        {
            this.bMarked = bMark;

            updateAnagle();
        }

        /// <summary>
        /// Turns the label opposite to dRotate about its center; ActualWidth and ActualHeight are 0
        /// before layout, which puts the pivot at its top-left corner. Zero clears the transform.
        /// </summary>
        public void AngleMarkRotate(double dRotate)
        {
            if (dRotate == 0)
            {
                angleTextBlock.RenderTransform = null;
            }
            else
            {
                RotateTransform rt = new RotateTransform(dRotate * (-1), angleTextBlock.ActualWidth / 2, angleTextBlock.ActualHeight / 2);
                angleTextBlock.RenderTransform = rt;
            }
        }

        #region private method
        //1.add angle object
        private void AddAngleMarkObject()
        {
            // Exact comparison works because angleDegree was rounded in the constructor.
            if (angleDegree == 90)
            {
                anglePath = CreateRightAngle();
            }
            else
            {
                anglePath = CreateArcAngle();
            }

            // Must follow the Create call, which builds angleTextBlock through angleMark; it gives
            // the marker its unmarked, unhovered look.
            AngleFocusUnFocus(false);

            anglePath.MouseDown += new MouseButtonEventHandler(angle_MouseLeftButtonDown);
            anglePath.MouseEnter += angle_MouseEnter;
            anglePath.MouseLeave += angle_MouseLeave;
            // Touch goes to angle_TouchDown; the mouse handlers skip stylus-promoted events so a
            // single tap toggles only once.
            anglePath.TouchDown += angle_TouchDown;
            anglePath.IsManipulationEnabled = true;
            anglePath.Cursor = Cursors.Hand;
            anglePath.Tag = szPathName;
            angleCanvas.Children.Add(anglePath);
        }

        private void angle_TouchDown(object sender, TouchEventArgs e)
        {
            bMarked = !bMarked;
            updateAnagle();

            if (OnAngleMarked != null)
            {
                this.OnAngleMarked(this.bMarked, this);
            }

            // Stops the routed event from bubbling to the canvas and its parents.
            e.Handled = true;
        }


        private Path CreateRightAngle()
        {
            Path rightAnglePath = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = true;

            // p1 and p3 lie on each arm at the marker radius; p2 is the fourth corner, taken from
            // LineHelp.
            Point p1 = LineHelp.GetPointByLength(pTop, pLeft, GetAngleRadius());
            Point p3 = LineHelp.GetPointByLength(pTop, pRight, GetAngleRadius());
            Point p2 = LineHelp.GetVerticalAnglePoint(pTop, p1, p3);


            // Only p1 to p2 and p2 to p3 are stroked, and the legs along the arms are not; the
            // closed figure still fills the whole quadrilateral when hovered.
            pathFigure.StartPoint = pTop;
            LineSegment line1 = new LineSegment(p1, false);
            LineSegment line2 = new LineSegment(p2, true);
            LineSegment line3 = new LineSegment(p3, true);
            LineSegment line4 = new LineSegment(pTop, false);

            pathFigure.Segments.Add(line1);
            pathFigure.Segments.Add(line2);
            pathFigure.Segments.Add(line3);
            pathFigure.Segments.Add(line4);

            pathGeometry.Figures.Add(pathFigure);
            rightAnglePath.Data = pathGeometry;

            //mark angle
            angleMark();

            return rightAnglePath;
        }

        private Path CreateArcAngle()
        {
            Path arcAnglePath = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();

            pathFigure.StartPoint = pTop;
            LineSegment line1 = new LineSegment(LineHelp.GetPointByLength(pTop, pLeft, GetAngleRadius()), false);
            // Runs from the left-arm point to the right-arm point on a circle of the marker
            // radius. The rotation argument has no effect on a circle. Only this segment is
            // stroked, while the fill covers the sector.
            ArcSegment arcSegment = new ArcSegment(LineHelp.GetPointByLength(pTop, pRight, GetAngleRadius()),
                    new Size(GetAngleRadius(), GetAngleRadius()), angleDegree, false, SweepDirection.Counterclockwise, true);
            LineSegment line3 = new LineSegment(pTop, false);

            pathFigure.Segments.Add(line1);
            pathFigure.Segments.Add(arcSegment);
            pathFigure.Segments.Add(line3);

            pathGeometry.Figures.Add(pathFigure);
            arcAnglePath.Data = pathGeometry;

            //mark angle
            angleMark();

            return arcAnglePath;
        }

        private void AngleFocusUnFocus(bool bFocused)
        {
            if (bFocused)
            {
                // Hover shows a dashed green outline and a translucent fill, and shows the label
                // in the line brush even for an unmarked angle.
                anglePath.Fill = AngleFillFocusBrush;
                anglePath.Stroke = AngleLineFocusBrush;
                anglePath.StrokeThickness = AngleLineThickness;
                anglePath.StrokeDashArray = AngleLineFocusDash;

                angleTextBlock.Foreground = AngleBrush;

                if (!bMarked)
                {
                    angleTextBlock.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Leaving hover restores the same marked or unmarked look as updateAnagle, and
                // also clears the fill and the dash.
                anglePath.StrokeThickness = AngleLineThickness;
                anglePath.Fill = Brushes.Transparent;
                //触屏时不能用虚点，会有残影
                anglePath.StrokeDashArray = null;
                if (bMarked)
                {
                    anglePath.Stroke = AngleBrush;
                    angleTextBlock.Foreground = AngleBrush;
                }
                else
                {
                    anglePath.Stroke = Brushes.Transparent;
                    angleTextBlock.Foreground = Brushes.Transparent;
                    angleTextBlock.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void angleMark()
        {
            angleTextBlock = new TextBlock();

            angleTextBlock.FontFamily = this.angleFontFamily;
            angleTextBlock.FontSize = this.angleFontSize;
            angleTextBlock.Foreground = AngleBrush;
            angleTextBlock.SnapsToDevicePixels = true;
            angleTextBlock.UseLayoutRounding = true;

            angleTextBlock.Text = angleDegree.ToString() + "°";

            Point p1 = LineHelp.GetPointByLength(pTop, pLeft, GetAngleRadius());
            Point p2 = LineHelp.GetPointByLength(pTop, pRight, GetAngleRadius());

            // The label distance from the vertex scales the marker radius: x1 below 90, x2 at 90,
            // x1.8 above. Example: 120 has radius 20, so the label sits at 36; 90 has radius 28,
            // giving 56.
            double thisAngleRadius = GetAngleRadius();
            if (angleDegree < 90)
            {
                thisAngleRadius = thisAngleRadius * 1.0;
            }
            else if (angleDegree == 90)
            {
                thisAngleRadius = thisAngleRadius * 2;
            }
            else
            {
                thisAngleRadius = thisAngleRadius * 1.8;
            }

            Point pCenter = LineHelp.CalculateAngleMiddlePoint(p1, pTop, p2, thisAngleRadius, angleMarkOffset);
            // Measuring with unlimited space fills DesiredSize before layout, and subtracting half
            // of it centers the label on pCenter.
            angleTextBlock.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            double x = angleTextBlock.DesiredSize.Width;
            double y = angleTextBlock.DesiredSize.Height;

            pCenter.X = pCenter.X - x / 2;
            pCenter.Y = pCenter.Y - y / 2;

            Canvas.SetLeft(angleTextBlock, pCenter.X);
            Canvas.SetTop(angleTextBlock, pCenter.Y);

            // Starts hidden; updateAnagle and hover make it visible.
            angleTextBlock.Visibility = Visibility.Collapsed;

            angleCanvas.Children.Add(angleTextBlock);
        }

        private double GetAngleRadius()
        {
            // Example: 30 gives 40, 45 gives 28, 100 gives 28 and 120 gives 20.
            if (angleDegree <= 30)
            {
                return this.AngleMarkRadiusLessThirty;
            }
            else if (angleDegree <= 100)
            {
                return this.AngleMarkRadiusLessHundred;
            }
            else
                return this.AngleMarkRadiusMoreHundred;
        }
        #endregion
        #region event handle

        private void angle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse events promoted from touch or stylus carry a StylusDevice, and these are left
            // to the touch handler.
            if (e.StylusDevice != null) return;

            bMarked = !bMarked;
            updateAnagle();

            if (OnAngleMarked != null)
            {
                this.OnAngleMarked(this.bMarked, this);
            }

            e.Handled = true;
        }

        private void angle_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null) return;

            AngleFocusUnFocus(false);

            e.Handled = true;
        }

        private void angle_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null) return;

            AngleFocusUnFocus(true);

            e.Handled = true;
        }

        /// <summary>
        /// Changes only the stroke and the label and leaves fill and dash to AngleFocusUnFocus, so
        /// a hovered angle keeps its fill when toggled.
        /// </summary>
        private void updateAnagle()
        {
            if (bMarked)
            {
                anglePath.Stroke = AngleBrush;
                angleTextBlock.Foreground = AngleBrush;
                angleTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                anglePath.Stroke = Brushes.Transparent;
                angleTextBlock.Foreground = Brushes.Transparent;
                angleTextBlock.Visibility = Visibility.Collapsed;
            }

        }

        #endregion
    }
}
