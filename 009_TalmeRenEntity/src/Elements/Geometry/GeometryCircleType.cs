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

        // The designer's names for the same two kinds: a geometry circle is drawn as one arc and
        // edited with the protractor tools; a compasses circle can hold several circles.
        Single = GeometryCircle,
        Protractor = GeometryCircle,
        Circle = CompassesCircle,
        Compasses = CompassesCircle,
        Multiple = CompassesCircle,
    }
}
