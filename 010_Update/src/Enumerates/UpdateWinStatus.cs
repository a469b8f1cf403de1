namespace Update.Enumerates
{
    /// <summary>
    /// Selects the window setup in StartUpdateWin. ForceUpdate runs hidden, and Error uses an empty
    /// config.
    /// </summary>
    public enum UpdateWinStatus
    {
        /// <summary>
        /// 普通
        /// </summary>
        Normal,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
        /// <summary>
        /// 已更新
        /// </summary>
        AlreadyUpdate,
        /// <summary>
        ///强制更新
        /// </summary>
        ForceUpdate
    }
}
