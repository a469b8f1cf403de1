namespace TalmeRen.Ink
{
    /// <summary>
    /// 触摸屏类型
    /// </summary>
    public enum TouchScreenType
    {
        /// <summary>
        /// Zero is the default, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0, //未知
        Normal = 1, //普通
        Capacitive = 2, //电容
    }
}
