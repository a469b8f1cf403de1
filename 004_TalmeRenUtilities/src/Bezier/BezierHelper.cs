using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows;
using System.Windows.Input;

namespace TalmeRen.Utilities.Bezier
{
    /// <summary>
    /// Class is for generating bezier curve between given points
    /// </summary>
    public class BezierHelper
    {
        #region Internal Method

        /// <summary>
        /// Only a rectangle tip maps to a rectangle shape; every other tip value falls back to an
        /// ellipse with the same width and height.
        /// </summary>
        internal static StylusShape GetStylusShape(DrawingAttributes drawingAttributes)
        {
            StylusShape newStylus;

            if (drawingAttributes.StylusTip == StylusTip.Rectangle)
            {
                newStylus = new RectangleStylusShape(drawingAttributes.Width, drawingAttributes.Height);
            }
            else
            {
                newStylus = new EllipseStylusShape(drawingAttributes.Width, drawingAttributes.Height);
            }

            return newStylus;
        }

        /// <summary>
        /// The box is centred on the origin. For example, a 4 x 2 shape gives Rect(-2, -1, 4, 2).
        /// </summary>
        internal static Rect GetBoundingBox(StylusShape stylusShape)
        {
            Rect stylusShapeBB = new Rect((-stylusShape.Width * 0.5), (-stylusShape.Height * 0.5),
                                          (stylusShape.Width), (stylusShape.Height));

            return stylusShapeBB;
        }    

        #endregion

        #region Static Method

