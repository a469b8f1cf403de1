namespace TalmeRen.Entity.AppCommunication
{
    /// <summary>
    /// 交互消息
    /// </summary>
    public class CommunicationMessage
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 文档Id
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// 交互消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 交互消息标记
        /// </summary>
        public string Tag { get; set; }
    }
}
