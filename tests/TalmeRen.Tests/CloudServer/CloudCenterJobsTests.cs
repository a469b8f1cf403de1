using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Aliyun.OSS;
using Microsoft.Win32;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity.Cloud.School;
using Xunit;

namespace TalmeRen.Tests.CloudServer
{
    /// <summary>
    /// The CloudDomain setting, CloudCenter, WebHelper and the storage root are one for the process, so these
    /// tests run alone.
    /// </summary>
    [CollectionDefinition("CloudServer", DisableParallelization = true)]
    public class CloudServerCollection
    {
    }

    /// <summary>
    /// The cloud jobs through 031's CloudCenter against the local cloud server (stubs/CloudServer), started on a
    /// free loopback port that the CloudDomain setting points the client at; objects go to the storage
    /// replacement under ALIYUN_OSS_LOCAL_ROOT (a folder of the test).
    /// </summary>
    [Collection("CloudServer")]
    public class CloudCenterJobsTests : IDisposable
    {
        private const string SettingKey = "Software\\TalmeRen";

        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "CloudServerTests-" + Guid.NewGuid().ToString("N"));
        private readonly object oldDomain;
        private readonly global::CloudServer.CloudServer server;

        public CloudCenterJobsTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new global::CloudServer.CloudServer(port, dataFolder);
            server.Start();
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", Path.Combine(dataFolder, "oss"));

