/*
 * Runs CloudCenter jobs end to end against a CloudServer stub that each test instance starts on
 * its own loopback port with its own data folder. The constructor starts the server, points the
 * storage replacement at a folder inside the data folder and makes a CloudDomainSetting for the
 * server's address. Dispose undoes all of this in reverse. Tests seed the server by writing JSON
 * files into the data folder before calling, and read its state back through Data, CodeSentTo and
 * Digest. CloudCenter.Instance is one object shared by every test, so its signed-in user is
 * cleared after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aliyun.OSS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.Utilities;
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
        /// <summary>
        /// A fresh GUID-named folder under the temp path for each test instance; the server's JSON
        /// files live here, and the "oss" subfolder holds the stored objects.
        /// </summary>
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "CloudServerTests-" + Guid.NewGuid().ToString("N"));
        private readonly CloudDomainSetting setting;
        private readonly global::CloudServer.CloudServer server;

        public CloudCenterJobsTests()
        {
            // The server is started before the setting below points the client at it, so the first
            // call of a test already finds it listening.
            int port = Loopback.FreePort();
            server = new global::CloudServer.CloudServer(port, dataFolder);
            server.Start();
            // Objects stored during the test land inside dataFolder and are removed with it in
            // Dispose.
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", Path.Combine(dataFolder, "oss"));

            // Kept as a field so Dispose can dispose it when the test ends.
            setting = new CloudDomainSetting("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            // The singleton would otherwise carry this test's signed-in user into the next test.
            CloudCenter.Instance.SwUserInfo = null;
            setting.Dispose();
            Environment.SetEnvironmentVariable("ALIYUN_OSS_LOCAL_ROOT", null);
            // The server is stopped before its data folder is deleted.
            server.Dispose();
            Directory.Delete(dataFolder, true);
        }

        [Fact]
        public void PasswordSignIn_ThenCoursewareListAddRenameDelete_ThenSignOut()
        {
            var cloud = CloudCenter.Instance;
            // Login takes the account and password as a two-element array; a Code of 200 marks
            // success, and the ticket read from SwUserInfo is then passed to every courseware
            // call.
            var user = cloud.Login(new[] { "teacher1", "secret" }, LoginType.PasswordLogin);
            Assert.Equal(200, user.Code);
            Assert.True(cloud.LoginStatus);
            Assert.Equal("teacher1", cloud.SwUserInfo.StrloginName);
            string ticket = cloud.SwUserInfo.StrTicket;
            // A user who has just signed in starts with an empty courseware list.
            Assert.Empty(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);

            // The object goes to the storage replacement first (as AliYunUploadTask puts it, whose error path needs
            // WPF); its key then becomes the record's file code.
            string localFile = Path.Combine(dataFolder, "lesson.xbd");
            // Writes 5000 bytes of the repeating pattern 0..255, so the stored size can later be
            // checked as exactly 5000.
            File.WriteAllBytes(localFile, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            // A GUID in the key keeps each run's object distinct under the "courseware/" prefix.
            string objectKey = "courseware/" + Guid.NewGuid().ToString("N") + ".xbd";
            new OssClient(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret)
                .ResumableUploadObject(new UploadObjectRequest(AliCloudConfigData.BucketName, objectKey, localFile));
            var storage = new AliYunFileManageService(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);
            // Confirms the object reached storage before any record points at it.
            Assert.Contains(storage.ListObject(AliCloudConfigData.BucketName), o => o.Key == objectKey);

            // The record takes the name, the local file's length and the object key; the ID it
            // returns drives the rename and the delete below.
            var added = cloud.AddCloudCourseware(ticket, "lesson.xbd", new FileInfo(localFile).Length, objectKey);
            Assert.True(added.Result);
            Assert.Equal(objectKey, added.FileCode);
            var listed = Assert.Single(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);
            Assert.Equal(added.ID, listed.StrID);
            Assert.Equal("lesson.xbd", listed.StrCoursewareName);
            Assert.Equal(5000, listed.LgCoursewareSize);
            // A newly added record reads back with state "1".
            Assert.Equal("1", listed.IntState);

            // The rename keeps the record in place: the list still holds exactly one item, now
            // under the new name.
            Assert.True(cloud.UpdateCloudCourseware(ticket, new List<string> { added.ID }, "renamed.xbd", 0));
            Assert.Equal("renamed.xbd", Assert.Single(cloud.GetCloudCourseware(ticket).LstSwCloudFiles).StrCoursewareName);

            // As the courseware view deletes: the storage object, then the record.
            Assert.True(storage.DeleteObject(AliCloudConfigData.BucketName, new List<string> { listed.StrFileCode }));
            // Deleting the record takes ID and int pairs; after it the list is empty and the
            // storage object from the step above is gone too.
            Assert.True(cloud.DeleteFile(ticket, new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(added.ID, 0) }));
            Assert.Empty(cloud.GetCloudCourseware(ticket).LstSwCloudFiles);
            Assert.DoesNotContain(storage.ListObject(AliCloudConfigData.BucketName), o => o.Key == objectKey);

            // Signing out ends the ticket on the server too: its list is refused.
            Assert.True(cloud.SignOut(ticket));
            Assert.False(cloud.LoginStatus);
            // For a ticket that has been signed out, the list call gives null rather than an empty
            // list.
            Assert.Null(cloud.GetCloudCourseware(ticket));
        }

        [Fact]
        public void ClassesAndStudents_SubmitComment_ReadBackOnTheStudent()
        {
            // The server reads classes, students and remarks from these files, so they are written
            // before sign-in and before any query.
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
            // TrimmingName joins the grade name and the class name: "一年级" + "一班" gives "一年级一班".
            Assert.Equal("一年级一班", classInfo.TrimmingName);
            var students = cloud.GetStudentInfo(classInfo.ID);
            // Students come back in file order, each with no comments yet.
            Assert.Equal(new[] { "张三", "李四" }, students.Select(s => s.Name));
            Assert.All(students, s => Assert.Empty(s.LstComment));
            var comments = cloud.GetCommentInfo();
            Assert.Equal(2, comments.Count);

            // A submission names the class and, for each student, the comments selected; here st1
            // gets r1 and st2 gets nothing.
            var send = new SWSendComment { ClassID = classInfo.ID };
            var selected = new SWSelctedComment { StudentID = students[0].ID };
            selected.LstSWComment.Add(comments[0]);
            send.LstSendInfo.Add(selected);
            cloud.SubmitComment(send);

            students = cloud.GetStudentInfo(classInfo.ID);
            // After the submit, the student holds r1 once with a count of 1, and the other student
            // stays empty.
            var counted = Assert.Single(students[0].LstComment);
            Assert.Equal("r1", counted.SwComment.ID);
            Assert.Equal(1, counted.Count);
            Assert.Empty(students[1].LstComment);
        }

        [Fact]
        public void QrCodeSignIn_PollsUntilScanned_ThenTheTicketGivesTheUser()
        {
            var cloud = CloudCenter.Instance;
            // The random code names this sign-in attempt both in the poll and in the URL the phone
            // opens.
            string code = cloud.GetRandomCode();

            // Not yet scanned: the poll gives a blank and that ticket no user, as the login control reads it.
            string ticket = cloud.GetWeChatLoginState(code);
            // Before any scan the poll returns a single space, not an empty string.
            Assert.Equal(" ", ticket);
            Assert.Null(cloud.GetUserInfoByTicket(ticket));

            // The phone opens the address of the QR code.
            using (var phone = new WebClient())
            {
                // Stands in for the phone: a GET to the QR address with num=1, the code as user
                // and the account that scans; the next poll then returns a real ticket.
                phone.DownloadString(cloud.getWeChatUrl + "?num=1&user=" + code + "&account=teacher3");
            }
            ticket = cloud.GetWeChatLoginState(code);
            var user = cloud.GetUserInfoByTicket(ticket);
            Assert.Equal("teacher3", user.StrloginName);
            Assert.Equal(ticket, user.StrTicket);
        }

        /// <summary>
        /// Reads one of the server's JSON arrays from the data folder by base name, for example
        /// "users" reads users.json.
        /// </summary>
        private JArray Data(string name)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, name + ".json")));
        }

        private string CodeSentTo(string to)
        {
            // Takes the last code record addressed to the number, so a newer request to the same
            // number wins over an older one.
            return (string)Data("codes").Last(c => (string)c["to"] == to)["code"];
        }

        private static string Digest(string password)
        {
            // Hashes 10000 times with Getmd5, feeding each result back in. The registration form
            // carries the password in this form, while sign-in passes it plain, and the reset test
            // expects the stored password to match it.
            for (int i = 0; i < 10000; i++)
            {
                password = EncryptionHelper.Getmd5(password);
            }
            return password;
        }

        [Fact]
        public void Groups_WorksListFromItsData_DismissRemovesIt()
        {
            // Two groups owned by teacher4: detail d1 holds one file, and d2 has no "files" key at
            // all.
            File.WriteAllText(Path.Combine(dataFolder, "groups.json"),
                "[{\"id\":\"g1\",\"groupName\":\"语文组\",\"owner\":\"teacher4\",\"groupDetails\":[{\"id\":\"d1\",\"name\":\"第1组\"," +
                "\"files\":[{\"id\":\"f1\",\"name\":\"作品一\",\"fileCode\":\"group/f1.png\"}]},{\"id\":\"d2\",\"name\":\"第2组\"}]}," +
                "{\"id\":\"g2\",\"groupName\":\"数学组\",\"owner\":\"teacher4\",\"groupDetails\":[]}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal(200, cloud.Login(new[] { "teacher4", "secret" }, LoginType.PasswordLogin).Code);

            var file = Assert.Single(cloud.GetGroupDetailFile("d1"));
            Assert.Equal("作品一", file.Name);
            Assert.Equal("group/f1.png", file.FileCode);
            // A detail without files gives an empty list, not null.
            Assert.Empty(cloud.GetGroupDetailFile("d2"));

            Assert.True(cloud.DismissGroup("g1"));
            Assert.Equal("g2", Assert.Single(cloud.GetGroupInfo()).ID);
            // Dismissing a group that is already gone reports false.
            Assert.False(cloud.DismissGroup("g1"));
        }

        [Fact]
        public void SignUp_WithTheCodeSent_ThenSignInFindsTheUser()
        {
            // Two schools in different areas, so the area query can be seen to filter.
            File.WriteAllText(Path.Combine(dataFolder, "schools.json"),
                "[{\"id\":\"s1\",\"schoolName\":\"实验小学\",\"state\":\"1\",\"schoolCode\":\"SC01\",\"areaId\":\"a1\"},{\"id\":\"s2\",\"schoolName\":\"二中\",\"areaId\":\"a2\"}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal("实验小学", Assert.Single(cloud.GetAllSchoolByArea("a1").LstSwSchoolByArea).StrSchoolName);
            // The school-code lookup returns raw JSON text, parsed here for its id.
            Assert.Equal("s1", (string)JObject.Parse(cloud.IntfaceGetSchoolInfoBySchoolCode("SC01"))["id"]);

            // The named argument asks for a registration code; the server records it in
            // codes.json, where CodeSentTo finds it.
            Assert.Equal(200, cloud.GetVerifyCode(null, strRegisterMobile: "13900000001").Code);
            // The registration form is positional: index 10 is the login name, 11 the digested
            // password, 12 the phone, 13 the code and the last the school code.
            var form = new[] { "r1", "华东", "p1", "江苏", "c1", "南京", "a1", "玄武", "s1", "实验小学", "newteacher", Digest("pw1"),
                "13900000001", CodeSentTo("13900000001"), "ph1", "小学", "SC01" };
            Assert.Equal(200, cloud.RegisterUser(form).Code);

            Assert.Equal(200, cloud.Login(new[] { "newteacher", "pw1" }, LoginType.PasswordLogin).Code);
            var user = cloud.SwUserInfo;
            Assert.Equal("实验小学", user.StrSchoolName);
            Assert.Equal("13900000001", user.StrPhone);
            // Registration leaves exactly one user record.
            Assert.Single(Data("users"));
        }

        [Fact]
        public void PhoneSignIns_GiveTheSignedUpUser_TheCodeOneOnlyWithTheCodeSent_AndTheSameNameCannotSignUpAgain()
        {
            var cloud = CloudCenter.Instance;
            cloud.GetVerifyCode(null, strRegisterMobile: "13911110001");
            // The same form with an empty school code; it still registers.
            var form = new[] { "r1", "华东", "p1", "江苏", "c1", "南京", "a1", "玄武", "s1", "实验小学", "xinlaoshi", Digest("pw1"),
                "13911110001", CodeSentTo("13911110001"), "ph1", "小学", "" };
            Assert.Equal(200, cloud.RegisterUser(form).Code);
            Assert.Equal(200, cloud.Login(new[] { "xinlaoshi", "pw1" }, LoginType.PasswordLogin).Code);
            // A courseware record on this account lets the later code sign-in be shown to reach
            // the same user.
            cloud.AddCloudCourseware(cloud.SwUserInfo.StrTicket, "lesson.xbd", 10, "courseware/x.xbd");

            // The sign-in view takes only a phone as the account.
            Assert.Equal(200, cloud.Login(new[] { "13911110001", "pw1" }, LoginType.PasswordLogin).Code);
            Assert.Equal("xinlaoshi", cloud.SwUserInfo.StrloginName);

            // A phone as the first argument asks for a sign-in code rather than a registration
            // code.
            Assert.Equal(200, cloud.GetVerifyCode("13911110001").Code);
            // With the code type, the second element is the code instead of a password, and a
            // wrong one gives 400 with the server's message.
            var wrongCode = cloud.Login(new[] { "13911110001", "000000" }, LoginType.VerificationCodelogin);
            Assert.Equal(400, wrongCode.Code);
            Assert.Equal("验证码错误", wrongCode.Msg);
            Assert.Equal(200, cloud.Login(new[] { "13911110001", CodeSentTo("13911110001") }, LoginType.VerificationCodelogin).Code);
            Assert.Equal("xinlaoshi", cloud.SwUserInfo.StrloginName);
            Assert.Equal("实验小学", cloud.SwUserInfo.StrSchoolName);
            Assert.Equal("lesson.xbd", Assert.Single(cloud.GetCloudCourseware(cloud.SwUserInfo.StrTicket).LstSwCloudFiles).StrCoursewareName);

            // A fresh phone and a fresh code, but indices 10 and 11 still carry the taken login
            // name, so the registration is refused and the user count stays at one.
            cloud.GetVerifyCode(null, strRegisterMobile: "13911110002");
            form[12] = "13911110002";
            form[13] = CodeSentTo("13911110002");
            var refused = cloud.RegisterUser(form);
            Assert.Equal(400, refused.Code);
            Assert.Equal("该用户名已存在", refused.Msg);
            Assert.Single(Data("users"));
        }

        [Fact]
        public void PasswordReset_NeedsTheCodeFromTheDataFolder()
        {
            // The user is seeded with a plain "old" password, so any change shows up directly in
            // the file.
            File.WriteAllText(Path.Combine(dataFolder, "users.json"), "[{\"Id\":1,\"loginName\":\"teacher6\",\"Phone\":\"13900000002\",\"password\":\"old\"}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal(200, cloud.GetVerifyCode(null, strRetrievePasswordMobile: "13900000002").Code);

            // The reset takes the phone, the code and the new password, in that order.
            var refused = cloud.RetrieveUserPassword(new[] { "13900000002", "wrong", "pw2" });
            Assert.Equal(400, refused.Code);
            Assert.Equal("验证码错误", refused.Msg);
            // A refused reset leaves the stored password untouched.
            Assert.Equal("old", (string)Data("users")[0]["password"]);

            Assert.Equal(200, cloud.RetrieveUserPassword(new[] { "13900000002", CodeSentTo("13900000002"), "pw2" }).Code);
            // The new password is stored as the 10000-fold digest, not as typed.
            Assert.Equal(Digest("pw2"), (string)Data("users")[0]["password"]);
        }

        [Fact]
        public void VirtualLab_CollectShowsInTheUsersList_UntilRemoved()
        {
            // sub2 belongs to ph2, so the ph1 subject query should return only sub1.
            File.WriteAllText(Path.Combine(dataFolder, "lab-phases.json"), "[{\"id\":\"ph1\",\"phaseName\":\"初中\"}]");
            File.WriteAllText(Path.Combine(dataFolder, "lab-subjects.json"),
                "[{\"id\":\"sub1\",\"subjectName\":\"物理\",\"phaseId\":\"ph1\"},{\"id\":\"sub2\",\"subjectName\":\"科学\",\"phaseId\":\"ph2\"}]");
            File.WriteAllText(Path.Combine(dataFolder, "labs.json"),
                "[{\"id\":\"l1\",\"labName\":\"凸透镜成像\",\"phaseId\":\"ph1\",\"subjectId\":\"sub1\"},{\"id\":\"l2\",\"labName\":\"电路\",\"phaseId\":\"ph1\",\"subjectId\":\"sub1\"}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal(200, cloud.Login(new[] { "teacher7", "secret" }, LoginType.PasswordLogin).Code);
            string ticket = cloud.SwUserInfo.StrTicket;
            // The filter used for the user's own list: no keywords, phase ph1 and subject sub1.
            var mine = new Dictionary<string, string> { { "keywords", "" }, { "phaseId", "ph1" }, { "subjectId", "sub1" } };

            // The lab calls return JSON text, which is deserialized here into the view models.
            Assert.Equal("ph1", Assert.Single(JsonConvert.DeserializeObject<List<LabPhaseViewModel>>(cloud.GetLabPhaseList(ticket, new Dictionary<string, string>()))).Id);
            Assert.Equal("物理", Assert.Single(JsonConvert.DeserializeObject<List<SubjectPhaseItemViewModel>>(
                cloud.GetLabSubjectPhaseList(ticket, new Dictionary<string, string> { { "phaseId", "ph1" } }))).StrSubjectName);
            // The page is queried by positional arguments; with ph1 and sub1 it lists l1 and l2 in
            // file order, neither collected.
            var labs = JsonConvert.DeserializeObject<List<LabInfoItemViewModel>>(cloud.GetLabInfoPage(ticket, "", "ph1", "", "sub1"));
            Assert.Equal(new[] { "l1", "l2" }, labs.Select(l => l.StrId));
            Assert.All(labs, l => Assert.False(l.IsLabCollect));
            Assert.Empty(JsonConvert.DeserializeObject<List<LabInfoItemViewModel>>(cloud.GetUserLabInfoList(ticket, mine)));

            // As the lab window reads them: the collect id as a quoted number, a removal as "".
            Assert.Equal("\"1\"", cloud.AddLabCollect(ticket, "l2"));
            var collected = Assert.Single(JsonConvert.DeserializeObject<List<LabInfoItemViewModel>>(cloud.GetUserLabInfoList(ticket, mine)));
            Assert.Equal("l2", collected.StrId);
            Assert.True(collected.IsLabCollect);
            Assert.Equal("1", collected.StrLabCollectId);
            // With "电路" as the last argument the first lab listed is the collected one, so that
            // argument narrows the page to l2.
            Assert.True(JsonConvert.DeserializeObject<List<LabInfoItemViewModel>>(cloud.GetLabInfoPage(ticket, "", "ph1", "", "sub1", "", "", "", "电路"))[0].IsLabCollect);

            // Removal takes the collect id "1", not the lab id.
            Assert.Equal("\"\"", cloud.DelLabCollect(ticket, "1"));
            Assert.Empty(JsonConvert.DeserializeObject<List<LabInfoItemViewModel>>(cloud.GetUserLabInfoList(ticket, mine)));
        }

        [Fact]
        public void Themes_ArePaged_AndTheMoveDialogGetsTheGroupTree()
        {
            File.WriteAllText(Path.Combine(dataFolder, "themes.json"),
                "[{\"Id\":\"t1\",\"themeName\":\"春\"},{\"Id\":\"t2\",\"themeName\":\"夏\"},{\"Id\":\"t3\",\"themeName\":\"秋\"}]");
            var cloud = CloudCenter.Instance;
            Assert.Equal(200, cloud.Login(new[] { "teacher8", "secret" }, LoginType.PasswordLogin).Code);
            string ticket = cloud.SwUserInfo.StrTicket;
            // Page 1 with a page size of 2 gives the first two themes, and page 2 gives the
            // remaining one.
            Assert.Equal(new[] { "春", "夏" }, cloud.GetThemeList(ticket, 1, 2).LstSWCloudTheme.Select(t => t.StrThemeName));
            Assert.Equal("t3", Assert.Single(cloud.GetThemeList(ticket, 2, 2).LstSWCloudTheme).StrThemeId);

            // Groups as the courseware window makes them: type 1 under the top node or another group.
            const string top = "00000000000000000000";
            // Type 1 with an empty file code and a size of 0 makes a group; its returned ID is the
            // parent of the nested group.
            var outer = cloud.AddCloudCourseware(ticket, "第一单元", 0, "", 1, top);
            cloud.AddCloudCourseware(ticket, "第一课", 0, "", 1, outer.ID);
            var file = cloud.AddCloudCourseware(ticket, "lesson.xbdx", 10, "courseware/x.xbdx", 0, top);
            // The tree for moving the file is rooted at the top node, with the unit and its lesson
            // below it.
            var root = Assert.Single(cloud.GetCloudCoursewareGroup(ticket, file.ID));
            Assert.Equal(top, root.Id);
            var unit = Assert.Single(root.Children);
            Assert.Equal(outer.ID, unit.Id);
            Assert.Equal("第一课", Assert.Single(unit.Children).Name);
            // A group being moved is no target for itself.
            Assert.Empty(Assert.Single(cloud.GetCloudCoursewareGroup(ticket, outer.ID)).Children);
        }
    }
}
