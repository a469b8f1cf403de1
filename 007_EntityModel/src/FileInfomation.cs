using Newtonsoft.Json;
using System;

namespace Entity.Model
{
    /// <summary>
    /// Md5, Size and Name are serialized; the JsonIgnore members are client-side download state
    /// only.
    /// </summary>
    [Serializable]
    public class FileInfomation
    {
        /// <summary>
        /// 文件信息的MD5校验信息
        /// </summary>
        public string Md5 { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 文件下载地址,客户端使用
        /// </summary>
        [JsonIgnore]
        public string DownloadURL { get; set; }

        /// <summary>
        /// 下载文件的UUID,客户端使用
        /// </summary>
        [JsonIgnore]
        public Guid DownloadID { get; set; }

        /// <summary>
        /// 文件下载状态
        /// </summary>
        [JsonIgnore]
        public DownloadStatus Status { get; set; }

        /// <summary>
        /// 下载重试次数
        /// </summary>
        [JsonIgnore]
        public int RetryTimes { get; set; }
    }

    /// <summary>
    /// A new entry starts as Waiting because that is the zero value.
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// Explicit zero keeps default(DownloadStatus) equal to Waiting.
        /// </summary>
        Waiting = 0,
        Downloading,
        Completed,
        // Names other parts use for the members above.
        Pending = Downloading,
        Finish = Completed,
    }
}
