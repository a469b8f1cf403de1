/*
 * Represents a closed polygon drawn as a WPF Path on a canvas, which can be clickable and filled
 * with a brush, and can be compared with other regions. The points constructor builds the geometry
 * and adds the path behind other canvas children. For a clickable region it also wires mouse
 * handlers that ask OnClosedRegionEvent for a hover preview brush and report clicks. filledPoints
 * and filledBrush are the only members left for JSON and the only ones Clone copies. Equals
 * matches two point loops that may start at different vertices, and AlmostEquals measures how much
 * two regions overlap.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public class FilledRegion
    {
        /// <summary>
        /// Called with true when the region is clicked, where the returned brush is ignored, and
        /// with false on hover, where the returned brush is shown at half opacity.
        /// </summary>
        public delegate Brush ClosedRegionEvent(bool bSet, FilledRegion fr);

        [JsonIgnore]
        public ClosedRegionEvent OnClosedRegionEvent;

        public List<Point> filledPoints { get; set; }
        [JsonIgnore]
        public bool IsFilled
        {
            get
            {
                if (filledBrush == null)
                    return false;
                return true;
            }
        }
        public Brush filledBrush { get; set; } = null;
        private bool bSelected = false;
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return bSelected;
            }
        }
        [JsonIgnore]
        public Path FilledPath
        {
            get
            {
                return regionPath;
            }
        }

        private Canvas regionCanvas;
        private Path regionPath;

        /// <summary>
        /// Used by Clone and for deserialization; it leaves the canvas and path null, so only the
        /// point and brush members are set.
        /// </summary>
        public FilledRegion()
        {

        }

        /// <summary>
        /// Needs at least three points; with fewer, nothing is stored or drawn and FilledPath stays
        /// null. Clickable regions get the transparent brush because a WPF shape with a null fill
        /// does not receive mouse hits inside its area.
        /// </summary>
        public FilledRegion(List<Point> points, Canvas canvas, bool bClick)
        {
            if (points == null || points.Count < 3)
                return;
            filledPoints = points;
            regionCanvas = canvas;
            regionPath = new Path();

            var geometry = GetGeometryFromPoints(points);
            regionPath.Data = geometry;

            if (bClick)
                filledBrush = Brushes.Transparent;
            else
                filledBrush = null;

            regionPath.Fill = filledBrush;

            if (bClick)
            {
                regionPath.MouseEnter += RegionPath_MouseEnter;
                regionPath.MouseLeave += RegionPath_MouseLeave;
                regionPath.MouseLeftButtonDown += RegionPath_MouseLeftButtonDown;
                regionPath.Fill = Brushes.Transparent;
            }
            // A z-index of -1 keeps the region beneath canvas children left at the default index
            // of 0.
            Panel.SetZIndex(regionPath, -1);
            regionCanvas.Children.Add(regionPath);
        }

        public FilledRegion Clone()
        {
            // The copy holds its own point list and its own brush copy, but it has no path, canvas
            // or callback, so it is on no canvas.
            FilledRegion fr = new FilledRegion();
            if (filledBrush != null)
                fr.filledBrush = filledBrush.Clone();
            else
                fr.filledBrush = null;

            fr.filledPoints = new List<Point>();
            fr.filledPoints.AddRange(filledPoints);

            return fr;
        }

        public void Remove()
        {
            if (regionCanvas != null && regionPath != null && regionCanvas.Children.Contains(regionPath))
                regionCanvas.Children.Remove(regionPath);
        }

        /// <summary>
        /// Stores and shows the brush and attaches the hover handlers, so a region built without
        /// click support also gains the hover preview.
        /// </summary>
        public void SetFillBrush(Brush brush)
        {
            filledBrush = brush;

            regionPath.Fill = brush;
            regionPath.MouseEnter += RegionPath_MouseEnter;
            regionPath.MouseLeave += RegionPath_MouseLeave;
        }

        public void UpdateFilledRegion()
        {
            regionPath.Fill = filledBrush;
            regionPath.MouseEnter += RegionPath_MouseEnter;
            regionPath.MouseLeave += RegionPath_MouseLeave;
        }

        /// <summary>
        /// Point lists are treated as closed loops whose last point repeats the first, and the
        /// counts must match. If the first points differ, this list is rotated to start at the
        /// vertex matching the other's first point, closed again with that point, and compared
        /// point by point with tolerance. For example, [A,B,C,A] against [B,C,A,B] finds index 1
        /// and builds [B,C] + [A] + B, which matches. If no vertex matches, the unrotated list is
        /// compared and fails at the first point. A loop traversed in the opposite direction does
        /// not match.
        /// </summary>
        public bool Equals(FilledRegion filledRegion)
        {
            if (filledRegion.filledPoints.Count != filledPoints.Count)
                return false;

            var tempPointList = filledPoints;
            if (LineHelp.PointCompareWithTollerance(filledPoints[0], filledRegion.filledPoints[0]) == false)
            {// 先比较第一个点，如果相同，则直接进行点的比较，如果不同，则找到第一个点在本次的图形中的索引位置，生成一个新的点集进行比较，如果还不同，则返回false

                var p = filledRegion.filledPoints[0];

                List<Point> fromPoints = new List<Point>();
                for (int k = 0; k < filledPoints.Count - 1; k++)
                {// 这里减1是因为判断条件多加了一个图形的起始点进入集合中，实际的图形只有count-1个点，在循环判断前，要把集合首位的点和最后一个重合的点删除
                    fromPoints.Add(new Point(filledPoints[k].X, filledPoints[k].Y));
                }

                int index = -1;
                foreach (var point in fromPoints)
                {// 找到第一个点在集合中的索引
                    if (LineHelp.PointCompareWithTollerance(point, p) == true)
                    {
                        index = fromPoints.IndexOf(point);
                        break;
                    }
                }

                if (index != -1)
                {
                    tempPointList = new List<Point>();

                    var tempList = fromPoints.GetRange(index, fromPoints.Count - index);
                    tempPointList.AddRange(tempList);
                    tempList = fromPoints.GetRange(0, index);
                    tempPointList.AddRange(tempList);
                    tempPointList.Add(p);
                }
            }

            for (int i = 0; i < filledPoints.Count; i++)
            {
                if (LineHelp.PointCompareWithTollerance(tempPointList[i], filledRegion.filledPoints[i]) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true with the overlap area when the two polygons intersect and at least one
        /// vertex of one lies within tolerance of a vertex of the other. Otherwise it returns false
        /// and 0, including when either point list is null or empty.
        /// </summary>
        public Tuple<bool, double> AlmostEquals(FilledRegion oldfilledRegion)
        {
            if (filledPoints == null || filledPoints.Count <= 0 || oldfilledRegion.filledPoints == null || oldfilledRegion.filledPoints.Count <= 0)
                return new Tuple<bool, double>(false, 0);

            var geometry = GetGeometryFromPoints(oldfilledRegion.filledPoints);
            var newgeometry = GetGeometryFromPoints(filledPoints);

            // Intersect keeps only the area common to both polygons, so a figure count of zero
            // means they do not overlap.
            var combileGeometry = Geometry.Combine(geometry, newgeometry, GeometryCombineMode.Intersect, null);
            if (combileGeometry != null && combileGeometry.Figures != null && combileGeometry.Figures.Count > 0)
            {
                double area = combileGeometry.GetArea();
                var oldPointList = oldfilledRegion.filledPoints;
                var newPointList = filledPoints;
                bool bIsContain = false;
                foreach (var oldP in oldPointList)
                {
                    foreach (var newP in newPointList)
                    {
                        if (LineHelp.PointCompareWithTollerance(oldP, newP) == true)
                        {
                            bIsContain = true;
                            break;
                        }
                    }

                    if (bIsContain == true)
                        break;
                }
                if (bIsContain == true)
                    return new Tuple<bool, double>(true, area);

                return new Tuple<bool, double>(false, 0);
            }

            return new Tuple<bool, double>(false, 0);

        }

        /// <summary>
        /// The click is marked handled only when a callback exists; without one, the event keeps
        /// routing.
        /// </summary>
        private void RegionPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnClosedRegionEvent != null)
            {
                OnClosedRegionEvent(true, this);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores the stored brush, undoing the hover preview.
        /// </summary>
        private void RegionPath_MouseLeave(object sender, MouseEventArgs e)
        {
            regionPath.Fill = filledBrush;
            e.Handled = true;
        }

        /// <summary>
        /// When a callback exists, its brush replaces the stored one. Only the exact
        /// Brushes.Transparent instance is shown unchanged, since brushes compare by reference. Any
        /// other brush is cloned so its opacity can be halved, e.g. 1.0 becomes 0.5, without
        /// changing the original, which may be shared or frozen.
        /// </summary>
        private void RegionPath_MouseEnter(object sender, MouseEventArgs e)
        {
            Brush fillbrush = filledBrush;
            if (OnClosedRegionEvent != null)
            {
                fillbrush = OnClosedRegionEvent(false, this);
            }
            if (fillbrush.Equals(Brushes.Transparent) == false)
            {
                Brush tempBrush = fillbrush.Clone();
                tempBrush.Opacity /= 2.0;
                regionPath.Fill = tempBrush;
            }
            else
            {
                regionPath.Fill = Brushes.Transparent;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Builds one closed figure from the points in order, with unstroked segments. IsClosed
        /// joins the last point back to the first, so a list that already repeats its first point
        /// adds a zero-length edge. At least one point is required.
        /// </summary>
        private PathGeometry GetGeometryFromPoints(List<Point> pointList)
        {
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = pointList[0];
            pathFigure.IsClosed = true;

            for (int i = 1; i < pointList.Count; i++)
            {
                LineSegment lineSegment = new LineSegment(pointList[i], false);
                pathFigure.Segments.Add(lineSegment);
            }
            pathGeometry.Figures.Add(pathFigure);

            return pathGeometry;
        }

    }
}
