/*
 * Builds a rotation gizmo: three coloured ring bands as 3D meshes, one for each axis, plus a
 * dashed 2D circle and one 2D line per ring on an overlay canvas, all tied to a Trackball. The
 * constructor tessellates and colours the rings, puts the circle on the canvas and attaches it to
 * the trackball. BuildEdges later recentres the circle on the projected sphere origin and rebuilds
 * each ring's line from its camera-facing triangles. Hovering a line locks the trackball to that
 * ring's axis and hooks up an angle label, and mouse input on a line is re-raised on the circle.
 * BaseModel3DDestory takes everything back off the canvas before the base cleanup.
 */
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Input;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 旋转球面类
    /// 1. Rotate implement
    /// </summary>
    public class Rotate3D : BaseModel3D
    {
        /// <summary>
        /// Vertical extent of the sphere, set to minus and plus the radius by the constructor;
        /// GetPositionXAxis, GetPositionYAxis and the second ring in Tessellate measure heights
        /// from _dMinY.
        /// </summary>
        private double _dMinY = 0;
        private double _dMaxY;
        private double _dMinX;
        private double _dMaxX;
        // 定义旋转的炸弹可视化球面
        private double SphereRadius = 0;
        /// <summary>
        /// Arc length of each ring band. Tessellate divides it by SphereRadius to get the band's
        /// angle.
        /// </summary>
        private double BandWidth = 0;
        // 球体水平分段数
        private int _iXDiv = 32;
        // 球体垂直分段数
        private int _iYDiv = 64;
        // 带子宽度分段数
        private int _iBandDiv = 1;
        // 2D圆处理
        private Ellipse RotateCircle;
        // 2D电子白板画布
        private Canvas Rotate2DCanvas;
        // 虚拟轨迹球
        private Trackball rotateTrackball;
        // 待旋转的对象的可视化对象
        private Viewport3DVisual RotateTarget;
        // 当前模型的可视化对象
        private Viewport3DVisual RotateVisual;
        // 是否已经绘制了2D圆
        private bool bSetCircled = false;
        // 当前待旋转的对象
        private TDType RotateTargetType;
        // 3D模型
        private BaseModel3D TargetModel;
        // 创建旋转圆
        private List<WireframeLine> rotateWireframes = new List<WireframeLine>();
        /// <summary>
        /// True from the moment the pointer enters a ring line until it leaves, as set by
        /// OnRotatingMouseEnterLeaveProcess.
        /// </summary>
        private bool bRotateOnAxis = false;
        /// <summary>
        /// Taken from the constructor's dRatio; Tessellate divides DefaultRotatePHYZRadiusBig by it
        /// to get the extra radius of the X ring.
        /// </summary>
        private double ProjectRatio;
        // 角度显示UI
        private double dFontSize = 14;
        /// <summary>
        /// Alpha 128 of 255, so the angle label's background is half transparent.
        /// </summary>
        private Brush AngleBackground = new SolidColorBrush(Color.FromArgb(128, 68, 163, 255));
        private Brush AngleForeground = new SolidColorBrush(Colors.White);
        private TextBlock angleTextBlock;
        private double dAngleRotate = 0; // 文字显示方向
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dRatio">3D相机距离</param>
        public Rotate3D(double dRadius, double dWidth, Trackball trackball, Canvas canvas, Viewport3DVisual targetModel3D, Viewport3DVisual thisVisual, TDType targetType, BaseModel3D model, double dRatio, double dAngle)
        {
            this._dMinX = -dRadius;
            this._dMaxX = dRadius;

            this._dMinY = -dRadius;
            this._dMaxY = dRadius;

            // ProjectRatio, SphereRadius and BandWidth must be set before CreateModel, because
            // Tessellate reads all three.
            this.ProjectRatio = dRatio;

            this.SphereRadius = dRadius;
            this.BandWidth = dWidth;

            this.RotateTargetType = targetType;
            this.TargetModel = model;

            // CreateModel fills _meshGeometry, AllModel3D and _content, and PostSetAxisBrush walks
            // those to recolour each ring, so the two calls must stay in this order.
            this.CreateModel();

            this.PostSetAxisBrush();
            // 创建2D旋转白板
            this.Rotate2DCanvas = canvas;
            this.RotateTarget = targetModel3D;
            this.RotateVisual = thisVisual;
            // The canvas has to be assigned before CreateRotate2DCircle, which adds the circle to
            // it, and the circle has to exist before the trackball attaches to it.
            this.CreateRotate2DCircle();
            this.rotateTrackball = trackball;

            // 将刚创建的圆加入到轨迹球中
            this.rotateTrackball.Attach(this.RotateCircle);
            this.dAngleRotate = dAngle;
        }

        /// <summary>
        /// Recentres the 2D circle on the current screen position of the sphere origin and rebuilds
        /// the three ring lines from the current transform. Call it whenever the view or the model
        /// transform changes.
        /// </summary>
        public override void BuildEdges()
        {
            // Old lines are taken off the canvas first, so repeated calls replace the lines
            // instead of stacking new ones on top.
            foreach (WireframeLine item in this.rotateWireframes)
            {
                item.RemoveLine();
            }
            this.rotateWireframes.Clear();

            Matrix3D matrix = this._visualToScreen;
            // dx and dy are the difference between this visual's translation and the target
            // visual's. For example, (300,200) minus (250,180) gives a shift of (50,20).
            Point ptTargetCenter = new Point(this.RotateTarget.Transform.Value.OffsetX, this.RotateTarget.Transform.Value.OffsetY);
            Point ptThisCenter = new Point(this.RotateVisual.Transform.Value.OffsetX, this.RotateVisual.Transform.Value.OffsetY);
            double dx = ptThisCenter.X - ptTargetCenter.X;
            double dy = ptThisCenter.Y - ptTargetCenter.Y;

            Point3D pCenter = new Point3D(0, 0, 0);
            // Sends the model origin through _visualToScreen to get the sphere centre in screen
            // space.
            Point3D pCenterHomt = pCenter * matrix;
            Point pAxisStartPoint2D = new Point(pCenterHomt.X, pCenterHomt.Y);
            pAxisStartPoint2D = new Point(pAxisStartPoint2D.X + dx, pAxisStartPoint2D.Y + dy);

            // Subtracting the circle radius centres the circle on that point. With a centre at
            // (400,300) and a radius of 100, the left and top become 300 and 200.
            double x = pAxisStartPoint2D.X - BaseGeometry3DSetting.DefaultRotatePHYRadius;
            double y = pAxisStartPoint2D.Y - BaseGeometry3DSetting.DefaultRotatePHYRadius;
            Canvas.SetLeft(this.RotateCircle, x);
            Canvas.SetTop(this.RotateCircle, y);

            this.CreateRotateWireframe();
        }

        /// <summary>
        /// Cleanup runs only while the circle is still a child of the canvas. A second call finds
        /// RotateCircle null and goes straight to the base cleanup.
        /// </summary>
        public override void BaseModel3DDestory()
        {
            if (this.Rotate2DCanvas != null
                && this.RotateCircle != null)
            {
                if (this.Rotate2DCanvas.Children.Contains(this.RotateCircle))
                {
                    this.rotateTrackball.Detach(this.RotateCircle);
                    this.Rotate2DCanvas.Children.Remove(this.RotateCircle);
                    this.RotateCircle = null;

                    if(this.angleTextBlock != null 
                        && this.Rotate2DCanvas.Children.Contains(this.angleTextBlock))
                    {
                        this.Rotate2DCanvas.Children.Remove(this.angleTextBlock);
                        this.angleTextBlock = null;
                    }

                    // The list holds the RotateBallLine objects created in CreateRotateWireframe,
                    // so the cast in the foreach matches what was added.
                    foreach (RotateBallLine item in this.rotateWireframes)
                    {
                        item.RemoveLine();
                    }
                    this.rotateWireframes.Clear();
                    this.bSetCircled = false;
                }
            }
            // The base cleanup runs whether or not the overlay cleanup above took place.
            base.BaseModel3DDestory();
        }

        /// <summary>
        /// 创建模型表面
        /// </summary>
        public override void CreateModel(int iExpandType = 0)
        {
            // 生成网格模型，三角网格
            _meshGeometry = Tessellate();
            // One GeometryModel3D is made per mesh under the same key, so AllModel3D,
            // _meshGeometry and the axis names stay in step. BackMaterial keeps the inside of a
            // band visible when it faces the camera.
            AllModel3D = new Dictionary<string, GeometryModel3D>();
            foreach (KeyValuePair<string, MeshGeometry3D> item in _meshGeometry)
            {
                GeometryModel3D geometryModel3D = new GeometryModel3D();
                geometryModel3D.Geometry = item.Value;
                geometryModel3D.Material = new DiffuseMaterial(DefaultSurfaceMaterial);
                geometryModel3D.BackMaterial = new DiffuseMaterial(DefaultSurfaceMaterial);
                AllModel3D.Add(item.Key, geometryModel3D);
            }
            _content = new Model3DGroup();
            // Assign the mesh geometry to a model
            foreach (KeyValuePair<string, GeometryModel3D> item in AllModel3D)
            {
                _content.Children.Add(item.Value);
            }
            // Content is given the whole group, so all three rings render together under this
            // model's Transform.
            Content = _content;
        }

        /// <summary>
        /// Point at height y and angle t on the sphere's latitude circle. With _dMinY equal to
        /// minus the radius, the acos argument is -y/R, so r = sqrt(R² - y²). For R=10 and y=6,
        /// acos(-0.6) has a sine of 0.8, so r=8 and the point is (8cos t, 6, 8sin t).
        /// </summary>
        private Point3D GetPositionXAxis(double t, double y)
        {
            double ftmp1 = Math.Acos(1 - (y - _dMinY) / SphereRadius);
            double r = Math.Sin(ftmp1) * SphereRadius;
            double x = r * Math.Cos(t);
            double z = r * Math.Sin(t);
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Uses the same r = sqrt(R² - y²) but keeps z fixed and puts r on X, with a negative sign
        /// for the far half. The points therefore lie on a circle of radius R in the XY plane,
        /// pushed along Z by z.
        /// </summary>
        private Point3D GetPositionYAxis(double y, double z, bool bPos)
        {
            double ftmp1 = Math.Acos(1 - (y - _dMinY) / SphereRadius);
            double r = SphereRadius * Math.Sin(ftmp1);
            if (!bPos)
            {
                r = -r;
            }
            return new Point3D(r, y, z);
        }

        /// <summary>
        /// Circle of radius dRadius in the YZ plane, pushed along X by x. The radius and the lower
        /// bound are parameters, so the X ring can be larger than the sphere; minY should equal
        /// minus dRadius for the circle to be centred.
        /// </summary>
        private Point3D GetPositionZAxis(double y, double x, bool bPos, double dRadius, double minY)
        {
            double ftmp1 = Math.Acos(1 - (y - minY) / dRadius);
            double r = dRadius * Math.Sin(ftmp1);
            if (!bPos)
            {
                r = -r;
            }
            return new Point3D(x, y, r);
        }

        /// <summary>
        /// Maps the angle 0..2π to u from 1 down to 0, and y from -1..1 to v from 1 down to 0. For
        /// example, t=π and y=0 give (0.5, 0.5).
        /// </summary>
        private Point GetTextureCoordinate(double t, double y)
        {
            double dx = 1 - t * 1 / (2 * Math.PI);
            double dy = y * (-0.5) + 0.5;
            return new Point(dx, dy);
        }

        /// <summary>
        /// 绘制球面
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            // Returns three band meshes keyed by axis name. Each band is a ring perpendicular to
            // the axis it is named after.
            Dictionary<string, MeshGeometry3D> retValue = new Dictionary<string, MeshGeometry3D>();
            // 3.1415 * 2
            double PI2 = MathUtils.DegreesToRadians(360.0);
            // 旋转线带宽度
            double dRotateBandRadian = BandWidth / SphereRadius;

            // 1. 生成沿着X横轴的平面
            double yMax = Math.Sin(dRotateBandRadian / 2) * SphereRadius;
            // The band spans ±sin(angle/2)·R. For R=10 and BandWidth=2, the angle is 0.2 rad and
            // the band runs from y ≈ -0.998 to 0.998; with _iBandDiv=1 that is one step of about
            // 1.997.
            double yMin = Math.Sin(-dRotateBandRadian / 2) * SphereRadius;
            double yStep = (yMax - yMin) / _iBandDiv;
            double xStep = PI2 / _iXDiv;

            MeshGeometry3D xMeshGeometry3D = new MeshGeometry3D();
            // Grid of (_iBandDiv+1) rows by (_iXDiv+1) columns; the last column repeats angle 2π
            // at the same place as column 0, which closes the ring. With the defaults this gives
            // 2×33=66 vertices.
            for (int i = 0; i <= _iBandDiv; i++)
            {
                double y = yMin + i * yStep;
                for (int j = 0; j <= _iXDiv; j++)
                {
                    double ftmp1 = j * xStep;
                    Point3D point3D = GetPositionXAxis(ftmp1, y);
                    xMeshGeometry3D.Positions.Add(point3D);
                }
            }
            // Each grid cell becomes two triangles that share the cell's first vertex and the
            // diagonal vertex one row down and one column on.
            int iRowCount = _iXDiv + 1;
            for (int i = 0; i < _iBandDiv; i++)
            {
                for (int j = 0; j < _iXDiv; j++)
                {
                    xMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    xMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount);
                    xMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);

                    xMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    xMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);
                    xMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount + 1);

                }
            }
            // This ring lies in the XZ plane, so it goes around the Y axis and is stored under the
            // Y name.
            retValue.Add(BaseGeometry3DSetting.szYAxisName, xMeshGeometry3D);
            // 2.生成第二条带子圆
            double zMax = yMax;
            double zMin = yMin;
            double zStep = (zMax - zMin) / _iBandDiv;
            // Second ring: _iYDiv+1 rows from bottom to top with x positive, each row holding
            // _iBandDiv+1 points across the band in z.
            yStep = (_dMaxY - _dMinY) / _iYDiv;
            MeshGeometry3D zMeshGeometry3D = new MeshGeometry3D();
            for (int i = 0; i <= _iYDiv; i++)
            {
                double y = _dMinY + i * yStep;
                for (int j = 0; j <= _iBandDiv; j++)
                {
                    double z = zMax - j * zStep;
                    Point3D point3D1 = GetPositionYAxis(y, z, true);
                    zMeshGeometry3D.Positions.Add(point3D1);
                }
            }
            // Then rows from top to bottom with x negative. The two halves join at the poles,
            // where r is 0, so the rows walk once around a closed loop.
            for (int i = 0; i <= _iYDiv; i++)
            {
                double y = _dMaxY - i * yStep;
                for (int j = 0; j <= _iBandDiv; j++)
                {
                    double z = zMax - j * zStep;
                    Point3D point3D1 = GetPositionYAxis(y, z, false);
                    zMeshGeometry3D.Positions.Add(point3D1);
                }
            }
            iRowCount = _iBandDiv + 1;
            // 2·(_iYDiv+1) rows give (_iYDiv+1)·2-1 = 129 row pairs with the defaults. The pair
            // that crosses the top pole joins two rows that both sit at x=0, so the loop has no
            // gap there.
            for (int i = 0; i < (_iYDiv + 1) * 2 - 1; i++)
            {
                for (int j = 0; j < _iBandDiv; j++)
                {
                    zMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    zMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount + 1);
                    zMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);

                    zMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    zMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);
                    zMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount);

                }
            }
            // Ring in the XY plane around Z, stored under the Z name.
            retValue.Add(BaseGeometry3DSetting.szZAxisName, zMeshGeometry3D);
            MeshGeometry3D zxMeshGeometry3D = new MeshGeometry3D();
            // The X ring gets a larger radius, R plus DefaultRotatePHYZRadiusBig/ProjectRatio, so
            // it does not coincide with the other two rings.
            double dRotateRPHYZRadius = BaseGeometry3DSetting.DefaultRotatePHYZRadiusBig/ ProjectRatio;
            double xMax = yMax;
            double xMin = yMin;
            double dRadius = SphereRadius + dRotateRPHYZRadius;
            double dmMinY = -dRadius;
            double dmMaxY = dRadius;
            xStep = (xMax - xMin) / _iBandDiv;
             yStep = (dmMaxY - dmMinY) / _iYDiv;
            // Same two-half row layout and triangulation as the Z ring, but in the YZ plane and
            // spanning ±dRadius in y.
            for (int i = 0; i <= _iYDiv; i++)
            {
                double y = dmMinY + yStep* i;
                for (int j = 0; j <= _iBandDiv; j++)
                {
                    double x = xMin + j * xStep;
                    Point3D point3D1 = GetPositionZAxis(y, x, true, dRadius, dmMinY);
                    zxMeshGeometry3D.Positions.Add(point3D1);
                }
            }
            for (int i = 0; i <= _iYDiv; i++)
            {
                double y = dmMaxY - yStep * i;
                for (int j = 0; j <= _iBandDiv; j++)
                {
                    double x = xMin + j * xStep;
                    Point3D point3D1 = GetPositionZAxis(y, x, false, dRadius, dmMinY);
                    zxMeshGeometry3D.Positions.Add(point3D1);
                }
            }
            iRowCount = _iBandDiv + 1;
            for (int i = 0; i < (_iYDiv + 1) * 2 - 1; i++)
            {
                for (int j = 0; j < _iBandDiv; j++)
                {
                    zxMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    zxMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount + 1);
                    zxMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);

                    zxMeshGeometry3D.TriangleIndices.Add(j + i * iRowCount);
                    zxMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount + 1);
                    zxMeshGeometry3D.TriangleIndices.Add(j + (i + 1) * iRowCount);

                }
            }
            // Ring in the YZ plane around X, stored under the X name.
            retValue.Add(BaseGeometry3DSetting.szXAxisName, zxMeshGeometry3D);


            return retValue;
        }

        /// <summary>
        /// Matches each child model to its mesh by reference and gives it the brush for that mesh's
        /// key. Any key other than the X and Y names falls to the Z brush.
        /// </summary>
        private void PostSetAxisBrush()
        {
            foreach (Model3D item in this._content.Children)
            {
                GeometryModel3D model = item as GeometryModel3D;
                foreach (KeyValuePair<string, MeshGeometry3D> itemGeometry in _meshGeometry)
                {
                    // Reference comparison works here because CreateModel set each model's
                    // Geometry to the very mesh stored in _meshGeometry.
                    if (model.Geometry == itemGeometry.Value)
                    {
                        if (itemGeometry.Key == BaseGeometry3DSetting.szXAxisName)
                        {
                            model.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultXAxisBrush);

                        }
                        else if (itemGeometry.Key == BaseGeometry3DSetting.szYAxisName)
                        {
                            model.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultYAxisBrush);
                        }
                        else
                        {
                            model.Material = new DiffuseMaterial(BaseGeometry3DSetting.DefaultZAxisBrush);
                        }
                    }
                }
            }
        }

        private List<WireframeLine> BuildRotateLines()
        {

            return null;
        }

        // 2D圆
        private void CreateRotate2DCircle()
        {
            // Create the ellipse.
            RotateCircle = new Ellipse();
            // The diameter is twice DefaultRotatePHYRadius, the same radius BuildEdges subtracts
            // to centre the circle.
            RotateCircle.Width = BaseGeometry3DSetting.DefaultRotatePHYRadius * 2;
            RotateCircle.Height = BaseGeometry3DSetting.DefaultRotatePHYRadius * 2;
            
            // A transparent fill, unlike no fill, is hit-tested by WPF, so the whole disc takes
            // mouse input and not only the dashed stroke.
            RotateCircle.Fill = Brushes.Transparent;
            RotateCircle.StrokeThickness = BaseGeometry3DSetting.DefaultRotateCircleThickness;
            RotateCircle.StrokeDashArray = BaseGeometry3DSetting.DefaultRotateCircleDash;
            // Add the ellipse to the Canvas.
            RotateCircle.Stroke = BaseGeometry3DSetting.DefaultRotateCircleColor;
            // The circle's Canvas.Left and Top are not set here; BuildEdges sets them.
            this.Rotate2DCanvas.Children.Add(RotateCircle);
        }

        // 创建旋转曲线，从当前模型的坐标系到圆的坐标系的映射
        private void CreateRotateWireframe()
        {
            // Each of these calls returns null when none of that ring's triangles face the camera,
            // and the value is passed on as is.
            PointCollection lines = this.GetXAxisVisiblePoints();
            PointCollection linesY = this.GetYAxisVisiblePoints();
            PointCollection linesZ = GetZAxisVisiblePoints();

            // Each line gets its ring's axis name and GeometryModel3D from AllModel3D, so the keys
            // must match the names used in Tessellate.
            RotateBallLine wireframeLine1 = new RotateBallLine(BaseGeometry3DSetting.szXAxisName,
                lines, this.Rotate2DCanvas, this.AllModel3D[BaseGeometry3DSetting.szXAxisName], this.rotateTrackball,
                12, false);

            RotateBallLine wireframeLine2 = new RotateBallLine(BaseGeometry3DSetting.szYAxisName,
                linesY, this.Rotate2DCanvas, this.AllModel3D[BaseGeometry3DSetting.szYAxisName], this.rotateTrackball,
                12, false);


            RotateBallLine wireframeLine3 = new RotateBallLine(BaseGeometry3DSetting.szZAxisName,
                linesZ, this.Rotate2DCanvas, this.AllModel3D[BaseGeometry3DSetting.szZAxisName], this.rotateTrackball,
                12, false);

            // All three lines share one handler, which tells them apart by the axis name it
            // receives.
            wireframeLine1.OnRotatingMouseEnterLeave = OnRotatingMouseEnterLeaveProcess;
            wireframeLine2.OnRotatingMouseEnterLeave = OnRotatingMouseEnterLeaveProcess;
            wireframeLine3.OnRotatingMouseEnterLeave = OnRotatingMouseEnterLeaveProcess;

            wireframeLine1.OnRotateAxisLeftButtonDown = this.OnWireframeMouseLeftButtonDown;
            wireframeLine1.OnRotateAxisLeftButtonUp = this.OnWireframeMouseLeftButtonUp;
            wireframeLine1.OnRotateAxisMouseMove = this.OnWireframeMouseMove;

            wireframeLine2.OnRotateAxisLeftButtonDown = this.OnWireframeMouseLeftButtonDown;
            wireframeLine2.OnRotateAxisLeftButtonUp = this.OnWireframeMouseLeftButtonUp;
            wireframeLine2.OnRotateAxisMouseMove = this.OnWireframeMouseMove;

            wireframeLine3.OnRotateAxisLeftButtonDown = this.OnWireframeMouseLeftButtonDown;
            wireframeLine3.OnRotateAxisLeftButtonUp = this.OnWireframeMouseLeftButtonUp;
            wireframeLine3.OnRotateAxisMouseMove = this.OnWireframeMouseMove;

            // The lines are kept so that BuildEdges and BaseModel3DDestory can remove them from
            // the canvas later.
            this.rotateWireframes.Add(wireframeLine1);
            this.rotateWireframes.Add(wireframeLine2);
            this.rotateWireframes.Add(wireframeLine3);
        }

        private Point3DCollection GetAxis2DProjectPoints(string szAxisName)
        {
            Point3DCollection pAxis = this._meshGeometry[szAxisName].Positions;

            return pAxis;
        }

        private void ProcessRotateAngleShow(double dAngle, Point3D pStart3D, Point3D pEnd3D)
        {
            // The label is created once and reused until a mouse-up or the pointer leaving a ring
            // removes it. A nonzero dAngleRotate, passed to the constructor, turns it back by that
            // many degrees.
            if(this.angleTextBlock == null)
            {
                this.angleTextBlock = new TextBlock();
                if (this.dAngleRotate != 0)
                {
                    this.angleTextBlock.RenderTransform = new RotateTransform(-this.dAngleRotate);
                }

                this.Rotate2DCanvas.Children.Add(this.angleTextBlock);

            }
            // The label follows the circle's current canvas position, so BuildEdges must have
            // placed the circle first.
            double x = Canvas.GetLeft(this.RotateCircle);
            double y = Canvas.GetTop(this.RotateCircle);
            double dMaxWdith = this.RotateCircle.Width;

            angleTextBlock.Text = " " + dAngle.ToString() + "° ";
            angleTextBlock.Background = this.AngleBackground;
            angleTextBlock.FontSize = this.dFontSize;
            angleTextBlock.Foreground = this.AngleForeground;
            // Shifted 10 left of the circle's horizontal centre and 40 below its top. For a circle
            // at (100,50) that is 120 wide, the label goes to (150,90).
            Point pAngleShow = new Point(x + dMaxWdith/2 - 10, y + 40);

            Canvas.SetLeft(angleTextBlock, pAngleShow.X);
            Canvas.SetTop(angleTextBlock, pAngleShow.Y);
        }
        /// <summary>
        /// 获取目标2D可视的线，用以为旋转圆投影
        /// </summary>
        /// <returns></returns>
        private PointCollection GetXAxisVisiblePoints()
        {
            // Turns the camera-facing part of the X ring into an ordered run of canvas points. The
            // Y and Z versions below follow the same steps.
            MeshGeometry3D mesh = _meshGeometry[BaseGeometry3DSetting.szXAxisName];
            Matrix3D world = Transform.Value;

            List<Point3D> linePoints = new List<Point3D>();
            List<int> visibleFaces = new List<int>();
            int count = mesh.TriangleIndices.Count / 3;
            // 1.找出指向相机的顶点出来
            for (int i = 0; i < count; i++)
            {
                // Triangles are tested in world space (this model's Transform) so that the facing
                // test follows the current rotation.
                Point3D p1 = mesh.Positions[mesh.TriangleIndices[i * 3]] * world;
                Point3D p2 = mesh.Positions[mesh.TriangleIndices[i * 3 + 1]] * world;
                Point3D p3 = mesh.Positions[mesh.TriangleIndices[i * 3 + 2]] * world;
                // 以确保四点共面
                Vector3D v1 = (p2 - p1);
                Vector3D v2 = (p3 - p1);
                Vector3D normal = Vector3D.CrossProduct(v1, v2);

                // A negative dot product with DefaultLookDir means the triangle's normal points
                // against the view direction, so the triangle counts as facing.
                double dot = Vector3D.DotProduct(normal, BaseGeometry3DSetting.DefaultLookDir);

                if (dot < 0)
                {
                    // Only each facing triangle's first index is kept, once. With _iBandDiv=1 both
                    // triangles of a cell share that index, giving one entry per row of this mesh.
                    if (!visibleFaces.Contains(mesh.TriangleIndices[i * 3]))
                    {
                        visibleFaces.Add(mesh.TriangleIndices[i * 3]);
                    }
                }
            }
            // 2. 将点坐标顺序排好序
            int iSplit = -1;
            // Rows here are 2 vertices apart (_iBandDiv+1), so a jump larger than 2 means skipped
            // rows, and the list is rotated to start after that jump. Changing _iBandDiv changes
            // this stride.
            for (int i = 0; i < visibleFaces.Count - 1; i++)
            {
                if (visibleFaces[i + 1] - visibleFaces[i] > 2)
                {
                    iSplit = i + 1;
                    break;
                }
            }
            // Rotating the list makes an arc that crosses the mesh's start into one run. For
            // example, [0,2,4,250,252] becomes [250,252,0,2,4].
            if(iSplit != -1)
            {
                List<int> newVisbileFaces = new List<int>();
                for (int i = iSplit; i < visibleFaces.Count; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                for (int i = 0; i < iSplit; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                visibleFaces = newVisbileFaces;
            }

            foreach (int index in visibleFaces)
            {
                // X is set to 0 to put both band edges on the ring's centre plane; the two edges
                // then give the same point, and Contains drops the repeat.
                Point3D p = new Point3D(0, mesh.Positions[index].Y, mesh.Positions[index].Z); //从2D坐标过转成3D坐标
                if (!linePoints.Contains(p))
                {
                    linePoints.Add(p);
                }
            }
            // 4.将点变换到绝对坐标系
            if (linePoints.Count > 0)
            {
                // The same this-visual-minus-target-visual translation as in BuildEdges is added
                // to each 2D point from ConvertPoint3DListToPointCollection.
                Point ptTargetCenter = new Point(this.RotateTarget.Transform.Value.OffsetX, this.RotateTarget.Transform.Value.OffsetY);
                Point ptThisCenter = new Point(this.RotateVisual.Transform.Value.OffsetX, this.RotateVisual.Transform.Value.OffsetY);
                double dx = ptThisCenter.X - ptTargetCenter.X;
                double dy = ptThisCenter.Y - ptTargetCenter.Y;
                PointCollection points = ConvertPoint3DListToPointCollection(linePoints);
                PointCollection pointsNew = new PointCollection();
                foreach (Point pt in points)
                {
                    Point pt1 = new Point(pt.X + dx, pt.Y + dy);
                    pointsNew.Add(pt1);
                }
                return pointsNew;
            }
            // Null when no triangle of the ring faces the camera.
            return null;
        }

        private PointCollection GetYAxisVisiblePoints()
        {
            MeshGeometry3D mesh = _meshGeometry[BaseGeometry3DSetting.szYAxisName];
            Matrix3D world = Transform.Value;

            List<Point3D> linePoints = new List<Point3D>();
            List<int> visibleFaces = new List<int>();
            int count = mesh.TriangleIndices.Count / 3;

            for (int i = 0; i < count; i++)
            {
                Point3D p1 = mesh.Positions[mesh.TriangleIndices[i * 3]] * world;
                Point3D p2 = mesh.Positions[mesh.TriangleIndices[i * 3 + 1]] * world;
                Point3D p3 = mesh.Positions[mesh.TriangleIndices[i * 3 + 2]] * world;
                // 以确保四点共面
                Vector3D v1 = (p2 - p1);
                Vector3D v2 = (p3 - p1);
                Vector3D normal = Vector3D.CrossProduct(v1, v2);

                double dot = Vector3D.DotProduct(normal, BaseGeometry3DSetting.DefaultLookDir);
                if (dot < 0)
                {
                    if (!visibleFaces.Contains(mesh.TriangleIndices[i * 3]))
                    {
                        visibleFaces.Add(mesh.TriangleIndices[i * 3]);
                    }
                }
            }
            // 2. 将点坐标顺序排好序
            int iSplit = -1;
            // This ring's grid is one row across the band with _iXDiv+1 vertices, so consecutive
            // first indices differ by 1 and any larger jump marks the split.
            for (int i = 0; i < visibleFaces.Count - 1; i++)
            {
                if (visibleFaces[i + 1] - visibleFaces[i] > 1)
                {
                    iSplit = i + 1;
                    break;
                }
            }
            if (iSplit != -1)
            {
                List<int> newVisbileFaces = new List<int>();
                for (int i = iSplit; i < visibleFaces.Count; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                for (int i = 0; i < iSplit; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                visibleFaces = newVisbileFaces;
            }

            foreach (int index in visibleFaces)
            {
                // Y, the band offset of this ring, is set to 0 so the ring collapses onto its
                // centre circle before being turned into points.
                Point3D p = new Point3D(mesh.Positions[index].X, 0, mesh.Positions[index].Z); //从2D坐标过转成3D坐标
                if (!linePoints.Contains(p))
                {
                    linePoints.Add(p);
                }
            }
            if (linePoints.Count > 0)
            {
                Point ptTargetCenter = new Point(this.RotateTarget.Transform.Value.OffsetX, this.RotateTarget.Transform.Value.OffsetY);
                Point ptThisCenter = new Point(this.RotateVisual.Transform.Value.OffsetX, this.RotateVisual.Transform.Value.OffsetY);
                double dx = ptThisCenter.X - ptTargetCenter.X;
                double dy = ptThisCenter.Y - ptTargetCenter.Y;
                PointCollection points = ConvertPoint3DListToPointCollection(linePoints);
                PointCollection pointsNew = new PointCollection();
                foreach (Point item in points)
                {
                    pointsNew.Add(new Point(item.X + dx, item.Y + dy));
                }
                return pointsNew;
            }
            return null;
        }

        private PointCollection GetZAxisVisiblePoints()
        {
            // Same steps as for the X ring, applied to the ring around Z.
            MeshGeometry3D mesh = _meshGeometry[BaseGeometry3DSetting.szZAxisName];
            Matrix3D world = Transform.Value;

            List<Point3D> linePoints = new List<Point3D>();
            List<int> visibleFaces = new List<int>();
            int count = mesh.TriangleIndices.Count / 3;

            for (int i = 0; i < count; i++)
            {
                Point3D p1 = mesh.Positions[mesh.TriangleIndices[i * 3]] * world;
                Point3D p2 = mesh.Positions[mesh.TriangleIndices[i * 3 + 1]] * world;
                Point3D p3 = mesh.Positions[mesh.TriangleIndices[i * 3 + 2]] * world;
                // 以确保四点共面
                Vector3D v1 = (p2 - p1);
                Vector3D v2 = (p3 - p1);
                Vector3D normal = Vector3D.CrossProduct(v1, v2);

                double dot = Vector3D.DotProduct(normal, BaseGeometry3DSetting.DefaultLookDir);

                if (dot < 0)
                {
                    if (!visibleFaces.Contains(mesh.TriangleIndices[i * 3]))
                    {
                        visibleFaces.Add(mesh.TriangleIndices[i * 3]);
                    }
                }
            }
            // 2. 将点坐标顺序排好序
            int iSplit = -1;
            for (int i = 0; i < visibleFaces.Count - 1; i++)
            {
                // Rows are 2 vertices apart here as well, the same stride as the X ring, hence the
                // threshold of 2.
                if (visibleFaces[i + 1] - visibleFaces[i] > 2)
                {
                    iSplit = i + 1;
                    break;
                }
            }
            if (iSplit != -1)
            {
                List<int> newVisbileFaces = new List<int>();
                for (int i = iSplit; i < visibleFaces.Count; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                for (int i = 0; i < iSplit; i++)
                {
                    newVisbileFaces.Add(visibleFaces[i]);
                }
                visibleFaces = newVisbileFaces;
            }
            foreach (int index in visibleFaces)
            {
                // Z, the band offset of this ring, is set to 0, and duplicates from the two band
                // edges are dropped.
                Point3D p = new Point3D(mesh.Positions[index].X, mesh.Positions[index].Y, 0); //从2D坐标过转成3D坐标
                if (!linePoints.Contains(p))
                {
                    linePoints.Add(p);
                }
            }
            if (linePoints.Count > 0)
            {
                Point ptTargetCenter = new Point(this.RotateTarget.Transform.Value.OffsetX, this.RotateTarget.Transform.Value.OffsetY);
                Point ptThisCenter = new Point(this.RotateVisual.Transform.Value.OffsetX, this.RotateVisual.Transform.Value.OffsetY);
                double dx = ptThisCenter.X - ptTargetCenter.X;
                double dy = ptThisCenter.Y - ptTargetCenter.Y;
                PointCollection points = ConvertPoint3DListToPointCollection(linePoints);
                PointCollection pointsNew = new PointCollection();
                foreach (Point item in points)
                {
                    pointsNew.Add(new Point(item.X + dx, item.Y + dy));
                }
                return pointsNew;
            }
            return null;
        }

        // 旋转方向处理
        private void OnRotatingMouseEnterLeaveProcess(string szAxisName, bool bEnter)
        {
            // During a drag, enter and leave events are ignored, so the axis picked when the drag
            // started stays locked until it ends.
            GeometryModel3D model = this.AllModel3D[szAxisName];

            if (this.rotateTrackball.IsRotating)
            {

            }
            else if (bEnter)
            {
                if (szAxisName == BaseGeometry3DSetting.szXAxisName)
                {
                    // Pointer over a ring line: the trackball rotates only about that ring's axis,
                    // and the angle label callback is hooked up.
                    this.rotateTrackball.SetRotateAxis(MathUtils.XAxis);
                }
                else if (szAxisName == BaseGeometry3DSetting.szYAxisName)
                {
                    this.rotateTrackball.SetRotateAxis(MathUtils.YAxis);
                }
                else
                {
                    this.rotateTrackball.SetRotateAxis(MathUtils.ZAxis);
                }

                this.bRotateOnAxis = true;
                rotateTrackball.OnRotatingShowAngle = this.ProcessRotateAngleShow;
            }
            else
            {
                // Leaving a ring sets a zero axis, unhooks the label callback and removes any
                // label still shown.
                this.rotateTrackball.SetRotateAxis(MathUtils.ZeroVector);
                rotateTrackball.OnRotatingShowAngle = null;
                if (this.angleTextBlock != null 
                    && this.Rotate2DCanvas.Children.Contains(this.angleTextBlock))
                {
                    this.Rotate2DCanvas.Children.Remove(this.angleTextBlock);
                    this.angleTextBlock = null;
                }
                this.bRotateOnAxis = false;
            }
        }
        // 线鼠标事件处理
        private void OnWireframeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Re-raising the event on the circle means a press on a ring line acts the same as a
            // press on the circle the trackball is attached to.
            this.RotateCircle.RaiseEvent(e);
        }

        private void OnWireframeMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RotateCircle.RaiseEvent(e);
            // Releasing the button removes the angle label; the next rotation creates a new one.
            if (this.angleTextBlock != null
               && this.Rotate2DCanvas.Children.Contains(this.angleTextBlock))
            {
                this.Rotate2DCanvas.Children.Remove(this.angleTextBlock);
                this.angleTextBlock = null;
            }
        }

        private void OnWireframeMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are forwarded the same way, so a drag that runs along a line keeps reaching
            // the circle.
            this.RotateCircle.RaiseEvent(e);
        }
    }
}
