/*
 * Drives CloudCenter's login and query calls against a local HttpListener and checks both what it
 * sends and how it reads the replies. The address that Loopback.Serve returns becomes the cloud
 * domain through CloudDomainSetting until Dispose. Answer records every request and replies from a
 * table keyed by path, with 404 and an empty JSON object for any path not in the table.
 * CloudCenter.Instance is shared, so its user info is cleared before and after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using TalmeRen.Cloud;
using Xunit;

namespace TalmeRen.Tests.Cloud
{
    /// <summary>
    /// CloudCenter against a local HttpListener: the CloudDomain setting (HKCU\Software\TalmeRen) points it
    /// at 127.0.0.1, and InitUrl builds every URL from that domain.
    /// </summary>
    [Collection("WebHelper")]
    public class CloudCenterTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Received> requests = new List<Received>();
        /// <summary>
        /// Replies keyed by absolute request path, each a status code and a JSON body.
        /// </summary>
        private readonly Dictionary<string, Tuple<int, string>> replies = new Dictionary<string, Tuple<int, string>>();
        private readonly CloudDomainSetting setting;
        private readonly string domain;

        private class Received
        {
            public string Method, Path, Query, Body;
            public WebHeaderCollection Headers;
        }

        public CloudCenterTests()
        {
            domain = Loopback.Serve(listener, Answer);
            setting = new CloudDomainSetting(domain);
            CloudCenter.Instance.SwUserInfo = null;
        }

        public void Dispose()
        {
            listener.Close();
            setting.Dispose();
            CloudCenter.Instance.SwUserInfo = null;
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            // The lock guards the list in case the listener calls Answer on another thread while
            // the test reads it.
            lock (requests)
                requests.Add(new Received { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, Query = context.Request.Url.Query, Body = body, Headers = (WebHeaderCollection)context.Request.Headers });
            Tuple<int, string> reply;
            if (!replies.TryGetValue(context.Request.Url.AbsolutePath, out reply))
                reply = Tuple.Create(404, "{}");
            context.Response.StatusCode = reply.Item1;
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Each round hashes the previous round's lowercase hex digest as ASCII. With 10000 rounds
        /// it gives the password form that the login body must carry.
        /// </summary>
        private static string Md5Rounds(string text, int rounds)
        {
            using (var md5 = MD5.Create())
            {
                for (int i = 0; i < rounds; i++)
                {
                    var sb = new StringBuilder();
                    foreach (byte b in md5.ComputeHash(Encoding.ASCII.GetBytes(text)))
                        sb.Append(b.ToString("x2"));
                    text = sb.ToString();
                }
            }
            return text;
        }

        [Fact]
        public void PasswordLoginSendsHashedPasswordAndLogsInWithTheTicket()
        {
            replies["/api/saas-auth"] = Tuple.Create(200, "{\"Ticket\":\"T-1\",\"UserName\":\"Teacher\"}");
            replies["/api/saas/edu-server/school/get-school-info-by-operator"] = Tuple.Create(200, "{\"schoolName\":\"S\"}");

            // The password flow posts to /api/saas-auth.
            var result = CloudCenter.Instance.Login(new[] { "teacher", "secret" }, "PasswordLogin");

            Assert.Equal(200, result.Code);
            Assert.True(CloudCenter.Instance.LoginStatus);
            Assert.Equal("T-1", CloudCenter.Instance.SwUserInfo.StrTicket);
            // There are exactly two requests: the login, then the school detail.
            Assert.Equal(2, requests.Count);
            var login = requests[0];
            Assert.Equal("POST", login.Method);
            Assert.StartsWith("PC-", login.Headers["sid"]);
            var json = JObject.Parse(login.Body);
            Assert.Equal("teacher", (string)json["loginName"]);
            Assert.Equal(Md5Rounds("secret", 10000), (string)json["passWord"]);
            var detail = requests[1];
            Assert.Equal("GET", detail.Method);
            // The ticket from the login reply goes into the ticket header of the detail request.
            Assert.Equal("T-1", detail.Headers["ticket"]);
        }

        [Fact]
        public void VerificationCodeLoginGoesToThePhoneLogin()
        {
            // An SMS login posts to a separate path with phone and phoneCode fields in place of
            // loginName and passWord.
            replies["/api/saas-auth-phone"] = Tuple.Create(200, "{\"Ticket\":\"T-2\"}");
            replies["/api/saas/edu-server/school/get-school-info-by-operator"] = Tuple.Create(200, "{}");

            // The login view model passes this spelling for an SMS code login.
            var result = CloudCenter.Instance.Login(new[] { "13800000000", "1234" }, "VerificationCodelogin");

            Assert.Equal(200, result.Code);
            var json = JObject.Parse(requests[0].Body);
            Assert.Equal("13800000000", (string)json["phone"]);
            Assert.Equal("1234", (string)json["phoneCode"]);
        }

        [Fact]
        public void LoginStaysOutWhenTheServerOrTheSchoolDetailFails()
        {
            replies["/api/saas-auth"] = Tuple.Create(500, "{\"code\":1,\"msg\":\"x\"}");
            var failed = CloudCenter.Instance.Login(new[] { "teacher", "secret" }, "PasswordLogin");
            Assert.Equal(500, failed.Code);
            // A 500 reply maps to a fixed message, not to the msg field in the body.
            Assert.Equal("服务器异常", failed.Msg);
            Assert.False(CloudCenter.Instance.LoginStatus);

            replies["/api/saas-auth"] = Tuple.Create(200, "{\"Ticket\":\"T-3\"}");
            // Even with a ticket, a failed school detail request fails the whole login with 500
            // and leaves LoginStatus false.
            replies["/api/saas/edu-server/school/get-school-info-by-operator"] = Tuple.Create(500, "{}");
            var noDetail = CloudCenter.Instance.Login(new[] { "teacher", "secret" }, "PasswordLogin");
            Assert.Equal(500, noDetail.Code);
            Assert.False(CloudCenter.Instance.LoginStatus);
        }

        [Fact]
        public void LabQueryDropsBlankParametersAndSendsTheTicket()
        {
            replies["/api/saas/resource-server/lab-phase/get-lab-phase-list"] = Tuple.Create(200, "[]");

            // Values that are null or only whitespace are dropped from the query string.
            var body = CloudCenter.Instance.GetLabPhaseList("T-4", new Dictionary<string, string> { { "phaseId", "2" }, { "name", " " }, { "subjectId", null }, { "page", "1" } });

            Assert.Equal("[]", body);
            Assert.Equal("?phaseId=2&page=1", requests[0].Query);
            Assert.Equal("T-4", requests[0].Headers["ticket"]);
            // When every parameter is empty, ParseUrlForGet returns the URL unchanged, with no
            // question mark added.
            Assert.Equal(domain + "/api/saas/resource-server/lab-phase/get-lab-phase-list",
                CloudCenter.Instance.ParseUrlForGet(domain + "/api/saas/resource-server/lab-phase/get-lab-phase-list", new Dictionary<string, string> { { "a", "" } }));
        }
    }
}
