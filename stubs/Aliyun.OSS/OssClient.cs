// Stand-in for the Aliyun object-storage SDK's OssClient (not served by any registry here). It keeps
// the objects in a local folder (see LocalStore): put in parts with a checkpoint file, get as a stream
// or in ranges with a checkpoint file, list by pages, copy and delete, reporting progress as bytes go.
// The endpoint and keys given to it are kept and never used to call anything.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Aliyun.OSS.Common;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private const long DefaultPartSize = 8 * 1024 * 1024;
        private const int BufferSize = 64 * 1024;

        private readonly string _endpoint;
        private int _uploadGeneration;
        private int _downloadGeneration;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            _endpoint = endpoint;
        }

        public bool DoesObjectExist(string bucketName, string key)
        {
            return File.Exists(LocalStore.ObjectPath(bucketName, key));
        }

        public OssObject GetObject(GetObjectRequest request)
        {
            var path = ExistingObject(request.BucketName, request.Key);
            Stream content = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            if (request.StreamTransferProgress != null)
            {
                content = new ProgressStream(content, this, request.StreamTransferProgress);
            }
            return new OssObject { BucketName = request.BucketName, Key = request.Key, Content = content, HttpStatusCode = HttpStatusCode.OK };
        }

        public ObjectListing ListObjects(ListObjectsRequest request)
        {
            var bucket = Path.GetFullPath(LocalStore.BucketPath(request.BucketName));
            var marker = request.Marker ?? string.Empty;
            var keys = (Directory.Exists(bucket) ? Directory.GetFiles(bucket, "*", SearchOption.AllDirectories) : new string[0])
                .Select(f => f.Substring(bucket.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
                .Where(k => string.CompareOrdinal(k, marker) > 0)
                .OrderBy(k => k, StringComparer.Ordinal)
                .ToList();
            var page = keys.Take(request.MaxKeys ?? 100).ToList();
            var truncated = keys.Count > page.Count;
            return new ObjectListing
            {
                BucketName = request.BucketName,
                ObjectSummaries = page.Select(k =>
                {
                    var info = new FileInfo(LocalStore.ObjectPath(request.BucketName, k));
                    return new OssObjectSummary { BucketName = request.BucketName, Key = k, Size = info.Length, LastModified = info.LastWriteTime };
                }).ToList(),
                NextMarker = truncated ? page.Last() : null,
                IsTruncated = truncated,
                HttpStatusCode = HttpStatusCode.OK
            };
        }

        public DeleteObjectsResult DeleteObjects(DeleteObjectsRequest request)
        {
            foreach (var key in request.Keys)
            {
                var path = LocalStore.ObjectPath(request.BucketName, key);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            return new DeleteObjectsResult { HttpStatusCode = HttpStatusCode.OK };
        }

        public CopyObjectResult CopyObject(CopyObjectRequest request)
        {
            var source = ExistingObject(request.SourceBucketName, request.SourceKey);
            var target = LocalStore.ObjectPath(request.DestinationBucketName, request.DestinationKey);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
            return new CopyObjectResult { HttpStatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Puts a local file as bucket/key, part by part. The checkpoint file keeps how many bytes are
        /// in, so a run stopped by StopUpload (or broken off) goes on from there with the same request.
        /// </summary>
        public void ResumableUploadObject(UploadObjectRequest request)
        {
            var generation = Volatile.Read(ref _uploadGeneration);
            var source = new FileInfo(request.UploadFile);
            var total = source.Length;
            var stamp = total + "|" + source.LastWriteTimeUtc.Ticks;
            var checkpoint = CheckpointFile(request.CheckpointDir, request.BucketName, request.Key);
            var pending = LocalStore.PendingUploadPath(request.BucketName, request.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(pending));
            var done = ReadCheckpoint(checkpoint, stamp, pending);

            long last;
            using (var input = new FileStream(source.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var output = new FileStream(pending, FileMode.OpenOrCreate, FileAccess.Write))
            {
                if (!Transfer(input, output, done, total, request.PartSize, checkpoint, stamp,
                    () => generation != Volatile.Read(ref _uploadGeneration), request.StreamTransferProgress, out last))
                {
                    return;
                }
            }

            var target = LocalStore.ObjectPath(request.BucketName, request.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(pending, target);
            DeleteCheckpoint(checkpoint);
            Report(request.StreamTransferProgress, last, total, total);
        }

        /// <summary>
        /// Gets bucket/key into a local file by byte ranges, through a .tmp file beside it. The checkpoint
        /// file keeps how many bytes are in, so a run stopped by StopDownload goes on from there.
        /// </summary>
        public void ResumableDownloadObject(DownloadObjectRequest request)
        {
            var generation = Volatile.Read(ref _downloadGeneration);
            var source = new FileInfo(ExistingObject(request.BucketName, request.Key));
            var total = source.Length;
            var stamp = total + "|" + source.LastWriteTimeUtc.Ticks;
            var checkpoint = CheckpointFile(request.CheckpointDir, request.BucketName, request.Key);
            var temp = request.DownloadFile + ".tmp";
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(request.DownloadFile)));
            var done = ReadCheckpoint(checkpoint, stamp, temp);

            long last;
            using (var input = new FileStream(source.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var output = new FileStream(temp, FileMode.OpenOrCreate, FileAccess.Write))
            {
                if (!Transfer(input, output, done, total, request.PartSize, checkpoint, stamp,
                    () => generation != Volatile.Read(ref _downloadGeneration), request.StreamTransferProgress, out last))
                {
                    return;
                }
            }

            if (File.Exists(request.DownloadFile))
            {
                File.Delete(request.DownloadFile);
            }
            File.Move(temp, request.DownloadFile);
            DeleteCheckpoint(checkpoint);
            Report(request.StreamTransferProgress, last, total, total);
        }

        /// <summary>
        /// Halts the resumable uploads of this client that are running; their checkpoints stay.
        /// </summary>
        public void StopUpload()
        {
            Interlocked.Increment(ref _uploadGeneration);
        }

        /// <summary>
        /// Halts the resumable downloads of this client that are running; their checkpoints stay.
        /// </summary>
        public void StopDownload()
        {
            Interlocked.Increment(ref _downloadGeneration);
        }

        /// <summary>
        /// Copies the range [done, total) part by part, writing the checkpoint after each whole part.
        /// Returns false when stopped. The progress of the last bytes is left to the caller (out last),
        /// which reports it once the result is in place.
        /// </summary>
        private static bool Transfer(Stream input, Stream output, long done, long total, long? partSize, string checkpoint,
            string stamp, Func<bool> stopped, EventHandler<StreamTransferProgressArgs> progress, out long last)
        {
            var part = partSize.GetValueOrDefault(DefaultPartSize) > 0 ? partSize.GetValueOrDefault(DefaultPartSize) : DefaultPartSize;
            var buffer = new byte[BufferSize];
            output.SetLength(done);
            output.Position = done;
            input.Position = done;
            last = 0;
            while (done < total)
            {
                var partEnd = Math.Min(total, (done / part + 1) * part);
                while (done < partEnd)
                {
                    if (stopped())
                    {
                        return false;
                    }
                    var read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, partEnd - done));
                    if (read == 0)
                    {
                        throw new OssException("The source ended before its length: " + total);
                    }
                    output.Write(buffer, 0, read);
                    done += read;
                    if (done < total)
                    {
                        Report(progress, read, done, total);
                    }
                    else
                    {
                        last = read;
                    }
                }
                output.Flush();
                WriteCheckpoint(checkpoint, stamp, done);
            }
            return true;
        }

        private static string ExistingObject(string bucketName, string key)
        {
            var path = LocalStore.ObjectPath(bucketName, key);
            if (!File.Exists(path))
            {
                throw new OssException("NoSuchKey: " + bucketName + "/" + key);
            }
            return path;
        }

        private static string CheckpointFile(string checkpointDir, string bucketName, string key)
        {
            return string.IsNullOrEmpty(checkpointDir) ? null : CommonHelper.GetCheckPointFileName(checkpointDir, bucketName, key);
        }

        /// <summary>
        /// Bytes already in from an earlier run of the same source, or 0.
        /// </summary>
        private static long ReadCheckpoint(string checkpoint, string stamp, string partial)
        {
            if (checkpoint == null || !File.Exists(checkpoint) || !File.Exists(partial))
            {
                return 0;
            }
            var fields = File.ReadAllText(checkpoint).Split('\n');
            long done;
            if (fields.Length == 2 && fields[0] == stamp && long.TryParse(fields[1], out done) && done <= new FileInfo(partial).Length)
            {
                return done;
            }
            return 0;
        }

        private static void WriteCheckpoint(string checkpoint, string stamp, long done)
        {
            if (checkpoint != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(checkpoint));
                File.WriteAllText(checkpoint, stamp + "\n" + done);
            }
        }

        private static void DeleteCheckpoint(string checkpoint)
        {
            if (checkpoint != null && File.Exists(checkpoint))
            {
                File.Delete(checkpoint);
            }
        }

        private static void Report(EventHandler<StreamTransferProgressArgs> progress, long increment, long transferred, long total)
        {
            progress?.Invoke(null, new StreamTransferProgressArgs(increment, transferred, total));
        }

        /// <summary>
        /// The content of a GetObject with a progress handler: reports each read.
        /// </summary>
        private class ProgressStream : Stream
        {
            private readonly Stream _inner;
            private readonly object _sender;
            private readonly EventHandler<StreamTransferProgressArgs> _progress;
            private long _transferred;

            public ProgressStream(Stream inner, object sender, EventHandler<StreamTransferProgressArgs> progress)
            {
                _inner = inner;
                _sender = sender;
                _progress = progress;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var read = _inner.Read(buffer, offset, count);
                if (read > 0)
                {
                    _transferred += read;
                    _progress(_sender, new StreamTransferProgressArgs(read, _transferred, _inner.Length));
                }
                return read;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;
            public override long Position { get => _transferred; set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _inner.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