        /// <summary>
        /// Translates a stylus point collection into a bezier stylus point collection.
        /// </summary>
        /// <param name="StylusPoints"></param>
        /// <param name="DrawingAttributes"></param> 
        public static StylusPointCollection GetBezierStylusPoints(StylusPointCollection StylusPoints,
                                                                  DrawingAttributes DrawingAttributes)
        {
            // Only intrepolate if there are at least 2 points.
            if (StylusPoints.Count >= 2)
            {
                Bezier bezier = new Bezier();

                // Don't use the bezier class if we fail to get the control points.
                if (false == bezier.ConstructBezierState(StylusPoints, 10))
                {
                    // Just return a safe copy of our input.
                    return StylusPoints.Clone();
                }

                // This fallback tolerance is kept when no stylus shape is available.
                double maxError = 0.5;
                StylusShape stylusShape = BezierHelper.GetStylusShape(DrawingAttributes);

                // If the stylus is very thick then we can tolerate more error in the interpolation 
                // as that error will not be noticeable.
                if (stylusShape != null)
                {

                    // Get bounding box for stylus shape.
                    Rect stylusShapeBB = BezierHelper.GetBoundingBox(stylusShape);

                    // We will map the smaller side of the stylus shape through a log function so that it completes in a timely manner.
                    double width = stylusShapeBB.Width;
                    double height = stylusShapeBB.Height;
                    double minor;
                    if (width < height)
                    {
                        minor = width;
                    }
                    else
                    {
                        minor = height;
                    }

                    // Worked number: a minor side of 5 gives log10(10) = 1, so maxError becomes
                    // AvalonToHimetricMultiplier / 2. A minor side below 0.5 gives a negative log,
                    // and a zero side gives negative infinity; the floor below catches both.
                    double sum = minor + minor;

                    double log = Math.Log10(sum);

                    maxError = log;

                    // We have to convert this into Himetric.
                    maxError *= CuspData.AvalonToHimetricMultiplier / 2;

                    // Don't allow less than half a Himetric unit of error, otherwise this could lead to unnecessary
                    // processing overhead down-stream
                    if (maxError < 0.5)
                    {
                        maxError = 0.5;
                    }
                }

                // Sample the Bezier curve.
                List<Point> bezierPoints = bezier.Flatten(maxError);

                // Return an interpolated set of stylus points.
                StylusPointCollection resampledStylusPoints = GetInterpolatedStylusPoints(StylusPoints, bezierPoints);

                return resampledStylusPoints;
            }

            // Fewer than two points returns the input instance itself, not a copy.
            return StylusPoints;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Only the description is read. There is one slot per property beyond the first three,
        /// each set to 1, and the StylusPoint constructor requires this length to match the
        /// description.
        /// </summary>
        public static int[] GetAdditionalData(StylusPoint stylusPoint)
        {
            // Make sure, that we have same amount of additional values in ISF as in original StylusPoints.
            // First three properties are always: StylusPoints.X, StylusPoints.Y and StylusPoints.PressureFactor.
            int[] additionalData = new int[stylusPoint.Description.PropertyCount - 3];
            for (int propertyCount = 0; propertyCount < additionalData.Length; propertyCount++)
            {
                additionalData[propertyCount] = 1;
            }

            return additionalData;

        }

       #endregion

        #region Private Static Method

        /// <summary>
        /// Pressure for each curve point comes from its arc length along the flattened curve,
        /// located on the cumulative chord length of the source points. This expects at least one
        /// curve point and two source points.
        /// </summary>
        private static StylusPointCollection GetInterpolatedStylusPoints(StylusPointCollection StylusPoints, List<Point> bezierPoints)
        {
            StylusPointCollection bezierStylusPoints = new StylusPointCollection(StylusPoints.Description, bezierPoints.Count);
            AddInterpolatedBezierPoint(bezierStylusPoints, bezierPoints[0], GetAdditionalData(StylusPoints[0]), StylusPoints[0].PressureFactor);

            if (bezierPoints.Count == 1)
            {
                return bezierStylusPoints;
            }

            double totalDist = 0.0f;
            double startDist = 0.0f;
            double endDist = GetDistanceBetweenPoints((Point)StylusPoints[0], (Point)StylusPoints[1]);
            int spIndex = 1;
            int spCount = StylusPoints.Count;

            // The first and last curve points are skipped here because they take the exact end
            // pressures of the stroke.
            for (int bpIndex = 1; bpIndex < bezierPoints.Count - 1; bpIndex++)
            {
                totalDist += GetDistanceBetweenPoints(bezierPoints[bpIndex - 1], bezierPoints[bpIndex]);

                // Once every source segment is used up, the remaining interior curve points are
                // not added.
                while (spCount > spIndex)
                {
                    if (totalDist >= startDist && totalDist < endDist)
                    {
                        StylusPoint prevPt = StylusPoints[spIndex - 1];
                        // Example: startDist 10, endDist 20 and totalDist 15 give a ratio of 0.5,
                        // so pressures 0.2 and 0.6 give 0.4. A zero-length segment fails the range
                        // check above and does not reach this division.
                        float ratio = ((float)totalDist - (float)startDist) / ((float)endDist - (float)startDist);
                        float prevPF = prevPt.PressureFactor;
                        float deltaPF = StylusPoints[spIndex].PressureFactor - prevPF;
                        float interPF = ratio * deltaPF + prevPF;

                        // Add stylus point.
                        AddInterpolatedBezierPoint(bezierStylusPoints, bezierPoints[bpIndex], GetAdditionalData(prevPt), interPF);

                        break;
                    }

                    //Increment spIndex and endDist
                    spIndex++;
                    // This guard stops StylusPoints[spIndex] from being read past the end.
                    if (spCount > spIndex)
                    {
                        startDist = endDist;
                        endDist += GetDistanceBetweenPoints((Point)StylusPoints[spIndex - 1], (Point)StylusPoints[spIndex]);
                    }
                }
            }

            // Add stylus point.
            AddInterpolatedBezierPoint(bezierStylusPoints, bezierPoints[bezierPoints.Count - 1], GetAdditionalData(StylusPoints[spCount - 1]), StylusPoints[spCount - 1].PressureFactor);

            return bezierStylusPoints;
        }

        private static double GetDistanceBetweenPoints(Point p1, Point p2)
        {
            var vector = p2 - p1;

            return Math.Sqrt(vector.LengthSquared);
        }

        private static void AddInterpolatedBezierPoint(StylusPointCollection bezierStylusPoints, Point bezierPoint, int[] additionalData, float pressure)
        {
            // Coordinates are clamped to StylusPoint.MinXY..MaxXY because the StylusPoint
            // constructor rejects values outside that range.
            double x = (bezierPoint.X > StylusPoint.MaxXY) ? StylusPoint.MaxXY : ((bezierPoint.X < StylusPoint.MinXY) ? StylusPoint.MinXY : bezierPoint.X);
            double y = (bezierPoint.Y > StylusPoint.MaxXY) ? StylusPoint.MaxXY : ((bezierPoint.Y < StylusPoint.MinXY) ? StylusPoint.MinXY : bezierPoint.Y);

            StylusPoint rs = new StylusPoint(x, y, pressure, bezierStylusPoints.Description, additionalData);
            bezierStylusPoints.Add(rs);
        }        

        #endregion
    }
}
