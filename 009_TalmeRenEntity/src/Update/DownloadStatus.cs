namespace TalmeRen.Entity.Update
{
    /// <summary>
    /// 文件下载状态
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// 等待中
        /// </summary>
        Waiting,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,
        /// <summary>
        /// 下载完成
        /// </summary>
        Completed,
        // Names other parts use for the members above.
        准备 = Waiting,
        下载中 = Downloading,
        下载成功 = Completed,
    }
}
