/*
 * Checks that UpdateConfig survives a Newtonsoft round trip while the download-tracking fields of
 * its file entries stay out of the JSON, and that AppConfig setters raise PropertyChanged under
 * their own names.
 */
using System;
using System.Collections.Generic;
using Entity.Model;
using Newtonsoft.Json;
using Xunit;

namespace TalmeRen.Tests.EntityModel
{
    public class EntityModelTests
    {
        [Fact]
        public void UpdateConfigRoundTripsThroughJsonWithoutClientFields()
        {
            var config = new UpdateConfig { VersionCode = "2.1.0", ForcedUpdate = true, ChangeLog = "fixes" };
            config.LstFiles.Add(new FileInfomation
            {
                Name = "TalmeRen.exe",
                Md5 = "d41d8cd98f00b204e9800998ecf8427e",
                Size = 1024,
                DownloadURL = "http://localhost/TalmeRen.exe",
                DownloadID = Guid.NewGuid(),
                Status = DownloadStatus.Completed,
                RetryTimes = 3
            });

            string json = JsonConvert.SerializeObject(config);
            var back = JsonConvert.DeserializeObject<UpdateConfig>(json);

            // DownloadID, RetryTimes, Status and the download URL (detected through its host name)
            // must not appear anywhere in the text.
            Assert.DoesNotContain("DownloadID", json);
            Assert.DoesNotContain("RetryTimes", json);
            Assert.DoesNotContain("Status", json);
            Assert.DoesNotContain("localhost", json);
            Assert.Equal("2.1.0", back.VersionCode);
            Assert.True(back.ForcedUpdate);
            var file = Assert.Single(back.LstFiles);
            Assert.Equal("TalmeRen.exe", file.Name);
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", file.Md5);
            Assert.Equal(1024, file.Size);
            // Status was Completed before saving but is not written, so the restored entry holds
            // Waiting instead.
            Assert.Equal(DownloadStatus.Waiting, file.Status);
        }

        [Fact]
        public void AppConfigNotifiesTheChangedPropertyByName()
        {
            var config = new AppConfig();
            var changed = new List<string>();
            config.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            config.BlDisplayTask = false;
            config.OwnerProgramName = "TalmeRen";

            // The list order shows one notification per assignment, in the order the properties
            // were set.
            Assert.Equal(new[] { "BlDisplayTask", "OwnerProgramName" }, changed);
        }
    }
}
