/*
 * Straight line segment built on SWLine, adding extension data and a sub-line flag. The
 * constructor takes its stroke defaults from the application's resources, and Clone gives the copy
 * its own endpoints.
 */
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Extension;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace TalmeRen.Entity.Elements.Extension
{
    /// <summary>
    /// 线条：双面教学工具直线线段
    /// 从属性面板改变宽度高度对线条非常不友好
    /// </summary>
    public class SWLineSegment : SWLine
    {
        private SWExtensionBase data;

        /// <summary>
        /// 扩展数据，描述线条特性、个性
        /// </summary>
        public SWExtensionBase Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        private bool hasSubLine;

        /// <summary>
        /// 是否含有子线条
        /// </summary>
        public bool HasSubLine
        {
            get { return hasSubLine; }
            set
            {
                hasSubLine = value;
                RaisePropertyChanged("HasSubLine");
            }
        }

        public SWLineSegment()
        {
            SwElementType = SWElementType.LineSegment;
            IntStrokeThickness = 2;
            // This reads the "C2_Brush" entry of Application.Current.Resources, so construction
            // needs a running WPF Application. A missing key, or a value that is not a Brush,
            // reaches ConvertToStrByBrush as null.
            StrStrokeColor =
                ColorHelper.ConvertToStrByBrush(Application.Current.Resources["C2_Brush"] as System.Windows.Media.Brush);
            SwArrowStyle = SWArrowStyle.NONE;
            SwDottedStyle = SWDottedStyle.Solid;
            StrTypeName = "几何";
        }

        /// <summary>
        /// 易错：
        /// 克隆扩展样式(可能自定义的)
        /// 需要克隆线条端点
        /// </summary>
        /// <returns></returns>
        public override SWElement Clone(bool newID = true)
        {

            var result = MemberwiseClone() as SWLineSegment;
            result.Data = Data?.Clone();
            // MemberwiseClone would leave both lines pointing at the same endpoint objects, so
            // each endpoint is replaced by CreateNewSwPoint's result. StartSwPoint and EndSwPoint
            // must be non-null here, while Data may be null.
            result.StartSwPoint = StartSwPoint.CreateNewSwPoint();
            result.EndSwPoint = EndSwPoint.CreateNewSwPoint();
            result.SetANewID(newID);

            return result;

            
        }

    }
}
