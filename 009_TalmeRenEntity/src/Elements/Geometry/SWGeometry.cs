/*
 * Base for shapes described by an ordered vertex list that is treated as a closed polygon.
 * GetBounds takes the vertices' extent plus half the stroke thickness, and TransformPoint rotates
 * every vertex about that box's centre and then shifts it. SetAngle finds a vertex's neighbours
 * through the wrapping GetNextPoint and GetPreviousPoint. GetRealAngle then uses a
 * point-in-polygon test over all vertices to choose between the raw angle and its complement, and
 * to set the drawing direction.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
namespace TalmeRen.Entity.Elements.Geometry
{
    using Point = System.Windows.Point;

    public class SWGeometry : SWElement
    {
        /// <summary>
        /// 顶点集合
        /// </summary>
        private List<SWPoint> lstPoint;

        /// <summary>
        /// 顶点集合
        /// </summary>
        public List<SWPoint> LstPoint
        {
            get => lstPoint;
            set
            {
                lstPoint = value;
                RaisePropertyChanged("LstPoint");
            }
        }

        /// <summary>
        /// This hides the base property instead of overriding it, so vertices are recoloured only
        /// when the element is used through SWGeometry or a subclass type. A null list is replaced
        /// by an empty one, so the setter works before LstPoint is assigned.
        /// </summary>
        public string StrStrokeColor
        {
            get => base.StrStrokeColor;
            set
            {
                base.StrStrokeColor = value;
                foreach (SWPoint point in lstPoint ?? new List<SWPoint>())
                {
                    point.StrFontColor = value;
                }
            }
        }

        #region 操作选择

        /// <summary>
        /// 转换位置信息
        /// </summary>
        /// <param name="offsetX">水平方向转变值</param>
        /// <param name="offsetY">垂直方向转变值</param>
        /// <param name="rotate">旋转坐标</param>
        public void TransformPoint(double offsetX, double offsetY, double rotate)
        {
            // The box is measured once, before any vertex moves, so all vertices turn about one
            // centre; the stroke padding is symmetric and does not shift it. Example: with centre
            // (5,5), point (10,5), rotate 90 and offset (1,0), the rotation gives (5,10) and the
            // shift gives (6,10). LstPoint must be non-null.
            Rect rect = GetBounds();
            foreach (var point in LstPoint)
            {
                Matrix mtx_Rotate = new Matrix();
                mtx_Rotate.RotateAt(rotate, rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                mtx_Rotate.Translate(offsetX, offsetY);
                Point NewPoint = mtx_Rotate.Transform(new Point(point.DblX, point.DblY));
                point.DblX = NewPoint.X;
                point.DblY = NewPoint.Y;
            }
        }

        /// <summary>
        /// 得到大小
        /// </summary>
        /// <returns></returns>
        public Rect GetBounds()
        {
            //初始化上下左右移动边界
            double left = Double.MaxValue;
            double top = Double.MaxValue;
            double right = Double.MinValue;
            double bottom = Double.MinValue;
            if (lstPoint != null)
            {
                foreach (var point in lstPoint)
                {
                    left = Math.Min(point.DblX, left);
                    top = Math.Min(point.DblY, top);
                    right = Math.Max(point.DblX, right);
                    bottom = Math.Max(point.DblY, bottom);
                }
            }
            // Example: vertices (0,0) and (10,4) with thickness 2 give the corners (-1,-1) and
            // (11,5). With a null or empty list the sentinel extremes remain, so the box spans the
            // full double range rather than being empty.
            left = left - this.IntStrokeThickness / 2;
            top = top - this.IntStrokeThickness / 2;
            right = right + this.IntStrokeThickness / 2;
            bottom = bottom + this.IntStrokeThickness / 2;
            return new Rect(new Point(left, top), new Point(right, bottom));
        }

        /// <summary>
        /// 得到顶点集合里面的下一个顶点
        /// </summary>
        /// <param name="current">当前坐标</param>
        /// <returns></returns>
        public SWPoint GetNextPoint(SWPoint current)
        {
            SWPoint nextPoint = null;
            // At the last index the walk wraps to the first vertex; in a list of 4, index 3 leads
            // to index 0. If current is absent, IndexOf gives -1 and the first vertex is returned.
            var currentIndex = lstPoint.IndexOf(current);
            if (currentIndex == LstPoint.Count - 1)
            {
                nextPoint = LstPoint[0];
            }
            else
            {
                nextPoint = LstPoint[currentIndex + 1];
            }
            return nextPoint;
        }

        /// <summary>
        /// 顶点集合里面的上一个顶点
        /// </summary>
        /// <param name="current">当前坐标</param>
        /// <returns></returns>
        public SWPoint GetPreviousPoint(SWPoint current)
        {
            SWPoint PreviousSwPoint = null;
            // Index 0 wraps to the last vertex; in a list of 4 it leads to index 3. current must
            // be in the list, because an index of -1 would read index -2 and throw.
            var currentIndex = lstPoint.IndexOf(current);
            if (currentIndex == 0)
            {
                PreviousSwPoint = LstPoint[LstPoint.Count - 1];
            }
            else
            {
                PreviousSwPoint = LstPoint[currentIndex - 1];
            }
            return PreviousSwPoint;
        }

        /// <summary>
        /// 顶点集合设置角度
        /// </summary>
        /// <param name="current"></param>
        public void SetAngle(SWPoint current)
        {
            SWPoint next = GetNextPoint(current);
            SWPoint previous = GetPreviousPoint(current);
            SetAngle(current, next, previous);
        }

        /// <summary>
        /// 顶点集合设置角度
        /// </summary>
        /// <param name="current">需要设置的顶点</param>
        /// <param name="next">顶点的下个顶点集</param>
        /// <param name="previous">顶点的上个顶点集</param>
        public void SetAngle(SWPoint current, SWPoint next, SWPoint previous)
        {
            // ClockWise goes in by reference because GetRealAngle leaves it unchanged when the
            // angle is exactly 180.
            bool tempClockwise = current.ClockWise;
            current.DblAngle = GetRealAngle(new Point(current.DblX, current.DblY), new Point(next.DblX, next.DblY), new Point(previous.DblX, previous.DblY), ref tempClockwise);
            current.ClockWise = tempClockwise;
            // Halves round away from zero, so 89.5 becomes 90 and 90.5 becomes 91.
            current.IntAngle = (int)Math.Round(current.DblAngle, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 得到变形图形的顶点角度
        /// </summary>
        /// <param name="PointO"></param>
        /// <param name="PointA"></param>
        /// <param name="PointB"></param>
        /// <param name="drawAngleClockwise"></param>
        /// <returns></returns>
        private double GetRealAngle(Point PointO, Point PointA, Point PointB, ref bool drawAngleClockwise)
        {
            // moreArgument ends true when a probe near PointO falls inside the polygon, or in the
            // last branch when the slope test says so. True forces the returned angle to at most
            // 180, and false forces it to at least 180.
            Point Inner = default(Point);
            List<double> LstDblX = LstPoint.Select(x => x.DblX).ToList();
            List<double> LstDblY = LstPoint.Select(x => x.DblY).ToList();
            bool moreArgument = false;
            // These four branches apply when PointO is at or beyond both neighbours in x or in y.
            // The probe comes from GetPointInLine on the line from PointO toward the midpoint of
            // PointA and PointB, and is tested against all vertices.
            if (PointO.X >= PointA.X && PointO.X >= PointB.X)
            {
                Point midPoint = MathHelper.GetMiddlePoint(PointA, PointB);
                Inner = MathHelper.GetPointInLine(PointO.X, PointO.Y, midPoint.X, midPoint.Y, 2);
                if (MathHelper.PositionPnpoly(lstPoint.Count, LstDblX, LstDblY, Inner.X, Inner.Y))
                {
                    moreArgument = true;
                }
            }
            else if (PointO.X <= PointA.X && PointO.X <= PointB.X)
            {
                Point midPoint = MathHelper.GetMiddlePoint(PointA, PointB);
                Inner = MathHelper.GetPointInLine(PointO.X, PointO.Y, midPoint.X, midPoint.Y, 2);
                if (MathHelper.PositionPnpoly(lstPoint.Count, LstDblX, LstDblY, Inner.X, Inner.Y))
                {
                    moreArgument = true;
                }
            }
            else if (PointO.Y <= PointA.Y && PointO.Y <= PointB.Y)
            {
                Point midPoint = MathHelper.GetMiddlePoint(PointA, PointB);
                Inner = MathHelper.GetPointInLine(PointO.X, PointO.Y, midPoint.X, midPoint.Y, 2);
                if (MathHelper.PositionPnpoly(lstPoint.Count, LstDblX, LstDblY, Inner.X, Inner.Y))
                {
                    moreArgument = true;
                }
            }
            else if (PointO.Y >= PointA.Y && PointO.Y >= PointB.Y)
            {
                Point midPoint = MathHelper.GetMiddlePoint(PointA, PointB);
                Inner = MathHelper.GetPointInLine(PointO.X, PointO.Y, midPoint.X, midPoint.Y, 2);
                if (MathHelper.PositionPnpoly(lstPoint.Count, LstDblX, LstDblY, Inner.X, Inner.Y))
                {
                    moreArgument = true;
                }
            }
            else
            {
                // Reached only when PointO lies strictly between PointA and PointB in both x and
                // y, so both slope divisions have non-zero divisors. The probe is PointO with 2
                // added to y.
                Inner.X = PointO.X;
                Inner.Y = PointO.Y + 2;
                bool firstLineIsIn = MathHelper.PositionPnpoly(lstPoint.Count, LstDblX, LstDblY, Inner.X, Inner.Y);
                double slopeFirst = (PointO.Y - PointA.Y) / (PointO.X - PointA.X);
                double slopeSecond = (PointB.Y - PointA.Y) / (PointB.X - PointA.X);
                var orientationFirst = PointO.X > PointA.X ? true : false;
                // For an inside probe, moreArgument is true when slopeSecond > slopeFirst and
                // PointO is right of PointA, or when slopeSecond <= slopeFirst and PointO is left
                // of it. For an outside probe the sides are reversed.
                if (firstLineIsIn)
                {
                    if (slopeSecond > slopeFirst)
                    {
                        if (orientationFirst)
                        {
                            moreArgument = true;
                        }
                    }
                    else
                    {
                        if (!orientationFirst)
                        {
                            moreArgument = true;
                        }
                    }
                }
                else
                {
                    if (slopeSecond > slopeFirst)
                    {
                        if (!orientationFirst)
                        {
                            moreArgument = true;
                        }
                    }
                    else
                    {
                        if (orientationFirst)
                        {
                            moreArgument = true;
                        }
                    }
                }
            }
            // Example: with a raw 90, moreArgument true keeps 90 and sets the direction true,
            // while false gives 270 and direction false. A raw 250 with moreArgument true gives
            // 110 and direction false. Exactly 180 leaves the direction as passed in.
            double angle = MathHelper.GetAngle(PointO, PointA, PointB);
            bool firstLineOrientation = true;
            if (angle < 180 && !moreArgument)
            {
                angle = 360 - angle;
                firstLineOrientation = false;
            }
            else if (angle > 180 & moreArgument)
            {
                angle = 360 - angle;
                firstLineOrientation = false;
            }
            if (angle != 180)
            {
                drawAngleClockwise = firstLineOrientation;
            }
            return angle;
        }

        #endregion 操作选择
    }
}
