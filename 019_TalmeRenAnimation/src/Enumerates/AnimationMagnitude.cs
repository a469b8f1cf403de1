namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画强度
    /// </summary>
    public enum AnimationMagnitude
    {
        /// <summary>
        /// 低强度
        /// </summary>
        Weak,

        /// <summary>
        /// 中等强度
        /// </summary>
        Medium,

        /// <summary>
        /// 高强度
        /// </summary>
        Strong
    }
}
