// Stand-in for the Aliyun object-storage SDK (not served by any registry here): the requests, results
// and progress arguments that the transfer tasks and the file service use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Aliyun.OSS
{
    public class UploadObjectRequest
    {
        public UploadObjectRequest(string bucketName, string key, string uploadFile)
        {
            BucketName = bucketName;
            Key = key;
            UploadFile = uploadFile;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadFile { get; private set; }
        public long? PartSize { get; set; }
        public int ParallelThreadCount { get; set; }
        public string CheckpointDir { get; set; }
        public EventHandler<StreamTransferProgressArgs> StreamTransferProgress { get; set; }
    }

    public class DownloadObjectRequest
    {
        public DownloadObjectRequest(string bucketName, string key, string downloadFile)
        {
            BucketName = bucketName;
            Key = key;
            DownloadFile = downloadFile;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string DownloadFile { get; private set; }
        public long? PartSize { get; set; }
        public int ParallelThreadCount { get; set; }
        public string CheckpointDir { get; set; }
        public EventHandler<StreamTransferProgressArgs> StreamTransferProgress { get; set; }
    }

    public class GetObjectRequest
    {
        public GetObjectRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public EventHandler<StreamTransferProgressArgs> StreamTransferProgress { get; set; }
    }

    /// <summary>
    /// Only Marker and MaxKeys can be set here, while the SDK's request also takes a Prefix and a
    /// Delimiter.
    /// </summary>
    public class ListObjectsRequest
    {
        public ListObjectsRequest(string bucketName)
        {
            BucketName = bucketName;
        }

        public string BucketName { get; private set; }
        public string Marker { get; set; }
        public int? MaxKeys { get; set; }
    }

    public class DeleteObjectsRequest
    {
        public DeleteObjectsRequest(string bucketName, IList<string> keys)
        {
            BucketName = bucketName;
            Keys = keys;
        }

        public string BucketName { get; private set; }
        public IList<string> Keys { get; private set; }
    }

    public class CopyObjectRequest
    {
        public CopyObjectRequest(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey)
        {
            SourceBucketName = sourceBucketName;
            SourceKey = sourceKey;
            DestinationBucketName = destinationBucketName;
            DestinationKey = destinationKey;
        }

        public string SourceBucketName { get; private set; }
        public string SourceKey { get; private set; }
        public string DestinationBucketName { get; private set; }
        public string DestinationKey { get; private set; }
        public ObjectMetadata NewObjectMetadata { get; set; }
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's ObjectMetadata, which carries the object's headers,
    /// such as ContentType and ContentLength, along with its user metadata.
    /// </summary>
    public class ObjectMetadata
    {
    }

    public class GenericResult
    {
        public HttpStatusCode HttpStatusCode { get; internal set; }
    }

    public class DeleteObjectsResult : GenericResult
    {
    }

    public class CopyObjectResult : GenericResult
    {
    }

    /// <summary>
    /// Carries no Metadata in this stub, unlike the SDK's OssObject, which returns the object's
    /// headers beside its Content.
    /// </summary>
    public class OssObject : GenericResult
    {
        public string BucketName { get; internal set; }
        public string Key { get; internal set; }
        public Stream Content { get; internal set; }
    }

    public class OssObjectSummary
    {
        public string BucketName { get; internal set; }
        public string Key { get; internal set; }
        public long Size { get; internal set; }
        public DateTime LastModified { get; internal set; }
    }

    /// <summary>
    /// Holds no Prefix, Delimiter or CommonPrefixes in this stub, all of which the SDK's listing
    /// also returns.
    /// </summary>
    public class ObjectListing : GenericResult
    {
        public string BucketName { get; internal set; }
        public IEnumerable<OssObjectSummary> ObjectSummaries { get; internal set; }
        public string NextMarker { get; internal set; }
        public bool IsTruncated { get; internal set; }
    }

    public class StreamTransferProgressArgs : EventArgs
    {
        public StreamTransferProgressArgs(long incrementTransferred, long transferred, long total)
        {
            IncrementTransferred = incrementTransferred;
            TransferredBytes = transferred;
            TotalBytes = total;
        }

        public long IncrementTransferred { get; private set; }
        public long TransferredBytes { get; private set; }
        public long TotalBytes { get; private set; }

        /// <summary>
        /// Whole percent done; 100 only once every byte has gone (an empty object is done at once).
        /// </summary>
        public int PercentDone
        {
            get { return TotalBytes <= 0 ? 100 : (int)(TransferredBytes * 100 / TotalBytes); }
        }
    }
}
