namespace ScreenRecorder.Models
{
    /// <summary>
    /// The recorder service sets only Start, Pause and Stop. Unkown is the field default before any
    /// start.
    /// </summary>
    public enum RecordStatus
    {
        //
        // 摘要:
        //     未知状态
        Unkown = 0,
        //
        // 摘要:
        //     正在录制
        Start = 1,
        //
        // 摘要:
        //     录制暂停
        Pause = 2,
        //
        // 摘要:
        //     录制停止
        Stop = 3,
        //
        // 摘要:
        //     倒计时
        CountingDown = 4,
    }
}
