/*
 * Stores a teaching shape as key points, a clip path string and an erased flag, with stroke
 * thickness 2 by default.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Shape
{
    /// <summary>
    /// 可擦除的教学用形状
    /// </summary>
    public class SWTeachingShape : SWElement
    {
        public SWTeachingShape()
            : base()
        {
            this.IntStrokeThickness = 2;
            this.StrTypeName = "形状";
        }

        public PointCollection KeyPoints { get; set; }

        /// <summary>
        /// 移除边点之后形状的路径数据，用于剪裁
        /// </summary>
        public string ClipGeometryData { get; set; }

        public bool IsErased { get; set; }


        public override SWElement Clone(bool newID = true)
        {
            // Only MemberwiseClone runs, so the copy shares the same KeyPoints collection with the
            // original.
            var result = base.MemberwiseClone() as SWTeachingShape;
            result.SetANewID(newID);
            return result;
        }
    }
}
