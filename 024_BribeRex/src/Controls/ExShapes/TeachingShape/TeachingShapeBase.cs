/*
 * A WPF Shape built from a PathGeometry application resource named "PathGeometry_" plus the
 * element type. The resource's figure string is parsed into key points, per-figure counts and
 * Bezier data, and the points are shifted so the resource's bounds start at the origin. Every
 * assignment to KeyPoints fits Bezier geometries through the points again, then recomputes Bounds
 * and redraws. Resize, rotate and translate each build new points and assign KeyPoints.
 * UpdateShape parses a different geometry into the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Enumerates;
using System.Windows.Shapes;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Extension;

namespace BribeRex.Controls.ExShapes.TeachingShape
{
    public class TeachingShapeBase : Shape
    {
        List<BezierData> bezierDatas = new List<BezierData>();
        /// <summary>
        /// Points per parsed figure; the fit uses it to split the flat KeyPoints list back into
        /// figures.
        /// </summary>
        List<int> keyPointsIndexes = new List<int>();

        PointCollection keyPoints;
        public PointCollection KeyPoints
        {
            get { return keyPoints; }
            set
            {
                keyPoints = value;

                // An empty collection is stored without fitting, so Geometries and Bounds keep
                // their earlier values.
                if (value.Count > 0)
                {
                    Geometries = GeometryHelper.GetBezierGeometries(KeyPoints.ToList(), bezierDatas, keyPointsIndexes, true);
                    InvalidateVisual();
                    // The redraw is requested before the null check, so a failed fit still causes
                    // a render, and OnRender then draws nothing.
                    if (Geometries == null) return;
                    // Bounds is the single geometry's box, or the box of all geometries combined.
                    // ChangeShapeBySize uses it to compute scale ratios.
                    if (Geometries.Count == 1)
                    {
                        Bounds = Geometries[0].Bounds;
                    }
                    else
                    {
                        var geometry = GeometryHelper.GetCombinedGeometry(Geometries);
                        Bounds = geometry.Bounds;
                    }
                }
            }
        }
        public List<System.Windows.Media.Geometry> Geometries { get; set; }

        public Rect Bounds { get; set; }

        public TeachingShapeBase(SWElementType type)
        {
            // If the resource is missing, construction stops here: KeyPoints and Geometries stay
            // null and Stretch keeps its default.
            PathGeometry geometry = System.Windows.Application.Current.TryFindResource("PathGeometry_" + type) as PathGeometry;

            if (geometry ==null)
            {
                return;
            }

            Stretch = Stretch.Fill;
            var keyPointList = AnalysisDataAndGetPoints(geometry.Figures.ToString());

            // Points are shifted by the negative bounds origin. For bounds starting at (30,40), a
            // point (30,40) becomes (0,0), so the shape's top-left sits at the origin.
            if (geometry.Bounds.X != 0 || geometry.Bounds.Y != 0)
            {
                PointCollection tempPointCollection = new PointCollection();
                foreach (Point p in keyPointList)
                {
                    tempPointCollection.Add(MathHelper.TranslatePoint(p, -geometry.Bounds.X, -geometry.Bounds.Y));
                }
                KeyPoints = tempPointCollection;
                return;
            }
            

            KeyPoints = new PointCollection(keyPointList);

        }

        /// <summary>
        /// 分析figures数据并返回关键点
        /// </summary>
        /// <param name="figures"></param>
        public List<Point> AnalysisDataAndGetPoints(string figures)
        {
            // The parse replaces bezierDatas, while the counts are appended to keyPointsIndexes.
            // UpdateShape clears that list first.
            var dic = GeometryHelper.GetKeyPointsData(figures, out bezierDatas);

            List<Point> keyPointList = new List<Point>();
            foreach (var kv in dic)
            {
                keyPointsIndexes.Add(kv.Value.Count);
                keyPointList.AddRange(kv.Value);
            }
            return keyPointList;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Geometries == null || Geometries.Count == 0)
            {
                return;
            }
            Pen pen = new Pen(Stroke, StrokeThickness);

            // Drawing runs from last to first, so geometry 0 is painted last and appears on top.
            for (int i = Geometries.Count-1; i >=0; i--)
            {
                drawingContext.DrawGeometry(Fill, pen, Geometries[i]);
            }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {

                // All geometries are combined into one geometry and frozen before WPF uses it for
                // layout and stretching.
                var geometry = GeometryHelper.GetCombinedGeometry(Geometries);
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// 根据大小改变形状
        /// </summary>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        public void ChangeShapeBySize(double newWidth, double newHeight)
        {
            // Sizes near zero are rejected, so the points never collapse to a line or a single
            // point.
            if (Math.Abs(newWidth) < 0.01 || Math.Abs(newHeight) < 0.01)
            {
                return;
            }

            // Ratios are relative to the current Bounds. Bounds of 100x50 resized to 200x50 gives
            // ratios 2 and 1, so (10,20) becomes (20,20). Scaling is about the origin, not about
            // the shape's own corner.
            double widthZoomRatio = newWidth / Bounds.Size.Width;
            double heightZoomRatio = newHeight / Bounds.Size.Height;

            List<Point> tempPointCollection = new List<Point>();
            foreach (Point p in KeyPoints)
            {
                tempPointCollection.Add(new Point(p.X * widthZoomRatio, p.Y * heightZoomRatio));
            }

            KeyPoints = new PointCollection(tempPointCollection);
        }
        /// <summary>
        /// 将图形旋转一定的角度
        /// </summary>
        /// <param name="angle">度数</param>
        public void RotateShape(double angle, Point centerPoint)
        {
            if (!KeyPoints.Any())
            {
                return;
            }

            //围绕中心点进行旋转
            PointCollection tempPointCollection = new PointCollection();
            foreach (Point p in KeyPoints)
            {
                // The rotation centre comes from the caller, unlike ClipGeometryHelper, which uses
                // the centre of its bounds.
                tempPointCollection.Add(MathHelper.RotatePoint(p, centerPoint, angle));
            }

            KeyPoints = tempPointCollection;
        }
        /// <summary>
        /// x轴方向偏移 offsetx 个像素。y轴方向偏移offsetY个像素
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void TranslateShape(double offsetX,  double offsetY)
        {
            if (!KeyPoints.Any())
            {
                return;
            }

            PointCollection tempPointCollection = new PointCollection();
            foreach (Point p in KeyPoints)
            {
                // Each point moves by the same offset, so Bounds shifts and its size stays the
                // same.
                tempPointCollection.Add(MathHelper.TranslatePoint(p, offsetX, offsetY));
            }

            KeyPoints = tempPointCollection;
        }

        public void UpdateShape(PathGeometry geometry)
        {
            // The counts are reset because AnalysisDataAndGetPoints appends to them; without the
            // reset, the counts from the old shape would be used to split the new points.
            keyPointsIndexes = new List<int>();
            var figures = geometry.Figures.ToString();
            var keyPointList = AnalysisDataAndGetPoints(figures);
            KeyPoints = new PointCollection(keyPointList);
        }
    }
}
