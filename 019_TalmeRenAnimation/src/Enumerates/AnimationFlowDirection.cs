namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画飞入等方向
    /// </summary>
    public enum AnimationFlowDirection
    {
        /// <summary>
        /// 从左到右
        /// </summary>
        LeftToRight,

        /// <summary>
        /// 从右到左
        /// </summary>
        RightToLeft,

        /// <summary>
        /// 从上到下
        /// </summary>
        TopToBottom,

        /// <summary>
        /// 从下到上
        /// </summary>
        BottomToTop
    }
}
