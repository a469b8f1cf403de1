/*
 * Turns left-button clicks on a WPF canvas into up to three 2D points and, once they are complete,
 * raises OnCreatedNew3DObjectEvent so a listener can build a 3D object. The mouse handlers share
 * leftButtonDownCount and the three point fields. A press at count 0 stores the start point, and
 * later presses or releases advance the count. A finished gesture resets the count, and in most
 * paths it also clears the canvas. Unset points hold NaN, which CheckInputPoints rejects. Helpers
 * draw keyed marker circles, measure a screen-space line angle, size a foreshortened ellipse from
 * the look direction, and pad a rectangle by the line thickness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using MahApps.Metro.Controls.Dialogs;
using HelixToolkit.Wpf;
using Newtonsoft.Json;
using C1.WPF.C1Chart;
using TalmeRen.Extension.Entity;
using System.Windows.Controls.Primitives;
using TalmeRen.Utilities;



namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class DrawAbstract
    {
        /// <summary>
        /// bOneShort is true only for the teaching-mode single click. In that case p1 and p2 arrive
        /// as default (0,0) points, and only p0 is meaningful.
        /// </summary>
        public delegate void CreatedNew3DObject(Point p0, Point p1, Point p2, bool bOneShort = false);

        public Canvas drawCanvas;

        public CreatedNew3DObject OnCreatedNew3DObjectEvent;

        public Dictionary<string, Ellipse> drawingPoint = new Dictionary<string, Ellipse>();//any drawing poing to draw a circle,center at point


        public double lineThickness = 2;
        /// <summary>
        /// Each instance resolves these brushes once, when it is created. FindResource throws if
        /// the key is missing, and the "as" cast yields null if the resource is not a Brush.
        /// </summary>
        public Brush lineBrush = Application.Current.FindResource("C1_Brush") as Brush;
        public Brush focusLineBrush = Application.Current.FindResource("C12_Brush") as Brush;

        public string szFirstKey = "first";
        public string szSecondKey = "second";
        public string szThirdKey = "third";

        /// <summary>
        /// NaN marks a point as not yet captured. CheckInputPoints relies on this, so resetting a
        /// point must set NaN rather than (0,0).
        /// </summary>
        public Point pStartPoint = new Point(double.NaN, double.NaN);
        public Point pSecondPoint = new Point(double.NaN, double.NaN);
        public Point pThirdPoint = new Point(double.NaN, double.NaN);

        /// <summary>
        /// Holds the progress of the gesture, from 0 to 2. The handlers here never assign
        /// pSecondPoint or pThirdPoint. If those are still NaN when the count reaches 2, the point
        /// check fails and the count steps back to 1.
        /// </summary>
        public int leftButtonDownCount = 0;

        public bool TeachingMode { get; protected set; } = false;

        private double dEllipseWidth = 16;
        private Brush ellipseFillBrush = Application.Current.FindResource("C1_Brush") as Brush;
        private Brush ellipseHightlightBrush = new SolidColorBrush(Colors.Red);

        public DrawAbstract(Canvas canvas, bool bTeaching = false)
        {
            drawCanvas = canvas;
            TeachingMode = bTeaching;
        }

        public virtual void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Cancels the gesture in progress and wipes every child of the canvas. pSecondPoint and
        /// pThirdPoint keep their values, and only Reset2DDrawing clears all three.
        /// </summary>
        public virtual void DrawingCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            leftButtonDownCount = 0;
            pStartPoint = new Point(double.NaN, double.NaN);
            CleanCanvas();
        }

        public virtual void DrawingCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // Outside teaching mode, releases are ignored and the whole gesture is driven by
            // presses.
            if (!TeachingMode)
            {
                return;
            }

            // In teaching mode, a release within 0.1 of the press counts as a single click and
            // creates the object at once. The count returns to 0 and the canvas is kept.
            if (leftButtonDownCount == 1)
            {
                Point pMouseUp = e.GetPosition(drawCanvas);
                if (MathUtils.PointCompareWithTollerance(pStartPoint, pMouseUp, 0.1))
                {
                    pMouseUp = new Point(double.NaN, double.NaN);
                    leftButtonDownCount = 0;

                    if (OnCreatedNew3DObjectEvent != null)
                    {
                        OnCreatedNew3DObjectEvent(pStartPoint, new Point(), new Point(), true);
                    }

                    return;

                }
                else
                {
                    // The release is more than 0.1 away from the press, so the press-drag-release
                    // counts as the second step and the count becomes 2.
                    leftButtonDownCount += 1;
                }
            }

            else if (leftButtonDownCount == 2)
            {
                List<Point> drawPoints = new List<Point>() { pStartPoint, pSecondPoint, pThirdPoint };
                bool bInputPointsGood = CheckInputPoints(drawPoints);
                if (bInputPointsGood)
                {
                    CleanCanvas();
                    leftButtonDownCount = 0;

                    if (OnCreatedNew3DObjectEvent != null)
                    {
                        OnCreatedNew3DObjectEvent(pStartPoint, pSecondPoint, pThirdPoint);
                    }

                }
                else
                {
                    // The points are incomplete, so the count drops back to 1. A later release
                    // with distance moves it to 2 again and repeats the check.
                    leftButtonDownCount -= 1;
                }
            }
        }

        public virtual void DrawingCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Outside teaching mode a gesture takes three presses. The first stores the start, the
            // second only advances the count, and the third validates the points and raises the
            // event.
            if (leftButtonDownCount == 0)
            {
                pStartPoint = e.GetPosition(drawCanvas);
                leftButtonDownCount += 1;
            }
            else if (leftButtonDownCount == 1)
            {
                leftButtonDownCount += 1;
            }

            else
            {
                List<Point> drawPoints = new List<Point>() { pStartPoint, pSecondPoint, pThirdPoint };

                bool bInputPointsGood = CheckInputPoints(drawPoints);
                if (!bInputPointsGood) {

                    leftButtonDownCount -= 1;
                    return;
                }


                else if (!TeachingMode)
                {
                    CleanCanvas();
                    leftButtonDownCount = 0;

                    if (OnCreatedNew3DObjectEvent != null)
                    {
                        OnCreatedNew3DObjectEvent(pStartPoint, pSecondPoint, pThirdPoint);
                    }
                }
            }
        }

        public virtual void CreateGeometry3D(Point p0, Point p1, Point p2, Rect rect, Canvas visibleCanvas, Canvas invisibleCanvas, BaseGeometry3D geometry3D)
        {

        }

        public void Reset2DDrawing()
        {
            pStartPoint = new Point(double.NaN, double.NaN);
            pSecondPoint = new Point(double.NaN, double.NaN);
            pThirdPoint = new Point(double.NaN, double.NaN);
            leftButtonDownCount = 0;
        }

        public virtual Rect GetDrawingRectFromPoints(Point p0, Point p1, Point p2)
        {
            return new Rect();
        }

        /// <summary>
        /// Markers are reused by key. An existing ellipse is restyled, removed and re-added, which
        /// moves it to the end of Children so it draws above earlier siblings. For example,
        /// p=(100,50) with width 16 places the marker at left 92, top 42, centred on p.
        /// </summary>
        public void DrawingPoint(string szKey, Point p, bool bHightlight = false)
        {
            Ellipse circle = new Ellipse();

            if (!drawingPoint.ContainsKey(szKey))
            {
                if (bHightlight)
                {
                    circle.Fill = ellipseHightlightBrush;
                }
                else
                {
                    circle.Fill = ellipseFillBrush;

                }

                circle.Width = dEllipseWidth;
                circle.Height = dEllipseWidth;
                circle.Tag = p;

                drawingPoint.Add(szKey, circle);
            }
            else
            {
                circle = drawingPoint[szKey];
                drawCanvas.Children.Remove(circle);

                if (bHightlight)
                {
                    circle.Fill = ellipseHightlightBrush;
                }
                else
                {
                    circle.Fill = ellipseFillBrush;

                }
                circle.Tag = p;
            }

            Canvas.SetLeft(circle, p.X - dEllipseWidth / 2);
            Canvas.SetTop(circle, p.Y - dEllipseWidth / 2);
            drawCanvas.Children.Add(circle);
        }


        /// <summary>
        /// Returns the direction from pStart to pEnd in degrees, counter-clockwise from +X, with Y
        /// negated because screen Y grows downward. A vertical line gives 270 when pEnd is lower on
        /// screen and 90 otherwise, which includes identical points.
        /// </summary>
        public double CalculateLineDegree(Point pStart, Point pEnd)
        {
            double dK = double.MaxValue;

            if (pEnd.X != pStart.X)
            {
                dK = ((pStart.Y - pEnd.Y) / (pEnd.X - pStart.X));
            }

            if (dK == double.MaxValue)
            {
                if (pEnd.Y > pStart.Y)
                {
                    return 270;
                }
                else
                    return 90;
            }
            else
            {
                if (dK == 0)
                {
                    if (pStart.X < pEnd.X)
                    {
                        return 0;
                    }
                    else
                        return 180;
                }
                else
                {
                    // Atan only covers -90..90, so the quadrant is fixed below. From (0,0): to
                    // (1,-1) gives 45, to (-1,-1) gives -45→135, to (-1,1) gives 45→225, and to
                    // (1,1) gives -45→315.
                    double dRad = Math.Atan(dK);

                    double dAngle = dRad * 180 / Math.PI;
                    if (dAngle < 0)
                    {
                        if (pStart.X > pEnd.X && pStart.Y > pEnd.Y)
                        {
                            dAngle = 180 + dAngle;
                        }
                        else
                        {
                            dAngle = 360 + dAngle;
                        }
                    }
                    else
                    {
                        if (pStart.X > pEnd.X && pStart.Y < pEnd.Y)
                        {
                            dAngle = 180 + dAngle;
                        }
                    }

                    return dAngle;
                }


            }
        }

        /// <summary>
        /// The vertical offset is divided by the cosine of dXDir before the radius is taken. The
        /// height is then that radius times its sine. Both values are returned doubled as [width,
        /// height]. For example, cos 0.5 and sin about 0.866 with dx=3 and dy=2 give a radius of
        /// sqrt(9+16)=5, so the result is [10, 8.66].
        /// </summary>
        public List<double> CalculateEllipseWidthHeight(Point pCenter, Point pOuter)
        {
            List<double> drawingWidthHeight = new List<double>();

            double dX, dY, dZ, dXDir, dYDir;
            BaseGeometry3DSetting.GetLookDirAngles(out dX, out dY, out dZ, out dXDir, out dYDir);


            double dWidth = Math.Sqrt(Math.Pow(pOuter.X - pCenter.X, 2) + Math.Pow(1 / Math.Cos(MathUtils.DegreesToRadians(dXDir)), 2) * Math.Pow(pOuter.Y - pCenter.Y, 2));
            double dHeight = dWidth * Math.Sin(MathUtils.DegreesToRadians(dXDir));

            drawingWidthHeight.Add(dWidth * 2);
            drawingWidthHeight.Add(dHeight * 2);

            return drawingWidthHeight;
        }

        /// <summary>
        /// Grows the rect by lineThickness on every side so strokes on its edge are not clipped.
        /// With thickness 2, (10,10,100,50) becomes (8,8,104,54).
        /// </summary>
        public Rect PostProcess2DRect(Rect rect)
        {
            Rect newRect = new Rect(rect.X - lineThickness, rect.Y - lineThickness,
                rect.Width + lineThickness * 2, rect.Height + lineThickness * 2);

            return newRect;
        }

        /// <summary>
        /// Takes the markers off the canvas but keeps the dictionary, so DrawingPoint later reuses
        /// the same ellipses.
        /// </summary>
        private void CleanDrawingPoint()
        {
            foreach (KeyValuePair<string, Ellipse> kvp in drawingPoint)
            {
                if (drawCanvas.Children.Contains(kvp.Value))
                {
                    drawCanvas.Children.Remove(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Removes every child of the canvas, not just the markers, and replaces the dictionary so
        /// the next DrawingPoint creates fresh ellipses.
        /// </summary>
        private void CleanCanvas()
        {
            drawCanvas.Children.Clear();
            drawingPoint = new Dictionary<string, Ellipse>();
        }

        /// <summary>
        /// Fails if any X or Y is NaN, meaning that point was never captured. An empty list passes.
        /// </summary>
        private bool CheckInputPoints(List<Point> points)
        {
            bool bGood = true;
            foreach (var point in points)
            {
                if (double.IsNaN(point.X) || double.IsNaN(point.Y))
                {
                    bGood = false;
                    break;
                }
            }
            return bGood;
        }
    }
}
