/*
 * Uses one OssClient for three bucket-level operations: deleting a batch of keys, listing every
 * object in a bucket page by page, and copying an object to a new key in the same bucket. Each
 * method catches exceptions and returns a value instead (false, or the objects gathered so far),
 * so callers receive no exception detail.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.Cloud.AliYun
{
    /// <summary>
    /// 阿里云文件管理服务
    /// </summary>
    public class AliYunFileManageService
    {
        /// <summary>
        /// oss实例对象
        /// </summary>
        private OssClient _ossClient;

        /// <summary>
        /// The client is built once here and reused by every method.
        /// </summary>
        public AliYunFileManageService(string endPoint, string accessKeyId, string accessKeySecret)
        {
            _ossClient = new OssClient(endPoint, accessKeyId, accessKeySecret);
        }

        /// <summary>
        /// 批量删除文件
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="lstKey"></param>
        /// <returns></returns>
        public bool DeleteObject(string bucketName, List<string> lstKey)
        {
            try
            {

                //检查服务器上是否存在要删除的文件
                var normalFiles = lstKey.Where(key =>
                {
                    //要删除的
                    return _ossClient.DoesObjectExist(bucketName, key);
                });

                // Count() runs the lazy Where and calls DoesObjectExist once per key, so 5 keys
                // mean 5 requests. If no key exists, including when the list is empty, true is
                // returned without a delete request.
                if (normalFiles.Count() > 0)
                {

                    // The batch request carries the whole of lstKey, not only the keys found to
                    // exist.
                    var deleteObjectsRequest = new DeleteObjectsRequest(bucketName, lstKey);
                    // The delete counts as successful only when the batch call returns HTTP 200.
                    return _ossClient.DeleteObjects(deleteObjectsRequest).HttpStatusCode == System.Net.HttpStatusCode.OK;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception, from an existence check or from the delete, becomes false.
                return false;
            }
        }

        /// <summary>
        /// 列举文件
        /// </summary>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        public List<OssObjectSummary> ListObject(string bucketName)
        {
            List<OssObjectSummary> lstObjectKey = new List<OssObjectSummary>();

            try
            {
                ObjectListing result = null;
                // An empty marker starts listing at the first key; each page's NextMarker is fed
                // back to fetch the next page.
                string nextMarker = string.Empty;
                do
                {
                    // Pages hold at most 100 keys: a bucket of 250 objects takes three calls
                    // returning 100, 100 and 50, and the last has IsTruncated false.
                    var listObjectsRequest = new ListObjectsRequest(bucketName)
                    {
                        Marker = nextMarker,
                        MaxKeys = 100
                    };
                    result = _ossClient.ListObjects(listObjectsRequest);

                    foreach (var summary in result.ObjectSummaries)
                    {
                        lstObjectKey.Add(summary);
                    }
                    nextMarker = result.NextMarker;
                } while (result.IsTruncated);

                return lstObjectKey;
            }
            catch (Exception)
            {
                // Returns the objects collected from pages fetched before the failure, or an empty
                // list if the first call fails.
                return lstObjectKey;
            }
        }

        public bool CopyObject(string bucketName, string sourceKey, string targetKey)
        {
            bool result = false;
            try
            {
                // 源文件Object名称和文件名不一样的情况下的拷贝。
                CopyObjectRequest request = new Aliyun.OSS.CopyObjectRequest(bucketName, sourceKey, bucketName, targetKey)
                {
                    // 如果源类型是cache-control、expires，目标类型未设置，会导致原类型被丢弃。 可以通过NewObjectMetadata单独设置目标类型。
                    NewObjectMetadata = null,
                };
                // Source and target both use bucketName; only the key differs.
                var copyResult = _ossClient.CopyObject(request);
                // True only on HTTP 200; an OssException or any other exception yields false.
                result = copyResult.HttpStatusCode == System.Net.HttpStatusCode.OK;
            }
            catch (OssException)
            {
                result = false;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
