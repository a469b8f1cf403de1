namespace BribeRex.Controls.Panels
{
    /// <summary>
    /// 编辑状态枚举
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// 绘制模式
        /// </summary>
        Draw,
        /// <summary>
        /// 编辑模式
        /// </summary>
        Edit,
        /// <summary>
        /// 圆弧编辑状态
        /// </summary>
        SetArc,
    }
}
