namespace TalmeRen.Entity.AppCommunication
{
    /// <summary>
    /// 文件下载插入数据
    /// </summary>
    public class DownloadAndInsertData
    {
        /// <summary>
        /// 课件Id
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 用户登录的唯一标识
        /// </summary>
        public string Ticket { get; set; }

        /// <summary>
        /// 下载的Url地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 文档Id
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// 页面Id
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 保存文件目录
        /// </summary>
        public string SaveDirectory { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string SaveFileName { get; set; }

        /// <summary>
        /// 是否投屏下载
        /// </summary>
        public bool IsTeaching { get; set; }

        /// <summary>
        /// 插入课件元素错误提示
        /// </summary>
        public string ErrorTip { get; set; }

        /// <summary>
        /// 交互消息标记
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 实验信息
        /// </summary>
        public string ExperimentData { get; set; }
    }
}
