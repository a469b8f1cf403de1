namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// 选中核心提供的工具
    /// </summary>
    public enum SelectorViewTool
    {
        /// <summary>
        /// 删除
        /// </summary>
        Delete,

        /// <summary>
        /// 置顶
        /// </summary>
        Topmost,

        /// <summary>
        /// 克隆
        /// </summary>
        Clone,

        /// <summary>
        /// 设置边框
        /// </summary>
        Border,

        /// <summary>
        /// 填充
        /// </summary>
        Fill,

        /// <summary>
        /// 修改颜色
        /// </summary>
        Color,

        /// <summary>
        /// 笔记
        /// </summary>
        Handwrite,

        #region 线段工具

        /// <summary>
        /// 设置多段线点集
        /// </summary>
        PolygonSetPoint,

        /// <summary>
        /// 修改圆
        /// </summary>
        EditGeometryCircle,

        /// <summary>
        /// 编辑化学式
        /// </summary>
        EditChemistyFormula,

        /// <summary>
        /// 修改圆的角度
        /// </summary>
        SetGeometryCircleAngle,

        /// <summary>
        /// 设置圆的半径
        /// </summary>
        SetGeometryCircleRadius,

        /// <summary>
        /// 调整线段的两端点
        /// </summary>
        AdjustLineSegmentPoints,

        /// <summary>
        /// 设置线段头尾样式
        /// </summary>
        SetLineSegmentHeadTailStyle,

        /// <summary>
        /// 设置虚线样式
        /// </summary>
        SetLineSegmentDottedStyle,

        /// <summary>
        /// 调整G3D的大小
        /// </summary>
        AdjustG3DSize,

        /// <summary>
        /// 展开G3D
        /// </summary>
        ExpandG3D,

        /// <summary>
        /// 填充G3D表面颜色
        /// </summary>
        FillG3DSurface,

        /// <summary>
        /// 收缩G3D
        /// </summary>
        PackG3D,

        /// <summary>
        /// 旋转G3D
        /// </summary>
        RotateG3D,

        /// <summary>
        /// 设置G3D的视截体半径
        /// </summary>
        SetG3DFrustumRadius,

        #endregion 线段工具
    }
}
