using System;
using System.Collections.Generic;

namespace Entity.Model
{
    /// <summary>
    /// Serializable, so the whole version description, including its file list, can be copied by
    /// binary serialization.
    /// </summary>
    [Serializable]
    public class UpdateConfig
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can add files or iterate without a
        /// null check.
        /// </summary>
        public UpdateConfig()
        {
            LstFiles = new List<FileInfomation>();
        }
        /// <summary>
        /// 版本标识
        /// </summary>
        public string VersionCode { get; set; }
        /// <summary>
        /// 程序版本更新记录
        /// </summary>
        public string ChangeLog { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string DownloadURL { get; set; }
        /// <summary>
        /// 是否强制更新(强制更新每次有新的版本)
        /// </summary>
        public bool ForcedUpdate { get; set; }
        /// <summary>
        /// 重要更新标记
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<FileInfomation> LstFiles { get; set; }
    }
}
