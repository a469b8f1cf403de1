/*
 * Defines a shape that can be partly erased. SWErasableShape carries rotation, offset, a clip path
 * string and a list of SWErasableGeometryData pieces. Each piece holds path data, stroke and fill
 * flags, Bezier segments and key points. Cloning the shape clones each piece, and each piece
 * clones its Bezier list item by item.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities.Bezier;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Shape.ErasableShape
{
    public class SWErasableGeometryData
    {
        public string GeometryFigureData { get; set; }
        /// <summary>
        /// Stroke和Fill，默认为true。部分由Geometry组合而成的形状，个别Geometry加载时被部分填充或者部分描边混淆，改变样式
        /// </summary>
        public bool IsStroked { get; set; } = true;
        public bool IsFilled { get; set; } = true;


        public List<BezierData> BezierDatas { get; set; }
        /// <summary>
        /// 整个形状的关键点(不可变)在BezierDatas中的索引值
        /// </summary>
        public List<int> KeyPointIndexes { get; set; }
        public bool IsClosed { get; set; }
        public Brush Brush { get; set; }
        /// <summary>
        /// 整个形状的关键点(可变)在BezierDatas
        /// </summary>
        public PointCollection KeyPoints { get; set; }


        public SWErasableGeometryData Clone()
        {
            // Brush, KeyPoints, KeyPointIndexes and GeometryFigureData are copied by reference, so
            // the clone and the original share those objects. Only BezierDatas gets a new list of
            // cloned items, and a null list stays null.
            var result = this.MemberwiseClone() as SWErasableGeometryData;
            if (this.BezierDatas != null)
            {
                result.BezierDatas = new List<BezierData>();
                foreach (BezierData s in this.BezierDatas)
                {
                    result.BezierDatas.Add(s.Clone());
                }
            }
            return result;
        }
    }

    public class SWErasableShape : SWElement
    {
        /// <summary>
        /// 旋转的角度
        /// </summary>
        public double RotateAngle { get; set; }

        /// <summary>
        /// 图形X坐标偏移值
        /// </summary>
        public double OffsetX { get; set; }

        /// <summary>
        /// 图形Y坐标偏移值
        /// </summary>
        public double OffsetY { get; set; }

        /// <summary>
        /// 所有几何图形的数据
        /// </summary>
        public List<SWErasableGeometryData> GeometryDatas { get; set; }

        /// <summary>
        /// 移除边点之后形状的路径数据，用于剪裁
        /// </summary>
        public string ClipGeometryData { get; set; }

        public bool IsErased { get; set; }


        public SWErasableShape()
            : base()
        {
            this.IntStrokeThickness = 2;
            this.StrTypeName = "形状";
        }

        public override SWElement Clone(bool newID = true)
        {
            var result = base.MemberwiseClone() as SWErasableShape;
            // A non-empty list is rebuilt from cloned pieces, so editing the copy's Bezier data
            // does not touch the original. A null or empty list keeps the original's reference.
            if (GeometryDatas != null && this.GeometryDatas.Any())
            {
                result.GeometryDatas = new List<SWErasableGeometryData>();
                foreach (SWErasableGeometryData s in this.GeometryDatas)
                {
                    result.GeometryDatas.Add(s.Clone());
                }
            }
            result.SetANewID(newID);
            return result;
        }
    }
}
