/*
 * Plane-geometry helpers on WPF Point values: distances, points at a given distance along a line,
 * angles and perpendicular distances from the law of cosines, slopes and direction angles,
 * tolerant point and on-line tests, and re-sorted copies of dictionaries. Everything is static;
 * the only shared state is the public tolerance fields and a private slope tolerance, so changing
 * a field changes every later call. Several helpers build on each other: CheckPointInLine relies
 * on PointCompareWithTollerance and GetVerticalLengthToLine, and GetVerticalPoint checks its
 * result with CalculateLineSlopeFromPoints. Results that fail an internal sanity check are written
 * to the console and still returned.
 */
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public class LineHelp
    {
        public static int pointCoordRound = 0;
        /// <summary>
        /// Largest perpendicular distance at which CheckPointInLine still counts a point as lying
        /// on the line.
        /// </summary>
        public static double coordCompareMaxDiff = 0.01;

        public static double GetLengthBetweenPoints(Point p0, Point p1)
        {
            // Euclidean distance, never negative; (0,0) to (3,4) gives 5.
            return Math.Sqrt(Math.Pow(p1.X - p0.X, 2) + Math.Pow(p1.Y - p0.Y, 2));
        }

        /// <summary>
        /// Inclusive range test that works whichever of d0 and d2 is larger: InMiddle(5, 3, 1)
        /// swaps to the range 1..5 and returns true.
        /// </summary>
        public static bool InMiddle(double d0, double d1, double d2)
        {
            double d = d0;

            if (d0 > d2)
            {
                d = d0;
                d0 = d2;
                d2 = d;
            }

            if (d1 >= d0 && d1 <= d2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only that p1 lies inside the axis-aligned box spanned by p0 and p2, edges
        /// included; it does not check that p1 is on the line.
        /// </summary>
        public static bool PointInPoints(Point p0, Point p1, Point p2)
        {
            if (InMiddle(p0.X, p1.X, p2.X) && InMiddle(p0.Y, p1.Y, p2.Y))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scales the direction vector by dLength / dOrgLength, so the result is dLength away from
        /// pStart toward pEnd: (0,0) to (10,0) with 4 gives (4,0), and with 15 gives (15,0), beyond
        /// pEnd. If pStart equals pEnd, dOrgLength is 0 and the coordinates come out NaN or
        /// infinite.
        /// </summary>
        public static Point GetPointByLength(Point pStart, Point pEnd, double dLength)
        {
            double dOrgLength = GetLengthBetweenPoints(pStart, pEnd);

            double x = ((dLength * (pEnd.X - pStart.X)) / dOrgLength) + pStart.X;
            double y = (dLength * (pEnd.Y - pStart.Y)) / dOrgLength + pStart.Y;

            // Sanity check only: a length within the segment should land inside the bounding box,
            // and a longer one outside it. A mismatch is logged and the point is returned anyway.
            if (dLength <= dOrgLength)
            {
                if (!PointInPoints(pStart, new Point(x, y), pEnd))
                {
                    System.Console.WriteLine("Wrong middle pStart: [{0}], pEnd: [{1}], dOrglen: {2}, dWantLen: {3}, GetP: [{4}]"
                          , pStart.ToString(), pEnd.ToString(), dOrgLength, dLength, new Point(x, y).ToString());
                }
            }
            else
            {
                if (PointInPoints(pStart, new Point(x, y), pEnd))
                {
                    System.Console.WriteLine("Wrong out pStart: [{0}], pEnd: [{1}], dOrglen: {2}, dWantLen: {3}, GetP: [{4}]"
                        , pStart.ToString(), pEnd.ToString(), dOrgLength, dLength, new Point(x, y).ToString());
                }
            }

            return new Point(x, y);
        }

        /// <summary>
        /// 夹角角度
        /// </summary>
        /// <param name="pLeft"></param>
        /// <param name="pTop"></param>
        /// <param name="pRight"></param>
        /// <returns></returns>
        public static double GetPointAngleDegree(Point pLeft, Point pTop, Point pRight)
        {
            // Angle at pTop between the rays to pLeft and pRight, in degrees from 0 to 180, from
            // the law of cosines. With pLeft (1,0), pTop (0,0) and pRight (0,1): a = b = 1, c =
            // √2, d = 0, giving 90. If pLeft or pRight equals pTop, d is 0/0 = NaN, which passes
            // both clamps, so the result is NaN.
            double a = GetLengthBetweenPoints(pLeft, pTop);

            double b = GetLengthBetweenPoints(pRight, pTop);

            double c = GetLengthBetweenPoints(pLeft, pRight);

            double d = (Math.Pow(a, 2) + Math.Pow(b, 2) - Math.Pow(c, 2)) / (2 * a * b);

            // Rounding can push the cosine slightly outside [-1, 1], where Math.Acos would return
            // NaN.
            if (d < -1)
            {
                d = -1;
            }
            if (d > 1)
            {
                d = 1;
            }

            return Math.Acos(d) * 180 / (Math.PI);
        }

        /// <summary>
        /// 获取垂直点坐标
        /// </summary>
        /// <param name="p"></param>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public static Point GetVerticalPoint(Point p, Point pStart, Point pEnd)
        {
            // Orders the ends by X, so pStart is the left end for the projection below.
            if (pStart.X > pEnd.X)
            {
                Point pNew = pStart;
                pStart = pEnd;
                pEnd = pNew;
            }
            double a = LineHelp.GetLengthBetweenPoints(p, pStart);

            // With p on pStart, the cosine below would divide by zero, so the foot is pStart
            // itself.
            if (a == 0)
            {
                return pStart;
            }

            double b = GetLengthBetweenPoints(pEnd, pStart);

            double c = GetLengthBetweenPoints(p, pEnd);

            double d = (Math.Pow(a, 2) + Math.Pow(b, 2) - Math.Pow(c, 2)) / (2 * a * b);

            if (d < -1)
            {
                d = -1;
            }
            if (d > 1)
            {
                d = 1;
            }

            // e is the signed projection of p onto the line, measured from pStart. The foot is
            // pStart plus e times the unit direction; it falls before pStart when e < 0 and past
            // pEnd when e > b. Example: pStart (0,0), pEnd (10,0), p (3,4) give a = 5, b = 10, c =
            // √65, d = 0.6, e = 3, so the foot is (3,0).
            double e = d * a;

            double x = e * (pEnd.X - pStart.X) / b + (pStart.X);

            double y = e * (pEnd.Y - pStart.Y) / b + (pStart.Y);

            Point ret = new Point(x, y);

            // If the foot is on the line, the slopes from it to both ends match. For a vertical
            // line both are double.MaxValue and the difference is 0. A mismatch is only logged.
            double dSlope1 = CalculateLineSlopeFromPoints(ret, pEnd);

            double dSlope2 = CalculateLineSlopeFromPoints(ret, pStart);

            if (Math.Abs(dSlope1 - dSlope2) > slopeCompareMaxDiff)
            {
                System.Console.WriteLine("Calculated failed: line start: [{0}], [{1}], Pout: [{2}], vertical point: [{3}], slope1: {4}, slope2: {5}"
                    , pStart, pEnd, p, ret, dSlope1, dSlope2);
            }

            return ret;
        }

        /// <summary>
        /// 余弦定理，求得垂直到原点到线段的距离
        /// </summary>
        /// <param name="p"></param>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public static double GetVerticalLengthToLine(Point p, Point pStart, Point pEnd)
        {
            // Perpendicular distance from p to the infinite line through both points, computed as
            // a·sin(angle at pStart). With p (3,4) and the line (0,0)–(10,0), the angle has cosine
            // 0.6 and sine 0.8, giving 4. Points beyond the ends are measured to the extended
            // line.
            double a = LineHelp.GetLengthBetweenPoints(p, pStart);

            double b = GetLengthBetweenPoints(pEnd, pStart);

            double c = GetLengthBetweenPoints(p, pEnd);

            // p on either end gives 0 directly and avoids a zero denominator in the cosine.
            if (a == 0 || c == 0)
            {
                return 0;
            }

            double d = (Math.Pow(a, 2) + Math.Pow(b, 2) - Math.Pow(c, 2)) / (2 * a * b);

            if (d < -1)
            {
                d = -1;
            }
            if (d > 1)
            {
                d = 1;
            }

            double e = Math.Acos(d);//弧度

            return Math.Sin(e) * a;
        }

        /// <summary>
        /// 求两点之间的中间点
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public static Point GetMiddlePoint(Point pStart, Point pEnd)
        {
            var x = ((pEnd.X - pStart.X) / 2) + pStart.X;
            var y = ((pEnd.Y - pStart.Y) / 2) + pStart.Y;
            return new Point(x, y);
        }

        public static bool CheckPointInLine(Point p, Point pStart, Point pEnd)
        {
            // Any NaN coordinate, or ends within 0.01 of each other, returns false, because no
            // line can be formed.
            if (double.IsNaN(pStart.X) || double.IsNaN(pStart.Y) || double.IsNaN(pEnd.X) || double.IsNaN(pEnd.Y)
                    || PointCompareWithTollerance(pStart, pEnd) || double.IsNaN(p.X) || double.IsNaN(p.Y))
                return false;

            // Because the distance is to the extended line, a collinear point outside the segment
            // also passes: (20, 0.005) against (0,0)–(10,0) is true.
            double length = GetVerticalLengthToLine(p, pStart, pEnd);

            if (length <= coordCompareMaxDiff)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 夹角正对点的坐标
        /// </summary>
        /// <param name="pTop"></param>
        /// <param name="pLeft"></param>
        public static Point GetVerticalAnglePoint(Point pTop, Point pLeft, Point pRight)
        {
            // Computes pLeft + pRight − pTop, the parallelogram corner opposite pTop: pTop (0,0),
            // pLeft (1,0) and pRight (0,1) give (1,1).
            var x = pRight.X - pTop.X + pLeft.X;
            var y = pRight.Y - (pTop.Y - pLeft.Y);

            return new Point(x, y);
        }

        /// <summary>
        /// Returns a new dictionary filled in ascending key order and leaves the input unchanged.
        /// The order lives only in the insertion order of the new dictionary.
        /// </summary>
        public static Dictionary<double, Point> SortDic(Dictionary<double, Point> dicInput)
        {
            var sortedVLinePoint = from keyVal in dicInput
                                   orderby keyVal.Key ascending
                                   select keyVal;

            var resultDic = sortedVLinePoint.ToDictionary(pair => pair.Key,
               pair => pair.Value);
            return resultDic;
        }

        public static Dictionary<Point, List<BaseLine>> SortDic(Dictionary<Point, List<BaseLine>> dicInput)
        {
            // Sorts by X alone; keys with equal X keep their input order, because orderby is
            // stable.
            var sortedVLinePoint = from keyVal in dicInput
                                   orderby keyVal.Key.X ascending
                                   select keyVal;

            var resultDic = sortedVLinePoint.ToDictionary(pair => pair.Key,
               pair => pair.Value);
            return resultDic;
        }


        /// <summary>
        /// Same as the other overloads, but descending by key.
        /// </summary>
        public static Dictionary<double, BaseLine> SortDic(Dictionary<double, BaseLine> dicInput)
        {
            var sortedVLinePoint = from keyVal in dicInput
                                   orderby keyVal.Key descending
                                   select keyVal;

            var resultDic = sortedVLinePoint.ToDictionary(pair => pair.Key,
               pair => pair.Value);
            return resultDic;
        }

        /// <summary>
        /// 计算线段斜率
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public static double CalculateLineSlopeFromPoints(Point pStart, Point pEnd)
        {
            // Returns 0 for a NaN coordinate or ends within 0.01 of each other, so 0 can mean
            // either a horizontal line or no line at all.
            if (double.IsNaN(pStart.X) || double.IsNaN(pStart.Y) || double.IsNaN(pEnd.X) || double.IsNaN(pEnd.Y)
                    || PointCompareWithTollerance(pStart, pEnd))
                return 0;

            if (pStart.X > pEnd.X)
            {
                Point pNew = pStart;
                pStart = pEnd;
                pEnd = pNew;
            }
            else if (pStart.X == pEnd.X)
            {
                // Vertical lines return double.MaxValue in place of an infinite slope. This branch
                // is reached only when no swap happened, which covers every case of equal X.
                return double.MaxValue;
            }

            // Y is not flipped here, unlike CalculateLineDegree: (0,0) to (2,4) gives 2.
            var slope = (pEnd.Y - pStart.Y) / (pEnd.X - pStart.X);
            return slope;
        }

        public static Point CalculateAngleMiddlePoint(Point pLeft, Point pTop, Point pRight, double dRadius, double dOffset)
        {
            // Both lines give the midpoint of pLeft and pRight, written with different reference
            // ends.
            var x = (pRight.X - pLeft.X) / 2 + pLeft.X;
            var y = (pLeft.Y - pRight.Y) / 2 + pRight.Y;

            // p lies dRadius from pTop toward that midpoint.
            var p = LineHelp.GetPointByLength(pTop, new Point(x, y), dRadius);

            // The result lies dOffset + dRadius / 2 from the midpoint, back toward p. Example:
            // pTop (0,0), pLeft (−10,10), pRight (10,10), radius 4, offset 0 give midpoint (0,10),
            // p (0,4) and result (0,8).
            var curveP = LineHelp.GetPointByLength(new Point(x, y), p, dOffset + dRadius / 2);

            return curveP;
        }

        /// <summary>
        /// start为原点，end为坐标计算，顺时针度
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public static double CalculateLineDegree(Point pStart, Point pEnd)
        {
            // The slope negates the Y difference, so 0 points toward +X, 90 toward smaller Y, 180
            // toward −X and 270 toward larger Y.
            var slope = double.MaxValue;

            if (pEnd.X != pStart.X)
            {
                slope = (pStart.Y - pEnd.Y) / (pEnd.X - pStart.X);
            }

            // Equal X; identical points also land here and give 90.
            if (slope == double.MaxValue)
            {
                if (pEnd.Y > pStart.Y)
                {
                    return 270;
                }

                return 90;
            }

            if (slope == 0)
            {
                if (pStart.X < pEnd.X)
                {
                    return 0;
                }

                return 180;
            }

            var degree = Math.Atan(slope) * 180 / (Math.PI);

            // Math.Atan only covers −90 to 90, so the quadrant comes from the signs of the
            // differences. pStart (0,0) to pEnd (−1,1) has slope 1, giving 45, which becomes 225.
            // Up-left becomes 180 + degree, and down-right becomes 360 + degree.
            if (degree < 0)
            {
                if (pStart.X > pEnd.X && pStart.Y > pEnd.Y)
                {
                    degree = 180 + degree;
                }
                else
                {
                    degree = 360 + degree;
                }
            }
            else
            {
                if (pStart.X > pEnd.X && pStart.Y < pEnd.Y)
                {
                    degree = 180 + degree;
                }
            }

            return degree;
        }

        public static bool PointCompareWithTollerance(Point p1, Point p2, double dDiff = 0.01)
        {
            // Exact equality short-circuits. Otherwise each axis must differ by strictly less than
            // dDiff, a square rather than a circle: (0,0) and (0.009,0.009) match even though they
            // are about 0.0127 apart.
            if (p1.Equals(p2))
                return true;

            return Math.Abs(p1.X - p2.X) < dDiff && Math.Abs(p1.Y - p2.Y) < dDiff;
        }

        public static Point GetInLinePointFromXCoord(double x, Point pStart, Point pEnd)
        {
            if (pStart.X > pEnd.X)
            {

                Point pNew = pStart;
                pStart = pEnd;
                pEnd = pNew;
            }

            // X outside the segment's span yields (NaN, NaN).
            if (pStart.X <= x && x <= pEnd.X)
            {
                // An exact end X returns that end. This also covers a vertical segment without
                // dividing by zero.
                if (pStart.X == x)
                {
                    return pStart;
                }
                else if (pEnd.X == x)
                {
                    return pEnd;
                }

                // Linear interpolation from pStart: (0,0) to (10,20) at x = 5 gives 0 − (−2)·5 =
                // 10.
                var dCurrentY = pStart.Y - (pStart.Y - pEnd.Y) / (pEnd.X - pStart.X) * (x - pStart.X);
                return new Point(x, dCurrentY);
            }

            return new Point(double.NaN, double.NaN);
        }

        /// <summary>
        /// Tolerance for the slope check in GetVerticalPoint, which only decides whether a message
        /// is logged.
        /// </summary>
        private static double slopeCompareMaxDiff = 0.00001;


        /// <summary>
        /// 计算直线方程
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        private static Func<double, double> CalculateFuncFromPoints(Point pStart, Point pEnd)
        {
            // Returns null for NaN or near-identical ends; otherwise a function for y = kx + b.
            // (0,1) and (2,5) give k = 2 and b = 1. For ends with equal X, k is infinite and the
            // function gives no finite values.
            if (double.IsNaN(pStart.X) || double.IsNaN(pStart.Y) || double.IsNaN(pEnd.X) || double.IsNaN(pEnd.Y)
                    || PointCompareWithTollerance(pStart, pEnd))
                return null;

            if (pStart.X > pEnd.X)
            {
                Point pNew = pStart;
                pStart = pEnd;
                pEnd = pNew;
            }

            var k = (pEnd.Y - pStart.Y) / (pEnd.X - pStart.X);
            var b = pStart.Y - k * pStart.X;

            Func<double, double> ret = (x) =>
            {
                return k * x + b;
            };

            return ret;
        }
    }
}
