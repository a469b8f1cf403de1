/*
 * Adds to SWLine a theme stroke colour, stored erase-region path data and an erased flag. Clone
 * carries the string and the flag over with the other fields, and replaces both points as SWLine's
 * does.
 */
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Line
{
    /// <summary>
    /// 功能线段
    /// </summary>
    public class SWTeachingLine : SWLine
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SWTeachingLine()
        {
            IntStrokeThickness = 2;
            // Application.Current must be non-null for this resource lookup.
            StrStrokeColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C2_Brush"] as Brush));
            StrTypeName = "直线";
        }

        /// <summary>
        /// 存储擦除的区域路径数据
        /// </summary>
        public string ClipGeometryData { get; set; }

        /// <summary>
        /// 记录该线段是否已经被擦除
        /// </summary>
        public bool IsErased { get; set; }

        public override SWElement Clone(bool newId = true)
        {
            var clone = MemberwiseClone() as SWTeachingLine;
            clone.StartSwPoint = StartSwPoint.CreateNewSwPoint();
            clone.EndSwPoint = EndSwPoint.CreateNewSwPoint();
            clone.SetANewID(newId);
            return clone;
        }
    }
}
