// Stand-in for the teaching cloud server that 031's CloudCenter calls, which can't be had here. A small HTTP
// server (HttpListener on 127.0.0.1) that answers only the endpoints the cloud jobs call, in the request and
// reply shapes that CloudCenter and 009's cloud and user entities read. Every list is a JSON array file in the
// data folder (courseware.json, classes.json, students.json, remarks.json, groups.json, games.json, ...):
// what is written goes into those files, so a list shows what was added; the school's own data (classes,
// students, comment templates, games, grades, subjects, questions, poems) is read from the files placed there.
// Sign-in is a plain stand-in: any account given (password, SMS code, USB key, QR scan) is accepted, kept in
// users.json, and gets a user and a ticket (an account that is a user's phone signs in that user); tickets live in memory.
// Paths under /api/saas/ need a live ticket in the "ticket" header and get 401 with an empty body without one.
// Verification codes are not sent: each is written to the console and codes.json, and a sign-up, password
// reset or SMS-code sign-in needs the last one sent to its address; a sign-up under a name already taken is refused.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public sealed class CloudServer : IDisposable
    {
        private class Call
        {
            public NameValueCollection Query;
            public JToken Body;
            public string Ticket;
            public JObject User;

            public string Login
            {
                get { return (string)User["loginName"]; }
            }
        }

        private class Reply
        {
            public int Status = 200;
            public string Body = "{}";
            public string ContentType = "application/json;charset=UTF-8";
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly object sync = new object();
        private readonly Dictionary<string, Func<Call, Reply>> routes;
        /// <summary>ticket → loginName</summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        /// <summary>QR code → account that scanned it ("" until scanned)</summary>
        private readonly Dictionary<string, string> qrCodes = new Dictionary<string, string>();

        public CloudServer(int port, string dataFolder)
        {
            folder = dataFolder;
            Directory.CreateDirectory(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            routes = new Dictionary<string, Func<Call, Reply>>(StringComparer.OrdinalIgnoreCase)
            {
                // 登录
                { "POST /api/saas-auth", c => SignIn(Text(c.Body, "loginName")) },
                { "POST /api/saas-auth-phone", SignInByPhone },
                { "POST /api/saas-ukey-login", SignInByKey },
                { "GET /api/common/base-server/wechat/get-random-code", NewQrCode },
                { "GET /webapp/weixinLogin", ScanQrCode },
                { "POST /api/wechat-polling-login", PollQrCode },
                { "GET /api/saas/base-server/user/get-user-info", c => Json(UserReply(c.User, c.Ticket)) },
                { "GET /api/saas/edu-server/school/get-school-info-by-operator", c => Json(School()) },
                { "POST /api/saas/base-server/uk/obtain-key", ObtainKey },
                { "GET /api/saas/base-server/user/logout", c => { sessions.Remove(c.Ticket); return Json(new JObject()); } },
                { "GET /api/common/base-server/common/get-timestamp", c => new Reply { Body = Now(), ContentType = "text/plain;charset=UTF-8" } },
                { "GET /api/saas/resource-server/personal/get-personal", c => Json(Personal(c.Login)) },
                { "POST /api/saas/resource-server/personal/save-personal", SavePersonal },
                // 注册、验证码、找回密码
                { "GET /api/common/base-server/content/get-content-info-by-type-code", c => Find(Read("contents"), "code", c.Query["code"]) },
                { "GET /api/common/edu-server/knowledge/query-all-phase", c => Json(Read("phases")) },
                { "GET /api/common/edu-server/region/query-all-region-in-tree-form-for-root-on-second-level", c => Json(Read("regions")) },
                { "GET /api/common/edu-server/school/select-all-school-by-area", c => Json(new JArray(Matching(Read("schools"), c.Query, "areaId"))) },
                { "GET /api/common/edu-server/school/get-school-info-by-school-code", c => Json(Read("schools").FirstOrDefault(s => (string)s["schoolCode"] == c.Query["schoolCode"]) ?? "") },
                { "GET /api/common/edu-server/approve/register-school-auth", c => Json(new JObject { ["msg"] = Matching(Read("schools"), c.Query, "areaId", "schoolName").Any() ? "该学校已存在" : "success" }) },
                { "POST /api/common/base-server/user/send-auto-phone-code", c => SendCode(Text(c.Body, "phone")) },
                { "GET /api/common/base-server/user/send-mobile-verification-code", c => SendCode(c.Query["phone"] ?? "") },
                { "POST /api/common/base-server/user/send-auto-email-code", c => SendCode(Text(c.Body, "email")) },
                { "POST /api/common/base-server/user/add-teacher-user-approve", Register },
                { "POST /api/common/base-server/user/register-teacher-user-school-code", Register },
                { "POST /api/common/base-server/user/user-update-password-by-auto-phone-code", c => ResetPassword(c, "phone") },
                { "POST /api/common/base-server/user/user-update-password-by-auto-email-code", c => ResetPassword(c, "email") },
                // 教师信息、意见反馈
                { "GET /api/saas/edu-server/schoolTeacher/get-subject-list-by-teacher-id", c => Json(new JArray(Owned("teacher-subjects", c.Login))) },
                { "GET /api/saas/edu-server/schoolTeacher/get-teaching-info-by-id", c => Json(new JArray(Owned("teacher-grades", c.Login))) },
                { "GET /api/saas/edu-server/assessment-info/get-teacher-assessment-list", c => Json(new JArray(Owned("assessments", c.Login))) },
                { "POST /api/saas/base-server/requirement/add-question-feedback", c => Json(Keep("feedback", c, (JObject)c.Body)) },
                // 云课件
                { "GET /api/saas/resource-server/courseware/query-courseware-page-list", ListCourseware },
                { "POST /api/saas/resource-server/courseware/add-courseware", AddCourseware },
                { "POST /api/saas/resource-server/courseware/batch-update-courseware", UpdateCourseware },
                { "DELETE /api/saas/resource-server/courseware/batch-delete-courseware", c => Delete("courseware", c, ((JArray)c.Body).Select(t => (string)t["id"])) },
                { "GET /api/saas/resource-server/preparel/select-prepare-lessons", c => Json(new JObject { ["result"] = Page(Owned("prepare-lessons", c.Login), c.Query) }) },
                { "POST /api/saas/resource-server/preparel/rename-prepare-lessons", RenameLesson },
                { "POST /api/saas/resource-server/preparel/delete-prepare-lessons", c => Delete("prepare-lessons", c, c.Body["ids"].Select(t => (string)t), "_id") },
                { "GET /api/saas/resource-server/courseware/get-courseware-group", CoursewareGroups },
                { "GET /api/saas/resource-server/theme/query-theme-page-list", c => Json(new JObject { ["code"] = 200, ["result"] = Page(Read("themes"), c.Query) }) },
                { "POST /api/saas/resource-server/recorded/client-save-recorded", c => Json(Keep("recorded", c, (JObject)c.Body)) },
                // 班级、学生、评价、小组
                { "GET /api/saas/edu-server/school-class/select-school-teacher-class", c => Json(Read("classes")) },
                { "GET /api/saas/edu-server/schoolClassStudent/get-cwyk-school-class-student", c => Json(new JObject { ["studentList"] = new JArray(Read("students").Where(s => (string)s["classId"] == c.Query["classId"])) }) },
                { "GET /api/saas/edu-server/remark/get-remark-info-list", c => Json(Read("remarks")) },
                { "POST /api/saas/edu-server/remark/batch-add-student-remark", AddRemarks },
                { "POST /api/saas/edu-server/group/add-group-randomly", AddGroup },
                { "GET /api/saas/edu-server/group/query-group-page-list", c => Json(new JObject { ["result"] = Page(Owned("groups", c.Login), c.Query) }) },
                { "GET /api/saas/edu-server/group/get-group-info", c => Find(Owned("groups", c.Login), "id", c.Query["id"]) },
                { "POST /api/saas/edu-server/group/group-detail-score", AddScore },
                { "DELETE /api/saas/edu-server/group/dismiss-group", c => Delete("groups", c, new[] { Text(c.Body, "id") }) },
                { "GET /api/saas/edu-server/group/get-group-detail-file", c => Json(Owned("groups", c.Login).SelectMany(g => g["groupDetails"])
                    .Where(d => (string)d["id"] == c.Query["id"]).Select(d => d["files"]).FirstOrDefault() ?? new JArray()) },
                // 游戏模板
                { "GET /api/common/resource-server/classgames/query-page-list", c => Json(new JObject { ["result"] = Page(Read("games").Where(g => (string)g["type"] == c.Query["type"]), c.Query) }) },
                // 测评题目、资源
                { "GET /api/saas/edu-server/school/get-school-phase-subject", c => Json(Read("subjects")) },
                { "GET /api/saas/edu-server/courseware/get-school-courseware-grade-list", c => Json(Read("grades")) },
                { "GET /api/saas/edu-server/courseware/get-courseware-question-list", ListQuestions },
                { "POST /api/saas/edu-server/courseware/insert-courseware-info-return-id", AddEvaluation },
                { "GET /api/saas/resource-server/poetry/detail", c => Find(Read("poetry"), "id", c.Query["id"]) },
                { "GET /api/saas/resource-server/poetry/author-detail", c => Find(Read("poetry-authors"), "id", c.Query["id"]) },
                // 在线实验室
                { "GET /api/saas/resource-server/lab-phase/get-lab-phase-list", c => Json(Read("lab-phases")) },
                { "GET /api/saas/resource-server/lab-subject/get-lab-subject-phase-list", c => Json(new JArray(Matching(Read("lab-subjects"), c.Query, "phaseId"))) },
                { "GET /api/saas/resource-server/lab-info/get-lab-info-list", c => Json(Labs(c, false)) },
                { "GET /api/saas/resource-server/lab-info/get-user-lab-info-list", c => Json(Labs(c, true)) },
                { "GET /api/saas/resource-server/lab-info/add-lab-collect", c => Json(Keep("lab-collects", c, new JObject { ["labId"] = c.Query["id"] })["id"].ToString()) },
                { "POST /api/saas/resource-server/lab-info/delete-lab-collect", c => { var reply = Delete("lab-collects", c, new[] { Text(c.Body, "id") }); return reply.Status == 200 ? Json("") : reply; } },
            };
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var reply = new Reply { Status = 404, Body = "" };
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string path = request.Url.AbsolutePath.TrimEnd('/');
                Func<Call, Reply> route;
                if (routes.TryGetValue(request.HttpMethod + " " + path, out route))
                {
                    lock (sync)
                    {
                        var call = new Call
                        {
                            Query = request.QueryString,
                            Body = string.IsNullOrWhiteSpace(body) ? new JObject() : JToken.Parse(body),
                            Ticket = Uri.UnescapeDataString(request.Headers["ticket"] ?? "")
                        };
                        string login;
                        if (sessions.TryGetValue(call.Ticket, out login))
                        {
                            call.User = User(login);
                        }
                        reply = call.User == null && path.StartsWith("/api/saas/", StringComparison.OrdinalIgnoreCase)
                            ? new Reply { Status = 401, Body = "" }
                            : route(call);
                    }
                }
            }
            catch (JsonException ex)
            {
                reply = Json(new JObject { ["code"] = 400, ["msg"] = ex.Message }, 400);
            }
            catch (Exception ex)
            {
                reply = Json(new JObject { ["code"] = 500, ["msg"] = ex.Message }, 500);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client has gone, or the listener has already answered (e.g. 411 to a POST without a length).
            }
        }

        #region 数据文件

        private string FileOf(string name)
        {
            return Path.Combine(folder, name + ".json");
        }

        private JArray Read(string name)
        {
            return File.Exists(FileOf(name)) ? JArray.Parse(File.ReadAllText(FileOf(name), Encoding.UTF8)) : new JArray();
        }

        private void Write(string name, JArray items)
        {
            File.WriteAllText(FileOf(name), items.ToString(), Encoding.UTF8);
        }

        private IEnumerable<JToken> Owned(string name, string login)
        {
            return Read(name).Where(item => (string)item["owner"] == login);
        }

        private static string Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        private static string Text(JToken body, string name)
        {
            return body.Type == JTokenType.Object ? (string)body[name] ?? "" : "";
        }

        private static Reply Json(JToken data, int status = 200)
        {
            return new Reply { Status = status, Body = data.ToString(Formatting.None) };
        }

        private static Reply Missing()
        {
            return Json(new JObject { ["code"] = 404, ["msg"] = "not found" }, 404);
        }

        private static Reply Find(IEnumerable<JToken> items, string key, string value)
        {
            var item = items.FirstOrDefault(i => (string)i[key] == value);
            return item == null ? Missing() : Json(item);
        }

        /// <summary>
        /// The page parameter is {"pageNumber":n,"pageSize":m}, numbers quoted or not; without it the whole list.
        /// </summary>
        private static JArray Page(IEnumerable<JToken> items, NameValueCollection query)
        {
            if (string.IsNullOrEmpty(query["page"]))
            {
                return new JArray(items);
            }
            var page = JObject.Parse(query["page"]);
            int size = page.Value<int?>("pageSize") ?? int.MaxValue;
            int number = Math.Max(page.Value<int?>("pageNumber") ?? 1, 1);
            return new JArray(items.Skip((number - 1) * size).Take(size));
        }

        /// <summary>
        /// The items whose value of each key named equals the query's, where the query gives one.
        /// </summary>
        private static IEnumerable<JToken> Matching(IEnumerable<JToken> items, NameValueCollection query, params string[] keys)
        {
            return items.Where(item => keys.All(key => string.IsNullOrEmpty(query[key]) || (string)item[key] == query[key]));
        }

        /// <summary>
        /// Adds the item, owned by the caller, with the next numeric id.
        /// </summary>
        private JObject Keep(string name, Call call, JObject item)
        {
            var items = Read(name);
            item["id"] = items.Select(i => (int?)i["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
            item["owner"] = call.Login;
            items.Add(item);
            Write(name, items);
            return item;
        }

        private Reply Delete(string name, Call call, IEnumerable<string> ids, string key = "id")
        {
            var items = Read(name);
            var wanted = new HashSet<string>(ids);
            var found = items.Where(item => (string)item["owner"] == call.Login && wanted.Contains((string)item[key])).ToList();
            found.ForEach(item => item.Remove());
            Write(name, items);
            return found.Count == wanted.Count ? Json(new JObject()) : Missing();
        }

        #endregion

        #region 登录

        private JObject School()
        {
            return File.Exists(FileOf("school")) ? JObject.Parse(File.ReadAllText(FileOf("school"), Encoding.UTF8)) : new JObject();
        }

        private JObject User(string login)
        {
            return (JObject)Read("users").FirstOrDefault(u => (string)u["loginName"] == login);
        }

        private static JObject UserReply(JObject user, string ticket)
        {
            var reply = (JObject)user.DeepClone();
            reply["Ticket"] = ticket;
            return reply;
        }

        /// <summary>
        /// Accepts the account it is given, a login name or a user's phone: a new account is added to users.json, with
        /// the school of school.json.
        /// </summary>
        private Reply SignIn(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                return Json(new JObject { ["code"] = 400, ["msg"] = "账号不能为空" }, 400);
            }
            var user = User(login) ?? (JObject)Read("users").FirstOrDefault(u => (string)((JObject)u).GetValue("phone", StringComparison.OrdinalIgnoreCase) == login)
                ?? AddUser(login, new JObject());
            string ticket = Guid.NewGuid().ToString("N");
            sessions[ticket] = (string)user["loginName"];
            return Json(UserReply(user, ticket));
        }

        /// <summary>
        /// A new user of the school of school.json, with the fields given (a sign-up's phone, school, password).
        /// </summary>
        private JObject AddUser(string login, JObject fields)
        {
            var users = Read("users");
            var school = School();
            var user = new JObject
            {
                ["Id"] = users.Count + 1,
                ["loginName"] = login,
                ["UserName"] = login,
                ["TeacherId"] = (users.Count + 1).ToString(),
                ["SchoolId"] = school["schoolId"],
                ["SchoolName"] = school["schoolName"]
            };
            user.Merge(fields);
            users.Add(user);
            Write("users", users);
            return user;
        }

        /// <summary>
        /// A key from obtain-key signs in its user; any other key is taken as the account, like a password login.
        /// </summary>
        private Reply SignInByKey(Call call)
        {
            string key = Text(call.Body, "ukey");
            var user = Read("users").FirstOrDefault(u => (string)u["ukey"] == key && key != "");
            return SignIn(user != null ? (string)user["loginName"] : key);
        }

        /// <summary>
        /// With the last code sent to the phone: the user whose phone it is; a phone nobody has is taken as the account,
        /// like a password login.
        /// </summary>
        private Reply SignInByPhone(Call call)
        {
            string phone = Text(call.Body, "phone");
            return WrongCode(call, phone, "phoneCode") ?? SignIn(phone);
        }

        private Reply ObtainKey(Call call)
        {
            var users = Read("users");
            string key = Guid.NewGuid().ToString("N");
            users.First(u => (string)u["loginName"] == call.Login)["ukey"] = key;
            Write("users", users);
            return Json(new JObject { ["key"] = key });
        }

        private Reply NewQrCode(Call call)
        {
            string code = Guid.NewGuid().ToString("N");
            qrCodes[code] = "";
            return Json(new JObject { ["code"] = code });
        }

        /// <summary>
        /// The page the QR code opens on the phone (?user=code): scanning it signs in the account given with
        /// &amp;account=, or the code itself when none is given.
        /// </summary>
        private Reply ScanQrCode(Call call)
        {
            string code = call.Query["user"] ?? "";
            if (!qrCodes.ContainsKey(code))
            {
                return new Reply { Status = 404, Body = "二维码已失效", ContentType = "text/plain;charset=UTF-8" };
            }
            qrCodes[code] = string.IsNullOrEmpty(call.Query["account"]) ? code : call.Query["account"];
            return new Reply { Body = "已登录 " + qrCodes[code], ContentType = "text/plain;charset=UTF-8" };
        }

        /// <summary>
        /// state "1" and the ticket (the last value, as the client reads it) once scanned; state "0" before.
        /// </summary>
        private Reply PollQrCode(Call call)
        {
            string code = Text(call.Body, "code"), login;
            if (!qrCodes.TryGetValue(code, out login) || login == "")
            {
                return Json(new JObject { ["state"] = "0" });
            }
            qrCodes.Remove(code);
            string ticket = (string)JObject.Parse(SignIn(login).Body)["Ticket"];
            return Json(new JObject { ["state"] = "1", ["ticket"] = ticket });
        }

        private JObject Personal(string login)
        {
            return (JObject)Owned("personal", login).FirstOrDefault() ?? new JObject();
        }

        private Reply SavePersonal(Call call)
        {
            var items = Read("personal");
            var item = (JObject)items.FirstOrDefault(i => (string)i["owner"] == call.Login);
            if (item == null)
            {
                item = new JObject { ["owner"] = call.Login };
                items.Add(item);
            }
            item.Merge(call.Body);
            Write("personal", items);
            return Json(new JObject());
        }

        #endregion

        #region 注册、验证码、找回密码

        /// <summary>
        /// In place of an SMS or e-mail: a six-digit code for the phone or address, written to the console and kept in
        /// codes.json; the last code sent to an address is the one that counts.
        /// </summary>
        private Reply SendCode(string to)
        {
            var codes = Read("codes");
            string code = new Random().Next(100000, 1000000).ToString();
            codes.Add(new JObject { ["to"] = to, ["code"] = code, ["time"] = Now() });
            Write("codes", codes);
            Console.WriteLine("CloudServer: code " + code + " for " + to);
            return Json(new JObject());
        }

        /// <summary>
        /// The refusal when the code in the body's codeKey is not the last one sent to that address; null when it is.
        /// </summary>
        private Reply WrongCode(Call call, string to, string codeKey)
        {
            bool wrong = (string)Read("codes").LastOrDefault(c => (string)c["to"] == to)?["code"] != Text(call.Body, codeKey);
            return wrong ? Json(new JObject { ["code"] = 400, ["msg"] = "验证码错误" }, 400) : null;
        }

        /// <summary>
        /// Both sign-ups (joining a school by its code, or asking for a new one) add the user named userName, with the
        /// phone its code was sent to, the school and phase chosen and the password's digest.
        /// </summary>
        private Reply Register(Call call)
        {
            string phone = Text(call.Body, "phone");
            var wrong = User(Text(call.Body, "userName")) != null
                ? Json(new JObject { ["code"] = 400, ["msg"] = "该用户名已存在" }, 400) : WrongCode(call, phone, "phoneCode");
            if (wrong == null)
            {
                AddUser(Text(call.Body, "userName"), new JObject
                {
                    ["Phone"] = phone,
                    ["SchoolId"] = call.Body["schoolId"],
                    ["SchoolName"] = call.Body["schoolName"],
                    ["PhaseName"] = call.Body["phaseName"],
                    ["password"] = call.Body["password"]
                });
            }
            return wrong ?? Json(new JObject());
        }

        /// <summary>
        /// {phone or email, phoneCode or emailCode, newPassword}: the user of that phone or e-mail keeps the new digest.
        /// </summary>
        private Reply ResetPassword(Call call, string key)
        {
            string to = Text(call.Body, key);
            var users = Read("users");
            var user = users.FirstOrDefault(u => (string)((JObject)u).GetValue(key, StringComparison.OrdinalIgnoreCase) == to);
            var wrong = WrongCode(call, to, key + "Code");
            if (user == null || wrong != null)
            {
                return wrong ?? Missing();
            }
            user["password"] = Text(call.Body, "newPassword");
            Write("users", users);
            return Json(new JObject());
        }

        #endregion

        #region 云课件

        /// <summary>
        /// The user's courseware and groups; with parentId only those inside that group.
        /// </summary>
        private Reply ListCourseware(Call call)
        {
            string parentId = call.Query["parentId"];
            var items = Owned("courseware", call.Login).Where(i => string.IsNullOrEmpty(parentId) || (string)i["parentId"] == parentId);
            return Json(new JObject { ["code"] = 200, ["result"] = Page(items, call.Query) });
        }

        /// <summary>
        /// Type 0 is courseware whose object fileCode names in the storage, type 1 a group. The reply is the new
        /// record, whose "id" and "fileCode" the client reads.
        /// </summary>
        private Reply AddCourseware(Call call)
        {
            var items = Read("courseware");
            string now = Now();
            var item = new JObject
            {
                ["id"] = Guid.NewGuid().ToString("N"),
                // An upload from the toolbar names no group: it goes to the top node.
                ["parentId"] = string.IsNullOrEmpty(Text(call.Body, "parentId")) ? "00000000000000000000" : Text(call.Body, "parentId"),
                ["coursewareName"] = Text(call.Body, "coursewareName"),
                ["coursewareType"] = call.Body.Value<int?>("coursewareType") ?? 0,
                ["coursewareSize"] = call.Body.Value<long?>("coursewareSize") ?? 0,
                ["fileCode"] = Text(call.Body, "fileCode"),
                ["state"] = "1",
                ["createTime"] = now,
                ["updateTime"] = now,
                ["owner"] = call.Login
            };
            items.Add(item);
            Write("courseware", items);
            return Json(item);
        }

        /// <summary>
        /// Each entry names an id and the fields to change (coursewareName, coursewareSize, parentId, state).
        /// </summary>
        private Reply UpdateCourseware(Call call)
        {
            var items = Read("courseware");
            foreach (JObject change in (JArray)call.Body)
            {
                var item = items.FirstOrDefault(i => (string)i["owner"] == call.Login && (string)i["id"] == (string)change["id"]);
                if (item == null)
                {
                    return Missing();
                }
                foreach (var field in change.Properties().Where(p => p.Name != "id"))
                {
                    item[field.Name] = field.Value;
                }
                item["updateTime"] = Now();
            }
            Write("courseware", items);
            return Json(new JObject());
        }

        private Reply RenameLesson(Call call)
        {
            var items = Read("prepare-lessons");
            var item = items.FirstOrDefault(i => (string)i["owner"] == call.Login && (string)i["_id"] == Text(call.Body, "id"));
            if (item == null)
            {
                return Missing();
            }
            item["file_name"] = Text(call.Body, "fileName");
            Write("prepare-lessons", items);
            return Json(new JObject());
        }

        /// <summary>
        /// The tree of the user's courseware groups under the top node, leaving out the items being moved (id=a|b).
        /// </summary>
        private Reply CoursewareGroups(Call call)
        {
            var moving = (call.Query["id"] ?? "").Split('|');
            var groups = Owned("courseware", call.Login).Where(i => (int)i["coursewareType"] == 1 && !moving.Contains((string)i["id"])).ToList();
            Func<string, string, JObject> node = null;
            node = (id, name) => new JObject
            {
                ["Id"] = id,
                ["Name"] = name,
                ["Children"] = new JArray(groups.Where(g => (string)g["parentId"] == id).Select(g => node((string)g["id"], (string)g["coursewareName"])))
            };
            return Json(node("00000000000000000000", "我的课件"));
        }

        #endregion

        #region 班级、学生、评价、小组

        /// <summary>
        /// {"classId", "comments":[{"studentId", "remarks":[comment]}]}: each remark raises the student's count
        /// of that comment, or adds it with count 1.
        /// </summary>
        private Reply AddRemarks(Call call)
        {
            var students = Read("students");
            foreach (var sent in call.Body["comments"])
            {
                var student = students.FirstOrDefault(s => (string)s["id"] == (string)sent["studentId"]);
                if (student == null)
                {
                    return Missing();
                }
                if (!(student["comments"] is JArray))
                {
                    student["comments"] = new JArray();
                }
                foreach (var remark in sent["remarks"])
                {
                    var counted = student["comments"].FirstOrDefault(c => (string)c["comment"]?["id"] == (string)remark["id"]);
                    if (counted != null)
                    {
                        counted["count"] = (int)counted["count"] + 1;
                    }
                    else
                    {
                        ((JArray)student["comments"]).Add(new JObject { ["comment"] = remark, ["count"] = 1 });
                    }
                }
            }
            Write("students", students);
            return Json(new JObject());
        }

        /// <summary>
        /// {"groupName", "classIds", "groupDetailCount"}: the students of those classes, shuffled, are dealt
        /// into that many groups.
        /// </summary>
        private Reply AddGroup(Call call)
        {
            var classIds = call.Body["classIds"].Select(t => (string)t).ToList();
            int count = Math.Max(call.Body.Value<int?>("groupDetailCount") ?? 1, 1);
            var random = new Random();
            var students = Read("students").Where(s => classIds.Contains((string)s["classId"])).OrderBy(s => random.Next()).ToList();
            var details = new JArray();
            for (int i = 0; i < count; i++)
            {
                var members = new JArray(students.Where((s, index) => index % count == i));
                details.Add(new JObject
                {
                    ["id"] = Guid.NewGuid().ToString("N"),
                    ["name"] = "第" + (i + 1) + "组",
                    ["scoreTotal"] = 0,
                    ["countPeople"] = members.Count,
                    ["countImage"] = 0,
                    ["students"] = members
                });
            }
            var groups = Read("groups");
            groups.Add(new JObject
            {
                ["id"] = Guid.NewGuid().ToString("N"),
                ["groupName"] = Text(call.Body, "groupName"),
                ["countDetail"] = count,
                ["countPeople"] = students.Count,
                ["owner"] = call.Login,
                ["groupDetails"] = details
            });
            Write("groups", groups);
            return Json(new JObject());
        }

        /// <summary>
        /// {"id" of a group's detail, "score"}: the score is added to that group's total.
        /// </summary>
        private Reply AddScore(Call call)
        {
            var groups = Read("groups");
            var detail = groups.Where(g => (string)g["owner"] == call.Login).SelectMany(g => g["groupDetails"])
                .FirstOrDefault(d => (string)d["id"] == Text(call.Body, "id"));
            if (detail == null)
            {
                return Missing();
            }
            detail["scoreTotal"] = (int)detail["scoreTotal"] + (call.Body.Value<int?>("score") ?? 0);
            Write("groups", groups);
            return Json(new JObject());
        }

        #endregion

        #region 测评题目

        /// <summary>
        /// The questions of questions.json for the grade (gradId) and subject asked, when given.
        /// </summary>
        private Reply ListQuestions(Call call)
        {
            string gradeId = call.Query["gradeId"], subjectId = call.Query["subjectId"];
            return Json(new JArray(Read("questions").Where(q =>
                (string.IsNullOrEmpty(gradeId) || (string)q["gradId"] == gradeId) &&
                (string.IsNullOrEmpty(subjectId) || (string)q["subjectId"] == subjectId))));
        }

        /// <summary>
        /// Keeps the courseware sent for evaluation in evaluations.json; the reply is its numeric id alone.
        /// </summary>
        private Reply AddEvaluation(Call call)
        {
            return Json(Keep("evaluations", call, (JObject)call.Body)["id"]);
        }

        #endregion

        #region 在线实验室

        /// <summary>
        /// The labs of labs.json for the phase, subject and keywords (in the name) asked, each with the user's collect
        /// ("isLabCollect" "1" and its "labCollectId", else "0"); only the collected ones for the user's list.
        /// </summary>
        private JArray Labs(Call call, bool collectedOnly)
        {
            var collects = Owned("lab-collects", call.Login).ToList();
            var labs = new JArray();
            foreach (var lab in Matching(Read("labs"), call.Query, "phaseId", "subjectId").Where(l => ((string)l["labName"] ?? "").Contains(call.Query["keywords"] ?? "")))
            {
                var collect = collects.FirstOrDefault(c => (string)c["labId"] == (string)lab["id"]);
                lab["isLabCollect"] = collect == null ? "0" : "1";
                lab["labCollectId"] = collect == null ? "0" : collect["id"].ToString();
                if (collect != null || !collectedOnly)
                {
                    labs.Add(lab);
                }
            }
            return labs;
        }

        #endregion
    }
}
