/*
 * Builds a 3D resize gizmo of three square bars with cone tips along X, Y and Z, plus a draggable
 * 2D line on a canvas for each shown axis. The three lengths live in properties; Tessellate and
 * AxisTessellate turn them into frozen meshes, CreateModel wraps those in models and a group, and
 * PostSetAxisBrush then colours each bar. Adjust3DObject changes one length and repeats that
 * rebuild. BuildEdges creates the AxisLine objects once and afterwards only moves their ends,
 * until BaseModel3DDestory removes them. Drag callbacks from each line pass through private
 * handlers to the public delegates, which decide whether a change is accepted.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    ///  delta事件
    /// </summary>
    /// <param name="szName">操作的物体名称</param>
    /// <param name="dDelta">delta的数值</param>
    /// <param name="bCheck">超出范围是否需要进行范围检测</param>
    /// <returns>True:可以更改; False: 无法更改</returns>

    public class Resizing3D : BaseModel3D
    {
        /// <summary>
        /// Length of the X bar from the origin; the cone tip reaches ArrowHeightDef further, and
        /// the X line on the canvas ends at XAxisLen + ArrowHeightDef.
        /// </summary>
        public double XAxisLen { get; set; }
        public double YAxisLen { get; set; }
        public double ZAxisLen { get; set; }
        /// <summary>
        /// Only used as the X coordinate of the shared start point of the 2D axis lines in
        /// GetModel3DWireframesPoints; the meshes themselves always start at the origin.
        /// </summary>
        public double YAxisCenter { get; set; }
        /// <summary>
        /// Full diameter of each cone base; the cone routines receive half of it as their radius.
        /// </summary>
        public double ArrowWidthDef { get; set; }
        /// <summary>
        /// Cone length along its axis, and also the divisor in the radius taper, so a value of 0
        /// makes every cone radius NaN.
        /// </summary>
        public double ArrowHeightDef { get; set; }
        /// <summary>
        /// Side of each bar's square cross-section, which is centred on the axis line.
        /// </summary>
        public double ArrowBodyDef { get; set; }
        /// <summary>
        /// When false, the Z bar is still tessellated but painted transparent, and no Z line is put
        /// on the canvas.
        /// </summary>
        public bool ZAxisEnable { get; set; }
        /// <summary>
        /// False until BuildEdges has created the 2D lines; once true, later BuildEdges calls only
        /// move line ends. BaseModel3DDestory sets it back to false.
        /// </summary>
        private bool bResizing = false;

        // 事件
        public ResizingEvent OnResizingEvent;
        /// <summary>
        /// The return value says whether the change may go ahead; OnResizingEventProcess calls it
        /// without bCheck, so the default true is always passed from here.
        /// </summary>
        public delegate bool ResizingEvent(string szName, double dDelta, bool bCheck = true);
        /// <summary>
        /// Raised when a drag on an AxisLine begins, with the axis name and that axis's current
        /// length; the end delegate below is raised the same way when the drag ends.
        /// </summary>
        public ResizeStartEvent OnResizeStartEventProcess;
        public delegate void ResizeStartEvent(string szName, double dValue);
        public ResizeEndEvent OnResizeEndEventProcess;
        public delegate void ResizeEndEvent(string szName, double dValue);

        /// <summary>
        /// Segment count for each cone, used both around the rim and along its length: 6 gives 60°
        /// steps and 7 rings of 7 points for the body.
        /// </summary>
        private int ArrowIdx = 6;
        /// <summary>
        /// Canvas lines built by BuildEdges, one for each entry of GetModel3DWireframesPoints; each
        /// must be taken off the canvas through RemoveLine before the list is cleared.
        /// </summary>
        private List<AxisLine> Axis2DLines=new List<AxisLine>();



        #region 构造函数 【超类重载】
        /// <summary>
        /// Every size must be stored before CreateModel, because Tessellate reads them.
        /// PostSetAxisBrush needs the meshes and group that CreateModel builds. The canvas is only
        /// kept here; BuildEdges uses it later to place the 2D lines.
        /// </summary>
        public Resizing3D(double yCenter, double dX, double dY, double dZ, double arrowWidth, double arrowHeight, double bodyWidth, bool bZEnable, Canvas visibleCanvas)
        {
            YAxisCenter = yCenter;
            XAxisLen = dX;
            YAxisLen = dY;
            ZAxisLen = dZ;
            ZAxisEnable = bZEnable;
            EdgeVisibleCanvas = visibleCanvas;

            ArrowWidthDef = arrowWidth;
            ArrowHeightDef = arrowHeight;
            ArrowBodyDef = bodyWidth;
            CreateModel();
            PostSetAxisBrush();
        }

        /// <summary>
        /// Any name other than the X or Y axis name is treated as Z, so an unknown name changes
        /// ZAxisLen. The delta is added with no bounds check here. For example, XAxisLen 50 with
        /// delta -10 becomes 40, and then the whole model is rebuilt and recoloured before the base
        /// class runs.
        /// </summary>
        public override bool Adjust3DObject(string szName, double dDelta, int xDiv, int yDiv)
        {


            if (szName == BaseGeometry3DSetting.szXAxisName)
            {
                XAxisLen += dDelta;
            }
            else if (szName == BaseGeometry3DSetting.szYAxisName)
            {
                YAxisLen += dDelta;
            }
            else
            {
                ZAxisLen += dDelta;
            }

            // The order matters: CreateModel paints every bar with DefaultSurfaceMaterial, so
            // PostSetAxisBrush has to follow it to restore the per-axis colours.
            CreateModel();
            PostSetAxisBrush();

            // The caller gets the base result, but the length has already changed whatever that
            // result is.
            return base.Adjust3DObject(szName, dDelta, xDiv, yDiv);
        }

        /// <summary>
        /// Produces one square bar mesh per axis, keyed by axis name, and each bar gets its cone
        /// from AxisTessellate. The Z bar is included even when ZAxisEnable is false;
        /// PostSetAxisBrush only makes it transparent. Dictionary.Add throws if two of the axis
        /// name settings are equal.
        /// </summary>
        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            Dictionary<string, MeshGeometry3D> axisDict = new Dictionary<string, MeshGeometry3D>();
            // For example, ArrowBodyDef 4 gives each bar a cross-section from -2 to 2 on the two
            // axes across it.
            double miniLine = (-ArrowBodyDef) / 2;
            double maxLine = ArrowBodyDef / 2;
            // 创建X轴模型
            double dXMinX = 0;
            double dXMaxX = XAxisLen;
            double dXMinY = miniLine;
            double dXMaxY = maxLine;
            double dXMinZ = miniLine;
            double dXMaxZ = maxLine;

            // X bar: from 0 to XAxisLen along X, at ± half-width in Y and Z.
            MeshGeometry3D xAxisMesh = AxisTessellate(dXMinX, dXMaxX, dXMinY, dXMaxY, dXMinZ, dXMaxZ);

            double dYMinX = miniLine;
            double dYMaxX = maxLine;
            double dYMinY = 0;
            double dYMaxY = YAxisLen;
            // The Y bar reuses the X bar's Z extent, and the Z bar reuses its Y extent; all of
            // these are the same ± half-width.
            double dYMinZ = dXMinZ;
            double dYMaxZ = dXMaxZ;

            MeshGeometry3D yAxisMesh = AxisTessellate(dYMinX, dYMaxX, dYMinY, dYMaxY, dYMinZ, dYMaxZ);

            double dZMinX = miniLine;
            double dZMaxX = maxLine;
            double dZMinY = dXMinY;
            double dZMaxY = dXMaxY;
            double dZMinZ = 0;
            double dZMaxZ = ZAxisLen;

            MeshGeometry3D zAxisMesh = AxisTessellate(dZMinX, dZMaxX, dZMinY, dZMaxY, dZMinZ, dZMaxZ);

            // The keys added here are what PostSetAxisBrush and the wireframe code compare against
            // to tell the axes apart.
            axisDict.Add(BaseGeometry3DSetting.szXAxisName, xAxisMesh);
            axisDict.Add(BaseGeometry3DSetting.szYAxisName, yAxisMesh);
            axisDict.Add(BaseGeometry3DSetting.szZAxisName, zAxisMesh);

            return axisDict;
        }

        /// <summary>
        /// 绘制自身的wireframes,计算出整个自己模型在3D空间当中的post和end
        /// </summary>
        public override Dictionary<string, Point3DCollection> GetModel3DWireframesPoints()
        {
            Dictionary<string, Point3DCollection> axisDictPoints = new Dictionary<string, Point3DCollection>();
            // Every line starts at (YAxisCenter, 0, 0), and each end lies at that axis's cone tip.
            // For example, XAxisLen 50 and ArrowHeightDef 10 end the X line at (60, 0, 0).
            Point3D origin = new Point3D(YAxisCenter, 0, 0);
            // X轴方向
            Point3DCollection xPoints = new Point3DCollection
            {
                origin,
                new Point3D(XAxisLen+ArrowHeightDef, 0, 0)
            };
            axisDictPoints.Add(BaseGeometry3DSetting.szXAxisName, xPoints);

            // Y轴方向
            Point3DCollection yPoints = new Point3DCollection
            {
                origin,
                new Point3D(0, YAxisLen+ArrowHeightDef, 0)
            };
            axisDictPoints.Add(BaseGeometry3DSetting.szYAxisName, yPoints);
            // Without a Z entry, BuildEdges creates no Z line and UpdateAllAxisEndsPoint never
            // moves one.
            if (ZAxisEnable)
            {
                // Z轴方向
                Point3DCollection zPoints = new Point3DCollection
                {
                    origin,
                    new Point3D(0, 0, ZAxisLen+ArrowHeightDef)
                };
                axisDictPoints.Add(BaseGeometry3DSetting.szZAxisName, zPoints);
            }
          

            return axisDictPoints;
        }

        /// <summary>
        /// 这个模型的数值是动态的，刷新形体时，需要重新设置
        /// </summary>
        public override void BuildEdges()
        {
            // The first call builds the lines and later calls only move their ends, so lines
            // already on the canvas are not recreated during a drag.
            if (bResizing)
            {
                // Only the end points are re-projected; the start points stay where they were
                // first projected.
                UpdateAllAxisEndsPoint();
                // Writes a line to the console on every update pass.
                System.Console.WriteLine("Update pend");
            }
            else
            {
                //第一次创建图形后，就开始创建2D线段,更新的时候就只改线段的end
                // 获得所有的模型的3D中的修饰线段
                Dictionary<string, Point3DCollection> axisDictPoints = GetModel3DWireframesPoints();
                // 清空原始绘制的2D线段
                foreach (var item in Axis2DLines)
                {
                    // Each line has to be taken off the canvas before it is dropped from the list,
                    // or it would stay visible with no owner.
                    item.RemoveLine();
                }
                Axis2DLines.Clear();

                foreach (var item in axisDictPoints)
                {
                    // Both ends go through the base projection, because AxisLine works in 2D
                    // canvas coordinates.
                    Point point0 = Convert3DPointTo2DPoint(item.Value[0], false);
                    Point point1 = Convert3DPointTo2DPoint(item.Value[1], false);
                    // Each line carries its axis name, so drag callbacks and
                    // UpdateAllAxisEndsPoint can tell which axis it stands for.
                    AxisLine line = new AxisLine(item.Key, point0, point1, EdgeVisibleCanvas, BaseGeometry3DSetting.DefaultAxisLineTouchWidth);


                    // The callbacks go through the private handlers. That lets start and end
                    // subscribers receive the current axis length, and lets a resize report false
                    // when nobody has subscribed.
                    line.OnSizeChangedDelta = this.OnResizingEventProcess;
                    line.OnSizeChangeStart = this.OnSizeChangeStartProcess;
                    line.OnSizeChangeEnd = this.OnSizeChangeEndProcess;
                    Axis2DLines.Add(line);
                }

                // From here on BuildEdges only moves ends, until BaseModel3DDestory resets the
                // flag.
                bResizing = true;
            }
            
        }

        /// <summary>
        /// The lines are removed and the flag is reset before the base teardown, so a later
        /// BuildEdges starts again from fresh lines.
        /// </summary>
        public override void BaseModel3DDestory()
        {
            foreach (var item in Axis2DLines)
            {
                item.RemoveLine();
            }
            Axis2DLines.Clear();
            bResizing = false;
            base.BaseModel3DDestory();

        }

        /// <summary>
        /// Each call replaces _meshGeometry, AllModel3D and _content with new objects, so models
        /// from an earlier build are no longer part of the group. Both faces of every bar get
        /// DefaultSurfaceMaterial; PostSetAxisBrush sets the real colours afterwards.
        /// </summary>
        public override void CreateModel(int iExpandType = 0)
        {
            _meshGeometry = Tessellate();
            // A new dictionary is made on every call, so Add cannot fail on keys left over from
            // the previous build.
            AllModel3D = new Dictionary<string, GeometryModel3D>();
            // 创建模型
            foreach (var item in _meshGeometry)
            {
                GeometryModel3D geometryModel = new GeometryModel3D();
                geometryModel.Geometry = item.Value;
                geometryModel.Material = new DiffuseMaterial(DefaultSurfaceMaterial);
                geometryModel.BackMaterial = new DiffuseMaterial(DefaultSurfaceMaterial);
                AllModel3D.Add(item.Key, geometryModel);

            }

            _content = new Model3DGroup();
            foreach (var item in AllModel3D)
            {
                _content.Children.Add(item.Value);
            }
            this.Content = _content;
        }
        #endregion

        #region 绘制3D物体的方法
        /// <summary>
        /// 画一个立方体
        /// </summary>
        /// <param name="_dMinX">立方体最小点x坐标</param>
        /// <param name="_dMaxX">立方体最大点x坐标</param>
        /// <param name="_dMinY">立方体最小点y坐标</param>
        /// <param name="_dMaxY">立方体最大点y坐标</param>
        /// <param name="_dMinZ">立方体最小点z坐标</param>
        /// <param name="_dMaxZ">立方体最大点z坐标</param>
        private MeshGeometry3D AxisTessellate(double _dMinX, double _dMaxX, double _dMinY, double _dMaxY, double _dMinZ, double _dMaxZ)
        {
            // Each of the six faces has its own four vertices (24 in all) instead of sharing
            // corners, so each face keeps one flat normal. Each face is two triangles, drawn from
            // its local vertices 0-1-2 and 0-2-3.
            MeshGeometry3D mesh = new MeshGeometry3D();

            #region 立方体8个点
            // Face on the minimum-Y side, vertices 0 to 3.
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
            mesh.TriangleIndices.Add(0);
            mesh.TriangleIndices.Add(1);
            mesh.TriangleIndices.Add(2);
            mesh.TriangleIndices.Add(0);
            mesh.TriangleIndices.Add(2);
            mesh.TriangleIndices.Add(3);

            // Face on the minimum-X side, vertices 4 to 7.
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
            mesh.TriangleIndices.Add(4);
            mesh.TriangleIndices.Add(5);
            mesh.TriangleIndices.Add(6);
            mesh.TriangleIndices.Add(4);
            mesh.TriangleIndices.Add(6);
            mesh.TriangleIndices.Add(7);

            // Face on the maximum-Y side, vertices 8 to 11.
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
            mesh.TriangleIndices.Add(8);
            mesh.TriangleIndices.Add(9);
            mesh.TriangleIndices.Add(10);
            mesh.TriangleIndices.Add(8);
            mesh.TriangleIndices.Add(10);
            mesh.TriangleIndices.Add(11);

            // Face on the maximum-X side, vertices 12 to 15.
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
            mesh.TriangleIndices.Add(12);
            mesh.TriangleIndices.Add(13);
            mesh.TriangleIndices.Add(14);
            mesh.TriangleIndices.Add(12);
            mesh.TriangleIndices.Add(14);
            mesh.TriangleIndices.Add(15);

            // Face on the maximum-Z side, vertices 16 to 19.
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
            mesh.TriangleIndices.Add(16);
            mesh.TriangleIndices.Add(17);
            mesh.TriangleIndices.Add(18);
            mesh.TriangleIndices.Add(16);
            mesh.TriangleIndices.Add(18);
            mesh.TriangleIndices.Add(19);

            // Face on the minimum-Z side, vertices 20 to 23. Its vertices run the other way round,
            // so its triangles are listed as 20-23-22 and 20-22-21.
            mesh.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
            mesh.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
            mesh.TriangleIndices.Add(20);
            mesh.TriangleIndices.Add(23);
            mesh.TriangleIndices.Add(22);
            mesh.TriangleIndices.Add(20);
            mesh.TriangleIndices.Add(22);
            mesh.TriangleIndices.Add(21);
            #endregion

            #region 立方体Normal方向
            // Four normals per face, in the same face order as above, so Normals index i belongs
            // to Positions index i for all 24 box vertices.
            mesh.Normals.Add(new Vector3D(0, -1, 0));
            mesh.Normals.Add(new Vector3D(0, -1, 0));
            mesh.Normals.Add(new Vector3D(0, -1, 0));
            mesh.Normals.Add(new Vector3D(0, -1, 0));

            mesh.Normals.Add(new Vector3D(-1, 0, 0));
            mesh.Normals.Add(new Vector3D(-1, 0, 0));
            mesh.Normals.Add(new Vector3D(-1, 0, 0));
            mesh.Normals.Add(new Vector3D(-1, 0, 0));

            mesh.Normals.Add(new Vector3D(0, 1, 0));
            mesh.Normals.Add(new Vector3D(0, 1, 0));
            mesh.Normals.Add(new Vector3D(0, 1, 0));
            mesh.Normals.Add(new Vector3D(0, 1, 0));

            mesh.Normals.Add(new Vector3D(1, 0, 0));
            mesh.Normals.Add(new Vector3D(1, 0, 0));
            mesh.Normals.Add(new Vector3D(1, 0, 0));
            mesh.Normals.Add(new Vector3D(1, 0, 0));

            mesh.Normals.Add(new Vector3D(0, 0, 1));
            mesh.Normals.Add(new Vector3D(0, 0, 1));
            mesh.Normals.Add(new Vector3D(0, 0, 1));
            mesh.Normals.Add(new Vector3D(0, 0, 1));

            mesh.Normals.Add(new Vector3D(0, 0, -1));
            mesh.Normals.Add(new Vector3D(0, 0, -1));
            mesh.Normals.Add(new Vector3D(0, 0, -1));
            mesh.Normals.Add(new Vector3D(0, 0, -1));
            #endregion

            #region 立方体纹理坐标
            // One texture coordinate for each of the 24 box vertices; the cone vertices added
            // after this get none.
            for (int i = 0; i < 24; i++)
            {
                mesh.TextureCoordinates.Add(new Point(0, 0));
            }
            #endregion

            // The cone to add is chosen by which maximum coordinate equals an axis length, testing
            // X, then Y, then Z, and the first match wins. The X bar matches on _dMaxX, the Y bar
            // on _dMaxY and the Z bar on _dMaxZ. Each cone starts at the bar's far end and runs
            // ArrowHeightDef further out.
            if (_dMaxX == XAxisLen)
            {
                // 画箭头
                ConeTessellateXAxis(XAxisLen, XAxisLen+ ArrowHeightDef, ArrowWidthDef / 2d, mesh);

            }
            else if (_dMaxY == YAxisLen)
            {
                // 画箭头
                ConeTessellateYAxis(YAxisLen, YAxisLen + ArrowHeightDef, ArrowWidthDef / 2d, mesh);
            }
            else if (_dMaxZ == ZAxisLen)
            {
                // 画箭头
                ConeTessellateZAxis(ZAxisLen, ZAxisLen + ArrowHeightDef, ArrowWidthDef / 2d, mesh);

            }

            // Freezing makes the mesh read-only, so a size change never edits it; CreateModel
            // builds new meshes instead.
            mesh.Freeze();
            return mesh;
        }

        #region 画一个Y轴向圆锥
        /// <summary>
        /// Appends a cone along +Y to a mesh that already holds the box. The base circle sits at
        /// _dMinY and the apex at _dMaxY, both on the Y axis. Every index is offset by the mesh's
        /// position count taken before appending, so the indices point past the box vertices.
        /// </summary>
        private void ConeTessellateYAxis(double _dMinY, double _dMaxY, double _dRadius, MeshGeometry3D mesh)
        {

            int _iBottomCap = ArrowIdx, _iBody = ArrowIdx;
            double theta = MathUtils.DegreesToRadians(360);
            double startY = _dMinY;
            double endY = _dMaxY;

            // With 6 segments, dt is 60° and dy is one sixth of the cone height; for example, a
            // height of 12 puts the rings 2 apart.
            double dt = theta / _iBottomCap;
            double dy = (endY - startY) / _iBody;

            int iPositionsCount = mesh.Positions.Count;

            #region 画一个圆锥的body
            // Rings i = 0..6 with points r = 0..6 give 49 vertices. r = 6 lands at 360° on the
            // same spot as r = 0, which closes the seam, and the last ring has radius 0 at the
            // apex.
            for (int i = 0; i <= _iBody; i++)
            {
                double y = startY + i * dy;

                for (int r = 0; r <= _iBottomCap; r++)
                {
                    double t = r * dt;
                    mesh.Positions.Add(GetPositionYCone(t, y, _dRadius,_dMinY));
                    mesh.Normals.Add(GetNormalYCone(t, y, _dRadius));
                }
            }

            // i2 and i3 are the first vertex of this ring and of the next. With 7 points per ring,
            // i = 0 and j = 0 give the triangles (0, 7, 1) and (1, 7, 8), each plus the base
            // offset.
            for (int i = 0; i < _iBody; i++)
            {
                for (int j = 0; j < _iBottomCap; j++)
                {
                    int i0 = j;
                    int i1 = j + 1;
                    int i2 = i * (_iBottomCap + 1);
                    int i3 = (i + 1) * (_iBottomCap + 1);

                    mesh.TriangleIndices.Add(i0 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i3 + iPositionsCount);
                }
            }
            #endregion


            #region 画一个圆锥的Bottom
            // perimeter，圆锥底边的最外面的圈共有(_iBottomCap + 1)个圆周上的点，加这些点的数量
            iPositionsCount = mesh.Positions.Count;

            // The base centre is vertex c and the rim points are c+1 to c+7; all of them face -Y.
            Point3D center = new Point3D(0, _dMinY, 0);
            mesh.Positions.Add(center);
            mesh.Normals.Add(new Vector3D() { X = 0, Y = -1, Z = 0 });

            for (int r = 0; r <= _iBottomCap; r++)
            {
                double t = r * dt;
                mesh.Positions.Add(GetPositionYCone(t, _dMinY, _dRadius, _dMinY));
                mesh.Normals.Add(new Vector3D() { X = 0, Y = -1, Z = 0 });

            }

            // 我们是多边形的各个点作为一个三角形的点来构建物体
            for (int r = 0; r <= _iBottomCap; r++)
            {
                // Triangle r joins the centre, c+r and c+r+1; r = 6 uses c+7, which lies at 360°
                // on the same spot as c+1, closing the fan.
                mesh.TriangleIndices.Add(iPositionsCount);
                mesh.TriangleIndices.Add(r + iPositionsCount);
                mesh.TriangleIndices.Add(r + 1 + iPositionsCount);
            }
            #endregion
        }

        #endregion

        #region 画一个Z轴向圆锥
        /// <summary>
        /// Builds the same cone as the Y version, but along +Z, with the base disc at z = _dMinZ
        /// facing -Z; the indices are offset by the current position count in the same way.
        /// </summary>
        private void ConeTessellateZAxis(double _dMinZ, double _dMaxZ, double _dRadius, MeshGeometry3D mesh)
        {

            int _iBottomCap = ArrowIdx, _iBody = ArrowIdx;
            double theta = MathUtils.DegreesToRadians(360);
            double startZ = _dMinZ;
            double endZ = _dMaxZ;
            // With 6 segments, dt is 60° and dz is one sixth of the cone height.
            double dt = theta / _iBottomCap;
            double dz = (endZ - startZ) / _iBody;

            int iPositionsCount = mesh.Positions.Count;

            #region 画一个圆锥的body
            for (int i = 0; i <= _iBody; i++)
            {
                double z = startZ + i * dz;

                for (int r = 0; r <= _iBottomCap; r++)
                {
                    double t = r * dt;
                    mesh.Positions.Add(GetPositionZCone(t, z, _dRadius, _dMinZ));
                    mesh.Normals.Add(GetNormalZCone(t, z, _dRadius));
                }
            }

            for (int i = 0; i < _iBody; i++)
            {
                for (int j = 0; j < _iBottomCap; j++)
                {
                    int i0 = j;
                    int i1 = j + 1;
                    int i2 = i * (_iBottomCap + 1);
                    int i3 = (i + 1) * (_iBottomCap + 1);

                    mesh.TriangleIndices.Add(i0 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i3 + iPositionsCount);
                }
            }
            #endregion


            #region 画一个圆锥的Bottom
            // perimeter，圆锥底边的最外面的圈共有(_iBottomCap + 1)个圆周上的点，加这些点的数量
            iPositionsCount = mesh.Positions.Count;

            // The base centre is vertex c and the rim points are c+1 to c+7, so the fan below
            // closes on c+7.
            Point3D center = new Point3D() { X = 0, Y = 0, Z = _dMinZ };
            mesh.Positions.Add(center);
            mesh.Normals.Add(new Vector3D() { X = 0, Y = 0, Z = -1 });

            for (int r = 0; r <= _iBottomCap; r++)
            {
                double t = r * dt;

                mesh.Positions.Add(GetPositionZCone(t, _dMinZ, _dRadius,_dMinZ));
                mesh.Normals.Add(new Vector3D() { X = 0, Y = 0, Z = -1 });

            }

            // 我们是多边形的各个点作为一个三角形的点来构建物体
            for (int r = 0; r <= _iBottomCap; r++)
            {
                mesh.TriangleIndices.Add(iPositionsCount);
                mesh.TriangleIndices.Add(r + iPositionsCount);
                mesh.TriangleIndices.Add(r + 1 + iPositionsCount);
            }
            #endregion
        }

        #endregion


        #region 画一个X轴向圆锥
        /// <summary>
        /// Builds the same cone as the Y version, but along +X, starting where the X bar ends; the
        /// base disc at x = _dMinX faces -X.
        /// </summary>
        private void ConeTessellateXAxis(double _dMinX, double _dMaxX, double _dRadius, MeshGeometry3D mesh)
        {

            int _iBottomCap = ArrowIdx, _iBody = ArrowIdx;
            double theta = MathUtils.DegreesToRadians(360);
            double startX = _dMinX;
            double endX = _dMaxX;
            double dt = theta / _iBottomCap;
            double dx = (endX - startX) / _iBody;

            int iPositionsCount = mesh.Positions.Count;

            #region 画一个圆锥的body
            for (int i = 0; i <= _iBody; i++)
            {
                double x = startX + i * dx;

                for (int r = 0; r <= _iBottomCap; r++)
                {
                    double t = r * dt;
                    mesh.Positions.Add(GetPositionXCone(t, x, _dRadius, _dMinX));
                    mesh.Normals.Add(GetNormalXCone(t, x, _dRadius));
                }
            }

            for (int i = 0; i < _iBody; i++)
            {
                for (int j = 0; j < _iBottomCap; j++)
                {
                    int i0 = j;
                    int i1 = j + 1;
                    int i2 = i * (_iBottomCap + 1);
                    int i3 = (i + 1) * (_iBottomCap + 1);

                    mesh.TriangleIndices.Add(i0 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i2 + iPositionsCount);
                    mesh.TriangleIndices.Add(i0 + i3 + iPositionsCount);
                    mesh.TriangleIndices.Add(i1 + i3 + iPositionsCount);
                }
            }
            #endregion


            #region 画一个圆锥的Bottom
            // perimeter，圆锥底边的最外面的圈共有(_iBottomCap + 1)个圆周上的点，加这些点的数量
            iPositionsCount = mesh.Positions.Count;

            // The base centre is vertex c on the X axis, with the rim points c+1 to c+7 after it.
            Point3D center = new Point3D() { X = _dMinX, Y = 0, Z = 0 };
            mesh.Positions.Add(center);
            mesh.Normals.Add(new Vector3D() { X = -1, Y = 0, Z = 0 });

            for (int r = 0; r <= _iBottomCap; r++)
            {
                double t = r * dt;

                mesh.Positions.Add(GetPositionXCone(t, _dMinX, _dRadius, _dMinX));
                mesh.Normals.Add(new Vector3D() { X = -1, Y = 0, Z = 0 });

            }

            // 我们是多边形的各个点作为一个三角形的点来构建物体
            for (int r = 0; r <= _iBottomCap; r++)
            {
                // Same fan as the other cones: the centre, rim point r, and rim point r+1.
                mesh.TriangleIndices.Add(iPositionsCount);
                mesh.TriangleIndices.Add(r + iPositionsCount);
                mesh.TriangleIndices.Add(r + 1 + iPositionsCount);
            }
            #endregion
        }




        #endregion


        #region 计算圆锥相关 (Y轴向，Z轴和X轴向一样)

        /// <summary>
        /// 计算圆锥上某个点
        /// </summary>
        /// <param name="t">角度</param>
        /// <param name="y">y坐标</param>
        /// <param name="dRadius">半径</param>
        private Point3D GetPositionYCone(double t, double y, double dRadius,double dMinY)
        {
            // r曲线随着y的值线性变化
            double r = (1 - ((y-dMinY)/ArrowHeightDef)) * dRadius;

            // The radius shrinks linearly from dRadius at dMinY to 0 at dMinY + ArrowHeightDef.
            // For example, radius 5, height 10 and y 4 above the base give r = (1 - 0.4) × 5 = 3;
            // the point is then placed on that circle at angle t in the XZ plane.
            double x = r * System.Math.Cos(t);
            double z = r * System.Math.Sin(t);

            return new Point3D(x, y, z);
        }

        /// <summary>
        /// 计算z轴箭头上的点
        /// </summary>
        /// <param name="t">角度</param>
        /// <param name="zp">z坐标</param>
        /// <param name="dRadius">半径</param>
        /// <returns></returns>
        private Point3D GetPositionZCone(double t, double zp, double dRadius,double dMinZ)
        {
            // r曲线随着z的值线性变化
            double r = (1 - ((zp-dMinZ)/ArrowHeightDef)) * dRadius;

            // The circle lies in the XY plane at height zp, with the radius tapering exactly as in
            // GetPositionYCone.
            double x = r * System.Math.Cos(t);
            double y = r * System.Math.Sin(t);

            return new Point3D(x, y, zp);
        }

        /// <summary>
        /// 计算x轴箭头上的点
        /// </summary>
        /// <param name="t">角度</param>
        /// <param name="xp">x坐标</param>
        /// <param name="dRadius">半径</param>
        /// <returns></returns>
        private Point3D GetPositionXCone(double t, double xp, double dRadius,double dMinX)
        {
            // r曲线随着x的值线性变化
            double r = (1 - ((xp-dMinX)/ArrowHeightDef)) * dRadius;

            // The circle lies in the YZ plane at xp; the cosine goes to y and the sine to z.
            double y = r * System.Math.Cos(t);
            double z = r * System.Math.Sin(t);

            return new Point3D(xp, y, z);

        }

        /// <summary>
        /// Returns (dRadius·cos t, 1, dRadius·sin t), which points outward around the rim and along
        /// +Y. The vector is not scaled to unit length and depends only on t and dRadius.
        /// </summary>
        private Vector3D GetNormalYCone(double t, double y, double dRadius)
        {
          double r=dRadius;

            double x = r * System.Math.Cos(t);
            double z = r * System.Math.Sin(t);

            return new Vector3D(x, 1, z);
        }

        /// <summary>
        /// Uses the same vector formula as GetNormalYCone, built from t and dRadius.
        /// </summary>
        private Vector3D GetNormalZCone(double t, double y, double dRadius)
        {
            double r = dRadius;

            double x = r * System.Math.Cos(t);
            double z = r * System.Math.Sin(t);

            return new Vector3D(x, 1, z);
        }

        /// <summary>
        /// Uses the same vector formula as GetNormalYCone, built from t and dRadius.
        /// </summary>
        private Vector3D GetNormalXCone(double t, double y, double dRadius)
        {
            double r = dRadius;

            double x = r * System.Math.Cos(t);
            double z = r * System.Math.Sin(t);

            return new Vector3D(x, 1, z);
        }

        #endregion



        #endregion


        #region 封装一些事件
        /// <summary>
        /// Resizing3D.OnResizingEvent的回调事件
        /// </summary>
        /// <param name="szName"></param>
        /// <param name="dDelta"></param>
        /// <returns></returns>        
        private bool OnResizingEventProcess(string szName, double dDelta)
        {
            // With no subscriber it returns false, which reports the change as refused, so the
            // public delegate alone decides whether a drag may resize.
            if (OnResizingEvent != null)
            {
                // bCheck is not passed, so it keeps its default of true.
                return OnResizingEvent(szName, dDelta);
            }
            return false;
        }

        /// <summary>
        /// AxisLine拖拽开始的回调事件
        /// </summary>
        /// <param name="szName"></param>
        private void OnSizeChangeStartProcess(string szName)
        {
            // Reports the axis's current length; any name other than the Y or Z axis name falls
            // back to XAxisLen.
            if (OnResizeStartEventProcess != null)
            {
                double dValue = XAxisLen;
                if (szName == BaseGeometry3DSetting.szYAxisName)
                {
                    dValue = YAxisLen;
                }
                else if (szName == BaseGeometry3DSetting.szZAxisName)
                {
                    dValue = ZAxisLen;
                }

                OnResizeStartEventProcess(szName, dValue);
            }
        }

        /// <summary>
        /// AxisLine拖拽结束的回调事件
        /// </summary>
        /// <param name="szName"></param>
        private void OnSizeChangeEndProcess(string szName)
        {
            // Follows the same name-to-length choice as OnSizeChangeStartProcess, reading the
            // length at the moment the drag ends.
            if (OnResizeEndEventProcess != null)
            {
                double dValue = XAxisLen;
                if (szName == BaseGeometry3DSetting.szYAxisName)
                {
                    dValue = YAxisLen;
                }
                else if (szName == BaseGeometry3DSetting.szZAxisName)
                {
                    dValue = ZAxisLen;
                }

                OnResizeEndEventProcess(szName, dValue);
            }
        }

        /// <summary>
        /// update the display of edges
        /// </summary>
        private void UpdateAllAxisEndsPoint()
        {
            // Rebuilds the endpoints from the current lengths and projects each end. A line is
            // moved only when its name matches and its projected end has changed, so lines for
            // unchanged axes are left alone.
            Dictionary<string, Point3DCollection> axisDictPoints = GetModel3DWireframesPoints();
            foreach (var item in axisDictPoints)
            {
                Point pointEnd = Convert3DPointTo2DPoint(item.Value[1], false);              
                foreach (var line in Axis2DLines)
                {
                    // 修改原来的line
                    if (item.Key == line.WireframeName && pointEnd != line.axisEnd)
                    {
                        line.ModifyLineEnd(pointEnd);
                    }
                }
            }
        }
        #endregion


        #region 封装对跳一些设置方法
        /// <summary>
        /// 由于geometryModel3d对象没有保留自定义的颜色变化，那么在有颜色变化时借助MeshGeometry3D找到对应的geometryModel3D来设置对应的颜色变化
        /// </summary>
        private void PostSetAxisBrush()
        {
            // Finds each model's axis by comparing its Geometry with the dictionary meshes by
            // reference, which works because CreateModel assigned exactly these mesh objects. It
            // therefore has to run after CreateModel. Every key other than X and Y gets the Z
            // colour, or Transparent when ZAxisEnable is false.
            foreach (Model3D item in _content.Children)
            {
                // Every child of the group is a GeometryModel3D that CreateModel added, so this
                // cast finds a model for each entry.
                GeometryModel3D material = item as GeometryModel3D;
                foreach (KeyValuePair<string, MeshGeometry3D> kv in _meshGeometry)
                {
                    if (material.Geometry == kv.Value)
                    {
                        if(kv.Key==BaseGeometry3DSetting.szXAxisName)
                        {
                            material.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultXAxisBrush);
                            material.BackMaterial = new DiffuseMaterial(BaseGeometry3DSetting.DefaultXAxisBrush);
                        }
                        else if (kv.Key == BaseGeometry3DSetting.szYAxisName)
                        {
                            material.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultYAxisBrush);
                            material.BackMaterial = new DiffuseMaterial(BaseGeometry3DSetting.DefaultYAxisBrush);
                        }
                        else
                        {
                            if (ZAxisEnable)
                            {
                                material.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultZAxisBrush);
                                material.BackMaterial = new DiffuseMaterial(BaseGeometry3DSetting.DefaultZAxisBrush);
                            }
                            else
                            {
                                material.Material = new DiffuseMaterial(Brushes.Transparent);
                                material.BackMaterial = new DiffuseMaterial(Brushes.Transparent);
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }

}
