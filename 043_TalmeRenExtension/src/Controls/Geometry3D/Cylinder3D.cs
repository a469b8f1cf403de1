/*
 * Builds a WPF 3D cylinder centered on the origin from three kinds of mesh: a top disc, one quad
 * strip per angular segment for the side, and a bottom disc. From those meshes it derives
 * wireframes, 2D outlines, packed and unfolded sizes, and unfolding animations. Radius and height
 * are stored in baseData.ConeCylinder, and their setters also refresh the bounds
 * _dMinX/_dMaxX/_dMinY/_dMaxY that Tessellate reads, so sizes must be set before CreateModel runs,
 * as the full constructor does. CreateModel fills _meshGeometry and AllModel3D, and BuildEdges
 * later reads both. BuildEdges applies the current Transform to the meshes and compares face
 * normals with the default look direction to split rim points into visible and hidden parts. It
 * then replaces baseData.WireframeLines and baseData.SurfaceInfos while keeping the brushes and
 * thicknesses of the entries they replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Cylinder model on BaseModel3D. Geometry, wireframes and animations all use the keys "top",
    /// "body_&lt;n&gt;" and "bottom" produced by Tessellate.
    /// </summary>
    public class Cylinder3D : BaseModel3D
    {
        /// <summary>
        /// Fallback size returned by the getters when there is no baseData or no ConeCylinder. The
        /// setters then use these values to place the bounds.
        /// </summary>
        private double _dDefaultRadius = 1.0;
        private double _dDefaultHeight = 1.0;

        /// <summary>
        /// Reads and writes baseData.ConeCylinder.ConeRadius when it exists. The setter also sets
        /// the X bounds to ±value, for example 2 gives _dMinX -2 and _dMaxX 2. Without ConeCylinder
        /// data the given value is not stored, and the X bounds become ±_dDefaultRadius instead.
        /// </summary>
        public double CylinderRadius
        {
            get
            {
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    return baseData.ConeCylinder.ConeRadius;
                }
                return _dDefaultRadius;
            }
            set
            {
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    baseData.ConeCylinder.ConeRadius = value;
                    _dMinX = -value;
                    _dMaxX = value;
                }
                else
                {
                    _dMinX = -_dDefaultRadius;
                    _dMaxX = _dDefaultRadius;
                }
            }
        }

        /// <summary>
        /// Reads and writes baseData.ConeCylinder.ConeHeight. The setter centers the Y bounds on
        /// zero, so a height of 4 gives _dMinY -2 and _dMaxY 2. Without ConeCylinder data the Y
        /// bounds use ±_dDefaultHeight/2 and the given value is not stored.
        /// </summary>
        public double CylinderHeight
        {
            get
            {
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    return baseData.ConeCylinder.ConeHeight;
                }
                return _dDefaultHeight;
            }
            set
            {
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    baseData.ConeCylinder.ConeHeight = value;
                    _dMinY = -value / 2.0;
                    _dMaxY = value / 2.0;
                }
                else
                {
                    _dMinY = -_dDefaultHeight / 2.0;
                    _dMaxY = _dDefaultHeight / 2.0;
                }
            }
        }

        /// <summary>
        /// Model-space bounds written only by the two size setters. Tessellate, the wireframe
        /// points, the angle queries, the unfolded layout and the animation pivots all read them,
        /// so they must match the current radius and height before any of those run.
        /// </summary>
        private double _dMinY = 0.0;
        private double _dMaxY;
        private double _dMinX;
        private double _dMaxX;

        /// <summary>
        /// Segment counts; the default is 31 for each. The full constructor can only raise them.
        /// Tessellate builds one side strip per X segment and spans the full height with each
        /// strip.
        /// </summary>
        private int _iXDiv = 32 - 1;
        private int _iYDiv = 32 - 1;

        /// <summary>
        /// Key names shared by the meshes, models, wireframe lines and surface infos. Side strips
        /// get "body_&lt;index&gt;", which is why body lookups elsewhere use StartsWith.
        /// </summary>
        private string szTopName = "top";
        private string szBodyName = "body";
        private string szBottomName = "bottom";
        private string szEdgeLeft = "left";
        private string szEdgeRight = "right";

        /// <summary>
        /// Disc centers recorded by Tessellate: (0,_dMaxY,0) for the top and (0,_dMinY,0) for the
        /// bottom.
        /// </summary>
        private Point3D TopCenterPoint3D;
        private Point3D BottomCenterPoint3D;

        /// <summary>
        /// Leaves baseData unset, so the size getters return the defaults; CreateModel reads
        /// baseData and needs it assigned first.
        /// </summary>
        public Cylinder3D()
        {
        }

        /// <summary>
        /// Ensures bData and its ConeCylinder exist; because bData is passed by ref, the caller
        /// receives any object created here. The division counts are made odd and can only raise
        /// the defaults: xDiv 40 becomes 41 and replaces 31, while xDiv 20 becomes 21 and leaves
        /// 31. The counts are written back to bData.
        /// </summary>
        public Cylinder3D(double dRadius, double dHeight, ref BaseModelData bData, int xDiv, int yDiv, double dRatio,
            int iExpandType = 0)
        {
            if (bData == null)
            {
                bData = new BaseModelData();
                bData.ConeCylinder = new ConeCylinderData();
            }
            else
            {
                if (bData.ConeCylinder == null)
                {
                    bData.ConeCylinder = new ConeCylinderData();
                }
            }
            // Forcing odd counts makes the number of side strips odd, so CreateModel_ExpandType_01
            // keeps one middle strip fixed as the anchor while the strips on either side unroll.
            if (xDiv % 2 == 0)
            {
                xDiv += 1;
            }
            if (yDiv % 2 == 0)
            {
                yDiv += 1;
            }
            if (xDiv > _iXDiv)
            {
                _iXDiv = xDiv;
            }
            if (yDiv > _iYDiv)
            {
                _iYDiv = yDiv;
            }
            bData.XDiv = _iXDiv;
            bData.YDiv = _iYDiv;

            // baseData must be assigned before the size setters. Otherwise they would not store
            // the radius and height and would fall back to the default bounds.
            BaseRatio = dRatio;
            baseData = bData;

            // The bounds set here are read by Tessellate inside CreateModel, so the sizes must
            // come first.
            CylinderRadius = dRadius;
            CylinderHeight = dHeight;
            CreateModel(iExpandType);
        }
        /// <summary>
        /// Rebuilds every mesh, wraps each one in its own GeometryModel3D keyed by mesh name, then
        /// groups them and rebuilds the animation list. A model gets front and back materials only
        /// when a SurfaceInfo brush matches its name; otherwise it has no Material.
        /// </summary>
        public override void CreateModel(int iExpandType = 0)
        {
            _meshGeometry = Tessellate(iExpandType);
            AllModel3D = new Dictionary<string, GeometryModel3D>();
            foreach (KeyValuePair<string, MeshGeometry3D> kvp in _meshGeometry)
            {
                GeometryModel3D model3DNew = new GeometryModel3D();
                model3DNew.Geometry = kvp.Value;

                // When several SurfaceInfos match the same key, each later match overwrites the
                // materials set by an earlier one.
                if (baseData.SurfaceInfos != null && baseData.SurfaceInfos.Count > 0)
                {
                    foreach (var item in baseData.SurfaceInfos)
                    {
                        // A prefix match lets a single "body" entry color every "body_<n>" strip.
                        if (item.surfaceName == kvp.Key || kvp.Key.StartsWith(item.surfaceName))
                        {
                            if (item.surfaceBrush != null)
                            {
                                model3DNew.Material = new DiffuseMaterial(item.surfaceBrush);
                                model3DNew.BackMaterial = new DiffuseMaterial(item.surfaceBrush);
                            }
                        }
                    }
                }

                AllModel3D.Add(kvp.Key, model3DNew);
            }

            _content = new Model3DGroup();
            // Cleared before regrouping so that repeated CreateModel calls do not stack old
            // animation steps.
            animationInfos.Clear();
            CreateModel_ExpandType_01();
            Content = _content;
        }

        /// <summary>
        /// Returns the 3D points for the four outline lines: the top and bottom rings taken from
        /// the side-strip corners, and two vertical edges. The left edge uses t=π and the right
        /// edge uses t=0. For r=2 and height 4 the left edge runs from (-2,2,0) to (-2,-2,0).
        /// </summary>
        public override Dictionary<string, Point3DCollection> GetModel3DWireframesPoints()
        {
            Dictionary<string, Point3DCollection> dRet = new Dictionary<string, Point3DCollection>();
            Point3DCollection c1 = new Point3DCollection(GetCylinderCirclePoin3Ds(szTopName));
            dRet.Add(szTopName, c1);
            Point3DCollection c2 = new Point3DCollection(GetCylinderCirclePoin3Ds(szBottomName));
            dRet.Add(szBottomName, c2);

            Point3DCollection c3 = new Point3DCollection();
            c3.Add(GetPosition(Math.PI, _dMaxY));
            c3.Add(GetPosition(Math.PI, _dMinY));
            dRet.Add(szEdgeLeft, c3);

            Point3DCollection c4 = new Point3DCollection();
            c4.Add(GetPosition(0, _dMaxY));
            c4.Add(GetPosition(0, _dMinY));
            dRet.Add(szEdgeRight, c4);

            return dRet;
        }

        /// <summary>
        /// Projects every position of both discs, centers included, to 2D and takes their bounding
        /// rectangle. Needs _meshGeometry from CreateModel. The wireframe thickness is added to the
        /// width and height so that strokes on the outline fit inside the rectangle.
        /// </summary>
        public override Rect GetModel3DPacked2DSize()
        {
            var pc1 = _meshGeometry[szTopName].Positions;
            List<Point3D> li1 = new List<Point3D>();
            li1.AddRange(pc1);
            var pNew1 = ConvertPoint3DListToPointCollection(li1, true);

            var xpc2 = _meshGeometry[szBottomName].Positions;
            List<Point3D> li2 = new List<Point3D>();
            li2.AddRange(xpc2);
            var pNew2 = ConvertPoint3DListToPointCollection(li2, true);


            List<Point> allPoints = new List<Point>();
            allPoints.AddRange(pNew1);
            allPoints.AddRange(pNew2);
            Rect rectRet = MathUtils.GetRectFromPoints(allPoints);
            rectRet.Width += baseData.CtrlWireframeThickness;
            rectRet.Height += baseData.CtrlWireframeThickness;
            return rectRet;
        }


        /// <summary>
        /// Builds per-surface 3D outlines: the top and bottom rings from the strip corners, and a
        /// four-point body outline taken from ring entries at the half-way and first indices.
        /// </summary>
        Dictionary<string, Point3DCollection> GetModel3DSurfacesPoints()
        {
            Dictionary<string, Point3DCollection> dRet = new Dictionary<string, Point3DCollection>();
            Point3DCollection pc1 = new Point3DCollection(GetCylinderCirclePoin3Ds(szTopName));
            Point3DCollection pc2 = new Point3DCollection(GetCylinderCirclePoin3Ds(szBottomName));
            Point3DCollection pc3 = new Point3DCollection()
            {
                pc1[pc1.Count/2],
                pc1[pc2.Count/2],
                pc2[0],
                pc1[0],
            };

            dRet.Add(szTopName, pc1);
            dRet.Add(szBodyName, pc3);
            dRet.Add(szBottomName, pc2);
            return dRet;
        }


        /// <summary>
        /// The body surface is built only when both side edges are fully visible. Its polygon runs
        /// down the left edge, along the bottom ring between the edges' hit points, up the right
        /// edge and back along the top ring. The top and bottom discs are each added only when
        /// fully visible.
        /// </summary>
        public override List<SurfaceInfo> ParseModel3DSurfacesInfoList()
        {
            List<SurfaceInfo> surfaceInfoList = new List<SurfaceInfo>();
            WireframeLine topWireframe = GetWireframeLineByName(szTopName);
            WireframeLine bottomWireframe = GetWireframeLineByName(szBottomName);
            WireframeLine leftWireframe = GetWireframeLineByName(szEdgeLeft);
            WireframeLine rightWireframe = GetWireframeLineByName(szEdgeRight);

            if (leftWireframe != null && leftWireframe.AllVisible && leftWireframe.visiblePolyline != null
                && rightWireframe != null && rightWireframe.AllVisible && rightWireframe.visiblePolyline != null)
            {
                List<Point> pointList = new List<Point>();
                pointList.AddRange(leftWireframe.visiblePolyline.Points);
                // The bottom arc runs from the left edge's second hit point to the right edge's
                // first hit point, and the top arc from the right edge's second back to the left
                // edge's first, so the polygon closes in one direction.
                var pointBottomVisible = GetPointsRange(bottomWireframe.visiblePolyline.Points, leftWireframe.vhitPolyline.Points[1], rightWireframe.vhitPolyline.Points[0]);
                pointList.AddRange(pointBottomVisible);
                pointList.AddRange(rightWireframe.visiblePolyline.Points);
                var pointTopVisible = GetPointsRange(topWireframe.visiblePolyline.Points, rightWireframe.vhitPolyline.Points[1], leftWireframe.vhitPolyline.Points[0]);
                pointList.AddRange(pointTopVisible);

                //add body visible
                PointCollection pcBody = new PointCollection(pointList.ToArray());
                SurfaceInfo siNew1 = new SurfaceInfo(szBodyName, pcBody, leftWireframe.WireframeVisibleCanvas, true, GetModel3DByName(szBodyName));
                surfaceInfoList.Add(siNew1);
            }

            if (topWireframe != null && topWireframe.AllVisible && topWireframe.visiblePolyline != null)
            {
                //add top
                PointCollection pc2 = topWireframe.visiblePolyline.Points;
                SurfaceInfo siNew2 = new SurfaceInfo(szTopName, pc2, topWireframe.WireframeVisibleCanvas, true, GetModel3DByName(szTopName));
                surfaceInfoList.Add(siNew2);
            }

            if (bottomWireframe != null && bottomWireframe.AllVisible && bottomWireframe.visiblePolyline != null)
            {
                //add bottom
                PointCollection pc3 = bottomWireframe.visiblePolyline.Points;
                SurfaceInfo siNew3 = new SurfaceInfo(szBottomName, pc3, bottomWireframe.WireframeVisibleCanvas, true, GetModel3DByName(szBottomName));
                surfaceInfoList.Add(siNew3);
            }

            //merge brush
            for (int i = 0; i < surfaceInfoList.Count; ++i)
            {
                bool bExist = false;
                for (int j = 0; j < baseData.SurfaceInfos.Count; ++j)
                {
                    if (baseData.SurfaceInfos[j].surfaceName == surfaceInfoList[i].surfaceName)
                    {
                        surfaceInfoList[i].surfaceBrush = baseData.SurfaceInfos[j].surfaceBrush;
                        baseData.SurfaceInfos[j] = surfaceInfoList[i];
                        bExist = true;
                        break;
                    }
                }
                if (!bExist)
                {
                    baseData.SurfaceInfos.Add(surfaceInfoList[i]);
                }
            }

            return baseData.SurfaceInfos;
        }

        /// <summary>
        /// Finds both points by exact Point equality and returns an empty list if either is
        /// missing. It copies from the lower index up to but not including the higher one. When the
        /// start lies after the end the range is reversed: in [a,b,c,d,e] with start d and end b,
        /// indices 1..2 give [b,c], and the result is [c,b].
        /// </summary>
        List<Point> GetPointsRange(PointCollection pInput, Point pStart, Point pEnd)
        {
            List<Point> pRet = new List<Point>();
            int iStartIndex = pInput.IndexOf(pStart);
            int iEndIndex = pInput.IndexOf(pEnd);
            if (iStartIndex != -1 && iEndIndex != -1)
            {
                bool bReverse = false;
                if (iStartIndex > iEndIndex)
                {
                    int iSwap = iStartIndex;
                    iStartIndex = iEndIndex;
                    iEndIndex = iSwap;
                    bReverse = true;
                }

                for (int i = iStartIndex; i < iEndIndex; ++i)
                {
                    pRet.Add(pInput[i]);
                }
                if (bReverse)
                {
                    pRet.Reverse();
                }
            }
            return pRet;
        }


        /// <summary>
        /// When neither ring mixes visible and hidden points, no silhouette edges are drawn and
        /// both edge lists are cleared. Otherwise the mixed ring, bottom first if both are mixed,
        /// supplies the visible-span endpoints. SearchSameIndexPionts then finds the points with
        /// the same pointIdx on the other ring. Each edge gets two points: left goes top to bottom,
        /// right goes bottom to top.
        /// </summary>
        public override Dictionary<string, List<PointInfo>> RebuildLineModeParseSortedPointInfos(
            Dictionary<string, List<PointInfo>> pointInfos, Matrix3D matrixTransform, Matrix3D normalTransform)
        {
            var topLineDt = pointInfos[szTopName];
            var bottomLineDt = pointInfos[szBottomName];

            var lineA = topLineDt;
            var lineB = bottomLineDt;

            bool bCheckTop = CheckTopOrBottomWithBothVisibleAndInvisiblePoints(topLineDt);
            bool bCheckBottom = CheckTopOrBottomWithBothVisibleAndInvisiblePoints(bottomLineDt);
            if (bCheckTop == false && bCheckBottom == false)
            {
                pointInfos[szEdgeLeft].Clear();
                pointInfos[szEdgeRight].Clear();
                return pointInfos;
            }
            // When both rings are mixed, the bottom ring is used as lineA.
            if (bCheckBottom)
            {
                lineA = bottomLineDt;
                lineB = topLineDt;
            }
            var tupleVisiblePoints = SearchVisiblePointsInPoints(lineA);
            // Item2 of the tuple is used as the first visible index and Item1 as the last.
            int iTopVisibleFirst = tupleVisiblePoints.Item2;
            int iTopVisibleLast = tupleVisiblePoints.Item1;
            var tupleSameIndexPoints = SearchSameIndexPionts(lineA[iTopVisibleFirst].pointIdx, lineA[iTopVisibleLast].pointIdx, lineB);
            pointInfos[szEdgeLeft].Clear();
            pointInfos[szEdgeRight].Clear();
            // The edge lists stay empty unless all four indices were found.
            if (tupleSameIndexPoints.Item1 != -1 && tupleSameIndexPoints.Item2 != -1 && iTopVisibleFirst != -1 && iTopVisibleLast != -1)
            {
                int iTopIdxForLeft, iBottomIdxForRight, iBottomIdxForLeft, iTopIdxForRight;
                // lineA may be the bottom ring, so the found indices are mapped back onto top and
                // bottom before the edges are filled.
                if (lineA == topLineDt)
                {
                    iTopIdxForLeft = iTopVisibleFirst;
                    iTopIdxForRight = iTopVisibleLast;
                    iBottomIdxForLeft = tupleSameIndexPoints.Item1;
                    iBottomIdxForRight = tupleSameIndexPoints.Item2;
                }
                else
                {
                    iTopIdxForLeft = tupleSameIndexPoints.Item1;
                    iTopIdxForRight = tupleSameIndexPoints.Item2;
                    iBottomIdxForLeft = iTopVisibleFirst;
                    iBottomIdxForRight = iTopVisibleLast;
                }


                pointInfos[szEdgeLeft].Add(topLineDt[iTopIdxForLeft]);
                pointInfos[szEdgeLeft].Add(bottomLineDt[iBottomIdxForLeft]);

                pointInfos[szEdgeRight].Add(bottomLineDt[iBottomIdxForRight]);
                pointInfos[szEdgeRight].Add(topLineDt[iTopIdxForRight]);
            }

            return pointInfos;

        }


        /// <summary>
        /// Slope measured left to right; for example (0,0) to (2,4) gives 2. Equal X values return
        /// Double.MaxValue as a vertical marker instead of dividing by zero.
        /// </summary>
        double CalculateLineSlopeFromPoints(Point pStart, Point pEnd)
        {
            if (pStart.X > pEnd.X)
            {
                Point pSwap = pStart;
                pStart = pEnd;
                pEnd = pSwap;
            }
            else if (pStart.X == pEnd.X)
            {
                return Double.MaxValue;
            }
            return (pEnd.Y - pStart.Y) / (pEnd.X - pStart.X);
        }


        /// <summary>
        /// True only when at least one point's visible flag differs from the first point's, meaning
        /// the ring is partly visible. A null list, an empty list or a single point gives false.
        /// </summary>
        bool CheckTopOrBottomWithBothVisibleAndInvisiblePoints(List<PointInfo> points)
        {
            if (points != null && points.Count > 0)
            {
                var first = points.First();
                bool bVisible = first.visible;
                bool bExistInvisible = false;
                foreach (var item in points)
                {
                    if (item.visible != bVisible)
                    {
                        bExistInvisible = true;
                        break;
                    }
                }
                return bExistInvisible;
            }
            return false;
        }


        /// <summary>
        /// Overwrites the first segment of each side edge with endpoints from the visible spans of
        /// the two rings. Left runs from the top start to the bottom start, right from the bottom
        /// end to the top end, and both are marked visible. Each edge list must already hold at
        /// least one LinePoint.
        /// </summary>
        public override Dictionary<string, List<LinePoint>> ModelPostProcessPoints(Dictionary<string, List<LinePoint>> linePoints)
        {
            var topLinePointList = linePoints[szTopName];
            var bottomLinePointList = linePoints[szBottomName];

            Tuple<Point, Point> tupleTop = SearchVisibleStartEnd(topLinePointList);
            Tuple<Point, Point> tupleBottom = SearchVisibleStartEnd(bottomLinePointList);


            linePoints[szEdgeLeft][0].point2DStart = tupleTop.Item1;
            linePoints[szEdgeLeft][0].point2DEnd = tupleBottom.Item1;
            linePoints[szEdgeLeft][0].visible = true;
            linePoints[szEdgeRight][0].point2DStart = tupleBottom.Item2;
            linePoints[szEdgeRight][0].point2DEnd = tupleTop.Item2;
            linePoints[szEdgeRight][0].visible = true;

            return linePoints;
        }

        /// <summary>
        /// The X axis name changes the radius and the Y axis name changes the height by dDelta; for
        /// example radius 1 and delta 0.5 give radius 1.5 and X bounds ±1.5. Any other name returns
        /// false without rebuilding. CreateModel() runs with expand type 0, so no per-surface
        /// wireframe polylines are rebuilt.
        /// </summary>
        public override bool Adjust3DObject(string szName, double dDelta, int xDiv, int yDiv)
        {
            bool bRet = false;
            if (szName == BaseGeometry3DSetting.szXAxisName)
            {
                CylinderRadius = CylinderRadius + dDelta;
            }
            else if (szName == BaseGeometry3DSetting.szYAxisName)
            {
                CylinderHeight = CylinderHeight + dDelta;
            }
            else
            {
                return bRet;
            }
            CreateModel();
            bRet = base.Adjust3DObject(szName, dDelta, xDiv, yDiv);
            return bRet;
        }

        public override void GetXYZAxisCurMaxValueIn3DSpace(out double x, out double y, out double z)
        {
            x = _dMaxX;
            y = _dMaxY;
            // The cylinder is round in the XZ plane, so the Z extent reported equals the X extent.
            z = _dMaxX;
        }

        /// <summary>
        /// The top center, the right rim point and a point on the Z axis are transformed as points,
        /// so any translation in the matrix also changes the resulting vectors. AngleBetween
        /// returns degrees. The angles compare the transformed vertical vector with each world axis
        /// and with its own projections onto the XY, XZ and YZ planes. The three returned axis
        /// vectors are normalized.
        /// </summary>
        public override void GetCurrentModelAngle(out double dAngleX, out double dAngleY, out double dAngleZ, out double dAngleXY,
            out double dAngleXZ, out double dAngleYZ, out Vector3D axisProjectY, out Vector3D axisProjectX,
            out Vector3D axisProjectNegZ)
        {
            DependencyObject doThis = this;
            DependencyObject doParent = VisualTreeHelper.GetParent(doThis);
            Viewport3DVisual parent = doParent as Viewport3DVisual;
            Matrix3D doMatrix = GetCurrentTransformMatrix();


            Point3D pVertical = new Point3D(0, _dMaxY, 0);
            Point3D pHorizantalRight = new Point3D(_dMaxX, 0, 0);
            Point3D pHorizantalLeft = new Point3D(0, 0, _dMinX);

            Point3D p1Vertical = pVertical * doMatrix;
            Point3D p1HorizantalRight = pHorizantalRight * doMatrix;
            Point3D p1HorizantalLeft = pHorizantalLeft * doMatrix;

            Point3D pHorizantalRight2 = doMatrix.Transform(pHorizantalLeft);

            Vector3D v1Vertical = new Vector3D(p1Vertical.X, p1Vertical.Y, p1Vertical.Z);

            dAngleX = Vector3D.AngleBetween(v1Vertical, BaseGeometry3DSetting.xAxis);
            dAngleY = Vector3D.AngleBetween(v1Vertical, BaseGeometry3DSetting.yAxis);
            dAngleZ = Vector3D.AngleBetween(v1Vertical, BaseGeometry3DSetting.zAxis);
            dAngleXY = Vector3D.AngleBetween(v1Vertical, new Vector3D(v1Vertical.X, v1Vertical.Y, 0));
            dAngleXZ = Vector3D.AngleBetween(v1Vertical, new Vector3D(v1Vertical.X, 0, v1Vertical.Z));
            dAngleYZ = Vector3D.AngleBetween(v1Vertical, new Vector3D(0, v1Vertical.Y, v1Vertical.Z));


            axisProjectY = v1Vertical;
            axisProjectX = new Vector3D(p1HorizantalRight.X, p1HorizantalRight.Y, p1HorizantalRight.Z);
            axisProjectNegZ = new Vector3D(pHorizantalRight2.X, pHorizantalRight2.Y, pHorizantalRight2.Z);

            axisProjectX.Normalize();
            axisProjectY.Normalize();
            axisProjectNegZ.Normalize();
        }

        /// <summary>
        /// Maps angle t (radians) and height y to a rim point of the current radius: t=0 gives
        /// (r,y,0) and t=π/2 gives (0,y,r).
        /// </summary>
        private Point3D GetPosition(double t, double y, bool top = false)
        {
            var x = CylinderRadius * Math.Cos(t);
            var z = CylinderRadius * Math.Sin(t);
            if (top)
            {
                x = CylinderRadius * Math.Cos(t) / 2;
                y = CylinderRadius * Math.Cos(t) / 2;
            }
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Outward unit normal of the side at angle t; it has no Y component, so y is not used.
        /// </summary>
        private Vector3D GetNormal(double t, double y)
        {
            var x = Math.Cos(t);
            var z = Math.Sin(t);
            return new Vector3D(x, 0, z);
        }

        /// <summary>
        /// u falls from 1 at t=0 to 0 at t=2π. v = 0.5 - y/2, so y=1 maps to 0 and y=-1 maps to 1.
        /// </summary>
        private Point GetTextureCoordinate(double t, double y)
        {
            var u = 1 - t * 1 / (2 * Math.PI);
            var v = y * -.5 + .5;
            return new Point(u, v);
        }
        
        /// <summary>
        /// Each disc is a fan: the center at index 0, then xSteps+1 rim points, where the last
        /// point repeats angle 0 at 2π so the fan closes. Triangles are (0,x,x+1) for x=1..xSteps;
        /// with 31 steps that is 33 positions and 31 triangles. Both discs share this winding, so
        /// their geometric normals point the same way, and GetAllTopBottomVisibleInvisilbePoints
        /// flips the top one. ModelWireframes is cleared first and refilled only when iExpandType
        /// is nonzero.
        /// </summary>
        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            Dictionary<string, MeshGeometry3D> dRet = new Dictionary<string, MeshGeometry3D>();
            ModelWireframes.Clear();

            var xSteps = _iXDiv;
            var ySteps = _iYDiv;
            var range = MathUtils.DegreesToRadians(360);
            var minY = _dMinY;
            var maxY = _dMaxY;
            var dX = range / xSteps;
            var dY = (maxY - minY) / ySteps;

            MeshGeometry3D mTop = new MeshGeometry3D();
            Point3D pTop = new Point3D(0, _dMaxY, 0);
            TopCenterPoint3D = pTop;
            mTop.Positions.Add(pTop);
            // Rim angles step by dX = 2π/xSteps, starting at t=0 on the +X axis.
            for (var x = 0; x <= xSteps; x++)
            {
                var t = x * dX;
                Point3D pp = GetPosition(t, _dMaxY);
                mTop.Positions.Add(pp);
            }

            for (var x = 1; x <= xSteps; x++)
            {
                mTop.TriangleIndices.Add(0);
                mTop.TriangleIndices.Add(x);
                mTop.TriangleIndices.Add(x + 1);
            }
            if (iExpandType != 0)
            {
                var lstPolyline3D = GetCylinderSurfaceWireframes(mTop, szTopName, pTop);
                ModelWireframes.Add(szTopName, lstPolyline3D);
            }

            dRet.Add(szTopName, mTop);

            // One quad mesh per segment. Its positions are ordered bottom-t1, bottom-t2, top-t1,
            // top-t2, and its triangles (0,2,3) and (0,3,1) give an outward-facing normal.
            // CalculateAllBodyVisiblePoints and the wireframe and animation code rely on this
            // vertex order.
            for (var iXNum = 0; iXNum < xSteps; iXNum++)
            {
                MeshGeometry3D mQua = new MeshGeometry3D();
                var t1 = iXNum * dX;
                var t2 = (iXNum + 1) * dX;

                Point3D pp1 = GetPosition(t1, _dMinY);
                mQua.Positions.Add(pp1);
                Point3D pp2 = GetPosition(t2, _dMinY);
                mQua.Positions.Add(pp2);
                Point3D pp3 = GetPosition(t1, _dMaxY);
                mQua.Positions.Add(pp3);
                Point3D pp4 = GetPosition(t2, _dMaxY);
                mQua.Positions.Add(pp4);
                mQua.TriangleIndices.Add(0);
                mQua.TriangleIndices.Add(2);
                mQua.TriangleIndices.Add(3);
                mQua.TriangleIndices.Add(0);
                mQua.TriangleIndices.Add(3);
                mQua.TriangleIndices.Add(1);

                // The index suffix is what GetMeshBodys, GetBodyModels and
                // CreateModel_ExpandType_01 use to gather the strips with StartsWith.
                string szBodyNameplaint = $"{szBodyName}_{iXNum}";

                mQua.Freeze();
                if (iExpandType != 0)
                {
                    bool bFirst = false;
                    bool bVertical = false;
                    // Only the first and last strips meet at the seam at angle 0, so they are the
                    // only ones given a vertical wireframe line.
                    if (iXNum == 0 || iXNum == xSteps - 1)
                    {
                        bVertical = true;
                        if (iXNum == 0)
                        {
                            bFirst = true;
                        }
                        else
                        {
                            bFirst = false;
                        }
                    }
                    var lstPolyline3D = GetCylinderSurfaceWireframes(mQua, bVertical, bFirst);
                    ModelWireframes.Add(szBodyNameplaint, lstPolyline3D);
                }

                dRet.Add(szBodyNameplaint, mQua);
            }


            // Built the same way as the top disc, using _dMinY.
            MeshGeometry3D mBottom = new MeshGeometry3D();
            Point3D pBottom = new Point3D(0, _dMinY, 0);
            BottomCenterPoint3D = pBottom;
            mBottom.Positions.Add(pBottom);
            for (var x = 0; x <= xSteps; x++)
            {
                var t = x * dX;
                Point3D pp = GetPosition(t, _dMinY);
                mBottom.Positions.Add(pp);
            }

            for (var x = 1; x <= xSteps; x++)
            {
                mBottom.TriangleIndices.Add(0);
                mBottom.TriangleIndices.Add(x);
                mBottom.TriangleIndices.Add(x + 1);
            }

            dRet.Add(szBottomName, mBottom);
            if (iExpandType != 0)
            {
                var lstPolyline3D = GetCylinderSurfaceWireframes(mBottom, szBottomName, pBottom);
                ModelWireframes.Add(szBottomName, lstPolyline3D);
            }

            mTop.Freeze();
            mBottom.Freeze();

            return dRet;
        }

        /// <summary>
        /// Does nothing unless both edge canvases exist. It removes the current lines and surfaces
        /// from the canvases, then finds the front-facing parts of the side and of each disc under
        /// the current Transform. It draws the silhouette edges and disc arcs, and builds body, top
        /// and bottom surface outlines. Lines and surfaces take their styles from the previous
        /// entries with the same names before the baseData lists are replaced.
        /// </summary>
        public override void BuildEdges()
        {
            if (EdgeVisibleCanvas == null || EdgeInvisibleCanvas == null)
            {
                return;
            }

            if (EdgeVisibleCanvas != null)
            {
                foreach (var item in baseData.WireframeLines)
                {
                    item.RemoveLine();
                }
                foreach (var item in baseData.SurfaceInfos)
                {
                    item.RemoveSurface();
                }
            }

            // Item1 holds top-rim points of the front-facing side strips and Item2 holds the
            // bottom-rim points at the same indices, in the same order.
            var t1 = CalculateAllBodyVisiblePoints();
            var pListVisible = t1.Item1;
            var pListInvisible = t1.Item2;

            var t2 = GetAllTopBottomVisibleInvisilbePoints(_meshGeometry[szBottomName], false);
            var pBottomListVisible = t2.Item1;
            var pBottomListInvisible = t2.Item2;

            var t3 = GetAllTopBottomVisibleInvisilbePoints(_meshGeometry[szTopName], true);
            var pTopListVisible = t3.Item1;
            var pTopListInvisible = t3.Item2;

            bool bVisiblePoints = false;
            Point3D pFirstTB = new Point3D();
            Point3D pLastTB = new Point3D();
            Point3D pFirstMB = new Point3D();
            Point3D pLastMB = new Point3D();
            // Both lists always have the same length, so this branch runs whenever any side strip
            // faces the viewer. The ends of the lists give the two silhouette columns.
            if (pListVisible.Count > 0 && pListInvisible.Count > 0)
            {
                bVisiblePoints = true;
                pLastTB = pListInvisible.Last();
                pFirstMB = pListInvisible.First();
                pFirstTB = pListVisible.Last();
                pLastMB = pListVisible.First();
            }

            // When the bottom disc faces away, its visible outline becomes the bottom-rim arc of
            // the side. Its hidden list becomes the rim points after the arc's end up to its
            // start. For example, with the arc running from index 10 to 20, that is 21..end
            // followed by 0..9; with a wrapping arc from 28 to 3 it is 4..27.
            if (pBottomListVisible.Count <= 0)
            {
                if (pListInvisible.Count > 0)
                {
                    pBottomListVisible.Clear();
                    pBottomListVisible.AddRange(pListInvisible);
                    List<Point3D> pListNews = new List<Point3D>();
                    int iIndexStart = pBottomListInvisible.IndexOf(pBottomListVisible.First());
                    int iIndexEnd = pBottomListInvisible.IndexOf(pBottomListVisible.Last());
                    if (iIndexStart > iIndexEnd)
                    {
                        for (int i = iIndexEnd + 1; i < iIndexStart; ++i)
                        {
                            pListNews.Add(pBottomListInvisible[i]);
                        }
                    }
                    else
                    {
                        for (int i = iIndexEnd + 1; i < pBottomListInvisible.Count; ++i)
                        {
                            pListNews.Add(pBottomListInvisible[i]);
                        }
                        for (int i = 0; i < iIndexStart; ++i)
                        {
                            pListNews.Add(pBottomListInvisible[i]);
                        }
                    }
                    pBottomListInvisible = pListNews;
                }
            }
            // Same treatment for the top disc, using the top-rim arc of the side.
            if (pTopListVisible.Count <= 0)
            {
                if (pListVisible.Count > 0)
                {
                    pTopListVisible.Clear();
                    pTopListVisible.AddRange(pListVisible);
                    List<Point3D> pListNews = new List<Point3D>();
                    int iIndexStart = pTopListInvisible.IndexOf(pTopListVisible.First());
                    int iIndexEnd = pTopListInvisible.IndexOf(pTopListVisible.Last());
                    if (iIndexStart > iIndexEnd)
                    {
                        for (int i = iIndexEnd + 1; i < iIndexStart; ++i)
                        {
                            pListNews.Add(pTopListInvisible[i]);
                        }
                    }
                    else
                    {
                        for (int i = iIndexEnd + 1; i < pTopListInvisible.Count; ++i)
                        {
                            pListNews.Add(pTopListInvisible[i]);
                        }
                        for (int i = 0; i < iIndexStart; ++i)
                        {
                            pListNews.Add(pTopListInvisible[i]);
                        }
                    }

                    pTopListInvisible = pListNews;
                }
            }

            // Default edges without points are used when no side strip faces the viewer.
            List<WireframeLine> lstWireframes = new List<WireframeLine>();
            WireframeLine wLeft = new WireframeLine(szEdgeLeft, null, null, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                    baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
            WireframeLine wRight = new WireframeLine(szEdgeRight, null, null, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                    baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);


            if (bVisiblePoints)
            {
                Point pFirstTB2D = Convert3DPointTo2DPoint(pFirstTB);
                Point pLastTB2D = Convert3DPointTo2DPoint(pLastTB);
                Point pFirstMB2D = Convert3DPointTo2DPoint(pFirstMB);
                Point pLastMB2D = Convert3DPointTo2DPoint(pLastMB);

                // Left joins the last visible column's top and bottom rim points; right joins the
                // first column's top and bottom.
                wLeft = new WireframeLine(szEdgeLeft, new PointCollection() { pFirstTB2D, pLastTB2D }, null, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                    baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                wRight = new WireframeLine(szEdgeRight, new PointCollection() { pLastMB2D, pFirstMB2D }, null, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                    baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
            }
            PointCollection pcVisibleBottom = new PointCollection();
            PointCollection pcInvisibleBottom = new PointCollection();
            PointCollection pcVisibleTop = new PointCollection();
            PointCollection pcInvisibleTop = new PointCollection();
            if (pBottomListVisible.Count > 0)
            {
                pcVisibleBottom = ConvertPoint3DListToPointCollection(pBottomListVisible);
            }
            if (pBottomListInvisible.Count > 0)
            {
                pcInvisibleBottom = ConvertPoint3DListToPointCollection(pBottomListInvisible);
            }
            if (pTopListVisible.Count > 0)
            {
                pcVisibleTop = ConvertPoint3DListToPointCollection(pTopListVisible);
            }
            if (pTopListInvisible.Count > 0)
            {
                pcInvisibleTop = ConvertPoint3DListToPointCollection(pTopListInvisible);
            }

            WireframeLine wBottom = new WireframeLine(szBottomName, pcVisibleBottom, pcInvisibleBottom, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
            WireframeLine wTop = new WireframeLine(szTopName, pcVisibleTop, pcInvisibleTop, EdgeVisibleCanvas, EdgeInvisibleCanvas,
                baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);


            lstWireframes.Add(wLeft);
            lstWireframes.Add(wRight);
            lstWireframes.Add(wBottom);
            lstWireframes.Add(wTop);


            PointCollection pcFlattenOuterRing = null;
            PointCollection pcOuterRing = null;
            PointCollection pcTopRing = null;
            // The top surface outline is set only when the top disc has no hidden rim points; the
            // bottom surface below follows the same rule.
            if (pcInvisibleTop.Count <= 0)
            {
                pcOuterRing = pcVisibleTop;
            }
            if (pcInvisibleBottom.Count <= 0)
            {
                pcTopRing = pcVisibleBottom;
            }

            // Body outline order: the left edge down, the bottom visible arc, the right edge up,
            // then the top visible arc.
            if (bVisiblePoints)
            {
                List<Point> pListPFlat = new List<Point>();
                Point pFirstTB2D = Convert3DPointTo2DPoint(pFirstTB);
                Point pLastTB2D = Convert3DPointTo2DPoint(pLastTB);
                Point pFirstMB2D = Convert3DPointTo2DPoint(pFirstMB);
                Point pLastMB2D = Convert3DPointTo2DPoint(pLastMB);
                pListPFlat.Add(pFirstTB2D);
                pListPFlat.Add(pLastTB2D);
                pListPFlat.AddRange(pcVisibleBottom);
                pListPFlat.Add(pFirstMB2D);
                pListPFlat.Add(pLastMB2D);
                pListPFlat.AddRange(pcVisibleTop);
                pcFlattenOuterRing = new PointCollection(pListPFlat);
            }

            List<SurfaceInfo> surfaceInfoList = new List<SurfaceInfo>();
            bool bEnableBody = false;
            if (pcFlattenOuterRing != null && pcFlattenOuterRing.Count > 0)
            {
                bEnableBody = true;
            }
            bool bEnableTop = false;
            if (pcOuterRing != null && pcOuterRing.Count > 0)
            {
                bEnableTop = true;
            }

            bool bEnableBottom = false;
            if (pcTopRing != null && pcTopRing.Count > 0)
            {
                bEnableBottom = true;
            }

            // A surface with no outline is passed a null point collection and a false enable flag.
            SurfaceInfo siNew1 = new SurfaceInfo(szBodyName, pcFlattenOuterRing, EdgeVisibleCanvas, bEnableBody, GetModel3DByName(szBodyName));
            SurfaceInfo siNew2 = new SurfaceInfo(szTopName, pcOuterRing, EdgeVisibleCanvas, bEnableTop, GetModel3DByName(szTopName));
            SurfaceInfo siNew3 = new SurfaceInfo(szBottomName, pcTopRing, EdgeVisibleCanvas, bEnableBottom, GetModel3DByName(szBottomName));
            surfaceInfoList.Add(siNew1);
            surfaceInfoList.Add(siNew2);
            surfaceInfoList.Add(siNew3);

            //merge wireframe visual info
            foreach (var item in baseData.WireframeLines)
            {
                foreach (var item2 in lstWireframes)
                {
                    if (item2.WireframeName == item.WireframeName)
                    {
                        item2.SetWireframeThickness(item.WireframeThickness);
                        item2.SetWireframeColor(item.WireframeBrush);
                        break;
                    }
                }
                item.RemoveLine();
            }
            baseData.WireframeLines = lstWireframes;

            //merge surface visual info
            foreach (var item in baseData.SurfaceInfos)
            {
                foreach (var item2 in surfaceInfoList)
                {
                    if (item.surfaceName == item2.surfaceName)
                    {
                        item2.surfaceBrush = item.surfaceBrush;
                        break;
                    }
                }
            }

            baseData.SurfaceInfos = surfaceInfoList;
        }

        /// <summary>
        /// For each fan triangle of a disc, the vertices are transformed and the normal is taken as
        /// (p3-p2)×(p1-p2), flipped for the top disc. A triangle faces the viewer when this
        /// normal's dot product with DefaultLookDir is negative. Its middle vertex, a rim index, is
        /// then recorded, plus the third vertex of the final triangle so the arc includes the last
        /// rim point. Returned points are untransformed.
        /// </summary>
        Tuple<List<Point3D>, List<Point3D>> GetAllTopBottomVisibleInvisilbePoints(MeshGeometry3D mesh, bool bTop)
        {
            List<Point3D> pList = new List<Point3D>(mesh.Positions);
            Point3D pFirst = pList.First();
            Int32Collection tList = mesh.TriangleIndices;
            Matrix3D trans = Transform.Value;
            List<Point3D> pInvisible = new List<Point3D>();
            List<int> pIdxs = new List<int>();
            for (int jj = 0; jj < tList.Count; jj += 3)
            {
                Point3D p11 = pList[tList[jj + 0]] * trans;
                Point3D p12 = pList[tList[jj + 1]] * trans;
                Point3D p13 = pList[tList[jj + 2]] * trans;


                Vector3D n1 = Vector3D.CrossProduct(p13 - p12, p11 - p12);
                if (bTop)
                {
                    n1 = -n1;
                }
                double dAngle1 = Vector3D.DotProduct(n1, BaseGeometry3DSetting.DefaultLookDir);
                if (dAngle1 < 0)
                {
                    int iIndex1 = tList[jj + 1];
                    pIdxs.Add(iIndex1);
                    if (jj + 3 >= tList.Count)
                    {
                        pIdxs.Add(tList[jj + 2]);
                    }
                }

            }

            int iStartIndexForTopOrBottom = -1;
            // When the recorded indices jump, the arc wraps past the seam, so the list is rotated
            // to start after the jump. For example [1,2,3,28,...,32] jumps at position 2, giving
            // 28..32,1,2,3 in one continuous order.
            for (int i = 0; i < pIdxs.Count - 1; ++i)
            {
                if (pIdxs[i + 1] - pIdxs[i] > 1)
                {
                    iStartIndexForTopOrBottom = i + 1;
                    break;
                }
            }
            List<Point3D> pPointVisible = new List<Point3D>();
            if (iStartIndexForTopOrBottom != -1)
            {
                for (int i = iStartIndexForTopOrBottom; i < pIdxs.Count; ++i)
                {
                    pPointVisible.Add(pList[pIdxs[i]]);
                }
            }
            else
            {
                iStartIndexForTopOrBottom = pIdxs.Count;
            }
            for (int i = 0; i < iStartIndexForTopOrBottom; ++i)
            {
                pPointVisible.Add(pList[pIdxs[i]]);
            }


            // Hidden points are all disc positions not in the visible arc, excluding the center.
            // Membership is tested by exact Point3D equality.
            foreach (var item in pList)
            {
                if (pPointVisible.Contains(item) == false)
                {
                    if (item != pFirst)
                    {
                        pInvisible.Add(item);
                    }
                }
            }

            return new Tuple<List<Point3D>, List<Point3D>>(pPointVisible, pInvisible);
        }

        /// <summary>
        /// For each side strip, finds the index of its bottom-t1 corner in the bottom disc. Both
        /// discs have the same layout, so that index also addresses the top ring. A strip facing
        /// the viewer records its index, and the last strip also adds its t2 index. The same seam
        /// rotation as for the discs follows, and matching top and bottom rim points are returned.
        /// </summary>
        Tuple<List<Point3D>, List<Point3D>> CalculateAllBodyVisiblePoints()
        {
            var pMeshs = GetMeshBodys();
            var pList2 = _meshGeometry[szBottomName].Positions;
            var pList3 = _meshGeometry[szTopName].Positions;
            List<int> pIdxs = new List<int>();
            Matrix3D trans = Transform.Value;
            foreach (MeshGeometry3D item in pMeshs)
            {
                Point3D p1 = item.Positions[0] * trans;
                Point3D p2 = item.Positions[1] * trans;
                Point3D p3 = item.Positions[2] * trans;
                Point3D p4 = item.Positions[3] * trans;
                int index1 = pList2.IndexOf(item.Positions[0]);
                int index2 = pList2.IndexOf(item.Positions[1]);
                int index3 = pList3.IndexOf(item.Positions[2]);
                int index4 = pList3.IndexOf(item.Positions[3]);

                // (top-t1 - bottom-t1) × (top-t2 - bottom-t1) points outward; a negative dot
                // product with the look direction means the strip faces the viewer.
                Vector3D n1 = Vector3D.CrossProduct(p3 - p1, p4 - p1);
                double dAngle1 = Vector3D.DotProduct(n1, BaseGeometry3DSetting.DefaultLookDir);
                if (dAngle1 < 0)
                {
                    pIdxs.Add(index1);
                    if (item == pMeshs.Last())
                    {
                        int iIndex1 = pList2.IndexOf(item.Positions[1]);
                        pIdxs.Add(iIndex1);
                    }
                }
            }


            int iStartIndexForTopOrBottom = -1;
            for (int i = 0; i < pIdxs.Count - 1; ++i)
            {
                if (pIdxs[i + 1] - pIdxs[i] > 1)
                {
                    iStartIndexForTopOrBottom = i + 1;
                    break;
                }
            }
            List<int> pIdxsNew = new List<int>();
            if (iStartIndexForTopOrBottom != -1)
            {
                for (int i = iStartIndexForTopOrBottom; i < pIdxs.Count; ++i)
                {
                    pIdxsNew.Add(pIdxs[i]);
                }
            }
            else
            {
                iStartIndexForTopOrBottom = pIdxs.Count;
            }
            for (int i = 0; i < iStartIndexForTopOrBottom; ++i)
            {
                pIdxsNew.Add(pIdxs[i]);
            }

            List<Point3D> pOuterVisible = new List<Point3D>();
            List<Point3D> pInnerVisible = new List<Point3D>();
            if (pIdxsNew.Count > 0)
            {
                foreach (var item in pIdxsNew)
                {
                    pOuterVisible.Add(pList3[item]);
                    pInnerVisible.Add(pList2[item]);
                }
            }

            return new Tuple<List<Point3D>, List<Point3D>>(pOuterVisible, pInnerVisible);
        }

        /// <summary>
        /// Taken from the current Content, so it includes whatever transforms the child groups
        /// carry at that moment.
        /// </summary>
        public override Rect3D GetExpanded3DSize()
        {
            return Content.Bounds;
        }

        public override Point3D GetExpanded3DCenter()
        {
            var r3d = Content.Bounds;
            Point3D pCenter = MathUtils.GetCenter(r3d);
            return pCenter;
        }

        /// <summary>
        /// Unfolded width is the circumference 2πr; height is H + 4r for the side plus the two disc
        /// diameters. Thickness is divided by BaseRatio into model units, then everything is scaled
        /// by BaseRatio. For r=1, H=2, ratio 100 and thickness 2: SizeX is 6.303, giving 630.3, and
        /// SizeY is 6.02, giving 602.
        /// </summary>
        public override Size GetExpanded2DSize()
        {
            Rect3D r3d = new Rect3D();
            r3d.SizeX = 2 * CylinderRadius * Math.PI + baseData.CtrlWireframeThickness / BaseRatio;
            r3d.SizeY = CylinderHeight + 4 * CylinderRadius + baseData.CtrlWireframeThickness / BaseRatio;
            return new Size(Math.Abs(r3d.SizeX * BaseRatio), Math.Abs(r3d.SizeY * BaseRatio));
        }

        public override Point GetExpanded2DCenterOffset()
        {
            return new Point(0, 0);
        }

        /// <summary>
        /// Lays the unfolded cylinder in the plane x=_dMinX. The top disc is centered one radius
        /// above the top edge and the bottom disc one radius below the bottom edge. The body is a
        /// rectangle spanning z from -πr to πr, half the circumference on each side. Points are
        /// projected through _visualToScreen with Z dropped. The surface list is replaced without
        /// the brush merge BuildEdges performs.
        /// </summary>
        public override void RebuildExpandedSurfaceInfo()
        {
            Point3D pTopCirclePoin3Ds = new Point3D(_dMinX, _dMaxY + CylinderRadius, 0);
            Point3D pBottomCirclePoin3Ds = new Point3D(_dMinX, _dMinY - CylinderRadius, 0);
            Point3DCollection pTopCirclePoin3DsResult = CreateExpandedCircle(pTopCirclePoin3Ds, CylinderRadius, _iXDiv, 0, 0);
            Point3DCollection pBottomCirclePoin3DsResult = CreateExpandedCircle(pBottomCirclePoin3Ds, CylinderRadius, _iXDiv, 0, 0);

            Point3D pLeft1 = new Point3D(_dMinX, _dMaxY, -CylinderRadius * Math.PI);
            Point3D pRight1 = new Point3D(_dMinX, _dMaxY, CylinderRadius * Math.PI);
            Point3D pRight2 = new Point3D(_dMinX, _dMinY, CylinderRadius * Math.PI);
            Point3D pLeft2 = new Point3D(_dMinX, _dMinY, -CylinderRadius * Math.PI);
            Point3DCollection pLastPoints = new Point3DCollection() { pLeft1, pRight1, pRight2, pLeft2 };

            List<SurfaceInfo> lstOuterRing = new List<SurfaceInfo>();

            PointCollection pcAllPoints = new PointCollection();
            foreach (var item in pLastPoints)
            {
                Point3D p = item * _visualToScreen;
                pcAllPoints.Add(new Point(p.X, p.Y));
            }
            SurfaceInfo siNew1 = new SurfaceInfo(szBodyName, pcAllPoints, EdgeVisibleCanvas, true, GetModel3DByName(szBodyName));
            lstOuterRing.Add(siNew1);

            PointCollection pcTopPoints = new PointCollection();
            foreach (var item in pTopCirclePoin3DsResult)
            {
                Point3D p = item * _visualToScreen;
                pcTopPoints.Add(new Point(p.X, p.Y));
            }
            SurfaceInfo siNew2 = new SurfaceInfo(szTopName, pcTopPoints, EdgeVisibleCanvas, true, GetModel3DByName(szTopName));
            lstOuterRing.Add(siNew2);


            PointCollection pcBottomPoints = new PointCollection();
            foreach (var item in pBottomCirclePoin3DsResult)
            {
                Point3D p = item * _visualToScreen;
                pcBottomPoints.Add(new Point(p.X, p.Y));
            }
            SurfaceInfo siNew3 = new SurfaceInfo(szBottomName, pcBottomPoints, EdgeVisibleCanvas, true, GetModel3DByName(szBottomName));
            lstOuterRing.Add(siNew3);

            baseData.SurfaceInfos = lstOuterRing;
        }

        /// <summary>
        /// Computes two camera rotations and records them as animation steps on the real camera. A
        /// clone of the camera is used to evaluate the first rotation before the second is derived.
        /// The first turns the view direction onto the model's transformed X axis, using the
        /// smaller of the two possible angles. The second aligns the camera's right vector with the
        /// model's transformed Z axis.
        /// </summary>
        public override void CreateCameraAnimation()
        {
            ProjectionCamera cameraThis = model3DParent.Camera as ProjectionCamera;
            ProjectionCamera cameraSource = cameraThis.Clone();

            Matrix3D matrixCamera = cameraSource.Transform.Value;

            Matrix3D xform = this.Transform.Value;

            Vector3D vLookDir = -BaseGeometry3DSetting.DefaultLookDir;
            Vector3D vAxis = BaseGeometry3DSetting.xAxis * xform;
            vAxis.Normalize();

            double dAngle = Vector3D.AngleBetween(vLookDir, vAxis);

            bool bSmall90 = false;
            // Above 90° the supplement is used with the direction flipped, so the rotation never
            // exceeds 90°; bSmall90 records the flip for the second step.
            if (dAngle > 90)
            {
                dAngle = 180 - dAngle;
                vLookDir = -vLookDir;
                bSmall90 = true;
                Console.WriteLine("angle max than 90: {0}", dAngle.ToString());
            }

            Vector3D vRotAxis = Vector3D.CrossProduct(vLookDir, vAxis);
            vRotAxis.Normalize();
            RotateTransform3D myRotateTransform3D = new RotateTransform3D();
            AxisAngleRotation3D myAxisAngleRotation3D = new AxisAngleRotation3D(vRotAxis, dAngle);
            myRotateTransform3D.Rotation = myAxisAngleRotation3D;
            myRotateTransform3D.CenterX = 0;
            myRotateTransform3D.CenterY = 0;
            myRotateTransform3D.CenterZ = 0;

            // Wrapping a non-group transform keeps it as child 0, so the added rotation lands
            // after all existing children.
            Transform3DGroup tGroup = cameraSource.Transform as Transform3DGroup;
            if (tGroup == null)
            {
                tGroup = new Transform3DGroup();
                tGroup.Children.Add(cameraSource.Transform.Clone());
                cameraSource.Transform = tGroup;
            }
            tGroup.Children.Add(myRotateTransform3D);


            matrixCamera = cameraSource.Transform.Value;
            Vector3D vCkDir = BaseGeometry3DSetting.DefaultLookDir * matrixCamera;
            Vector3D vUpDir = BaseGeometry3DSetting.DefaultUpDir * matrixCamera;

            Vector3D vRightDir = Vector3D.CrossProduct(vUpDir, vCkDir);
            vRightDir.Normalize();
            Vector3D vrDir = BaseGeometry3DSetting.zAxis * xform;
            vrDir.Normalize();
            double angle2 = Vector3D.AngleBetween(vRightDir, vrDir);

            Vector3D vRotAxis2 = Vector3D.CrossProduct(vRightDir, vrDir);
            vRotAxis2.Normalize();
            double angle3 = Vector3D.AngleBetween(vRotAxis2, vAxis);
            // When the second rotation axis is not aligned with the model X axis (more than 0.01°
            // apart), the angle is shifted by 180° depending on its size and the earlier flip.
            // When aligned, it is shifted only at 90° or more.
            if (angle3 > 0.01)
            {
                if (angle2 > 90)
                {
                    angle2 -= 180;
                }
                else if (!bSmall90)
                {
                    angle2 -= 180;
                }
            }
            else
            {
                if (angle2 >= 90)
                {
                    angle2 -= 180;
                }
            }

            Point3D pAnchor = new Point3D(0, 0, 0);
            int iXNumb = 1;
            // The property paths address child slots just past the camera's current children:
            // index 1 after a single non-group transform, otherwise Count and Count+1.
            if (cameraThis.Transform is Transform3DGroup)
            {
                iXNumb = (cameraThis.Transform as Transform3DGroup).Children.Count;
            }
            AnimationInfo a1 = new AnimationInfo(vRotAxis, pAnchor, dAngle, cameraThis, CameraXName, "Transform.Children[" + iXNumb.ToString() + "].Rotation.Angle");
            iXNumb++;
            AnimationInfo a2 = new AnimationInfo(vRotAxis2, pAnchor, angle2, cameraThis, CameraYName, "Transform.Children[" + iXNumb.ToString() + "].Rotation.Angle");

            cameraAnimationList.Clear();
            cameraAnimationList.Add(a1);
            cameraAnimationList.Add(a2);
        }
        /// <summary>
        /// Builds the side as one grid mesh with normals and texture coordinates, instead of
        /// separate strips. Vertex (x,y) is at index y*(xSteps+1)+x, and each cell gets two
        /// triangles; with 31 steps the row stride is 32.
        /// </summary>
        Dictionary<string, MeshGeometry3D> Tessellateold(int iExpandType = 0)
        {
            Dictionary<string, MeshGeometry3D> dRet = new Dictionary<string, MeshGeometry3D>();
            var xSteps = _iXDiv;
            var ySteps = _iYDiv;
            var range = MathUtils.DegreesToRadians(360);
            var minY = _dMinY;
            var maxY = _dMaxY;
            var dX = range / xSteps;
            var dY = (maxY - minY) / ySteps;


            MeshGeometry3D mTop = new MeshGeometry3D();
            Point3D pTop = new Point3D(0, _dMaxY, 0);
            TopCenterPoint3D = pTop;
            mTop.Positions.Add(pTop);
            mTop.Normals.Add(new Vector3D(0, 1, 0));
            mTop.TextureCoordinates.Add(new Point(0, 0.9));
            for (var x = 0; x <= xSteps; x++)
            {
                var t = x * dX;
                Point3D pp = GetPosition(t, _dMaxY);
                mTop.Positions.Add(pp);
                mTop.TextureCoordinates.Add(new Point(0, 0.9));
            }
            for (var x = 0; x <= xSteps; x++)
            {
                mTop.TriangleIndices.Add(0);
                mTop.TriangleIndices.Add(x);
                mTop.TriangleIndices.Add(x + 1);
            }
            dRet.Add(szTopName, mTop);



            MeshGeometry3D mesh = new MeshGeometry3D();
            for (var y = 0; y <= ySteps; y++)
            {
                var currentY = minY + y * dY;
                for (var x = 0; x <= xSteps; x++)
                {
                    var t = x * dX;
                    mesh.Positions.Add(GetPosition(t, currentY));
                    mesh.Normals.Add(GetNormal(t, currentY));
                    mesh.TextureCoordinates.Add(GetTextureCoordinate(t, currentY));
                }
            }
            for (var y = 0; y < ySteps; y++)
            {
                for (var x = 0; x < xSteps; x++)
                {
                    var x1 = x;
                    var x2 = x + 1;
                    var yy1 = y * (xSteps + 1);
                    var yy2 = (y + 1) * (xSteps + 1);
                    mesh.TriangleIndices.Add(x1 + yy1);
                    mesh.TriangleIndices.Add(x1 + yy2);
                    mesh.TriangleIndices.Add(x2 + yy1);
                    mesh.TriangleIndices.Add(x2 + yy1);
                    mesh.TriangleIndices.Add(x1 + yy2);
                    mesh.TriangleIndices.Add(x2 + yy2);
                }
            }
            dRet.Add(szBodyName, mesh);

            MeshGeometry3D mBottom = new MeshGeometry3D();
            Point3D pBottom = new Point3D(0, _dMinY, 0);
            BottomCenterPoint3D = pBottom;
            mBottom.Positions.Add(pBottom);
            mBottom.Normals.Add(new Vector3D(0, -1, 0));
            mBottom.TextureCoordinates.Add(new Point(0, 0.9));
            for (var x = 0; x <= xSteps; x++)
            {
                var t = x * dX;
                Point3D pp = GetPosition(t, _dMinY);
                mBottom.Positions.Add(pp);
                mBottom.Normals.Add(new Vector3D(0, -1, 0));
                mBottom.TextureCoordinates.Add(GetTextureCoordinate(t, _dMinY));
            }
            for (var x = 0; x <= xSteps; x++)
            {
                mBottom.TriangleIndices.Add(0);
                mBottom.TriangleIndices.Add(x);
                mBottom.TriangleIndices.Add(x + 1);
            }
            dRet.Add(szBottomName, mBottom);

            mTop.Freeze();
            mesh.Freeze();
            mBottom.Freeze();
            return dRet;
        }

        /// <summary>
        /// Collects the GeometryModel3D of every side strip by the "body" key prefix.
        /// </summary>
        List<GeometryModel3D> GetBodyModels()
        {
            List<GeometryModel3D> lstRet = new List<GeometryModel3D>();
            foreach (var item in AllModel3D)
            {
                if (item.Key.StartsWith(szBodyName))
                {
                    lstRet.Add(item.Value);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Get all mesh body
        /// </summary>
        /// <returns></returns>
        List<MeshGeometry3D> GetMeshBodys()
        {
            List<MeshGeometry3D> lstRet = new List<MeshGeometry3D>();
            foreach (var item in _meshGeometry)
            {
                // Strips are stored as body_0, body_1 and so on, so the prefix test gathers all of
                // them.
                if (item.Key.StartsWith(szBodyName))
                {
                    lstRet.Add(item.Value);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Get outer point
        /// </summary>
        /// <param name="szSurfaceName"></param>
        /// <returns></returns>
        List<Point3D> GetCylinderCirclePoin3Ds(string szSurfaceName)
        {
            // Collects side-strip corners whose Y lies within 0.001 of the ring height.
            // Neighbouring strips compute their shared corner from the same angle value, so the
            // exact-equality check keeps one copy of each. Points come out in strip order,
            // starting at angle 0.
            List<MeshGeometry3D> lstBodys = GetMeshBodys();

            double dY = _dMaxY;
            if (szSurfaceName == szBottomName)
            {
                dY = _dMinY;
            }
            List<Point3D> lstRet = new List<Point3D>();
            foreach (var item1 in lstBodys)
            {
                foreach (var item in item1.Positions)
                {
                    if (item.X == 0 && item.Z == 0) //skip center point
                    {
                        continue;
                    }
                    if (MathUtils.DoubleCompare(item.Y, dY, 0.001) && lstRet.Contains(item) == false)
                    {
                        lstRet.Add(item);
                    }
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Each kept position is paired with the normal at its first matching index in the same
        /// mesh.
        /// </summary>
        List<Vector3D> GetCylinderCircleNormals(string szSurfaceName)
        {
            List<MeshGeometry3D> lstBodys = GetMeshBodys();
            //loop all body part
            List<Vector3D> lstRet = new List<Vector3D>();
            foreach (var item1 in lstBodys)
            {
                foreach (var item in item1.Positions)
                {
                    if (item.X == 0 && item.Z == 0) //skip center point
                    {
                        continue;
                    }
                    int index1 = item1.Positions.IndexOf(item);
                    lstRet.Add(item1.Normals[index1]);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Widens both geometries with a 1-unit pen, intersects them and flattens the result. Each
        /// resulting figure's bounding-box center becomes one point, so two crossing lines give
        /// about one point per crossing.
        /// </summary>
        List<Point> CombineIntersectionPointsByPath(Geometry g1, Geometry g2)
        {
            Geometry wg1 = g1.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));
            Geometry wg2 = g2.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));
            CombinedGeometry com = new CombinedGeometry(GeometryCombineMode.Intersect, wg1, wg2);
            PathGeometry pg = com.GetFlattenedPathGeometry();

            List<Point> lstRet = new List<Point>();
            for (int j = 0; j < pg.Figures.Count; j++)
            {
                Rect r1 = new PathGeometry(new PathFigure[] { pg.Figures[j] }).Bounds;
                Point p = new Point(r1.Left + r1.Width / 2, r1.Top + r1.Height / 2);


                lstRet.Add(p);
            }

            return lstRet;
        }

        /// <summary>
        /// The content holds a top group, a middle group with one subgroup per strip, and a bottom
        /// group, each with its wireframe polylines. The top disc turns 90° about the Z axis
        /// through (_dMinX,_dMaxY,0) and the bottom disc -90° through (_dMinX,_dMinY,0). Both discs
        /// hinge on the x=_dMinX side used by the unfolded layout.
        /// </summary>
        private void CreateModel_ExpandType_01()
        {
            Model3DGroup mTopGroup = new Model3DGroup();
            mTopGroup.Children.Add(AllModel3D[szTopName]);
            if (ModelWireframes.ContainsKey(szTopName))
            {
                foreach (var item in ModelWireframes[szTopName])
                {
                    mTopGroup.Children.Add(item.Model3D);
                }
            }

            Model3DGroup mMidGroup = new Model3DGroup();
            bool bFirst = true;
            foreach (var item in AllModel3D)
            {
                if (item.Key.StartsWith(szBodyName))
                {
                    Model3DGroup mFatherBody = new Model3DGroup();
                    mFatherBody.Children.Add(item.Value);
                    if (ModelWireframes.ContainsKey(item.Key))
                    {
                        foreach (var wItem in ModelWireframes[item.Key])
                        {
                            mFatherBody.Children.Add(wItem.Model3D);
                        }
                    }
                    mMidGroup.Children.Add(mFatherBody);
                }
            }

            Model3DGroup mBottomGroup = new Model3DGroup();
            mBottomGroup.Children.Add(AllModel3D[szBottomName]);
            if (ModelWireframes.ContainsKey(szBottomName))
            {
                foreach (var item in ModelWireframes[szBottomName])
                {
                    mBottomGroup.Children.Add(item.Model3D);
                }
            }

            _content.Children.Add(mTopGroup);
            _content.Children.Add(mMidGroup);
            _content.Children.Add(mBottomGroup);

            //prepare animationInfo data
            var op = new Vector3D(0, 0, 1);
            var opoint = new Point3D(_dMinX, _dMaxY, 0);
            var dangle = 90;
            AnimationInfo animTopInfo = new AnimationInfo(op, opoint, dangle, mTopGroup, szTopName, defaultRoatePath);
            animationInfos.Add(animTopInfo);

            #region mMidGroup
            List<AnimationInfo> l1 = new List<AnimationInfo>();
            List<AnimationInfo> l2 = new List<AnimationInfo>();
            List<AnimationInfo> l3 = new List<AnimationInfo>();
            // With 31 strips, iCount is 15: the left list takes 0..14, the right takes 16..30
            // reversed, and strip 15 stays fixed. With an even count the two halves meet without a
            // fixed strip.
            int iCount = mMidGroup.Children.Count / 2;
            List<Model3D> lstLeftModels = new List<Model3D>();
            List<Model3D> lstRightModels = new List<Model3D>();
            lstLeftModels.AddRange(mMidGroup.Children.TakeWhile((n, index) => index < iCount));
            if (mMidGroup.Children.Count % 2 != 0)
            {
                lstRightModels.AddRange(mMidGroup.Children.SkipWhile((n, index) => index <= iCount));
            }
            else
            {
                lstRightModels.AddRange(mMidGroup.Children.SkipWhile((n, index) => index < iCount));
            }
            lstRightModels.Reverse();
            // Each hinge turns by 360/n degrees, the exterior angle of an n-sided polygon, so the
            // strips end up flat: 180/15.5 ≈ 11.61° for 31 strips.
            double dAngle = 180.0 / (mMidGroup.Children.Count / 2.0);
            foreach (var item in lstLeftModels)
            {
                Model3DGroup ms = item as Model3DGroup;
                GeometryModel3D stripModel = ms.Children[0] as GeometryModel3D;
                MeshGeometry3D stripMesh = stripModel.Geometry as MeshGeometry3D;
                var pp = stripMesh.Positions;
                // A left strip hinges on its bottom-t2 corner, the edge it shares with the next
                // strip toward the anchor, projected to y=0.
                Point3D p1 = new Point3D(pp[1].X, 0, pp[1].Z);
                int index6 = lstLeftModels.IndexOf(item);
                string szAnchor1 = szBodyName + szEdgeLeft + index6.ToString();
                //rotate
                var v1 = new Vector3D(0, -1, 0);
                AnimationInfo animLeftInfo = new AnimationInfo(v1, p1, dAngle, ms, szAnchor1, defaultRoatePath);
                // Each new hinge is also added to every strip already in the list, so strips
                // farther from the anchor are carried along by all hinges between them and it,
                // unrolling like a chain.
                foreach (var item2 in l1)
                {
                    item2.AddTransform(v1, p1, dAngle);
                }
                l1.Add(animLeftInfo);
            }

            foreach (var item in lstRightModels)
            {
                Model3DGroup ms = item as Model3DGroup;
                GeometryModel3D stripModel = ms.Children[0] as GeometryModel3D;
                MeshGeometry3D stripMesh = stripModel.Geometry as MeshGeometry3D;
                var pp = stripMesh.Positions;
                // A right strip hinges on its top-t1 corner, the edge shared with the previous
                // strip toward the anchor, and turns about +Y.
                Point3D p1 = new Point3D(pp[2].X, 0, pp[2].Z);
                int index6 = lstRightModels.IndexOf(item);
                string szAnchor1 = szBodyName + szEdgeRight + index6.ToString();
                //rotate
                var v1 = new Vector3D(0, 1, 0);
                AnimationInfo animLeftInfo = new AnimationInfo(v1, p1, dAngle, ms, szAnchor1, defaultRoatePath);
                foreach (var item2 in l2)
                {
                    item2.AddTransform(v1, p1, dAngle);
                }
                l2.Add(animLeftInfo);
            }

            animationInfos.AddRange(l1);
            animationInfos.AddRange(l2);

            #endregion

            #region mBottomGroup
            var op1 = new Vector3D(0, 0, 1);
            var opoint1 = new Point3D(_dMinX, _dMinY, 0);
            var dangle1 = -90;
            AnimationInfo animBottomInfo = new AnimationInfo(op1, opoint1, dangle1, mBottomGroup, szBottomName, defaultRoatePath);
            animationInfos.Add(animBottomInfo);
            #endregion
        }

        /// <summary>
        /// Adds the named surface's wireframe polylines to its group only when baseData.ExpandType
        /// is nonzero.
        /// </summary>
        private Model3DGroup AddSurfaceWireframe(string szName)
        {
            Model3DGroup mRet = new Model3DGroup();
            mRet.Children.Add(AllModel3D[szName]);
            if (baseData.ExpandType != 0)
            {
                if (ModelWireframes.ContainsKey(szName))
                {
                    foreach (var item in ModelWireframes[szName])
                    {
                        mRet.Children.Add(item.Model3D);
                    }
                }
            }
            return mRet;
        }

        /// <summary>
        /// One polyline through every distinct position of a disc except its center. The style
        /// comes from the WireframeLine of the same name when one exists, otherwise from the
        /// defaults. Thickness is divided by BaseRatio to convert it to model units, so 2 at ratio
        /// 100 becomes 0.02.
        /// </summary>
        List<Polyline3D> GetCylinderSurfaceWireframes(MeshGeometry3D mesh, string szName, Point3D pCenter)
        {
            List<Polyline3D> lstRet = new List<Polyline3D>();

            Brush brush = BaseGeometry3DSetting.DefaultWireframeBrush;
            double dThickness = BaseGeometry3DSetting.DefaultWireframeThick / BaseRatio;


            WireframeLine line = GetWireframeLineByName(szName);
            if (line != null)
            {
                brush = line.WireframeBrush;
                dThickness = line.WireframeThickness / BaseRatio;
            }

            Point3DCollection pAll = new Point3DCollection();
            foreach (var item in mesh.Positions)
            {
                if (pCenter != item && pAll.Contains(item) == false)
                {
                    pAll.Add(item);
                }
            }

            Polyline3D plNew = new Polyline3D(szName, brush,dThickness, _visualToScreen
                , _screenToVisual, pAll);
            lstRet.Add(plNew);
            return lstRet;

        }

        /// <summary>
        /// Draws the strip's top edge (positions 2→3) and bottom edge (0→1). When both a top and a
        /// bottom line exist, the bottom line's thickness is used, because it is assigned last.
        /// </summary>
        List<Polyline3D> GetCylinderSurfaceWireframes(MeshGeometry3D mesh, bool bVertical, bool bFirst)
        {
            List<Polyline3D> lstRet = new List<Polyline3D>();

            Brush brushTop = BaseGeometry3DSetting.DefaultWireframeBrush;
            Brush brushBottom = BaseGeometry3DSetting.DefaultWireframeBrush;
            Brush brushVerti = BaseGeometry3DSetting.DefaultWireframeBrush;
            double dThickness = BaseGeometry3DSetting.DefaultWireframeThick / BaseRatio;

            WireframeLine lineTop = GetWireframeLineByName(szTopName);
            if (lineTop != null)
            {
                brushTop = lineTop.WireframeBrush;
                dThickness = lineTop.WireframeThickness / BaseRatio;
            }

            WireframeLine lineBottom = GetWireframeLineByName(szBottomName);
            if (lineBottom != null)
            {
                brushBottom = lineBottom.WireframeBrush;
                dThickness = lineBottom.WireframeThickness / BaseRatio;
            }

            Polyline3D pl1 = new Polyline3D(szTopName, brushTop, dThickness, _visualToScreen
                , _screenToVisual, mesh.Positions[2], mesh.Positions[3]);
            Polyline3D pl2 = new Polyline3D(szBottomName, brushBottom, dThickness, _visualToScreen
                , _screenToVisual, mesh.Positions[0], mesh.Positions[1]);

            lstRet.Add(pl1);
            lstRet.Add(pl2);

            WireframeLine line = GetWireframeLineByName(szEdgeLeft);
            if (line != null)
            {
                brushVerti = line.WireframeBrush;
            }
            // Both seam strips use the left edge's name and brush. The first strip draws its t1
            // side (0→2) and the last strip its t2 side (1→3), the two edges that meet at angle 0.
            if (bVertical)
            {
                Polyline3D pl3 = new Polyline3D(szEdgeLeft, brushVerti, dThickness, _visualToScreen
                    , _screenToVisual, mesh.Positions[0], mesh.Positions[2]);
                if (bFirst == false)
                {
                    pl3 = new Polyline3D(szEdgeLeft, brushVerti, dThickness, _visualToScreen
                    , _screenToVisual, mesh.Positions[1], mesh.Positions[3]);
                }
                lstRet.Add(pl3);
            }


            return lstRet;
        }
    }
}
