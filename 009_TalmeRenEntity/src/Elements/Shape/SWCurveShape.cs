/*
 * Models a shape outlined by SWCurvePoint anchors with optional Bezier handles. The shape can
 * shift all of its points or turn them into a WPF StreamGeometry. ToGeometry draws one cubic
 * Bezier segment per anchor. The first control point comes from the previous anchor's AfterPoint
 * and the second from the current anchor's FrontPoint, falling back to the anchor itself when a
 * handle is missing. A closed shape gets one extra segment back to the first anchor.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Shape
{
    public class SWCurveShape : SWShape
    {
        private List<SWCurvePoint> lstPoint;
        private bool isClosed;

        public SWCurveShape()
            : base()
        {
            this.SwElementType = SWElementType.CurveShape;
            this.LstPoint = new List<SWCurvePoint>();
            this.StrTypeName = "曲边形";
        }

        public List<SWCurvePoint> LstPoint
        {
            get { return lstPoint; }
            set { lstPoint = value; }
        }

        public bool IsClosed
        {
            get { return isClosed; }
            set
            {
                isClosed = value;
                this.RaisePropertyChanged("IsClosed");
            }
        }

        public void TransformPoint(double offsetX, double offsetY)
        {
            // Moves every anchor and its handles by the same offset, keeping the curve's form; the
            // list must be non-null. Example: an offset of (5, -2) takes an anchor at (10, 10)
            // with AfterPoint (15, 10) to (15, 8) and (20, 8).
            foreach (SWCurvePoint swCurvePoint in this.lstPoint)
            {
                swCurvePoint.DblX += offsetX;
                swCurvePoint.DblY += offsetY;
                if (swCurvePoint.FrontPoint != null)
                {
                    swCurvePoint.FrontPoint.DblX += offsetX;
                    swCurvePoint.FrontPoint.DblY += offsetY;
                }
                if (swCurvePoint.AfterPoint != null)
                {
                    swCurvePoint.AfterPoint.DblX += offsetX;
                    swCurvePoint.AfterPoint.DblY += offsetY;
                }
            }
        }

        public static StreamGeometry ToGeometry(List<SWCurvePoint> curvePoints, bool isClosed)
        {
            // The EvenOdd fill rule leaves unfilled any area enclosed an even number of times, so
            // a self-crossing closed curve shows holes.
            var retValue = new StreamGeometry()
            {
                FillRule = FillRule.EvenOdd
            };
            using (var sgc = retValue.Open())
            {
                // The figure starts at the first anchor and is filled. curvePoints needs at least
                // one entry, because index 0 is read before the loop.
                sgc.BeginFigure(curvePoints[0].ToPoint(), true, isClosed);
                System.Windows.Point point1, point2, point3;
                for (int i = 0; i < curvePoints.Count; i++)
                {
                    var currentPoint = curvePoints[i];
                    // For the first anchor all three points equal the start, which gives a
                    // zero-length segment that leaves the pen where BeginFigure put it.
                    if (i == 0)
                    {
                        point1 = currentPoint.ToPoint();
                    }
                    else
                    {
                        var perPoint = curvePoints[i - 1];
                        if (perPoint.AfterPoint != null)
                        {
                            point1 = perPoint.AfterPoint.ToPoint();
                        }
                        else
                        {
                            point1 = perPoint.ToPoint();
                        }
                    }
                    {
                        // The i > 0 test keeps the first anchor's FrontPoint out of the opening
                        // segment. That handle is used only by the closing segment.
                        if (i > 0 && currentPoint.FrontPoint != null)
                        {
                            point2 = currentPoint.FrontPoint.ToPoint();
                        }
                        else
                        {
                            point2 = currentPoint.ToPoint();
                        }
                    }
                    point3 = currentPoint.ToPoint();
                    // Example: anchor A (0,0) with AfterPoint (10,0), followed by anchor B (20,20)
                    // with FrontPoint (20,10), gives BezierTo((10,0), (20,10), (20,20)). Without
                    // handles, the control points equal the end points and the segment is
                    // straight.
                    sgc.BezierTo(point1, point2, point3, true, true);
                }

                // Closing segment bends out through the last AfterPoint and enters the first point
                // through its FrontPoint handle.
                if (isClosed)
                {
                    var lastPoint = curvePoints[curvePoints.Count - 1];
                    if (lastPoint.AfterPoint != null)
                    {
                        point1 = lastPoint.AfterPoint.ToPoint();
                    }
                    else
                    {
                        point1 = lastPoint.ToPoint();
                    }
                    point2 = curvePoints[0].FrontPoint != null ? curvePoints[0].FrontPoint.ToPoint() : curvePoints[0].ToPoint();
                    sgc.BezierTo(point1, point2, curvePoints[0].ToPoint(), true, true);

                }
            }
            return retValue;
        }

        public override SWElement Clone(bool newID = true)
        {
            var result = base.MemberwiseClone() as SWCurveShape;
            // The point list is always rebuilt, so the copy's anchors and handles are separate
            // objects that keep their original IDs. SwText is cloned with true regardless of
            // newID.
            result.LstPoint = new List<SWCurvePoint>();
            foreach (SWCurvePoint s in LstPoint)
            {
                result.LstPoint.Add(s.Clone());
            }
            result.SwText = this.SwText.Clone(true) as SWText;
            result.SetANewID(newID);
            return result;
        }

    }
}
