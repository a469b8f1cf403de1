/*
 * Draws a projected box on a WPF canvas in two mouse phases and turns the drawn shape into a
 * length, width and height for a 3D cube. After one left press, mouse moves redraw a base
 * parallelogram whose diagonal runs from the start point to the cursor. After the second press,
 * moves drag a vertical offset that places a shifted top face and vertical edges from each base
 * corner. CalculateCubeRectanglePoints is the shared projection step: both faces and both size
 * calculations derive their corners from it, using the look-direction angles from
 * BaseGeometry3DSetting. The polygons and edge lines stay in fields between moves, and
 * GetDrawingRectFromPoints reads them, so it needs both phases to have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using HelixToolkit.Wpf;
using TalmeRen.Entity;

using ModelVisual3D = System.Windows.Media.Media3D.ModelVisual3D;
using PerspectiveCamera = System.Windows.Media.Media3D.PerspectiveCamera;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

using Point3D = System.Windows.Media.Media3D.Point3D;
using Point = System.Windows.Point;
using RotateTransform3D = System.Windows.Media.Media3D.RotateTransform3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using QuaternionRotation3D = System.Windows.Media.Media3D.QuaternionRotation3D;
using AxisAngleRotation3D = System.Windows.Media.Media3D.AxisAngleRotation3D;
using Matrix3D = System.Windows.Media.Media3D.Matrix3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class Cube2D:DrawAbstract
    {
        /// <summary>
        /// Base face of the box, created on the first phase-one move and then only given new
        /// points.
        /// </summary>
        Polygon rectangleFirst = null;
        /// <summary>
        /// Top face: the base shape moved vertically by the dragged height offset.
        /// </summary>
        Polygon rectangleSecond = null;
        /// <summary>
        /// Vertical edges keyed by the base corner they start from, so later moves can recompute
        /// each Y2 from the key.
        /// </summary>
        Dictionary<Point, Line> verticalLines = null;

        public Cube2D(Canvas canvas, bool bTeaching=false)
            : base(canvas, bTeaching)
        {
        }

        #region DrawAbstract
        public override void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // A NaN start point means no start point has been set, so moves are ignored until one
            // exists.
            if ((leftButtonDownCount > 0) &&
                (!double.IsNaN(pStartPoint.X)) &&
                (!double.IsNaN(pStartPoint.Y)))
            {
                // Marks the move as handled so other mouse-move handlers do not act on it while
                // the box is being drawn.
                e.Handled = true;
                if (leftButtonDownCount == 1)
                {
                    pSecondPoint = e.GetPosition(drawCanvas);
                    PointCollection pAllPoints = CalculateCubeRectanglePoints(pStartPoint, pSecondPoint);
                    if (rectangleFirst == null)
                    {
                        DrawingPoint(szFirstKey, pStartPoint, false);
                        rectangleFirst = new Polygon();
                        rectangleFirst.Stroke = lineBrush;
                        rectangleFirst.StrokeThickness = lineThickness;
                        drawCanvas.Children.Add(rectangleFirst);
                    }

                    double dLength, dWidth;
                    CalculateLengthWidth(pStartPoint, pSecondPoint, out dLength, out dWidth);
                    bool bReachSize = false;
                    // Flags the base as square when the projected-back length and width agree
                    // within the model size tolerance; DrawingPoint gets this flag for the second
                    // marker.
                    if (MathUtils.DoubleCompare(dLength, dWidth, BaseGeometry3DSetting.DefaultModelSizeTollerance))
                    {
                        bReachSize = true;
                    }
                    Console.WriteLine("Length: {0}, width: {1}, diff: {2}", dLength.ToString(), dWidth.ToString(), (dLength-dWidth).ToString());
                    DrawingPoint(szSecondKey, pSecondPoint, bReachSize);
                    rectangleFirst.Points = pAllPoints;
                }
                else if (leftButtonDownCount == 2)
                {
                    pThirdPoint = e.GetPosition(drawCanvas);
                    // Only vertical motion counts in phase two, so X is pinned and the third point
                    // sits straight above or below the second point.
                    double dOffsetVertical = pThirdPoint.Y - pSecondPoint.Y;
                    pThirdPoint.X = pSecondPoint.X;

                    // The corners depend only on the diagonal's direction and length, so moving
                    // both diagonal ends by the same offset yields the base face moved up or down,
                    // which is the top face.
                    Point pStart = new Point(pStartPoint.X, pStartPoint.Y + dOffsetVertical);
                    PointCollection pAllPoints = CalculateCubeRectanglePoints(pStart, pThirdPoint);

                    // The base does not change in phase two, so the edges are built once on the
                    // first move and later moves only stretch them.
                    if (verticalLines == null)
                    {
                        verticalLines = new Dictionary<Point, Line>();
                        foreach(Point p in rectangleFirst.Points)
                        {
                            if (double.IsNaN(p.X) || verticalLines.ContainsKey(p))
                            {
                                continue;
                            }
                            Line lineVertical = new Line();
                            lineVertical.StrokeThickness = lineThickness;
                            // The edge rising from the corner the user dragged in phase one gets
                            // the focus brush; the others get the normal line brush.
                            if (p != this.pSecondPoint)
                            {
                                lineVertical.Stroke = lineBrush;
                            }
                            else
                            {
                                lineVertical.Stroke = focusLineBrush;
                            }

                            Point pEnd = new Point(p.X, p.Y + dOffsetVertical);
                            lineVertical.X1 = p.X;
                            lineVertical.Y1 = p.Y;
                            lineVertical.X2 = p.X;
                            lineVertical.Y2 = pEnd.Y;

                            // Keys are the base corners, and Dictionary.Add throws on a duplicate
                            // key. A corner that is already a key, or a NaN corner (a Line takes
                            // no NaN), as when the base has zero size, is skipped above.
                            verticalLines.Add(p, lineVertical);
                            drawCanvas.Children.Add(lineVertical);
                            // A Z-index below the polygons' default keeps the edges drawn behind
                            // the faces.
                            Panel.SetZIndex(lineVertical, -1);
                        }
                    }
                    else
                    {
                        foreach(KeyValuePair<Point, Line> l in verticalLines)
                        {
                            // Each edge's end follows the current offset from its own base corner.
                            double dY2 = l.Key.Y + dOffsetVertical;
                            l.Value.Y2 = dY2;
                        }
                    }

                    if (rectangleSecond == null)
                    {
                        rectangleSecond = new Polygon();
                        rectangleSecond.Stroke = lineBrush;
                        rectangleSecond.StrokeThickness = lineThickness;
                        drawCanvas.Children.Add(rectangleSecond);
                    }

                    double dLength, dWidth, dHeight;
                    this.CalculateLengthWidthHeight(pStartPoint, pSecondPoint, pThirdPoint, out dLength, out dWidth, out dHeight);
                    bool bHightReachSize = false;
                    // All three sizes must agree within tolerance for the third marker to show a
                    // reached cube size.
                    if (MathUtils.DoubleCompare(dLength, dWidth, BaseGeometry3DSetting.DefaultModelSizeTollerance) &&
                        MathUtils.DoubleCompare(dWidth, dHeight, BaseGeometry3DSetting.DefaultModelSizeTollerance))
                    {
                        bHightReachSize = true;
                    }
                    DrawingPoint(szThirdKey, pThirdPoint, bHightReachSize);
                    rectangleSecond.Points = pAllPoints;
                }
            }
        }

        public override void CreateGeometry3D(Point p0, Point p1, Point p2, Rect rect, Canvas visibleCanvas, Canvas invisibleCanvas, BaseGeometry3D geometry3D)
        {
            double dLength, dWidth, dHeight;
            // Sizes come from the three given points rather than from the polygon fields.
            this.CalculateLengthWidthHeight(p0, p1, p2, out dLength, out dWidth, out dHeight);

            Reset2DDrawing();

            geometry3D.CreateGeometry3DCube(dLength, dWidth, dHeight, visibleCanvas, invisibleCanvas, rect);
            geometry3D.Name = BaseGeometry3DSetting.CubeName;
        }

        public override Rect GetDrawingRectFromPoints(Point p0, Point p1, Point p2)
        {
            // The three point arguments are not used; the bounds cover all eight drawn corners
            // from both faces, so both polygons must already exist.
            List<Point> allPoints = new List<Point>();
            allPoints.AddRange(rectangleFirst.Points.ToArray());
            allPoints.AddRange(rectangleSecond.Points.ToArray());
            Rect rectDrawing = MathUtils.GetRectFromPoints(allPoints.ToList());

            rectDrawing = this.PostProcess2DRect(rectDrawing);

            return rectDrawing;
        }

        #endregion DrawAbstract

        /// <summary>
        /// Returns the four corners of the projected base, given two opposite corners, in the order
        /// first, third, second, fourth so a Polygon draws them as a closed parallelogram.
        /// </summary>
        PointCollection CalculateCubeRectanglePoints(Point pFirst, Point pSecond)
        {
            PointCollection pAllPoints = new PointCollection();
            double dXAngle, dYAngle, dZAngle, dUpXAngle, dUpZAngle;
            BaseGeometry3DSetting.GetLookDirAngles(out dXAngle, out dYAngle, out dZAngle, out dUpXAngle, out dUpZAngle);

            double dOffsetX = pSecond.X - pFirst.X;
            double dOffsetY = pSecond.Y - pFirst.Y;
            double dDistance = MathUtils.LengthBetweenTwoPoints(pFirst, pSecond);

            // Swapping makes pFirst the leftmost corner, so the angle below is measured left to
            // right whichever way the user dragged.
            if (pSecond.X < pFirst.X)
            {
                Point p = pSecond;
                pSecond = pFirst;
                pFirst = p;
            }
            // Angle of the diagonal above the horizontal, in degrees, with screen Y increasing
            // downward. Equal X values give plus or minus 90. Coincident points give 0/0, which is
            // NaN, and the NaN carries into every derived corner.
            double dAngle1 = Math.Atan((pFirst.Y - pSecond.Y) / (pSecond.X - pFirst.X)) * 180 / Math.PI;
            double dAngle2 = dUpZAngle + dAngle1 + dUpZAngle - 90;
            // Law of sines in the triangle formed by the diagonal and two parallelogram edges.
            // Example with dUpZAngle 60 and corners (0,0) and (100,0): dAngle1 is 0, dAngle2 is
            // 30, the edge is 100 / sin 120 * sin 30 ≈ 57.74, giving third (50, -28.87) and fourth
            // (50, 28.87).
            double dThirdEdgeLength = dDistance / Math.Sin(MathUtils.DegreesToRadians(180 - dUpZAngle)) * Math.Sin(MathUtils.DegreesToRadians(dAngle2));
            double dSelfAngle = 90 - dUpZAngle;
            double dHorizontalOffset = dThirdEdgeLength * Math.Cos(MathUtils.DegreesToRadians(dSelfAngle));
            double dVerticalOffset = dThirdEdgeLength * Math.Sin(MathUtils.DegreesToRadians(dSelfAngle));
            // The third corner lies along the edge rising from pFirst at 90 - dUpZAngle degrees.
            // The fourth is the same edge stepped back from pSecond, which closes the
            // parallelogram.
            Point pThird = new Point(pFirst.X + dHorizontalOffset, pFirst.Y - dVerticalOffset);
            Point pFourth = new Point(pSecond.X - dHorizontalOffset, pSecond.Y + dVerticalOffset);

            pAllPoints.Add(pFirst);
            pAllPoints.Add(pThird);
            pAllPoints.Add(pSecond);
            pAllPoints.Add(pFourth);

            return pAllPoints;
        }

        /// <summary>
        /// Turns the projected base edges and the vertical drag into model sizes by dividing each
        /// screen length by the cosine of 90 minus its axis angle, which equals the sine of that
        /// angle.
        /// </summary>
        void CalculateLengthWidthHeight(Point p0, Point p1, Point p2, out double dLength, out double dWidth, out double dHeight)
        {
            double dXAngle, dYAngle, dZAngle, dUpXAngle, dUpZAngle;
            BaseGeometry3DSetting.GetLookDirAngles(out dXAngle, out dYAngle, out dZAngle, out dUpXAngle, out dUpZAngle);

            PointCollection pAllPoints = CalculateCubeRectanglePoints(p0, p1);

            double dy0 = MathUtils.LengthBetweenTwoPoints(p0, pAllPoints[1]);
            double dz0 = MathUtils.LengthBetweenTwoPoints(p0, pAllPoints[3]);
            double dHeightY = Math.Abs(p2.Y - p1.Y);
            // Without a swap, index 1 is the corner one rising edge away from p0 and index 3 is
            // the other edge. With a swap, p0 is the far corner and the two reverse. Exchanging
            // them here makes dy0 the non-rising edge and dz0 the rising edge in both drag
            // directions.
            if (p1.X >= p0.X)
            {
                double t = dy0;
                dy0 = dz0;
                dz0 = t;
            }

            dLength = dy0 / Math.Cos(MathUtils.DegreesToRadians(90 - dXAngle));
            dWidth = dz0 / Math.Cos(MathUtils.DegreesToRadians(90 - dZAngle));
            dHeight = dHeightY / Math.Cos(MathUtils.DegreesToRadians(90 - dYAngle));
        }

        /// <summary>
        /// Same base-edge calculation as CalculateLengthWidthHeight without the height, used while
        /// only the base is drawn.
        /// </summary>
        void CalculateLengthWidth(Point p0, Point p1, out double dLength, out double dWidth)
        {
            double dXAngle, dYAngle, dZAngle, dUpXAngle, dUpZAngle;
            BaseGeometry3DSetting.GetLookDirAngles(out dXAngle, out dYAngle, out dZAngle, out dUpXAngle, out dUpZAngle);

            PointCollection pAllPoints = CalculateCubeRectanglePoints(p0, p1);

            double dy0 = MathUtils.LengthBetweenTwoPoints(p0, pAllPoints[1]);
            double dz0 = MathUtils.LengthBetweenTwoPoints(p0, pAllPoints[3]);
            if (p1.X >= p0.X)
            {
                double t = dy0;
                dy0 = dz0;
                dz0 = t;
            }

            dLength = dy0 / Math.Cos(MathUtils.DegreesToRadians(90 - dXAngle));
            dWidth = dz0 / Math.Cos(MathUtils.DegreesToRadians(90 - dZAngle));
        }
    }
}
