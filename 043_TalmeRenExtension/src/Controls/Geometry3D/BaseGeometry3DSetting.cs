/*
 * Holds process-wide defaults for the Geometry3D controls as mutable static properties and fields:
 * camera and light placement, viewport and control sizes, axis and wireframe styling, rotation and
 * arrow sizes, primitive dimensions and name strings. It also has two helpers that turn a
 * direction into angles against the coordinate axes. Both helpers read the shared xAxis, yAxis and
 * zAxis fields, and GetLookDirAngles also reads DefaultLookDir, so reassigning any of those
 * changes every later result. The default camera position (30, 30, 50) is ten times the negated
 * default look direction (-3, -3, -5), so the default camera aims at the origin. Nothing is
 * recomputed when a setting changes; each reader gets whatever value was last assigned.
 */
using TalmeRen.Extension.Controls.Geometry3D;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 该类主要描述Geometry3D控件底部环境的参数，如相机、灯光
    /// </summary>
    public static class BaseGeometry3DSetting
    {
        /// <summary>
        /// 获取缺省情况下，视线方向与各个坐标轴和坐标平面的角度信息
        /// </summary>
        /// <param name="angleLookDirX">视线与X轴的夹角</param>
        /// <param name="angleLookDirY">视线与Y轴的夹角</param>
        /// <param name="angleLookDirZ">视线与Z轴的夹角</param>
        /// <param name="angleLookDirXZ">视线与XZ平面的夹角</param>
        /// <param name="angleXZProject">视线在XZ平面的投影和Z轴负方向的夹角</param>
        public static void GetLookDirAngles(out double angleLookDirX, out double angleLookDirY, out double angleLookDirZ, out double angleLookDirXZ, out double angleXZProject)
        {
            // Setting Y to zero projects the default view direction onto the XZ plane; the angle
            // between the full vector and this projection is the elevation of the view above or
            // below that plane.
            Vector3D vProjectXZ = new Vector3D(DefaultLookDir.X, 0, DefaultLookDir.Z);
            // Vector3D.AngleBetween returns degrees in 0 to 180, so subtracting from 180 measures
            // against the negative axis. For the default (-3, -3, -5), length about 6.56, X gives
            // 180 - 117.2 = 62.8 degrees, Y the same, and Z gives 180 - 139.7 = 40.3 degrees.
            angleLookDirX = 180 - Vector3D.AngleBetween(DefaultLookDir, xAxis);
            angleLookDirY = 180 - Vector3D.AngleBetween(DefaultLookDir, yAxis);
            angleLookDirZ = 180 - Vector3D.AngleBetween(DefaultLookDir, zAxis);
            // For the default direction the projection is (-3, 0, -5), and cos = 34 / (6.56 *
            // 5.83) gives about 27.2 degrees.
            angleLookDirXZ = Vector3D.AngleBetween(DefaultLookDir, vProjectXZ);
            // Each cross product is the normal of the plane that holds the direction and one axis;
            // for (-3, -3, -5) they are (0, -5, 3) and (-3, 3, 0).
            var crossProductX = Vector3D.CrossProduct(DefaultLookDir, xAxis);
            var crossProductZ = Vector3D.CrossProduct(DefaultLookDir, zAxis);
            // The result is 180 minus the angle between those two plane normals; for the default
            // direction that is about 180 - 127.3 = 52.7 degrees.
            angleXZProject = 180 - Vector3D.AngleBetween(crossProductX, crossProductZ); ;
        }

        /// <summary>
        /// 获取给定矢量方向与各个坐标轴和坐标平面的角度信息
        /// </summary>
        /// <param name="angleLookDirX">视线与X轴的夹角</param>
        /// <param name="angleLookDirY">视线与Y轴的夹角</param>
        /// <param name="angleLookDirZ">视线与Z轴的夹角</param>
        /// <param name="angleLookDirXZ">投影方向与XZ平面的夹角</param>
        /// <param name="angleXZProject">投影方向在XZ平面的投影和Z轴负方向的夹角</param>
        public static void GetProjectAngles(Vector3D vProject, out double angleLookDirX, out double angleLookDirY, out double angleLookDirZ, out double angleLookDirXZ, out double angleXZProject)
        {
            // Same computation as GetLookDirAngles, but on the supplied vector instead of
            // DefaultLookDir, so both return the same angles when vProject equals DefaultLookDir.
            // Only the direction of vProject matters, because every output is an angle.
            Vector3D vProjectXZ = new Vector3D(vProject.X, 0, vProject.Z);
            angleLookDirX = 180 - Vector3D.AngleBetween(vProject, xAxis);
            angleLookDirY = 180 - Vector3D.AngleBetween(vProject, yAxis);
            angleLookDirZ = 180 - Vector3D.AngleBetween(vProject, zAxis);
            angleLookDirXZ = Vector3D.AngleBetween(vProject, vProjectXZ);
            var crossProductX = Vector3D.CrossProduct(vProject, xAxis);
            var crossProductZ = Vector3D.CrossProduct(vProject, zAxis);
            angleXZProject = 180 - Vector3D.AngleBetween(crossProductX, crossProductZ); ;
        }

        /// <summary>
        /// 相机默认位置
        /// </summary>
        public static Point3D DefaultCameraPos { get; set; } = new Point3D(30, 30, 50);
        /// <summary>
        /// 光源默认位置
        /// </summary>
        public static Point3D DefaultLightPos { get; set; } = new Point3D(30, 30, 50);
        /// <summary>
        /// 相机默认视野方向
        /// </summary>
        public static Vector3D DefaultLookDir { get; set; } = new Vector3D(-3, -3, -5);
        /// <summary>
        /// 相机默认向上方向
        /// </summary>
        public static Vector3D DefaultUpDir { get; set; } = new Vector3D(0, 1, 0);
        /// <summary>
        /// 绘图窗口默认宽高参数
        /// </summary>
        public static Size DefaultViewportSize { get; set; } = new Size(800, 800);
        /// <summary>
        /// 控件默认宽高
        /// </summary>
        public static Size DefaultCtrlSize { get; set; } = new Size(400, 400);
        /// <summary>
        /// 默认相机视口宽度
        /// </summary>
        public static double DefaultCameraWidth { get; set; }= 15;
        /// <summary>
        /// 缺省环境光颜色
        /// </summary>
        public static Color DefaultAmbLightColor { get; set; } = Colors.White;
        /// <summary>
        /// 缺省聚光灯颜色
        /// </summary>
        public static Color DefaultSpotLightColor { get; set; } = Colors.White;
        /// <summary>
        /// 缺省平行光颜色
        /// </summary>
        public static Color DefaultDirectLightColor { get; set; } = Colors.White;
        /// <summary>
        /// 缺省平行光方向
        /// </summary>
        public static Vector3D DefaultDirectLightDirection { get; set; } = new Vector3D(-3, -3, -2);
        /// <summary>
        /// 缺省聚光灯方向
        /// </summary>
        public static Vector3D DefaultSpotLightDirection { get; set; } = new Vector3D(-3, -3, -2);
        /// <summary>
        /// 缺省聚光灯内圆锥角度
        /// </summary>
        public static double DefaultSpotLightInnerConeAngle { get; set; } = 180;
        /// <summary>
        /// 缺省聚光灯外圆锥角度
        /// </summary>
        public static double DefaultSpotLightOutConeAngle { get; set; } = 90;

        /// <summary>
        /// 缺省摄像机近投影面距离
        /// </summary>
        public static double DefaultCameraNearPlaneDistance { get; set; } = 0.1;
        /// <summary>
        /// 缺省摄像机远投影面距离
        /// </summary>
        public static double DefaultCameraFarPlaneDistance {
            // Together with the near distance of 0.1 this gives a depth range of 0.1 to 400 units;
            // the default camera at (30, 30, 50) is about 65.6 units from the origin, well inside
            // it.
            get;set;
        } = 400;

        /// <summary>
        /// These are public mutable fields, not properties. GetLookDirAngles and GetProjectAngles
        /// read them on every call, so reassigning one changes the angles both methods return.
        /// </summary>
        public static Vector3D xAxis = new Vector3D(1, 0, 0);
        public static Vector3D yAxis = new Vector3D(0, 1, 0);
        public static Vector3D zAxis = new Vector3D(0, 0, 1);

        /// <summary>
        /// 当前拓扑结构的默认颜色
        /// </summary>
        public static Brush DefaultWireframeBrush = Brushes.Black;
        /// <summary>
        /// 当前拓扑结构的线宽
        /// </summary>
        public static double DefaultWireframeThick = 2.0;

        public static double DefaultRotatePHYRadius = 91.5;
        public static double DefaultRotatePHYZRadiusBig = 1.0;

        /// <summary>
        /// 坐标系默认各坐标轴颜色
        /// </summary>
        public static Brush DefaultXAxisBrush = new SolidColorBrush(Color.FromArgb(0xff,0xff, 0x6d, 0x6b));
        /// <summary>
        /// As with the X brush, each field holds one brush instance created once, and every reader
        /// of the field gets that same object.
        /// </summary>
        public static Brush DefaultYAxisBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x44, 0xa3, 0xff));
        public static Brush DefaultZAxisBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xb6, 0x46));
        /// <summary>
        /// 缺省主轴线宽度
        /// </summary>
        public static double DefaultRotateAxisWidth = 8;
        /// <summary>
        /// 缺省旋转最小增量角度
        /// </summary>
        public static double DefaultMinRotateXDelta = 10;
        public static double DefaultMinRotateYDelta = 10;
        /// <summary>
        /// 缺省箭头高度
        /// </summary>
        public static double DefaultArrowHeight = 19;
        /// <summary>
        /// 缺省箭头直径
        /// </summary>
        public static double DefaultArrowDiameter = 14;
        /// <summary>
        /// 缺省坐标轴触摸线宽度
        /// </summary>
        public static double DefaultAxisLineTouchWidth = 20;
        /// <summary>
        /// 缺省模型大小公差
        /// </summary>
        public static double DefaultModelSizeTollerance= 8;
        /// <summary>
        /// 缺省箭头模型宽度
        /// </summary>
        public static double DefaultArrowBodyWidth = 4;
        /// <summary>
        /// 缺省旋转参考圆线条粗细
        /// </summary>
        public static double DefaultRotateCircleThickness = 1.0;
        /// <summary>
        /// 缺省旋转参考圆颜色
        /// </summary>
        public static Brush DefaultRotateCircleColor = new SolidColorBrush(Color.FromArgb(0xff,0x99, 0x99, 0x99));
        /// <summary>
        /// 缺省旋转参考圆虚线样式
        /// </summary>
        public static DoubleCollection DefaultRotateCircleDash = new DoubleCollection() { 4, 4 };
        /// <summary>
        /// X轴缺省像素值
        /// </summary>
        public static double DefaultXAxisPixel = 30;
        public static double DefaultYAxisPixel = 30;
        public static double DefaultZAxisPixel = 30;

        /// <summary>
        /// 三个坐标轴的默认名称
        /// </summary>
        public static string szXAxisName = "x";
        public static string szYAxisName = "y";
        public static string szZAxisName = "z";

        /// <summary>
        /// 第1坐标区域的数量：用于计算缺省坐标轴每一个格子有多长
        /// </summary>
        public static double DefaultPointsPerUnit = 5;
        public static int DefaultMaxDiv = 200;
        public static int DefaultMaxYDiv = 32;
        /// <summary>
        /// 8.0支持的几何体
        /// </summary>
        public static string CubeName = "Cube3D";
        /// <summary>
        /// Like CubeName, these are ordinary static fields rather than constants, so any code can
        /// reassign them, and later comparisons against them use the new value.
        /// </summary>
        public static string ConeName = "Cone3D";
        public static string CylinderName = "Cylinder3D";

        /// <summary>
        /// 缺省动画持续时间
        /// </summary>
        public static double DefaultAnimationDuration = 2.0;

        /// <summary>
        /// 鼠标移入缺省材料透明度
        /// </summary>
        public static double DefaultBrushOpacityOnMouseOn = 0.6;

        /// <summary>
        /// 缺省设置鼠标移入模型材料颜色
        /// </summary>
        public static Brush DefaultRotateEnterBrush = Brushes.White;

        /// <summary>
        /// 缺省立方体参数
        /// </summary>
        public static double DefaultCubeLength = 100;
        public static double DefaultCubeWidth= 100;
        public static double DefaultCubeHeight= 100;
        /// <summary>
        /// 缺省圆柱体底面半径
        /// </summary>
        public static double DefaultCylinderRadius = 50;
        /// <summary>
        /// 缺省圆柱体高度
        /// </summary>
        public static double DefaultCylinderHeight = 100;
        /// <summary>
        /// 缺省圆锥底面半径
        /// </summary>
        public static double DefaultConeRadius = 50;
        /// <summary>
        /// 缺省圆锥高度
        /// </summary>
        public static double DefaultConeHeight = 100;

        /// <summary>
        /// Further cube name strings, separate from CubeName; they are also reassignable static
        /// fields.
        /// </summary>
        public static string CubeLeft = "cubeLeft";
        public static string CubeTop = "cubeTop";
        public static string CubeRight = "cubeRight";
        public static string Cube141 = "cube141";

    }
}
