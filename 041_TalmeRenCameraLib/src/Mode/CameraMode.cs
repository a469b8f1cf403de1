namespace TalmeRen.CameraLib.Mode
{
    /// <summary>
    /// 摄像头工作模式
    /// </summary>
    public enum CameraMode
    {
        /// <summary>
        /// 图片采集模式
        /// </summary>
        Photo,

        /// <summary>
        /// 文档识别模式
        /// </summary>
        Text,

        /// <summary>
        /// 动态模式
        /// </summary>
        Dynamic
    }
}
