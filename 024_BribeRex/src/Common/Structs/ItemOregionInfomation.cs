using System.Windows;

namespace BribeRex.Common.Structs
{
    /// <summary>
    /// 元素定向UI对象信息
    /// </summary>
    struct ItemOregionInfomation
    {
        /// <summary>
        /// 角度
        /// </summary>
        public double Angle;
        /// <summary>
        /// 坐标点
        /// </summary>
        public Point Positon;
        /// <summary>
        /// 父级中心点坐标
        /// </summary>
        public Point ParentCenter;
    }
}
