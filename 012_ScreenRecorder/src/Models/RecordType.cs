namespace ScreenRecorder.Models
{
    /// <summary>
    /// Only Screen and Window build a capture input. Other values log an error.
    /// </summary>
    public enum RecordType
    {
        //
        // 摘要:
        //     空录像
        None = 0,
        //
        // 摘要:
        //     录制屏幕
        Screen = 1,
        //
        // 摘要:
        //     录制窗口
        Window = 2,
        //
        // 摘要:
        //     录制矩形区域
        Region = 3,
        //
        // 摘要:
        //     录制整个屏幕
        All = 4
    }
}
