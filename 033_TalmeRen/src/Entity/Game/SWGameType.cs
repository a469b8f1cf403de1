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
        // Names other parts use for the members above.
        无 = None,
        Other = None,
        PAGEGAME = None,
        CLASSIFY = Classify,
        趣味 = Classify,
        趣味分类 = Classify,
        FILLBLANK = FillBlank,
        SW_FillBlank = FillBlank,
        趣味填空 = FillBlank,
        PAIR = Pair,
        趣味配对 = Pair,
        GROUP = Group,
        王者竞答 = Group,
        CHOICE = Choice,
        狙击选择 = Choice,
        XiaoXiaole = XiaoXiaoLe,
        TILEGAME = XiaoXiaoLe,
        词语消消乐 = XiaoXiaoLe,
    }
}
