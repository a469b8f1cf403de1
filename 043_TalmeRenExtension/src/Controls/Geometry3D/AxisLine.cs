/*
 * Draws an invisible but hit-testable segment on a Canvas and turns pointer drags along it into
 * signed length changes. A press records a reference point and raises OnSizeChangeStart. Each move
 * projects the pointer onto the segment's line with GetVerticalPoint and passes the distance from
 * the reference to OnSizeChangedDelta. That distance is negative when the projection has moved
 * back toward axisStart. When the callback returns true the reference jumps to the projection, so
 * later deltas are incremental; release resets the reference and raises OnSizeChangeEnd. A Thumb
 * variant raises the same events, and CalculateLineDegree supplies its on-screen rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class AxisLine : WireframeLine
    {
        //判断axis方向与距离
        /// <summary>
        /// 判断改变的委托
        /// </summary>
        /// <param name="szName">改变的线段名称</param>
        /// <param name="dDelta">变化的距离</param>
        /// <returns>是否根据改变了axis</returns>
        public delegate bool SizeChangedDelta(string szName, double dDelta);
        /// <summary>
        /// Receives the line name and a signed distance; returning true accepts the step and moves
        /// the reference point, while false keeps measuring from the old one, so the distance grows
        /// until a step is accepted.
        /// </summary>
        public SizeChangedDelta OnSizeChangedDelta;

        public delegate void SizeChangeStart(string szName);
        public SizeChangeStart OnSizeChangeStart;

        public delegate void SizeChangeEnd(string szName);
        public SizeChangeEnd OnSizeChangeEnd;

        /// <summary>
        /// NaN in both coordinates means no press is active; MouseMove reports nothing until a
        /// press sets it.
        /// </summary>
        private Point _startPoint = new Point(double.NaN, double.NaN);

        /// <summary>
        /// Segment ends in coordinates of the visible canvas; drags are projected onto the line
        /// through them, and ModifyLineEnd moves only axisEnd.
        /// </summary>
        public Point axisStart;
        public Point axisEnd;

        public Thumb axisThumb;
        /// <summary>
        /// Chooses between the transparent Polyline handle and the Thumb handle; the same flag
        /// decides how ModifyLineEnd updates the shape.
        /// </summary>
        bool DrageUseLine = true;
        
        /// <summary>
        /// Properties are set before the handle is built; the handle's event handlers read
        /// WireframeVisibleCanvas and WireframeName.
        /// </summary>
        public AxisLine(string szName, Point pStart, Point pEnd, Canvas visibleCanvas, double dWidth)
        {
            WireframeName = szName;
            WireframeThickness = dWidth;
            WireframeBrush = Brushes.Transparent;
            WireframeVisibleCanvas = visibleCanvas;
            WireframeInvisibleCanvas = null;
            axisStart = pStart;
            axisEnd = pEnd;
            if (DrageUseLine)
            {
                CreateLine(szName, pStart, pEnd, visibleCanvas, dWidth);
            }
            else
            {
                CreateThumb(szName, pStart, pEnd, visibleCanvas, dWidth);
            }
        }

        /// <summary>
        /// Keeps axisStart fixed. The polyline gets a new PointCollection, while the thumb gets
        /// only a new Width, and its position and rotation stay as set at creation.
        /// </summary>
        public void ModifyLineEnd(Point pEnd)
        {
            axisEnd = pEnd;

            if (DrageUseLine)
            {
                vhitPolyline.Points = new PointCollection { axisStart, axisEnd };
            }
            else
            {
                double dLength = MathUtils.LengthBetweenTwoPoints(axisStart, axisEnd);
                axisThumb.Width = dLength;
            }
        }

        #region Thumb

        /// <summary>
        /// Takes the thumb off the canvas if one exists and is still a child, then lets the base
        /// class remove the rest; both checks let this run for either kind of handle.
        /// </summary>
        public override void RemoveLine()
        {
            if (axisThumb != null)
            {
                if (WireframeVisibleCanvas != null)
                {
                    if (WireframeVisibleCanvas.Children.Contains(axisThumb))
                    {
                        WireframeVisibleCanvas.Children.Remove(axisThumb);
                    }
                }
            }
            base.RemoveLine();
        }
        /// <summary>
        /// Places a semi-transparent Thumb of the segment's length and the given height with its
        /// top-left at pStart, then rotates it about pStart. CalculateLineDegree measures
        /// counterclockwise with Y up, while RotateTransform turns clockwise on screen, hence 360
        /// minus the angle: an end up and to the right at 45° gives a 315° rotation.
        /// </summary>
        private void CreateThumb(string szName, Point pStart, Point pEnd, Canvas visibleCanvas, double dWidth)
        {
            axisThumb = new Thumb();
            axisThumb.Background = Brushes.Black;
            axisThumb.Opacity = 0.4;
            double dLength = MathUtils.LengthBetweenTwoPoints(pStart, pEnd);
            axisThumb.Width = dLength;
            axisThumb.Height = dWidth;
            Canvas.SetLeft(axisThumb, pStart.X);
            Canvas.SetTop(axisThumb, pStart.Y);

            double angle = 360 - CalculateLineDegree(pStart, pEnd);
            RotateTransform zhuan = new RotateTransform(angle, pStart.X, pStart.Y);
            axisThumb.RenderTransform = zhuan;

            axisThumb.DragStarted += AxisThumb_DragStarted;
            axisThumb.DragDelta += AxisThumb_DragDelta;
            axisThumb.DragCompleted += AxisThumb_DragCompleted;

            visibleCanvas.Children.Add(axisThumb);
        }
        private void AxisThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _startPoint = new Point(double.NaN, double.NaN);
            if (OnSizeChangeEnd != null)
            {
                OnSizeChangeEnd(WireframeName);
            }
        }

        /// <summary>
        /// Ignores the step when the pointer projects onto or behind axisStart; otherwise the
        /// callback gets the thumb's horizontal change, and an accepted step moves the reference to
        /// the projection.
        /// </summary>
        private void AxisThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (OnSizeChangedDelta != null)
            {
                Point now = Mouse.GetPosition(WireframeVisibleCanvas);
                Point pVertical = GetVerticalPoint(now, axisStart, axisEnd);
                if (PointInPoints(pVertical, axisStart, axisEnd))
                {
                    return;
                }

                double dHLength = Math.Sqrt(Math.Pow(e.HorizontalChange, 2) + Math.Pow(e.VerticalChange, 2));

                if (PointInPoints(axisStart, pVertical, _startPoint))
                {
                    dHLength = -dHLength;
                }

                bool bChanged = OnSizeChangedDelta(WireframeName, e.HorizontalChange);
                if (bChanged)
                {
                    _startPoint = pVertical;
                }
            }
        }

        /// <summary>
        /// Records the pointer in canvas coordinates as the reference point for this drag.
        /// </summary>
        private void AxisThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _startPoint = Mouse.GetPosition(WireframeVisibleCanvas);
            if (OnSizeChangeStart != null)
            {
                OnSizeChangeStart(WireframeName);
            }
        }
        #endregion

        /// <summary>
        /// A Transparent stroke, unlike a null one, keeps the polyline hit-testable, so the
        /// invisible line still receives mouse events across its whole thickness.
        /// </summary>
        private void CreateLine(string szName, Point pStart, Point pEnd, Canvas visibleCanvas, double dWidth)
        {
            vhitPolyline = new Polyline();
            vhitPolyline.Stroke = Brushes.Transparent;
            vhitPolyline.StrokeThickness = dWidth;
            vhitPolyline.Points = new PointCollection { pStart, pEnd };

            WireframeName = szName;
            WireframeThickness = dWidth;
            WireframeBrush = Brushes.Transparent;
            vhitPolyline.MouseLeftButtonDown += AdjustSize_MouseLeftButtonDown1;
            vhitPolyline.MouseLeftButtonUp += AdjustSize_MouseLeftButtonUp;

            vhitPolyline.MouseMove += AdjustSize_MouseMove;

            WireframeVisibleCanvas = visibleCanvas;
            WireframeInvisibleCanvas = null;
            axisStart = pStart;
            axisEnd = pEnd;
            visibleCanvas.Children.Add(vhitPolyline);
        }

        /// <summary>
        /// With axisStart (0,0), axisEnd (100,0) and a reference at (50,0), a pointer at (60,5)
        /// projects to (60,0) and gives +10. A pointer at (40,-3) projects to (40,0), which lies
        /// between axisStart and the reference, and gives -10.
        /// </summary>
        private void AdjustSize_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!(double.IsNaN(_startPoint.X) || double.IsNaN(_startPoint.X)))
                {
                    Point now = e.GetPosition(WireframeVisibleCanvas);
                    Point pVertical = GetVerticalPoint(now, axisStart, axisEnd);
                    // Returns when axisStart lies between the projection and axisEnd, that is,
                    // when the pointer projects onto or beyond the start end of the line.
                    if (PointInPoints(pVertical, axisStart, axisEnd))
                    {
                        return;
                    }
                    double dLength = MathUtils.LengthBetweenTwoPoints(_startPoint, pVertical);
                    if (PointInPoints(axisStart, pVertical, _startPoint))
                    {
                        dLength = -dLength;
                    }

                    if (OnSizeChangedDelta != null)
                    {
                        bool bChanged = OnSizeChangedDelta(WireframeName, dLength);
                        // Only an accepted step advances the reference; after a rejected one the
                        // next delta still includes this movement.
                        if (bChanged)
                        {
                            _startPoint = pVertical;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Resetting the reference to NaN stops MouseMove from reporting until the next press, and
        /// releasing capture returns mouse input to other elements.
        /// </summary>
        private void AdjustSize_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _startPoint = new Point(double.NaN, double.NaN);

            vhitPolyline.ReleaseMouseCapture();
            if (OnSizeChangeEnd != null)
            {
                OnSizeChangeEnd(WireframeName);
            }
        }

        /// <summary>
        /// Capture keeps MouseMove and MouseLeftButtonUp arriving at the polyline while the pointer
        /// strays off the thin line during the drag.
        /// </summary>
        private void AdjustSize_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(WireframeVisibleCanvas);

            vhitPolyline.CaptureMouse();
            if (OnSizeChangeStart != null)
            {
                OnSizeChangeStart(WireframeName);
            }
        }

        //p为点，得到平行于点p与线段AB的垂直线的交点
        public Point GetVerticalPoint(Point p, Point pStart, Point pEnd)
        {
            // Orders the ends by X; the foot on the infinite line is the same either way, and it
            // is not limited to the segment.
            if (pStart.X > pEnd.X)
            {
                Point tmp = pStart;
                pStart = pEnd;
                pEnd = tmp;
            }
            double a = MathUtils.LengthBetweenTwoPoints(p, pStart);
            if (a == 0)
            {
                return pStart;
            }
            double b = MathUtils.LengthBetweenTwoPoints(pEnd, pStart);
            double c = MathUtils.LengthBetweenTwoPoints(p, pEnd);
            // Law of cosines gives the cosine of the angle at pStart. For p=(3,4), pStart=(0,0),
            // pEnd=(10,0): a=5, b=10, c=sqrt(65), d=0.6, e=3, result (3,0). A p on pStart is its
            // own foot; coincident ends make b zero and the division gives NaN.
            double d = (Math.Pow(a, 2)
                + Math.Pow(b, 2)
                - Math.Pow(c, 2))
                / (2 * a * b);
            // Clamps rounding overshoot so the cosine stays in range; e is then the signed
            // projection length, negative when p lies behind pStart, as p=(-2,1) giving (-2,0)
            // shows.
            if (d < -1)
            {
                d = -1;
            }
            if (d > 1)
            {
                d = 1;
            }
            double e = d * a;
            double x = e * (pEnd.X - pStart.X) / b + pStart.X;
            double y = e * (pEnd.Y - pStart.Y) / b + pStart.Y;

            return new Point(x, y);
        }
        /// <summary>
        /// Walks dLength units from pStart toward pEnd, going past pEnd when dLength exceeds the
        /// segment and backward when it is negative: (0,0) to (10,0) with 3 gives (3,0). Equal ends
        /// give NaN.
        /// </summary>
        public Point GetPointByLength(Point pStart, Point pEnd, double dLength)
        {
            double a = MathUtils.LengthBetweenTwoPoints(pStart, pEnd);
            double x = dLength * (pEnd.X - pStart.X) / a + pStart.X;
            double y = dLength * (pEnd.Y - pStart.Y) / a + pStart.Y;

            return new Point(x, y);
        }
        /// <summary>
        /// True when p1 lies inside the axis-aligned box spanned by p0 and p2, edges included; for
        /// points on one line this means p1 is between the other two.
        /// </summary>
        public bool PointInPoints(Point p0, Point p1, Point p2)
        {
            if (InMiddle(p0.X, p1.X, p2.X) && InMiddle(p0.Y, p1.Y, p2.Y))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Swaps the bounds so d0 is the smaller, then tests d1 inclusively: InMiddle(5, 3, 1) sees
        /// the range 1 to 5 and returns true.
        /// </summary>
        public bool InMiddle(double d0, double d1, double d2)
        {
            double a = d0;
            if (d0 > d2)
            {
                a = d0;
                d0 = d2;
                d2 = a;
            }
            if (d1 >= d0 && d1 <= d2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the direction from pStart to pEnd in degrees, from 0 up to but not including
        /// 360, counterclockwise with screen Y flipped so that up is 90. Equal points fall into the
        /// vertical case and give 90.
        /// </summary>
        public double CalculateLineDegree(Point pStart, Point pEnd)
        {

            double x = Double.MaxValue;
            if (pEnd.X != pStart.X)
            {
                x = (pStart.Y - pEnd.Y) / (pEnd.X - pStart.X);    //计算线段pStart与pEnd的斜率
            }

            if (x == Double.MaxValue)                    //纵向线段的情况
            {
                if (pEnd.Y > pStart.Y)
                {
                    return 270;
                }
                else
                {
                    return 90;
                }
            }
            else if (x == 0)                               //横向线段的情况
            {
                if (pStart.X < pEnd.X)
                {
                    return 0;
                }
                else
                {
                    return 180;
                }
            }
            else
            {
                // Atan gives -90 to 90, so the quadrant is restored from the coordinates. From
                // (0,0), pEnd (-10,-10) has slope -1 and angle -45, which becomes 135; pEnd
                // (10,10) gives -45 and becomes 315; pEnd (-10,10) gives 45 and becomes 225.
                double angle = Math.Atan(x) * 180/Math.PI;  //atan返回数字的反正切值
                // 需要根据象限计算最终角度
                if (angle < 0)
                {
                    if (pStart.X > pEnd.X && pStart.Y > pEnd.Y)
                    {
                        angle = 180 + angle;
                    }//第二象限
                    else
                    {
                        angle = 360 + angle;
                    }//第四象限
                }
                else
                {
                    if (pStart.X > pEnd.X && pStart.Y < pEnd.Y)
                    {
                        angle = 180 + angle;
                    }//第三象限
                }
                return angle;
            }
        }
    }

}
