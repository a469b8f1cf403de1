// Stand-in for the Aliyun object-storage SDK (not served by any registry here): where the objects live.
// Buckets are folders under one local root and an object's key is its path inside its bucket folder.
// The root is the ALIYUN_OSS_LOCAL_ROOT environment variable, or LocalApplicationData\TalmeRen\OSS.
// No endpoint is ever called.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Aliyun.OSS.Common;

namespace Aliyun.OSS
{
    internal static class LocalStore
    {
        public static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT");
                return string.IsNullOrEmpty(root)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TalmeRen", "OSS")
                    : root;
            }
        }

        public static string BucketPath(string bucketName)
        {
            if (string.IsNullOrEmpty(bucketName) || bucketName.IndexOfAny(new[] { '/', '\\', '.' }) >= 0)
            {
                throw new OssException("InvalidBucketName: " + bucketName);
            }
            return Path.Combine(Root, bucketName);
        }

        public static string ObjectPath(string bucketName, string key)
        {
            var bucket = Path.GetFullPath(BucketPath(bucketName));
            var path = string.IsNullOrEmpty(key) ? bucket : Path.GetFullPath(Path.Combine(bucket, key.Replace('/', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(bucket + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new OssException("InvalidObjectName: " + key);
            }
            return path;
        }

        /// <summary>
        /// Parts of an upload not yet completed are kept here, outside every bucket folder.
        /// </summary>
        public static string PendingUploadPath(string bucketName, string key)
        {
            return Path.Combine(Root, ".uploads", bucketName, Hash(key));
        }

        public static string Hash(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
