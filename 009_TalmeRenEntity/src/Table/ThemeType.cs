namespace TalmeRen.Entity.Table
{
    /// <summary>
    /// 表格的样式类型
    /// </summary>
    public enum ThemeType
    {
        /// <summary>
        /// 默认蓝色
        /// </summary>
        Default = 0,

        /// <summary>
        /// 深墨绿
        /// </summary>
        InkGreen,

        /// <summary>
        /// 蓝色
        /// </summary>
        Blue,

        /// <summary>
        /// 没有Theme
        /// </summary>
        NoneTheme,

        /// <summary>
        /// 橙色
        /// </summary>
        Orange,

        /// <summary>
        /// 嫩绿
        /// </summary>
        LightGreen,

        /// <summary>
        /// 紫色
        /// </summary>
        LightPurple,

        /// <summary>
        /// 灰白
        /// </summary>
        BlackGray,

        /// <summary>
        /// 灰色
        /// </summary>
        Gray,

        /// <summary>
        /// 深红
        /// </summary>
        DarkRed
    }
}
