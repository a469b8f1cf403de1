/*
 * Static WPF geometry helpers build PathGeometry and StreamGeometry objects for text outlines,
 * lines, sectors, dashed lines and arcs, connector curves with arrow heads, and eraser strokes.
 * They can also copy a path geometry while scaling, rotating or translating every point. A second
 * group parses path markup strings into a flat key-point list plus BezierData records: where each
 * figure starts, the index where each curve begins, and each curve's type. GetBezierGeometry and
 * GetBezierGeometries turn those lists back into StreamGeometry, so the parser's index layout and
 * the builders' reading of it must stay in step. GetPoints falls back on that parser when
 * flattening yields no points. No state is shared between methods, and the StreamGeometryContext
 * helpers only append figures to a context that the caller has opened and will close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities.Bezier;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 图形帮助类
    /// </summary>
    public static class GeometryHelper
    {
        #region 文字图形

        /// <summary>
        /// 获取文字图形
        /// </summary>
        public static PathGeometry GetTextPath(string word, string fontFamily, int fontSize)
        {
            // Builds an upright typeface at regular weight and normal width from the family name,
            // then delegates to the Typeface overload, so both overloads give the same outline for
            // the same font.
            var typeface = new Typeface(new FontFamily(fontFamily), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            return GetTextPath(word, typeface, fontSize);
        }

        /// <summary>
        /// 获取文字图形
        /// </summary>
        public static PathGeometry GetTextPath(string word, Typeface typeface, int fontSize)
        {
            // Layout is left to right with a fixed zh-cn culture; the black brush only satisfies
            // the constructor and does not enter the returned geometry.
            var formatText = new FormattedText(word, new System.Globalization.CultureInfo("zh-cn"),
                FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black
            );
            //需要添加以下两步操作，否则会将文本间的空格渲染上外轮廓
            var geometry = formatText.BuildGeometry(new Point(0, 0)).GetFlattenedPathGeometry();
            // The text's layout box has its top-left corner at (0,0) because BuildGeometry was
            // given that origin, so callers move the outline afterwards if it must appear
            // elsewhere.
            return geometry;
        }

        #endregion

        #region 各种图形组合、获取图形

        /// <summary>
        /// 组合两个图形
        /// </summary>
        public static CombinedGeometry Combined(Geometry geometry1, Geometry geometry2)
        {
            // The inputs are combined with CombinedGeometry's default Union mode, so the result
            // covers the area of either geometry.
            return new CombinedGeometry(geometry1, geometry2);
        }

        /// <summary>
        /// Returns a single open, unfilled figure with one stroked segment, so it shows only when
        /// drawn with a pen.
        /// </summary>
        public static Geometry GetLine(Point point1, Point point2)
        {
            var geometry = new StreamGeometry();

            // Figures written through the context are committed when the using block disposes it,
            // which is why the geometry is returned only after the block.
            using (var context = geometry.Open())
            {
                context.BeginFigure(point1, false, false);
                context.LineTo(point2, true, true);
            }

            return geometry;
        }

        /// <summary>
        /// Draws an open polyline through the points in list order. The list needs at least one
        /// element because points[0] is read unconditionally; a single point yields a figure with
        /// no segments.
        /// </summary>
        public static Geometry GetLine(List<Point> points)
        {
            var geometry = new StreamGeometry();

            using (var context = geometry.Open())
            {
                context.BeginFigure(points[0], false, false);

                // Each later point is joined by a stroked straight segment, so n points give n − 1
                // segments.
                for (var i = 1; i < points.Count; i++)
                {
                    context.LineTo(points[i], true, true);
                }

            }

            return geometry;
        }

        /// <summary>
        /// 画扇形
        /// </summary>
        /// <param name="center">圆心</param>
        /// <param name="first">一个边缘点</param>
        /// <param name="second">另一个边缘点</param>
        /// <param name="isLargeArc">如果为 true，椭圆弧度量将大于 180 度，否则为 false。</param>
        /// <param name="sweepDirection">椭圆是否顺时针绘制的 SweepDirection 枚举的值。 如果为 SweepDirection.Clockwise，则为顺时针绘制，否则为逆时针绘制。</param>
        public static PathGeometry GetSector(Point center, Point first, Point second, bool isLargeArc, SweepDirection sweepDirection, bool showLine = false)
        {
            // The radius is the distance from center to first; second only supplies the arc's end
            // point, and its own distance from center is not used. Example: center (0,0), first
            // (10,0), second (0,10), small arc, Clockwise gives a quarter disc of radius 10
            // passing near (7.07,7.07), with y growing downward on screen.
            var distance = MathHelper.GetLineLength(center, first);
            var plSegmentCollection = new PathSegmentCollection();
            // The figure starts at center, so this edge runs from the centre out to first.
            // showLine decides only whether the two radial edges are stroked; the arc is always
            // stroked.
            plSegmentCollection.Add(new LineSegment(first, showLine));
            plSegmentCollection.Add(new ArcSegment(second, new Size(distance, distance), 0, isLargeArc, sweepDirection, true));
            // The explicit return to center in a closed figure keeps the radial edges part of the
            // shape even when they are not stroked, so fill and hit testing still cover the whole
            // slice.
            plSegmentCollection.Add(new LineSegment(center, showLine));
            var myPathFigure = new PathFigure(center, plSegmentCollection, true);
            var myPathGeometry = new PathGeometry
            {
                Figures = { myPathFigure }
            };
            return myPathGeometry;
        }

        /// <summary>
        /// 画扇形
        /// </summary>
        /// <param name="center">圆心</param>
        /// <param name="first">一个边缘点</param>
        /// <param name="second">另一个边缘点</param>
        /// <param name="isLargeArc">如果为 true，椭圆弧度量将大于 180 度，否则为 false。</param>
        /// <param name="sweepDirection">椭圆是否顺时针绘制的 SweepDirection 枚举的值。 如果为 SweepDirection.Clockwise，则为顺时针绘制，否则为逆时针绘制。</param>
        public static PathGeometry GetSector1(Point center, Point first, Point second, bool isLargeArc, SweepDirection sweepDirection, bool showLine = false)
        {
            // Two figures go into one group, the radial legs and an arc figure, and the group is
            // then flattened into a single PathGeometry.
            var geometryGroup = new GeometryGroup();
            //文字下方线条
            var line = new PathGeometry();
            // Path from first through center to second. showLine sets both whether these legs are
            // stroked and whether this figure is closed, so with showLine false the legs add no
            // outline.
            var figureLine = new PathFigure(first, new List<PathSegment>() { new LineSegment(center, showLine), new LineSegment(second, showLine) }, showLine);
            line.Figures.Add(figureLine);
            geometryGroup.Children.Add(line);
            var distance = MathHelper.GetLineLength(center, first);
            // This figure starts at center rather than at first and runs one stroked arc to
            // second, with radius equal to the center–first distance. Because it is closed, a
            // straight closing line runs from second back to center.
            var myPathFigure = new PathFigure(center, new List<PathSegment>() { new ArcSegment(second, new Size(distance, distance), 0, isLargeArc, sweepDirection, true) }, true);
            var myPathGeometry = new PathGeometry();
            myPathGeometry.Figures.Add(myPathFigure);
            geometryGroup.Children.Add(myPathGeometry);
            // Flattening replaces the arc with straight segments and merges both children into one
            // PathGeometry, so the result contains no ArcSegment.
            return geometryGroup.GetFlattenedPathGeometry();
        }

        ///<summary>
        ///创建扇形的形状
        ///</summary> 
        ///<param name="firstPoint">第一个点</param> 
        ///<param name="endPoint">终点</param> 
        ///<param name="centerPoint">中心点</param> 
        ///<param name="angle">角度</param>  
        /// <param name="radius">半径</param>  
        public static Geometry CreateFanShape(Point firstPoint, Point endPoint, Point centerPoint, double angle, double radius)
        {
            // The angle argument only sets the large-arc flag; the arc's end comes from endPoint
            // and its radius from radius. Example: angle 270 sets isLargeArc so the clockwise arc
            // takes the long way round, while 90 or exactly 180 takes the short one.
            var p = new PathGeometry();
            var pf = new PathFigure();

            pf.StartPoint = centerPoint;
            pf.Segments.Add(new LineSegment(firstPoint, true));
            // The sweep is always clockwise, so callers must order firstPoint and endPoint to get
            // the intended side of the chord.
            pf.Segments.Add(new ArcSegment(endPoint, new Size(radius, radius), 0, angle > 180, SweepDirection.Clockwise, true));
            pf.IsClosed = true; //是否闭合
            p.Figures.Add(pf);
            return p;
        }

        /// <summary>
        /// 画扇形
        /// </summary>
        /// <param name="center">圆心</param>
        /// <param name="first">一个边缘点</param>
        /// <param name="second">另一个边缘点</param>
        public static PathGeometry GetAngular(Point center, Point first, Point second)
        {
            var distance = MathHelper.GetLineLength(center, first);
            // The figure starts at first, and its two stroked legs meet at center, giving an open
            // V-shaped angle mark with no arc. The figure is not closed, so no edge joins first to
            // second.
            var plSegmentCollection = new PathSegmentCollection();
            plSegmentCollection.Add(new LineSegment(center, true));
            plSegmentCollection.Add(new LineSegment(second, true));
            var myPathFigure = new PathFigure(first, plSegmentCollection, false);
            var myPathGeometry = new PathGeometry
            {
                Figures = { myPathFigure }
            };
            return myPathGeometry;
        }

        /// <summary>
        /// 画虚线
        /// </summary>
        public static void DottedLineTo(StreamGeometryContext context, Point startPoint, Point endPoint, double strokeThickness)
        {
            //间隔1个笔大小，每隔3个笔划画一个点
            var vector = endPoint - startPoint;
            // normalVector is the unit direction of the line, so startPoint and endPoint must
            // differ for it to have a direction.
            var normalVector = vector / vector.Length;
            var currentPoint = startPoint;//当前点
            // Dashes repeat every 5 stroke thicknesses, and the loop runs floor(length / (5 ·
            // thickness)) + 1 times. Example: start (0,0), end (22,0), thickness 2 gives floor(22
            // / 10) = 2, so dashes cover x 0–6, 10–16 and 20–22, the last one cut short at
            // endPoint.
            for (var i = 0; i <= (int)(vector.Length / (strokeThickness * 5)); i++)
            {
                currentPoint = startPoint + normalVector * (strokeThickness * 5) * i;//先计算本次虚线的起点，应该为5倍笔大小
                Point tmpPoint;//临时点
                // A dash whose remaining distance to endPoint is at most 3 thicknesses is clipped
                // to endPoint, so no dash overshoots the end of the line.
                if ((endPoint - currentPoint).Length <= strokeThickness * 3)//最后一个虚线的情况
                    tmpPoint = endPoint;
                else//不是最后一个虚线
                    tmpPoint = currentPoint + normalVector * (strokeThickness * 3);//虚线的长度应该为3
                // Each dash is a separate figure on the caller's context; the method neither opens
                // nor closes the context, so dashes can share one StreamGeometry with other
                // figures.
                context.BeginFigure(currentPoint, true, true);
                context.LineTo(tmpPoint, true, true);
            }
        }

        /// <summary>
        /// 绘制虚线弧
        /// </summary>
        public static void DottedArcTo(StreamGeometryContext context, Point startPoint, Point endPoint, double scale, double strokeThickness, bool bReverse = false)
        {
            double width = 0.0;
            double length = 0.0;
            double height = 0.0;
            double space = 0.0;
            int sum = 0;
            double currentWidth = 0.0;
            double curHeight1 = 0.0;
            double curHeight2 = 0.0;
            Point point1, point2;

            // width is half the horizontal chord and serves as the ellipse's horizontal semi-axis.
            // The ellipse centre is (startPoint.X + width, startPoint.Y), so only the X of
            // endPoint shapes the arc.
            width = System.Math.Abs((endPoint.X - startPoint.X) / 2);
            // length becomes the vertical semi-axis: scale 1 gives a semicircle, smaller values a
            // flatter arc, and larger values a taller one.
            length = scale * width;//弧长=弦长*scale  ,以此确定弧度
            // Each dash spans 1.5 thicknesses horizontally, and dash starts are spaced thickness +
            // space = 3.5 thicknesses apart.
            space = strokeThickness * 2.5;//笔划长度的2倍作为间隔长度
            // The dash count is the horizontal span divided by that pitch and truncated toward
            // zero. The sign is dropped on the next line, so a chord drawn right to left still
            // gives a positive count.
            sum = (int)((endPoint.X - startPoint.X) / (strokeThickness + space));//计算段数
            if (sum < 0) sum = -sum;
            // The loop runs sum + 1 times, so the last dash starts at the far end of the stepped
            // range.
            for (var i = 0; i <= sum; i++)
            {
                currentWidth = startPoint.X + (strokeThickness + space) * i;
                // Solves the ellipse for y: y = sqrt(length² · (1 − (x − cx)² / width²)) + startY,
                // where Abs keeps the root real once x steps past the chord end. Example: start
                // (0,0), end (70,0), scale 0.5, thickness 2 gives width 35, length 17.5, pitch 7
                // and sum 10, so y is 17.5 at x = 35 and 0 at x = 0.
                curHeight1 = System.Math.Sqrt(System.Math.Abs(length * length - length * length * (currentWidth - startPoint.X - width) * (currentWidth - startPoint.X - width) / (width * width))) + startPoint.Y; //圆心坐标
                if (!bReverse)
                {
                    // Without bReverse the height is mirrored about startPoint.Y, so the arc
                    // bulges toward smaller y, upward on screen; in the example the top becomes
                    // −17.5. With bReverse it bulges toward larger y.
                    curHeight1 = 2 * startPoint.Y - curHeight1;
                }
                point1 = new Point(currentWidth, curHeight1);

                // The dash end lies 1.5 thicknesses further along x and takes its height from the
                // same ellipse, so each dash is a short chord of the curve.
                currentWidth += strokeThickness * 1.5;
                curHeight2 = System.Math.Sqrt(System.Math.Abs(length * length - length * length * (currentWidth - startPoint.X - width) * (currentWidth - startPoint.X - width) / (width * width))) + startPoint.Y; //圆心坐标
                if (!bReverse)
                {
                    curHeight2 = 2 * startPoint.Y - curHeight2;
                }
                point2 = new Point(currentWidth, curHeight2);

                //解决最后一段的误差，实际效果是向下取整
                if (i == sum && point2.X > endPoint.X)
                {
                    // In the example the last pass starts at x = 70 and would end at 73, so point2
                    // becomes endPoint and the final dash shrinks to a single point.
                    point2 = endPoint;
                }

                // As in DottedLineTo, each dash is its own figure appended to the caller's open
                // context.
                context.BeginFigure(point1, true, true);
                context.LineTo(point2, true, true);
            }
        }

        #region 选择工具创建框选图元Geometry
        /// <summary>
        /// 使用给定的KeyPoints Data创建图形，用于创建框选图元
        /// </summary>
        public static Geometry GetBezierGeometry(List<Point> keyPoints, BezierData bezierData, bool isClosed)
        {
            var streamGeometry = new StreamGeometry();
            using (var ctx = streamGeometry.Open())
            {
                // isClosed is passed both as fill and as close flag, so a closed outline is also
                // filled. keyPoints must be non-empty and use the layout that
                // GetPointsAndBezierInfos produces: for a curve starting at index i, the following
                // one (quadratic) or two (cubic) entries are control points, then comes the end
                // point.
                ctx.BeginFigure(keyPoints[0], isClosed, isClosed);
                // i is the current point's index, and every branch starts at or draws toward i +
                // 1, so the loop stops one short of the last point.
                for (var i = 0; i < keyPoints.Count-1; i++)
                {
                    // A figure start comes first: when i + 1 opens a new subpath, the current
                    // figure ends and nothing is drawn from i to i + 1.
                    if (bezierData.StartIndex.Contains(i+1))
                    {
                        ctx.BeginFigure(keyPoints[i+1], isClosed, isClosed);
                    }
                    else if(bezierData.BezierIndexList.Contains(i))
                    {
                        // BezierIndexList and BezierTypes are parallel lists, so the position of i
                        // in the first gives the curve type in the second; IndexOf finds the first
                        // occurrence if i appears more than once.
                        var index = bezierData.BezierIndexList.IndexOf(i);
                        if (bezierData.BezierTypes[index] == BezierType.Quadratic)
                        {
                            // The end point is keyPoints[i + 2]; if that index would pass the end
                            // of the list, the curve ends on keyPoints[0] instead.
                            var end = i + 2 < keyPoints.Count ? i + 2 : 0;
                            ctx.QuadraticBezierTo(keyPoints[i + 1], keyPoints[end], true, true);
                            // Skipping the control point makes the loop resume at the curve's end
                            // point, where the next segment begins. Example: points
                            // (0,0),(10,0),(20,10),(30,0) with a quadratic at index 1 give LineTo
                            // (10,0), then QuadraticBezierTo (20,10),(30,0), and the loop ends.
                            i++;
                        }
                        else
                        {
                            // A cubic uses two control points and an end point, wrapping to
                            // keyPoints[0] when i + 3 passes the end of the list.
                            var end = i + 3 < keyPoints.Count ? i + 3 : 0;
                            ctx.BezierTo(keyPoints[i + 1], keyPoints[i + 2], keyPoints[end], true, true);
                            // Skipping both control points leaves i on the cubic's end point after
                            // the loop increment.
                            i += 2;
                        }
                    }
                    else if (i != keyPoints.Count - 1)
                    {
                        // Points that neither start a figure nor start a curve are joined by
                        // stroked straight lines with smooth joins.
                        ctx.LineTo(keyPoints[i + 1], true, true);
                    }
                }
                return streamGeometry;
            }
        }
        #endregion


        #region 不支持选择工具创建的图形由Utf8Serializer序列化生成的图形
        /// <summary>
        /// 使用给定的KeyPoints Data创建图形
        /// </summary>
        public static Geometry GetBezierGeometry(List<Point> keyPoints, BezierData bezierData, bool isClosed, bool isFilled, bool isStroke)
        {
            var streamGeometry = new StreamGeometry();
            using (var ctx = streamGeometry.Open())
            {
                // The traversal matches the three-argument overload, but fill and close are
                // separate flags. Segments are stroked by isStroke with smooth joins off, so
                // serialised shapes can be unfilled or drawn without an outline.
                ctx.BeginFigure(keyPoints[0], isFilled, isClosed);
                for (var i = 0; i < keyPoints.Count - 1; i++)
                {
                    if (bezierData.StartIndex.Contains(i+1))
                    {
                        // Each new subpath takes the same isFilled and isClosed values as the
                        // first figure.
                        ctx.BeginFigure(keyPoints[i+1], isFilled, isClosed);
                    }
                    else if (bezierData.BezierIndexList.Contains(i))
                    {
                        var index = bezierData.BezierIndexList.IndexOf(i);
                        if (bezierData.BezierTypes[index] == BezierType.Quadratic)
                        {
                            var end = i + 2 < keyPoints.Count ? i + 2 : 0;
                            // Unlike the selection overload, stroking follows isStroke and joins
                            // are not smoothed; the wrap to keyPoints[0] works the same way.
                            ctx.QuadraticBezierTo(keyPoints[i + 1], keyPoints[end], isStroke, false);
                            i++;
                        }
                        else
                        {
                            var end = i + 3 < keyPoints.Count ? i + 3 : 0;
                            ctx.BezierTo(keyPoints[i + 1], keyPoints[i + 2], keyPoints[end], isStroke, false);
                            i += 2;
                        }
                    }
                    else if (i != keyPoints.Count - 1)
                    {
                        // Straight runs also follow isStroke, so with isStroke false the path
                        // shows only through its fill.
                        ctx.LineTo(keyPoints[i + 1], isStroke, false);
                    }
                }
                return streamGeometry;
            }
        }

        public static Geometry GetCombinedGeometry(List<Geometry> geometries)
        {
            // A null or empty list yields null rather than an empty geometry, so callers must
            // check the result.
            if (geometries == null || geometries.Count == 0)
                return null;
            Geometry combinedGeometry = null;
            foreach (var geometry in geometries)
            {
                // The first pass pairs null with the first geometry, and each later pass wraps the
                // running result as geometry1 of a new Union CombinedGeometry, so n inputs give n
                // nested levels. Example: [a, b, c] becomes ((null ∪ a) ∪ b) ∪ c.
                combinedGeometry = new CombinedGeometry(combinedGeometry, geometry);
            }
            return combinedGeometry;
        }

        /// <summary>
        /// 以多线条形式添加贝塞尔图形
        /// </summary>
        public static List<Geometry> GetBezierGeometries(List<Point> freeLinePoints, List<BezierData> bezierInfoses, List<int> pointCounts, bool isClosed)
        {
            // pointCounts needs an entry for every BezierData, and each BezierData's indices must
            // be relative to its own slice. GetKeyPointsData builds them that way because every
            // subpath gets its own point list.
            var geometries = new List<Geometry>();
            // index is where the current slice starts in the flat list, and it advances by each
            // slice's count, so slices are taken back to back. Example: pointCounts [4, 3] gives
            // indices 0–3 and 4–6.
            var index = 0;
            for (var i = 0; i < bezierInfoses.Count; i++)//这里应该是数据条数，每条数据代表一个线条
            {
                geometries.Add(GetBezierGeometry(freeLinePoints.GetRange(index, pointCounts[i]), bezierInfoses[i], isClosed));//这里通过key获取整条线条的关键点集合
                index += pointCounts[i];
            }
            return geometries;
        }
        /// <summary>
        /// 以多线条形式添加贝塞尔图形
        /// </summary>
        public static List<Geometry> GetBezierGeometries(List<Point>freeLinePoints, List<BezierData> bezierInfoses, List<int> pointCounts,
            bool isClosed, bool isFilled, bool isStroke)
        {
            // Slicing works as in the overload above; the fill and stroke flags are passed on to
            // the matching GetBezierGeometry overload.
            var geometries = new List<Geometry>();
            var index = 0;
            for (var i = 0; i < bezierInfoses.Count; i++)//这里应该是数据条数，每条数据代表一个线条
            {
                geometries.Add(GetBezierGeometry(freeLinePoints.GetRange(index, pointCounts[i]), bezierInfoses[i], isClosed,isFilled,isStroke));//这里通过key获取整条线条的关键点集合
                index += pointCounts[i];
            }
            return geometries;
        }

        /// <summary>
        /// 解析图形数据中贝塞尔图形的关键点集合
        /// </summary>
        public static List<Point> GetKeyPointsFromData(string data, out BezierData bezierData)
        {
            // All subpaths share one BezierData and one point list, so StartIndex records where
            // each subpath begins in the combined list, and curve indices count from the start of
            // that list.
            bezierData = new BezierData();
            var allPoints = new List<Point>();
            // Upper-casing lets lowercase commands match the M, L, Z, Q and C separators.
            // Splitting on M gives one string per subpath with the M removed, and
            // RemoveEmptyEntries drops the empty text before the first M.
            var datas = data.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Split(new[] { 'M' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var tmpData in datas)
            {
                GetPointsAndBezierInfos(bezierData, tmpData, allPoints);
            }
            return allPoints;
        }
        /// <summary>
        /// 解析图形数据中贝塞尔图形的关键点集合
        /// </summary>
        public static Tuple<Dictionary<int, List<Point>>, List<BezierData>> GetKeyPointsData(string data)
        {
            // Each subpath gets its own point list, keyed by its 0-based position in the string,
            // and its own BezierData, so indices restart at 0 for every subpath and line up with
            // the slices in GetBezierGeometries.
            var bezierInfoses = new List<BezierData>();
            var allPoints = new Dictionary<int, List<Point>>();
            data = data.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            // The F0/F1 fill-rule prefix of path markup is removed so it does not become a piece
            // of its own that would be parsed as point data.
            data = data.Replace("F1", "").Replace("F0", "");
            var datas = data.Split(new[] { 'M' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < datas.Length; i++)
            {
                var points = new List<Point>();
                allPoints.Add(i, points);
                var bezierData = new BezierData();
                bezierInfoses.Add(bezierData);
                // The same i keys the dictionary and indexes the BezierData list, tying both
                // outputs to the same subpath.
                GetPointsAndBezierInfos(bezierData, datas[i], allPoints[i]);
            }
            
            return new Tuple<Dictionary<int, List<Point>>, List<BezierData>>(allPoints, bezierInfoses);
        }

        /// <summary>
        /// 解析图形数据中贝塞尔图形的关键点集合
        /// </summary>
        public static Dictionary<int, List<Point>> GetKeyPointsData(string data, out List<BezierData> bezierData)
        {
            // The parse matches the tuple overload; the point lists are returned, and the
            // BezierData list is handed out through the parameter, with entry i of each belonging
            // to the i-th subpath.
            bezierData = new List<BezierData>();
            var allPoints = new Dictionary<int, List<Point>>();
            data = data.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            data = data.Replace("F1", "").Replace("F0", "");
            var datas = data.Split(new[] { 'M' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < datas.Length; i++)
            {
                allPoints.Add(i,new List<Point>());
                bezierData.Add(new BezierData());
                GetPointsAndBezierInfos(bezierData[i], datas[i], allPoints[i]);
            }
            return allPoints;
        }

        /// <summary>
        /// Parses one subpath, the text after an M, into points and BezierData. Example: "0,0 L10,0
        /// Q20,10 30,0" gives StartIndex [0], points (0,0),(10,0),(20,10),(30,0), BezierIndexList
        /// [1] and BezierTypes [Quadratic].
        /// </summary>
        private static void GetPointsAndBezierInfos(BezierData bezierData, string data, List<Point> points)
        {
            // Splitting on L and Z treats every straight-line or close command only as a
            // separator. Closing is not recorded, and the points after each separator simply
            // continue the list.
            var linesData = data.Split(new[] { 'L', 'Z' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Records where this subpath starts in the possibly shared point list, before any of
            // its points are added.
            bezierData.StartIndex.Add(points.Count);
            foreach (var lineData in linesData)
            {
                // Q and C letters are collected in text order, so the n-th curve piece after
                // splitting on Q and C matches the n-th collected letter.
                var bezierInfos = new List<BezierType>();
                foreach (var c in lineData.ToUpper(System.Globalization.CultureInfo.InvariantCulture).ToCharArray())
                {
                    if (c == 'Q') bezierInfos.Add(BezierType.Quadratic);
                    else if (c == 'C') bezierInfos.Add(BezierType.Cubic);
                }
                // The first piece holds the plain points before any curve command; each later
                // piece holds the points of one Q or C command.
                var pointsData = lineData.Split(new[] { 'Q', 'C' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < pointsData.Length; i++)
                {
                    if (i == 0)
                    {
                        //获取每条线条左上角偏移坐标(构建geometry的起点坐标)
                        var strPoints = pointsData[i].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                        // Plain points are space-separated x,y pairs parsed by Point.Parse.
                        points.AddRange(strPoints.Select(Point.Parse));
                    }
                    else//获取各线条的关键点坐标(构建geometry关键部分坐标)
                    {
                        var list = new List<Point>();
                        foreach (var p in pointsData[i].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Tokens are split on commas and read in pairs, so a token holding
                            // 1,2,3,4 yields two points.
                            var tmpPoints = p.Split(new[] { ',' });
                            for (var j = 0; j < tmpPoints.Length; j += 2)
                            {
                                list.Add(new Point(double.Parse(tmpPoints[j]), double.Parse(tmpPoints[j + 1])));
                            }
                        }
                        // A quadratic uses 2 points (control, end) and a cubic 3 (two controls,
                        // end), so the points are grouped in runs of that size; a Q followed by
                        // four points becomes two curves.
                        var step = bezierInfos[i - 1] == BezierType.Quadratic ? 2 : 3;
                        for (var j = 0; j < list.Count; j += step)
                        {
                            // The curve is indexed at the point just before its control points,
                            // either the previous curve's end or the last plain point, which
                            // matches GetBezierGeometry reading keyPoints[i + 1] onward.
                            bezierData.BezierIndexList.Add(points.Count - 1);
                            bezierData.BezierTypes.Add(bezierInfos[i - 1]);
                            for (var k = 0; k < step; k++)
                            {
                                points.Add(list[j + k]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>  
        /// 获取图形Geometry      
        /// </summary>  
        public static IEnumerable<Point> GetPoints(Geometry geometry)
        {
            // Flattening turns arcs and curves into line-based segments before any points are
            // read.
            PathSegment[] segs = geometry.GetFlattenedPathGeometry().Figures.SelectMany(x => x.Segments).ToArray();
            // Points are grouped by segment type: all polyline points first, then line points,
            // then quadratic points. Across mixed types the order is therefore not path order, and
            // figure start points are not included.
            var pts= segs.OfType<PolyLineSegment>().SelectMany(x => x.Points)
                .Concat(segs.OfType<LineSegment>().Select(x => x.Point))
                .Concat(segs.OfType<QuadraticBezierSegment>().SelectMany(x => new[] { x.Point1, x.Point2 }))
                .ToList();
            // When nothing comes out, the geometry's string form is parsed as path markup through
            // GetKeyPointsFromData, and the BezierData it produces is discarded.
            if (!pts.Any())
            {
                BezierData bezierData;
                pts = GetKeyPointsFromData(geometry.ToString(), out bezierData);
            }
            return pts;//从PathSegment类型segs中转成Point枚举
        }
        #endregion

        #region 航线连接线
        /// <summary>
        /// 获取航线连接线
        /// </summary>
        public static StreamGeometry GetRelationBranch(Point startPoint, Point endPoint, Rect startBounds,
            Rect endBounds, double startRotate, double endRotate, ref Point point0, ref Point point1, ref Point point2, ref Point point3)
        {
            // vector is the unit direction from startPoint to endPoint; the two rotations tilt it
            // so the curve leaves and arrives at an angle rather than along the straight line.
            var vector = endPoint - startPoint;
            vector.Normalize();

            // The rotation signs flip when the start lies to the right of the end, mirroring the
            // tilt for links that run right to left.
            var startVector = vector.Rotate(startPoint.X > endPoint.X ? startRotate : -startRotate);
            var endVector = vector.Rotate(startPoint.X > endPoint.X ? -endRotate : endRotate);

            // The ref points move to the bounds' edges only for non-empty rectangles; with an
            // empty Rect, the caller's incoming point0 or point3 is used as given.
            if (!startBounds.IsEmpty) point0 = startBounds.GetPointOnEdges(startVector);
            if (!endBounds.IsEmpty) point3 = endBounds.GetPointOnEdges(endVector);

            // Control points lie along the start and end vectors at 0.3 of the endpoint distance.
            // Example: point0 (0,0) and point3 (100,0) give len 30, so point1 = point0 +
            // startVector · 30 and point2 = point3 + endVector · 30.
            const double lineLen = 0.3;
            var len = lineLen * (point3 - point0).Length;

            // All four points are written back through ref, so the caller receives both the
            // endpoints and the control points of the curve.
            point1 = point0 + startVector * len;
            point2 = point3 + endVector * len;

            var streamGeometry = new StreamGeometry();
            using (var ctx = streamGeometry.Open())
            {
                // The link is an open, unfilled figure holding one stroked cubic Bezier.
                ctx.BeginFigure(point0, false, false);
                ctx.BezierTo(point1, point2, point3, true, true);
            }
            return streamGeometry;
        }

        /// <summary>
        /// 获取航线连接线
        /// </summary>
        public static StreamGeometry GetBezier(Point point0, Point point1, Point point2, Point point3)
        {
            // Builds the same open, stroked cubic as GetRelationBranch, but from four given points
            // without computing any of them.
            var streamGeometry = new StreamGeometry();

            using (var ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(point0, false, false);
                ctx.BezierTo(point1, point2, point3, true, true);
            }

            return streamGeometry;
        }

        /// <summary>
        /// 获取箭头
        /// </summary>
        public static StreamGeometry GetRelationArrow(Vector arrowVector, double arrowSize, Point endPoint)
        {
            // Normalizing makes arrowSize the length of each barb. Vector is a struct, so only the
            // local copy changes and the caller's vector stays as passed.
            arrowVector.Normalize();
            // The barbs lie along arrowVector turned by +30 and −30 from endPoint, so arrowVector
            // must point from the tip back along the line for the head to trail the tip.
            var vector1 = arrowVector.Rotate(30);
            var vector2 = arrowVector.Rotate(-30);
            var points = new List<Point>();
            points.Add(vector1 * arrowSize + endPoint);
            points.Add(vector2 * arrowSize + endPoint);
            var streamGeometry = new StreamGeometry();
            using (var ctx = streamGeometry.Open())
            {
                // The tip starts the figure, and the closed triangle tip–barb–barb is filled but
                // its edges are not stroked, so it shows only through its fill.
                ctx.BeginFigure(endPoint, true, true);
                ctx.PolyLineTo(points, false, true);
            }

            return streamGeometry;
        }
        #endregion

        #endregion

        #region 变换

        /// <summary>
        /// 图形变换（缩放）
        /// </summary>
        public static PathGeometry GetScaledPathGeometry(PathGeometry pathGeometry, double wScale, double hScale)
        {
            // Null or figure-less input returns null; otherwise a new PathGeometry is built and
            // the input is left as it was.
            if (pathGeometry == null || pathGeometry.Figures.Count == 0) return null;
            PathGeometry result = new PathGeometry();
            // FillRule, together with each figure's IsClosed and IsFilled, is copied so the result
            // fills the same way as the source.
            result.FillRule = pathGeometry.FillRule;
            foreach (PathFigure figure in pathGeometry.Figures)
            {
                PathFigure newFigure = new PathFigure();
                newFigure.StartPoint = ScalePoint(figure.StartPoint, wScale, hScale);
                newFigure.IsClosed = figure.IsClosed;
                newFigure.IsFilled = figure.IsFilled;
                // Each segment is tested against the WPF segment types in turn and copied with its
                // points scaled; continue ends the tests once a copy has been added.
                foreach (var element in figure.Segments)
                {
                    //圆弧
                    ArcSegment arcSegment = element as ArcSegment;
                    if (arcSegment != null)
                    {
                        // Arc radii are scaled by the absolute scale factors because a Size cannot
                        // be negative; rotation angle, large-arc flag and sweep direction are
                        // copied as they are. Example: radii 10×10 with scales −2 and 0.5 become
                        // 20×5.
                        ArcSegment newArcSegment = new ArcSegment(ScalePoint(arcSegment.Point, wScale, hScale), new Size(arcSegment.Size.Width * System.Math.Abs(wScale), arcSegment.Size.Height * System.Math.Abs(hScale)), arcSegment.RotationAngle, arcSegment.IsLargeArc, arcSegment.SweepDirection, arcSegment.IsStroked);
                        newFigure.Segments.Add(newArcSegment);
                        continue;
                    }

                    //贝塞尔曲线
                    BezierSegment paramSegment = element as BezierSegment;
                    if (paramSegment != null)
                    {
                        var pt1 = ScalePoint(paramSegment.Point1, wScale, hScale);
                        var pt2 = ScalePoint(paramSegment.Point2, wScale, hScale);
                        var pt3 = ScalePoint(paramSegment.Point3, wScale, hScale);
                        BezierSegment newParamSegment = new BezierSegment(pt1, pt2, pt3, paramSegment.IsStroked);
                        newFigure.Segments.Add(newParamSegment);
                        continue;
                    }

                    //直线
                    LineSegment lineSegment = element as LineSegment;
                    if (lineSegment != null)
                    {
                        var point = new LineSegment(ScalePoint(lineSegment.Point, wScale, hScale), lineSegment.IsStroked);
                        newFigure.Segments.Add(point);
                        continue;
                    }

                    //折线
                    PolyLineSegment polyLineSegment = element as PolyLineSegment;
                    if (polyLineSegment != null)
                    {
                        // Poly segments get a fresh PointCollection, so the copy shares no point
                        // collection with the source.
                        PolyLineSegment newPolyLineSegment = new PolyLineSegment();
                        newPolyLineSegment.IsStroked = polyLineSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyLineSegment.Points)
                        {
                            points.Add(ScalePoint(pt, wScale, hScale));
                        }
                        newPolyLineSegment.Points = points;
                        newFigure.Segments.Add(newPolyLineSegment);
                        continue;
                    }

                    //多贝塞尔曲线
                    PolyBezierSegment polyParamSegment = element as PolyBezierSegment;
                    if (polyParamSegment != null)
                    {
                        PolyBezierSegment newPolyParamSegment = new PolyBezierSegment();
                        newPolyParamSegment.IsStroked = polyParamSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyParamSegment.Points)
                        {
                            points.Add(ScalePoint(pt, wScale, hScale));
                        }
                        newPolyParamSegment.Points = points;
                        newFigure.Segments.Add(newPolyParamSegment);
                        continue;
                    }

                    //多二次曲线
                    PolyQuadraticBezierSegment polyQuadraticBezierSegment = element as PolyQuadraticBezierSegment;
                    if (polyQuadraticBezierSegment != null)
                    {
                        PolyQuadraticBezierSegment newPolyQuadraticBezierSegment = new PolyQuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.IsStroked = polyQuadraticBezierSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyQuadraticBezierSegment.Points)
                        {
                            points.Add(ScalePoint(pt, wScale, hScale));
                        }
                        newPolyQuadraticBezierSegment.Points = points;
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }

                    //二次曲线
                    QuadraticBezierSegment quadraticBezierSegment = element as QuadraticBezierSegment;
                    if (quadraticBezierSegment != null)
                    {
                        QuadraticBezierSegment newPolyQuadraticBezierSegment = new QuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.Point1 = ScalePoint(quadraticBezierSegment.Point1, wScale, hScale);
                        newPolyQuadraticBezierSegment.Point2 = ScalePoint(quadraticBezierSegment.Point2, wScale, hScale);
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }
                }

                result.Figures.Add(newFigure);
            }
            return result;
        }

        /// <summary>
        /// 缩放变换
        /// </summary>
        public static Point ScalePoint(Point point, double wScale, double hScale)
        {
            // Scales about the origin, not about the shape's centre: (3,4) with wScale 2 and
            // hScale 0.5 becomes (6,2), so shapes away from the origin also move.
            return new Point(point.X * wScale, point.Y * hScale);
        }

        /// <summary>
        /// 旋转变换
        /// </summary>
        public static PathGeometry GetRotatedPathGeometry(PathGeometry pathGeometry, Point centerPoint, double angle)
        {
            // Uses the same copying scheme as GetScaledPathGeometry, with every point turned about
            // centerPoint by MathHelper.RotatePoint.
            if (pathGeometry == null || pathGeometry.Figures.Count == 0) return null;
            PathGeometry result = new PathGeometry();
            result.FillRule = pathGeometry.FillRule;
            foreach (PathFigure figure in pathGeometry.Figures)
            {
                PathFigure newFigure = new PathFigure();
                newFigure.StartPoint = MathHelper.RotatePoint(figure.StartPoint, centerPoint, angle);
                newFigure.IsClosed = figure.IsClosed;
                newFigure.IsFilled = figure.IsFilled;

                foreach (var element in figure.Segments)
                {
                    //圆弧
                    ArcSegment arcSegment = element as ArcSegment;
                    if (arcSegment != null)
                    {
                        // Arc radii are kept because rotation changes no lengths; only the end
                        // point is rotated, and the other arc settings are copied.
                        ArcSegment newArcSegment = new ArcSegment(MathHelper.RotatePoint(arcSegment.Point, centerPoint, angle), arcSegment.Size, arcSegment.RotationAngle, arcSegment.IsLargeArc, arcSegment.SweepDirection, arcSegment.IsStroked);
                        newFigure.Segments.Add(newArcSegment);
                        continue;
                    }

                    //贝塞尔曲线
                    BezierSegment paramSegment = element as BezierSegment;
                    if (paramSegment != null)
                    {
                        var pt1 = MathHelper.RotatePoint(paramSegment.Point1, centerPoint, angle);
                        var pt2 = MathHelper.RotatePoint(paramSegment.Point2, centerPoint, angle);
                        var pt3 = MathHelper.RotatePoint(paramSegment.Point3, centerPoint, angle);
                        BezierSegment newParamSegment = new BezierSegment(pt1, pt2, pt3, paramSegment.IsStroked);
                        newFigure.Segments.Add(newParamSegment);
                        continue;
                    }

                    //直线
                    LineSegment lineSegment = element as LineSegment;
                    if (lineSegment != null)
                    {
                        var point = new LineSegment(MathHelper.RotatePoint(lineSegment.Point, centerPoint, angle), lineSegment.IsStroked);
                        newFigure.Segments.Add(point);
                        continue;
                    }

                    //折线
                    PolyLineSegment polyLineSegment = element as PolyLineSegment;
                    if (polyLineSegment != null)
                    {
                        PolyLineSegment newPolyLineSegment = new PolyLineSegment();
                        newPolyLineSegment.IsStroked = polyLineSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyLineSegment.Points)
                        {
                            points.Add(MathHelper.RotatePoint(pt, centerPoint, angle));
                        }
                        newPolyLineSegment.Points = points;
                        newFigure.Segments.Add(newPolyLineSegment);
                        continue;
                    }

                    //多贝塞尔曲线
                    PolyBezierSegment polyParamSegment = element as PolyBezierSegment;
                    if (polyParamSegment != null)
                    {
                        PolyBezierSegment newPolyParamSegment = new PolyBezierSegment();
                        newPolyParamSegment.IsStroked = polyParamSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyParamSegment.Points)
                        {
                            points.Add(MathHelper.RotatePoint(pt, centerPoint, angle));
                        }
                        newPolyParamSegment.Points = points;
                        newFigure.Segments.Add(newPolyParamSegment);
                        continue;
                    }

                    //多二次曲线
                    PolyQuadraticBezierSegment polyQuadraticBezierSegment = element as PolyQuadraticBezierSegment;
                    if (polyQuadraticBezierSegment != null)
                    {
                        PolyQuadraticBezierSegment newPolyQuadraticBezierSegment = new PolyQuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.IsStroked = polyQuadraticBezierSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyQuadraticBezierSegment.Points)
                        {
                            points.Add(MathHelper.RotatePoint(pt, centerPoint, angle));
                        }
                        newPolyQuadraticBezierSegment.Points = points;
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }

                    //二次曲线
                    QuadraticBezierSegment quadraticBezierSegment = element as QuadraticBezierSegment;
                    if (quadraticBezierSegment != null)
                    {
                        QuadraticBezierSegment newPolyQuadraticBezierSegment = new QuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.Point1 = MathHelper.RotatePoint(quadraticBezierSegment.Point1, centerPoint, angle);
                        newPolyQuadraticBezierSegment.Point2 = MathHelper.RotatePoint(quadraticBezierSegment.Point2, centerPoint, angle);
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }
                }

                result.Figures.Add(newFigure);
            }
            return result;
        }

        /// <summary>
        /// 图形变换（平移）
        /// </summary>
        public static PathGeometry GetTranslatedPathGeometry(PathGeometry pathGeometry, double offsetX, double offsetY)
        {
            // Uses the same copying scheme again, shifting every point by (offsetX, offsetY)
            // through MathHelper.TranslatePoint; arc sizes and angles are kept because a shift
            // changes no lengths.
            if (pathGeometry == null || pathGeometry.Figures.Count == 0) return null;
            PathGeometry result = new PathGeometry();
            result.FillRule = pathGeometry.FillRule;
            foreach (PathFigure figure in pathGeometry.Figures)
            {
                PathFigure newFigure = new PathFigure();
                newFigure.StartPoint = MathHelper.TranslatePoint(figure.StartPoint, offsetX, offsetY);
                newFigure.IsClosed = figure.IsClosed;
                newFigure.IsFilled = figure.IsFilled;

                foreach (var element in figure.Segments)
                {
                    //圆弧
                    ArcSegment arcSegment = element as ArcSegment;
                    if (arcSegment != null)
                    {
                        ArcSegment newArcSegment = new ArcSegment(MathHelper.TranslatePoint(arcSegment.Point, offsetX, offsetY), arcSegment.Size, arcSegment.RotationAngle, arcSegment.IsLargeArc, arcSegment.SweepDirection, arcSegment.IsStroked);
                        newFigure.Segments.Add(newArcSegment);
                        continue;
                    }

                    //贝塞尔曲线
                    BezierSegment paramSegment = element as BezierSegment;
                    if (paramSegment != null)
                    {
                        var pt1 = MathHelper.TranslatePoint(paramSegment.Point1, offsetX, offsetY);
                        var pt2 = MathHelper.TranslatePoint(paramSegment.Point2, offsetX, offsetY);
                        var pt3 = MathHelper.TranslatePoint(paramSegment.Point3, offsetX, offsetY);
                        BezierSegment newParamSegment = new BezierSegment(pt1, pt2, pt3, paramSegment.IsStroked);
                        newFigure.Segments.Add(newParamSegment);
                        continue;
                    }

                    //直线
                    LineSegment lineSegment = element as LineSegment;
                    if (lineSegment != null)
                    {
                        var point = new LineSegment(MathHelper.TranslatePoint(lineSegment.Point, offsetX, offsetY), lineSegment.IsStroked);
                        newFigure.Segments.Add(point);
                        continue;
                    }

                    //折线
                    PolyLineSegment polyLineSegment = element as PolyLineSegment;
                    if (polyLineSegment != null)
                    {
                        PolyLineSegment newPolyLineSegment = new PolyLineSegment();
                        newPolyLineSegment.IsStroked = polyLineSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyLineSegment.Points)
                        {
                            points.Add(MathHelper.TranslatePoint(pt, offsetX, offsetY));
                        }
                        newPolyLineSegment.Points = points;
                        newFigure.Segments.Add(newPolyLineSegment);
                        continue;
                    }

                    //多贝塞尔曲线
                    PolyBezierSegment polyParamSegment = element as PolyBezierSegment;
                    if (polyParamSegment != null)
                    {
                        PolyBezierSegment newPolyParamSegment = new PolyBezierSegment();
                        newPolyParamSegment.IsStroked = polyParamSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyParamSegment.Points)
                        {
                            points.Add(MathHelper.TranslatePoint(pt, offsetX, offsetY));
                        }
                        newPolyParamSegment.Points = points;
                        newFigure.Segments.Add(newPolyParamSegment);
                        continue;
                    }

                    //多二次曲线
                    PolyQuadraticBezierSegment polyQuadraticBezierSegment = element as PolyQuadraticBezierSegment;
                    if (polyQuadraticBezierSegment != null)
                    {
                        PolyQuadraticBezierSegment newPolyQuadraticBezierSegment = new PolyQuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.IsStroked = polyQuadraticBezierSegment.IsStroked;
                        var points = new PointCollection();
                        foreach (var pt in polyQuadraticBezierSegment.Points)
                        {
                            points.Add(MathHelper.TranslatePoint(pt, offsetX, offsetY));
                        }
                        newPolyQuadraticBezierSegment.Points = points;
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }

                    //二次曲线
                    QuadraticBezierSegment quadraticBezierSegment = element as QuadraticBezierSegment;
                    if (quadraticBezierSegment != null)
                    {
                        QuadraticBezierSegment newPolyQuadraticBezierSegment = new QuadraticBezierSegment();
                        newPolyQuadraticBezierSegment.Point1 = MathHelper.TranslatePoint(quadraticBezierSegment.Point1, offsetX, offsetY);
                        newPolyQuadraticBezierSegment.Point2 = MathHelper.TranslatePoint(quadraticBezierSegment.Point2, offsetX, offsetY);
                        newFigure.Segments.Add(newPolyQuadraticBezierSegment);
                        continue;
                    }
                }

                result.Figures.Add(newFigure);
            }

            return result;
        }

        /// <summary>
        /// 平移
        /// </summary>
        public static Point TranslatePoint(Point point, double offsetX, double offsetY)
        {
            // Example: (1,2) with offsets 3 and −1 gives (4,1).
            return new Point(point.X + offsetX, point.Y + offsetY);
        }

        /// <summary>
        /// 字符串转图形
        /// </summary>
        public static PathGeometry ParseToPathGeomtry(string gmtryData)
        {
            PathGeometry result = new PathGeometry();
            // Path markup parses to a StreamGeometry; any other result of Geometry.Parse makes the
            // method return null.
            StreamGeometry streamGeomtry = Geometry.Parse(gmtryData) as StreamGeometry;
            if (streamGeomtry == null) return null;
            // AddGeometry copies the stream geometry's figures into a PathGeometry whose figures
            // and segments the transform methods can walk. FillRule is set afterwards so markup
            // starting with F1 keeps its Nonzero rule.
            result.AddGeometry(streamGeomtry);
            result.FillRule = streamGeomtry.FillRule;
            return result;
        }


        /// <summary>
        /// 橡皮擦
        /// </summary>
        /// <param name="lastPoint">上个坐标点</param>
        /// <param name="currentPoint">当前坐标点</param>
        public static Geometry GetEraserGeometry(Point lastPoint, Point currentPoint, Size eraserSize)
        {
            // Builds one closed polygon covering the eraser rectangle swept from lastPoint to
            // currentPoint; which corners are used depends on the direction of movement, with one
            // branch per direction.
            var allGeometryGroup = new PathGeometry();

            Point beginPt;//线下方左上角坐标点为起点
            Point lBtmPt;//鼠标前一个点左下方坐标点
            Point rupPt;//鼠标当前坐标点右上方坐标点
            Point rBtmPt;//鼠标当前坐标点右下方坐标点
            Point lupPt = new Point();//鼠标当前位置左上方坐标点

            // The four diagonal branches pick five corners and the axis-aligned branches four;
            // lupPt is only set for diagonal moves.
            if (currentPoint.X < lastPoint.X && currentPoint.Y > lastPoint.Y)
            {
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
                lupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
            }
            else if (currentPoint.X < lastPoint.X && currentPoint.Y < lastPoint.Y)
            {
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                lupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
            }
            else if (currentPoint.X > lastPoint.X && currentPoint.Y < lastPoint.Y)
            {
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
                lupPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
            }
            else if (currentPoint.X > lastPoint.X && currentPoint.Y > lastPoint.Y)
            {
                // Example: lastPoint (0,0), currentPoint (10,10), size 4×4 gives beginPt (2,−2),
                // rupPt (12,8), lupPt (12,12), rBtmPt (8,12) and lBtmPt (−2,2), visited in that
                // order.
                beginPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
                lupPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
            }
            else if (currentPoint.X > lastPoint.X && currentPoint.Y == lastPoint.Y)
            {
                // Example: lastPoint (0,0), currentPoint (10,0), size 4×4 gives the rectangle
                // (2,−2), (12,−2), (12,2), (2,2), spanning from the right edge of the last eraser
                // box to the right edge of the current one.
                beginPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
            }
            else if (currentPoint.X < lastPoint.X && currentPoint.Y == lastPoint.Y)
            {
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
            }
            else if (currentPoint.X == lastPoint.X && currentPoint.Y < lastPoint.Y)
            {
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y - eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y - eraserSize.Height / 2);
            }
            else
            {
                // The last branch covers a straight move toward larger y and also the case where
                // both points are equal.
                beginPt = new Point(lastPoint.X - eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                lBtmPt = new Point(lastPoint.X + eraserSize.Width / 2, lastPoint.Y + eraserSize.Height / 2);
                rupPt = new Point(currentPoint.X - eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
                rBtmPt = new Point(currentPoint.X + eraserSize.Width / 2, currentPoint.Y + eraserSize.Height / 2);
            }
            // The figure runs beginPt, rupPt, then lupPt for diagonal moves, then rBtmPt and
            // lBtmPt, in that order.
            var pathFigure = new PathFigure
            {
                StartPoint = beginPt,
                IsClosed = true,
                Segments =
                {
                    new LineSegment(rupPt, true)
                }
            };
            // The extra corner is added only when both coordinates changed, which is exactly when
            // a diagonal branch set lupPt; otherwise its default value is never used.
            if (lastPoint.X != currentPoint.X && lastPoint.Y != currentPoint.Y) pathFigure.Segments.Add(new LineSegment(lupPt, true));
            // After lBtmPt, IsClosed draws the closing edge back to beginPt.
            pathFigure.Segments.Add(new LineSegment(rBtmPt, true));
            pathFigure.Segments.Add(new LineSegment(lBtmPt, true));

            allGeometryGroup.Figures.Add(pathFigure);
            return allGeometryGroup;
        }

        /// <summary>
        /// 根据DrawingImage获取真实尺寸
        /// </summary>
        public static Size GetRealSizeByDrawingImage(DrawingImage img)
        {
            // A null image has zero size.
            if (img == null)
            {
                return new Size(0.0, 0.0);
            }

            // The extremes start inverted so the first bounds replace them; if nothing updates
            // them, left stays above right and the check below returns zero size.
            double left = double.MaxValue;
            double top = double.MaxValue;
            double right = double.MinValue;
            double bottom = double.MinValue;
            if (img.Drawing is DrawingGroup)
            {
                // Only the group's direct children are measured, so a nested DrawingGroup
                // contributes its own Bounds. A child whose bounds are Rect.Empty has infinite
                // Left and negative infinite Right, so Min and Max leave the totals unchanged.
                foreach (var drawing in (img.Drawing as DrawingGroup).Children)
                {
                    // A GeometryDrawing child uses its flattened bounds, the tight extent of its
                    // drawn shape; other children use their drawing bounds.
                    Rect bounds = GetDrawingBounds(drawing);
                    left = System.Math.Min(bounds.Left, left);
                    top = System.Math.Min(bounds.Top, top);
                    right = System.Math.Max(bounds.Right, right);
                    bottom = System.Math.Max(bounds.Bottom, bottom);
                }
            }
            else if (img.Drawing != null)
            {
                // A single drawing that is not a group uses its bounds directly.
                Rect bounds = GetDrawingBounds(img.Drawing);
                left = bounds.Left;
                top = bounds.Top;
                right = bounds.Right;
                bottom = bounds.Bottom;
            }

            // This catches the case where no bounds were gathered: an empty group, a null drawing,
            // or only empty children.
            if (left > right || top > bottom)
            {
                return new Size(0.0, 0.0);
            }

            // The size is the extent of the union; any offset from the origin is left out.
            // Example: children spanning x 10–50 and y 5–25 give 40×20.
            return new Size(right - left, bottom - top);
        }

        /// <summary>
        /// For a GeometryDrawing, the geometry is flattened so curves become lines before Bounds is
        /// read, and Geometry.Bounds leaves out any pen width; other drawings report
        /// Drawing.Bounds.
        /// </summary>
        private static Rect GetDrawingBounds(Drawing drawing)
        {
            var geometryDrawing = drawing as GeometryDrawing;
            return geometryDrawing != null
                ? geometryDrawing.Geometry.GetFlattenedPathGeometry().Bounds
                : drawing.Bounds;
        }

        #endregion
    }
}
