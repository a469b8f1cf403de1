/*
 * Draws one connector line of the node tree as a WPF Shape. The caller passes the child and parent
 * anchor points, a branch style and a tree style to Draw. Draw resolves the brush, builds a
 * StreamGeometry for the chosen style into the cached geometry field, and invalidates the visual;
 * OnRender then paints that cached geometry. Every style starts with a 10-unit horizontal stub
 * from the parent point toward +X before turning toward the child point. The drawing keeps
 * whatever geometry the last Draw produced until Draw runs again.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.Tree.Controls
{
    //此渲染的 分支线 ，不能独立存在，必须需要 链接点 和 不同的 结束点
    public class Branch : Shape
    {
        /// <summary>
        /// Cached result of the last Draw, read by OnRender. GetStyle1 also returns it when it
        /// cannot build an arc, so the branch keeps its previous shape.
        /// </summary>
        private Geometry geometry = null;
        /// <summary>
        /// Tree style from the previous Draw call; the next call compares against it to decide
        /// whether the brush must be looked up again.
        /// </summary>
        private SWMapTreeStyle swMapTreeStyle;
        private SWBranchStyle swBranchStyle;
        /// <summary>
        /// Stays false until the first Draw, which forces the first brush lookup whatever the other
        /// inputs are.
        /// </summary>
        private bool isBrushInited = false;

        /// <summary>
        /// The same brush serves as fill and as the 3-unit stroke in OnRender. Draw sets it from
        /// the tree style, node level and parent brush.
        /// </summary>
        public Brush BranchBrush = null;

        /// <summary>
        /// Hook that writes the Shape's defining geometry; this base version adds no figures.
        /// </summary>
        public virtual void DrawGeometry(StreamGeometryContext context)
        {
        }

        /// <summary>
        /// Builds a fresh frozen geometry from DrawGeometry on every read. Rendering here goes
        /// through OnRender and the cached field instead.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry()
                {
                    FillRule = FillRule.Nonzero
                };
                using (var ctx = geometry.Open())
                {
                    DrawGeometry(ctx);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Replaces Shape's own rendering. Nothing is drawn before the first Draw, because geometry
        /// starts as null. The figures are opened unfilled, so only the stroke shows.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (geometry != null)
            {
                drawingContext.DrawGeometry(BranchBrush, new Pen(BranchBrush, 3), geometry);
            }
        }

        /// <summary>
        /// The DataContext is expected to be an SWMapTreeNode; its IntLevel is passed to the brush
        /// lookup.
        /// </summary>
        internal void Draw(Point currentPoint, Point parentPoint,
            SWBranchStyle swBranchStyle, SWMapTreeStyle swMapTreeStyle, Brush parentBranchBrush)
        {
            SWMapTreeNode node = DataContext as SWMapTreeNode;
            if (!isBrushInited)
            {
                BranchBrush = MapTreeStyleManager.GetBranchBrush(swMapTreeStyle,
                      node.IntLevel, parentBranchBrush);
                isBrushInited = true;
            }
            else
            {
                // The brush is looked up again if the tree style changed since the last call, or
                // if a non-null parent brush is a different object from the current brush. A null
                // parent brush alone never triggers a lookup.
                if (this.swMapTreeStyle != swMapTreeStyle
                    || (parentBranchBrush != null && parentBranchBrush != BranchBrush))
                {
                    BranchBrush = MapTreeStyleManager.GetBranchBrush(swMapTreeStyle,
                       node.IntLevel, parentBranchBrush);
                }
            }

            // The stored style is updated only after the comparison above, so that comparison
            // always sees the previous call's value.
            this.swMapTreeStyle = swMapTreeStyle;
            this.swBranchStyle = swBranchStyle;
            // The style values map to GetStyle1 through GetStyle4. Any other value leaves the
            // previous geometry in place.
            switch (swBranchStyle)
            {
                case SWBranchStyle.Line:
                    geometry = GetStyle1(parentPoint, currentPoint);
                    break;

                case SWBranchStyle.RoundedCornerLine:
                    geometry = GetStyle2(parentPoint, currentPoint);
                    break;

                case SWBranchStyle.CurveLine:
                    geometry = GetStyle3(parentPoint, currentPoint);
                    break;

                case SWBranchStyle.CurveLine1:
                    geometry = GetStyle4(parentPoint, currentPoint);
                    break;
            }

            InvalidateVisual();
        }

        /// <summary>
        /// 获取线的拐弧方向
        /// </summary>
        private SweepDirection GetDirection(Point startPoint, Point endPoint)
        {
            SweepDirection direction = SweepDirection.Counterclockwise;

            #region MyRegion

            // Chooses the arc direction from the quadrant of the end point. With screen Y growing
            // downward, start (0,0) and end (100,50) give Counterclockwise, and end (100,-50)
            // gives Clockwise. When start.X is not less than end.X, the two results swap.
            if (startPoint.X < endPoint.X)
            {
                if (startPoint.Y < endPoint.Y)
                {
                    direction = SweepDirection.Counterclockwise;
                }
                else
                    direction = SweepDirection.Clockwise;
            }
            else
            {
                if (startPoint.Y < endPoint.Y)
                {
                    direction = SweepDirection.Clockwise;
                }
                else
                    direction = SweepDirection.Counterclockwise;
            }

            #endregion MyRegion

            return direction;
        }

        /// <summary>
        /// 线条
        /// </summary>
        private Geometry GetStyle1(Point startPoint, Point endPoint)
        {
            Size size = new Size();
            // The arc radii come from what is left after the 10-unit stub. Start (0,0) and end
            // (110,40) give radii 100 by 40, which is a quarter ellipse from (10,0) to the end. If
            // the horizontal gap is under 10, the width is negative and the Size constructor
            // throws.
            try
            {
                double width = Math.Abs(startPoint.X - endPoint.X) - 10;
                size = new Size(width, Math.Abs(startPoint.Y - endPoint.Y));
            }
            catch (Exception)
            {
                // On that throw the cached geometry comes back, so Draw assigns the field to
                // itself and the old shape stays.
                return geometry;
            }
            StreamGeometry streamGeometry = new StreamGeometry();
            SweepDirection direction = GetDirection(startPoint, endPoint);
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPoint, false, false);
                ctx.LineTo(new Point(startPoint.X + 10, startPoint.Y), true, true);
                ctx.ArcTo(endPoint, size, 0, false, direction, true, true);
                // Leaving the using block disposes the context, which commits the figures before
                // the geometry is used.
                return streamGeometry;
            }
        }

        /// <summary>
        /// 带圆角的线条
        /// </summary>
        private Geometry GetStyle2(Point startPoint, Point endPoint)
        {
            // Path: a stub to startPoint1, a vertical run that stops 4 units short of the end's Y,
            // a radius-10 corner to 4 units right of the vertical line, then straight to the end.
            // For start (0,0) and end (100,50) the points are (10,0), (10,46), (14,50) and
            // (100,50).
            SweepDirection direction = GetDirection(startPoint, endPoint);
            Point startPoint1 = new Point(startPoint.X + 10, startPoint.Y);
            // The 4-unit offset is taken toward the start, so the vertical run stops short of the
            // end whether the end lies above or below.
            Point startPoint2 = new Point(startPoint1.X, endPoint.Y + (endPoint.Y < startPoint.Y ? 4 : -4));
            Point endPoint2 = new Point(startPoint1.X + 4, endPoint.Y);
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPoint, false, false);
                double height = Math.Abs(startPoint.Y - endPoint.Y);
                // When the vertical gap is under 8, the corner is dropped and a plain right-angle
                // polyline runs through (start.X+10, end.Y).
                if (height < 8)
                {
                    ctx.PolyLineTo(new List<Point> { startPoint1, new Point(startPoint1.X, endPoint.Y), endPoint }, true, true);
                    return streamGeometry;
                }
                else
                {
                    ctx.LineTo(startPoint1, true, true);
                    ctx.LineTo(startPoint2, true, true);
                    ctx.ArcTo(endPoint2, new Size(10, 10), 0, false, direction, true, true);
                    ctx.LineTo(endPoint, true, true);
                    return streamGeometry;
                }
            }
        }

        /// <summary>
        /// 直线
        /// </summary>
        private Geometry GetStyle3(Point startPoint, Point endPoint)
        {
            // The simplest style: the stub, then one straight segment to the child point.
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPoint, false, false);
                ctx.LineTo(new Point(startPoint.X + 10, startPoint.Y), true, true);
                ctx.LineTo(endPoint, true, true);
                return streamGeometry;
            }
        }

        /// <summary>
        /// 立体线条
        /// </summary>
        private Geometry GetStyle4(Point startPoint, Point endPoint)
        {
            // middlePoint02 and middlePoint03 are the same point, 8 units left of the end.
            // middlePoint04 lies 4 units from that point back toward the stub end. The quadratic
            // Bezier therefore rounds the joint between the slanted run and the final 8-unit
            // horizontal.
            Point middlePoint01 = new Point(startPoint.X + 10, startPoint.Y);
            Point middlePoint02 = new Point(endPoint.X + (-8), endPoint.Y);
            Vector vector = middlePoint01 - middlePoint02;
            vector.Normalize();
            Point middlePoint03 = new Point(endPoint.X + (-8), endPoint.Y);
            // Example: start (0,0) and end (48,30) give a stub end of (10,0) and a joint at
            // (40,30). The unit vector is about (-0.707,-0.707), so middlePoint04 is about
            // (37.17,27.17).
            Point middlePoint04 = middlePoint02 + vector * 4;
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPoint, false, false);
                ctx.LineTo(middlePoint01, true, true);
                ctx.LineTo(middlePoint04, true, true);
                ctx.QuadraticBezierTo(middlePoint02, middlePoint03, true, true);
                ctx.LineTo(endPoint, true, true);
                return streamGeometry;
            }
        }
    }
}
