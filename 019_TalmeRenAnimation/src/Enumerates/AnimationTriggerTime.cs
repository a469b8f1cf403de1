namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画触发时间
    /// </summary>
    public enum AnimationTriggerTime
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,

        /// <summary>
        /// 同时
        /// </summary>
        SameTime,

        /// <summary>
        /// 之后
        /// </summary>
        After,
        // Names other parts use for the members above.
        Start = Default,
        AsBefore = Default,
        WithLast = SameTime,
        AfterLast = After,
    }
}
