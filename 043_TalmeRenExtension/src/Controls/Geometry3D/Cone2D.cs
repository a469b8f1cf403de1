/*
 * Draws a cone on a canvas in two mouse stages and turns the result into a 3D cone. While one
 * button press has been counted, mouse moves size an ellipse around the start point. After a
 * second press, moves place an apex straight above or below the ellipse centre and stretch three
 * lines to it. CalculateRadiusAndHeight turns the ellipse width and the apex's vertical screen
 * offset into a cone radius and height. CreateGeometry3D and GetDrawingRectFromPoints use that
 * size and the ellipse built during MouseMove.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Media.Animation;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class Cone2D : DrawAbstract
    {
        /* === private member === */
        private Ellipse firstEllipse = null;
        /// <summary>
        /// Keyed by each line's start point, so later moves can pull every line's far end to the
        /// new apex.
        /// </summary>
        private Dictionary<Point, Line> verticalLines = null;

        /* === constructor === */
        public Cone2D(Canvas canvas, bool bTeaching = false) : base(canvas, bTeaching)
        {
        }

        /* === public method === */
        public override void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // A NaN coordinate means no start point has been set yet, so moves are ignored.
            if (leftButtonDownCount > 0 && !double.IsNaN(pStartPoint.X) && !double.IsNaN(pStartPoint.Y))
            {
                e.Handled = true;
                if (leftButtonDownCount == 1)
                {
                    // The second point only sets the ellipse size, as measured by
                    // CalculateEllipseWidthHeight from the centre.
                    pSecondPoint = e.GetPosition(drawCanvas);
                    DrawingPoint(szFirstKey, pStartPoint, false);
                    if (firstEllipse == null)
                    {
                        firstEllipse = new Ellipse();
                        firstEllipse.Stroke = lineBrush;
                        firstEllipse.StrokeThickness = lineThickness;
                        this.drawCanvas.Children.Add(firstEllipse);
                    }
                    List<double> width_height = this.CalculateEllipseWidthHeight(pStartPoint, pSecondPoint);
                    firstEllipse.Width = width_height[0];
                    firstEllipse.Height = width_height[1];
                    // Offsetting by half the size keeps the ellipse centred on the start point; a
                    // 100x40 ellipse at (200,150) gets its corner at (150,130).
                    Canvas.SetLeft(firstEllipse, pStartPoint.X - firstEllipse.Width / 2);
                    Canvas.SetTop(firstEllipse, pStartPoint.Y - firstEllipse.Height / 2);
                }
                else if (leftButtonDownCount == 2)
                {
                    pThirdPoint = e.GetPosition(drawCanvas);
                    // Forcing the centre's X puts the apex exactly above or below the ellipse
                    // centre.
                    pThirdPoint.X = pStartPoint.X;
                    double radius;
                    double height;

                    this.CalculateRadiusAndHeight(pStartPoint, pSecondPoint, pThirdPoint, out radius, out height);
                    double diameter = radius * 2;
                    bool bSquare = false;
                    // When the diameter matches the height within the tolerance, the apex marker
                    // is drawn with the square flag set.
                    if (MathUtils.DoubleCompare(diameter, height, BaseGeometry3DSetting.DefaultModelSizeTollerance)) bSquare = true;
                    DrawingPoint(szSecondKey, pThirdPoint, bSquare);
                    // The lines are built once, on the first move of the second stage, from the
                    // ellipse as it is then; later moves only move their shared end point.
                    if (verticalLines == null)
                    {
                        verticalLines = new Dictionary<Point, Line>();
                        List<Point> pps = this.CalculateVerticalLinesStartPoints(firstEllipse, pStartPoint);
                        foreach (Point pp in pps)
                        {
                            Line line = new Line();
                            // The line from the ellipse centre gets the focus brush, so it stands
                            // out from the two side lines.
                            if (pp == pStartPoint) line.Stroke = focusLineBrush;
                            else line.Stroke = lineBrush;
                            line.StrokeThickness = lineThickness;
                            line.X1 = pp.X;
                            line.Y1 = pp.Y;
                            line.X2 = pThirdPoint.X;
                            line.Y2 = pThirdPoint.Y;
                            this.drawCanvas.Children.Add(line);
                            verticalLines.Add(pp, line);
                            // A z-index of -1 draws the lines behind canvas children left at the
                            // default of 0.
                            Panel.SetZIndex(line, -1);
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<Point, Line> pl in verticalLines)
                        {
                            pl.Value.X2 = pThirdPoint.X;
                            pl.Value.Y2 = pThirdPoint.Y;
                        }
                    }
                }
            }
        }

        /* === public override method === */
        public override void CreateGeometry3D(Point p0, Point p1, Point p2, Rect rect, Canvas visibleCanvas, Canvas invisibleCanvas, BaseGeometry3D geometry3D)
        {
            double dRadius, dHeight;
            this.CalculateRadiusAndHeight(p0, p1, p2, out dRadius, out dHeight);
            Reset2DDrawing();
            bool isOnTop = false;//default p2 point is ellipse bottom
            // WPF Y grows downward, so an apex with a larger Y than the centre lies below the
            // ellipse on screen.
            if (p2.Y > p0.Y)
            {
                isOnTop = true;
            }
            geometry3D.CreateGeometry3DCone(dRadius, dHeight, visibleCanvas, invisibleCanvas, rect, 0, isOnTop);
            geometry3D.Name = BaseGeometry3DSetting.ConeName;
        }
        /// <summary>
        /// support invert draging
        /// p0 is ellipse center
        /// p2 is top/bottom point of vertical lines
        /// </summary>
        public override Rect GetDrawingRectFromPoints(Point p0, Point p1, Point p2)
        {
            PointCollection pc = new PointCollection();
            Rect rect;
            // Apex below the centre: the box runs from the ellipse's top-left corner to its right
            // edge at the apex level. Otherwise it runs from its left edge at the apex level to
            // the ellipse's bottom-right corner. Either way it holds both the ellipse and the
            // apex; this needs firstEllipse to exist.
            if (p0.Y < p2.Y)
            {
                Point p00 = new Point(p0.X - firstEllipse.Width / 2, p0.Y - firstEllipse.Height / 2);
                Point p2X = new Point(p0.X + firstEllipse.Width / 2, p2.Y);
                pc.Add(p00);
                pc.Add(p2X);
            }
            else
            {
                Point p2x = new Point(p0.X - firstEllipse.Width / 2, p2.Y);
                Point p00 = new Point(p0.X + firstEllipse.Width / 2, p0.Y + firstEllipse.Height / 2);
                pc.Add(p2x);
                pc.Add(p00);
            }
            rect = MathUtils.GetRectFromPoints(pc.ToList());

            rect = PostProcess2DRect(rect);
            return rect;
        }

        /* === private method === */
        private List<Point> CalculateVerticalLinesStartPoints(Ellipse ellipse, Point pCenter)
        {
            List<Point> pps = new List<Point>();

            double widthLeft = ellipse.Width;
            double heightLeft = ellipse.Height;

            // The side points sit half a stroke inside the ellipse edges, so the lines meet the
            // middle of the ellipse outline.
            Point p0 = new Point(pCenter.X - widthLeft / 2 + lineThickness / 2, pCenter.Y);
            Point p1 = new Point(pCenter.X + widthLeft / 2 - lineThickness / 2, pCenter.Y);
            pps.Add(p0);
            pps.Add(p1);
            pps.Add(pCenter);
            return pps;
        }
        private void CalculateRadiusAndHeight(Point p0, Point p1, Point p2, out double dRadius, out double dHeight)
        {
            List<double> width_height0 = this.CalculateEllipseWidthHeight(p0, p1);
            dRadius = width_height0[0] / 2;
            double isoX, isoY, isoZ, yaw, pitch;
            BaseGeometry3DSetting.GetLookDirAngles(out isoX, out isoY, out isoZ, out yaw, out pitch);
            // Only the vertical screen distance between centre and apex counts toward the height.
            double dRatio = Math.Abs(p2.Y - p0.Y);

            // The screen distance is divided by the sine of the isoY angle; a 50-pixel offset at
            // isoY = 30 gives 50 / 0.5 = 100.
            dHeight = dRatio / Math.Sin(MathUtils.DegreesToRadians(isoY));
        }
    }
}
