// Stand-in for the Aliyun object-storage SDK (not served by any registry here): the error the client
// throws and the checkpoint file naming that resumable transfers share with their callers.
using System;
using System.IO;

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string message) : base(message)
        {
        }
    }

    public static class CommonHelper
    {
        /// <summary>
        /// The checkpoint file of a resumable transfer of bucket/key, inside checkpointDir.
        /// </summary>
        public static string GetCheckPointFileName(string checkpointDir, string bucketName, string key)
        {
            return Path.Combine(checkpointDir, bucketName + "_" + LocalStore.Hash(key) + ".ucp");
        }
    }
}
