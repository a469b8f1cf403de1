namespace Update.Enumerates
{
    /// <summary>
    /// Values run from 0 in declaration order, so inserting a member renumbers every member after
    /// it.
    /// </summary>
    public enum UpdateStep
    {
        /// <summary>
        /// 检查更新
        /// </summary>
        FindNewVersion=0,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,      
        /// <summary>
        /// 下载完成
        /// </summary>
        Downloaded,
        /// <summary>
        /// 正在更新
        /// </summary>
        Updating,
        /// <summary>
        /// 更新成功
        /// </summary>
        UpdateSuccess,
        /// <summary>
        /// 更新失败，请手工更新
        /// </summary>
        UpdateFailure,
        /// <summary>
        /// 最新版本
        /// </summary>
        LastVersion
    }
}
