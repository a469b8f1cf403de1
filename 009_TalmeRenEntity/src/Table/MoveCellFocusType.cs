namespace TalmeRen.Entity.Table
{
    /// <summary>
    /// 数据表格移动聚焦的方向
    /// </summary>
    public enum MoveCellFocusType
    {
        /// <summary>
        /// 向左
        /// </summary>
        Left,

        /// <summary>
        /// 向右
        /// </summary>
        Right,

        /// <summary>
        /// 向上
        /// </summary>
        Up,

        /// <summary>
        /// 向下
        /// </summary>
        Down,

        // The names the table cell passes for its arrow keys.
        MoveForwards = Left,
        MoveBehind = Right,
        MoveUp = Up,
        MoveDown = Down
    }
}
