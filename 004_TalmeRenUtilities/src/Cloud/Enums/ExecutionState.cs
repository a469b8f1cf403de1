namespace TalmeRen.Utilities.Cloud.Enums
{
    /// <summary>
    /// None is the default value, so a new service reads None until it is started.
    /// </summary>
    public enum ExecutionState
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 已停止
        /// </summary>
        Stop,

        /// <summary>
        /// 运行中
        /// </summary>
        Running,

        /// <summary>
        /// 完成
        /// </summary>
        Success,

        /// <summary>
        /// 暂停中
        /// </summary>
        Pausing,

        /// <summary>
        /// 错误
        /// </summary>
        Error,
        // Names other parts use for the members above; a task not yet started is None.
        Waiting = None,
        Prepared = None,
        Ready = None,
        Stopped = Stop,
        Executeing = Running,
        RUNNING = Running,
        Processing = Running,
        Complete = Success,
        Successed = Success,
        Finished = Success,
        FINISHED = Success,
        Paused = Pausing,
        PAUSED = Pausing,
        ERROR = Error,
        Failed = Error,
    }
}
