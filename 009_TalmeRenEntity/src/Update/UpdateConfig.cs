/*
 * Update description: a version code, change log, download URL, forced-update flag, remark and
 * list of files, each with a hash, size and name plus download bookkeeping. JsonIgnore keeps a
 * file's download URL, id, status and retry count out of Json.NET output, so a serialized file
 * entry has only Md5, Size and Name.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Entity.Update
{
    [Serializable]
    public class FileInfomation
    {
        public string Md5 { get; set; }

        public double Size { get; set; }

        public string Name { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string DownloadURL { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Guid DownloadID { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public DownloadStatus Status { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int RetryTimes { get; set; }
    }

    [Serializable]
    public class UpdateConfig
    {
        /// <summary>
        /// The list exists from construction, so code can add files without a null check.
        /// </summary>
        public UpdateConfig()
        {
            LstFiles = new List<FileInfomation>();
        }

        public string VersionCode { get; set; }

        public string ChangeLog { get; set; }

        /// <summary>
        /// Unlike the file-level URL, this one has no JsonIgnore and is serialized.
        /// </summary>
        public string DownloadURL { get; set; }

        public bool ForcedUpdate { get; set; }

        public string Remark { get; set; }

        public List<FileInfomation> LstFiles { get; set; }
    }
}
