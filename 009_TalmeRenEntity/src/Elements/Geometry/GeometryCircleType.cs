namespace TalmeRen.Entity.Elements.Geometry
{
    /// <summary>
    /// 圆的类型
    /// </summary>
    public enum GeometryCircleType
    {
        /// <summary>
        /// 普通圆
        /// </summary>
        GeometryCircle,

        /// <summary>
        /// 圆规的圆
        /// </summary>
        CompassesCircle,
    }
}
