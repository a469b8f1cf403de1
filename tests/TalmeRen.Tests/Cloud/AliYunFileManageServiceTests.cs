/*
 * Tests listing, deleting and copying objects through AliYunFileManageService, and stopping an
 * AliYunDownloadTask. Each test sets a fresh root folder in the environment before building the
 * service and a plain OssClient. Objects are seeded and checked back through that client, so the
 * service is judged only by what storage holds. Dispose clears the variable and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Aliyun.OSS;
using TalmeRen.Cloud.AliYun;
using Xunit;

namespace TalmeRen.Tests.Cloud
{
    /// <summary>
    /// The cloud file service over the object-storage replacement, which keeps the objects under
    /// ALIYUN_OSS_LOCAL_ROOT (a temporary folder here).
    /// </summary>
    [Collection("ObjectStorage")]
    public class AliYunFileManageServiceTests : IDisposable
    {
        private const string Bucket = AliCloudConfigData.BucketName;
        /// <summary>
        /// xUnit builds the class afresh for each test, so every test gets its own random folder
        /// and never sees another test's objects.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly AliYunFileManageService service;
        private readonly OssClient client;

        public AliYunFileManageServiceTests()
        {
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", root);
            service = new AliYunFileManageService(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);
            client = new OssClient(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", null);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private void Put(string key, string text)
        {
            // Each upload source is its own randomly named file under the root's local subfolder.
            string file = Path.Combine(root, "local", Path.GetRandomFileName());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            client.ResumableUploadObject(new UploadObjectRequest(Bucket, key, file));
        }

        [Fact]
        public void ListObjectGathersEveryPage()
        {
            // There are enough keys to span several listing pages, so the comparison fails if
            // ListObject stops after the first page. Padding to three digits makes their text
            // order match their numeric order.
            var keys = Enumerable.Range(0, 250).Select(i => "courseware/" + i.ToString("000") + ".xbdx").ToList();
            foreach (var key in keys)
                Put(key, key);

            var listed = service.ListObject(Bucket);

            Assert.Equal(keys, listed.Select(s => s.Key));
            // Each object's content is its own key, so its size is the key's length:
            // courseware/007.xbdx is 19 bytes.
            Assert.Equal(keys[7].Length, listed[7].Size);
        }

        [Fact]
        public void DeleteObjectRemovesTheExistingKeys()
        {
            Put("a.xbdx", "a");
            Put("b.xbdx", "b");

            // A missing key does not make the delete fail, and even a list of only missing keys
            // reports true. A null list reports false.
            Assert.True(service.DeleteObject(Bucket, new List<string> { "a.xbdx", "missing.xbdx" }));
            Assert.False(client.DoesObjectExist(Bucket, "a.xbdx"));
            Assert.True(client.DoesObjectExist(Bucket, "b.xbdx"));
            Assert.True(service.DeleteObject(Bucket, new List<string> { "missing.xbdx" }));
            Assert.False(service.DeleteObject(Bucket, null));
        }

        [Fact]
        public void CopyObjectCopiesTheBytesAndFailsForAMissingSource()
        {
            Put("group/lesson.xbdx", "lesson bytes");

            Assert.True(service.CopyObject(Bucket, "group/lesson.xbdx", "copy/lesson.xbdx"));
            using (var reader = new StreamReader(client.GetObject(new GetObjectRequest(Bucket, "copy/lesson.xbdx")).Content))
                Assert.Equal("lesson bytes", reader.ReadToEnd());
            // Copying from a key that does not exist reports false rather than throwing.
            Assert.False(service.CopyObject(Bucket, "missing.xbdx", "copy/missing.xbdx"));
        }

        [Fact]
        public void StopHaltsTheRunningResumableDownload()
        {
            Put("lesson.xbdx", new string('x', 512 * 1024));
            string target = Path.Combine(root, "down", "lesson.xbdx");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            var task = new AliYunDownloadTask(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret,
                "t1", "lesson.xbdx", Bucket, target);
            // The task's own client runs the download, as its worker does; the user stops it at the first progress.
            var taskClient = (OssClient)typeof(AliYunDownloadTask).GetField("_ossClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);

            taskClient.ResumableDownloadObject(new DownloadObjectRequest(Bucket, "lesson.xbdx", target)
            {
                PartSize = 1024 * 1024,
                CheckpointDir = Path.GetDirectoryName(target),
                StreamTransferProgress = (s, e) => task.StopDownloadTask()
            });

            // Stopping inside the first progress callback leaves no file at the target path.
            Assert.False(File.Exists(target));
        }
    }
}
