using TalmeRen.Enumerates;

namespace BribeRex.Controls.Geometry3D
{
    /// <summary>
    /// 长方体展开方式列表中的一项（列表项的 DataContext）
    /// </summary>
    public class Geometry3DExpansionTypeItem
    {
        /// <summary>
        /// 展开方式
        /// </summary>
        public Cube3DExpansionType ExpansionType { get; set; }
    }
}
