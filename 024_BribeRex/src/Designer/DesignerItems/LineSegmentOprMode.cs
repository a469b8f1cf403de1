namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 线段工具操作模式
    /// </summary>
    public enum LineSegmentOprMode
    {
        /// <summary>
        /// 无操作
        /// </summary>
        None,

        /// <summary>
        /// 绘制分线段
        /// </summary>
        DrawSubLine,

        /// <summary>
        /// 调节偏移
        /// </summary>
        AdjustSubLine,

        /// <summary>
        /// 填充
        /// </summary>
        FillRegion
    };
}
