namespace TalmeRen.Utilities.Bezier
{
    /// <summary>
    /// 贝塞尔曲线类型
    /// </summary>
    public enum BezierType
    {
        /// <summary>贝塞尔二次曲线</summary>
        Quadratic = 0,
        /// <summary>贝塞尔三次曲线</summary>
        Cubic = 1,
        /// <summary>
        /// None sits after the real curve kinds, so code that tests for a curve must not treat it
        /// as zero.
        /// </summary>
        None = 2
    }
}
