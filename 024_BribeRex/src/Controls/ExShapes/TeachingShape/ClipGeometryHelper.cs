/*
 * Keeps a clip PathGeometry as editable key points. The constructor parses the geometry's figure
 * string into points, per-figure point counts and Bezier data. Scale, rotate and translate each
 * build new points and assign KeyPoints, whose setter fits Bezier curves again and replaces
 * clipGeometry. Every transform returns the current clipGeometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Extension;

namespace BribeRex.Controls.ExShapes.TeachingShape
{
    public class ClipGeometryHelper
    {
        /// <summary>
        /// Replaced only when a fit yields exactly one geometry; otherwise the last good geometry
        /// is kept and returned.
        /// </summary>
        PathGeometry clipGeometry;

        List<BezierData> bezierDatas = new List<BezierData>();
        /// <summary>
        /// Number of key points in each parsed figure, in the order the figures were parsed; the
        /// Bezier fit uses it to split the flat point list.
        /// </summary>
        List<int> keyPointsIndexes = new List<int>();

        PointCollection keyPoints = new PointCollection();
        public PointCollection KeyPoints
        {
            get
            {
                return keyPoints;
            }
            // An empty collection is stored but skips fitting, so clipGeometry keeps its previous
            // shape.
            set
            {
                keyPoints = value;

                //对所有关键点进行 贝塞尔曲线拟合
                if (keyPoints.Any())
                {
                    var list = GeometryHelper.GetBezierGeometries(KeyPoints.ToList(), bezierDatas, keyPointsIndexes, true);

                    if (list.Count == 1)
                    {
                        clipGeometry = list[0] as PathGeometry;
                    }
                }
            }
        }

        public ClipGeometryHelper(PathGeometry clipGmtry)
        {
            clipGeometry = clipGmtry;

            // The figure string is parsed rather than the geometry object, so all key points come
            // from its path markup.
            var keyPointList = AnalysisDataAndGetPoints(clipGmtry.Figures.ToString());

            keyPoints = new PointCollection(keyPointList);
        }

        /// <summary>
        /// 分析figures数据并返回关键点
        /// </summary>
        /// <param name="figures"></param>
        public List<Point> AnalysisDataAndGetPoints(string figures)
        {
            // bezierDatas is replaced by the parse, but the counts are appended to
            // keyPointsIndexes, so each call adds to the existing list. For two figures with 4 and
            // 3 points, the counts are [4,3] and the result is 7 points in figure order.
            var dic = GeometryHelper.GetKeyPointsData(figures, out bezierDatas);

            List<Point> keyPointList = new List<Point>();
            foreach (var kv in dic)
            {
                keyPointsIndexes.Add(kv.Value.Count);
                keyPointList.AddRange(kv.Value);
            }
            return keyPointList;
        }

        /// <summary>
        /// Scales about the origin, not about the shape's centre. A point (10,20) scaled by 2 and
        /// 0.5 becomes (20,10).
        /// </summary>
        public PathGeometry ScaleKeyPoints(double widthScale, double heightScale)
        {
            PointCollection tempPointCollection = new PointCollection();
            foreach (Point point in KeyPoints)
            {
                tempPointCollection.Add(new Point(point.X * widthScale, point.Y * heightScale));
            }

            KeyPoints = tempPointCollection;//构造的时候重新进行贝塞尔拟合

            return clipGeometry;
        }

        /// <summary>
        /// 将关键点旋转一定的角度
        /// </summary>
        /// <param name="angle">度数</param>
        public PathGeometry RotateKeyPoints(double angle)
        {
            if (!KeyPoints.Any())
            {
                return clipGeometry;
            }
            //围绕中心点进行旋转
            PointCollection tempPointCollection = new PointCollection();
            // The centre is the middle of the bounds and includes the bounds' offset. For a path
            // whose bounds start at (50,50) with size 100x100, the centre used is (100,100).
            Point center = new Point(clipGeometry.Bounds.X + clipGeometry.Bounds.Width / 2, clipGeometry.Bounds.Y + clipGeometry.Bounds.Height / 2);

            foreach (Point p in KeyPoints)
            {
                // The centre comes from the bounds of the geometry before rotation, so every point
                // turns about the same fixed point.
                tempPointCollection.Add(MathHelper.RotatePoint(p, center, angle));
            }

            KeyPoints = tempPointCollection;

            return clipGeometry;
        }

        /// <summary>
        /// 将整个路径进行平移
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public PathGeometry TranslateKeyPoints(double offsetX, double offsetY)
        {
            if (!KeyPoints.Any())
            {
                return clipGeometry;
            }
            PointCollection tempPointCollection = new PointCollection();
            foreach (Point p in KeyPoints)
            {
                // Each point is moved by the same offset, so the fitted shape keeps its form and
                // changes only its position.
                tempPointCollection.Add(MathHelper.TranslatePoint(p, offsetX, offsetY));
            }

            KeyPoints = tempPointCollection;

            return clipGeometry;
        }
    }
}
