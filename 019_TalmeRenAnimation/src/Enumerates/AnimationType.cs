namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画类型
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// 动画类型无效
        /// </summary>
        None = -1,

        /// <summary>
        /// 进入
        /// </summary>
        Appear,

        /// <summary>
        /// 动作
        /// </summary>
        Action,

        /// <summary>
        /// 退出
        /// </summary>
        Disappear,
        Page = 3,
        // Names other parts use for the members above.
        Entrance = Appear,
        EntranceAnimation = Appear,
        Exit = Disappear,
        DISAPPEAR = Disappear,
        ACTION = Action,
        Emphasis = Action,
    }
}
