namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画触发方式
    /// </summary>
    public enum AnimationTrigger
    {
        /// <summary>
        /// 点击
        /// </summary>
        ClickItem,

        /// <summary>
        /// 换页
        /// </summary>
        TurnPage,
        // Names other parts use for the members above.
        OneClick = ClickItem,
        OnClickItem = ClickItem,
        WhenClick = ClickItem,
        Instance = ClickItem,
        OnMouseClick = TurnPage,
    }
}
