namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画消失方向
    /// </summary>
    public enum AnimationFadeDirection
    {
        /// <summary>
        /// 向外
        /// </summary>
        Outward,

        /// <summary>
        /// 向内
        /// </summary>
        Inward

    }
}
