/*
 * Drives UcTransmissionInfoViewModel with the command-line arguments its callers pass and checks
 * the transfer tasks it queues. Downloads are served by a local HttpListener that answers every
 * request with the same UTF-8 text. Uploads target the object-storage replacement under
 * ALIYUN_OSS_LOCAL_ROOT, which points into a temp folder. The constructor sets up the folder and
 * the listener, and Dispose closes the listener, clears the variable and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CyraVo.Entity;
using CyraVo.Enums;
using CyraVo.ViewModel;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity.AppCommunication;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Enums;
using Xunit;

namespace TalmeRen.Tests.CyraVo
{
    /// <summary>
    /// The transfer list as the callers start it. Downloads come from a local HttpListener; uploads go to
    /// the object-storage replacement under ALIYUN_OSS_LOCAL_ROOT (a temporary folder).
    /// </summary>
    [Collection("ObjectStorage")]
    public class TransmissionTests : IDisposable
    {
        /// <summary>
        /// A random folder name under the temp path keeps each test instance apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly HttpListener listener = new HttpListener();
        private readonly string domain;

        public TransmissionTests()
        {
            Directory.CreateDirectory(root);
            // Uploads from these tests land in root/oss and are deleted with root.
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", Path.Combine(root, "oss"));

            // Starts the listener with Answer as its handler; the returned address is used as the
            // base URL for downloads.
            domain = Loopback.Serve(listener, Answer);
        }

        public void Dispose()
        {
            listener.Close();
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", null);
            Directory.Delete(root, true);
        }

        private void Answer(HttpListenerContext context)
        {
            // Every request gets the same body whatever its path; the length is set before the
            // bytes are written.
            byte[] reply = Encoding.UTF8.GetBytes("题目内容");
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        // The main program's and the designer's command, "DownloadFileAndInsert <base64 json>": the url is
        // downloaded into the folder and under the name the caller gives.
        [Fact]
        public void DownloadCommandSavesTheFileWhereTheCallerAsks()
        {
            var data = new DownloadAndInsertData { TaskId = "task-1", Url = domain + "/files/paper.txt", SaveDirectory = Path.Combine(root, "down"), SaveFileName = "试题.txt" };

            // The command is two arguments: its name, and the data serialized to JSON and then
            // Base64-encoded.
            var vm = new UcTransmissionInfoViewModel(new[] { "DownloadFileAndInsert", data.ToJson().ToBase64String() });

            TransmissionTask task = vm.LstTransmissionTask.Single();
            Assert.Equal("task-1", task.Id);
            Assert.False(task.IsUploadTask);
            // The ".txt" suffix of the URL makes this a text file.
            Assert.Equal(FileType.Text, task.FileType);
            // The download runs in the background, so the test polls for at most 200 × 50 ms,
            // about 10 seconds.
            for (int i = 0; i < 200 && task.State != ExecutionState.Finished; i++)
                Thread.Sleep(50);
            Assert.Equal(ExecutionState.Finished, task.State);
            // The file is saved under the caller's Chinese name, not under the URL's "paper.txt".
            Assert.Equal("题目内容", File.ReadAllText(Path.Combine(root, "down", "试题.txt")));
        }

        // The recorder's command, "LessonRecorder$Split$ticket$Split$"folder"$Split$user$Split$"name"":
        // the lesson's video becomes an upload into a new folder of the lesson bucket, other files stay.
        [Fact]
        public void LessonRecorderCommandUploadsTheVideoIntoANewLessonFolder()
        {
            // The space in "L 1" is why the folder is passed in quotes in the command.
            string folder = Path.Combine(root, "Rec", "L 1");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "lesson.mp4"), new byte[1000]);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not uploaded");

            // One argument whose fields are split by "$Split$": ticket T-1, the quoted folder,
            // user 42 and the quoted task name.
            var vm = new UcTransmissionInfoViewModel(new[] { "LessonRecorder$Split$T-1$Split$\"" + folder + "\"$Split$42$Split$\"口算 11:08:12.000-11:08:28.000\"" });

            // Exactly one task: notes.txt in the same folder is not queued.
            TransmissionTask video = vm.LstTransmissionTask.Single();
            Assert.True(video.IsUploadTask);
            // The surrounding quotes are stripped from the task name.
            Assert.Equal("口算 11:08:12.000-11:08:28.000", video.StrTaskName);
            Assert.Equal(Path.Combine(folder, "lesson.mp4"), video.StrLocalFileName);
            Assert.Equal(1000, video.LgFileSize);
            Assert.Equal(FileType.Video, video.FileType);
            Assert.Equal(AliCloudConfigData.LessonRecordBucketName, video.StrBucketName);
            // The video goes under a new subfolder of the lesson bucket's directory, and its
            // object key is that subfolder plus "/lesson.mp4".
            Assert.StartsWith(AliCloudConfigData.LessonRecordBucketDir + "/", video.StrAliYunDir);
            Assert.Equal(video.StrAliYunDir + "/lesson.mp4", video.StrAliYunObjectKey);
        }
    }
}
