/*
 * Runs LoadFileHelper.Instance.AutoDownload on a one-file UpdateConfig against files in a fresh
 * temp folder. It checks that the file counts as done when its MD5 already matches the target or
 * an installed copy, so the download URL is not needed. The completion text is caught from the
 * last callback, and Dispose deletes the folder.
 */
using System;
using System.IO;
using GarsaVel.UpdateBAL;
using TalmeRen.Entity.Update;
using TalmeRen.Utilities;
using Xunit;
using UpdateConfig = GarsaVel.UpdateBAL.UpdateConfig;

namespace TalmeRen.Tests.GarsaVel
{
    /// <summary>
    /// LoadFileHelper.Instance is one per process, so its tests are in this class and run one
    /// after another.
    /// </summary>
    public class UpdateDownloadTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Write(string dir, string content)
        {
            string path = Path.Combine(root, dir, "a.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Returns null if the completion callback never ran; the tests compare the text exactly.
        /// </summary>
        private string Download(UpdateControllerBase controller, bool partUpdate, string md5)
        {
            var config = new UpdateConfig { IsPartUpdate = partUpdate, DownloadURL = "http://127.0.0.1/x" };
            // Md5 is the expected hash that the target and any local copy are checked against.
            config.LstFiles.Add(new FileInfomation { Name = "a.dll", Md5 = md5, Status = DownloadStatus.准备 });
            string completed = null;
            LoadFileHelper.Instance.AutoDownload(config, controller, e => { }, info => completed = info);
            return completed;
        }

        [Fact]
        public void PartUpdateCompletesWhenTheFileIsAlreadyCurrent()
        {
            string target = Write("new", "v2");
            // Only NewProgramDir is set: the target there already has the expected hash.
            var controller = new UpdateControllerBase("/x/TalmeRen/TalmeRen.exe") { NewProgramDir = Path.Combine(root, "new") };

            Assert.Equal("下载完成", Download(controller, true, DTHasher.GetMD5Hash(target)));
        }

        [Fact]
        public void StaleTargetIsReplacedByTheMatchingInstalledCopy()
        {
            string installed = Write("old", "v2");
            string target = Write("new", "partial");
            // The installed copy in the folder of OldProgramPath has the expected hash and the
            // target does not; with LocalIsExitst set, that copy is written over the target, so it
            // reads "v2" afterwards.
            var controller = new UpdateControllerBase("/x/TalmeRen/TalmeRen.exe")
            {
                LocalIsExitst = true,
                OldProgramPath = Path.Combine(root, "old", "BrasatorUpgrade.exe"),
                NewProgramDir = Path.Combine(root, "new")
            };

            Assert.Equal("下载完成", Download(controller, false, DTHasher.GetMD5Hash(installed)));
            Assert.Equal("v2", File.ReadAllText(target));
        }
    }
}
