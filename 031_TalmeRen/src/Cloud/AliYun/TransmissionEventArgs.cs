using Aliyun.OSS;
using Aliyun.OSS.Common;
using TalmeRen.Utilities;
using System;
using System.Windows.Threading;

namespace TalmeRen.Cloud.AliYun
{
    /// <summary>
    /// 传输事件的传入参数
    /// </summary>
    public class TransmissionEventArgs
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="localFileName"></param>
        /// <param name="objectKey"></param>
        /// <param name="bucketName"></param>
        public TransmissionEventArgs(string taskId, string localFileName, string objectKey, string bucketName)
        {
            // Not derived from EventArgs, which EventHandler<T> allows from .NET 4.5. Only the
            // identity fields are set here; sizes, percent and errors start at zero or null.
            TaskGuid = taskId;
            LocalFileName = localFileName;
            AliYunObjectKey = objectKey;
            BucketName = bucketName;
        }

        /// <summary>
        /// 任务的GUID
        /// </summary>
        public string TaskGuid { get; set; }

        /// <summary>
        /// 本地文件的绝对路径，包含文件名称
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// 检查点的目录，默认为LocalFile的父目录
        /// </summary>
        public string CheckPointDir { get; set; }

        /// <summary>
        /// 上传到阿里云 OSS 上的Key
        /// </summary>
        public string AliYunObjectKey { get; set; }

        /// <summary>
        /// Bucket名称，对应于AliYunObjectKey的父目录
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// 文件总大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 已传输的字节数
        /// </summary>
        public long TransferedSize { get; set; }

        /// <summary>
        /// 每次传输的字节数
        /// </summary>
        public long LastTransferByte { get; set; }

        /// <summary>
        /// 已经传输进度
        /// </summary>
        public int TransferPercent { get; set; }

        /// <summary>
        /// 传入错误信息
        /// </summary>
        public string ErrorMsg
        {
            // Filled from an exception message, or with a fixed text when the local file is
            // missing.
            get;set;
        }

        /// <summary>
        /// May hold the raw exception or an AggregateException, depending on where the failure was
        /// caught.
        /// </summary>
        public Exception Exception
        {
            get;set;
        }
    }
}
