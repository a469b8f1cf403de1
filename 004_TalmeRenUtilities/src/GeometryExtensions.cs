/*
 * Copies an existing Geometry into a StreamGeometryContext so it can be added to a StreamGeometry
 * that is being built. DrawGeometry gets a PathGeometry, converting other geometry kinds with
 * PathGeometry.CreateFromGeometry, and passes each figure in order to DrawFigure. DrawFigure opens
 * a figure on the context and copies each segment through the context call of the same shape. Each
 * segment keeps its stroke and smooth-join flags.
 */
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Utilities
{
    public static class GeometryExtensions
    {
        public static void DrawGeometry(this StreamGeometryContext ctx, Geometry geo)
        {
            // A PathGeometry is used as it is. Other kinds, such as an ellipse, are first
            // converted to get their figure list.
            foreach (var f in (geo as PathGeometry ?? PathGeometry.CreateFromGeometry(geo)).Figures)
            {
                DrawFigure(ctx, f);
            }
        }
        public static void DrawFigure(this StreamGeometryContext ctx, PathFigure figure)
        {
            // The start point and the filled and closed flags come from the figure. Segment kinds
            // other than the seven handled below are passed over.
            ctx.BeginFigure(figure.StartPoint, figure.IsFilled, figure.IsClosed);
            foreach (PathSegment seg in figure.Segments)
            {
                if (seg is LineSegment)
                {
                    var tempSeg = (LineSegment)seg;
                    ctx.LineTo(tempSeg.Point, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is BezierSegment)
                {
                    var tempSeg = (BezierSegment)seg;
                    ctx.BezierTo(tempSeg.Point1, tempSeg.Point2, tempSeg.Point3, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is QuadraticBezierSegment)
                {
                    var tempSeg = (QuadraticBezierSegment)seg;
                    ctx.QuadraticBezierTo(tempSeg.Point1, tempSeg.Point2, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is PolyLineSegment)
                {
                    var tempSeg = (PolyLineSegment)seg;
                    ctx.PolyLineTo(tempSeg.Points, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is PolyBezierSegment)
                {
                    var tempSeg = (PolyBezierSegment)seg;
                    ctx.PolyBezierTo(tempSeg.Points, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is PolyQuadraticBezierSegment)
                {
                    var tempSeg = (PolyQuadraticBezierSegment)seg;
                    ctx.PolyQuadraticBezierTo(tempSeg.Points, tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
                else if (seg is ArcSegment)
                {
                    var tempSeg = (ArcSegment)seg;
                    ctx.ArcTo(tempSeg.Point, tempSeg.Size, tempSeg.RotationAngle, tempSeg.IsLargeArc, tempSeg.SweepDirection,
                        tempSeg.IsStroked, tempSeg.IsSmoothJoin);
                }
            }
        }

    }
}
