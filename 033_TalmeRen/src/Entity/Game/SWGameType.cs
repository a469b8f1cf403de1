namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏类型
    /// </summary>
    public enum SWGameType
    {
        /// <summary>
        /// 非法类型
        /// </summary>
        None,

        /// <summary>
        /// 词语/图片分类游戏
        /// </summary>
        Classify,


        /// <summary>
        /// 字词填空游戏
        /// </summary>
        FillBlank,

        /// <summary>
        /// 配对游戏
        /// </summary>
        Pair,


        /// <summary>
        /// 分组游戏
        /// </summary>
        Group,

        /// <summary>
        /// 选择游戏
        /// </summary>
        Choice,


        /// <summary>
        /// 消消乐游戏
        /// </summary>
        XiaoXiaoLe,
    }
}
