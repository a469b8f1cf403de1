/*
 * Builds and outlines a WPF 3D frustum of a cone whose axis is Y, centred on the origin, with its
 * top rim at +height/2 and its bottom rim at -height/2. The radii and height are stored in
 * baseData.Round, and their setters maintain the X and Y bounds that Tessellate reads, so they
 * must be set after baseData and before CreateModel, as the constructor does. CreateModel splits
 * the shape into named meshes: a top fan, a bottom fan and one quad strip per angular slice. It
 * wraps them in GeometryModel3D objects with brushes from baseData.SurfaceInfos and groups them
 * into Content. BuildEdges later reads the same meshes, tests which triangles face the viewer
 * under the current Transform, and turns the rim arcs and two side lines into WireframeLine and
 * SurfaceInfo objects on the edge canvases. The other two overrides project the rim meshes to
 * measure a 2D offset and a bounding size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using MapGeometry = System.Tuple<System.Windows.Media.Media3D.Point3DCollection, System.Windows.Media.Int32Collection, System.Windows.Media.Int32Collection>;
using Point3DCollection = System.Windows.Media.Media3D.Point3DCollection;
using Int32Collection = System.Windows.Media.Int32Collection;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Concurrent;
using MappingTable = System.Collections.Generic.Dictionary<System.Windows.Media.Media3D.MeshGeometry3D, System.Collections.Generic.List<int>>;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 圆台(非棱台）。 点连接顺序必须为逆时针，所有Z值都为0
    /// </summary>
    public class Round3D : BaseModel3D
    {
        #region 固有属性

        /// <summary>
        /// 上半径
        /// </summary>
        public double RoundUpRadius
        {
            get
            {
                // While no RoundData is attached, the getter reports the default radius, so an
                // instance built by the parameterless constructor still reads a value.
                if (baseData != null && baseData.Round != null)
                {
                    return baseData.Round.RoundUpRadius;
                }
                return _dDefaultRadius;
            }
            set
            {
                if (baseData != null && baseData.Round != null)
                {
                    baseData.Round.RoundUpRadius = value;
                    // The X bounds follow the larger radius. They change only when the new upper
                    // radius exceeds the stored lower one: up 3 with down 2 gives -3..3, while up
                    // 1 with down 2 leaves whatever the lower radius set.
                    if (baseData.Round.RoundUpRadius > baseData.Round.RoundDownRadius)
                    {
                        _dMinX = -value;
                        _dMaxX = value;
                    }
                }
                else
                {
                    // Without RoundData the value is discarded and the X bounds reset to the
                    // default radius, giving -1..1.
                    _dMinX = -_dDefaultRadius;
                    _dMaxX = _dDefaultRadius;
                }
            }
        }
        /// <summary>
        /// Lower radius, the radius of the bottom rim at _dMinY. It mirrors RoundUpRadius: it
        /// stores into baseData.Round and sets the X bounds only when it is the larger of the two
        /// radii.
        /// </summary>
        public double RoundDownRadius
        {
            get
            {
                if (baseData != null && baseData.Round != null)
                {
                    return baseData.Round.RoundDownRadius;
                }
                return _dDefaultRadius;
            }
            set
            {
                if (baseData != null && baseData.Round != null)
                {
                    baseData.Round.RoundDownRadius = value;
                    // When the two radii are equal, neither setter's comparison is true, so the X
                    // bounds keep their previous values.
                    if (baseData.Round.RoundDownRadius > baseData.Round.RoundUpRadius)
                    {
                        _dMinX = -value;
                        _dMaxX = value;
                    }
                }
                else
                {
                    _dMinX = -_dDefaultRadius;
                    _dMaxX = _dDefaultRadius;
                }
            }
        }

        /// <summary>
        /// 圆台高
        /// </summary>
        public double RoundHeight
        {
            get
            {
                // Falls back to the default height when no RoundData is attached.
                if (baseData != null && baseData.Round != null)
                {
                    return baseData.Round.RoundHeight;
                }
                return _dDefaultHeight;
            }
            set
            {
                if (baseData != null && baseData.Round != null)
                {
                    // The solid is centred vertically. Height 4 gives Y bounds -2 and 2, which
                    // Tessellate uses as the bottom and top planes.
                    baseData.Round.RoundHeight = value;
                    _dMinY = -value / 2;
                    _dMaxY = value / 2;
                }
                else
                {
                    // Without RoundData the Y bounds use the default height, giving -0.5..0.5.
                    _dMinY = -_dDefaultHeight / 2;
                    _dMaxY = _dDefaultHeight / 2;
                }
            }
        }
        #endregion

        #region 成员变量

        /// <summary>
        /// 默认圆台底半径
        /// </summary>
        private double _dDefaultRadius = 1;
        /// <summary>
        /// 默认圆台高度
        /// </summary>
        private double _dDefaultHeight = 1;

        /// <summary>
        /// Upper Y bound, the plane of the top cap. The RoundHeight setter sets it to half the
        /// height; the lower bound is set to minus that value.
        /// </summary>
        private double _dMaxY;
        /// <summary>
        /// 最小左右部分长度
        /// </summary>
        private double _dMinX;
        /// <summary>
        /// 最大左右最大长度
        /// </summary>
        private double _dMaxX;
        /// <summary>
        /// Y方向下限
        /// </summary>
        private double _dMinY = 0;
        /// <summary>
        /// 横向切割刻数
        /// </summary>
        private int _iXDiv = 31;
        /// <summary>
        /// 竖向切割刻数
        /// </summary>
        private int _iYDiv = 31;

        /// <summary>
        /// 圆台顶的名字
        /// </summary>
        private string szTopName = "top";
        /// <summary>
        /// 圆台主体的名字
        /// </summary>
        private string szBodyName = "body";
        /// <summary>
        /// 圆台底的名字
        /// </summary>
        private string szBottomName = "bottom";
        /// <summary>
        /// 左投影边线的名字
        /// </summary>
        private string szEdgeLeft = "left";
        /// <summary>
        /// 右投影边线的名字
        /// </summary>
        private string szEdgeRight = "right";

        /// <summary>
        /// 顶点中心点
        /// </summary>
        private Point3D TopCenterPoint3D;
        /// <summary>
        /// 底部中心点
        /// </summary>
        private Point3D BottomCenterPoint3D;
        #endregion

        #region 函数
        /// <summary>
        /// 构造
        /// </summary>
        public Round3D()
        {

        }
        /// <summary>
        /// bData is passed by ref, so a caller that passes null receives the BaseModelData created
        /// here. An existing one gets a RoundData if it lacks one, and its ConeCylinder data is
        /// then cleared. The order matters: baseData is assigned before the radius and height
        /// setters, which would otherwise store nothing, and CreateModel runs last, once the bounds
        /// are in place.
        /// </summary>
        public Round3D(double dUpRadius, double dDownRadius, double dHeight, ref BaseModelData bData, int xDiv, int yDiv, double dRatio, int iExpandType = 0)
        {
            if (bData == null)
            {
                bData = new BaseModelData();
                bData.Round = new RoundData();
            }
            else
            {
                if (bData.Round == null)
                {
                    bData.Round = new RoundData();
                    bData.ConeCylinder = null;
                }
            }
            // must be odd
            if (xDiv % 2 == 0)
            {
                xDiv++;
            }
            if (yDiv % 2 == 0)
            {
                yDiv++;
            }
            // Division counts are first forced odd and then replace the default of 31 only when
            // larger: xDiv 20 becomes 21 and 31 is kept, while xDiv 40 becomes 41 and is used. The
            // counts in effect are written back into bData.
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
            BaseRatio = dRatio;
            baseData = bData;
            // The lower radius is set before the upper one. Each setter compares against the other
            // radius as it is currently stored in baseData.Round, so the X bounds end up
            // reflecting whichever radius is larger.
            RoundDownRadius = dDownRadius;
            RoundUpRadius = dUpRadius;
            RoundHeight = dHeight;
            CreateModel(iExpandType);
        }
        /// <summary>
        /// 修改小圆台的上半径
        /// </summary>
        /// <param name="dUpRadius"></param>
        public void ChangeUpRadius(double dUpRadius)
        {
            // An unchanged radius skips the rebuild. Otherwise the meshes and Content are rebuilt
            // with the default expand type 0.
            if (dUpRadius == RoundUpRadius)
            {
                return;
            }
            RoundUpRadius = dUpRadius;
            CreateModel();
        }

        #region 实现接口函数

        /// <summary>
        /// 创建模型
        /// </summary>
        /// <param name="iExpandType">扩展类型 0：无</param>
        public override void CreateModel(int iExpandType = 0)
        {
            // The named meshes are kept in _meshGeometry because BuildEdges, Get3DProejctXYOffset
            // and GetModel3DPacked2DSize look them up later by the same keys.
            _meshGeometry = Tessellate(iExpandType);

            AllModel3D = new Dictionary<string, GeometryModel3D>();
            foreach (KeyValuePair<string, MeshGeometry3D> kvp in _meshGeometry)
            {
                GeometryModel3D geo3D = new GeometryModel3D();
                geo3D.Geometry = kvp.Value;
                if (baseData.SurfaceInfos != null && baseData.SurfaceInfos.Count > 0)
                {
                    foreach (SurfaceInfo info in baseData.SurfaceInfos)
                    {
                        // Because of the prefix test, a SurfaceInfo named "body" matches every
                        // "body_N" strip, so one brush colours the whole side. When several
                        // entries match, the last one in the list wins, and front and back faces
                        // get the same brush.
                        if ((info.surfaceName == kvp.Key || kvp.Key.StartsWith(info.surfaceName)) && info.surfaceBrush != null)
                        {
                            geo3D.Material = new DiffuseMaterial(info.surfaceBrush);
                            geo3D.BackMaterial = new DiffuseMaterial(info.surfaceBrush);
                        }
                    }
                }
                AllModel3D.Add(kvp.Key, geo3D);
            }

            // _content must be recreated here, before CreateModel_ExpandType_01 appends the top,
            // body and bottom groups to it. Otherwise the groups would accumulate across rebuilds.
            _content = new Model3DGroup();
            animationInfos.Clear();
            CreateModel_ExpandType_01();
            Content = _content;
        }
        /// <summary>
        /// 模型离散化
        /// </summary>
        /// <param name="iExpandType">扩展类型 0：无</param>
        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            Dictionary<string, MeshGeometry3D> dicMeshGeometrys = new Dictionary<string, MeshGeometry3D>();
            // ModelWireframes is emptied at the start of every tessellation, so no polylines from
            // an earlier build carry over.
            ModelWireframes.Clear();

            int numDivisionsX = _iXDiv;
            int numDivisionsY = _iYDiv;

            double sweep = MathUtils.DegreesToRadians(360);

            double ymin = _dMinY;
            double ymax = _dMaxY;

            // A full turn is split into _iXDiv slices. With 31 slices, deltaTheta is 2π/31, about
            // 0.203 rad or 11.6 degrees.
            double deltaTheta = sweep / numDivisionsX;
            double deltaY = (ymax - ymin) / numDivisionsY;

            #region 算顶点和索引
            MeshGeometry3D mesh = new MeshGeometry3D();

            // Top fan layout: index 0 is the centre, and indices 1..N+1 are rim points from angle
            // 0 up to 2π inclusive. Rim point N+1 therefore repeats rim point 1 and closes the
            // ring; with N = 31 the mesh has 33 positions.
            Point3D point3D = new Point3D(0, _dMaxY, 0);
            TopCenterPoint3D = point3D;
            mesh.Positions.Add(point3D);
            for (int i = 0; i <= numDivisionsX; i++)
            {
                double theta = i * deltaTheta;
                Point3D pos = GetPosition(theta, _dMaxY,true);
                mesh.Positions.Add(pos);
            }
            // Triangle i is (centre, rim i, rim i+1) for i = 1..N, so 31 slices give 31 triangles
            // and 93 indices. The second index of each triangle is its starting rim point, which
            // the visibility code reads back.
            for (int i = 1; i <= numDivisionsX; i++)
            {
                mesh.TriangleIndices.Add(0);
                mesh.TriangleIndices.Add(i);
                mesh.TriangleIndices.Add(i + 1);
            }
            dicMeshGeometrys.Add(szTopName, mesh);
            //// bottom
            MeshGeometry3D mesh1 = new MeshGeometry3D();
            // The bottom fan repeats the same layout and winding, using the lower radius on the
            // lower plane, so both fans index their rim points identically.
            Point3D point1 = new Point3D(0, _dMinY, 0);
            BottomCenterPoint3D = point1;
            mesh1.Positions.Add(point1);
            for (int i = 0; i <= numDivisionsX; i++)
            {
                double theta = i * deltaTheta;
                Point3D pos = GetPosition(theta, _dMinY);
                mesh1.Positions.Add(pos);
            }
            for (int i = 1; i <= numDivisionsX; i++)
            {
                mesh1.TriangleIndices.Add(0);
                mesh1.TriangleIndices.Add(i);
                mesh1.TriangleIndices.Add(i + 1);
            }
            dicMeshGeometrys.Add(szBottomName, mesh1);

            // 圆柱切片暂时细化到x轴，切片只有一个三角形
            for (int x = 0; x < _iXDiv; x++)
            {
                // Strip x takes bottom rim points x+1 and x+2 as positions 0 and 1, and the top
                // rim points above them as positions 2 and 3. The last strip uses rim point N+1,
                // the copy of point 1, so the side closes without a gap. Strips are named body_0
                // through body_{N-1}.
                MeshGeometry3D mesh2 = new MeshGeometry3D();
                mesh2.Positions.Add(mesh1.Positions[x + 1]);
                mesh2.Positions.Add(mesh1.Positions[x + 2]);
                mesh2.Positions.Add(mesh.Positions[x + 1]);
                mesh2.Positions.Add(mesh.Positions[x + 2]);
                // Triangles (0,2,3) and (0,3,1) split each quad along the diagonal from the bottom
                // start point to the top end point.
                mesh2.TriangleIndices.Add(0);
                mesh2.TriangleIndices.Add(2);
                mesh2.TriangleIndices.Add(3);
                mesh2.TriangleIndices.Add(0);
                mesh2.TriangleIndices.Add(3);
                mesh2.TriangleIndices.Add(1);
                string sz = szBodyName + "_" + x;
                dicMeshGeometrys.Add(sz, mesh2);
            }
            #endregion
            return dicMeshGeometrys;
        }

        /// <summary>
        /// 构建边线
        /// </summary>
        public override void BuildEdges()
        {
            // Both canvases are needed for the lines and surfaces built below. If either is
            // missing, the current edges and surfaces are left untouched.
            if (EdgeVisibleCanvas == null || EdgeInvisibleCanvas == null) return;
            // 先找出所有可见点
            if (EdgeVisibleCanvas != null)
            {
                // Existing lines and surfaces are taken off their canvases first. Their thickness,
                // colour and brush are still read from the old objects in baseData near the end of
                // this method.
                foreach (WireframeLine wireframeLine in baseData.WireframeLines)
                {
                    wireframeLine.RemoveLine();
                }
                foreach (SurfaceInfo info in baseData.SurfaceInfos)
                {
                    info.RemoveSurface();
                }
            }
            #region 求解边线
            // Item1 holds the top rim points and Item2 the bottom rim points at the start of each
            // front-facing side strip, in the same angular order. The two lists pair up entry for
            // entry, so their first and last entries mark the two ends of the visible side.
            var r1 = CalculateAllBodyVisiblePoints();
            List<Point3D> list3DVisible = r1.Item1;
            List<Point3D> list3DInvisible = r1.Item2;
            // For each cap, Item1 is the front-facing part of its rim as one contiguous arc, and
            // Item2 is every other rim point except the centre.
            var r2 = GetAllTopBottomVisibleInvisilbePoints(_meshGeometry[szBottomName], false);
            List<Point3D> listBottom3DVisible = r2.Item1;
            List<Point3D> listBottom3DInvisible = r2.Item2;
            var r3 = GetAllTopBottomVisibleInvisilbePoints(_meshGeometry[szTopName], true);
            List<Point3D> listTop3DVisible = r3.Item1;
            List<Point3D> listTop3DInvisible = r3.Item2;

            bool bHaveLeftRightLine = false;
            Point3D pLeftBottom = new Point3D();
            Point3D pRightBottom = new Point3D();
            Point3D pLeftTop = new Point3D();
            Point3D pRightTop = new Point3D();
            // 再根据所有可见点来给线段赋值
            if (list3DVisible.Count > 0 && list3DInvisible.Count > 0)
            {
                bHaveLeftRightLine = true;
                pRightBottom = list3DInvisible.Last();
                pRightTop = list3DInvisible.First();
                pLeftBottom = list3DVisible.Last();
                pLeftTop = list3DVisible.First();
            }

            // When no part of the bottom cap faces the viewer, its front outline is replaced by
            // the bottom rim arc of the visible side. Its other outline becomes the rim points
            // strictly between that arc's two ends, walked forward and wrapping around.
            if (listBottom3DVisible.Count <= 0)
            {
                if (list3DInvisible.Count > 0)
                {
                    listBottom3DVisible.Clear();
                    listBottom3DVisible.AddRange(list3DInvisible);
                    List<Point3D> temp = new List<Point3D>();
                    int left = listBottom3DInvisible.IndexOf(listBottom3DVisible.First());
                    int right = listBottom3DInvisible.IndexOf(listBottom3DVisible.Last());

                    // Worked example with 31 slices, where the remaining list holds rim points
                    // 1..32 at list positions 0..31. An arc from rim 27 round to rim 5 gives left
                    // 26 and right 4, so positions 5..25 (rim 6..26) are kept. An arc from rim 5
                    // to rim 15 gives left 4 and right 14, so the other branch takes positions
                    // 15..31 and then 0..3.
                    if (left > right)
                    {
                        for (int i = right + 1; i < left; i++)
                        {
                            temp.Add(listBottom3DInvisible[i]);
                        }
                    }
                    else
                    {
                        for (int i = right + 1; i < listBottom3DInvisible.Count; i++)
                        {
                            temp.Add(listBottom3DInvisible[i]);
                        }
                        for (int i = 0; i < left; i++)
                        {
                            temp.Add(listBottom3DInvisible[i]);
                        }
                    }
                    listBottom3DInvisible = temp;
                }
            }
            if (listTop3DVisible.Count <= 0)
            {
                // The top cap gets the same treatment, using the top rim arc of the visible side
                // and the same wrap-around walk.
                if (list3DVisible.Count > 0)
                {
                    listTop3DVisible.Clear();
                    listTop3DVisible.AddRange(list3DVisible);
                    List<Point3D> temp = new List<Point3D>();
                    int left = listTop3DInvisible.IndexOf(listTop3DVisible.First());
                    int right = listTop3DInvisible.IndexOf(listTop3DVisible.Last());

                    if (left > right)
                    {
                        for (int i = right + 1; i < left; i++)
                        {
                            temp.Add(listTop3DInvisible[i]);
                        }
                    }
                    else
                    {
                        for (int i = right + 1; i < listTop3DInvisible.Count; i++)
                        {
                            temp.Add(listTop3DInvisible[i]);
                        }
                        for (int i = 0; i < left; i++)
                        {
                            temp.Add(listTop3DInvisible[i]);
                        }
                    }
                    listTop3DInvisible = temp;
                }
            }
            #endregion
            // 创建对应的竖边
            List<WireframeLine> wireframeLines = new List<WireframeLine>();
            // Side lines with no points are created up front, so the list below always holds
            // exactly four lines, named left, right, bottom and top, even when no side is visible.
            WireframeLine leftLine = new WireframeLine(szEdgeLeft, null, null, 
                EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
                baseData.CtrlWireframeBrush);
            WireframeLine rightLine = new WireframeLine(szEdgeRight, null, null,
               EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
               baseData.CtrlWireframeBrush);

            // When neither rim has any remaining points, the two side lines keep no points.
            if (listBottom3DInvisible.Count <= 0 && listTop3DInvisible.Count <= 0)
            {
                bHaveLeftRightLine = false;
            }

            if (bHaveLeftRightLine)
            {
                // Each side line runs from a top rim point to the bottom rim point below it.
                // leftLine joins the last entries of the paired arcs, and rightLine joins their
                // first entries.
                Point pLB = Convert3DPointTo2DPoint(pLeftBottom);
                Point pRB = Convert3DPointTo2DPoint(pRightBottom);
                Point pLT = Convert3DPointTo2DPoint(pLeftTop);
                Point pRT = Convert3DPointTo2DPoint(pRightTop);
                leftLine = new WireframeLine(szEdgeLeft, new PointCollection { pLB, pRB }, null,
                   EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
                   baseData.CtrlWireframeBrush);
                rightLine = new WireframeLine(szEdgeRight, new PointCollection { pLT, pRT }, null,
                  EdgeVisibleCanvas , EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
                  baseData.CtrlWireframeBrush);
            }

            #region 创建上下不可见线和上下可见线条
            // 创建底部线条
            PointCollection bottomInVisible = new PointCollection();
            PointCollection bottomVisible = new PointCollection();
            PointCollection topInVisible = new PointCollection();
            PointCollection topVisible = new PointCollection();

            // An empty list leaves an empty collection instead of calling the converter.
            if (listBottom3DInvisible.Count > 0)
            {
                bottomInVisible = ConvertPoint3DListToPointCollection(listBottom3DInvisible);
            }
            if (listBottom3DVisible.Count > 0)
            {
                bottomVisible = ConvertPoint3DListToPointCollection(listBottom3DVisible);
            }
            if (listTop3DVisible.Count > 0)
            {
                // For the top, topInVisible is filled from the front list and topVisible from the
                // remaining list. As a result, both WireframeLine calls below receive the front
                // outline first and the remaining outline second.
                topInVisible = ConvertPoint3DListToPointCollection(listTop3DVisible);
            }
            if (listTop3DInvisible.Count > 0)
            {
                topVisible = ConvertPoint3DListToPointCollection(listTop3DInvisible);
            }
            WireframeLine bottomLine = new WireframeLine(szBottomName, bottomVisible, bottomInVisible,
                EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
                baseData.CtrlWireframeBrush);
            WireframeLine topLine = new WireframeLine(szTopName, topInVisible, topVisible,
                EdgeVisibleCanvas, EdgeInvisibleCanvas, baseData.CtrlWireframeThickness,
                baseData.CtrlWireframeBrush);

            wireframeLines.Add(leftLine);
            wireframeLines.Add(rightLine);
            wireframeLines.Add(bottomLine);
            wireframeLines.Add(topLine);
            #endregion
            #region 创建外部表面的区域
            PointCollection bodyPointCollection = null;
            PointCollection topPointCollection = null;
            PointCollection bottomPointCollection = null;
            // A cap gets a fillable outline only when its remaining outline is empty, meaning its
            // whole rim lies in the front outline. Otherwise its outline stays null and its
            // surface is created hidden.
            if (topVisible.Count <= 0)
            {
                topPointCollection = topInVisible;
            }
            if (bottomInVisible.Count <= 0)
            {
                bottomPointCollection = bottomVisible;
            }

            if (bHaveLeftRightLine)
            {
                // Points are appended in this order: the end of the top arc, the end of the bottom
                // arc, the bottom front outline, the start of the bottom arc, the start of the top
                // arc, and then the top front outline.
                List<Point> bodyPLines = new List<Point>();
                Point pLB = Convert3DPointTo2DPoint(pLeftBottom);
                Point pRB = Convert3DPointTo2DPoint(pRightBottom);
                Point pLT = Convert3DPointTo2DPoint(pLeftTop);
                Point pRT = Convert3DPointTo2DPoint(pRightTop);
                bodyPLines.Add(pLB);
                bodyPLines.Add(pRB);
                bodyPLines.AddRange(bottomVisible);
                bodyPLines.Add(pRT);
                bodyPLines.Add(pLT);
                bodyPLines.AddRange(topInVisible);
                bodyPointCollection = new PointCollection(bodyPLines);
            }
            List<SurfaceInfo> surfaceInfos = new List<SurfaceInfo>();
            // A surface is shown only when its outline exists and has at least one point.
            bool bShowBody = false;
            if(bodyPointCollection != null && bodyPointCollection.Count > 0)
            {
                bShowBody = true;
            }
            bool bShowTop = false;
            if (topPointCollection != null && topPointCollection.Count > 0)
            {
                bShowTop = true;
            }
            bool bShowBottom = false;
            if (bottomPointCollection != null && bottomPointCollection.Count > 0)
            {
                bShowBottom = true;
            }
            // The body surface uses the plain name "body". CreateModel's prefix match lets a brush
            // stored under that name reach every body_N strip on the next rebuild.
            SurfaceInfo surfaceInfo2 = new SurfaceInfo(szBodyName, bodyPointCollection, EdgeVisibleCanvas,
                bShowBody, GetModel3DByName(szBodyName));
            SurfaceInfo surfaceInfo1 = new SurfaceInfo(szTopName, topPointCollection, EdgeVisibleCanvas,
                bShowTop, GetModel3DByName(szTopName));
            SurfaceInfo surfaceInfo0 = new SurfaceInfo(szBottomName, bottomPointCollection, EdgeVisibleCanvas,
                bShowBottom, GetModel3DByName(szBottomName));

            surfaceInfos.Add(surfaceInfo2);
            surfaceInfos.Add(surfaceInfo1);
            surfaceInfos.Add(surfaceInfo0);
            #endregion
            // 替换原来的线条和作图
            foreach (WireframeLine originalWirframe in baseData.WireframeLines)
            {
                // Each old line passes its thickness and colour to the new line with the same
                // name, so styling survives a rebuild. Every old line is then removed, whether or
                // not it matched.
                foreach (WireframeLine newWireframe in wireframeLines)
                {
                    if (newWireframe.WireframeName == originalWirframe.WireframeName)
                    {
                        newWireframe.SetWireframeThickness(originalWirframe.WireframeThickness);
                        newWireframe.SetWireframeColor(originalWirframe.WireframeBrush, true);
                        break;
                    }
                }
                originalWirframe.RemoveLine();
            }
            baseData.WireframeLines = wireframeLines;
            foreach (SurfaceInfo originalSurface in baseData.SurfaceInfos)
            {
                // Surface brushes carry over the same way, by name. New surfaces without a
                // matching old one keep the brush they were created with.
                foreach (SurfaceInfo newSurface in surfaceInfos)
                {
                    if (newSurface.surfaceName == originalSurface.surfaceName)
                    {
                        newSurface.surfaceBrush = originalSurface.surfaceBrush;
                        break;
                    }
                   
                }
            }
            baseData.SurfaceInfos = surfaceInfos;
        }

        /// <summary>
        /// Projects both cap meshes through the transform returned by
        /// MathUtils.TryTransformTo2DAncestor and compares two boxes. The first surrounds the
        /// projected bottom rim plus a copy of it shifted so its centre lands on the projected top
        /// centre. The second surrounds the bottom rim plus all projected top positions. The result
        /// is the second box's centre minus the first box's centre, measuring how far the real top
        /// outline departs from a copy of the bottom outline placed at the top.
        /// </summary>
        public override System.Windows.Point Get3DProejctXYOffset()
        {
            Point3DCollection body2DPoints = _meshGeometry[szBottomName].Positions;
            Matrix3D deepTrans = MathUtils.TryTransformTo2DAncestor(this,out Viewport3DVisual visual, out bool success);
            List<Point> pps = new List<Point>();
            foreach (Point3D p in body2DPoints)
            {
                Point3D tV = p * deepTrans;
                pps.Add(new Point(tV.X, tV.Y));
            }
            Point3DCollection body2DPoints1 = _meshGeometry[szTopName].Positions;
            List<Point> pps1 = new List<Point>();
            foreach (Point3D p in body2DPoints1)
            {
                Point3D tV = p * deepTrans;
                pps1.Add(new Point(tV.X, tV.Y));
            }
            // Index 0 of each fan is its centre. The bottom centre is removed so that only bottom
            // rim points are shifted and boxed, and it is used as the origin of the shift.
            Point p000 = pps[0];
            pps.RemoveAt(0);
            Point p111 = pps1[0];
            TranslateTransform tran = new TranslateTransform(p111.X - p000.X, p111.Y - p000.Y);
            List<Point> pps_translate = new List<Point>();
            foreach (Point p in pps)
            {
                Point pt = tran.Transform(p);
                pps_translate.Add(pt);
            }
            List<Point> allpps0 = new List<Point>();
            allpps0.AddRange(pps);
            allpps0.AddRange(pps_translate);
            Rect r_all0 = MathUtils.GetRectFromPoints(allpps0);

            
            allpps0.Clear();
            allpps0.AddRange(pps);
            allpps0.AddRange(pps1);
            Rect r_all = MathUtils.GetRectFromPoints(pps);
            Rect r_all1 = MathUtils.GetRectFromPoints(pps_translate);
            Rect r_all2 = MathUtils.GetRectFromPoints(pps1);
            Rect r_all3 = MathUtils.GetRectFromPoints(allpps0);

            Point r_all0_center = new Point(r_all0.X + r_all0.Width / 2, r_all0.Y + r_all0.Height / 2);
            Point r_all3_center = new Point(r_all3.X + r_all3.Width / 2, r_all3.Y + r_all3.Height / 2);
            double offsetX = r_all3_center.X - r_all0_center.X;
            double offsetY = r_all3_center.Y - r_all0_center.Y;
            return new Point(offsetX, offsetY);
        }

        /// <summary>
        /// Returns the size needed to draw the projected model. It is the box around the converted
        /// top and bottom fan positions, centres included, with one wireframe thickness added to
        /// both width and height.
        /// </summary>
        public override Rect GetModel3DPacked2DSize()
        {
            Point3DCollection topPointColl = _meshGeometry[szTopName].Positions;
            List<Point3D> topPointll = new List<Point3D>();
            topPointll.AddRange(topPointColl);
            PointCollection topPointCollx = ConvertPoint3DListToPointCollection(topPointll, true);
            Point3DCollection bottomPointColl = _meshGeometry[szBottomName].Positions;
            List<Point3D> bottomPointll = new List<Point3D>();
            bottomPointll.AddRange(bottomPointColl);
            PointCollection bottomPointCall = ConvertPoint3DListToPointCollection(bottomPointll, true);
            List<Point> allPointList = new List<Point>();
            allPointList.AddRange(topPointCollx);
            allPointList.AddRange(bottomPointCall);
            Rect packedRect = MathUtils.GetRectFromPoints(allPointList);
            packedRect.Width = packedRect.Width + baseData.CtrlWireframeThickness;
            packedRect.Height = packedRect.Height + baseData.CtrlWireframeThickness;
            return packedRect;
        }
        #endregion 实现接口

        /// <summary>
        /// 获取可见不可见的点坐标，
        /// </summary>
        /// <param name="mesh"></param>
        /// <returns>返回左边可见，右边不可见列表</returns>
        private Tuple<List<Point3D>,List<Point3D>> GetAllTopBottomVisibleInvisilbePoints(MeshGeometry3D mesh,bool bTop)
        {
            // Each cap triangle is (centre, rim i, rim i+1) after the shape's Transform is
            // applied. Its normal is compared with the default look direction, and a negative dot
            // product counts as facing the viewer.
            List<Point3D> listPoints = new List<Point3D>(mesh.Positions);
            var centerPoint = listPoints.First();
            var indices = mesh.TriangleIndices;
            var model2D = Transform.Value;

            List<Point3D> listInvisibles = new List<Point3D>();
            List<int> topIndices = new List<int>();
            for (int i = 0; i < indices.Count; i += 3)
            {
                var v = listPoints[indices[i]] * model2D;
                var w = listPoints[indices[i + 1]] * model2D;
                var u = listPoints[indices[i + 2]] * model2D;
                var a = Vector3D.CrossProduct(u - w, v - w);
                // Both fans are wound in the same order, so the top normal is negated. This makes
                // the test treat the two caps with opposite facings.
                if (bTop == true)
                {
                    a = -1 * a;
                }
                var w1 = Vector3D.DotProduct(a, BaseGeometry3DSetting.DefaultLookDir);
                if (w1 < 0)
                {
                    // A front triangle records its starting rim index. The last triangle also
                    // records its end index N+1, the copy of rim point 1, so an arc reaching angle
                    // 2π keeps its closing point.
                    int id1 = indices[i + 1];
                    topIndices.Add(id1);
                    if (i + 3 >= indices.Count)
                    {
                        topIndices.Add(indices[i + 2]);
                    }
                }
            }
            // Indices arrive in ascending order, so an arc that wraps past angle 0 shows up as a
            // gap. Rotating the list to start after the first gap makes the arc contiguous: with
            // 31 slices, front indices 1..5 and 27..32 become 27..32 followed by 1..5.
            var minIndex = -1;
            for (int i = 0; i < topIndices.Count - 1; i++)
            {
                if (topIndices[i + 1] - topIndices[i] > 1)
                {
                    minIndex = i + 1;
                    break;
                }
            }
            List<Point3D> listFront = new List<Point3D>();
            if (minIndex != -1)
            {
                for (int i = minIndex; i < topIndices.Count; i++)
                {
                    listFront.Add(listPoints[topIndices[i]]);
                }
            }
            else
            {
                minIndex = topIndices.Count;
            }
            for (int i = 0; i < minIndex; i++)
            {
                listFront.Add(listPoints[topIndices[i]]);
            }
            // Every rim point not in the arc goes to the second list, so with no front triangle
            // all N+1 rim points land there. Contains compares Point3D values, so rim points 1 and
            // N+1, which are equal, always fall on the same side.
            foreach (Point3D point in listPoints)
            {
                if (!listFront.Contains(point) && point != centerPoint)
                {
                    listInvisibles.Add(point);
                }
            }
            return new Tuple<List<Point3D>, List<Point3D>>(listFront, listInvisibles);
        }

        /// <summary>
        /// 获取圆柱侧身
        /// </summary>
        /// <returns></returns>
        private List<MeshGeometry3D> GetMeshBodys()
        {
            // Picks out the side strips by the "body" key prefix used in Tessellate, in the
            // dictionary's enumeration order.
            List<MeshGeometry3D> meshes = new List<MeshGeometry3D>();
            foreach (KeyValuePair<string, MeshGeometry3D> kvp in _meshGeometry)
            {
                if (kvp.Key.StartsWith(szBodyName))
                {
                    meshes.Add(kvp.Value);
                }
            }
            return meshes;
        }
        /// <summary>
        /// 算出圆柱侧面每一帧的点
        /// </summary>
        /// <returns></returns>
        private Tuple<List<Point3D>,List<Point3D>> CalculateAllBodyVisiblePoints()
        {
            // Applies the same facing test as the caps to each side strip, using the normal of the
            // strip's triangle (0,2,3): bottom start, top start, top end, after the shape's
            // Transform.
            List<MeshGeometry3D> mesh = GetMeshBodys();
            Point3DCollection body2DPoints = _meshGeometry[szBottomName].Positions;
            Point3DCollection body2DPoints2 = _meshGeometry[szTopName].Positions;
            List<int> topindice = new List<int>();
            var model2D = Transform.Value;
            foreach (MeshGeometry3D tempMesh in mesh)
            {
                var v = tempMesh.Positions[0] * model2D;
                var w = tempMesh.Positions[1] * model2D;
                var u = tempMesh.Positions[2] * model2D;
                var z = tempMesh.Positions[3] * model2D;
                // idx is the strip's starting rim index, found by value in the bottom fan; for
                // strip x it equals x+1.
                int idx = body2DPoints.IndexOf(tempMesh.Positions[0]);
                int idy = body2DPoints.IndexOf(tempMesh.Positions[1]);
                int idz = body2DPoints2.IndexOf(tempMesh.Positions[2]);
                int idw = body2DPoints2.IndexOf(tempMesh.Positions[3]);
                var a = Vector3D.CrossProduct(u - v, z - v);
                var b = Vector3D.DotProduct(a, BaseGeometry3DSetting.DefaultLookDir);
                if (b < 0)
                {
                    topindice.Add(idx);
                    // The last strip also adds its end point. IndexOf returns the first equal
                    // position, so this closing point, equal to rim point 1, comes back as index
                    // 1.
                    if(tempMesh == mesh.Last())
                    {
                        int idy0 = body2DPoints.IndexOf(tempMesh.Positions[1]);
                        topindice.Add(idy0);
                    }
                }
            }
            // The same gap rotation used for the caps turns the front strips into one arc that may
            // cross angle 0.
            int min = -1;
            for (int i = 0; i < topindice.Count - 1; i++)
            {
                if (topindice[i + 1] - topindice[i] > 1)
                {
                    min = i + 1;
                    break;
                }
            }
            List<int> listFront = new List<int>();
            if (min != -1)
            {
                for (int i = min; i < topindice.Count; i++)
                {
                    listFront.Add(topindice[i]);
                }
            }
            else
            {
                min = topindice.Count;
            }
            for (int i = 0; i < min; i++)
            {
                listFront.Add(topindice[i]);
            }
            List<Point3D> listUpper = new List<Point3D>();
            List<Point3D> listLower = new List<Point3D>();
            // Each index produces a pair: the top rim point goes to Item1 and the bottom rim point
            // directly below it to Item2, so both lists always have the same length.
            if (listFront.Count > 0)
            {
                foreach (int id in listFront)
                {
                    listUpper.Add(body2DPoints2[id]);
                    listLower.Add(body2DPoints[id]);
                }
            }
            return new Tuple<List<Point3D>, List<Point3D>>(listUpper,listLower);
        }

        /// <summary>
        /// Returns a point on a rim at angle t, using the lower radius unless top is set. For
        /// radius 2, t = 0 gives (2, y, 0) and t = π/2 gives about (0, y, 2), so increasing t turns
        /// from +X towards +Z.
        /// </summary>
        private Point3D GetPosition(double t, double y,bool top = false)
        {
            double fX = RoundDownRadius * Math.Cos(t);
            double fZ = RoundDownRadius * Math.Sin(t);
            if(top == true)
            {
                fX = RoundUpRadius * Math.Cos(t);
                fZ = RoundUpRadius * Math.Sin(t);
            }
            return new Point3D(fX, y, fZ);
        }

        /// <summary>
        /// Adds three groups to _content in the order top, body, bottom. Each model is grouped with
        /// the Polyline3D models that ModelWireframes holds under the same key, and each body strip
        /// gets its own sub-group inside the body group.
        /// </summary>
        private void CreateModel_ExpandType_01()
        {
            Model3DGroup total = new Model3DGroup();
            Model3DGroup topModelGroup = new Model3DGroup();
            // AllModel3D must already contain "top" and "bottom"; CreateModel fills it from
            // Tessellate before calling this method.
            topModelGroup.Children.Add(AllModel3D[szTopName]);
            if (ModelWireframes.ContainsKey(szTopName) == true)
            {
                foreach (Polyline3D polyline in ModelWireframes[szTopName])
                {
                    topModelGroup.Children.Add(polyline.Model3D);
                }
            }

            Model3DGroup bodyModelGroup = new Model3DGroup();
            foreach (KeyValuePair<string, GeometryModel3D> kvp in AllModel3D)
            {
                if (kvp.Key.StartsWith(szBodyName))
                {
                    Model3DGroup bodyModelGroup1 = new Model3DGroup();
                    bodyModelGroup1.Children.Add(kvp.Value);
                    if (ModelWireframes.ContainsKey(kvp.Key) == true)
                    {
                        foreach (Polyline3D polyline in ModelWireframes[kvp.Key])
                        {
                            bodyModelGroup1.Children.Add(polyline.Model3D);
                        }
                    }
                    bodyModelGroup.Children.Add(bodyModelGroup1);
                }
            }


            Model3DGroup bottomModelGroup = new Model3DGroup();
            bottomModelGroup.Children.Add(AllModel3D[szBottomName]);
            if (ModelWireframes.ContainsKey(szBottomName) == true)
            {
                foreach (Polyline3D polyline in ModelWireframes[szBottomName])
                {
                    bottomModelGroup.Children.Add(polyline.Model3D);
                }
            }

            _content.Children.Add(topModelGroup);
            _content.Children.Add(bodyModelGroup);
            _content.Children.Add(bottomModelGroup);
        }

        #endregion
    }
}