            using (var key = Registry.CurrentUser.CreateSubKey(SettingKey))
            {
                oldDomain = key.GetValue("CloudDomain");
                key.SetValue("CloudDomain", "http://127.0.0.1:" + port);
            }
            CloudCenter.Instance.InitUrl();
        }

        public void Dispose()
        {
            CloudCenter.Instance.SwUserInfo = null;
            using (var key = Registry.CurrentUser.CreateSubKey(SettingKey))
            {
                if (oldDomain == null)
                {
                    key.DeleteValue("CloudDomain", false);
                }
                else
                {
                    key.SetValue("CloudDomain", oldDomain);
                }
            }
            CloudCenter.Instance.InitUrl();
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", null);
            server.Dispose();
            Directory.Delete(dataFolder, true);
        }

        [Fact]
        public void PasswordSignIn_ThenCoursewareListAddRenameDelete_ThenSignOut()
        {
            var cloud = CloudCenter.Instance;
            var user = cloud.Login(new[] { "teacher1", "secret" }, LoginType.PasswordLogin);
            Assert.Equal(200, user.Code);
            Assert.True(cloud.LoginStatus);
            Assert.Equal("teacher1", cloud.SwUserInfo.StrloginName);
            string ticket = cloud.SwUserInfo.StrTicket;
            Assert.Empty(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);

            // The object goes to the storage replacement first (as AliYunUploadTask puts it, whose error path needs
            // WPF); its key then becomes the record's file code.
            string localFile = Path.Combine(dataFolder, "lesson.xbd");
            File.WriteAllBytes(localFile, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            string objectKey = "courseware/" + Guid.NewGuid().ToString("N") + ".xbd";
            new OssClient(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret)
                .ResumableUploadObject(new UploadObjectRequest(AliCloudConfigData.BucketName, objectKey, localFile));
            var storage = new AliYunFileManageService(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);
            Assert.Contains(storage.ListObject(AliCloudConfigData.BucketName), o => o.Key == objectKey);

            var added = cloud.AddCloudCourseware(ticket, "lesson.xbd", new FileInfo(localFile).Length, objectKey);
            Assert.True(added.Result);
            Assert.Equal(objectKey, added.FileCode);
            var listed = Assert.Single(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);
            Assert.Equal(added.ID, listed.StrID);
            Assert.Equal("lesson.xbd", listed.StrCoursewareName);
            Assert.Equal(5000, listed.LgCoursewareSize);
            Assert.Equal("1", listed.IntState);

            Assert.True(cloud.UpdateCloudCourseware(ticket, new List<string> { added.ID }, "renamed.xbd", 0));
            Assert.Equal("renamed.xbd", Assert.Single(cloud.GetCloudCourseware(ticket).LstSwCloudFiles).StrCoursewareName);

            // As the courseware view deletes: the storage object, then the record.
            Assert.True(storage.DeleteObject(AliCloudConfigData.BucketName, new List<string> { listed.StrFileCode }));
            Assert.True(cloud.DeleteFile(ticket, new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(added.ID, 0) }));
            Assert.Empty(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);
            Assert.DoesNotContain(storage.ListObject(AliCloudConfigData.BucketName), o => o.Key == objectKey);

            // Signing out ends the ticket on the server too: its list is refused.
            Assert.True(cloud.SignOut(ticket));
            Assert.False(cloud.LoginStatus);
            Assert.Null(cloud.GetCloudCourseware(ticket));
        }

        [Fact]
        public void ClassesAndStudents_SubmitComment_ReadBackOnTheStudent()
        {
            File.WriteAllText(Path.Combine(dataFolder, "classes.json"),
                "[{\"id\":\"c1\",\"schoolID\":\"s1\",\"className\":\"一班\",\"studentCount\":\"2\",\"gradeName\":\"一年级\"}]");
            File.WriteAllText(Path.Combine(dataFolder, "students.json"),
                "[{\"id\":\"st1\",\"classId\":\"c1\",\"studentNumber\":\"01\",\"studentName\":\"张三\",\"nameShort\":\"Z\",\"sex\":1}," +
                "{\"id\":\"st2\",\"classId\":\"c1\",\"studentNumber\":\"02\",\"studentName\":\"李四\",\"nameShort\":\"L\",\"sex\":0}]");
            File.WriteAllText(Path.Combine(dataFolder, "remarks.json"),
                "[{\"id\":\"r1\",\"type\":1,\"name\":\"积极发言\",\"content\":\"积极发言\"},{\"id\":\"r2\",\"type\":2,\"name\":\"进步大\",\"content\":\"进步大\"}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal(200, cloud.Login(new[] { "teacher2", "secret" }, LoginType.PasswordLogin).Code);

            var classInfo = Assert.Single(cloud.GetClassInfo());
            Assert.Equal("一年级一班", classInfo.TrimmingName);
            var students = cloud.GetStudentInfo(classInfo.ID);
            Assert.Equal(new[] { "张三", "李四" }, students.Select(s => s.Name));
            Assert.All(students, s => Assert.Empty(s.LstComment));
            var comments = cloud.GetCommentInfo();
            Assert.Equal(2, comments.Count);

            var send = new SWSendComment { ClassID = classInfo.ID };
            var selected = new SWSelctedComment { StudentID = students[0].ID };
            selected.LstSWComment.Add(comments[0]);
            send.LstSendInfo.Add(selected);
            cloud.SubmitComment(send);

            students = cloud.GetStudentInfo(classInfo.ID);
            var counted = Assert.Single(students[0].LstComment);
            Assert.Equal("r1", counted.SwComment.ID);
            Assert.Equal(1, counted.Count);
            Assert.Empty(students[1].LstComment);
        }

        [Fact]
        public void QrCodeSignIn_PollsUntilScanned_ThenTheTicketGivesTheUser()
        {
            var cloud = CloudCenter.Instance;
            string code = cloud.GetRandomCode();

            // Not yet scanned: the poll gives a blank and that ticket no user, as the login control reads it.
            string ticket = cloud.GetWeChatLoginState(code);
            Assert.Equal(" ", ticket);
            Assert.Null(cloud.GetUserInfoByTicket(ticket));

            // The phone opens the address of the QR code.
            using (var phone = new WebClient())
            {
                phone.DownloadString(cloud.getWeChatUrl + "?num=1&user=" + code + "&account=teacher3");
            }
            ticket = cloud.GetWeChatLoginState(code);
            var user = cloud.GetUserInfoByTicket(ticket);
            Assert.Equal("teacher3", user.StrloginName);
            Assert.Equal(ticket, user.StrTicket);
        }
    }
}
