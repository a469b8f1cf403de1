/*
 * Tests the updater's HTTP download and its download step. HttpDownloadFileService is pointed at a
 * loopback HttpListener from Serve, and StartAsync is checked for the bytes written, its progress
 * reports, and its finish or error events; the asserts run straight after it, so those events must
 * all have fired by then. The view-model tests run UpdateWindowViewModel.StartUpdateCommand with
 * files whose MD5 already matches a downloaded or installed copy, so the step can finish without
 * the download URL on loopback port 9.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Entity.Model;
using DTHasher = TalmeRen.Utilities.DTHasher;
using Update.Controller;
using Update.Enumerates;
using Update.Utility;
using Update.ViewModel;
using Xunit;

namespace TalmeRen.Tests.TalmeRenUpdate
{
    public class UpdateDownloadTests
    {
        /// <summary>Serves one body at /file (any other path gets 404) on a free loopback port.</summary>
        private static HttpListener Serve(byte[] body, out string baseUrl)
        {
            var listener = new HttpListener();
            // The trailing slash lets each test append a path such as "file".
            baseUrl = Loopback.Serve(listener, context =>
            {
                if (context.Request.Url.AbsolutePath == "/file")
                {
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it to the client; every request is closed, whether it
                // gets the body or a 404.
                context.Response.Close();
            }) + "/";
            return listener;
        }

        [Fact]
        public void StartAsyncWritesTheWholeFileWithRisingProgressAndOneFinish()
        {
            // 50000 bytes in a repeating pattern, so a short or misordered write shows up in the
            // byte comparison.
            var body = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
            // The target sits two folders deep under a new temp folder, so neither folder exists
            // until the service writes the file.
            var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sub", "file.bin");
            using (Serve(body, out var baseUrl))
            {
                var service = new HttpDownloadFileService { StrUrl = baseUrl + "file", StrPath = target, intTimeOut = 20000 };
                var progress = new List<long>();
                int finished = 0, errors = 0;
                service.ProgressValue += (s, e) => progress.Add(e.Lg_value1);
                service.DownloadFinish += (s, e) => finished++;
                service.DownloadError += (s, e) => errors++;

                service.StartAsync();

                Assert.Equal(body, File.ReadAllBytes(target));
                Assert.Equal(1, finished);
                Assert.Equal(0, errors);
                // The last progress value equals the full length, and sorting the list leaves it
                // unchanged, so the values never fall.
                Assert.Equal(body.Length, progress.Last());
                Assert.Equal(progress.OrderBy(p => p), progress);
                Assert.False(service.IsDownloading);
            }
            // Deletes the GUID folder two levels above the file, which takes "sub" with it.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(target)), true);
        }

        [Fact]
        public void StartAsyncReportsAnErrorAndNoFinishForAMissingFile()
        {
            var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "file.bin");
            using (Serve(new byte[1], out var baseUrl))
            {
                var service = new HttpDownloadFileService { StrUrl = baseUrl + "missing", StrPath = target, intTimeOut = 20000 };
                string error = null;
                int finished = 0;
                service.DownloadError += (s, e) => error = e.Msg;
                service.DownloadFinish += (s, e) => finished++;

                service.StartAsync();

                // The error message includes the 404 status, and no file is left at the target.
                Assert.Contains("404", error);
                Assert.Equal(0, finished);
                Assert.False(File.Exists(target));
            }
        }

        [Fact]
        public void DownloadStepSkipsFilesWhoseMd5MatchesAndReachesDownloaded()
        {
            // The view model downloads into <root>/<caller>-<version>, beside the updater's own folder.
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string root = Directory.GetParent(appDir).Parent.FullName;
            // TickCount gives a version, and so a folder, that an earlier run is unlikely to have
            // left behind.
            string version = "0.0." + Environment.TickCount;
            // Caller is static, so this value stays in effect for every later use in the process.
            UpdateController.Caller = "Part010Caller.exe";
            string versionDir = Path.Combine(root, "Part010Caller-" + version);
            string downloaded = Path.Combine(versionDir, "done.txt");
            string local = Path.Combine(appDir, "part010-local.txt");
            Directory.CreateDirectory(versionDir);
            File.WriteAllText(downloaded, "already downloaded");
            File.WriteAllText(local, "same as the installed copy");
            try
            {
                var config = new UpdateConfig { VersionCode = version, DownloadURL = "http://127.0.0.1:9/none" };
                // done.txt is already in the version folder with a matching hash, while
                // part010-local.txt sits only in the base directory, so the step copies it across
                // instead of downloading it.
                config.LstFiles.Add(new FileInfomation { Name = "done.txt", Md5 = DTHasher.GetMD5Hash(downloaded), Size = 30 });
                config.LstFiles.Add(new FileInfomation { Name = "part010-local.txt", Md5 = DTHasher.GetMD5Hash(local), Size = 10 });
                var vm = new UpdateWindowViewModel(config, UpdateWinStatus.Normal);

                vm.StartUpdateCommand.Execute();

                Assert.Equal(UpdateStep.Downloaded, vm.CurrentStep);
                // Progress reaches 100 even though no bytes came over the network.
                Assert.Equal(100, vm.Progress);
                Assert.True(vm.BoolPalletProcedure);
                Assert.Equal("same as the installed copy", File.ReadAllText(Path.Combine(versionDir, "part010-local.txt")));
            }
            finally
            {
                // Removing the version folder and the local file leaves the base directory and its
                // parent as they were.
                Directory.Delete(versionDir, true);
                File.Delete(local);
            }
        }

        [Fact]
        public void DownloadStepReplacesAStaleFileWithTheMatchingLocalCopy()
        {
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string root = Directory.GetParent(appDir).Parent.FullName;
            string version = "0.1." + Environment.TickCount;
            UpdateController.Caller = "Part010Caller.exe";
            string versionDir = Path.Combine(root, "Part010Caller-" + version);
            string local = Path.Combine(appDir, "part010-stale.txt");
            Directory.CreateDirectory(versionDir);
            // A partial file from an earlier run sits where the copy goes.
            File.WriteAllText(Path.Combine(versionDir, "part010-stale.txt"), "partial");
            File.WriteAllText(local, "same as the installed copy");
            try
            {
                var config = new UpdateConfig { VersionCode = version, DownloadURL = "http://127.0.0.1:9/none" };
                // Only the local copy has the expected hash and the partial file does not, so the
                // step overwrites the partial file with the local copy.
                config.LstFiles.Add(new FileInfomation { Name = "part010-stale.txt", Md5 = DTHasher.GetMD5Hash(local), Size = 10 });
                var vm = new UpdateWindowViewModel(config, UpdateWinStatus.Normal);

                vm.StartUpdateCommand.Execute();

                Assert.Equal(UpdateStep.Downloaded, vm.CurrentStep);
                Assert.Equal("same as the installed copy", File.ReadAllText(Path.Combine(versionDir, "part010-stale.txt")));
            }
            finally
            {
                Directory.Delete(versionDir, true);
                File.Delete(local);
            }
        }
    }
}
