/*
 * Update manifest parsed from update.json, holding the target version, base download URL, update
 * mode flags and the files to fetch.
 */
using TalmeRen.Entity.Update;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GarsaVel.UpdateBAL
{
    [Serializable]
    public class UpdateConfig
    {
        public UpdateConfig()
        {
            LstFiles = new List<FileInfomation>();
        }

        /// <summary>
        /// Split on dots and compared part by part as integers, so it must contain only
        /// dot-separated numbers.
        /// </summary>
        public string VersionCode { get; set; }

        public string ChangeLog { get; set; }

        /// <summary>
        /// 下载路径
        /// </summary>
        public string DownloadURL { get; set; }

        /// <summary>
        /// 是否强制更新
        /// </summary>
        public bool ForcedUpdate { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 仅更新需要替换的文件
        /// </summary>
        public bool IsPartUpdate { get; set; }

        public List<FileInfomation> LstFiles { get; set; }
    }
}
