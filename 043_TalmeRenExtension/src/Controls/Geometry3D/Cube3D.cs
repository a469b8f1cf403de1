/*
 * Models a box centered on the origin and the animated unfolding of its six faces into a flat net.
 * The three dimension properties write through to the shared BaseModelData and keep the
 * half-extent fields in step. CreateModel then tessellates the faces and builds one
 * GeometryModel3D per face with its brush. It hands off to one of eleven builder methods, which
 * nest the faces in Model3DGroup trees and record the fold rotations in animationInfos. The
 * unfolded net used by the size, center-offset and outline methods assumes those same folds, so a
 * change to a layout has to be made in all of them. baseData must be assigned before the
 * dimensions are set, and CreateModel must run before any query that reads _meshGeometry,
 * AllModel3D or Content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows;
using HelixToolkit.Wpf;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class Cube3D : BaseModel3D
    {
        /// <summary>
        /// Half-extents of the box on each axis: X follows CubeLength, Y follows CubeHeight and Z
        /// follows CubeWidth, each as plus or minus half the value. Only the property setters write
        /// them. After the parameterless constructor they stay 0, and any mesh built at that point
        /// collapses to the origin until each dimension has been assigned.
        /// </summary>
        double _dMinX = 0;
        double _dMinY = 0;
        double _dMinZ = 0;
        double _dMaxX = 0;
        double _dMaxY = 0;
        double _dMaxZ = 0;

        //正方体有三个属性：长、宽、高.
        private double _dDefaultCubeLength = 1;             //默认值：长
        private double _dDefaultCubeWidth = 1;              //默认值：宽
        private double _dDefaultCubeHeight = 1;             //默认值：高

        /// <summary>
        /// Face keys shared by _meshGeometry, AllModel3D, ModelWireframes and the outline switch in
        /// CreateExpanedSurfaceInfoByNameAndType. They are also compared with
        /// SurfaceInfo.surfaceName to carry brushes over, so a renamed key no longer matches
        /// surface entries stored under the old name.
        /// </summary>
        const string szBottomName = "bottom";      //底面(水平面)
        const string szLeftName = "left";          //左面
        const string szTopName = "top";            //顶面(水平面)
        const string szRightName = "right";        //右面
        const string szFrontName = "front";        //正面
        const string szBackName = "back";          //背面

        /// <summary>
        /// The getter reads baseData.Cube when it exists and otherwise the default. The setter
        /// stores the value and recomputes the X half-extents: 4 gives _dMinX = -2 and _dMaxX = 2.
        /// Without cube data the setter discards the value and derives the extents from the default
        /// 1, giving plus or minus 0.5. A compound assignment such as CubeLength += d in
        /// Adjust3DObject reads through the getter, so it starts from the stored value.
        /// </summary>
        public double CubeLength
        {
            get
            {
                if (baseData != null && baseData.Cube != null)
                {
                    return baseData.Cube.CubeLength;
                }
                else
                    return _dDefaultCubeLength;
            }
            set
            {
                if (baseData != null && baseData.Cube != null)
                {
                    baseData.Cube.CubeLength = value;
                    _dMinX = value / 2 * -1;
                    _dMaxX = value / 2;
                }
                else
                {
                    _dMinX = _dDefaultCubeLength / 2 * -1;
                    _dMaxX = _dDefaultCubeLength / 2;
                }
            }
        }
        /// <summary>
        /// Same pattern as CubeLength, but the width drives the Z half-extents. It is the depth
        /// between the back face at _dMinZ and the front face at _dMaxZ.
        /// </summary>
        public double CubeWidth
        {
            get
            {
                if (baseData != null && baseData.Cube != null)
                {
                    return baseData.Cube.CubeWidth;
                }
                else
                    return _dDefaultCubeWidth;
            }
            set
            {
                if (baseData != null && baseData.Cube != null)
                {
                    baseData.Cube.CubeWidth = value;
                    _dMinZ = value / 2 * -1;
                    _dMaxZ = value / 2;
                }
                else
                {
                    _dMinZ = _dDefaultCubeWidth / 2 * -1;
                    _dMaxZ = _dDefaultCubeWidth / 2;
                }
            }
        }
        /// <summary>
        /// Same pattern again for the vertical Y axis. The height also sets how far the side, front
        /// and back flaps reach in the unfolded layouts, because each of them is CubeHeight tall
        /// before folding.
        /// </summary>
        public double CubeHeight
        {
            get
            {
                if (baseData != null && baseData.Cube != null)
                {
                    return baseData.Cube.CubeHeight;
                }
                else
                    return _dDefaultCubeHeight;
            }
            set
            {
                if (baseData != null && baseData.Cube != null)
                {
                    baseData.Cube.CubeHeight = value;
                    _dMinY = value / 2 * -1;
                    _dMaxY = value / 2;
                }
                else
                {
                    _dMinY = _dDefaultCubeHeight / 2 * -1;
                    _dMaxY = _dDefaultCubeHeight / 2;
                }
            }
        }

        /// <summary>
        /// Sets no model data or half-extents here and builds no model. The caller has to supply
        /// data, assign the dimensions and call CreateModel before the shape exists.
        /// </summary>
        public Cube3D()
            : base()
        { }
        
        /// <summary>
        /// Main construction path. It makes sure model data exists, stores the scale ratio and the
        /// data, applies the three dimensions, then builds the model for the chosen expand type.
        /// The expand type defaults to the packed layout.
        /// </summary>
        public Cube3D(double dLength, double dWidth, double dHeight, ref BaseModelData bData, double dRatio,int iExpandType = (int)E_3DMODEL_EXPAND_TYPE.停靠正方形)
            : base()
        {
            // bData is passed by ref, so a newly created BaseModelData with an empty CubeData
            // replaces the caller's null variable. The caller then holds the same object this
            // model writes its dimensions into. A non-null bData whose Cube is null is kept as is,
            // and the setters then fall back to the default size.
            if(null == bData)
                {
                    bData = new BaseModelData();
                    bData.Cube = new CubeData();
                }

            // baseData has to be assigned before the dimension setters run. If the dimensions were
            // assigned first, on a model whose baseData is still null or lacks cube data, the
            // setters would keep the default size of 1 instead of dLength, dWidth and dHeight.
            BaseRatio = dRatio;
            baseData = bData;
            CubeLength = dLength;
            CubeHeight = dHeight;
            CubeWidth = dWidth;

            CreateModel(iExpandType);
        }

        /// <summary>
        /// Rebuilds everything from the current half-extents: fresh face meshes and wireframes, one
        /// GeometryModel3D per face, a new Model3DGroup root, and a new list of fold animations for
        /// the layout in iExpandType. Adjust3DObject calls it again after every resize, so the
        /// previous Content tree and animation entries are replaced rather than updated.
        /// </summary>
        public override void CreateModel(int iExpandType = 0)
        {
            // Tessellate also clears and refills ModelWireframes, which AddSurfaceWireframe reads
            // later in this method, so it has to come first.
            _meshGeometry = Tessellate();

            //create surface model 3d 
            this.AllModel3D = new Dictionary<string, GeometryModel3D>();
            foreach (var item in this._meshGeometry)
            {
                GeometryModel3D g = new GeometryModel3D();
                g.Geometry = item.Value;
                // A face takes its front and back materials from the stored surface entry that has
                // the same name and a non-null brush. If several entries match, the last one wins.
                // A face with no match gets no material at all.
                if (baseData.SurfaceInfos != null && baseData.SurfaceInfos.Count > 0)
                {
                    foreach (var it in baseData.SurfaceInfos)
                    {
                        if (it.surfaceName == item.Key && null != it.surfaceBrush)
                        {
                            g.Material = new DiffuseMaterial(it.surfaceBrush);
                            g.BackMaterial = new DiffuseMaterial(it.surfaceBrush);
                        }
                    }
                }
                // AllModel3D has to be complete before the switch below, because every builder
                // looks faces up in it by name.
                this.AllModel3D.Add(item.Key, g);
            }

            //create 3D model content
            this._content = new Model3DGroup();
            // The layout is recorded before the builders run because AddSurfaceWireframe checks
            // baseData.ExpandType to decide whether to attach wireframes. If it were assigned
            // afterwards, that check would still see the previous layout.
            baseData.ExpandType = iExpandType;
            // Cleared so that a rebuild does not keep the fold rotations of an earlier layout
            // alongside the new ones.
            this.animationInfos.Clear();
            switch (iExpandType)
            {
                // The packed type and 左右 share the first builder and so get the same fold data.
                // They differ only in the wireframes and in the animation state set below. Unknown
                // values fall back to the same builder.
                case (int)E_3DMODEL_EXPAND_TYPE.停靠正方形:
                case (int)E_3DMODEL_EXPAND_TYPE.左右:
                    {
                        this.CreateModel_ExpandType_01();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                    {
                        this.CreateModel_ExpandType_02();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                    {
                        this.CreateModel_ExpandType_03();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                    {
                        this.CreateModel_ExpandType_04();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                    {
                        this.CreateModel_ExpandType_05();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                    {
                        this.CreateModel_ExpandType_06();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                    {
                        this.CreateModel_ExpandType_07();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                    {
                        this.CreateModel_ExpandType_08();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                    {
                        this.CreateModel_ExpandType_09();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                    {
                        this.CreateModel_ExpandType_10();
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                    {
                        this.CreateModel_ExpandType_11();
                        break;
                    }
                default:
                    {
                        this.CreateModel_ExpandType_01();
                        break;
                    }
            }

            // Publishing _content as Content is what GetExpanded3DSize and GetExpanded3DCenter
            // later measure.
            Content = _content;

            // Only the packed type starts in STATE_PACKED. Every other value, including unknown
            // ones that reuse the first builder, is marked as already expanded.
            if (iExpandType == (int)E_3DMODEL_EXPAND_TYPE.停靠正方形)
            {
                mode3DAnimationState = AnimationState.STATE_PACKED;
            }
            else
            {
                mode3DAnimationState = AnimationState.STATE_EXPANDED;
            }
        }

        //返回cube线框的点(6面，一面4个点构成的4条线段)
        public override Dictionary<string, Point3DCollection> GetModel3DWireframesPoints()
        {
            // Produces two segments per mesh in MeshGeometryList, one from position 0 to 1 and one
            // from 1 to 2. They are keyed by a running counter ("0", "1", "2" and so on) across
            // all meshes, so the keys carry no face name. If the list holds the quads from
            // Tessellate, these are two adjacent edges of each face and the other two edges are
            // left out.
            Dictionary<string, Point3DCollection> _wireframePoints = new Dictionary<string, Point3DCollection>();

            int _iCount = 0;
            foreach (var mesh in this.MeshGeometryList)
            {
                Point3DCollection point = new Point3DCollection() { mesh.Positions[0], mesh.Positions[1] };
                _wireframePoints.Add(_iCount.ToString(), point);
                _iCount++;
                point = new Point3DCollection() { mesh.Positions[1], mesh.Positions[2] };
                _wireframePoints.Add(_iCount.ToString(), point);
                _iCount++;
            }

            return _wireframePoints;
        }


        //返回当前模型的平铺后的2D尺寸信息(整个图形框的<包含线框的宽度>,其长方形左上角(0,0)的偏移位置)
        public override Rect GetModel3DPacked2DSize()
        {
            // Takes the eight corners of the packed box, projects them with
            // ConvertPoint3DListToPointCollection, and bounds the projected points with a
            // rectangle from MathUtils.GetRectFromPoints.
            Point3D point1 = new Point3D(_dMinX, _dMinY, _dMinZ);
            Point3D point2 = new Point3D(_dMaxX, _dMinY, _dMinZ);
            Point3D point3 = new Point3D(_dMaxX, _dMinY, _dMaxZ);
            Point3D point4 = new Point3D(_dMinX, _dMinY, _dMaxZ);

            Point3D point5 = new Point3D(_dMinX, _dMaxY, _dMinZ);
            Point3D point6 = new Point3D(_dMaxX, _dMaxY, _dMinZ);
            Point3D point7 = new Point3D(_dMaxX, _dMaxY, _dMaxZ);
            Point3D point8 = new Point3D(_dMinX, _dMaxY, _dMaxZ);
            List<Point3D> points = new List<Point3D>();
            points.Add(point1);
            points.Add(point2);
            points.Add(point3);
            points.Add(point4);
            points.Add(point5);
            points.Add(point6);
            points.Add(point7);
            points.Add(point8);

            //第二个参数为true时表示为屏幕坐标系 默认为false 方便计算方向
            PointCollection points2dInVisual = ConvertPoint3DListToPointCollection(points, true);
            List<Point> _p2dOfVisal = new List<Point>();
            _p2dOfVisal.AddRange(points2dInVisual);

            // The full thickness is added to Width and Height while X and Y stay where they were.
            // The extra room therefore lies only on the right and bottom of the rectangle.
            Rect rt = MathUtils.GetRectFromPoints(_p2dOfVisal);
            rt.Width += baseData.CtrlWireframeThickness;
            rt.Height += baseData.CtrlWireframeThickness;

            return rt;
        }

        //返回各个表面的3D点
        Dictionary<string, Point3DCollection> GetModel3DSurfacesPoints()
        {
            // Copies each face's packed corner positions into a new collection keyed by face name,
            // so later projection works on these collections rather than on the frozen mesh
            // positions.
            Dictionary<string, Point3DCollection> _surfacePoints = new Dictionary<string, Point3DCollection>();

            foreach (var mesh in this._meshGeometry)
            {
                Point3DCollection points3 = new Point3DCollection(mesh.Value.Positions);
                _surfacePoints.Add(mesh.Key, points3);
            }

            return _surfacePoints;
        }

        //根据当前鼠标点进行调整模型尺寸
        public override bool Adjust3DObject(string szName, double dDelta, int xDiv, int yDiv)
        {
            // Resizes along the named axis. The X axis name changes CubeLength, the Y axis name
            // changes CubeHeight, and any other name, not only the Z axis, changes CubeWidth. With
            // baseData.Cube present, a length of 2 and a dDelta of 0.5 give 2.5 and half-extents
            // of plus or minus 1.25. Negative deltas are applied as given, so a dimension can
            // reach zero or below.
            bool bChanged = false;
            if (szName == BaseGeometry3DSetting.szXAxisName)
            {
                CubeLength += dDelta;
            }
            else if (szName == BaseGeometry3DSetting.szYAxisName)
            {
                CubeHeight += dDelta;
            }
            else
            {
                CubeWidth += dDelta;
            }

            // The meshes are frozen, so a resize takes effect only by rebuilding the whole model
            // with the current layout. This also resets the fold animations and Content.
            this.CreateModel(baseData.ExpandType);

            // The base class call runs after the rebuild, so it sees the new size, and its result
            // is what this method returns.
            bChanged = base.Adjust3DObject(szName, dDelta, xDiv, yDiv);

            return bChanged;
        }


        /// <summary>
        /// Returns the positive half-extents. They equal half of each dimension only once that
        /// dimension's setter has run.
        /// </summary>
        public override void GetXYZAxisCurMaxValueIn3DSpace(out double x, out double y, out double z)
        {
            x = _dMaxX;
            y = _dMaxY;
            z = _dMaxZ;
        }

        //返回展开后的3D中的边框尺寸信息
        public override Rect3D GetExpanded3DSize()
        {
            // Measured from the live Content tree rather than derived from the dimensions as
            // GetExpanded2DSize does.
            return Content.Bounds;
        }

        //展开后返回3D空间的中心点
        public override Point3D GetExpanded3DCenter()
        {
            // Center of that same live bounding box, computed by MathUtils.GetCenter.
            Rect3D rt = Content.Bounds;
            Point3D point = MathUtils.GetCenter(rt);
            return point;
        }

        //返回展开的2D尺寸 (默认的居中点也是矩形的中心点)
        public override Size GetExpanded2DSize()
        {
            // Computes the unfolded net's size in model units from the dimensions, scales it by
            // BaseRatio and adds one wireframe thickness. In each case the width is the strip of
            // faces laid side by side and the height is the band across it. With length 2, width 1
            // and height 1, the 左右 net is 6 by 3, so BaseRatio 10 and thickness 2 give 62 by 32.
            // These sums must agree with the outlines in CreateExpanedSurfaceInfoByNameAndType.
            double width = 0; 
            double height = 0;
            switch (baseData.ExpandType)
            {
                case (int)E_3DMODEL_EXPAND_TYPE.左右: 
                    {
                        // Strip along X: bottom (length), right (height), top (length), left
                        // (height). Across it: back flap (height), bottom (width), front flap
                        // (height).
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeHeight;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                    {
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        // Same strip, but the front is turned sideways beside the right face, so
                        // the front band adds CubeLength instead of CubeHeight.
                        height = CubeHeight + CubeWidth + CubeLength;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                    {
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeHeight;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                    {
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeLength;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                    {
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeHeight;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                    {
                        width = CubeLength + CubeHeight + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeLength;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                    {
                        // The left face hangs off the back flap at the far left, so the strip is
                        // left (width), bottom (length), right (height) and top (length).
                        width = CubeWidth + CubeHeight + CubeLength + CubeLength;
                        height = CubeHeight + CubeWidth + CubeHeight;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                    {
                        width = CubeWidth + CubeLength + CubeLength + CubeHeight;
                        height = CubeHeight + CubeWidth + CubeLength;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                    {
                        width = CubeWidth + CubeHeight + CubeLength + CubeLength;
                        height = CubeHeight + CubeWidth + CubeHeight;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                    {
                        // 前左略扩展 carries the top on the front flap beside the right face. The strip
                        // is left (width), bottom (length), right (height) and top (width), and
                        // the band gains the front's CubeLength.
                        width = CubeWidth + CubeHeight + CubeLength + CubeWidth;
                        height = CubeHeight + CubeWidth + CubeLength;

                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                    {
                        // 侧正左右 lays front and left off the back flap to the left. This gives a
                        // five-face strip of front (length), left (width), bottom (length), right
                        // (height) and top (length), and a band of only the back's height plus the
                        // bottom's width.
                        width = CubeLength + CubeWidth + CubeHeight + CubeLength + CubeLength;
                        height = CubeHeight + CubeWidth;

                        break;
                    }
                default:
                    {
                        // The packed type has no case here, so it and any unknown value get zero.
                        // The returned size is then just the wireframe thickness in each
                        // direction.
                        width = 0;
                        height = 0;
                        break;
                    }
            }

            // Model units become 2D units through BaseRatio. The thickness is added afterwards and
            // is not scaled.
            return new Size(width * BaseRatio + baseData.CtrlWireframeThickness, height * BaseRatio + baseData.CtrlWireframeThickness);
        }

        /// <summary>
        /// Returns where the center of the unfolded net lies relative to the cube's origin, scaled
        /// to 2D. Each case picks the net's most negative X and the Z of its far back edge. Each
        /// magnitude is then subtracted from half the net size on that axis.
        /// </summary>
        public override Point GetExpanded2DCenterOffset()
        {
            Size _szExpanded = GetExpanded2DSize();
            // These starting values are kept only for the packed type and unknown values, which
            // have no case. Combined with the thickness-only size from GetExpanded2DSize, a small
            // thickness makes the result negative.
            double offsetX = _dMinX; 
            double offsetY = _dMinZ;

            //offsetX左正右负，offsetY上正下负
            switch (baseData.ExpandType)
            {
                case (int)E_3DMODEL_EXPAND_TYPE.左右:
                case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                    {
                        offsetX = _dMinX;
                        // For these four layouts the net starts at the bottom face's left edge,
                        // and its far edge is the outer edge of the back flap, CubeHeight beyond
                        // _dMinZ.
                        offsetY = _dMinZ - CubeHeight;
                        // When bExpandInvert is set, 仰靠正方形 and 前后展开扩展, whose front flap is
                        // CubeLength deep, measure the far edge CubeLength beyond _dMinZ instead.
                        // This mirrors the vertical result: with height 1 and length 2 it is 0.5
                        // normally and -0.5 inverted, ignoring thickness and before scaling.
                        if ((baseData.ExpandType == (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形 || baseData.ExpandType == (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展) && bExpandInvert)
                        {
                            offsetY = _dMinZ - CubeLength;
                        }
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                    {
                        // In 左右展开扩展 and 向前翻折扩展 the left face lies flat beyond _dMinX. The leftmost
                        // X is _dMinX plus twice _dMinY, which is CubeHeight further out: length 2
                        // and height 1 give -2.
                        offsetX = _dMinX + _dMinY * 2;
                        offsetY = _dMinZ - CubeHeight;
                        if (baseData.ExpandType == (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展 && bExpandInvert)
                        {
                            offsetY = _dMinZ - CubeLength;
                        }
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                    {
                        // In the 略扩展 layouts the left face hangs off the back flap, so the
                        // leftmost X moves CubeWidth beyond _dMinX, which is twice the negative Z
                        // half-extent.
                        offsetX = _dMinX + _dMinZ * 2;
                        offsetY = _dMinZ - CubeHeight;
                        if ((baseData.ExpandType == (int)E_3DMODEL_EXPAND_TYPE.左后略扩展 || baseData.ExpandType == (int)E_3DMODEL_EXPAND_TYPE.前左略扩展) && bExpandInvert)
                        {
                            offsetY = _dMinZ - CubeLength;
                        }
                        break;
                    }
                case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                    {
                        // 侧正左右 places front and left beyond the bottom, so the leftmost X is
                        // CubeWidth plus CubeLength past _dMinX. When inverted, the far edge is
                        // taken as _dMinZ itself.
                        offsetX = _dMinX - CubeWidth - CubeLength;
                        offsetY = _dMinZ - CubeHeight;
                        if (bExpandInvert)
                        {
                            offsetY = _dMinZ;
                        }

                        break;
                    }
            }

            // Half the net size in model units minus the magnitude of the net's negative edge
            // gives the center's coordinate. For 左右 with length 2, width 1, height 1, BaseRatio 1
            // and no thickness: the size is 6 by 3, the leftmost X is -1 and the far edge is -1.5,
            // so X = 3 - 1 = 2 and Y = 1.5 - 1.5 = 0. Dividing the size by BaseRatio also turns
            // the thickness into thickness/BaseRatio model units, which shifts both results by
            // half of that.
            offsetX = _szExpanded.Width / BaseRatio / 2 - Math.Abs(offsetX);
            offsetY = _szExpanded.Height / BaseRatio / 2 - Math.Abs(offsetY);

            return new Point(offsetX * BaseRatio, offsetY * BaseRatio);
        }

        //对3D的对象进行网格赋值
        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            // Builds the six face quads of the packed box from the half-extents and registers each
            // face's four-edge wireframe under the same key. The iExpandType argument is not read.
            // ModelWireframes is emptied first because each rebuild adds the same six keys again.
            // Every quad uses one normal for all four corners, so each face shades flat. All
            // texture coordinates are (0, 0), so a brush is sampled at a single point across each
            // face.
            Dictionary<string, MeshGeometry3D> meshGeometries = new Dictionary<string, MeshGeometry3D>();

            //线框：先清空，再建立
            this.ModelWireframes.Clear();

            #region "底平面"
            // Bottom quad in the plane y = _dMinY, with the outward normal -Y.
            MeshGeometry3D bottom = new MeshGeometry3D();
            {
                //添加底面的点
                bottom.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                bottom.Normals.Add(new Vector3D(0, -1d, 0));
                bottom.TextureCoordinates.Add(new Point(0d, 0d));

                bottom.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                bottom.Normals.Add(new Vector3D(0, -1d, 0));
                bottom.TextureCoordinates.Add(new Point(0d, 0d));

                bottom.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                bottom.Normals.Add(new Vector3D(0, -1d, 0));
                bottom.TextureCoordinates.Add(new Point(0d, 0d));

                bottom.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                bottom.Normals.Add(new Vector3D(0, -1d, 0));
                bottom.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                bottom.TriangleIndices.Add(0);
                // Triangles 0-1-2 and 0-2-3 split the quad along its 0-2 diagonal. The corner
                // order makes the cross product of edge 0-1 and edge 0-2 point along the normal:
                // (L,0,0) x (L,0,W) = (0,-LW,0). The outer side is therefore the counterclockwise
                // front face that WPF renders with Material.
                bottom.TriangleIndices.Add(1);
                bottom.TriangleIndices.Add(2);
                bottom.TriangleIndices.Add(0);
                bottom.TriangleIndices.Add(2);
                bottom.TriangleIndices.Add(3);

                // Frozen meshes cannot be edited afterwards, so a size change goes through a new
                // Tessellate call rather than moving these positions.
                bottom.Freeze();

                // The wireframe reads the corners in the order they were added above, so its four
                // edges run 0-1, 1-2, 2-3 and 3-0 around the face.
                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(bottom);

                this.ModelWireframes.Add(szBottomName, bottomLines);

                meshGeometries.Add(szBottomName, bottom);
            }
            #endregion


            #region "左立面"
            // Left quad at x = _dMinX with normal -X. The same 0-1-2 and 0-2-3 split faces
            // outward, since (0,0,W) x (0,H,W) = (-WH,0,0).
            MeshGeometry3D left = new MeshGeometry3D();
            {
                //添加底面的点
                left.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                left.Normals.Add(new Vector3D(-1d, 0, 0));
                left.TextureCoordinates.Add(new Point(0d, 0d));

                left.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                left.Normals.Add(new Vector3D(-1d, 0, 0));
                left.TextureCoordinates.Add(new Point(0d, 0d));

                left.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
                left.Normals.Add(new Vector3D(-1d, 0, 0));
                left.TextureCoordinates.Add(new Point(0d, 0d));

                left.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
                left.Normals.Add(new Vector3D(-1d, 0, 0));
                left.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                left.TriangleIndices.Add(0);
                left.TriangleIndices.Add(1);
                left.TriangleIndices.Add(2);
                left.TriangleIndices.Add(0);
                left.TriangleIndices.Add(2);
                left.TriangleIndices.Add(3);

                left.Freeze();

                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(left);
                this.ModelWireframes.Add(szLeftName, bottomLines);

                meshGeometries.Add(szLeftName, left);
            }
            #endregion


            #region "顶平面"
            // Top quad at y = _dMaxY, ordered so that (0,0,W) x (L,0,W) = (0,WL,0) points up with
            // its normal.
            MeshGeometry3D top = new MeshGeometry3D();
            {
                //添加底面的点
                top.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
                top.Normals.Add(new Vector3D(0, 1d, 0));
                top.TextureCoordinates.Add(new Point(0d, 0d));

                top.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
                top.Normals.Add(new Vector3D(0, 1d, 0));
                top.TextureCoordinates.Add(new Point(0d, 0d));

                top.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
                top.Normals.Add(new Vector3D(0, 1d, 0));
                top.TextureCoordinates.Add(new Point(0d, 0d));

                top.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
                top.Normals.Add(new Vector3D(0, 1d, 0));
                top.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                top.TriangleIndices.Add(0);
                top.TriangleIndices.Add(1);
                top.TriangleIndices.Add(2);
                top.TriangleIndices.Add(0);
                top.TriangleIndices.Add(2);
                top.TriangleIndices.Add(3);

                top.Freeze();

                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(top);

                this.ModelWireframes.Add(szTopName, bottomLines);

                meshGeometries.Add(szTopName, top);
            }
            #endregion


            #region "右立面"
            // Right quad at x = _dMaxX. Its edges (0,H,0) and (0,H,W) give (HW,0,0), matching the
            // +X normal.
            MeshGeometry3D right = new MeshGeometry3D();
            {
                //添加底面的点
                right.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                right.Normals.Add(new Vector3D(1d, 0, 0));
                right.TextureCoordinates.Add(new Point(0d, 0d));

                right.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
                right.Normals.Add(new Vector3D(1d, 0, 0));
                right.TextureCoordinates.Add(new Point(0d, 0d));

                right.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
                right.Normals.Add(new Vector3D(1d, 0, 0));
                right.TextureCoordinates.Add(new Point(0d, 0d));

                right.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                right.Normals.Add(new Vector3D(1d, 0, 0));
                right.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                right.TriangleIndices.Add(0);
                right.TriangleIndices.Add(1);
                right.TriangleIndices.Add(2);
                right.TriangleIndices.Add(0);
                right.TriangleIndices.Add(2);
                right.TriangleIndices.Add(3);

                right.Freeze();

                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(right);

                this.ModelWireframes.Add(szRightName, bottomLines);

                meshGeometries.Add(szRightName, right);
            }
            #endregion


            #region "正立面"
            // Front quad at z = _dMaxZ. (L,0,0) x (L,H,0) = (0,0,LH) points along +Z like its
            // normal.
            MeshGeometry3D front = new MeshGeometry3D();
            {
                //添加底面的点
                front.Positions.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                front.Normals.Add(new Vector3D(0, 0, 1d));
                front.TextureCoordinates.Add(new Point(0d, 0d));

                front.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                front.Normals.Add(new Vector3D(0, 0, 1d));
                front.TextureCoordinates.Add(new Point(0d, 0d));

                front.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMaxZ));
                front.Normals.Add(new Vector3D(0, 0, 1d));
                front.TextureCoordinates.Add(new Point(0d, 0d));

                front.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMaxZ));
                front.Normals.Add(new Vector3D(0, 0, 1d));
                front.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                front.TriangleIndices.Add(0);
                front.TriangleIndices.Add(1);
                front.TriangleIndices.Add(2);
                front.TriangleIndices.Add(0);
                front.TriangleIndices.Add(2);
                front.TriangleIndices.Add(3);

                front.Freeze();

                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(front);

                this.ModelWireframes.Add(szFrontName, bottomLines);

                meshGeometries.Add(szFrontName, front);
            }
            #endregion


            #region "背立面"
            // Back quad at z = _dMinZ. It starts at the top-right corner and runs counterclockwise
            // as seen from +Z, which is why its triangle indices below are reordered.
            MeshGeometry3D back = new MeshGeometry3D();
            {
                //添加底面的点
                back.Positions.Add(new Point3D(_dMaxX, _dMaxY, _dMinZ));
                back.Normals.Add(new Vector3D(0, 0, -1d));
                back.TextureCoordinates.Add(new Point(0d, 0d));

                back.Positions.Add(new Point3D(_dMinX, _dMaxY, _dMinZ));
                back.Normals.Add(new Vector3D(0, 0, -1d));
                back.TextureCoordinates.Add(new Point(0d, 0d));

                back.Positions.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                back.Normals.Add(new Vector3D(0, 0, -1d));
                back.TextureCoordinates.Add(new Point(0d, 0d));

                back.Positions.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                back.Normals.Add(new Vector3D(0, 0, -1d));
                back.TextureCoordinates.Add(new Point(0d, 0d));

                //设置三角形
                back.TriangleIndices.Add(0);
                // Indices 0-3-2 and 0-2-1 reverse the order used by the other faces. Edge 0-3 =
                // (0,-H,0) and edge 0-2 = (-L,-H,0) give (0,0,-HL), so the front side faces -Z
                // like the normal. With 0-1-2 the front side would face into the box.
                back.TriangleIndices.Add(3);
                back.TriangleIndices.Add(2);
                back.TriangleIndices.Add(0);
                back.TriangleIndices.Add(2);
                back.TriangleIndices.Add(1);

                back.Freeze();

                List<Polyline3D> bottomLines = GetCubeSurfaceWireframes(back);

                this.ModelWireframes.Add(szBackName, bottomLines);

                meshGeometries.Add(szBackName, back);
            }
            #endregion


            // The keys are exactly the six face names, and the same names fill ModelWireframes.
            return meshGeometries;
        }

        //获取当前模型的各个角度(相对于三维空间中的 X,Y,Z 轴,相对XY,XZ,YZ平面的角度)
        //和正前方观察的方向在各个坐标系统中的向量集合
        public override void GetCurrentModelAngle(out double dAngleX, out double dAngleY, out double dAngleZ, out double dAngleXY, out double dAngleXZ, out double dAngleYZ, out Vector3D axisProjectY, out Vector3D axisProjectX, out Vector3D axisProjectNegZ)
        {
            // Transforms three points on the packed box by the matrix from
            // GetCurrentTransformMatrix: one on +Y at the top, one on -Z at the back and one on +X
            // at the right. Each transformed point is then read as a vector from the origin. Every
            // angle output, in degrees from 0 to 180, describes only the transformed Y point: its
            // angle to each axis and to its own projections onto the XY, XZ and YZ planes.
            // Multiplying a point by the matrix includes the translation, so moving the model also
            // changes these vectors.
            Matrix3D matrix = GetCurrentTransformMatrix();

            Point3D p0 = new Point3D(0, _dMaxY, 0);     //Y轴方向向量点
            Point3D p1 = new Point3D(0, 0, _dMinZ);     //-Z轴方向向量点
            Point3D p2 = new Point3D(_dMaxX, 0, 0);         //X轴方向向量点

            // newP1 comes from p2, the X point, and newP2 from p1, the -Z point. axisProjectX and
            // axisProjectNegZ below read them in that crossed order.
            Point3D newP0 = p0 * matrix;
            Point3D newP1 = p2 * matrix;
            Point3D newP2 = p1 * matrix;

            Vector3D newV1 = new Vector3D(newP0.X, newP0.Y, newP0.Z);
            dAngleX = Vector3D.AngleBetween(newV1, BaseGeometry3DSetting.xAxis);
            dAngleY = Vector3D.AngleBetween(newV1, BaseGeometry3DSetting.yAxis);
            dAngleZ = Vector3D.AngleBetween(newV1, BaseGeometry3DSetting.zAxis);

            // Each plane angle compares the vector with a copy that has one component zeroed,
            // which is its projection onto that plane. For an untransformed upright Y vector the
            // XZ projection is the zero vector, so that angle has no meaningful value.
            dAngleXY = Vector3D.AngleBetween(newV1, new Vector3D(newV1.X, newV1.Y, 0));
            dAngleXZ = Vector3D.AngleBetween(newV1, new Vector3D(newV1.X, 0, newV1.Z));
            dAngleYZ = Vector3D.AngleBetween(newV1, new Vector3D(0, newV1.Y, newV1.Z));

            axisProjectY = newV1;
            axisProjectX = new Vector3D(newP1.X, newP1.Y, newP1.Z);
            axisProjectNegZ = new Vector3D(newP2.X, newP2.Y, newP2.Z);

            // Normalize divides by the length. A zero-length vector, such as the Y point when the
            // height is 0 and no translation applies, therefore yields NaN components.
            axisProjectX.Normalize();
            axisProjectY.Normalize();
            axisProjectNegZ.Normalize();
        }

        //创建打包、展开两种状态之间相互转化的动画效果
        public override void CreateCameraAnimation()
        {
            // Prepares two camera rotations that turn the view toward the model's orientation and
            // stores them in cameraAnimationList. The first aligns the reversed default look
            // direction with the model's transformed Y axis. The second is measured on a cloned
            // camera after the first has been applied. It lines the camera's side vector up with
            // the model's X axis, about an axis oriented against the model's Y axis. The real
            // camera is only trimmed here, not rotated.
            ProjectionCamera camera = model3DParent.Camera as ProjectionCamera;

            //为防止在打包模式下不能获取到正确的相机位置，所以在处理之前先通过   设置到默认静态值
            {
                //clear all camera transform 
                Transform3DGroup group_ = camera.Transform as Transform3DGroup;
                // When the camera's transform is a group with more than one child, every child
                // after the first is dropped and a clone of the first child is kept. The angles
                // below are then measured from that base transform rather than from rotations
                // appended earlier. A transform that is not a group is left alone.
                if (null != group_)
                {
                    if (group_.Children.Count > 1)
                    {
                        Transform3D firstTransform = group_.Children[0].Clone();
                        group_.Children.Clear();
                        group_.Children.Add(firstTransform);
                    }
                }
            }

            // The measurements run on a clone, so the rotation added in step 1 affects only
            // cameraTemp.
            ProjectionCamera cameraTemp = camera.Clone();
            Matrix3D matrix = cameraTemp.Transform.Value;
            Matrix3D matrixCube = this.Transform.Value;

            //1.===>计算相机水平面的旋转角度：相机Look方向向量与y轴垂直方向的夹角
            Vector3D vcameraLook = -BaseGeometry3DSetting.DefaultLookDir;  //相机Look方向向量取反.
            // Angle between the reversed default look direction and the model's Y axis after the
            // model transform. A vector multiplied by a matrix ignores its translation, so only
            // the model's rotation and scale count.
            double dAngle = Vector3D.AngleBetween(vcameraLook, BaseGeometry3DSetting.yAxis * matrixCube);  //相机Look方向向量与y轴垂直方向的夹角
            // Above 90 degrees the supplement is used and the look direction is flipped, so the
            // first rotation never exceeds 90 degrees: 120 becomes 60. bExpandInvert is set here
            // and is read by GetExpanded2DCenterOffset.
            if (dAngle > 90)
            {
                dAngle = 180 - dAngle;
                vcameraLook = -vcameraLook;
                bExpandInvert = true;
                System.Console.WriteLine("angle max than 90: {0}", dAngle.ToString());
            }

            //拷贝此相机的变化系列
            Vector3D axis = Vector3D.CrossProduct(vcameraLook, BaseGeometry3DSetting.yAxis * matrixCube);
            // The rotation axis is perpendicular to both the look direction and the model's Y
            // axis. When they are parallel, the cross product is zero and normalizing it gives NaN
            // components.
            axis.Normalize();
            RotateTransform3D transform = new RotateTransform3D();
            AxisAngleRotation3D rotation = new AxisAngleRotation3D(axis, dAngle);
            transform.Rotation = rotation;
            transform.CenterX = 0;
            transform.CenterY = 0;
            transform.CenterZ = 0;
            Transform3DGroup group = cameraTemp.Transform as Transform3DGroup;
            // A camera whose transform is not yet a group is given one that wraps a clone of its
            // existing transform, so the new rotation can be appended after it.
            if (group == null)
            {
                group = new Transform3DGroup();
                group.Children.Add(cameraTemp.Transform.Clone());
                cameraTemp.Transform = group;
            }
            group.Children.Add(transform);

            //2===>计算相机垂直平面的的旋转角度： Look方向向量与垂直方向上的Up方向向量的叉积向量，与X轴垂直方向之间的夹角
            matrix = cameraTemp.Transform.Value;
            // After step 1, the camera's current look and up directions come from transforming the
            // defaults with the temp camera's combined matrix.
            Vector3D vcameraCurLook = BaseGeometry3DSetting.DefaultLookDir * matrix;    //可以不用在此处对Look和Up向量取反
            Vector3D vcameraCurUp = BaseGeometry3DSetting.DefaultUpDir * matrix;

            // Up x look gives the camera's sideways direction. Step 2 measures it against the
            // model's transformed X axis, from 0 to 180 degrees.
            Vector3D vcross = Vector3D.CrossProduct(vcameraCurUp, vcameraCurLook);
            vcross.Normalize();
            Vector3D vs = BaseGeometry3DSetting.xAxis * matrixCube;
            vs.Normalize();
            double dAngle2 = Vector3D.AngleBetween(vs, vcross);

            Vector3D vcrossNew = Vector3D.CrossProduct(vs, vcross);
            vcrossNew.Normalize();
            Vector3D vx = BaseGeometry3DSetting.yAxis * matrixCube;
            vx.Normalize();
            double angleToYAxis = Vector3D.AngleBetween(vcrossNew, vx);
            // The direction of the turn depends on whether vs x vcross already points along the
            // model's Y axis, within 0.01 degrees. If it does, the angle becomes 180 - a.
            // Otherwise the axis is reversed and the angle becomes a - 180. For a = 30 that is 150
            // or -150.
            if (angleToYAxis > 0.01)
            {
                vcrossNew = -vcrossNew;
                dAngle2 = dAngle2 - 180;
            }
            else
            {
                dAngle2 = 180 - dAngle2;
            }

            Point3D axisPoint = new Point3D(0, 0, 0);
            // The animation property paths address the camera transform's children by index and
            // name the positions just after the existing children. After the trim above leaves one
            // child, these are Children[1] and Children[2]. A transform that is not a group also
            // starts at 1.
            int index = 1;
            if (camera.Transform is Transform3DGroup)
            {
                index = (camera.Transform as Transform3DGroup).Children.Count;
            }
            // Both entries target the real camera, not cameraTemp, with axisPoint at the origin,
            // the same center used for the rotation on the clone.
            AnimationInfo cameraX = new AnimationInfo(axis, axisPoint, dAngle, camera, CameraXName, "Transform.Children[" + index.ToString() + "].Rotation.Angle");
            index++;
            AnimationInfo cameraY = new AnimationInfo(vcrossNew, axisPoint, dAngle2, camera, CameraYName, "Transform.Children[" + index.ToString() + "].Rotation.Angle");

            // The list is replaced, so only the latest pair of camera rotations is kept.
            cameraAnimationList.Clear();
            cameraAnimationList.Add(cameraX);
            cameraAnimationList.Add(cameraY);
        }

        //重新构造已展开模型的表面几何信息
        public override void RebuildExpandedSurfaceInfo()
        {
            // Recomputes each face's 2D outline for the unfolded net. The flat 3D outline from
            // CreateExpanedSurfaceInfoByNameAndType is projected with _visualToScreen and stored
            // as a visible surface on EdgeVisibleCanvas. Faces with no outline in the current
            // layout are skipped. Brushes are carried over by name from the previous list before
            // that list is replaced.
            List<SurfaceInfo> _sInfos = new List<SurfaceInfo>();

            foreach (var item in this._meshGeometry)
            {
                PointCollection pointArray = new PointCollection();
                Point3DCollection points3 = CreateExpanedSurfaceInfoByNameAndType(item.Key, baseData.ExpandType);
                // An empty outline means the face has no place in this layout. Under the packed
                // type, for instance, left, top and front return nothing, so only bottom, right
                // and back are rebuilt.
                if (points3.Count <= 0)
                    continue;

                foreach (var it in points3)
                {
                    Point3D p2d = it * _visualToScreen;   //转化为屏幕坐标系中的二维坐标点
                    pointArray.Add(new Point(p2d.X , p2d.Y ));
                }

                SurfaceInfo surface = new SurfaceInfo(item.Key, pointArray, EdgeVisibleCanvas, true, GetModel3DByName(item.Key));

                _sInfos.Add(surface);
            }

            //增加相对于原来的模型的表面颜色信息：找到之前创建的同名字的表面信息，然后设置相同的颜色
            foreach (var l1 in baseData.SurfaceInfos)
            {
                // Every old entry is compared with every new one, and when several old entries
                // share a name, the last one's brush wins. This reads baseData.SurfaceInfos before
                // it is overwritten below, so the order of these steps matters.
                foreach (var l2 in _sInfos)
                {
                    if (l2.surfaceName == l1.surfaceName)
                    {
                        l2.surfaceBrush = l1.surfaceBrush;
                    }
                }
            }

            // The new list replaces the old one entirely, so faces skipped above lose their
            // entries.
            baseData.SurfaceInfos = _sInfos;
        }

        //解析返回每个surface的3D点信息
        public override List<SurfaceInfo> ParseModel3DSurfacesInfoList()
        {
            //1==>取出当前模型的各个表面的三维3D点
            Dictionary<string, Point3DCollection> _surfacePoints = GetModel3DSurfacesPoints();

            //2==>解析出屏幕2D坐标上的2D点到各个平面的可见边集合中
            baseData.SurfaceInfos = ParseSurfaceinfoByPoints(_surfacePoints);

            // Projects the current packed face corners, classifies them by visibility, then stores
            // and returns the result. ParseSurfaceinfoByPoints copies brushes from the old
            // baseData.SurfaceInfos, so this assignment has to come after that call returns, as
            // written.
            return baseData.SurfaceInfos;
        }

        //在S3DAnimations中增加各个surface,各个wireframe的3D模型
        Model3DGroup AddSurfaceWireframe(string szName)
        {
            // Wraps one face's model in a new group and adds its edge polylines except in the
            // packed layout. The lookup in AllModel3D needs CreateModel to have filled it, and an
            // unknown name throws.
            Model3DGroup group = new Model3DGroup();
            group.Children.Add(AllModel3D[szName]);

            // Reads the layout that CreateModel stored just before the builders ran. Packed models
            // therefore show bare faces, while each unfolding layout carries the edges inside the
            // same group as their face.
            if (baseData.ExpandType != (int)E_3DMODEL_EXPAND_TYPE.停靠正方形)
            {
                //添加表面的线框
                if (ModelWireframes.ContainsKey(szName))
                {
                    foreach (var it in ModelWireframes[szName])
                    {
                        group.Children.Add(it.Model3D);
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// 根据package中的Point3DCollection(surface-point3d)去解析出表面点的信息(2D对应的边界点信息) 
        /// </summary>
        private List<SurfaceInfo> ParseSurfaceinfoByPoints(Dictionary<string, Point3DCollection> _surfacePoints)
        {
            // Sorts each face's corners into screen points that are visible or hidden under the
            // current transform, and turns each face into at most one SurfaceInfo. A face with any
            // hidden corner goes on EdgeInvisibleCanvas as hidden; otherwise it goes on
            // EdgeVisibleCanvas as visible. Brushes are then copied by name from the existing
            // baseData.SurfaceInfos.
            List<SurfaceInfo> _sInfos = new List<SurfaceInfo>();

            Matrix3D matrix = GetCurrentTransformMatrix();
            Matrix3D matrixc = matrix;                //获取当前摄像机的变化矩阵

            foreach (var item in _surfacePoints)
            {
                PointCollection visiblePoints = new PointCollection();       //可见面的边界点
                PointCollection invisiblePoints = new PointCollection();     //不可见面的边界点

                foreach (var pt in item.Value)
                {
                    Point3D pt2D = pt * _visualToScreen;
                    // The corner counts as visible when any of the normals returned for it faces
                    // the viewer. An empty list leaves the corner hidden.
                    List<Vector3D> _vectorsOfCanvas = GetModel3DWireframesNormals(pt);
                    bool bVisible = false;
                    foreach (var it in _vectorsOfCanvas)
                    {
                        // Multiplying a vector by the matrix applies only rotation and scale, so
                        // the normal's direction follows the model's current orientation.
                        Vector3D newV3d = it * matrixc;
                        //此3D点在3D空间处于蓝色的surface平面内。
                        double dot = Vector3D.DotProduct(newV3d, BaseGeometry3DSetting.DefaultLookDir);
                        // A negative dot product with the look direction means the normal points
                        // back toward the camera. A perpendicular normal gives 0 and stays hidden.
                        bVisible = dot < 0 ? true : false;
                        if (bVisible)        //只要此点的有一个点(不包括0或180的夹角情况)，其法线夹角小于90度，就认为此点是可见点
                            break;
                    }
                    if (bVisible)
                    {
                        visiblePoints.Add(new Point(pt2D.X, pt2D.Y));
                    }
                    else
                    {
                        invisiblePoints.Add(new Point(pt2D.X, pt2D.Y));
                    }
                }
                // A face with any hidden corner becomes wholly hidden: its visible corners are
                // placed before the hidden ones and the visible list is emptied. With two corners
                // of each kind, the hidden entry holds four points with the two visible ones
                // first, so the outline's point order can differ from the mesh order.
                if (invisiblePoints.Count > 0)      //如果是绿色背面，则不显示，作为line的父canvas
                {
                    if (visiblePoints.Count > 0)     //如果visiblePoints中有可见的点
                    {
                        List<Point> points = new List<Point>();
                        points.AddRange(visiblePoints);
                        points.AddRange(invisiblePoints);
                        invisiblePoints = new PointCollection(points.AsEnumerable());
                        visiblePoints.Clear();
                    }
                    Model3D model = GetModel3DByName(item.Key);
                    SurfaceInfo surface = new SurfaceInfo(item.Key, invisiblePoints, this.EdgeInvisibleCanvas, false, model);
                    _sInfos.Add(surface);
                }

                // Only faces with no hidden corner reach this point, because the step above
                // empties the visible list otherwise. A face with no corners adds nothing.
                if (visiblePoints.Count > 0)      //可视边界点的surfaceInfo
                {
                    Model3D model = GetModel3DByName(item.Key);
                    SurfaceInfo surface = new SurfaceInfo(item.Key, visiblePoints, this.EdgeVisibleCanvas, true, model);
                    _sInfos.Add(surface);
                }
            }

            //增加相对于原来的模型的表面颜色信息：找到之前创建的同名字的表面信息，然后设置相同的颜色
            foreach (var l1 in baseData.SurfaceInfos)
            {
                // Same brush carry-over as in RebuildExpandedSurfaceInfo: entries are matched by
                // name, the last old match wins, and it reads the list that the caller replaces
                // with this result.
                foreach (var l2 in _sInfos)
                {
                    if (l2.surfaceName == l1.surfaceName)
                    {
                        l2.surfaceBrush = l1.surfaceBrush;
                    }
                }
            }

            return _sInfos;
        }

        //根据surface name获取其三维空间的3D对应坐标点 
        private Point3DCollection CreateExpanedSurfaceInfoByNameAndType(string szName, int iExpandType)
        {
            // Returns a face's outline in the unfolded net as four points in the bottom plane y =
            // _dMinY, arranged around the bottom face. The X strip grows past _dMaxX or _dMinX,
            // and the flaps extend on either side in Z. With length 2, width 1 and height 1, the
            // bottom spans X -1 to 1, the right 1 to 2, the top 2 to 4 and, for 左右, the left 4 to
            // 5. That is the 6-unit width GetExpanded2DSize reports. An unknown name, or a face
            // that the layout does not place, returns an empty collection.
            Point3DCollection point3Ds = new Point3DCollection();

            //按照面的名字进行区分
            switch (szName)
            {
                // The bottom keeps its packed corners and is the fixed base of every net.
                case szBottomName:
                    {
                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                        break;
                    }
                case szLeftName:
                    {
                        //左立面：要根据不同的展开类型构造合适的surface(默认左右展开)
                        switch (iExpandType)
                        {
                            case (int)E_3DMODEL_EXPAND_TYPE.左右:
                            case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                                {
                                    {
                                        // In these layouts the left face comes last in the strip,
                                        // after the right face (height) and the top (length), so
                                        // its X starts at _dMaxX + CubeHeight + CubeLength.
                                        double _dbMaxX = _dMaxX + CubeHeight + CubeLength;
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeHeight, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeHeight, _dMinY, _dMaxZ));
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ));
                                        break;
                                    }
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                                {
                                    {
                                        // Here the left face lies flat to the left of the bottom
                                        // and is one CubeHeight wide.
                                        double _dbMinX = _dMinX - CubeHeight;
                                        point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                                        point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMaxZ));
                                        break;
                                    }
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                                {
                                    {
                                        // In these layouts the left face sits off the back edge:
                                        // CubeWidth to the left of the bottom and CubeHeight deep
                                        // behind _dMinZ, beside the back flap.
                                        double _dbMinX = _dMinX - CubeWidth;
                                        point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMinZ - CubeHeight));
                                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ - CubeHeight));
                                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMinZ));
                                        break;
                                    }
                                }
                            // The packed type and unknown values get no outline for this face.
                            default:
                                break;
                        }
                        break;
                    }
                case szTopName:
                    {
                        //顶平面：要根据不同的展开类型构造合适的surface(默认左右展开)
                        switch (iExpandType)
                        {
                            case (int)E_3DMODEL_EXPAND_TYPE.左右:
                            case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                                {
                                    {
                                        // In most layouts the top follows the right face, so it
                                        // spans CubeLength starting one CubeHeight past _dMaxX.
                                        double _dbMaxX = _dMaxX + CubeHeight;
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeLength, _dMinY, _dMinZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeLength, _dMinY, _dMaxZ));
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ));
                                        break;
                                    }
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                                {
                                    {
                                        // For 前左略扩展 the top is carried on the front flap. It
                                        // starts at the same X but spans CubeWidth across and
                                        // reaches CubeLength forward beyond _dMaxZ.
                                        double _dbMaxX = _dMaxX + CubeHeight;
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeWidth, _dMinY, _dMaxZ));
                                        point3Ds.Add(new Point3D(_dbMaxX + CubeWidth, _dMinY, _dMaxZ + CubeLength));
                                        point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ + CubeLength));
                                        break;
                                    }
                                }
                            default:
                                break;
                        }
                        break;
                    }
                // The right face always lies flat immediately past _dMaxX and is one CubeHeight
                // wide.
                case szRightName:
                    {
                        //右立面
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                        point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMinZ));
                        point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMaxZ));
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                        break;
                    }
                case szFrontName:
                    {
                        //正立面：要根据不同的展开类型构造合适的surface(默认左右展开)
                        switch (iExpandType)
                        {
                            case (int)E_3DMODEL_EXPAND_TYPE.左右:
                            case (int)E_3DMODEL_EXPAND_TYPE.左右展开扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左右略扩展:
                                {
                                    // Front folded straight forward from the bottom's front edge,
                                    // reaching CubeHeight beyond _dMaxZ.
                                    point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ + CubeHeight));
                                    point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMaxZ + CubeHeight));
                                    break;
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.仰靠正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.向前翻折扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.左后略扩展:
                            case (int)E_3DMODEL_EXPAND_TYPE.前左略扩展:
                                {
                                    // Front turned sideways onto the right face, so it sits beside
                                    // the right flap and reaches CubeLength forward.
                                    point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMaxZ + CubeLength));
                                    point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMaxZ + CubeLength));
                                    break;
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.倒翻正方形:
                            case (int)E_3DMODEL_EXPAND_TYPE.后略扩展:
                                {
                                    // Front folded onto the top, so it shares the top's X range
                                    // and is CubeHeight deep.
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight + CubeLength, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight + CubeLength, _dMinY, _dMaxZ + CubeHeight));
                                    point3Ds.Add(new Point3D(_dMaxX + CubeHeight, _dMinY, _dMaxZ + CubeHeight));
                                    break;
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.前后展开扩展:
                                {
                                    // Front carried with the left face at the end of the strip,
                                    // reaching CubeLength forward.
                                    double _dbMaxX = _dMaxX + CubeHeight + CubeLength;
                                    point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dbMaxX + CubeHeight, _dMinY, _dMaxZ));
                                    point3Ds.Add(new Point3D(_dbMaxX + CubeHeight, _dMinY, _dMaxZ + CubeLength));
                                    point3Ds.Add(new Point3D(_dbMaxX, _dMinY, _dMaxZ + CubeLength));
                                    break;
                                }
                            case (int)E_3DMODEL_EXPAND_TYPE.侧正左右:
                                {
                                    // Front placed beyond the left face, which itself hangs off
                                    // the back edge, so it lies CubeLength further left, level
                                    // with the back flap.
                                    double _dbMinX = _dMinX - CubeWidth;
                                    point3Ds.Add(new Point3D(_dbMinX - CubeLength, _dMinY, _dMinZ - CubeHeight));
                                    point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMinZ - CubeHeight));
                                    point3Ds.Add(new Point3D(_dbMinX, _dMinY, _dMinZ));
                                    point3Ds.Add(new Point3D(_dbMinX - CubeLength, _dMinY, _dMinZ));
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                // The back always folds straight behind the bottom, reaching CubeHeight beyond
                // _dMinZ.
                case szBackName:
                    {
                        //背立面
                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ - CubeHeight));
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMinZ - CubeHeight));
                        point3Ds.Add(new Point3D(_dMaxX, _dMinY, _dMinZ));
                        point3Ds.Add(new Point3D(_dMinX, _dMinY, _dMinZ));
                        break;
                    }
                default:
                    {
                        //不存在，则返回空对象
                        break;
                    }
            }

            return point3Ds;
        }

        //创建展开图动画0
        private void CreateModel_ExpandType_01()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // Fold tree for 左右, the packed type and unknown values. Right, top and left form a
            // chain that unfolds along +X, while front and back each fold on their own. A rotation
            // set on an outer group also carries every face nested inside it, so the chain is
            // nested as left, inside left+top, inside left+top+right.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupFront = new Model3DGroup();
            groupFront.Children.Add(group6);
            Model3DGroup groupLeft_Top = new Model3DGroup();
            groupLeft_Top.Children.Add(group2);
            groupLeft_Top.Children.Add(group4);
            Model3DGroup groupLeft_Top_right = new Model3DGroup();
            groupLeft_Top_right.Children.Add(groupLeft_Top);
            groupLeft_Top_right.Children.Add(group5);

            // Only the four outer groups are direct children of the root. The left and top faces
            // reach the root through the nested chain.
            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupLeft_Top_right);
            this._content.Children.Add(groupFront);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴，逆时针90
            // The left face turns flat onto the top plane about the top-left edge. With length L
            // and height H, it ends at y = _dMaxY, with X from _dMinX - H to _dMinX.
            Point3D axisPoint_left = new Point3D(_dMinX, _dMaxY, 0);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            // The left+top group then stands up about the top-right edge. This puts the top at x =
            // _dMaxX with Y from _dMaxY to _dMaxY + L, and the left face above it up to _dMaxY + L
            // + H.
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, groupLeft_Top, "lefttop", this.defaultRoatePath); ;
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            // Finally the whole chain swings down about the bottom-right edge. The right face
            // covers X from _dMaxX to _dMaxX + H, the top the next L and the left face the next H,
            // matching the 左右 outlines.
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupLeft_Top_right, "lefttopright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            // The back swings down about the bottom-back edge. Its upper edge moves from y =
            // _dMaxY to z = _dMinZ - H, which gives the back outline.
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(1, 0, 0);    //绕X轴 Anti-顺时针90
            // The front mirrors the back about the bottom-front edge with the opposite angle,
            // ending CubeHeight beyond _dMaxZ.
            Point3D axisPoint_front = new Point3D(0, _dMinY, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画1
        private void CreateModel_ExpandType_02()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // Same chain as the first layout, but the front joins the outer group, so it travels
            // with the right face instead of folding forward on its own.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupLeft_Top = new Model3DGroup();
            groupLeft_Top.Children.Add(group2);
            groupLeft_Top.Children.Add(group4);
            Model3DGroup groupLeft_Top_right = new Model3DGroup();
            groupLeft_Top_right.Children.Add(groupLeft_Top);
            groupLeft_Top_right.Children.Add(group5);
            groupLeft_Top_right.Children.Add(group6);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupLeft_Top_right);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴，逆时针90
            Point3D axisPoint_left = new Point3D(_dMinX, _dMaxY, 0);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, groupLeft_Top, "lefttop", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupLeft_Top_right, "lefttopright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(0, 1, 0);    //绕Y轴逆时针90
            // The front first swings about the front-right vertical edge into the plane x =
            // _dMaxX, reaching CubeLength beyond _dMaxZ. The outer swing then lays it beside the
            // right face, matching the 仰靠正方形 front outline.
            Point3D axisPoint_front = new Point3D(_dMaxX, 0, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画2
        private void CreateModel_ExpandType_03()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The front is nested with left and top, so once it has folded onto the top plane, the
            // top and right swings carry it along.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupLeft_Top_front = new Model3DGroup();
            groupLeft_Top_front.Children.Add(group2);
            groupLeft_Top_front.Children.Add(group4);
            groupLeft_Top_front.Children.Add(group6);
            Model3DGroup groupLeft_Top_right_front = new Model3DGroup();
            groupLeft_Top_right_front.Children.Add(groupLeft_Top_front);
            groupLeft_Top_right_front.Children.Add(group5);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupLeft_Top_right_front);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴，逆时针90
            Point3D axisPoint_left = new Point3D(_dMinX, _dMaxY, 0);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, groupLeft_Top_front, "lefttop", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupLeft_Top_right_front, "lefttopright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(1, 0, 0);    //绕X轴 逆时针90
            // The front turns about the top-front edge into the top plane, CubeHeight beyond
            // _dMaxZ. After the chain unfolds it shares the top's X range, as in the 倒翻正方形
            // outline.
            Point3D axisPoint_front = new Point3D(0, _dMaxY, _dMaxZ);
            double angle_front = -90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画4
        private void CreateModel_ExpandType_04()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The front is paired with the left face at the inner end of the chain.
            // groupFront_left_top2 and groupFront_left_top_right2 each wrap a single face and get
            // no rotation here, so only the outer groups move the top and right faces.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupFront_left = new Model3DGroup();
            groupFront_left.Children.Add(group6);
            groupFront_left.Children.Add(group2);
            Model3DGroup groupFront_left_top = new Model3DGroup();
            groupFront_left_top.Children.Add(groupFront_left);
            Model3DGroup groupFront_left_top2 = new Model3DGroup();
            groupFront_left_top2.Children.Add(group4);
            groupFront_left_top.Children.Add(groupFront_left_top2);
            Model3DGroup groupFront_left_top_right = new Model3DGroup();
            groupFront_left_top_right.Children.Add(groupFront_left_top);
            Model3DGroup groupFront_left_top_right2 = new Model3DGroup();
            groupFront_left_top_right2.Children.Add(group5);
            groupFront_left_top_right.Children.Add(groupFront_left_top_right2);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupFront_left_top_right);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(0, 1, 0);    //绕Y轴 顺时针90
            // The front swings about the front-left vertical edge into the plane x = _dMinX,
            // CubeLength beyond _dMaxZ. It lies against the left face and follows it to the end of
            // the strip.
            Point3D axisPoint_front = new Point3D(_dMinX, 0, _dMaxZ);
            double angle_front = -90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);

            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_left = new Point3D(_dMinX, _dMaxY, 0);
            double angle_left = -90;
            // Rotating this pair rather than the left face alone keeps the front attached to the
            // left face.
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, groupFront_left, "frontleft", this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, groupFront_left_top, "lefttopfront", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupFront_left_top_right, "righttopfront", this.defaultRoatePath);
            animationInfos.Add(right_Animation);
        }

        //创建展开图动画5
        private void CreateModel_ExpandType_05()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The left face is in its own group so it can fall outward to the left of the bottom
            // instead of joining the chain. Only top and right unfold along +X.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupFront = new Model3DGroup();
            groupFront.Children.Add(group6);
            Model3DGroup groupLeft = new Model3DGroup();
            groupLeft.Children.Add(group2);
            Model3DGroup groupTop_right = new Model3DGroup();
            groupTop_right.Children.Add(group4);
            groupTop_right.Children.Add(group5);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupLeft);
            this._content.Children.Add(groupTop_right);
            this._content.Children.Add(groupFront);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴，逆时针90
            // The left face turns +90 about the bottom-left edge and lands flat with X from _dMinX
            // - CubeHeight to _dMinX, the outline used by 左右展开扩展.
            Point3D axisPoint_left = new Point3D(_dMinX, _dMinY, 0);
            double angle_left = 90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            // The top alone stands up about the top-right edge. The following swing of the
            // top+right group then lays both faces along +X.
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, "top", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupTop_right, "lefttopright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(1, 0, 0);    //绕X轴 逆时针90
            Point3D axisPoint_front = new Point3D(0, _dMinY, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画6
        private void CreateModel_ExpandType_06()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // Like the previous layout, except that the front joins top and right and turns
            // sideways before the chain unfolds, as in 仰靠正方形.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack = new Model3DGroup();
            groupBack.Children.Add(group7);
            Model3DGroup groupLeft = new Model3DGroup();
            groupLeft.Children.Add(group2);
            Model3DGroup groupTop_right_front = new Model3DGroup();
            groupTop_right_front.Children.Add(group4);
            groupTop_right_front.Children.Add(group5);
            groupTop_right_front.Children.Add(group6);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupTop_right_front);
            this._content.Children.Add(groupLeft);
            this._content.Children.Add(groupBack);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 0, 1);     //绕Z轴，逆时针90
            Point3D axisPoint_left = new Point3D(_dMinX, _dMinY, 0);
            double angle_left = 90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, "top", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupTop_right_front, "fronttopright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, group7, szBackName, this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(0, 1, 0);    //绕Y轴 顺时针90
            Point3D axisPoint_front = new Point3D(_dMaxX, 0, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画7
        private void CreateModel_ExpandType_07()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The left face is nested with the back, so it rides the back flap down. The right+top
            // chain unfolds along +X, and the front folds forward on its own.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack_left = new Model3DGroup();
            groupBack_left.Children.Add(group7);
            groupBack_left.Children.Add(group2);
            Model3DGroup groupFront = new Model3DGroup();
            groupFront.Children.Add(group6);
            Model3DGroup groupTop_right = new Model3DGroup();
            groupTop_right.Children.Add(group5);
            groupTop_right.Children.Add(group4);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupBack_left);
            this._content.Children.Add(groupFront);
            this._content.Children.Add(groupTop_right);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 1, 0);     //绕Y轴，逆时针90
            // The left face swings about the back-left vertical edge into the back plane z =
            // _dMinZ, with X from _dMinX - CubeWidth to _dMinX. The back flap's swing then lays it
            // beside the back, as in the 略扩展 left outline.
            Point3D axisPoint_left = new Point3D(_dMinX, 0, _dMinZ);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, "top", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupTop_right, "topright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            // Rotating back+left together keeps the left face attached to the back flap.
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, groupBack_left, "backleft", this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(1, 0, 0);    //绕X轴 逆时针90
            Point3D axisPoint_front = new Point3D(0, _dMinY, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画8
        private void CreateModel_ExpandType_08()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // Back and left fold together as in the previous layout, while the front joins the
            // top+right chain after turning sideways about the front-right edge.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack_left = new Model3DGroup();
            groupBack_left.Children.Add(group7);
            groupBack_left.Children.Add(group2);
            Model3DGroup groupTop_right_front = new Model3DGroup();
            groupTop_right_front.Children.Add(group5);
            groupTop_right_front.Children.Add(group4);
            groupTop_right_front.Children.Add(group6);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupBack_left);
            this._content.Children.Add(groupTop_right_front);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 1, 0);     //绕Y轴 顺时针90
            Point3D axisPoint_left = new Point3D(_dMinX, 0, _dMinZ);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, "top", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupTop_right_front, "topright", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, groupBack_left, "backleft", this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(0, 1, 0);    //绕Y轴 逆时针90
            Point3D axisPoint_front = new Point3D(_dMaxX, 0, _dMaxZ);
            double angle_front = 90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画9
        private void CreateModel_ExpandType_09()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The back carries the left face. The front is nested with the top and folds onto it
            // about the top-front edge before the front+top+right chain unfolds.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack_left = new Model3DGroup();
            groupBack_left.Children.Add(group7);
            groupBack_left.Children.Add(group2);
            Model3DGroup groupFront_top = new Model3DGroup();
            groupFront_top.Children.Add(group6);
            groupFront_top.Children.Add(group4);
            Model3DGroup groupFront_top_right = new Model3DGroup();
            groupFront_top_right.Children.Add(groupFront_top);
            groupFront_top_right.Children.Add(group5);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupBack_left);
            this._content.Children.Add(groupFront_top_right);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 1, 0);     //绕Y轴 顺时针90
            Point3D axisPoint_left = new Point3D(_dMinX, 0, _dMinZ);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);    //绕X轴 逆时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, groupBack_left, "backleft", this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, groupFront_top, "topfront", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_front = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            // The front turns -90 about the top-front edge into the top plane, CubeHeight beyond
            // _dMaxZ, which is the 后略扩展 front outline.
            Point3D axisPoint_front = new Point3D(0, _dMaxY, _dMaxZ);
            double angle_front = -90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, szFrontName, this.defaultRoatePath);
            animationInfos.Add(front_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupFront_top_right, "toprightfront", this.defaultRoatePath);
            animationInfos.Add(right_Animation);
        }

        //创建展开图动画10
        private void CreateModel_ExpandType_10()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // The groups match the previous layout, but here the top folds up onto the front and
            // the front+top pair turns sideways before the outer swing. The top therefore ends
            // beside the right face, reaching forward.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupBack_left = new Model3DGroup();
            groupBack_left.Children.Add(group7);
            groupBack_left.Children.Add(group2);
            Model3DGroup groupFront_top = new Model3DGroup();
            groupFront_top.Children.Add(group6);
            groupFront_top.Children.Add(group4);
            Model3DGroup groupFront_top_right = new Model3DGroup();
            groupFront_top_right.Children.Add(groupFront_top);
            groupFront_top_right.Children.Add(group5);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupBack_left);
            this._content.Children.Add(groupFront_top_right);

            //创建动画效果 视图从下往上看
            Vector3D axis_left = new Vector3D(0, 1, 0);     //绕Y轴 顺时针90
            Point3D axisPoint_left = new Point3D(_dMinX, 0, _dMinZ);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, group2, szLeftName, this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_right = new Vector3D(1, 0, 0);    //绕X轴 顺时针90
            Point3D axisPoint_right = new Point3D(0, _dMinY, _dMinZ);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupBack_left, "backleft", this.defaultRoatePath);
            animationInfos.Add(right_Animation);

            Vector3D axis_top = new Vector3D(1, 0, 0);     //绕X轴 逆时针90
            // The top turns +90 about the top-front edge and stands in the front plane z = _dMaxZ,
            // from _dMaxY up to _dMaxY + CubeWidth.
            Point3D axisPoint_top = new Point3D(0, _dMaxY, _dMaxZ);
            double angle_top = 90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, szTopName, this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_back = new Vector3D(0, 1, 0);    //绕Y轴 顺时针90
            Point3D axisPoint_back = new Point3D(_dMaxX, 0, _dMaxZ);
            double angle_back = 90;
            // The front+top pair swings about the front-right vertical edge into x = _dMaxX,
            // reaching CubeLength forward. The last swing lays the front at X from _dMaxX to
            // _dMaxX + H and the top beyond it, CubeWidth wide, which matches the 前左略扩展 outlines.
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, groupFront_top, "fronttop", this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_front = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_front = new Point3D(_dMaxX, _dMinY, 0);
            double angle_front = -90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, groupFront_top_right, "toprightfront", this.defaultRoatePath);
            animationInfos.Add(front_Animation);
        }

        //创建展开图动画11
        private void CreateModel_ExpandType_11()
        {
            //创建3D展开图动画
            Model3DGroup group1 = AddSurfaceWireframe(szBottomName);    //底面
            // Front and left form a pair that itself rides on the back flap, so three nested
            // rotations lay front and left off the back edge to the left. Top and right unfold
            // along +X as usual.
            Model3DGroup group2 = AddSurfaceWireframe(szLeftName);      //左立面 
            Model3DGroup group4 = AddSurfaceWireframe(szTopName);       //顶平面
            Model3DGroup group5 = AddSurfaceWireframe(szRightName);     //右立面
            Model3DGroup group6 = AddSurfaceWireframe(szFrontName);     //正立面
            Model3DGroup group7 = AddSurfaceWireframe(szBackName);      //背立面
            Model3DGroup groupBottom = new Model3DGroup();
            groupBottom.Children.Add(group1);
            Model3DGroup groupFront_left = new Model3DGroup();
            groupFront_left.Children.Add(group6);
            groupFront_left.Children.Add(group2);
            Model3DGroup groupBack_front_left = new Model3DGroup();
            groupBack_front_left.Children.Add(groupFront_left);
            groupBack_front_left.Children.Add(group7);
            Model3DGroup groupTop_right = new Model3DGroup();
            groupTop_right.Children.Add(group4);
            groupTop_right.Children.Add(group5);

            this._content.Children.Add(groupBottom);
            this._content.Children.Add(groupBack_front_left);
            this._content.Children.Add(groupTop_right);

            //创建动画效果 视图从下往上看
            Vector3D axis_front = new Vector3D(0, 1, 0);     //绕Y轴 顺时针90
            // The front first swings against the left face about the front-left vertical edge,
            // into the plane x = _dMinX and reaching CubeLength beyond _dMaxZ.
            Point3D axisPoint_front = new Point3D(_dMinX, 0, _dMaxZ);
            double angle_front = -90;
            AnimationInfo front_Animation = new AnimationInfo(axis_front, axisPoint_front, angle_front, group6, "fronttop11", this.defaultRoatePath);
            animationInfos.Add(front_Animation);

            Vector3D axis_left = new Vector3D(0, 1, 0);     //绕Y轴 顺时针90
            // The front+left pair swings about the back-left edge into the back plane. The left
            // face then covers X from _dMinX - CubeWidth to _dMinX, and the front the next
            // CubeLength further left. The back swing then lays all three behind the bottom.
            Point3D axisPoint_left = new Point3D(_dMinX, 0, _dMinZ);
            double angle_left = -90;
            AnimationInfo left_Animation = new AnimationInfo(axis_left, axisPoint_left, angle_left, groupFront_left, "leftfront11", this.defaultRoatePath);
            animationInfos.Add(left_Animation);

            Vector3D axis_back = new Vector3D(1, 0, 0);     //绕X轴 逆时针90
            Point3D axisPoint_back = new Point3D(0, _dMinY, _dMinZ);
            double angle_back = -90;
            AnimationInfo back_Animation = new AnimationInfo(axis_back, axisPoint_back, angle_back, groupBack_front_left, "backfronttop11", this.defaultRoatePath);
            animationInfos.Add(back_Animation);

            Vector3D axis_top = new Vector3D(0, 0, 1);     //绕Z轴 顺时针90
            Point3D axisPoint_top = new Point3D(_dMaxX, _dMaxY, 0);
            double angle_top = -90;
            AnimationInfo top_Animation = new AnimationInfo(axis_top, axisPoint_top, angle_top, group4, "top11", this.defaultRoatePath);
            animationInfos.Add(top_Animation);

            Vector3D axis_right = new Vector3D(0, 0, 1);    //绕Z轴 顺时针90
            Point3D axisPoint_right = new Point3D(_dMaxX, _dMinY, 0);
            double angle_right = -90;
            AnimationInfo right_Animation = new AnimationInfo(axis_right, axisPoint_right, angle_right, groupTop_right, "topright11", this.defaultRoatePath);
            animationInfos.Add(right_Animation);
        }

        //获取正方体surfaces的wireframe矩形列表
        private List<Polyline3D> GetCubeSurfaceWireframes(MeshGeometry3D mesh)
        {
            // Builds the four edge polylines of a quad in corner order 0-1, 1-2, 2-3 and 3-0. Each
            // edge takes its name, brush and thickness from the WireframeLine that
            // GetWireframeLineByPoints finds for its end points; otherwise it uses the defaults,
            // with the names "0" to "3". The mesh needs at least four positions.
            List<Polyline3D> polylines = new List<Polyline3D>();
            Brush wireframeBrush = BaseGeometry3DSetting.DefaultWireframeBrush;
            // The thickness is divided by BaseRatio to express it in model units, the inverse of
            // the model-to-2D scaling in GetExpanded2DSize: thickness 2 with BaseRatio 10 becomes
            // 0.2.
            double thick = BaseGeometry3DSetting.DefaultWireframeThick / BaseRatio;    //缩放比

            string szName = "0";
            WireframeLine line = GetWireframeLineByPoints(mesh.Positions[0], mesh.Positions[1]);
            if (line != null)
            {
                wireframeBrush = line.WireframeBrush;
                thick = line.WireframeThickness / BaseRatio;    //缩放比
                szName = line.WireframeName;
            }
            Polyline3D wireframePolyline = new Polyline3D(szName, wireframeBrush, thick,
                this._visualToScreen,
                this._screenToVisual,
                mesh.Positions[0], mesh.Positions[1]);        //a-b 线段
            polylines.Add(wireframePolyline);

            // Only the name is reset between edges. Brush and thickness keep the values of the
            // previous edge, so an edge without its own WireframeLine that follows one with a
            // WireframeLine uses that earlier line's brush and thickness instead of the defaults.
            szName = "1";
            WireframeLine line1 = GetWireframeLineByPoints(mesh.Positions[1], mesh.Positions[2]);

            if (line1 != null)
            {
                wireframeBrush = line1.WireframeBrush;
                thick = line1.WireframeThickness / BaseRatio;    //缩放比
                szName = line1.WireframeName;
            }
            wireframePolyline = new Polyline3D(szName, wireframeBrush, thick,
                this._visualToScreen,
                this._screenToVisual,
                mesh.Positions[1], mesh.Positions[2]);        // b-c 线段
            polylines.Add(wireframePolyline);

            szName = "2";
            WireframeLine line2 = GetWireframeLineByPoints(mesh.Positions[2], mesh.Positions[3]);
            if (line2 != null)
            {
                wireframeBrush = line2.WireframeBrush;
                thick = line2.WireframeThickness / BaseRatio;    //缩放比
                szName = line2.WireframeName;
            }
            wireframePolyline = new Polyline3D(szName, wireframeBrush, thick,
                this._visualToScreen,
                this._screenToVisual,
                mesh.Positions[2], mesh.Positions[3]);        // c-d 线段
            polylines.Add(wireframePolyline);

            szName = "3";
            WireframeLine line3 = GetWireframeLineByPoints(mesh.Positions[3], mesh.Positions[0]);

            if (line3 != null)
            {
                wireframeBrush = line3.WireframeBrush;
                thick = line3.WireframeThickness / BaseRatio;    //缩放比
                szName = line3.WireframeName;
            }
            wireframePolyline = new Polyline3D(szName, wireframeBrush, thick,
                this._visualToScreen,
                this._screenToVisual,
                mesh.Positions[3], mesh.Positions[0]);        //d-a线段
            polylines.Add(wireframePolyline);

            return polylines;
        }
    }
}
