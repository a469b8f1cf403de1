namespace Update.Enumerates
{
    /// <summary>
    /// Members must match caller executable names exactly, because Enum.Parse maps names to
    /// members.
    /// </summary>
    public enum CallerName
    {
        /// <summary>
        /// EDU老师端
        /// </summary>
        TalmeRen = 0,
        /// <summary>
        /// 摄像头OSD工具
        /// </summary>
        BrilaTo,
        /// <summary>
        /// EDU服务
        /// </summary>
        GarsaVel,
        /// <summary>
        /// 录播服务
        /// </summary>
        BrasatorRecorder,
        CyraVo
    }
}
