/*
 * Fits a smooth curve through pen samples and turns it back into a polyline. ConstructBezierState
 * drops samples too close to the previous kept one, then stores one start point followed by three
 * control points per segment. Flatten reads those points back in steps of three and splits each
 * cubic until it lies within the tolerance. Both methods take tolerances in Himetric and convert
 * them to WPF units. Flatten returns an empty list unless the last build succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace TalmeRen.Utilities.Bezier
{
    /// <summary>
    /// 经过采样点的分段三次贝塞尔曲线（Catmull-Rom 控制点），可按误差展平为折线。
    /// Tolerances are in Himetric units, as the stroke code passes them.
    /// </summary>
    internal class Bezier
    {
        private readonly List<Point> controlPoints = new List<Point>();

        /// <summary>
        /// 由采样点构造曲线；相距小于 fitError 的点并为一个。少于两个不同的点时返回 false
        /// </summary>
        public bool ConstructBezierState(StylusPointCollection stylusPoints, double fitError)
        {
            controlPoints.Clear();
            // Example: a fitError of 26.46 Himetric is about 1 WPF unit, so a sample must be more
            // than 1 unit from the last kept one to count.
            double minDistance = fitError / CuspData.AvalonToHimetricMultiplier;
            var points = new List<Point>();
            foreach (StylusPoint stylusPoint in stylusPoints)
            {
                Point point = (Point)stylusPoint;
                // A distance exactly equal to minDistance is dropped too, since the test is
                // strictly greater.
                if (points.Count == 0 || (point - points[points.Count - 1]).Length > minDistance)
                {
                    points.Add(point);
                }
            }
            if (points.Count < 2)
            {
                return false;
            }
            // The last sample always ends the curve.
            Point last = (Point)stylusPoints[stylusPoints.Count - 1];
            // Replacing the last kept point rather than appending keeps the spacing rule, while
            // the curve still ends at the real final sample.
            points[points.Count - 1] = last;

            controlPoints.Add(points[0]);
            for (int i = 0; i < points.Count - 1; i++)
            {
                // Ends are clamped: the first segment uses p1 for p0 and the last uses p2 for p3.
                // Example: points (0,0), (6,0), (12,6) give first-segment controls (1,0) and (6,0)
                // - (2,1) = (4,-1).
                Point p0 = points[Math.Max(i - 1, 0)];
                Point p1 = points[i];
                Point p2 = points[i + 1];
                Point p3 = points[Math.Min(i + 2, points.Count - 1)];
                controlPoints.Add(p1 + (p2 - p0) / 6);
                controlPoints.Add(p2 - (p3 - p1) / 6);
                controlPoints.Add(p2);
            }
            return true;
        }

        /// <summary>
        /// 展平为折线，折线与曲线的偏差不超过 tolerance
        /// </summary>
        public List<Point> Flatten(double tolerance)
        {
            var result = new List<Point>();
            if (controlPoints.Count == 0)
            {
                return result;
            }
            // The 0.01 floor keeps a zero or negative tolerance from forcing every curved segment
            // down to the depth limit.
            double maxDeviation = Math.Max(tolerance / CuspData.AvalonToHimetricMultiplier, 0.01);
            result.Add(controlPoints[0]);
            // The test i + 3 < Count walks whole segments only; Count is 1 + 3 times the number of
            // segments.
            for (int i = 0; i + 3 < controlPoints.Count; i += 3)
            {
                Subdivide(controlPoints[i], controlPoints[i + 1], controlPoints[i + 2], controlPoints[i + 3], maxDeviation, result, 0);
            }
            return result;
        }

        private static void Subdivide(Point p0, Point p1, Point p2, Point p3, double maxDeviation, List<Point> result, int depth)
        {
            // Depth 10 caps a segment at 1024 pieces; a piece is flat enough when both inner
            // control points lie within maxDeviation of the chord from p0 to p3.
            if (depth >= 10 || (DistanceToLine(p1, p0, p3) <= maxDeviation && DistanceToLine(p2, p0, p3) <= maxDeviation))
            {
                // Only the end point is added, because the start is already in result from the
                // previous piece.
                result.Add(p3);
                return;
            }
            // de Casteljau split at t = 0.5
            Point p01 = Mid(p0, p1), p12 = Mid(p1, p2), p23 = Mid(p2, p3);
            Point p012 = Mid(p01, p12), p123 = Mid(p12, p23);
            Point middle = Mid(p012, p123);
            Subdivide(p0, p01, p012, middle, maxDeviation, result, depth + 1);
            Subdivide(middle, p123, p23, p3, maxDeviation, result, depth + 1);
        }

        private static Point Mid(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        private static double DistanceToLine(Point p, Point a, Point b)
        {
            Vector ab = b - a;
            if (ab.Length == 0)
            {
                // Start and end coincide, so the distance to that single point is used instead of
                // a line.
                return (p - a).Length;
            }
            return Math.Abs(Vector.CrossProduct(ab, p - a)) / ab.Length;
        }
    }

    /// <summary>
    /// 单位换算
    /// </summary>
    internal static class CuspData
    {
        /// <summary>
        /// 1 英寸为 96 个 WPF 单位、2540 个 Himetric 单位
        /// </summary>
        public const double AvalonToHimetricMultiplier = 2540.0 / 96.0;
    }
}
