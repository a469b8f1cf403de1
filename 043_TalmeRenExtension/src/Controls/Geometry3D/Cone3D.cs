/*
 * Builds a WPF 3D cone out of frozen meshes and sets up the rotations that unfold it into a flat
 * net. Tessellate makes one triangle per side slice, running from the apex to two neighbouring rim
 * points, plus a triangle fan for the base disc. CreateModel wraps each mesh in a GeometryModel3D,
 * taking its brush from baseData.SurfaceInfos by name or name prefix. CreateModel_ExpandType_01
 * then groups the side slices and the base and records a hinge rotation for each. The ConeRadius
 * and ConeHeight setters must run before tessellation, because they set the _dMin/_dMax bounds
 * that GetPosition and every projection helper read. The remaining methods project the rim and
 * apex to the screen to build visible and hidden wireframe lines, 2D surface outlines, bounding
 * rectangles and camera rotations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 锥体3DModel
    /// 根据几何参数创建锥体3Dmodel
    /// </summary>
    public class Cone3D : BaseModel3D
    {
        #region 变量
        /// <summary>
        /// Apex height on Y. The ConeHeight setter sets it to +height/2; it stays 0 until that
        /// setter runs.
        /// </summary>
        private double _dMaxY;
        /// <summary>
        /// Negative half of the base extent on X. The ConeRadius setter sets this field and the
        /// next one to -radius and +radius.
        /// </summary>
        private double _dMinX;
        private double _dMaxX;
        /// <summary>
        /// Fallback radius. The getter returns it when there is no ConeCylinder data, and the
        /// setter uses it for the bounds in that case.
        /// </summary>
        private double _dDefaultRadius = 1.0;
        private double _dDefaultHeight = 1.0;
        /// <summary>
        /// Y of the base plane. GetPosition measures height from it, and GetBottomEdgePoints keeps
        /// only points whose Y equals it exactly.
        /// </summary>
        private double _dMinY = 0.0;
        /// <summary>
        /// Base centre, stored by each tessellation pass.
        /// </summary>
        private Point3D bottomCenter;
        /// <summary>
        /// Number of side triangles and base rim segments. The constructor only raises it, so it
        /// never drops below 32.
        /// </summary>
        private int _iXDiv = 32;    //圆锥的经度分割数
        /// <summary>
        /// Height rings, read only by Tessellatenew. Like the longitude count, the constructor
        /// never lowers it below 32.
        /// </summary>
        private int _iYDiv = 32;    //圆锥的纬度分割数
        /// <summary>
        /// Set by CreateModel_ExpandType_01. The 2D outline helpers read their Transform values, so
        /// the outlines follow any transform placed on these groups.
        /// </summary>
        private Model3DGroup bottomModelGroup,bodyModelGroup;
        private Polyline toppolyline;
        /// <summary>
        /// Prefix of the side meshes. They are keyed "body_0" to "body_{n-1}" and matched with
        /// StartsWith throughout.
        /// </summary>
        private string meshBodyName = "body";
        /// <summary>
        /// Key of the base fan mesh, and also the name of its wireframe line and surface.
        /// </summary>
        private string meshBottomName = "bottom";
        /// <summary>
        /// Names of the two apex-to-rim wireframe edges that BuildEdges and ModelPostProcessPoints
        /// exchange.
        /// </summary>
        private string edgeLeftName = "left";
        private string edgeRightName = "right";
        private string meshCone = "cone";
        private Rectangle rectangleAll, rectangleReal;
        #endregion

        #region 公共
        public double ConeRadius
        {
            get
            {
                // Reads the stored radius from baseData when ConeCylinder data exists; otherwise
                // it reports the 1.0 default.
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    return baseData.ConeCylinder.ConeRadius;
                }
                return _dDefaultRadius;
            }
            set
            {
                // Stores the value and mirrors it into the X bounds. Example: setting 3 gives
                // _dMinX = -3 and _dMaxX = 3.
                if (baseData != null && baseData.ConeCylinder != null)
                {

                    baseData.ConeCylinder.ConeRadius = value;
                    _dMinX = -value;
                    _dMaxX = value;
                }
                else
                {
                    // Without cone data the value is dropped and the bounds fall back to the
                    // default, so the getter and the bounds stay consistent.
                    _dMinX = -_dDefaultRadius;
                    _dMaxX = _dDefaultRadius;
                }
            }
        }

        public double ConeHeight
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
                // Centres the cone on the origin along Y. Example: height 4 gives _dMinY = -2 and
                // _dMaxY = 2.
                if (baseData != null && baseData.ConeCylinder != null)
                {
                    baseData.ConeCylinder.ConeHeight = value;
                    _dMinY = -value / 2.0;
                    _dMaxY = value / 2.0;
                }
                else
                {
                    // Without cone data the value is dropped and the bounds use the 1.0 default,
                    // giving -0.5 to 0.5.
                    _dMinY = -_dDefaultHeight / 2.0;
                    _dMaxY = _dDefaultHeight / 2.0;
                }
            }
        }
        #endregion

        #region 构造函数
        public Cone3D() : base()
        {

        }

        /// <summary>
        /// 初始化一个锥体
        /// </summary>
        /// <param name="dRadius">底圆半径</param>
        /// <param name="dHeight">锥体高度</param>
        /// <param name="bData">塑型数据</param>
        /// <param name="xDiv">经度方向分段数</param>
        /// <param name="yDiv">纬度方向分段数</param>
        /// <param name="dRatio">控制参考线粗细比例</param>
        /// <param name="iExpandType">0：锥体无轆轳效果；1：锥体有轆轳效果</param>
        public Cone3D(double dRadius, double dHeight, ref BaseModelData bData, int xDiv, int yDiv, double dRatio, int iExpandType = 0)
        {
            // bData is passed by ref, so a BaseModelData created here is returned to the caller
            // together with its new ConeCylinder.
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
            // Division counts can only grow. Example: xDiv 16 keeps 32, while xDiv 48 sets 48.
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
            // Set before CreateModel, because the surface wireframe builders divide line thickness
            // by BaseRatio.
            BaseRatio = dRatio;
            // baseData must be assigned before the radius and height setters run. Otherwise they
            // take the default branch and the caller's values are lost.
            baseData = bData;
            ConeRadius = dRadius;
            ConeHeight = dHeight;
            // Runs last, because tessellation reads the bounds and the ConeCylinder values stored
            // just above.
            CreateModel(iExpandType);
        }
        #endregion

        #region 多态
        /// <summary>
        /// 更新圆锥模型
        /// </summary>
        /// <param name="iExpandType">0：锥体无轆轳效果；1：锥体有轆轳效果</param>
        public override void CreateModel(int iExpandType = 0)
        {
            // Tessellate also clears ModelWireframes and refills it only when iExpandType is
            // non-zero.
            _meshGeometry = Tessellate(iExpandType);
            // Rebuilt from scratch, with exactly the same keys as the mesh dictionary.
            AllModel3D = new Dictionary<string, GeometryModel3D>();
            //创建底盘和圆锥侧面的GeometryModel3D
            foreach (var mesh in _meshGeometry)
            {
                GeometryModel3D model = new GeometryModel3D();
                model.Geometry = mesh.Value;
                // A SurfaceInfo named "body" matches every "body_i" through StartsWith. When
                // several entries match, the last one with a brush wins. Meshes with no match keep
                // a null Material.
                if (baseData.SurfaceInfos != null && baseData.SurfaceInfos.Count > 0)
                {
                    foreach (var sInfo in baseData.SurfaceInfos)
                    {
                        if (sInfo.surfaceName == mesh.Key || mesh.Key.StartsWith(sInfo.surfaceName))
                        {
                            if (sInfo.surfaceBrush != null)
                            {
                                // The same brush goes on both faces, so the inner side of a slice
                                // and the underside of the base are painted once they turn toward
                                // the viewer.
                                model.Material = new DiffuseMaterial(sInfo.surfaceBrush);
                                model.BackMaterial = new DiffuseMaterial(sInfo.surfaceBrush);
                            }
                        }

                    }
                }
                // Keys are unique by construction, which Dictionary.Add requires.
                AllModel3D.Add(mesh.Key, model);
            }

            // A fresh root group is made; groups from an earlier build are not reused.
            _content = new Model3DGroup();
            //创建动画
            animationInfos.Clear();
            // Runs for every iExpandType. The type only decides whether wireframe children exist
            // inside the groups, and this call needs AllModel3D and ModelWireframes already
            // filled.
            CreateModel_ExpandType_01();
            //基础模型显示
            Content = _content;
        }

        /// <summary>
        /// Returns three named point sets: the base rim, and two apex-to-rim segments that end at
        /// opposite rim points.
        /// </summary>
        public override Dictionary<string, Point3DCollection> GetModel3DWireframesPoints()
        {
            Dictionary<string, Point3DCollection> out3dPoints = new Dictionary<string, Point3DCollection>();
            // 顶部钝角
            Point3D topPoint = GetTopPoints();
            // 底部边缘点集合
            List<Point3D> bottomEdgePoints = GetBottomEdgePoints();
            out3dPoints.Add(meshBottomName, new Point3DCollection(bottomEdgePoints));
            Point3DCollection leftEdge = new Point3DCollection() { topPoint };
            // Index 0 is the rim point at angle 0, which is +X.
            leftEdge.Add(bottomEdgePoints[0]);
            out3dPoints.Add(edgeLeftName, leftEdge);

            Point3DCollection rightEdge = new Point3DCollection() { topPoint };
            // The middle of the ordered rim list. With 32 slices, index 16 is the point at angle
            // π, opposite index 0.
            rightEdge.Add(bottomEdgePoints[bottomEdgePoints.Count / 2]);
            out3dPoints.Add(edgeRightName, rightEdge);

            return out3dPoints;
        }

        /// <summary>
        /// Bounding rectangle of the apex and every base mesh position, including the base centre,
        /// all converted with the false flag of Convert3DPointTo2DPoint.
        /// </summary>
        public Rect GetPackedCone2DSize()
        {
            Point3D topPoint = new Point3D(0, _dMaxY, 0);
            Point t2dTopPoint = Convert3DPointTo2DPoint(topPoint, false);
            Point3DCollection pc = _meshGeometry[meshBottomName].Positions;
            List<Point3D> points = new List<Point3D>();
            points.AddRange(pc);
            PointCollection pct = ConvertPoint3DListToPointCollection(points, false);
            pct.Add(t2dTopPoint);
            List<Point> ps = new List<Point>();
            ps.AddRange(pct);
            return MathUtils.GetRectFromPoints(ps);
        }

        /// <summary>
        /// 获取Model3D投影到屏幕上的Size
        /// </summary>
        /// <returns></returns>
        public override Rect GetModel3DPacked2DSize()
        {
            // Same construction as GetPackedCone2DSize but converted with the true flag. The
            // result is then widened and heightened by one wireframe thickness.
            Point3D topPoint = new Point3D(0, _dMaxY, 0);
            Point t2dTopPoint = Convert3DPointTo2DPoint(topPoint, true);
            Point3DCollection pc = _meshGeometry[meshBottomName].Positions;
            List<Point3D> points = new List<Point3D>();
            points.AddRange(pc);
            PointCollection pct = ConvertPoint3DListToPointCollection(points, true);
            pct.Add(t2dTopPoint);
            List<Point> ps = new List<Point>();
            ps.AddRange(pct);
            Rect pr = MathUtils.GetRectFromPoints(ps);
            pr.Width += baseData.CtrlWireframeThickness;
            pr.Height += baseData.CtrlWireframeThickness;
            return pr;
        }

        /// <summary>
        /// Replaces SurfaceInfos with body and bottom outlines taken from the current group
        /// transforms. It keeps brushes from old entries whose names match exactly.
        /// </summary>
        public override void RebuildExpandedSurfaceInfo()
        {
            List<SurfaceInfo> sInfos = new List<SurfaceInfo>();
            PointCollection bodypPoints = GetBody2DPoints();
            PointCollection bottompPoints = GetBottom2DPoints();
            SurfaceInfo sInfo1 = new SurfaceInfo(meshBodyName, bodypPoints, EdgeVisibleCanvas, true, GetModel3DByName(meshBodyName));
            sInfos.Add(sInfo1);
            SurfaceInfo sInfo2 = new SurfaceInfo(meshBottomName, bottompPoints, EdgeVisibleCanvas, true, GetModel3DByName(meshBottomName));
            sInfos.Add(sInfo2);
            foreach (var ss in baseData.SurfaceInfos)
            {
                //根据名字查找索引
                foreach (var sif in sInfos)
                {
                    // Exact name match, unlike the prefix match in CreateModel. Old entries named
                    // anything other than "body" or "bottom" are dropped.
                    if (sif.surfaceName == ss.surfaceName)
                    {
                        sif.surfaceBrush = ss.surfaceBrush;
                        break;
                    }
                }
            }
            baseData.SurfaceInfos = sInfos;
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// Zero stands for "not given" for both arc bounds. Example: centre (0,0), radius 1, iDiv 4
        /// and no arcs give (1,0), (0,1), (-1,0), (0,-1), with 2π excluded.
        /// </summary>
        private PointCollection Calculate2DCircle(Point pCenter, double dRadius,int iDiv, double dStartArc = 0, double dEndArc = 0)
        {
            PointCollection collection = new PointCollection();
            double sArc = 0;  //弧度从0开始
            double eArc = Math.PI*2;  //结束角度是360度是PI的两倍
            // A non-zero start angle makes a sector, so the centre leads the list. A sector that
            // starts exactly at 0 therefore gets no leading centre.
            if (dStartArc != 0)
            {
                sArc = dStartArc;
                collection.Add(pCenter);
            }
            if (dEndArc != 0)
            {
                eArc = dEndArc;
            }
            // With a start of π/2, an end of π and iDiv 2, the step is π/4, giving angles π/2 and
            // 3π/4 between the two centre points.
            double dDelta = (eArc - sArc) / iDiv;  //弧度增量
            for (int i = 0; i < iDiv; i++)
            {
                double arc = i * dDelta + sArc; //每一个弧度
                double x = Math.Cos(arc) * dRadius + pCenter.X; //x
                double y = Math.Sin(arc) * dRadius + pCenter.Y; //y
                collection.Add(new Point(x, y));
            }
            if (dEndArc != 0)
            {
                collection.Add(pCenter);
            }
            return collection;
        }

        /// <summary>
        /// The body entry is a single triangle: the apex and two opposite rim points. The bottom
        /// entry is the full ordered rim.
        /// </summary>
        private Dictionary<string, Point3DCollection> GetModel3DSurfacesPoints()
        {
            Dictionary<string, Point3DCollection> out3dPoints = new Dictionary<string, Point3DCollection>();

            // 顶部钝角
            Point3D topPoint = GetTopPoints();
            // 底部边缘点集合
            List<Point3D> bottomEdgePoints = GetBottomEdgePoints();

            Point3DCollection cPP = new Point3DCollection();
            cPP.Add(topPoint);
            cPP.Add(bottomEdgePoints[0]);
            cPP.Add(bottomEdgePoints[bottomEdgePoints.Count / 2]);
            out3dPoints.Add(meshBodyName, cPP);
            out3dPoints.Add(meshBottomName, new Point3DCollection(bottomEdgePoints));
            return out3dPoints;
        }

        /// <summary>
        /// Projects the rim positions (the base centre included) and the apex with _visualToScreen.
        /// It then finds where the two long-axis ellipse points lie in that list. The input
        /// dictionary is returned as given.
        /// </summary>
        public override Dictionary<string, List<PointInfo>> RebuildLineModeParseSortedPointInfos(Dictionary<string, List<PointInfo>> pointInfos
            , Matrix3D matrixTransform, Matrix3D normalTransform)
        {
            List<Point3D> points = _meshGeometry[meshBottomName].Positions.ToList();
            Point3D topPoint = GetPosition(0, _dMaxY);

            List<Point> points2D = new List<Point>();
            Point3D tscreen = topPoint * _visualToScreen;
            Point ptscreen = new Point(tscreen.X, tscreen.Y);
            foreach (var point in points)
            {
                Point3D screen = point * _visualToScreen;
                points2D.Add(new Point(screen.X, screen.Y));
            }

            Tuple<Point, Point> ellipsePoints = MathUtils.GetEllipseLongRadiusPointsFromPoints(points2D);
            int iStart = points2D.IndexOf(ellipsePoints.Item1);
            int iEnd = points2D.IndexOf(ellipsePoints.Item2);
            return pointInfos;
        }

        public double GetConeAngle()
        {
            return 0;
        }

        /// <summary>
        /// 返回3D模型Expand后的实际大小
        /// </summary>
        public override Rect3D GetExpanded3DSize()
        {
            // Bounds of the root group that CreateModel assigned to Content.
            return Content.Bounds;
        }

        /// <summary>
        /// 返回Expand后的模型，中心点的位置
        /// </summary>
        /// <returns></returns>
        public override Point3D GetExpanded3DCenter()
        {
            // Centre of that same box, as computed by MathUtils.GetCenter.
            Rect3D rect3d = Content.Bounds;
            Point3D center = MathUtils.GetCenter(rect3d);
            return center;
        }

        public override List<SurfaceInfo> ParseModel3DSurfacesInfoList()
        {
            // Returns null, so callers get no surface list from this type.
            return null;
        }

        public override Size GetExpanded2DSize()
        {
            // Pads the outline union by one wireframe thickness in each direction. Example: 100×60
            // with thickness 2 gives 102×62.
            Rect pr = GetExpanded2DRect();
            return new Size(pr.Width + baseData.CtrlWireframeThickness, pr.Height + baseData.CtrlWireframeThickness);
        }

        private Rect GetExpanded2DRect()
        {
            // Union of the side outline and the base outline, each already carried through its
            // group transform.
            PointCollection bodypPoints = GetBody2DPoints();
            PointCollection bottompPoints = GetBottom2DPoints();
            List<Point> ps = new List<Point>();
            ps.AddRange(bodypPoints);
            ps.AddRange(bottompPoints);
            return MathUtils.GetRectFromPoints(ps);
        }

        private Point Get2DTopPoint()
        {
            // The apex is converted without any group transform, so this point does not follow the
            // slices as they rotate.
            Point top = Convert3DPointTo2DPoint(new Point3D(0, _dMaxY, 0), false);
            return top;
        }

        private Point Get2DBottomCenterPoint()
        {
            // The base centre is pushed through the base group's transform, so the result follows
            // the base while it unfolds. CreateModel must have run first.
            Point3D p = new Point3D(0, _dMinY, 0);
            Matrix3D m3 = bottomModelGroup.Transform.Value;
            Point3D bc = p * m3;
            Point botCenter = Convert3DPointTo2DPoint(bc, false);
            return botCenter;
        }

        /// <summary>
        /// Walks the slices in group order and adds each slice's first rim point in that slice's
        /// own transform. The first slice adds its apex before it, and the last slice adds its
        /// second rim point after. Example: 3 slices give apex, s0.p1, s1.p1, s2.p1, s2.p2, which
        /// is 5 points.
        /// </summary>
        private PointCollection GetBody2DPoints()
        {
            PointCollection ptc = new PointCollection();
            foreach (Model3D m3d in bodyModelGroup.Children)
            {
                Matrix3D mt = m3d.Transform.Value;
                // Each child is the per-slice Model3DGroup built in CreateModel_ExpandType_01,
                // with the slice geometry at Children[0].
                Model3DGroup m3dg = m3d as Model3DGroup;
                GeometryModel3D gm3 = m3dg.Children[0] as GeometryModel3D;
                MeshGeometry3D mesh = gm3.Geometry as MeshGeometry3D;
                //第一个三角形算起始和第一个点
                if (m3d == bodyModelGroup.Children.First())
                {
                    Point3D point1 = mesh.Positions[0];
                    Point3D point12d = point1 * mt;
                    Point temp12d = Convert3DPointTo2DPoint(point12d, false);
                    ptc.Add(temp12d);
                }
                Point3D point2 = mesh.Positions[1];
                Point3D point22d = point2 * mt;
                Point temp22d = Convert3DPointTo2DPoint(point22d, false);
                ptc.Add(temp22d);
                //最后一个三角形再加上最后一个点
                if (m3d == bodyModelGroup.Children.Last())
                {
                    Point3D point3 = mesh.Positions[2];
                    Point3D point32d = point3 * mt;
                    Point temp32d = Convert3DPointTo2DPoint(point32d, false);
                    ptc.Add(temp32d);
                }
            }
            return ptc;
        }

        private PointCollection GetBottom2DPoints()
        {
            PointCollection ptc = new PointCollection();
            Matrix3D mt = bottomModelGroup.Transform.Value;
            GeometryModel3D gm3 = AllModel3D[meshBottomName];
            MeshGeometry3D mesh = gm3.Geometry as MeshGeometry3D;
            // Starts at 1 to skip the fan centre, so only rim points are returned, the repeated
            // end point included.
            for (int i = 1; i < mesh.Positions.Count; i++)
            {
                Point3D point = mesh.Positions[i];
                Point3D point2d = point * mt;
                Point temp2d = Convert3DPointTo2DPoint(point2d, false);
                ptc.Add(temp2d);
            }
            return ptc;
        }

        public override Point GetExpanded2DCenterOffset()
        {
            // Offset from the screen position of the model origin to the centre of the unfolded 2D
            // rectangle. Example: rectangle (10,20,100,60) has centre (60,50); with the origin at
            // (50,40) the result is (10,10).
            Rect pr = GetExpanded2DRect();
            Point rectCenter = new Point(pr.X + pr.Width / 2, pr.Y + pr.Height / 2);
            Point3D origin = new Point3D(0, 0, 0);
            Point3D originScreen = origin * _visualToScreen;
            Point origin2D = new Point(originScreen.X, originScreen.Y);
            return new Point(rectCenter.X - origin2D.X, rectCenter.Y - origin2D.Y);
        }

        public override Dictionary<string, List<LinePoint>> ModelPostProcessPoints(Dictionary<string, List<LinePoint>> linePoints)
        {
            // Requires "bottom", "left" and "right" keys, each left and right list holding an
            // entry. A missing key makes the Dictionary indexer throw.
            List<LinePoint> bottomLinePoints = linePoints[meshBottomName];
            Tuple<Point, Point> startEnd = SearchVisibleStartEnd(bottomLinePoints);
            // The left edge ends at the first point of the pair and the right edge at the second;
            // both are then forced visible.
            linePoints[edgeLeftName][0].point2DEnd = startEnd.Item1;
            linePoints[edgeLeftName][0].visible = true;
            linePoints[edgeRightName][0].point2DEnd = startEnd.Item2;
            linePoints[edgeRightName][0].visible = true;
            return linePoints;
        }

        public override bool Adjust3DObject(string szName, double dDelta, int xDiv, int yDiv)
        {
            bool bResult = false;
            // The X-axis name changes the radius and the Y-axis name changes the height. Any other
            // name returns false without rebuilding.
            if (szName == BaseGeometry3DSetting.szXAxisName)
            {
                // Reads through the getter and writes through the setter. When there is no
                // ConeCylinder data the new value is dropped.
                ConeRadius += dDelta;
            }
            else if (szName == BaseGeometry3DSetting.szYAxisName)
            {
                ConeHeight += dDelta;
            }
            else
            {
                return bResult;
            }
            // Rebuilt with type 0 before the base class is told, so the new geometry is in place
            // when it runs.
            CreateModel(0);
            bResult = base.Adjust3DObject(szName, dDelta, xDiv, yDiv);
            return bResult;
        }

        public override void GetXYZAxisCurMaxValueIn3DSpace(out double x, out double y, out double z)
        {
            x = _dMaxX;
            y = _dMaxY;
            // Z reports the X maximum because the base is a circle, so its Z extent equals its X
            // extent.
            z = _dMaxX;
        }

        /// <summary>
        /// Computes two camera rotations on a clone of the scene camera, then records them as
        /// AnimationInfos that target the real camera's transform children.
        /// </summary>
        public override void CreateCameraAnimation()
        {
            ProjectionCamera camera = model3DParent.Camera as ProjectionCamera;
            ProjectionCamera cameraClone = camera.Clone();
            Matrix3D camMatrix = cameraClone.Transform.Value;
            Matrix3D modelMatrix = Transform.Value;
            Vector3D topVector = new Vector3D(0, _dMaxY, 0);
            Vector3D leftVector = new Vector3D(_dMinX, 0, 0);
            // Vector from (_dMinX, 0, 0) to the apex, taken in model space and then carried
            // through the model transform.
            Vector3D generatrix = topVector - leftVector;
            Vector3D generatrixTransformed = generatrix * modelMatrix;
            generatrixTransformed.Normalize();
            // Normal of the plane spanned by that vector and the model's transformed Z axis.
            Vector3D surfaceNormal = Vector3D.CrossProduct(generatrixTransformed, BaseGeometry3DSetting.zAxis * modelMatrix);
            Vector3D viewDir = -BaseGeometry3DSetting.DefaultLookDir;
            double angleX = Vector3D.AngleBetween(viewDir, surfaceNormal);
            bool bInvert = false;
            // Folds the angle into 0 to 90 degrees and looks from the opposite side. Example: 120°
            // becomes 60° with the view reversed, and bExpandInvert records the flip.
            if (angleX > 90)
            {
                angleX = 180 - angleX;
                viewDir = -viewDir;
                bInvert = true;
                bExpandInvert = true;
                Console.WriteLine("angle max than 90: {0}", angleX.ToString());
            }
            // The first rotation turns about the axis perpendicular to both the view direction and
            // the surface normal.
            Vector3D rotateAxisX = Vector3D.CrossProduct(viewDir, surfaceNormal);
            rotateAxisX.Normalize();
            RotateTransform3D rotateX = new RotateTransform3D();
            AxisAngleRotation3D rotationX = new AxisAngleRotation3D(rotateAxisX, angleX);
            rotateX.Rotation = rotationX;
            rotateX.CenterX = 0;
            rotateX.CenterY = 0;
            rotateX.CenterZ = 0;
            // The clone's transform is wrapped in a group if needed, then the first rotation is
            // appended. The look and up directions below then already include it, and the real
            // camera is not touched here.
            Transform3DGroup transformGroup = cameraClone.Transform as Transform3DGroup;
            if (transformGroup == null)
            {
                transformGroup = new Transform3DGroup();
                transformGroup.Children.Add(cameraClone.Transform.Clone());
                cameraClone.Transform = transformGroup;
            }
            transformGroup.Children.Add(rotateX);
            camMatrix = cameraClone.Transform.Value;
            Vector3D lookDir = BaseGeometry3DSetting.DefaultLookDir * camMatrix;
            Vector3D upDir = BaseGeometry3DSetting.DefaultUpDir * camMatrix;
            // Screen-right direction in the clone's rotated frame, from up × look.
            Vector3D rightDir = Vector3D.CrossProduct(upDir, lookDir);
            rightDir.Normalize();
            Vector3D zAxisModel = BaseGeometry3DSetting.zAxis * modelMatrix;
            double angleY = Vector3D.AngleBetween(rightDir, zAxisModel);
            Vector3D crossRightZ = Vector3D.CrossProduct(rightDir, zAxisModel);
            // The sign of the second rotation depends on whether right × Z points along the
            // surface normal (within 0.01°) and on whether the view was inverted.
            double angleCheck = Vector3D.AngleBetween(crossRightZ, surfaceNormal);
            if (angleCheck > 0.01)
            {
                if (bInvert)
                {
                    angleY = 180 - angleY;
                }
                else
                {
                    angleY = -angleY;
                }
            }
            else if (!bInvert)
            {
                angleY -= 180;
            }
            Point3D center = new Point3D(0, 0, 0);
            center *= modelMatrix;
            // Property paths name the child index each rotation will occupy in the real camera's
            // group. With an existing group of N children they are N and N+1; otherwise they start
            // at 1.
            int iChildIndex = 1;
            if (camera.Transform is Transform3DGroup)
            {
                iChildIndex = (camera.Transform as Transform3DGroup).Children.Count;
            }
            AnimationInfo animationX = new AnimationInfo(rotateAxisX, center, angleX, camera, CameraXName, "Transform.Children[" + iChildIndex.ToString() + "].Rotation.Angle", 0);
            iChildIndex++;
            AnimationInfo animationY = new AnimationInfo(surfaceNormal, center, angleY, camera, CameraYName, "Transform.Children[" + iChildIndex.ToString() + "].Rotation.Angle", 0);
            // Cleared first so repeated calls replace the pair instead of adding to it.
            cameraAnimationList.Clear();
            cameraAnimationList.Add(animationX);
            cameraAnimationList.Add(animationY);
        }

        /// <summary>
        /// Projects the base positions with the ancestor transform; index 0 is the fan centre,
        /// taken out as the reference point. It compares two rectangles and returns the difference
        /// of their centres. Example: a rim spanning x 0..100 and y 80..120, centre (50,100) and
        /// apex (50,0) give centres (50,50) and (50,60), so the result is (0,10).
        /// </summary>
        public override Point Get3DProejctXYOffset()
        {
            Point3DCollection lp3 = _meshGeometry[meshBottomName].Positions;
            Matrix3D m3d;
            Viewport3DVisual p;
            bool visual;
            m3d = MathUtils.TryTransformTo2DAncestor(this, out p, out visual);
            List<Point> ps = new List<Point>();
            foreach (var p3d in lp3)
            {
                Point3D bott2d = p3d * m3d;
                ps.Add(new Point(bott2d.X, bott2d.Y));
            }
            Point botCenter = ps[0];
            ps.RemoveAt(0);
            //计算顶点
            Point3D top3d = GetPosition(0, _dMaxY);
            Point3D top2d = top3d * m3d;
            Point top = new Point(top2d.X, top2d.Y);

            // Copies the rim along the centre-to-apex vector to stand in for a top circle at the
            // apex.
            TranslateTransform delta1 = new TranslateTransform(top.X - botCenter.X, top.Y - botCenter.Y);
            List<Point> topPoints2d = new List<Point>();
            foreach (var point in ps)
            {
                Point np = delta1.Transform(point);
                topPoints2d.Add(np);
            }

            //将2d投影前三维和三维后的顶圆和底圆点放到一起
            List<Point> all2dPoints = new List<Point>();
            all2dPoints.AddRange(ps);
            all2dPoints.AddRange(topPoints2d);

            //将底圆点组成矩形
            Rect rt2dInit = MathUtils.GetRectFromPoints(all2dPoints);

            //将投影后的3D点放到一个List
            all2dPoints.Clear();
            all2dPoints.AddRange(ps);
            all2dPoints.Add(top);

            //将底圆点和投影后的顶点组成矩形
            Rect rt2dTop = MathUtils.GetRectFromPoints(all2dPoints);

            //设置矩形参考点
            //原始矩形参考点
            Point orgPoint = new Point(rt2dInit.X + rt2dInit.Width / 2, rt2dInit.Y + rt2dInit.Height / 2);

            //投影后矩形参考点
            Point projectPoint = new Point(rt2dTop.X + rt2dTop.Width / 2, rt2dTop.Y + rt2dTop.Height / 2);

            //计算差值
            double dOffsetX = projectPoint.X - orgPoint.X;
            // Positive values mean the apex-based rectangle sits right of or below the two-circle
            // one.
            double dOffsetY = projectPoint.Y - orgPoint.Y;

            return new Point(dOffsetX, dOffsetY);
        }

        private void testdrawrect(Rect rect, Rectangle rectangle)
        {
            // Sizes and positions the rectangle on a Canvas with a 1-pixel red stroke; it does not
            // add the rectangle to any panel.
            rectangle.Width = rect.Width;
            rectangle.Height = rect.Height;
            Canvas.SetLeft(rectangle, rect.X);
            Canvas.SetTop(rectangle, rect.Y);
            rectangle.Stroke = Brushes.Red;
            rectangle.StrokeThickness = 1;
        }

        public override Rect TestGetEllipseRect()
        {
            // Screen rectangle of the projected base rim, with the fan centre removed.
            Point3DCollection lp3 = _meshGeometry[meshBottomName].Positions;
            Matrix3D m3d;
            Viewport3DVisual p;
            bool visual;
            m3d = MathUtils.TryTransformTo2DAncestor(this, out p, out visual);
            List<Point> ps = new List<Point>();
            foreach (var p3d in lp3)
            {
                Point3D bott2d = p3d * m3d;
                ps.Add(new Point(bott2d.X, bott2d.Y));
            }
            ps.RemoveAt(0);
            return MathUtils.GetRectFromPoints(ps);
        }

        public override Point TestGetTop()
        {
            Point3DCollection lp3 = _meshGeometry[meshBottomName].Positions;
            Matrix3D m3d;
            Viewport3DVisual p;
            bool visual;
            // Apex projected with the same ancestor transform that the rim helpers use.
            m3d = MathUtils.TryTransformTo2DAncestor(this, out p, out visual);
            //计算顶点
            Point3D top3d = GetPosition(0, _dMaxY);
            Point3D top2d = top3d * m3d;
            Point top = new Point(top2d.X, top2d.Y);
            return top;
        }

        public override PointCollection TestGetBottomPoints()
        {
            // Projected rim points in mesh order, with the centre removed.
            Point3DCollection lp3 = _meshGeometry[meshBottomName].Positions;
            Matrix3D m3d;
            Viewport3DVisual p;
            bool visual;
            m3d = MathUtils.TryTransformTo2DAncestor(this, out p, out visual);
            List<Point> ps = new List<Point>();
            foreach (var p3d in lp3)
            {
                Point3D bott2d = p3d * m3d;
                ps.Add(new Point(bott2d.X, bott2d.Y));
            }
            ps.RemoveAt(0);
            return new PointCollection(ps);
        }

        /// <summary>
        /// 根据角度和高度计算顶点位置信息
        /// </summary>
        /// <param name="t">水平转角度</param>
        /// <param name="y">圆锥体高度</param>
        /// <returns></returns>
        private Point3D GetPosition(double t, double y)
        {
            //获取当前位置的圆半径，这样圆锥表面看起来就是更光滑的
            double currentRadius = (1.0 - (y - _dMinY) / ConeHeight) * ConeRadius;

            // The radius shrinks linearly from full at _dMinY to zero at the apex. Example: radius
            // 1 and height 2 (_dMinY = -1) give radius 0.5 at y = 0. t sweeps the XZ plane from +X
            // (t = 0) toward +Z (t = π/2). A zero ConeHeight makes this division produce NaN or
            // infinity.
            double x = currentRadius * Math.Cos(t);
            double z = currentRadius * Math.Sin(t);

            return new Point3D(x, y, z);
        }

        //获取根据角度和高度的法线
        private Vector3D GetNormal(double t, double y)
        {
            //求得底面法线，y轴朝向
            double x = ConeRadius * Math.Cos(t);
            // The vector is not normalized. At exactly the base height it lies flat as (x,0,z);
            // everywhere else it gets a Y component of 1.
            double z = ConeRadius * Math.Sin(t);
            if (y == _dMinY)
            {
                return new Vector3D(x, 0, z);
            }
            return new Vector3D(x, 1, z);
        }

        /// <summary>
        /// 根据角度和高度计算对应的纹理贴图坐标
        /// </summary>
        /// <param name="t">旋转角度</param>
        /// <param name="y">分段的高度</param>
        /// <returns></returns>
        private Point GetTextureCoordinate(double t, double y)
        {
            // u falls from 1 at t = 0 to 0.5 at t = π. v = 0.5 − y/2, so y = −1 maps to 1 and y =
            // 1 maps to 0.
            return new Point((1.0 - t / (2.0 * Math.PI)), y * -0.5 + 0.5);
        }

        public override void BuildEdges()
        {
            // Both canvases are needed; if either is missing, nothing is rebuilt and the old lines
            // stay.
            if (EdgeVisibleCanvas == null || EdgeInvisibleCanvas == null)
            {
                return;
            }

            if (EdgeVisibleCanvas != null)
            {
                // Old lines and surfaces are removed from their canvases before new ones are made.
                foreach (var wframe in baseData.WireframeLines)
                {
                    wframe.RemoveLine();
                }
                foreach (var surface in baseData.SurfaceInfos)
                {
                    surface.RemoveSurface();
                }
            }
            //侧面所有可视点
            List<Point3D> visiblePoints = CalculateAllBodyVisiblePoints();
            //底部 第1个为底部可视点，第2个是底部不可见点
            //visiablepoint便是bottom的可视外部点
            Tuple<List<Point3D>, List<Point3D>> bottomPoints = GetAllBottomVisibleInvisilbePoints();
            // Base rim points ordered as one contiguous visible arc, followed by the rest of the
            // rim without the centre.
            List<Point3D> visiblePointsBottom = bottomPoints.Item1;
            List<Point3D> invisiblePointsBottom = bottomPoints.Item2;
            List<WireframeLine> wframes = new List<WireframeLine>();
            List<Point3D> pointsForBody = new List<Point3D>();
            List<Point3D> pointsForBottom = new List<Point3D>();
            // Three cases follow: every side slice faces the viewer, only some do, or none do.
            if (visiblePoints.Count > 0)
            {
                //所有点上下表面都是可见
                if (visiblePoints.Count == _meshGeometry[meshBottomName].Positions.Count - 1)
                {
                    // All side faces are visible, so the silhouette edges get no points and the
                    // bottom line is the whole visible rim. Only the body outline is filled.
                    WireframeLine wframeLeft = new WireframeLine(edgeLeftName, null, null
                           , EdgeVisibleCanvas, EdgeInvisibleCanvas
                           , baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                    WireframeLine wframeRight = new WireframeLine(edgeRightName, null, null
                           , EdgeVisibleCanvas, EdgeInvisibleCanvas
                           , baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                    PointCollection visiblePointsBottmPC = ConvertPoint3DListToPointCollection(visiblePoints, false);
                    WireframeLine wframeBottom = new WireframeLine(meshBottomName, visiblePointsBottmPC, null, EdgeVisibleCanvas
                           , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush, new Point3DCollection(visiblePoints));
                    wframes.Add(wframeLeft);
                    wframes.Add(wframeRight);
                    wframes.Add(wframeBottom);
                    pointsForBody.AddRange(visiblePoints);
                }
                //部分可视 
                else
                {
                    // Partial visibility: the side edges run from the apex to each end of the
                    // visible arc.
                    Point3D linel = visiblePoints.Last();
                    Point3D liner = visiblePoints.First();
                    Point3D linec = GetTopPoints();
                    List<Point3D> linelp = new List<Point3D> { linec, linel };
                    List<Point3D> linerp = new List<Point3D> { linec, liner };
                    PointCollection linelpc = ConvertPoint3DListToPointCollection(linelp, false);
                    PointCollection linerpc = ConvertPoint3DListToPointCollection(linerp, false);
                    WireframeLine wframeLeft = new WireframeLine(edgeLeftName, linelpc, null, EdgeVisibleCanvas
                           , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                    WireframeLine wframeRight = new WireframeLine(edgeRightName, linerpc, null, EdgeVisibleCanvas
                           , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                    PointCollection visiblePointsBottmPC = null;
                    PointCollection bottomVisiblePointsPC = ConvertPoint3DListToPointCollection(visiblePoints, false);
                    // If part of the base is hidden, the rim points outside the visible side arc
                    // are rebuilt and passed as the line's second collection. Otherwise the
                    // visible base arc becomes both the bottom line and the bottom outline.
                    if (invisiblePointsBottom.Count > 0)
                    {
                        invisiblePointsBottom = GetBottomInvisiblePointsByVisiblePoints(visiblePoints);
                        visiblePointsBottmPC = ConvertPoint3DListToPointCollection(new List<Point3D>(invisiblePointsBottom), false);
                    }
                    else
                    {
                        bottomVisiblePointsPC = ConvertPoint3DListToPointCollection(visiblePointsBottom, false);
                        pointsForBottom.AddRange(visiblePointsBottom);
                    }
                    WireframeLine wframeBottom = new WireframeLine(meshBottomName, bottomVisiblePointsPC, visiblePointsBottmPC, EdgeVisibleCanvas
                           , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                    wframes.Add(wframeLeft);
                    wframes.Add(wframeRight);
                    wframes.Add(wframeBottom);

                    // Body outline runs apex, visible arc, apex, which gives a closed polygon.
                    pointsForBody.Add(linec);
                    pointsForBody.AddRange(visiblePoints);
                    pointsForBody.Add(linec);
                }
            }
            //全看不见
            else
            {
                // No side face is visible, so the base outline is the whole rim with the centre
                // removed.
                WireframeLine wframeLeft = new WireframeLine(edgeLeftName, null, null, EdgeVisibleCanvas
                       , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                WireframeLine wframeRight = new WireframeLine(edgeRightName, null, null
                           , EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                List<Point3D> totalPoints = new List<Point3D>(_meshGeometry[meshBottomName].Positions);
                totalPoints.RemoveAt(0);
                PointCollection pctotal = ConvertPoint3DListToPointCollection(totalPoints, false);
                WireframeLine wframeBottom = new WireframeLine(meshBottomName, pctotal, null, EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness, baseData.CtrlWireframeBrush);
                wframes.Add(wframeLeft);
                wframes.Add(wframeRight);
                wframes.Add(wframeBottom);

                pointsForBottom.AddRange(totalPoints);
            }
            //对当前激活的线条进行管理
            foreach (var curLine in baseData.WireframeLines)
            {
                foreach (var op in wframes)
                {
                    if (op.WireframeName == curLine.WireframeName)
                    {
                        op.SetWireframeThickness(curLine.WireframeThickness);
                        op.SetWireframeColor(curLine.WireframeBrush, true);
                        break;
                    } 
                }
                curLine.RemoveLine();
            }
            baseData.WireframeLines = wframes;
            List<SurfaceInfo> sInfos = new List<SurfaceInfo>();
            // Only non-empty outlines become surfaces. The three cases give one or two entries.
            if (pointsForBody.Count > 0)
            {
                PointCollection bodypPoints = ConvertPoint3DListToPointCollection(pointsForBody, false);
                Model3D to3DModel = GetModel3DByName(meshBodyName);
                SurfaceInfo sInfo1 = new SurfaceInfo(meshBodyName, bodypPoints, EdgeVisibleCanvas, true, to3DModel);
                sInfos.Add(sInfo1);
            }
            if (pointsForBottom.Count > 0)
            {
                PointCollection bottompPoints = ConvertPoint3DListToPointCollection(pointsForBottom, false);
                Model3D to3DModel = GetModel3DByName(meshBottomName);
                SurfaceInfo sInfo2 = new SurfaceInfo(meshBottomName, bottompPoints, EdgeVisibleCanvas, true, to3DModel);
                sInfos.Add(sInfo2);
            }

            baseData.SurfaceInfos = sInfos;
        }

        /// <summary>
        /// Returns the rim points strictly between the end and the start of the visible arc, going
        /// forward and wrapping past the end of the list. Example: with visible first 10 and last
        /// 25 of 33, the result is 26..32 then 0..9; with first 28 and last 5, it is 6..27.
        /// </summary>
        private List<Point3D>  GetBottomInvisiblePointsByVisiblePoints(List<Point3D> visiblePoints)
        {
            List<Point3D> tempList = new List<Point3D>();
            List<Point3D> points = new List<Point3D>(_meshGeometry[meshBottomName].Positions);
            points.RemoveAt(0);
            int startIndex = points.IndexOf(visiblePoints.First());
            int endIndex = points.IndexOf(visiblePoints.Last());
            if (startIndex > endIndex)
            {
                for (int i = endIndex + 1; i < startIndex; i++)
                {
                    tempList.Add(points[i]);
                }
            }
            else
            {
                for (int i = endIndex + 1; i < points.Count; i++)
                {
                    tempList.Add(points[i]);
                }
                for (int i = 0; i < startIndex; i++)
                {
                    tempList.Add(points[i]);
                }
            }
            return tempList;
        }

        /// <summary>
        /// 计算底部可视，不可视点的集合
        /// </summary>
        /// <returns></returns>
        private Tuple<List<Point3D>, List<Point3D>> GetAllBottomVisibleInvisilbePoints()
        {
            // For each base fan triangle (0, i, i+1), the corners are transformed by the model
            // transform and the face normal is taken from (p2−p1)×(p0−p1). A negative dot product
            // with the default look direction marks the triangle as visible.
            List<Point3D> pointList = new List<Point3D>(_meshGeometry[meshBottomName].Positions);
            Point3D centerPoint = pointList.First();
            Int32Collection triIndexs = _meshGeometry[meshBottomName].TriangleIndices;
            Matrix3D m3d = Transform.Value;

            List<Point3D> invisiblePoints = new List<Point3D>();
            List<int> visiblePoints = new List<int>();
            for (int i = 0; i < triIndexs.Count; i += 3)
            {
                Point3D picked0 = pointList[triIndexs[i]];
                Point3D picked1 = pointList[triIndexs[i + 1]];
                Point3D picked2 = pointList[triIndexs[i + 2]];
                Point3D t2dP0 = picked0 * Transform.Value;
                Point3D t2dP1 = picked1 * Transform.Value;
                Point3D t2dP2 = picked2 * Transform.Value;

                Vector3D crossVector = Vector3D.CrossProduct(t2dP2 - t2dP1, t2dP0 - t2dP1);
                double dot = Vector3D.DotProduct(crossVector, BaseGeometry3DSetting.DefaultLookDir);
                if (dot < 0)
                {
                    // Records the triangle's first rim index. When the last triangle is visible it
                    // also records the closing rim index.
                    int usefulIndex = triIndexs[i + 1];
                    visiblePoints.Add(usefulIndex);

                    //这边检查下是否是结尾三角形
                    if (i + 3 >= triIndexs.Count)
                    {
                        //结尾再把最后一个点给加进来
                        visiblePoints.Add(triIndexs[i + 2]);
                    }
                }
            }
            //会有一个BUG 那就是全都可见的情况下
            //这个检查项目中第一可见点位置
            int checkVisiblePointsBreask = -1;
            // Finds the first jump in the index run, so an arc that wraps past index 0 can be
            // reordered into one contiguous run. Example: [1,2,3,30,31,32,33] breaks at 30 and
            // becomes 30..33 then 1..3.
            for (int i = 0; i < visiblePoints.Count - 1; i++)
            {
                if (visiblePoints[i + 1] - visiblePoints[i] > 1)
                {
                    checkVisiblePointsBreask = i + 1;
                    break;
                }
            }
            List<Point3D> visiblePointsReal = new List<Point3D>();
            if (checkVisiblePointsBreask != -1)
            {
                for (int i = checkVisiblePointsBreask; i < visiblePoints.Count; i++)
                {
                    visiblePointsReal.Add(pointList[visiblePoints[i]]);
                }
            }
            else
            {
                // No jump means the run is already contiguous, and the order is kept.
                checkVisiblePointsBreask = visiblePoints.Count;
            }
            for (int i = 0; i < checkVisiblePointsBreask; i++)
            {
                visiblePointsReal.Add(pointList[visiblePoints[i]]);
            }
            // Every rim position not in the visible arc is hidden. The fan centre is excluded by
            // value.
            foreach (var point in pointList)
            {
                if (!visiblePointsReal.Contains(point) && point != centerPoint)
                    invisiblePoints.Add(point);
            }

            return new Tuple<List<Point3D>, List<Point3D>>(visiblePointsReal, invisiblePoints);
        }

        /// <summary>
        /// 计算在3DModel上的所有可见的面的点集合
        /// </summary>
        /// <returns></returns>
        private List<Point3D> CalculateAllBodyVisiblePoints()
        {
            // Runs the same front-face test as the base but on the side slices. Each visible slice
            // maps to the base index of its first rim point; exact IndexOf works because both
            // meshes compute those points from the same expression.
            List<MeshGeometry3D> meshGeometrys = GetMeshBodys();

            Point3DCollection bottomPoints = _meshGeometry[meshBottomName].Positions;
            List<int> allVisiblePointsIndex = new List<int>();
            Matrix3D matrix3D = Transform.Value;
            foreach (MeshGeometry3D body in meshGeometrys)
            {
                //计算当前三角形和视口方向的点积
                Point3D point1 = body.Positions[0] * matrix3D;
                Point3D point2 = body.Positions[1] * matrix3D;
                Point3D point3 = body.Positions[2] * matrix3D;
                // Slice i's first rim point is base position i+1, since base index 0 is the
                // centre.
                int index = bottomPoints.IndexOf(body.Positions[1]);
                //计算向量(点1-点2),(点3-点2)的正交向量
                Vector3D crossVector = Vector3D.CrossProduct(point1 - point2, point3 - point2);
                //计算这个向量和已知视点的向量运算
                double dot = Vector3D.DotProduct(crossVector, BaseGeometry3DSetting.DefaultLookDir);
                //负数表示在视野方向内
                if (dot < 0)
                {
                    //添加最下面那个点
                    allVisiblePointsIndex.Add(index);
                    //再添加下一个点
                    if (body == meshGeometrys.Last())
                    {
                        int index2 = bottomPoints.IndexOf(body.Positions[2]);
                        allVisiblePointsIndex.Add(index2);
                    }
                }
            }
            //会有一个BUG 那就是全都可见的情况下
            //这个检查项目中第一可见点位置
            int checkVisiblePointsBreask = -1;
            // Same reordering as for the base. Example: visible slices 0..5 and 27..31 give [1..6,
            // 28..33], which is reordered to 28..33 then 1..6.
            for (int i = 0; i < allVisiblePointsIndex.Count - 1; i++)
            {
                if (allVisiblePointsIndex[i + 1] - allVisiblePointsIndex[i] > 1)
                {
                    checkVisiblePointsBreask = i + 1;
                    break;
                }
            }
            List<Point3D> visiblePointsReal = new List<Point3D>();
            if (checkVisiblePointsBreask != -1)
            {
                for (int i = checkVisiblePointsBreask; i < allVisiblePointsIndex.Count; i++)
                {
                    visiblePointsReal.Add(bottomPoints[allVisiblePointsIndex[i]]);
                }
            }
            else
            {
                // With every slice visible the count is xDiv+1, the base position count minus one.
                // That equality is what BuildEdges tests.
                checkVisiblePointsBreask = allVisiblePointsIndex.Count;
            }
            for (int i = 0; i < checkVisiblePointsBreask; i++)
            {
                visiblePointsReal.Add(bottomPoints[allVisiblePointsIndex[i]]);
            }

            return visiblePointsReal;
        }

        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            // Cleared every time; surface wireframes are only added back when iExpandType is
            // non-zero.
            ModelWireframes.Clear();
            //计算真实的弧度
            double radiansRange = MathUtils.DegreesToRadians(360);

            // 计算每一个三角形占据弧度
            double partiGapRadians = radiansRange / _iXDiv;

            // Each slice is its own mesh, so each can carry its own hinge rotation while the cone
            // unfolds.
            Dictionary<string, MeshGeometry3D> meshBodysGeometry = new Dictionary<string, MeshGeometry3D>();
            //顶部的点
            Point3D pointPosTop = GetPosition(0, _dMaxY);

            for (int i = 0; i < _iXDiv; i++)
            {
                MeshGeometry3D body = new MeshGeometry3D();

                // 顶点和底圆上相邻两个弧度的点形成一个三角形
                double radians1 = i * partiGapRadians;
                double radians2 = (i + 1) * partiGapRadians;

                //形成一个圆锥后三个点位置
                body.Positions.Add(pointPosTop);
                // Neighbouring slices compute their shared rim point from the same product,
                // i*partiGapRadians. The two copies are bit-identical, which the exact comparisons
                // elsewhere depend on.
                body.Positions.Add(GetPosition(radians1, _dMinY));
                body.Positions.Add(GetPosition(radians2, _dMinY));

                //三角形的绘制顺序
                body.TriangleIndices.Add(0);
                body.TriangleIndices.Add(1);
                body.TriangleIndices.Add(2);

                string bodyName = meshBodyName + "_" + i.ToString();
                body.Freeze();
                if (iExpandType != 0)
                {
                    bool bvl = false;
                    bool bsl = false;
                    // Each slice gets its rim segment. Slice 0 also gets the apex edge at its
                    // first rim point and the last slice the apex edge at its second, the two
                    // edges that meet at angle 0 on the closed cone.
                    if (i == 0 || i == _iXDiv-1)
                    {
                        bvl = true;
                        if (i == 0)
                        {
                            bsl = true;
                        }
                        else
                        {
                            bsl = false;
                        }
                    }
                    List<Polyline3D> wframes = GetConeSurfaceWireframes(body, bvl, bsl);
                    ModelWireframes.Add(bodyName, wframes);
                }
                
                meshBodysGeometry.Add(bodyName, body);
            }
            MeshGeometry3D bottomCone = new MeshGeometry3D();
            Point3D centerBottomCone = new Point3D(0, _dMinY, 0);
            bottomCone.Positions.Add(centerBottomCone);
            bottomCenter = centerBottomCone;
            // xDiv+1 rim points, where the last repeats the start angle at 2π. Example: 32
            // divisions give 34 positions and 96 fan indices.
            for (int i = 0; i <= _iXDiv; i++)
            {
                double radians = i * partiGapRadians;
                bottomCone.Positions.Add(GetPosition(radians, _dMinY));
            }
            //和前面的绘制方法差不多，只是需要加上底部圆心，所以此时的0是中心
            for (int i = 1; i <= _iXDiv; i++)
            {
                bottomCone.TriangleIndices.Add(0);
                bottomCone.TriangleIndices.Add(i);
                bottomCone.TriangleIndices.Add(i + 1);
            }
            bottomCone.Freeze();
            if (iExpandType != 0)
            {
                List<Polyline3D> wframes = GetConeSurfaceWireframes(bottomCone, centerBottomCone);
                ModelWireframes.Add(meshBottomName, wframes);
            }
            
            meshBodysGeometry.Add(meshBottomName, bottomCone);

            return meshBodysGeometry;
        }

        public override void GetCurrentModelAngle(out double dAngleX, out double dAngleY, out double dAngleZ
         , out double dAngleXY, out double dAngleXZ, out double dAngleYZ
         , out Vector3D axisProjectY, out Vector3D axisProjectX, out Vector3D axisProjectNegZ)

        {
            // The visual parent must be a Viewport3DVisual; otherwise viewport is null and reading
            // its camera throws.
            DependencyObject node = this;
            DependencyObject parent = VisualTreeHelper.GetParent(node);
            Viewport3DVisual viewport = parent as Viewport3DVisual;
            Matrix3D camMatrix = viewport.Camera.Transform.Value;

            Point3D p11 = new Point3D(0, _dMaxY, 0);
            Point3D p21 = new Point3D(0, 0, _dMinX);
            Point3D p23 = new Point3D(_dMaxX, 0, 0);
            // The apex, a rim point on −Z and a rim point on +X are carried through the camera
            // transform. The apex vector is then measured against the fixed axes.
            Point3D pt211 = p11 * camMatrix;
            Point3D pt23 = p23 * camMatrix;
            Point3D pt21 = p21 * camMatrix;

            Point3D pt213 = camMatrix.Transform(pt21);

            Vector3D pt2 = new Vector3D(pt211.X, pt211.Y, pt211.Z);
            //顶点与各轴的夹角
            dAngleX = Vector3D.AngleBetween(pt2, BaseGeometry3DSetting.xAxis);
            dAngleY = Vector3D.AngleBetween(pt2, BaseGeometry3DSetting.yAxis);
            dAngleZ = Vector3D.AngleBetween(pt2, BaseGeometry3DSetting.zAxis);
            // Angle between the vector and its projection onto each coordinate plane. Example:
            // (1,0,1) against its XY projection (1,0,0) gives 45°.
            dAngleXY = Vector3D.AngleBetween(pt2, new Vector3D(pt2.X, pt2.Y, 0));
            dAngleXZ = Vector3D.AngleBetween(pt2, new Vector3D(pt2.X, 0, pt2.Z));
            dAngleYZ = Vector3D.AngleBetween(pt2, new Vector3D(0, pt2.Y, pt2.Z));

            axisProjectY = pt2;
            axisProjectX = new Vector3D(pt23.X, pt23.Y, pt23.Z);
            axisProjectNegZ = new Vector3D(pt21.X, pt21.Y, pt21.Z);
            // The three reported axis projections are normalized; the angles above were taken
            // before normalizing.
            axisProjectX.Normalize();
            axisProjectY.Normalize();
            axisProjectNegZ.Normalize();
        }

        /// <summary>
        /// 旧版
        /// </summary>
        /// <param name="iExpandType"></param>
        /// <returns></returns>
        private Dictionary<string, MeshGeometry3D> Tessellatenew(int iExpandType = 0)
        {
            // Builds the side as one grid mesh and the base as a fan, both with normals and
            // texture coordinates.
            int divX = _iXDiv;
            int divY = _iYDiv;

            double degreeTRange = MathUtils.DegreesToRadians(360);
            double minY = _dMinY;
            double maxY = _dMaxY;

            double tUnitStep = degreeTRange / divX;
            double yUnitStep = (maxY - minY) / divY;

            //t为xz平面投影和x轴上的夹角。  y为结果底圆在Y轴上切割的高度
            Dictionary<string, MeshGeometry3D> meshBodysGeometry = new Dictionary<string, MeshGeometry3D>();
            MeshGeometry3D body = new MeshGeometry3D();

            // (divY+1) rings of (divX+1) points each. Example: 32×32 gives 1089 positions.
            for (int i = 0; i <= divY; i++)
            {
                double y = minY + i * yUnitStep;
                for (int j = 0; j <= divX; j++)
                {
                    //计算每一个点的角度，y轴是锥体切割高度
                    double t = j * tUnitStep;
                    body.Positions.Add(GetPosition(t, y));
                    body.Normals.Add(GetNormal(t, y));
                    body.TextureCoordinates.Add(GetTextureCoordinate(t, y));
                }
            }
            for (int i = 0; i < divY; i++)
            {
                for (int j = 0; j < divX; j++)
                {
                    int n0 = j;
                    int n1 = j + 1;
                    // Start offsets of the current ring and the next one in the flat position
                    // list.
                    int temp0 = i * (divX + 1);
                    int temp1 = (i + 1) * (divX + 1);
                    // Two triangles per grid cell, so 32×32 cells give 2048 triangles.
                    body.TriangleIndices.Add(n0 + temp0);
                    body.TriangleIndices.Add(n0 + temp1);
                    body.TriangleIndices.Add(n1 + temp0);

                    body.TriangleIndices.Add(n1 + temp0);
                    body.TriangleIndices.Add(n0 + temp1);
                    body.TriangleIndices.Add(n1 + temp1);
                }
            }
            meshBodysGeometry.Add(meshBodyName, body);
            MeshGeometry3D allBottom = new MeshGeometry3D();

            //底部中心点
            Point3D bottomCenter1 = new Point3D(0, minY, 0);
            //底部插入中心点
            allBottom.Positions.Add(bottomCenter1);
            // Every base vertex gets a straight-down normal, because the disc is flat.
            allBottom.Normals.Add(new Vector3D(0, -1, 0));
            allBottom.TextureCoordinates.Add(new Point(0, 0.9));
            bottomCenter = bottomCenter1;
            for (int i = 0; i <= divX; i++)
            {
                double t = i * tUnitStep;
                //底部边缘点位置
                Point3D pBottomCenter = GetPosition(t, minY);
                allBottom.Positions.Add(pBottomCenter);
                allBottom.Normals.Add(new Vector3D(0, -1, 0));
                allBottom.TextureCoordinates.Add(GetTextureCoordinate(t, minY));
            }
            //绘制顺序，从中心点0开始绘制
            for (int i = 0; i <= divX; i++)
            {
                allBottom.TriangleIndices.Add(0);
                allBottom.TriangleIndices.Add(i);
                allBottom.TriangleIndices.Add(i + 1);
            }
            meshBodysGeometry.Add(meshBottomName, allBottom);
            body.Freeze();
            allBottom.Freeze();
            return meshBodysGeometry;
        }
        #endregion

        #region tools
        /// <summary>
        /// 获取圆锥的顶点
        /// </summary>
        /// <returns></returns>
        private Point3D GetTopPoints()
        {
            // At the apex height GetPosition's radius is zero, so the result is (0, _dMaxY, 0) for
            // any angle.
            return GetPosition(0, _dMaxY);
        }

        private Vector3D GetTopNormal()
        {
            return GetNormal(0, _dMaxY);
        }

        /// <summary>
        /// 获取底部平面边缘的点集合，缺少底部中心
        /// </summary>
        /// <returns></returns>
        private List<Point3D> GetBottomEdgePoints()
        {
            // Gathers rim points from the side slices in slice order and keeps each first
            // occurrence. The result starts at angle 0 and runs by increasing angle. Points at
            // other heights are skipped by the Y test.
            List<Point3D> edgePoints = new List<Point3D>();
            List<MeshGeometry3D> listBodys = GetMeshBodys();
            Point3D centerPoint = new Point3D(0, _dMinY, 0);

            foreach (MeshGeometry3D mesh3D in listBodys)
            {
                foreach (Point3D point in mesh3D.Positions)
                {
                    if (!point.Equals(centerPoint) && point.Y == _dMinY && !edgePoints.Contains(point))
                    {
                        edgePoints.Add(point);
                    }
                }
            }

            return edgePoints;
        }

        /// <summary>
        /// 获取锥体侧面
        /// </summary>
        /// <returns></returns>
        private List<MeshGeometry3D> GetMeshBodys()
        {
            // Collected in the order the dictionary enumerates its entries. Other methods treat
            // that order as slice order through First, Last and index access.
            List<MeshGeometry3D> bodyList = new List<MeshGeometry3D>();
            foreach (var pair in _meshGeometry)
            {
                if (pair.Key.StartsWith(meshBodyName))
                {
                    bodyList.Add(pair.Value);
                }
            }
            return bodyList;
        }

        /// <summary>
        /// 获取底部所有面法线
        /// </summary>
        /// <returns></returns>
        private List<Vector3D> GetBottomNormals()
        {
            // Collects the distinct normals stored at rim positions of the side meshes, looking
            // each position up by its first index in that mesh.
            List<Vector3D> normals = new List<Vector3D>();
            List<Point3D> points = new List<Point3D>();
            List<MeshGeometry3D> listBodys = GetMeshBodys();
            Point3D centerPoint = new Point3D(0, _dMinY, 0);

            foreach (MeshGeometry3D mesh3D in listBodys)
            {
                foreach (Point3D point in mesh3D.Positions)
                {
                    if (!point.Equals(centerPoint) && point.Y == _dMinY)
                    {
                        int index = mesh3D.Positions.IndexOf(point);
                        if (!normals.Contains(mesh3D.Normals[index]))
                        {
                            normals.Add(mesh3D.Normals[index]);
                        }
                    }
                }
            }

            return normals;
        }


        #endregion

        #region 支持solidMore展开的私有函数

        //初始化支持expand 1的动画
        //此时锥体动画分为三部分，左边、右边和底面
        private void CreateModel_ExpandType_01()
        {
            //当前Model3d，直接整个添加进来 
            Model3DGroup bodyModel = new Model3DGroup();
            // Each slice gets its own group, with the geometry first and then its wireframe lines.
            // GetBody2DPoints depends on the geometry being Children[0].
            foreach (var model3d in AllModel3D)
            {
                if (model3d.Key.StartsWith(meshBodyName))
                {
                    Model3DGroup bodyGroup = new Model3DGroup();
                    bodyGroup.Children.Add(model3d.Value);
                    if (ModelWireframes.ContainsKey(model3d.Key))
                    {
                        foreach (var l3d in ModelWireframes[model3d.Key])
                        {
                            bodyGroup.Children.Add(l3d.Model3D);
                        }
                    }
                    bodyModel.Children.Add(bodyGroup);
                }
            }
            bodyModelGroup = bodyModel;
            Model3DGroup bottomModel = new Model3DGroup();
            // The base and its rim wireframe share one group, so a single rotation moves both.
            bottomModel.Children.Add(AllModel3D[meshBottomName]);
            if (ModelWireframes.ContainsKey(meshBottomName))
            {
                foreach (var l3d in ModelWireframes[meshBottomName])
                {
                    bottomModel.Children.Add(l3d.Model3D);
                }
            }
            bottomModelGroup = bottomModel;
            _content.Children.Add(bodyModel);
            _content.Children.Add(bottomModel);

            //bodyModel为所有body,并且将每一条线画上去
            //bottomModel为底部,并且将每一条线画上去
            //算出每一个线和平面的旋转角度，开始初始化安装动画的几个操作
            List<AnimationInfo> bodyAnimation = new List<AnimationInfo>();
            List<AnimationInfo> bodyAnimation_left = new List<AnimationInfo>();
            List<AnimationInfo> bodyAnimation_right = new List<AnimationInfo>();
            //假定三角形面片有一个点共面，那么中间的面片就能找到这个点，并分割开左右
            int iCount = bodyModel.Children.Count / 2;
            Point3D middlePop = new Point3D(_dMinX, _dMinY, 0);
            double dAngleBottom = 0;

            Model3DGroup middle = bodyModel.Children[iCount] as Model3DGroup;
            Vector3D vctMiddle = new Vector3D(0, 0, 1);
            // This branch is taken only when the number of side triangles is odd. For example,
            // with 33 triangles iCount is 16 and the middle triangle is taken from index 16.
            if (iCount * 2 < bodyModel.Children.Count)
            {
                middle = bodyModel.Children[iCount] as Model3DGroup;
            }
            GeometryModel3D mg3d = middle.Children[0] as GeometryModel3D;
            Point3DCollection lpc = (mg3d.Geometry as MeshGeometry3D).Positions;
            if (iCount * 2 < bodyModel.Children.Count)
            {
                // Odd count: the base hinges on the midpoint of the middle slice's rim edge, along
                // that rim chord. The angle is the one between the vectors to the axis top and to
                // the base centre, minus 180. Example: a height equal to the midpoint's distance
                // from the axis gives 45 − 180 = −135°.
                middlePop = new Point3D((lpc[1].X + lpc[2].X) / 2, (lpc[1].Y + lpc[2].Y) / 2, (lpc[1].Z + lpc[2].Z) / 2);
                Vector3D vcMiddlePopToMax = new Point3D(0, _dMaxY, 0) - middlePop;
                Vector3D vcMiddlePopToMin = new Point3D(0, _dMinY, 0) - middlePop;
                dAngleBottom = Vector3D.AngleBetween(vcMiddlePopToMax, vcMiddlePopToMin) - 180;
                vctMiddle = lpc[1] - lpc[2];
            }
            else
            {
                // Even count: the second rim point of slice iCount is the hinge point, and the
                // hinge direction stays the Z axis.
                middlePop = lpc[2];
                Vector3D vcMiddlePopToMax = new Point3D(0, _dMaxY, 0) - lpc[2];
                Vector3D vcMiddlePopToMin = new Point3D(0, _dMinY, 0) - lpc[2];
                dAngleBottom = Vector3D.AngleBetween(vcMiddlePopToMax, vcMiddlePopToMin) - 180;
            }


            //先取得左边的子模型
            //然后取得右边的子模型
            List<Model3D> childModels2Left = new List<Model3D>();
            List<Model3D> childModels2Right = new List<Model3D>();
            // The left side is slices 0..iCount−1. The right side starts after the middle slice
            // when the count is odd, so that slice never rotates, and at iCount when it is even.
            childModels2Left.AddRange(bodyModel.Children.TakeWhile((n, index) => index < iCount));
            if (bodyModel.Children.Count % 2 != 0)
            {
                childModels2Right.AddRange(bodyModel.Children.SkipWhile((n, index) => index <= iCount));
            }
            else
            {
                childModels2Right.AddRange(bodyModel.Children.SkipWhile((n, index) => index < iCount));
            }
            // Reversed so that both lists run from the slice farthest from the middle toward it,
            // which the accumulation loops below rely on.
            childModels2Right.Reverse();

            // One hinge angle, the angle between adjacent face normals, is applied at every joint.
            double rotateY = CalculateRotateAngle();
            foreach (var modelg in childModels2Left)
            {
                Model3DGroup mg = modelg as Model3DGroup;
                GeometryModel3D ggm3d = mg.Children[0] as GeometryModel3D;
                MeshGeometry3D gmg = ggm3d.Geometry as MeshGeometry3D;
                Point3DCollection lp3t = gmg.Positions;
                // A left slice hinges on its edge from the apex to its second rim point, which it
                // shares with the neighbour nearer the middle.
                Point3D pMiddle = new Point3D((lp3t[2].X + lp3t[0].X) / 2, (lp3t[2].Y + lp3t[0].Y) / 2, (lp3t[2].Z + lp3t[0].Z) / 2);
                Point3D p0 = lp3t[2];
                Point3D p1 = lp3t[0];
                int index = childModels2Left.IndexOf(modelg);
                string name = meshBodyName + "left" + index.ToString();
                Vector3D verticle = p0 - p1;
                double rotateYL = rotateY;
                //偶数情况下最后一个面只转一半
                if (iCount * 2 == bodyModel.Children.Count)
                {
                    if (modelg == childModels2Left.Last())
                    {
                        // With an even count the two slices beside the middle each turn by half
                        // the angle, so the flat net stays symmetric about their shared edge.
                        rotateYL = rotateY / 2;
                    }
                }
                AnimationInfo bte = new AnimationInfo(verticle, pMiddle, rotateYL, mg, name, defaultRoatePath);
                //之前添加的面都要跟着当前面一起旋转
                foreach (var ai in bodyAnimation)
                {
                    ai.AddTransform(verticle, pMiddle, rotateYL);
                }
                bodyAnimation.Add(bte);
            }
            foreach (var modelg in childModels2Right)
            {
                Model3DGroup mg = modelg as Model3DGroup;
                GeometryModel3D ggm3d = mg.Children[0] as GeometryModel3D;
                MeshGeometry3D gmg = ggm3d.Geometry as MeshGeometry3D;
                Point3DCollection lp3t = gmg.Positions;
                // A right slice hinges on its edge from the apex to its first rim point, the side
                // facing the middle.
                Point3D pMiddle = new Point3D((lp3t[1].X + lp3t[0].X) / 2, (lp3t[1].Y + lp3t[0].Y) / 2, (lp3t[1].Z + lp3t[0].Z) / 2);
                Point3D p0 = lp3t[1];
                Point3D p1 = lp3t[0];
                int index = childModels2Right.IndexOf(modelg);
                string name = meshBodyName + "right" + index.ToString();
                Vector3D verticle = p1 - p0;
                double rotateYL = rotateY;
                //偶数情况下最后一个面只转一半
                if (iCount * 2 == bodyModel.Children.Count)
                {
                    if (modelg == childModels2Right.Last())
                    {
                        rotateYL = rotateY / 2;
                    }
                }
                AnimationInfo bte = new AnimationInfo(verticle, pMiddle, rotateYL, mg, name, defaultRoatePath);
                foreach (var ai in bodyAnimation_right)
                {
                    // Outer right slices pick up this slice's rotation with the opposite sign.
                    ai.AddTransform(verticle, pMiddle, -rotateYL);
                }
                bodyAnimation_right.Add(bte);
            }

            //底盘动画
            Vector3D verticleBottom = new Vector3D(0, 0, 1);
            Point3D pMiddleBottom = new Point3D(_dMinX, _dMinY, 0);
            Vector3D verticleYZ = new Point3D(0, _dMaxY, 0) - new Point3D(_dMinX, 0, 0);
            Vector3D verticleXZ = new Vector3D(_dMaxX, 0, 0);
            double dAngleYZ = Vector3D.AngleBetween(verticleXZ, verticleYZ) - 180;
            verticleBottom = vctMiddle;
            pMiddleBottom = middlePop;
            dAngleYZ = dAngleBottom;
            // The base swings about the middle-slice hinge by the angle computed above.
            AnimationInfo animationBottom = new AnimationInfo(verticleBottom, pMiddleBottom, dAngleYZ, bottomModel, meshBottomName, defaultRoatePath);
            // Animation order is the base first, then the left side, then the right side.
            animationInfos.Add(animationBottom);
            //添加动画
            animationInfos.AddRange(bodyAnimation);
            animationInfos.AddRange(bodyAnimation_right);
        }

        private List<GeometryModel3D> GetBodyModels()
        {
            // GeometryModel3D entries whose key has the "body" prefix, in dictionary enumeration
            // order.
            List<GeometryModel3D> bodys = new List<GeometryModel3D>();
            foreach (var pair in AllModel3D)
            {
                if (pair.Key.StartsWith(meshBodyName))
                {
                    bodys.Add(pair.Value);
                }
            }
            return bodys;
        }

        private double CalculateRotateAngle()
        {
            // Needs at least two slices. The normals of slices 0 and 1 come from the cross
            // products of their edges.
            List<MeshGeometry3D> bodys = GetMeshBodys();
            Point3DCollection body1Points = bodys[0].Positions;
            Point3DCollection body2Points = bodys[1].Positions;
            //第一个面处理坐标1 2，2 0
            //第二个面处理2 0，1 2
            Vector3D zfront = body1Points[1] - body1Points[2];
            Vector3D yfront = body1Points[0] - body1Points[2];
            Vector3D normalFront = Vector3D.CrossProduct(yfront, zfront);
            Vector3D zback = body2Points[2] - body2Points[1];
            Vector3D yback = body2Points[0] - body2Points[1];
            Vector3D normalBack = Vector3D.CrossProduct(yback, zback);
            double angle = Vector3D.AngleBetween(normalFront, normalBack);
            // Folds the angle to at most 90°, so a flip in normal direction between the two faces
            // does not double the turn.
            if (angle > 90)
            {
                angle = 180 - angle;
            }
            return Math.Abs(angle);
        }

        private List<Polyline3D> GetConeSurfaceWireframes(MeshGeometry3D mesh, bool bVertical, bool bFirst)
        {
            List<Polyline3D> wframes = new List<Polyline3D>();
            Brush color = BaseGeometry3DSetting.DefaultWireframeBrush;
            // Thickness is divided by BaseRatio. Example: a thickness of 2 with a ratio of 4 gives
            // 0.5.
            double size = BaseGeometry3DSetting.DefaultWireframeThick / BaseRatio;

            string edgeName = meshBottomName;
            //依附于left模式
            WireframeLine wLeft = GetWireframeLineByName(edgeLeftName);
            // If a "left" wireframe line already exists, its colour and thickness are reused and
            // the side edge takes its name.
            if (wLeft != null)
            {
                color = wLeft.WireframeBrush;
                size = wLeft.WireframeThickness / BaseRatio;
                edgeName = edgeLeftName;
            }
            // Each slice's rim segment runs from its first rim point to its second and is always
            // named "bottom".
            Polyline3D towPoints = new Polyline3D(meshBottomName, color, size, _visualToScreen, _screenToVisual, mesh.Positions[1], mesh.Positions[2]);
            wframes.Add(towPoints);
            if (bVertical)
            {
                Polyline3D threePoints = new Polyline3D(edgeName, color, size, _visualToScreen, _screenToVisual, mesh.Positions[0], mesh.Positions[1]);
                // The first slice draws its apex edge to rim point 1 and any other slice to rim
                // point 2.
                if (!bFirst)
                {
                    threePoints = new Polyline3D(edgeName, color, size, _visualToScreen, _screenToVisual, mesh.Positions[0], mesh.Positions[2]);
                }
                wframes.Add(threePoints);
            }
            return wframes;
        }

        private List<Polyline3D> GetConeSurfaceWireframes(MeshGeometry3D mesh, Point3D pCenter)
        {
            List<Polyline3D> wframes = new List<Polyline3D>();
            Brush color = BaseGeometry3DSetting.DefaultWireframeBrush;
            double size = BaseGeometry3DSetting.DefaultWireframeThick / BaseRatio;
            // Styling comes from the existing "bottom" line when there is one.
            WireframeLine wbl = GetWireframeLineByName(meshBottomName);
            if (wbl != null)
            {
                color = wbl.WireframeBrush;
                size = wbl.WireframeThickness / BaseRatio;
            }
            Point3DCollection points = new Point3DCollection();
            foreach (var point in mesh.Positions)
            {
                // Keeps the rim in mesh order, without the centre and without exact duplicates, as
                // a single polyline.
                if (pCenter != point && !points.Contains(point))
                {
                    points.Add(point);
                }
            }
            Polyline3D groundPoints = new Polyline3D(meshBottomName, color, size, _visualToScreen, _screenToVisual, points);
            wframes.Add(groundPoints);
            return wframes;
        }
        #endregion
    }
}
