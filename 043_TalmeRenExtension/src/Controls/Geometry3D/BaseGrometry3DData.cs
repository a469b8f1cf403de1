/*
 * Holds the serializable settings of a 3D shape control: the shape's dimensions, its wireframe
 * styling and expansion settings, and the control's placement, camera rectangles and transforms.
 * Geometry3DData owns one BaseModelData, which holds optional per-shape dimension objects plus
 * lists of wireframe lines and surface infos. Each Clone copies nested objects through their own
 * Clone methods, so a copy does not share the shape objects or lists with its source. Properties
 * marked JsonIgnore are left out of Newtonsoft.Json output and are also not copied by Clone.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class BaseModelData
    {
        public int ExpandType { get; set; } = 0;
        public int ExpandDuration { get; set; } = 2000000;

        public Brush CtrlWireframeBrush { get; set; } = Brushes.Black;
        public double CtrlWireframeThickness { get; set; } = BaseGeometry3DSetting.DefaultWireframeThick;
        public Brush WireframeLineBrush { get; set; } = BaseGeometry3DSetting.DefaultWireframeBrush;

        //抛物面 /圆锥/圆柱
        public ConeCylinderData ConeCylinder { get; set; }
        //长方体
        public CubeData Cube { get; set; }
        //球缺;球/半球
        public RoundData Round { get; set; }
        public int XDiv { get; set; }
        public int YDiv { get; set; }

        /// <summary>
        /// Runtime-only flag: it is not serialized and Clone does not copy it, so every clone
        /// starts with false.
        /// </summary>
        [JsonIgnore]
        public bool bRotating { get; set; }

        /// <summary>
        /// These are public fields, not properties; Newtonsoft.Json still serializes public fields
        /// by default. Each new instance starts with an empty list.
        /// </summary>
        public List<WireframeLine> WireframeLines = new List<WireframeLine>();
        public List<SurfaceInfo> SurfaceInfos = new List<SurfaceInfo>();


        /// <summary>
        /// Both brushes must be non-null, because Brush.Clone is called on them without a check.
        /// Freezable.Clone returns an unfrozen copy, so the clone can change a shared frozen
        /// default such as Brushes.Black without error.
        /// </summary>
        public BaseModelData Clone()
        {
            BaseModelData clone = new BaseModelData();
            clone.CtrlWireframeBrush = CtrlWireframeBrush.Clone();
            clone.CtrlWireframeThickness = CtrlWireframeThickness;
            clone.WireframeLineBrush = WireframeLineBrush.Clone();
            clone.ExpandType = ExpandType;
            clone.ExpandDuration = ExpandDuration;
            clone.XDiv = XDiv;
            clone.YDiv = YDiv;
            if (ConeCylinder != null)
            {
                clone.ConeCylinder = ConeCylinder.Clone();
            }
            if (Cube != null)
            {
                clone.Cube = Cube.Clone();
            }
            if (Round != null)
            {
                clone.Round = Round.Clone();
            }
            // When a source list is null, this block is skipped and the clone keeps the empty list
            // from its field initializer, so a clone never has a null list. Each element is copied
            // through its own Clone method.
            if (WireframeLines != null)
            {
                clone.WireframeLines = new List<WireframeLine>();
                foreach (WireframeLine line in WireframeLines)
                {
                    clone.WireframeLines.Add(line.Clone());
                }
            }
            if (SurfaceInfos != null)
            {
                clone.SurfaceInfos = new List<SurfaceInfo>();
                foreach (SurfaceInfo info in SurfaceInfos)
                {
                    clone.SurfaceInfos.Add(info.Clone());
                }
            }
            return clone;
        }
    }

    public class ConeCylinderData
    {
        public double ConeRadius { get; set; }
        public double ConeHeight { get; set; }

        public ConeCylinderData Clone()
        {
            ConeCylinderData clone = new ConeCylinderData();
            clone.ConeHeight = ConeHeight;
            clone.ConeRadius = ConeRadius;
            return clone;
        }
    }

    public class CubeData
    {
        public double CubeLength { get; set; }
        public double CubeWidth { get; set; }
        public double CubeHeight { get; set; }

        public CubeData Clone()
        {
            CubeData clone = new CubeData();
            clone.CubeLength = CubeLength;
            clone.CubeWidth = CubeWidth;
            clone.CubeHeight = CubeHeight;
            return clone;
        }
    }
    public class RoundData
    {
        public double RoundUpRadius { get; set; }
        public double RoundDownRadius { get; set; }
        public double RoundHeight { get; set; }
        public RoundData Clone()
        {
            RoundData clone = new RoundData();
            clone.RoundUpRadius = RoundUpRadius;
            clone.RoundDownRadius = RoundDownRadius;
            clone.RoundHeight = RoundHeight;
            return clone;
        }
        /// <summary>
        /// Keeps only the bottom radius and the height, and RoundUpRadius is dropped. For example,
        /// Up 3, Down 5 and Height 4 give ConeRadius 5 and ConeHeight 4.
        /// </summary>
        public ConeCylinderData ConvertToConeCylinder()
        {
            ConeCylinderData data = new ConeCylinderData();
            data.ConeRadius = this.RoundDownRadius;
            data.ConeHeight = this.RoundHeight;
            return data;
        }
    }

    public class Geometry3DData
    {
        #region 控件数据
        public TDType thisObjectType { get; set; }
        /// <summary>
        /// Public field of the Size3D struct; Clone copies it by assignment.
        /// </summary>
        public Size3D objectSize;
        /// <summary>
        /// 对象控件中心
        /// </summary>
        public Point CtrlCenter { get; set; }
        /// <summary>
        /// 3D对象数据
        /// </summary>
        public BaseModelData BaseData { get; set; }
        public double CtrlRotateDegree { get; set; } = 0;
        /// <summary>
        /// 相机范围
        /// </summary>
        public Rect viewportRect { get; set; } = new Rect(BaseGeometry3DSetting.DefaultViewportSize);
        /// <summary>
        /// 变换
        /// </summary>
        public Point Transform2DObj { get; set; } = new Point(0, 0);
        /// <summary>
        /// Starts as the identity matrix, taken from the Value of Transform3D.Identity.
        /// </summary>
        public Matrix3D Transform3DObj { get; set; } = Transform3D.Identity.Value;
        public double RotateAngle { get; set; } = 0;
        /// <summary>
        /// Default rotation axis is +Y, paired with a zero angle.
        /// </summary>
        public Vector3D RotateAxis { get; set; } = new Vector3D(0, 1, 0);
        /// <summary>
        /// 控件的绘制大小
        /// </summary>
        public Size CtrlSize { get; set; } = new Size(BaseGeometry3DSetting.DefaultCtrlSize.Width, BaseGeometry3DSetting.DefaultCtrlSize.Height);
        /// <summary>
        /// 控件的绘制位置
        /// </summary>
        public Point CtrlPos { get; set; }
        /// <summary>
        /// 控件的展开大小，没有展开在画图时可赋值
        /// </summary>
        [JsonIgnore]
        public Size CtrlExpandedSize { get; set; }
        /// <summary>
        /// 相机范围  
        /// </summary>
        public Rect ExpandedViewportRect { get; set; }
        /// <summary>
        /// 展开后相机范围与展开前相机范围的值的比例
        /// </summary>
        public double ProjectRatio { get; set; }
        /// <summary>
        /// 展开相机中心
        /// </summary>
        public Point ExpandedCenter { get; set; }

        /// <summary>
        /// Not serialized and not copied by Clone, so a clone's oldBound is default(Rect), which is
        /// (0,0,0,0) and not Rect.Empty.
        /// </summary>
        [JsonIgnore]
        public Rect oldBound { set; get; }
        #endregion
        /// <summary>
        /// Point, Size, Rect, Vector3D, Size3D and Matrix3D are structs, so assignment gives each
        /// value its own copy. BaseData is copied deeply only when it is non-null. CtrlExpandedSize
        /// and oldBound are not copied and keep their default values.
        /// </summary>
        public Geometry3DData Clone()
        {
            Geometry3DData data = new Geometry3DData();
            data.thisObjectType = this.thisObjectType;
            data.objectSize = this.objectSize;
            data.CtrlCenter = this.CtrlCenter;
            data.CtrlRotateDegree = this.CtrlRotateDegree;
            data.viewportRect = this.viewportRect;
            data.ExpandedViewportRect = this.ExpandedViewportRect;
            data.ExpandedCenter = this.ExpandedCenter;
            data.RotateAngle = this.RotateAngle;
            data.RotateAxis = this.RotateAxis;
            data.Transform2DObj = this.Transform2DObj;
            data.Transform3DObj = this.Transform3DObj;
            if (this.BaseData != null)
            {
                data.BaseData = this.BaseData.Clone();
            }
            data.CtrlSize = this.CtrlSize;
            data.CtrlPos = this.CtrlPos;
            data.ProjectRatio = this.ProjectRatio;
            return data;
        }
    }
}
