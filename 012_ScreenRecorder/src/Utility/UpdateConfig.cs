using System.Collections.Generic;

namespace ScreenRecorder.Utility
{
    /// <summary>
    /// APP配置更新文件格式规范
    /// </summary>
    [System.Serializable]
    public class UpdateConfig
    {
        /// <summary>
        /// The list starts empty, so a config whose JSON has no file list still has a non-null
        /// LstFiles.
        /// </summary>
        public UpdateConfig()
        {
            LstFiles = new List<object>();
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionCode { get; set; }

        /// <summary>
        /// 更新日志
        /// </summary>
        public string ChangeLog { get; set; }

        /// <summary>
        /// 下载链接
        /// </summary>
        public string DownloadURL { get; set; }

        /// <summary>
        /// 强制更新
        /// </summary>
        public bool ForcedUpdate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 更新文件
        /// </summary>
        public List<object> LstFiles  { get; set; }
    }
}
