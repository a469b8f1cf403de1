namespace TalmeRen.CameraLib.Enumerates
{
    /// <summary>
    /// 摄像状态
    /// </summary>
    public enum CameraStatus
    {
        /// <summary>
        /// 摄像头初始化
        /// </summary>
        initialize,

        /// <summary>
        /// 摄像头正常
        /// </summary>
        Normal,

        /// <summary>
        /// 摄像头被占用
        /// </summary>
        Occupied,
        // Names other parts use for the members above.
        Start = initialize,
        Playing = Normal,
        Available = Normal,
        CanWork = Normal,
        Failed = Occupied,
    }
}
