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
        Error
    }
}
