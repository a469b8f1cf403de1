/*
 * Stateless geometry on WPF Point, Vector and Matrix values for lines, Bézier midpoints, angles,
 * rotation, line intersection, bounds and point-in-polygon tests. The only call between methods is
 * that GetMiddleVerticalPoint uses GetMiddlePoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 平面几何计算。坐标为屏幕坐标（y 向下），角度以度计，正角为顺时针，与 RotateTransform 一致。
    /// </summary>
    public static class MathHelper
    {
        public static double GetLineLength(Point p1, Point p2)
        {
            return (p2 - p1).Length;
        }

        public static Point GetMiddlePoint(Point p1, Point p2)
        {
            return new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
        }

        /// <summary>
        /// 三次贝塞尔曲线 p0-p1-p2-p3 在 t = 0.5 处的点
        /// </summary>
        public static Point GetMiddlePoint(Point p0, Point p1, Point p2, Point p3)
        {
            // The Bernstein weights at t = 0.5 are 1, 3, 3, 1 over 8: the points (0,0), (0,8),
            // (8,8), (8,0) give (4,6).
            return new Point((p0.X + 3 * p1.X + 3 * p2.X + p3.X) / 8, (p0.Y + 3 * p1.Y + 3 * p2.Y + p3.Y) / 8);
        }

        /// <summary>
        /// 线段中点沿垂线方向偏移 distance 的点；从起点看向终点时偏向左侧（水平向右的线在其上方）
        /// </summary>
        public static Point GetMiddleVerticalPoint(Point start, Point end, double distance)
        {
            Point middle = GetMiddlePoint(start, end);
            Vector direction = end - start;
            // A zero-length segment has no direction, and Normalize would produce NaN, so the
            // midpoint is returned as is.
            if (direction.Length == 0)
            {
                return middle;
            }
            direction.Normalize();
            // (dy, -dx) turns the unit direction a quarter turn: from (0,0) to (10,0) with
            // distance 5 the result is (5,-5).
            return middle + new Vector(direction.Y, -direction.X) * distance;
        }

        /// <summary>
        /// 从 (x1, y1) 朝 (x2, y2) 方向前进 length 所到的点
        /// </summary>
        public static Point GetPointInLine(double x1, double y1, double x2, double y2, double length)
        {
            Vector direction = new Vector(x2 - x1, y2 - y1);
            if (direction.Length == 0)
            {
                return new Point(x1, y1);
            }
            direction.Normalize();
            // A negative length moves away from (x2, y2).
            return new Point(x1, y1) + direction * length;
        }

        /// <summary>
        /// 以 o 为顶点，从射线 o→a 顺时针转到射线 o→b 的角度，范围 [0, 360)
        /// </summary>
        public static double GetAngle(Point o, Point a, Point b)
        {
            // The Atan2 difference lies between -360 and 360; with o at the origin, a at (1,0) and
            // b at (0,1) it is 90, a quarter turn clockwise on screen.
            double angle = (Math.Atan2(b.Y - o.Y, b.X - o.X) - Math.Atan2(a.Y - o.Y, a.X - o.X)) * 180 / Math.PI;
            if (angle < 0)
            {
                angle += 360;
            }
            // Adding 360 to a tiny negative value can round to exactly 360, which is folded back
            // to 0.
            return angle >= 360 ? angle - 360 : angle;
        }

        /// <summary>
        /// 点绕 center 旋转 angle 度
        /// </summary>
        public static Point RotatePoint(Point point, Point center, double angle)
        {
            Matrix matrix = Matrix.Identity;
            // Rotating (10,0) about the origin by 90 gives (0,10).
            matrix.RotateAt(angle, center.X, center.Y);
            return matrix.Transform(point);
        }

        public static Point TranslatePoint(Point point, double offsetX, double offsetY)
        {
            return new Point(point.X + offsetX, point.Y + offsetY);
        }

        /// <summary>
        /// 直线 p1p2 与直线 p3p4 的交点；两线平行时返回 p2
        /// </summary>
        public static Point GetIntersection(Point p1, Point p2, Point p3, Point p4)
        {
            Vector d1 = p2 - p1;
            Vector d2 = p4 - p3;
            double cross = Vector.CrossProduct(d1, d2);
            if (Math.Abs(cross) < 1e-10)
            {
                return p2;
            }
            // t places the crossing on p1 + t·d1 and is not limited to 0..1, so the point may lie
            // outside both segments; p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) give t = 0.5 and the
            // point (1,0).
            double t = Vector.CrossProduct(p3 - p1, d2) / cross;
            return p1 + d1 * t;
        }

        /// <summary>
        /// 包含全部点的最小矩形
        /// </summary>
        public static Rect GetRectFromPoints(IEnumerable<Point> points)
        {
            // With no points the result stays Rect.Empty, and a single point gives a rectangle of
            // zero size.
            Rect rect = Rect.Empty;
            foreach (Point point in points)
            {
                rect.Union(point);
            }
            return rect;
        }

        /// <summary>
        /// 点 (x, y) 是否在 nvert 个顶点的多边形内（射线法）
        /// </summary>
        public static bool PositionPnpoly(int nvert, IList<double> vertx, IList<double> verty, double x, double y)
        {
            bool inside = false;
            // j trails i, so the first pass uses the closing edge from the last vertex back to the
            // first.
            for (int i = 0, j = nvert - 1; i < nvert; j = i++)
            {
                // The first test keeps only edges that straddle the horizontal line through y,
                // which also excludes horizontal edges and division by zero; the second counts
                // crossings to the right of x, and an odd count means inside. For the square
                // (0,0), (2,0), (2,2), (0,2), the point (1,1) flips once, at x = 2.
                if (((verty[i] > y) != (verty[j] > y)) &&
                    (x < (vertx[j] - vertx[i]) * (y - verty[i]) / (verty[j] - verty[i]) + vertx[i]))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// 多边形内角和与 (n - 2) × 180 的差，正数表示多出的度数
        /// </summary>
        public static int CheckAngleAvaliable(List<int> angles)
        {
            // The angles 90, 90, 90, 100 give 370 - 360 = 10, and an empty list gives 360.
            return angles.Sum() - (angles.Count - 2) * 180;
        }
    }
}
