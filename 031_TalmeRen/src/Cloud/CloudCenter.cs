/*
 * Wraps the teaching-cloud HTTP API for the desktop client behind one lazily created instance.
 * InitUrl builds every endpoint from a single domain. The methods build JSON bodies or query
 * strings, send them through the shared WebHelper.Instance, and return entity objects, raw strings
 * or status flags. Login, InitialUserInfoByTicket and SignOut manage the session held in
 * SwUserInfo, whose setter also hands the ticket to SimpleDownloader; calls that need a session
 * read the ticket from there or take it as an argument. Success is mostly judged from
 * WebHelper.Instance.statusCode read right after each call, and WebReturnResustSetting maps that
 * status onto the response Code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.Entity.Cloud.School.Groups;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Entity.RegionInfo;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Downloader;
using BrasatorLog;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalmeRen.Common;
using System.Diagnostics;
using System.Web;
using System.Runtime.InteropServices;

namespace TalmeRen.Cloud
{
    /// <summary>
    /// Reached only through Instance. The constructor is private, so every caller goes through the
    /// property that also builds the URL fields.
    /// </summary>
    public class CloudCenter
    {     
        /// <summary>
        /// Root page address ending in ?token=, assigned in InitUrl; callers append a ticket to
        /// open the site already signed in.
        /// </summary>
        public string OpenSaas;        
        /// <summary>
        /// Share page prefix ending in f=, for callers to append a file value; like every address
        /// here it is null until InitUrl has run.
        /// </summary>
        public string QRCodeShare;

        /// <summary>
        /// Fixed image host prefix. GetAssessmentLogoLocationPath joins icon paths straight onto
        /// it, and StrAliyunUrl exposes it; it does not follow cloudDomain, so the registry
        /// override has no effect on it.
        /// </summary>
        private const string AliyunUrl = "https://cloud-image.example";

        /// <summary>
        /// Game list endpoint read by GetGameList, which appends the page object and type value
        /// itself.
        /// </summary>
        private string GameListUrl;

        #region Private

        /// <summary>
        /// Backing field for StrSid. It stays null until the first read, which fills it once
        /// through InitialSid and keeps the value for the life of the instance.
        /// </summary>
        private string _strSid;
        /// <summary>
        /// Root address that every endpoint field is built from in InitUrl; changing it has no
        /// effect until InitUrl runs again.
        /// </summary>
        private string cloudDomain;
        private string loginUrl;
        private string userDetailed;
        private string verifyCodeUrl;
        private string userRegisterUrl;
        private string retrieveUserPasswordUrl;
        private string retrieveUserPasswordEmailUrl;
        private string verifyCodeLoginUrl;
        private string cloudCoursewareUrl;
        private string addCloudCoursewareUrl;
        private string renameUrl;
        private string renamepreparelessonsUrl;
        private string deleteFileUrl;
        private string deleteLessonUrl;
        private string logoutUrl;
        private string registerUrl;
        private string allRegionInfoUrl;
        private string getSchoolInfoBySchoolCode;
        private string registerTeacherUser;
        private string registerTeacherUserSchoolCode;
        private string schoolByAreaUrl;
        private string retrieveUserPasswordByPhoneUrl;
        private string retrieveUserPasswordByEmailUrl;
        private string userProtocolUrl;
        private string classInfoUrl;
        private string classListUrl;
        private string studentInfoUrl;
        private string commentInfoUrl;
        private string submitCommentUrl;
        private string submitScoreUrl;
        private string resourceCenterUrl;
        private string poetryDetailUrl;
        private string poetryAuthorDetailUrl;
        private string homeworkCompareUrl;
        private string uploadRecorderUrl;
        private string usbBuildKeyUrl;
        private string usbLoginUrl;
        private string getServerTimestampUrl;
        private string getSubjectListUrl;
        private string getGradeUrl;
        private string getUserAssessmentUrl;
        private string getUserInfoUrl;
        private string getThemeList;
        private string getCoursewareGroup;
        private string shareCourseware;
        private string gradeInfoUrl;
        private string majorInfoUrl;
        private string groupInfoUrl;
        private string getGroupDetailFileUrl;
        private string groupDetailUrl;
        private string dismissGroupUrl;
        private string addGroupRandomly;
        private string prepareLessonsListUrl;
        /// <summary>
        /// Public so other code can post feedback to this address directly; it is only valid after
        /// InitUrl.
        /// </summary>
        public string feedBackUrl;
        private string getPersonalUrl;
        private string setPersonalUrl;
        private string getCreateCoursewareShare;
        /// <summary>
        /// WeChat login addresses: getRandomCode and getWeChatLoginState are requested by the
        /// methods of the same names below, while getWeChatUrl is a page address handed to callers.
        /// </summary>
        public string getRandomCode, getWeChatUrl, getWeChatLoginState;
        public string getQueryAllPhase;
        public string getRegisterSchoolAuth;
        /// <summary>
        /// Online lab endpoints, assigned in InitUrl and read by the lab methods at the end of the
        /// class.
        /// </summary>
        public string getLabSubjectList, getLabSubjectPhaseList, getLabInfoList, getUserLabInfoList, getLabPhaseList, getLabInfoPage, getLabOnfoById, addLabCollect, delLabCollect;
        public string postInsertCoursewareInfo;
        /// <summary>
        /// School courseware lookups used by SchoolPhaseSubject and SchoolGrade; QRCodeEvaluation
        /// is a page address exposed to callers.
        /// </summary>
        public string getSchoolCoursewarePhaseSubjectList, getSchoolCoursewareGradeList, QRCodeEvaluation;
        public string getCoursewareQuestionList;

        #endregion

        #region Public

        /// <summary>
        /// Windows call that reports whether the machine has a network connection from local state
        /// alone. It does not contact the cloud server, so a true result does not promise that a
        /// request will succeed.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int conState, int reader);

        /// <summary>
        /// 获取阿里云地址
        /// </summary>
        public string StrAliyunUrl
        {
            get { return AliyunUrl; }
        }

        /// <summary>
        /// Device id sent in the sid header by Login, GetVerifyCode, RegisterUser and
        /// RetrieveUserPassword, the calls that run before any ticket exists.
        /// </summary>
        private string StrSid
        {
            get
            {
                // Filled on first use only, so the MAC lookups in InitialSid normally run once per
                // instance.
                if (_strSid == null)
                {
                    InitialSid();
                }
                return _strSid;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Private so the only instance is the one created inside Instance.
        /// </summary>
        private CloudCenter()
        {
        }

        /// <summary>
        /// Lock object that guards creation of the single instance in Instance.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once the instance exists,
        /// and the inner test stops a thread that waited on the lock from building a second one.
        /// </summary>
        public static CloudCenter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new CloudCenter();
                            // Every URL field is null until this runs. InitUrl is public and can
                            // be called again later to rebuild all addresses from the current
                            // domain.
                            instance.InitUrl();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region 属性

        private static CloudCenter instance;

        /// <summary>
        /// 用户登录状态
        /// </summary>
        public bool LoginStatus
        {
            get
            {
                // Logged in means exactly that SwUserInfo is set. Login and
                // InitialUserInfoByTicket set it only after the school details also return Code
                // 200, and SignOut clears it.
                if (SwUserInfo == null)
                    return false;
                else
                    return true;
            }
        }

        private SWUserInfo swUserInfo;
        /// <summary>
        /// 用户登录信息
        /// </summary>
        public SWUserInfo SwUserInfo
        {
            get { return swUserInfo; }
            // Keeps the downloader ticket in step with the session: null clears it, and a user
            // copies its StrTicket. Every write in this class goes through this property, so
            // assign here rather than to the field.
            set
            {
                swUserInfo = value;
                if (swUserInfo == null)
                {
                    SimpleDownloader.Instance.ticket = null;
                }
                else
                {
                    SimpleDownloader.Instance.ticket = swUserInfo.StrTicket;
                }
            }
        }

        private SWToolBar currentSubjectToolBar;
        /// <summary>
        /// 当前科目工具栏
        /// </summary>
        public SWToolBar CurrentSubjectToolBar
        {
            get
            {
                // Created empty on first read, so the getter returns null only after a caller has
                // set null explicitly.
                if (currentSubjectToolBar == null)
                {
                    currentSubjectToolBar = new SWToolBar();
                }
                return currentSubjectToolBar;
            }
            set { currentSubjectToolBar = value; }
        }

        /// <summary>
        /// 检查本地网络连接状态
        /// </summary>
        public bool IsNetworkConnected
        {
            get
            {
                int Desc;
                // Only the boolean result is used; the connection flags written to Desc are
                // ignored.
                return InternetGetConnectedState(out Desc, 0);
            }
        }

        private string currentSubjectName;
        public string CurrentSubjectName
        {
            get { return currentSubjectName; }
            set { currentSubjectName = value; }
        }

        #endregion

        #region 初始化Sid

        /// <summary>
        /// Builds the device id from the MAC address. The first lookup is tried, then the second,
        /// and when both give nothing an error is logged and a new GUID is used instead.
        /// </summary>
        private void InitialSid()
        {
            string macAddress = Win32APIHelper.GetMacAddress1();
            if (string.IsNullOrEmpty(macAddress))
            {
                macAddress = Win32APIHelper.GetMacAddress2();
            }
            if (string.IsNullOrEmpty(macAddress))
            {
                // The GUID fallback is freshly generated whenever this runs, so a machine without
                // a readable MAC gets a different sid in each process.
                LogManager.WriteErrorLog("", "", "", new Exception("无法获取到该机器的Mac地址"));
                macAddress = System.Guid.NewGuid().ToString();
            }
            // Colons are removed, so a MAC of 00:1A:2B:3C:4D:5E gives the sid PC-001A2B3C4D5E. A
            // GUID contains hyphens but no colons and is used unchanged.
            if (macAddress.Contains(":"))
            {
                macAddress = macAddress.Replace(":", "");
            }
            // The PC- prefix is added in every case, including the GUID fallback.
            _strSid = "PC-" + macAddress;
        }

        #endregion

        #region 初始化Url

        /// <summary>
        /// Assigns every endpoint field from cloudDomain; nothing is sent here. The order matters
        /// only in that cloudDomain must be set before any address is built.
        /// </summary>
        public void InitUrl()
        {
            // With a debugger attached the built-in domain is always used and the registry is not
            // read.
            if (Debugger.IsAttached)
            {
                cloudDomain = "https://www.teaching-cloud.example";                         
            }
            else
            {
                // A non-empty CloudDomain value under HKCU\Software\TalmeRen replaces the default
                // domain. A missing or empty value falls back to it. Every URL below is built from
                // cloudDomain, so a domain change only takes effect when InitUrl runs again.
                string cloud_domain = RegistHelper.GetRegistData(Microsoft.Win32.Registry.CurrentUser, "Software\\TalmeRen", "CloudDomain");
                cloudDomain = string.IsNullOrEmpty(cloud_domain) ? "https://www.teaching-cloud.example" : cloud_domain;
            }

            //登录页面
            loginUrl = cloudDomain + "/api/saas-auth";
            userDetailed = cloudDomain + "/api/saas/edu-server/school/get-school-info-by-operator";
            verifyCodeUrl = cloudDomain + "/api/common/base-server/user/send-auto-phone-code";
            userRegisterUrl = cloudDomain + "/api/common/base-server/user/send-mobile-verification-code";
            retrieveUserPasswordUrl = cloudDomain + "/api/common/base-server/user/send-auto-phone-code";
            retrieveUserPasswordEmailUrl = cloudDomain + "/api/common/base-server/user/send-auto-email-code";
            verifyCodeLoginUrl = cloudDomain + "/api/saas-auth-phone";

            //主界面（云教研）
            cloudCoursewareUrl = cloudDomain + "/api/saas/resource-server/courseware/query-courseware-page-list";
            addCloudCoursewareUrl = cloudDomain + "/api/saas/resource-server/courseware/add-courseware";
            renameUrl = cloudDomain + "/api/saas/resource-server/courseware/batch-update-courseware";
            renamepreparelessonsUrl = cloudDomain + "/api/saas/resource-server/preparel/rename-prepare-lessons";
            deleteFileUrl = cloudDomain + "/api/saas/resource-server/courseware/batch-delete-courseware";
            deleteLessonUrl = cloudDomain + "/api/saas/resource-server/preparel/delete-prepare-lessons";
            logoutUrl = cloudDomain + "/api/saas/base-server/user/logout";
            // QRCodeShare ends in f=, so callers complete the share link by appending the file
            // value.
            QRCodeShare = cloudDomain + "/excellent/share-file.html?f=";

            //注册页面
            registerUrl = cloudDomain + "/api/common/base-server/user/add-teacher-user-approve";
            allRegionInfoUrl = cloudDomain + "/api/common/edu-server/region/query-all-region-in-tree-form-for-root-on-second-level";
            schoolByAreaUrl = cloudDomain + "/api/common/edu-server/school/select-all-school-by-area";
            //找回密码页面
            retrieveUserPasswordByPhoneUrl = cloudDomain + "/api/common/base-server/user/user-update-password-by-auto-phone-code";
            retrieveUserPasswordByEmailUrl = cloudDomain + "/api/common/base-server/user/user-update-password-by-auto-email-code";

            // OpenSaas ends in ?token=, so the root page opens with whatever ticket the caller
            // appends.
            OpenSaas = cloudDomain + "?token=";

            #region 请求服务器数据

            userProtocolUrl = cloudDomain + "/api/common/base-server/content/get-content-info-by-type-code?code=userAgreement";

            // The four slots are filled in GetClassInfo with school id, teacher id, grade id and
            // major id, in that order, through string.Format.
            classInfoUrl = cloudDomain
                + "/api/saas/edu-server/school-class/select-school-teacher-class?schoolId={0}&teacherId={1}&gradeId={2}&majorId={3}";
            classListUrl = cloudDomain + "/api/saas/edu-server/school-class/select-school-teacher-class";
            // The single slot takes the teacher id in GetGradeInfo.
            gradeInfoUrl = cloudDomain + "/api/saas/edu-server/school-class/select-school-teacher-class-grade?teacherId={0}";
            // The single slot takes the grade id in GetMajorInfo.
            majorInfoUrl = cloudDomain + "/api/saas/edu-server/major/get-major-list-by-teacher?gradeId={0}";
            // Slot 0 takes the class id and slot 1 the school id, filled in GetStudentInfo.
            studentInfoUrl = cloudDomain + "/api/saas/edu-server/schoolClassStudent/get-cwyk-school-class-student?classId={0}&schoolId={1}";

            commentInfoUrl = cloudDomain + "/api/saas/edu-server/remark/get-remark-info-list";
            submitCommentUrl = cloudDomain + "/api/saas/edu-server/remark/batch-add-student-remark";
            submitScoreUrl = cloudDomain + "/api/saas/edu-server/group/group-detail-score";

            // Ends in token= so GetResourceCenterUrl can append the ticket directly.
            resourceCenterUrl = cloudDomain + "/resource/teacher?from=jikong&token=";

            // The slot takes the poem id through string.Format, then GetPoetryDetail appends the
            // ticket after token=; the author address below works the same way.
            poetryDetailUrl = cloudDomain + "/api/saas/resource-server/poetry/detail?id={0}&token=";
            poetryAuthorDetailUrl = cloudDomain + "/api/saas/resource-server/poetry/author-detail?id={0}&token=";

            // Ends in token=; GetHomeworkCompareUrl appends the ticket.
            homeworkCompareUrl = cloudDomain + "/excellent/teaching?token=";

            uploadRecorderUrl = cloudDomain + "/api/saas/resource-server/recorded/client-save-recorded";

            usbBuildKeyUrl = cloudDomain + "/api/saas/base-server/uk/obtain-key";
            usbLoginUrl = cloudDomain + "/api/saas-ukey-login";
            getServerTimestampUrl = cloudDomain + "/api/common/base-server/common/get-timestamp";

            getSubjectListUrl = cloudDomain + "/api/saas/edu-server/schoolTeacher/get-subject-list-by-teacher-id";
            getGradeUrl = cloudDomain + "/api/saas/edu-server/schoolTeacher/get-teaching-info-by-id";
            getUserAssessmentUrl = cloudDomain + "/api/saas/edu-server/assessment-info/get-teacher-assessment-list";
            getUserInfoUrl = cloudDomain + "/api/saas/base-server/user/get-user-info";
            getThemeList = cloudDomain + "/api/saas/resource-server/theme/query-theme-page-list";
            getCoursewareGroup = cloudDomain + "/api/saas/resource-server/courseware/get-courseware-group";
            shareCourseware = cloudDomain + "/api/saas/resource-server/courseware/add-share-courseware";

            // This address contains literal braces for the page object, so it must never pass
            // through string.Format. GetGroupInfo uses it as it is and asks for up to 9999 groups
            // in one page.
            groupInfoUrl = cloudDomain + "/api/saas/edu-server/group/query-group-page-list?page={\"pageNumber\":1,\"pageSize\":9999}";
            // The slot takes the group id in GetGroupDetailFile.
            getGroupDetailFileUrl = cloudDomain + "/api/saas/edu-server/group/get-group-detail-file?id={0}";
            // The slot takes the group id in GetGroupDetail.
            groupDetailUrl = cloudDomain + "/api/saas/edu-server/group/get-group-info?id={0}";
            dismissGroupUrl = cloudDomain + "/api/saas/edu-server/group/dismiss-group";
            addGroupRandomly = cloudDomain + "/api/saas/edu-server/group/add-group-randomly";
            prepareLessonsListUrl = cloudDomain + "/api/saas/resource-server/preparel/select-prepare-lessons";
            feedBackUrl = cloudDomain + "/api/saas/base-server/requirement/add-question-feedback";
            getPersonalUrl = cloudDomain + "/api/saas/resource-server/personal/get-personal";
            setPersonalUrl = cloudDomain + "/api/saas/resource-server/personal/save-personal";

            // Game list address; GetGameList adds the page and type itself and sends no ticket.
            GameListUrl = cloudDomain + "/api/common/resource-server/classgames/query-page-list";
            getCreateCoursewareShare = cloudDomain + "/api/saas/resource-server/courseware/create-courseware-share";

            getRandomCode = cloudDomain + "/api/common/base-server/wechat/get-random-code";
            getWeChatUrl = cloudDomain + "/webapp/weixinLogin";
            getWeChatLoginState = cloudDomain + "/api/wechat-polling-login";
            getQueryAllPhase = cloudDomain + "/api/common/edu-server/knowledge/query-all-phase";
            getRegisterSchoolAuth = cloudDomain + "/api/common/edu-server/approve/register-school-auth";
            getSchoolInfoBySchoolCode = cloudDomain + "/api/common/edu-server/school/get-school-info-by-school-code";
            registerTeacherUser = cloudDomain + "/api/common/edu-server/user/register-teacher-user";
            registerTeacherUserSchoolCode = cloudDomain + "/api/common/base-server/user/register-teacher-user-school-code";


            getLabInfoPage = cloudDomain + "/api/saas/resource-server/lab-info/get-lab-info-page";
            getLabInfoList = cloudDomain + "/api/saas/resource-server/lab-info/get-lab-info-list";
            getUserLabInfoList = cloudDomain + "/api/saas/resource-server/lab-info/get-user-lab-info-list";
            getLabOnfoById = cloudDomain + "/api/saas/resource-server/lab-info/get-lab-info-by-id";
            getLabSubjectPhaseList = cloudDomain + "/api/saas/resource-server/lab-subject/get-lab-subject-phase-list";
            getLabSubjectList = cloudDomain + "/api/saas/resource-server/lab-subject/get-lab-info-page";
            getLabPhaseList = cloudDomain + "/api/saas/resource-server/lab-phase/get-lab-phase-list";
            addLabCollect = cloudDomain + "/api/saas/resource-server/lab-info/add-lab-collect";
            delLabCollect = cloudDomain + "/api/saas/resource-server/lab-info/delete-lab-collect";

            postInsertCoursewareInfo = cloudDomain + "/api/saas/edu-server/courseware/insert-courseware-info-return-id";
            getSchoolCoursewarePhaseSubjectList = cloudDomain + "/api/saas/edu-server/school/get-school-phase-subject";
            getSchoolCoursewareGradeList = cloudDomain + "/api/saas/edu-server/courseware/get-school-courseware-grade-list";
            getCoursewareQuestionList = cloudDomain + "/api/saas/edu-server/courseware/get-courseware-question-list";
            QRCodeEvaluation = cloudDomain + "/webapp/youke-login";
            #endregion
        }
        #endregion

        #region 课件分享链接

        /// <summary>
        /// 生成课件分享链接
        /// </summary>
        /// <param name="paramCoursewareId"></param>
        /// <param name="paramUrlType"></param>
        /// <param name="indate"></param>
        /// <returns></returns>
        public string GetCoursewareShareUrl(string paramCoursewareId, string paramUrlType, int indate)
        {
            // Posts a request to create a share link for one courseware and returns the server's
            // raw reply, or null after showing the error. It needs a logged-in user, because the
            // ticket and the creator name both come from swUserInfo.
            string resultString;
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                // Here the ticket header is URL-encoded; the methods that take strTicket as an
                // argument send it as given.
                dictionaryHead.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"coursewareId\":\"" + paramCoursewareId + "\",");
                sbJson.Append("\"urlType\":\"" + paramUrlType + "\",");
                // indate goes in as a bare JSON number, so indate 7 gives "indate":7, while the
                // courseware id, url type and creator name are quoted strings.
                sbJson.Append("\"indate\":" + indate.ToString() + ",");
                sbJson.Append("\"createName\":\"" + swUserInfo.StrUserName + "\"");
                sbJson.Append("}");
                resultString = WebHelper.Instance.SendJsonToServer(getCreateCoursewareShare, sbJson.ToString(), dictionaryHead, 6000);
            }
            catch (Exception ex)
            {
                resultString = null;
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultString;
        }

        #endregion

        #region 登录接口

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public bool SignOut(string strTicket)
        {
            // Logs out the given ticket and returns true only when the logout request ends with
            // HTTP 200. Any exception, including the rethrown network error below, makes it return
            // false.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                try
                {
                    // The reply body is not read; success is judged from the status the shared
                    // WebHelper records for this call.
                    WebHelper.Instance.GetServerJson(logoutUrl, dictionaryHead);
                }
                catch (Exception e)
                {
                    // Shows a message and rethrows, so the outer catch returns false without
                    // touching the session.
                    ShowMessageBox.Show("网络异常");
                    throw e;
                }
                if (WebHelper.Instance.statusCode == HttpStatusCode.OK)
                {
                    // Clearing SwUserInfo also clears the downloader ticket through the setter,
                    // and the shared cookie is dropped so later calls carry no old session.
                    this.SwUserInfo = null;
                    WebHelper.Instance.CurrentCookie = null;
                    // SwUserInfo was cleared just above, so each ?. argument here evaluates to
                    // null.
                    CentralizedControlHelper.AddEnd(OperationInteractiveType.登录云教研, Instance.SwUserInfo?.StrPhone, Instance.SwUserInfo?.GradeNames, Instance.SwUserInfo?.SubjectNames);
                }
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public SWResponseMessage Login(string[] strLoginArray, string strLoginType = "PasswordLogin")
        {
            // Sends one of three login bodies and then loads the school details, storing the
            // session only when both replies carry Code 200. Returns null when strLoginArray is
            // too short for the chosen type, and otherwise a response whose Code and Msg describe
            // the outcome.
            try
            {
                if (!IsNetworkConnected)
                {
                    // 1001 marks a failed local connection check; no request is sent.
                    return new SWResponseMessage { Msg = "网络异常", Code = 1001 };
                }
                var dictionaryHead = new Dictionary<string, string>();
                // Login runs before a ticket exists, so the device id travels in the sid header
                // instead.
                dictionaryHead.Add("sid", StrSid);
                var strUrl = string.Empty;
                var sbJson = new StringBuilder();
                switch (strLoginType)
                {
                    case LoginType.PasswordLogin:
                        {
                            // Password login needs the login name at index 0 and the password at
                            // index 1.
                            if (strLoginArray.Length < 2)
                                return null;
                            string strPassword = strLoginArray[1];
                            // The password is hashed by feeding Getmd5 its own output 10000 times,
                            // and only the final digest is sent. RetrieveUserPassword uses the
                            // same loop, so both send a new or existing password in the same form.
                            for (int i = 0; i < 10000; i++)
                            {
                                strPassword = EncryptionHelper.Getmd5(strPassword);
                            }
                            sbJson.Append("{");
                            sbJson.Append("\"loginName\":\"" + strLoginArray[0] + "\", ");
                            sbJson.Append("\"passWord\":\"" + strPassword + "\"");
                            sbJson.Append("}");
                            strUrl = loginUrl;
                            break;
                        }
                    // Phone login sends the phone at index 0 and the received code at index 1,
                    // without hashing.
                    case LoginType.VerificationCodelogin:
                        {
                            if (strLoginArray.Length < 2)
                                return null;
                            sbJson.Append("{");
                            sbJson.Append("\"phone\":\"" + strLoginArray[0] + "\", ");
                            sbJson.Append("\"phoneCode\":\"" + strLoginArray[1] + "\"");
                            sbJson.Append("}");
                            strUrl = verifyCodeLoginUrl;
                            break;
                        }
                    // USB and ticket logins share one body: the value at index 0 is sent as ukey
                    // to the USB login endpoint.
                    case LoginType.USBLogin:
                    case LoginType.TicketLogin:
                        {
                            if (strLoginArray.Length < 1)
                                return null;
                            sbJson.Append("{");
                            sbJson.Append("\"ukey\":\"" + strLoginArray[0] + "\"");
                            sbJson.Append("}");
                            strUrl = usbLoginUrl;
                            break;
                        }
                    default:
                        break;
                }
                // The reply is read as a user object. result.Code is checked after
                // WebReturnResustSetting runs on temp, so the code relies on temp referring to
                // that same object.
                var result = JsonConvert.DeserializeObject<SWUserInfo>(WebHelper.Instance.AsyncSendJsonToServer(strUrl, sbJson.ToString(), dictionaryHead, 15));
                var temp = (SWResponseMessage)result;
                this.WebReturnResustSetting(ref temp, WebHelper.Instance.statusCode);
                if (result.Code == 200)
                {
                    // A 200 login is not enough: the school details fetched with the new ticket
                    // must also return Code 200. GetUserDetailed returns null when its request
                    // throws; the Code read on the next line then throws into the general catch,
                    // which reports a network error.
                    result.SWUserDetailed = GetUserDetailed(result.StrTicket);
                    if (result.SWUserDetailed.Code == 200)
                    {
                        // Assigning through the property hands the ticket to SimpleDownloader, and
                        // LoginStatus turns true from here.
                        this.SwUserInfo = result;
                        SendLoginState();
                        CentralizedControlHelper.AddEnd(OperationInteractiveType.登录云教研, Instance.SwUserInfo?.StrPhone, Instance.SwUserInfo?.GradeNames, Instance.SwUserInfo?.SubjectNames);
                    }
                    else
                    {
                        // Returns the detail response, so the caller sees the school lookup's Code
                        // and Msg rather than the login's; the session stays empty.
                        return result.SWUserDetailed;
                    }
                }

                return result;
            }
            catch (WebException ex)
            {
                // An HTTP error status that carries a response is reported in Msg without a
                // dialog, for example 网络异常：NotFound. Any other web failure shows the exception and
                // returns the plain network message.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse swResponse = ex.Response as HttpWebResponse;
                    if (swResponse != null)
                    {
                        return new SWResponseMessage { Msg = "网络异常：" + swResponse?.StatusCode };
                    }
                    else
                    {
                        ShowMessageBox.ShowError(ex.ToString(), ex);
                        return new SWResponseMessage { Msg = "网络异常" };
                    }
                }
                else
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                    return new SWResponseMessage { Msg = "网络异常" };

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
                return new SWResponseMessage() { Msg = "网络异常" };
            }
        }

        public SWResponseMessage InitialUserInfoByTicket(string ticket)
        {
            // Restores a session from an existing ticket. The user info request replaces the login
            // call, and the ticket and Code 200 are set on the result by hand because that reply
            // is not passed through WebReturnResustSetting; after that the school details must
            // succeed, as in Login.
            try
            {
                var result = GetUserInfoByTicket(ticket);
                if (result == null)
                {
                    // GetUserInfoByTicket only logs its failures, so this message is all the
                    // caller receives for that step.
                    return new SWResponseMessage { Msg = "登录失败" };
                }
                result.StrTicket = ticket;
                result.Code = 200;
                result.SWUserDetailed = GetUserDetailed(result.StrTicket);
                if (result.SWUserDetailed.Code == 200)
                {
                    this.SwUserInfo = result;
                    SendLoginState();
                    CentralizedControlHelper.AddEnd(OperationInteractiveType.登录云教研, Instance.SwUserInfo?.StrPhone, Instance.SwUserInfo?.GradeNames, Instance.SwUserInfo?.SubjectNames);
                }
                else
                {
                    return result.SWUserDetailed;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures here are logged without a dialog and reported to the caller only
                // through the returned message.
                LogManager.WriteErrorLog(null, "CloudCenter", "InitialUserInfoByTicket", ex);
                return new SWResponseMessage { Msg = "登录失败" };
            }
        }

        private void AddLoginedTagFile()
        {
            // Deletes any existing marker before creating it, so after this call the file always
            // exists and is newly created.
            string strLogined = GlobalVariables.SWAppPath.LoginedTagFileName;
            if (File.Exists(strLogined))
            {
                IOHelper.Instance.DeleteFile(strLogined);
            }
            IOHelper.Instance.CreateNewFile(strLogined);
        }

        /// <summary>
        /// 获取学校信息
        /// </summary>
        /// <returns></returns>
        public SWUserDetailed GetUserDetailed(string strTicket)
        {
            // Fetches the school details for the ticket and maps the HTTP status onto Code. Any
            // exception, including a reply that is not valid JSON, yields null.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                // The local variable has the same name as the URL field, so the field is reached
                // through this.
                var userDetailed = JsonConvert.DeserializeObject<SWUserDetailed>(WebHelper.Instance.GetServerJson(this.userDetailed, dictionaryHead));
                var temp = (SWResponseMessage)userDetailed;
                // If deserialization returned null, temp is replaced by a new object but
                // userDetailed stays null, so the method still returns null.
                this.WebReturnResustSetting(ref temp, WebHelper.Instance.statusCode);
                return userDetailed;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region 课件相关

        #region 从云教研插入课件(添加数据)
        /// <summary>
        /// 从云教研插入课件
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public SWStatusMessage InsertCoursewareInfo(string strTicket, Dictionary<string, string> d)
        {
            // Posts the dictionary as one JSON object and expects the new record id back, possibly
            // wrapped in quotes.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                string res_string = WebHelper.Instance.SendJsonToServer(postInsertCoursewareInfo, JsonConvert.SerializeObject(d), dictionaryHead, 20000);
                // Quotes are stripped, so a reply of "12345" becomes 12345; a null reply becomes
                // an empty string and fails the parse below.
                var result_json = res_string?.Replace("\"", "") ?? "";
                long result;
                // Only a reply that parses as a long counts as an id. Result then also depends on
                // the HTTP status being 200, and StrMsg carries the id text.
                if (long.TryParse(result_json, out result))
                {
                    var isSuceed = WebHelper.Instance.statusCode == HttpStatusCode.OK;
                    return new SWStatusMessage { Result = isSuceed, StrMsg = result_json };
                }
                else
                {
                    // Any other reply is thrown as the exception message, so the catch shows the
                    // server text and returns Result false with empty ID and FileCode.
                    throw new Exception(res_string);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return new SWStatusMessage() { Result = false, ID = string.Empty, FileCode = string.Empty };
            }
        }
        #endregion

        #region 学科,学段 查询

        public string SchoolPhaseSubject()
        {
            // Returns the raw JSON for the school's phases and subjects. Unlike most methods here
            // it passes errors on: after the dialog the exception goes back to the caller,
            // including the NullReferenceException raised when no user is logged in.
            try
            {
                return WebHelper.Instance
                    .GetServerJson(getSchoolCoursewarePhaseSubjectList, new Dictionary<string, string>
                    {{"ticket", swUserInfo.StrTicket}},6000);

            }
            catch (Exception e)
            {
                ShowMessageBox.Show("网络异常");
                throw e;
            }
        }

        public string SchoolGrade()
        {
            // Same pattern for the school grade list: the raw JSON is returned, and exceptions are
            // shown and then rethrown.
            try
            {
                return WebHelper.Instance
                    .GetServerJson(getSchoolCoursewareGradeList, new Dictionary<string, string>
                    {{"ticket", swUserInfo.StrTicket}},6000);

            }
            catch (Exception e)
            {
                ShowMessageBox.Show("网络异常");
                throw e;
            }
        }

        #endregion

        #region 课件集查询
        public string CoursewareQuestionList(string schoolId, string gradeId, string subjectId, string schoolName,
            string userName)
        {
            // Each non-empty argument adds one key=value pair, in a fixed order, joined by &. With
            // only schoolId 7 and userName t the URL ends ?schoolId=7&userName=t, and when every
            // argument is empty it ends with a bare ?. Values are placed in the URL as given.
            var lst = new List<string>();
            if (!string.IsNullOrEmpty(schoolId))
                lst.Add("schoolId=" + schoolId);
            if (!string.IsNullOrEmpty(gradeId))
                lst.Add("gradeId=" + gradeId);
            if (!string.IsNullOrEmpty(subjectId))
                lst.Add("subjectId=" + subjectId);
            if (!string.IsNullOrEmpty(schoolName))
                lst.Add("schoolName=" + schoolName);
            if (!string.IsNullOrEmpty(userName))
                lst.Add("userName=" + userName);

            // Errors are shown and rethrown, as in SchoolGrade.
            try
            {
                return WebHelper.Instance
                    .GetServerJson(getCoursewareQuestionList+"?"+string.Join("&",lst), new Dictionary<string, string>
                    {{"ticket", swUserInfo.StrTicket}},6000);

            }
            catch (Exception e)
            {
                ShowMessageBox.Show("网络异常");
                throw e;
            }
        }
        #endregion

        #endregion

        #region 获取SessionId

        public SWResponseMessage GetServerTimestamp()
        {
            // Fetches the server timestamp without any auth header. The body is put in Msg only
            // when the status maps to Code 200; a 500 leaves 服务器异常, other statuses leave Msg
            // unset, and an exception returns null.
            try
            {
                var sessionId = WebHelper.Instance.GetServerJson(getServerTimestampUrl, null, 3000);
                // This local has the same name as the session field but is a new response used
                // only to carry the result.
                var swUserInfo = new SWResponseMessage();
                WebReturnResustSetting(ref swUserInfo, WebHelper.Instance.statusCode);
                if (swUserInfo.Code == 200)
                {
                    swUserInfo.Msg = sessionId;
                }
                return swUserInfo;
            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// 获取手机验证码
        /// </summary>
        /// <param name="strMobile"></param>
        /// <param name="strRegisterMobile"></param>
        /// <returns></returns>
        public SWResponseMessage GetVerifyCode(string strMobile, string strRegisterMobile = "", 
            string strRetrievePasswordMobile = "", string strRetrievePasswordEmail = "")
        {
            // Requests a verification code. Only the first non-empty argument is used, in this
            // order: login phone, registration phone, password-reset phone, password-reset email.
            // Each one selects its own endpoint and body key.
            try
            {
                if (!IsNetworkConnected)
                {
                    return new SWResponseMessage { Msg = "网络异常" };
                }
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("sid", StrSid);
                var sbJson = new StringBuilder();
                string strUrl = string.Empty;
                if (!string.IsNullOrEmpty(strMobile))
                {
                    sbJson.Append("{");
                    sbJson.Append("\"phone\":\"" + strMobile + "\" ");
                    sbJson.Append("}");
                    strUrl = verifyCodeUrl;
                }
                else if (!string.IsNullOrEmpty(strRegisterMobile))
                {
                    sbJson.Append("{");
                    sbJson.Append("\"phone\":\"" + strRegisterMobile + "\" ");
                    sbJson.Append("}");
                    strUrl = userRegisterUrl;
                }
                else if (!string.IsNullOrEmpty(strRetrievePasswordMobile))
                {
                    sbJson.Append("{");
                    sbJson.Append("\"phone\":\"" + strRetrievePasswordMobile + "\" ");
                    sbJson.Append("}");
                    strUrl = retrieveUserPasswordUrl;
                }
                else if (!string.IsNullOrEmpty(strRetrievePasswordEmail))
                {
                    sbJson.Append("{");
                    sbJson.Append("\"email\":\"" + strRetrievePasswordEmail + "\" ");
                    sbJson.Append("}");
                    strUrl = retrieveUserPasswordEmailUrl;
                }

                string result;
                try
                {
                    // The registration path sends a GET with the phone in the query string and
                    // does not send the JSON body; every other path posts the body.
                    result = string.IsNullOrEmpty(strRegisterMobile) ? WebHelper.Instance.AsyncSendJsonToServer(strUrl, sbJson.ToString(), dictionaryHead) : WebHelper.Instance.AsyncGetServerJson(strUrl + "?phone=" + strRegisterMobile, dictionaryHead, 0);
                }
                catch (Exception e)
                {
                    // Shows a network message and rethrows; the outer catch then turns any failure
                    // into a null return.
                    ShowMessageBox.Show("网络异常");
                    throw e;
                }
                
                // The server's Code is then overwritten from the HTTP status: 200 for OK, 500 with
                // 服务器异常 for a server error, and any other status keeps the server's own Code.
                var resMessage = JsonConvert.DeserializeObject<SWResponseMessage>(result);
                this.WebReturnResustSetting(ref resMessage, WebHelper.Instance.statusCode);
                return resMessage;
            }
            catch (Exception)
            {
                var sb = new SWResponseMessage();
                sb.Msg = "获取验证码失败";
                return null;
            }
        }

        public string GetUserProtocolData()
        {
            try
            {
                // Returns only the content field of the user agreement reply; a missing field or a
                // reply that is not JSON ends in the catch and gives null.
                var ob = JObject.Parse(
                    WebHelper.Instance.GetServerJson(userProtocolUrl, null, 6000));
                return (ob["content"]).ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public SWResponseMessage GetUSBBuildKey(string strTicket)
        {
            // Posts an empty body with the ticket. When the status maps to Code 200 the same reply
            // is parsed again so its key field can be moved into Msg; errors show a dialog and
            // give null.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var resultString = WebHelper.Instance.AsyncSendJsonToServer(usbBuildKeyUrl, "", dictionaryHead);
                var resultInfo = JsonConvert.DeserializeObject<SWResponseMessage>(resultString);
                this.WebReturnResustSetting(ref resultInfo, WebHelper.Instance.statusCode);
                if (resultInfo.Code == 200)
                {
                    var ob = Newtonsoft.Json.Linq.JObject.Parse(resultString);
                    resultInfo.Msg = ob["key"].ToString();
                }
                return resultInfo;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 获取授课年级信息
        /// </summary>
        /// <returns></returns>
        public List<SWGradeInfo> GetGradeInfo()
        {
            // The list starts empty, and the catch returns that empty list after the dialog; a
            // missing user also lands in the catch when the ticket is read.
            var gradeInfos = new List<SWGradeInfo>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                // The teacher id fills the only slot in gradeInfoUrl, and the reply body is
                // converted as the list itself.
                gradeInfos = JsonHelper.ToObject<List<SWGradeInfo>>(
                    WebHelper.Instance.GetServerResult(dicHeader, string.Format(gradeInfoUrl, swUserInfo.StrTeacherId), "GET", 20000));
                return gradeInfos;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gradeInfos;

        }

        public List<SWGroupInfo> GetGroupInfo()
        {
            // The groups sit under the reply's result property, which is cut out and converted.
            // One request covers all groups because the address asks for a page size of 9999.
            var groupInfos = new List<SWGroupInfo>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                groupInfos = JsonHelper.ToObject<List<SWGroupInfo>>(JObject.Parse(
                    WebHelper.Instance.GetServerResult(dicHeader, groupInfoUrl, "GET", 20000))["result"].ToString());
                return groupInfos;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return groupInfos;

        }

        public List<SWGroupDetailFile> GetGroupDetailFile(string id)
        {
            // Converts the whole reply as the file list of the given group; on failure the initial
            // empty list is returned.
            var groupInfos = new List<SWGroupDetailFile>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                groupInfos = JsonHelper.ToObject<List<SWGroupDetailFile>>(
                    WebHelper.Instance.GetServerResult(dicHeader, string.Format(getGroupDetailFileUrl, id), "GET", 20000));
                return groupInfos;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return groupInfos;

        }

        public List<SWGroupDetail> GetGroupDetail(string groupInfoID)
        {
            var groupDetails = new List<SWGroupDetail>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                // The members are read from the groupDetails property of the group reply.
                groupDetails = JsonHelper.ToObject<List<SWGroupDetail>>(JObject.Parse(
                    WebHelper.Instance.GetServerResult(dicHeader, string.Format(groupDetailUrl, groupInfoID), "GET", 20000))["groupDetails"].ToString());
                return groupDetails;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return groupDetails;

        }

        public bool DismissGroup(string id)
        {
            // Sends the group id in a JSON body through the delete helper and treats HTTP 200 as
            // success; errors show a dialog and give false.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"id\":\"" + id + "\"");
                sbJson.Append("}");
                WebHelper.Instance.DeleteWebString(dismissGroupUrl, sbJson.ToString(), dictionaryHead);
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        public bool AddGroupRandomly(string groupName, List<string> lstClassID, int count)
        {
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                // The body is built by hand, with commas only between class ids. Ids a and b with
                // count 4 give {"groupName":"g","classIds": ["a","b"],"groupDetailCount":4}, and
                // an empty list gives an empty array.
                sbJson.Append("\"groupName\":\"" + groupName + "\"," );
                sbJson.Append("\"classIds\": [" );
                for (int i = 0;i< lstClassID.Count;i++)
                {
                    sbJson.Append("\"" + lstClassID[i] + "\"");
                    if (i != lstClassID.Count - 1)
                    {
                        sbJson.Append(",");
                    }
                }
                sbJson.Append("],");
                sbJson.Append("\"groupDetailCount\":" + count.ToString());
                sbJson.Append("}");
                WebHelper.Instance.SendJsonToServer(addGroupRandomly, sbJson.ToString(), dictionaryHead, 20000);
                // Success is the HTTP status alone; the reply body is not read.
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        public List<SWMajorInfo> GetMajorInfo(string gradeID)
        {
            // The grade id fills majorInfoUrl, and the list (named gradeInfos here) holds majors.
            // An empty list comes back on failure.
            var gradeInfos = new List<SWMajorInfo>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                gradeInfos = JsonHelper.ToObject<List<SWMajorInfo>>(
                    WebHelper.Instance.GetServerResult(dicHeader, string.Format(majorInfoUrl, gradeID), "GET", 20000));
                return gradeInfos;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gradeInfos;

        }
        /// <summary>
        /// 获取班级信息
        /// </summary>
        /// <returns></returns>
        public List<SWClassInfo> GetClassInfo(string gradeID, string majorID)
        {
            var gradeInfos = new List<SWClassInfo>();
            try
            {
                // Without a logged-in user no request is made and the empty list comes back
                // without a dialog. The other list readers instead fail on the ticket read and
                // show an error.
                if (swUserInfo != null)
                {
                    var dicHeader = new Dictionary<string, string>();
                    dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                    gradeInfos = JsonHelper.ToObject<List<SWClassInfo>>(
                        WebHelper.Instance.GetServerResult(dicHeader,
                        string.Format(classInfoUrl, swUserInfo.StrSchoolId, swUserInfo.StrTeacherId, gradeID, majorID), "GET", 20000));

                    return gradeInfos;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gradeInfos;
        }

        public List<SWClassInfo> GetClassInfo()
        {
            // Overload without filters: asks classListUrl for every class of the logged-in
            // teacher.
            var gradeInfos = new List<SWClassInfo>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                gradeInfos = JsonHelper.ToObject<List<SWClassInfo>>(
                    WebHelper.Instance.GetServerResult(dicHeader, classListUrl, "GET", 20000));
                return gradeInfos;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gradeInfos;
        }

        public List<SWStudent> GetStudentInfo(string classID)
        {
            var gradeInfos = new List<SWStudent>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                // Students are read from the studentList property. The class id comes from the
                // argument and the school id from the logged-in user.
                gradeInfos = JsonHelper.ToObject<List<SWStudent>>(
                   JObject.Parse(WebHelper.Instance.GetServerResult(dicHeader,
                   string.Format(studentInfoUrl, classID, swUserInfo.StrSchoolId), "GET", 20000))["studentList"].ToString());
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gradeInfos;
        }

        public List<SWComment> GetCommentInfo()
        {
            // Returns the comment options straight from the converter. Unlike the other list
            // readers it rethrows after the dialog, so callers must handle failures. string.Format
            // with no arguments leaves the address unchanged because it has no slots.
            var comments = new List<SWComment>();
            try
            {
                var dicHeader = new Dictionary<string, string>();
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));

                return JsonHelper.ToObject<List<SWComment>>(
                    WebHelper.Instance.GetServerResult(dicHeader, string.Format(commentInfoUrl), "GET", 20000));

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                throw ex;
            }
        }

        public void SubmitComment(SWSendComment swSendComment)
        {
            try
            {
                var dicHeader = new Dictionary<string, string>();
                // TypeNameHandling.None stops Json.NET from writing $type entries, so the body
                // holds only the comment data.
                var setting = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.None
                };
                var jsonData = JsonConvert.SerializeObject(swSendComment, setting);
                dicHeader.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));
                // The reply and status are not read; only an exception is reported, through a
                // dialog.
                WebHelper.Instance.SendJsonToServer(submitCommentUrl, jsonData, dicHeader, 20000);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        public void SubmitScore(string id, string score)
        {
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", HttpUtility.UrlEncode(swUserInfo.StrTicket));
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"id\":\"" + id + "\"");
                // score is written without quotes, so it must already be a JSON number literal: 95
                // gives ,"score":95.
                sbJson.Append(",\"score\":" + score + "");
                sbJson.Append("}");
                // As in SubmitComment, only exceptions are reported.
                WebHelper.Instance.SendJsonToServer(submitScoreUrl, sbJson.ToString(), dictionaryHead, 20000);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        #endregion

        #region 发送数据统计到服务器端

        /// <summary>
        /// 发送用户登录状态
        /// </summary>
        public void SendLoginState()
        {
        }

        /// <summary>
        /// 发送用户停留时长
        /// </summary>
        /// <param name="second"></param>
        public void SendUseDuration(double second)
        {
        }

        /// <summary>
        /// 发送用户分享状态
        /// </summary>
        public void SendShareState()
        {
        }

        #endregion

        #region 获取用户上传的课件

        public SWCloudFileCollection GetCloudCourseware(string strTicket, string paramParentId = "", int pageNumber = 1, int pageSize = 999)
        {
            try
            {
                // Lists the user's uploaded courseware. The page object is placed in the query as
                // JSON text with quoted numbers, so page 1 of 999 gives
                // ?page={"pageNumber":"1","pageSize":"999"}. A non-blank parent id adds &parentId=
                // to list one folder.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("?page=");
                sbJson.Append("{");
                sbJson.Append("\"pageNumber\":\"" + pageNumber.ToString() + "\"");
                sbJson.Append(",\"pageSize\":\"" + pageSize.ToString() + "\"");
                sbJson.Append("}");
                if (!string.IsNullOrWhiteSpace(paramParentId))
                {
                    sbJson.Append("&parentId=" + paramParentId);
                }

                string result;
                try
                {
                     result = WebHelper.Instance.GetServerJson(cloudCoursewareUrl + sbJson.ToString(), dictionaryHead);
                }
                catch (Exception e)
                {
                    // Shows a network message and rethrows; the outer catch then shows the
                    // exception text too and returns null.
                    ShowMessageBox.Show("网络异常");
                    throw e;
                }
                var response = JsonConvert.DeserializeObject<SWCloudFileCollection>(result);
                // The collection is assigned to a response-message variable, so setting Code
                // through this reference changes the object that is returned.
                SWResponseMessage mesg = response;
                WebReturnResustSetting(ref mesg, WebHelper.Instance.statusCode);
                return response;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SWWebCloudFile> GetPrepareLessons(string strTicket, int pageNumber = 1, int pageSize = 999)
        {
            try
            {
                // Same paged request for prepared lessons, returned as an observable collection
                // ready for binding.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("?page=");
                sbJson.Append("{");
                sbJson.Append("\"pageNumber\":\"" + pageNumber.ToString() + "\"");
                sbJson.Append(",\"pageSize\":\"" + pageSize.ToString() + "\"");
                sbJson.Append("}");
                string result = WebHelper.Instance.GetServerJson(prepareLessonsListUrl + sbJson.ToString(), dictionaryHead);
                var response = JsonConvert.DeserializeObject<SWWebCloudFileCollection>(result);
                SWResponseMessage mesg = response;
                WebReturnResustSetting(ref mesg, WebHelper.Instance.statusCode);
                // If the reply or its file list is null, the collection constructor throws and the
                // catch returns an empty collection after the dialog.
                return new System.Collections.ObjectModel.ObservableCollection<SWWebCloudFile>(response?.LstWebSwCloudFiles);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return new System.Collections.ObjectModel.ObservableCollection<SWWebCloudFile>();
            }
        }

        #endregion

        #region 增加用户上传的课件

        /// <summary>
        /// 增加用户上传的课件
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="coursewareName"></param>
        /// <param name="coursewareSize"></param>
        /// <param name="fileCode">云视频存储唯一标识</param>
        /// <param name="coursewareType"></param>
        /// <param name="paramParentId"></param>
        /// <returns></returns>
        public SWStatusMessage AddCloudCourseware(string strTicket, string coursewareName, long coursewareSize,
            string fileCode, int coursewareType = 0, string paramParentId = "")
        {
            try
            {
                // Registers an uploaded file, optionally under a parent folder. All five values,
                // numbers included, are sent as JSON strings.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"parentId\":\"" + paramParentId + "\",");
                sbJson.Append("\"coursewareName\":\"" + coursewareName + "\", ");
                sbJson.Append("\"coursewareType\":\"" + coursewareType.ToString() + "\",");
                sbJson.Append("\"coursewareSize\":\"" + coursewareSize.ToString() + "\",");
                sbJson.Append("\"fileCode\":\"" + fileCode + "\"");
                sbJson.Append("}");

                string result = WebHelper.Instance.SendJsonToServer(addCloudCoursewareUrl, sbJson.ToString(), dictionaryHead, 20000);
                var ob = Newtonsoft.Json.Linq.JObject.Parse(result);
                string id = ob["id"].ToString();
                string returnedFileCode = ob["fileCode"].ToString();
                // Result reflects the HTTP status, while ID, FileCode and the raw reply are
                // returned whatever the status. A reply missing id or fileCode throws on the
                // lookup above, and the catch then returns Result false.
                var isSuceed = WebHelper.Instance.statusCode == HttpStatusCode.OK;
                return new SWStatusMessage { Result = isSuceed, ID = id, FileCode = returnedFileCode, StrMsg = result };

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return new SWStatusMessage { Result = false, ID = string.Empty, FileCode = string.Empty };
            }
        }

        public bool UpdateCloudCourseware(string ticket, List<string> ids, string coursewareName,
            long coursewareSize = 0, string paramParentId = "", string paramState = "")
        {
            try
            {
                // Sends one object per id, each carrying the same optional changes; a field is
                // left out when its value is empty, zero or blank. Ids 1 and 2 with name n give
                // [{"id":"1","coursewareName":"n"},{"id":"2","coursewareName":"n"}], and an empty
                // id list sends [].
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", ticket);
                var sbJson = new StringBuilder();

                sbJson.Append("[");
                for (int i = 0; i < ids.Count; i++)
                {
                    sbJson.Append("{");
                    sbJson.Append("\"id\":\"" + ids[i] + "\"");
                    // The name test is IsNullOrEmpty, so a name made of spaces is still sent,
                    // while parent id and state use IsNullOrWhiteSpace.
                    if (!string.IsNullOrEmpty(coursewareName))
                    {
                        sbJson.Append(",\"coursewareName\":\"" + coursewareName + "\"");
                    }
                    if (coursewareSize != 0)
                    {
                        sbJson.Append(",\"coursewareSize\":\"" + coursewareSize.ToString() + "\"");
                    }
                    if (!string.IsNullOrWhiteSpace(paramParentId))
                    {
                        sbJson.Append(",\"parentId\":\"" + paramParentId + "\"");
                    }
                    if (!string.IsNullOrWhiteSpace(paramState))
                    {
                        sbJson.Append(",\"state\":\"" + paramState + "\"");
                    }
                    // A closing brace with a comma follows every object except the last, which
                    // keeps the array valid JSON.
                    if (i + 1 < ids.Count)
                    {
                        sbJson.Append("},");
                    }
                    else
                    {
                        sbJson.Append("}");
                    }
                }
                sbJson.Append("]");

                WebHelper.Instance.SendJsonToServer(renameUrl, sbJson.ToString(), dictionaryHead, 20000);
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        public bool UpdateWebCloudCourseware(string ticket, string ids, string coursewareName)
        {
            try
            {
                // Renames one prepared lesson. ids is written as a single string value, so it
                // carries one id, and the new name goes under fileName.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", ticket);

                WebHelper.Instance.SendJsonToServer(renamepreparelessonsUrl, "{" +
                    "\"id\":\"" + ids + "\"," +
                    "\"fileName\":\"" + coursewareName + "\"" +
                    "}", dictionaryHead, 20000);
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 删除课件
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="strIds">第一个参数：课件ID，第二个参数：课件类型，0云视频，1云备课</param>
        /// <returns></returns>
        public bool DeleteFile(string strTicket, List<KeyValuePair<string, int>> strIds)
        {
            try
            {
                // Each pair becomes an object with the type quoted; for example the pair (a, 0)
                // gives {"id":"a","coursewareType":"0"}. The array goes out through the delete
                // helper, and HTTP 200 counts as success.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("[");
                for (int i = 0; i < strIds.Count; i++)
                {
                    sbJson.Append("{");
                    sbJson.Append("\"id\":\"" + strIds[i].Key + "\"");
                    sbJson.Append(string.Format(",\"coursewareType\":\"{0}\"", strIds[i].Value));
                    if (i + 1 < strIds.Count)
                    {
                        sbJson.Append("},");
                    }
                    else
                    {
                        sbJson.Append("}");
                    }
                }
                sbJson.Append("]");
                WebHelper.Instance.DeleteWebString(deleteFileUrl, sbJson.ToString(), dictionaryHead);
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        public bool DeleteWebFile(string strTicket, List<string> strIds)
        {
            try
            {
                // Prepared lessons are deleted by posting a body such as {"ids":["a","b"]}; an
                // empty list sends {"ids":[]}.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("{\"ids\":[");
                for (int i = 0; i < strIds.Count; i++)
                {
                    // Each id opens with a quote. The closing quote carries a trailing comma
                    // except after the last id.
                    sbJson.Append("\"");
                    sbJson.Append(strIds[i]);
                    if (i + 1 < strIds.Count)
                    {
                        sbJson.Append("\",");
                    }
                    else
                    {
                        sbJson.Append("\"");
                    }
                }
                sbJson.Append("]}");
                WebHelper.Instance.SendJsonToServer(deleteLessonUrl, sbJson.ToString(), dictionaryHead, 20000);
                return WebHelper.Instance.statusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return false;
            }
        }

        #endregion

        #region 注册

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="strArrayInfo"></param>
        /// <returns></returns>
        public SWResponseMessage RegisterUser(string[] strArrayInfo)
        {
            try
            {
                // Registers a teacher from a 17-item array. Fewer items return null before any
                // request, and a failed connection check returns a network message.
                if (!IsNetworkConnected)
                {
                    return new SWResponseMessage { Msg = "网络异常" };
                }
                if (strArrayInfo.Length < 17)
                {
                    return null;
                }

                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("sid", StrSid);

                // Indexes map to fields in a fixed order: 0 to 7 hold region, province, city and
                // area ids and names, 8 and 9 the school, 10 and 11 user name and password, 12 and
                // 13 phone and code, 14 and 15 the phase, 16 the school code. The password at 11
                // is sent without the Getmd5 loop used by Login.
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"regionId\":\"" + strArrayInfo[0] + "\",");
                sbJson.Append("\"regionName\":\"" + strArrayInfo[1] + "\",");
                sbJson.Append("\"provinceId\":\"" + strArrayInfo[2] + "\",");
                sbJson.Append("\"provinceName\":\"" + strArrayInfo[3] + "\",");
                sbJson.Append("\"cityId\":\"" + strArrayInfo[4] + "\",");
                sbJson.Append("\"cityName\":\"" + strArrayInfo[5] + "\",");
                sbJson.Append("\"areaId\":\"" + strArrayInfo[6] + "\",");
                sbJson.Append("\"areaName\":\"" + strArrayInfo[7] + "\",");
                sbJson.Append("\"schoolId\":\"" + strArrayInfo[8] + "\",");
                sbJson.Append("\"schoolName\":\"" + strArrayInfo[9] + "\",");
                sbJson.Append("\"userName\":\"" + strArrayInfo[10] + "\",");
                sbJson.Append("\"password\":\"" + strArrayInfo[11] + "\",");
                sbJson.Append("\"phone\":\"" + strArrayInfo[12] + "\",");
                sbJson.Append("\"phoneCode\":\"" + strArrayInfo[13] + "\",");
                sbJson.Append("\"phaseId\":\"" + strArrayInfo[14] + "\",");
                sbJson.Append("\"phaseName\":\"" + strArrayInfo[15] + "\",");
                sbJson.Append("\"schoolCode\":\"" + strArrayInfo[16] + "\"");
                sbJson.Append("}");
                string result;
                // A blank school code selects the approval registration endpoint and a filled one
                // selects the school-code endpoint; the body is the same either way.
                if (String.IsNullOrWhiteSpace(strArrayInfo[16]))
                {
                    result = WebHelper.Instance.AsyncSendJsonToServer(registerUrl, sbJson.ToString(), dictionaryHead);
                }
                else
                {
                    result = WebHelper.Instance.AsyncSendJsonToServer(registerTeacherUserSchoolCode, sbJson.ToString(), dictionaryHead);
                }
                var resMessage = JsonConvert.DeserializeObject<SWResponseMessage>(result);
                this.WebReturnResustSetting(ref resMessage, WebHelper.Instance.statusCode);
                return resMessage;
            }
            catch (Exception)
            {
                // Any exception becomes 注册失败, so network and parsing failures look the same to the
                // caller.
                return new SWResponseMessage { Msg = "注册失败" };
            }
        }

        #endregion

        #region 获取地区信息
        /// <summary>
        /// 获取地区信息
        /// </summary>
        /// <returns></returns>
        public SWRegionInfo GetRegionInfo()
        {
            try
            {
                // The endpoint returns a bare array, so it is wrapped as {"childrenList": ...}
                // before conversion and SWRegionInfo receives it as its children. A null reply
                // makes the wrapped text invalid JSON, and any failure returns null.
                var swRegionInfo = JsonConvert.DeserializeObject<SWRegionInfo>("{\"childrenList\":"
                    + WebHelper.Instance.GetServerJson(allRegionInfoUrl, null, 6000) + "}");
                return swRegionInfo;
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        ///  获取省市区下面的学校
        /// </summary>
        /// <param name="strAreaId"></param>
        /// <returns></returns>
        public SWSchoolByAreaCollection GetAllSchoolByArea(string strAreaId)
        {
            try
            {
                // The schools of one area are wrapped the same way; the area id is appended to the
                // query as given.
                var swSchoolByArea = JsonConvert.DeserializeObject<SWSchoolByAreaCollection>("{\"childrenList\":"
                    + WebHelper.Instance.GetServerJson(schoolByAreaUrl + "?areaId=" + strAreaId, null, 6000) + "}");
                return swSchoolByArea;
            }
            catch (Exception)
            {

                return null;
            }
        }

        #endregion

        #region 获取用户备课课件分享

        /// <summary>
        /// 获取用户备课课件分享
        /// </summary>
        /// <param name="strTicket">用户登录唯一字符串</param>
        /// <param name="paramId">文件的ID</param>
        /// <returns></returns>
        public ObservableCollection<SWCloudCoursewareGroupViewModel> GetCloudCoursewareGroup(string strTicket, string paramId)
        {
            try
            {
                // Returns a one-item collection with the group for the courseware id when the
                // status is 200. Any other status or an exception gives null.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("?id=");
                sbJson.Append(paramId);

                string result = WebHelper.Instance.GetServerJson(getCoursewareGroup + sbJson.ToString(), dictionaryHead);
                if (WebHelper.Instance.statusCode == HttpStatusCode.OK)
                {
                    var response = new ObservableCollection<SWCloudCoursewareGroupViewModel>();
                    response.Add(JsonConvert.DeserializeObject<SWCloudCoursewareGroupViewModel>(result));
                    return response;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region 获取主题库列表

        public SWCloudThemeCollection GetThemeList(string strTicket, int pageNumber = 1, int pageSize = 40)
        {
            try
            {
                // Paged theme request using the same JSON-in-query page object as
                // GetCloudCourseware, with 40 per page by default; errors show a dialog and give
                // null.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                sbJson.Append("?page=");
                sbJson.Append("{");
                sbJson.Append("\"pageNumber\":\"" + pageNumber.ToString() + "\", ");
                sbJson.Append("\"pageSize\":\"" + pageSize.ToString() + "\"");
                sbJson.Append("}");

                string result = WebHelper.Instance.GetServerJson(getThemeList + sbJson.ToString(), dictionaryHead);
                var cloudThemeCollection = JsonConvert.DeserializeObject<SWCloudThemeCollection>(result);
                SWResponseMessage mesg = cloudThemeCollection;
                WebReturnResustSetting(ref mesg, WebHelper.Instance.statusCode);
                return cloudThemeCollection;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        #endregion

        #region 获取游戏列表

        /// <summary>
        /// 获取游戏列表
        /// </summary>
        /// <param name="gameType">游戏类型</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns></returns>
        public List<SWGameListModel> GetGameList(SWGameType gameType, int pageNumber = 1, int pageSize = 40)
        {
            try
            {
                // The header dictionary stays empty, so the game list is requested without a
                // ticket. Here the page numbers are bare numbers: page 1 of 40 for a type whose
                // ToInt32 is 2 gives ?page={"pageNumber":1,"pageSize":40}&type=2.
                var dictionaryHead = new Dictionary<string, string>();
                var sbJson = new StringBuilder();
                sbJson.Append(GameListUrl);
                sbJson.Append("?page={");
                sbJson.Append("\"pageNumber\":");
                sbJson.Append(pageNumber);
                sbJson.Append(",\"pageSize\":");
                sbJson.Append(pageSize);
                sbJson.Append("}&type=");
                sbJson.Append(gameType.ToInt32());
                string result = WebHelper.Instance.GetServerResult(
                    dictionaryHead, sbJson.ToString(), "GET", 20000);
                var cloudGameCollection =
                    JsonConvert.DeserializeObject<SWGameListModelCollection>(result);
                // A null collection is turned into an exception, so the catch shows 获取游戏列表失败 and
                // returns null.
                if (cloudGameCollection == null)
                {
                    throw new Exception("获取游戏列表失败");
                }
                return cloudGameCollection.LstSWCloudGame;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        #endregion


        #region 共享课件

        public SWStatusMessage ShareCourseware(string strTicket, string paramCoursewareName, string paramPhone, string paramFileCode,
            long paramCoursewareSize)
        {
            try
            {
                // Shares one courseware with the account behind the given phone.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);
                var sbJson = new StringBuilder();
                // The braces are passed as arguments 4 and 5 because a literal brace in a format
                // string would have to be doubled. Size is unquoted, so name m, phone p, code c
                // and size 10 give
                // {"coursewareName":"m","phone":"p","fileCode":"c","coursewareSize":10}.
                sbJson.AppendFormat(
                    "{4}\"coursewareName\":\"{0}\",\"phone\":\"{1}\",\"fileCode\":\"{2}\",\"coursewareSize\":{3}{5}",
                    paramCoursewareName, paramPhone, paramFileCode, paramCoursewareSize, '{', '}');

                string result = WebHelper.Instance.AsyncSendJsonToServer(shareCourseware, sbJson.ToString(), dictionaryHead, 6);
                // A 200 status gives IntStatus 0 without reading the reply. Otherwise the reply is
                // read as a status message for its details and marked -1, and any exception,
                // including a reply that will not parse, also gives -1.
                if (WebHelper.Instance.statusCode == HttpStatusCode.OK)
                {
                    return new SWStatusMessage() { IntStatus = 0 };
                }
                else
                {
                    var res = JsonConvert.DeserializeObject<SWStatusMessage>(result);
                    res.IntStatus = -1;
                    return res;
                }

            }
            catch (Exception)
            {
                return new SWStatusMessage() { IntStatus = -1 };
            }
        }

        #endregion

        #region 古诗宝典详情

        public string GetPoetryDetail(string strTicket, string paramId)
        {
            // The ticket travels twice: strTicket in the header, and the logged-in user's ticket
            // after token= in the address, so a user must be logged in even though a ticket is
            // passed. Any failure returns an empty string without a message.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                return WebHelper.Instance.GetServerResult(dictionaryHead, string.Format(poetryDetailUrl, paramId) + swUserInfo.StrTicket, "get", 20000);

            }
            catch (Exception ex)
            {
            }
            return "";
        }

        public string GetPoetryAuthorDetail(string strTicket, string paramId)
        {
            // Same double-ticket request for the poet's details; any failure returns an empty
            // string.
            try
            {
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                return WebHelper.Instance.GetServerResult(dictionaryHead, string.Format(poetryAuthorDetailUrl, paramId) + swUserInfo.StrTicket, "get", 20000);

            }
            catch (Exception ex)
            {
            }
            return "";
        }

        #endregion

        #region 找回用户密码

        /// <summary>
        /// 找回用户密码
        /// </summary>
        /// <param name="strArrayPhone"></param>
        /// <param name="strArrayEmail"></param>
        /// <returns></returns>
        public SWResponseMessage RetrieveUserPassword(string[] strArrayPhone, string[] strArrayEmail = null)
        {
            try
            {
                // Resets the password by phone when strArrayPhone has at least three items (phone,
                // code, new password), otherwise by email when strArrayEmail does (email, code,
                // new password). With neither it returns null.
                if (!IsNetworkConnected)
                {
                    return new SWResponseMessage { Msg = "网络异常" };
                }
                var sb = new StringBuilder();
                var strUrl = string.Empty;
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("sid", StrSid);
                if (strArrayPhone != null && strArrayPhone.Length > 2)
                {
                    string strPassword = strArrayPhone[2];
                    // The new password goes through the same 10000-round Getmd5 loop as Login, so
                    // it is sent in the same hashed form.
                    for (int i = 0; i < 10000; i++)
                    {
                        strPassword = EncryptionHelper.Getmd5(strPassword);
                    }
                    sb.Append("{");
                    sb.Append("\"phone\":\"" + strArrayPhone[0] + "\", ");
                    sb.Append("\"phoneCode\":\"" + strArrayPhone[1] + "\",");
                    sb.Append("\"newPassword\":\"" + strPassword + "\"");
                    sb.Append("}");
                    strUrl = retrieveUserPasswordByPhoneUrl;
                }
                else if (strArrayEmail != null && strArrayEmail.Length > 2)
                {

                    string strPassword = strArrayEmail[2];
                    for (int i = 0; i < 10000; i++)
                    {
                        strPassword = EncryptionHelper.Getmd5(strPassword);
                    }
                    sb.Append("{");
                    sb.Append("\"email\":\"" + strArrayEmail[0] + "\", ");
                    sb.Append("\"emailCode\":\"" + strArrayEmail[1] + "\",");
                    sb.Append("\"newPassword\":\"" + strPassword + "\"");
                    sb.Append("}");
                    strUrl = retrieveUserPasswordByEmailUrl;
                }
                else
                {
                    return null;
                }
                var resMessage =
                    JsonConvert.DeserializeObject<SWResponseMessage>(WebHelper.Instance.AsyncSendJsonToServer(strUrl, sb.ToString(), dictionaryHead));
                this.WebReturnResustSetting(ref resMessage, WebHelper.Instance.statusCode);
                return resMessage;
            }
            catch (Exception)
            {
                // Any exception, from the network or from parsing, gives this one message.
                return new SWResponseMessage { Msg = "找回密码失败" };
            }
        }
        #endregion

        #region 获取使用说明页面url
        /// <summary>
        /// 获取使用说明页面url
        /// </summary>
        /// <returns></returns>
        public string GetInstructionsUrl()
        {
            // Fixed address that does not follow cloudDomain, so neither the registry override nor
            // the debugger switch in InitUrl changes it.
            return "http://www.teaching-cloud.example:8890/edu/#/user-guide";
        }
        #endregion

        #region 拼接资源中心url地址
        /// <summary>
        /// 拼接资源中心url地址
        /// </summary>
        /// <returns></returns>
        public string GetResourceCenterUrl()
        {
            // Needs a logged-in user; with SwUserInfo null this line throws
            // NullReferenceException.
            return this.resourceCenterUrl + SwUserInfo.StrTicket;
        }
        #endregion

        #region 拼接作业对比url地址
        /// <summary>
        /// 拼接作业对比url地址
        /// </summary>
        /// <returns></returns>
        public string GetHomeworkCompareUrl()
        {
            // Like GetResourceCenterUrl, this needs a logged-in user and throws without one.
            return this.homeworkCompareUrl + SwUserInfo.StrTicket;
        }
        #endregion

        #region 获取PPT云课件

        public string GetPPTFileUrl(string apiUrl)
        {
            // Fetches the given address with the user's ticket and returns the raw reply. There is
            // no catch, so failures and a missing user reach the caller.
            var dicHeaders = new Dictionary<string, string>();
            dicHeaders.Add("ticket", HttpUtility.UrlEncode(this.swUserInfo.StrTicket));
            return WebHelper.Instance.GetServerResult(dicHeaders, apiUrl, "GET", 20000);
        }

        public string DownloadPptFile(string url)
        {
            try
            {
                var uri = new Uri(url);
                var fileName = Path.GetFileName(uri.LocalPath);
                var localFilePath = Path.Combine(GlobalVariables.SWAppPath.TempPPTPath, fileName);
                WebClient clinet = new WebClient();
                clinet.DownloadFile(url, localFilePath);
                return localFilePath;
            }
            catch (Exception ex)
            {
                // The dialog is marshalled to the UI thread, so this method can also run on a
                // background thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                });
            }
            return null;
        }

        public async Task<string> AsyncDonwload(string url)
        {
            try
            {
                // Same download into the temp files folder. The method contains no await, so the
                // download runs synchronously on the calling thread and the returned task is
                // already complete.
                var uri = new Uri(url);
                var fileName = Path.GetFileName(uri.LocalPath);
                var localFilePath = Path.Combine(GlobalVariables.SWAppPath.TempFilesPath, fileName);
                WebClient clinet = new WebClient();
                clinet.DownloadFile(url, localFilePath);
                return localFilePath;
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                });
            }
            return null;
        }

        #endregion

        #region 课堂录课

        public void SentRecordedDataToServer(string localFolderPath, string aliYunDir, string ticket, string taskName)
        {
            // Sends the details of a finished recording. The folder must exist and hold an .mp4
            // file. The request itself runs on a background task, so the method returns before the
            // server answers.
            if (!Directory.Exists(localFolderPath))
            {
                return;
            }
            var files = Directory.GetFiles(localFolderPath);
            if (files.Length == 0)
            {
                return;
            }
            string img = "", video = null;
            // When several .png or .mp4 files are present, the last one returned by the directory
            // listing wins.
            foreach (var item in files)
            {
                var extension = IOHelper.Instance.GetExtension(item);
                var fileName = IOHelper.Instance.GetFileName(item);
                if (extension == ".png")
                {
                    img = fileName;
                }
                else if (extension == ".mp4")
                {
                    video = fileName;
                }
            }
            // Without a video nothing is sent; a missing cover image leaves coverPic as an empty
            // string.
            if (string.IsNullOrEmpty(video))
            {
                return;
            }
            // The duration comes from the time range in the task name and is 0 when that cannot be
            // read.
            int timeSpan = GetTimspanByTaskName(taskName);
            var fileSize = IOHelper.Instance.GetFileSize(Path.Combine(localFolderPath, video));

            // Describes the video: its file name is used as both fid and fileName, the size is
            // sent as a string, and dir is the remote folder passed in.
            JObject jobj = new JObject(
            new JProperty("fid", video),
            new JProperty("fileName", video),
            new JProperty("size", fileSize.ToString()),
            new JProperty("dir", aliYunDir)
            );

            // Final body, for example {"time_span":16,"title":"口算
            // 11:08:12.000-11:08:28.000","coverPic":"c.png","video_file":{...}}.
            JObject jObject = new JObject(
                        new JProperty("time_span", timeSpan),
                        new JProperty("title", taskName),
                        new JProperty("coverPic", img),
                         new JProperty("video_file", jobj)
                        );
            // Errors inside the task are caught there and shown through the dispatcher, because
            // the task runs off the UI thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var dictionaryHead = new Dictionary<string, string>();
                    dictionaryHead.Add("ticket", ticket);
                    WebHelper.Instance.SendJsonToServer(uploadRecorderUrl, jObject.ToString(), dictionaryHead, 20000);
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ShowMessageBox.ShowError(ex.Message, ex);
                    });
                }
            });
            // Recorded as soon as the upload is started, before it completes or fails.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.提交录课, Instance.SwUserInfo?.StrPhone, Instance.SwUserInfo?.GradeNames, Instance.SwUserInfo?.SubjectNames);
        }

        /// <summary>
        /// Splits the name on the space, then the time part on the hyphen, and subtracts the two
        /// parsed times: 口算 11:08:12.000-11:08:28.000 gives 16 seconds. Any shape other than
        /// exactly one space and one hyphen in the time part returns 0.
        /// </summary>
        private int GetTimspanByTaskName(string taskName)
        {
            //taskName 格式：口算 11:08:12.000-11:08:28.000
            if (!taskName.Contains(" ") || !taskName.Contains("-"))
            {
                return 0;
            }
            // The name must split into exactly two parts on spaces. A title containing its own
            // space makes nameParts.Length greater than 2 and the result 0.
            var nameParts = taskName.Split(' ');
            if (nameParts.Length != 2)
            {
                return 0;
            }
            var time = nameParts[1].Split('-');
            if (time.Length != 2)
            {
                return 0;
            }
            // Both times parse onto today's date, so a range across midnight such as
            // 23:59:50-00:00:10 gives -86380.
            if (!DateTime.TryParse(time[0], out DateTime start) || !DateTime.TryParse(time[1], out DateTime end))
            {
                return 0;
            }
            return (end - start).TotalSeconds.ToInt32();
        }
        public string GenerateUniqeObjectName()
        {
            // Returns a new GUID string on every call, in the standard 36-character hyphenated
            // form.
            return Guid.NewGuid().ToString();
        }
        #endregion
        #region 用户登录之后接口
        /// <summary>
        /// 获取所有学科库
        /// </summary>
        /// <param name="strTicket"></param>
        /// <returns></returns>
        public List<SWSubject> GetSubjectList(string strTicket)
        {
            try
            {
                // Returns the teacher's subjects, converted from a bare JSON array; errors show a
                // dialog and give null.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                string result = WebHelper.Instance.GetServerJson(getSubjectListUrl, dictionaryHead, 6000);
                return JsonConvert.DeserializeObject<List<SWSubject>>(result);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// 获取所有年级库
        /// </summary>
        /// <param name="strTicket"></param>
        /// <returns></returns>
        public List<SWGradeInfo> GetGrade(string strTicket)
        {
            try
            {
                // Teaching grades for the ticket. GetUserGradeList stores this result on the user
                // even when it is null.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                string result = WebHelper.Instance.GetServerJson(getGradeUrl, dictionaryHead, 6000);
                return JsonConvert.DeserializeObject<List<SWGradeInfo>>(result);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///  获取用户考评库
        /// </summary>
        /// <param name="strTicket"></param>
        /// <returns></returns>
        public List<SWUserAssessment> GetUserAssessmentList(string strTicket)
        {
            try
            {
                // Returns the teacher's assessment list; each entry's icon path is later turned
                // into a local file by GetAssessmentLogoLocationPath.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                string result = WebHelper.Instance.GetServerJson(getUserAssessmentUrl, dictionaryHead, 6000);
                return JsonConvert.DeserializeObject<List<SWUserAssessment>>(result);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// 获取用户基本信息
        /// </summary>
        /// <param name="strTicket"></param>
        /// <returns></returns>
        public SWUserInfo GetUserInfo(string strTicket)
        {
            try
            {
                // Same request as GetUserInfoByTicket; the two differ only in failure handling,
                // and this one shows a dialog.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                string result = WebHelper.Instance.GetServerJson(getUserInfoUrl, dictionaryHead, 6000);
                return JsonConvert.DeserializeObject<SWUserInfo>(result);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// 通过ticket获取用户基本信息
        /// </summary>
        /// <param name="strTicket"></param>
        /// <returns></returns>
        public SWUserInfo GetUserInfoByTicket(string strTicket)
        {
            try
            {
                // Failures are only logged; InitialUserInfoByTicket then reports 登录失败 itself.
                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", strTicket);

                string result = WebHelper.Instance.GetServerJson(getUserInfoUrl, dictionaryHead, 6000);
                return JsonConvert.DeserializeObject<SWUserInfo>(result);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "CloudCenter", "GetUserInfoByTicket", ex);
                return null;
            }
        }

        /// <summary>
        ///  获取考评Logo本地存储路径  
        /// </summary>
        /// <param name="assement"></param>
        /// <returns></returns>
        public string GetAssessmentLogoLocationPath(SWUserAssessment assement)
        {
            try
            {
                // Caches each logo under AssessmentLogo/ plus the user's IntId in the user
                // documents folder, creating that folder on first use. A logged-in user is
                // required.
                string strAssessMentLogoSavePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.DocumentUserPath, "AssessmentLogo/" + Instance.SwUserInfo.IntId.ToString());
                if (!IOHelper.Instance.ExistsDir(strAssessMentLogoSavePath))
                {
                    IOHelper.Instance.CreateDir(strAssessMentLogoSavePath);
                }
                // Path.GetFileName keeps only the part after the last slash, so an assessment
                // named a/b is stored as b.png, and two names that end the same share one file.
                string logoFileName = Path.GetFileName(assement.StrAssessmentName + ".png");
                string savePath = IOHelper.Instance.CombinePath(strAssessMentLogoSavePath, logoFileName);
                // An existing file is returned as it is, without checking whether the remote icon
                // has changed.
                if (IOHelper.Instance.ExistsFile(savePath))
                {
                    return savePath;
                }
                // The icon path is appended to the fixed image prefix. If the download throws, the
                // catch shows the error and returns an empty string.
                WebHelper.Instance.GetServerFileToLocation(AliyunUrl + assement.StrAssessmentIconUrl, savePath);
                return savePath;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return "";
            }
        }

        public ObservableCollection<string> GetAllSubject()
        {
            // Fixed list of 11 subject names in display order; nothing is fetched.
            ObservableCollection<string> lst = new ObservableCollection<string>();
            lst.Add("语文");
            lst.Add("数学");
            lst.Add("英语");
            lst.Add("化学");
            lst.Add("物理");
            lst.Add("生物");
            lst.Add("政治");
            lst.Add("历史");
            lst.Add("地理");
            lst.Add("音乐");
            lst.Add("美术");
            return lst;
        }

        /// <summary>
        /// 获取当前自定义工具栏设置
        /// </summary>
        /// <returns></returns>
        public SWToolBar GetCurrentToolBar()
        {
            try
            {
                // Logged out, the settings come from three local files: the subject defaults to 语文
                // when its file is missing, and each tool string stays unset when its file is
                // missing. Logged in, they come from the personal settings endpoint.
                SWToolBar toolSettingViewModel = null;
                if (!Instance.LoginStatus)
                {
                    toolSettingViewModel = new SWToolBar();
                    if (IOHelper.Instance.ExistsFile(GlobalVariables.SWAppPath.DocumentCurrentSubject))
                    {
                        toolSettingViewModel.StrSubjectName = IOHelper.Instance.Read(GlobalVariables.SWAppPath.DocumentCurrentSubject);
                    }
                    else
                    {
                        toolSettingViewModel.StrSubjectName = "语文";
                    }
                    if (IOHelper.Instance.ExistsFile(GlobalVariables.SWAppPath.DocumentPrepareCustomizeToolBar))
                    {
                        toolSettingViewModel.StrPrepareTool = IOHelper.Instance.Read(GlobalVariables.SWAppPath.DocumentPrepareCustomizeToolBar);
                    }
                    if (IOHelper.Instance.ExistsFile(GlobalVariables.SWAppPath.DocumentTeachingCustomizeToolBar))
                    {
                        toolSettingViewModel.StrTeachingTool = IOHelper.Instance.Read(GlobalVariables.SWAppPath.DocumentTeachingCustomizeToolBar);
                    }
                }
                else
                {
                    var dictionaryHead = new Dictionary<string, string>();
                    dictionaryHead.Add("ticket", Instance.SwUserInfo.StrTicket);
                    toolSettingViewModel = JsonConvert.DeserializeObject<SWToolBar>(
                        WebHelper.Instance.GetServerJson(getPersonalUrl, dictionaryHead, 6000));
                }
                // The chosen subject is also published to StaticSession. A null reply from the
                // server makes this line throw, so the method returns null after the dialog.
                StaticSession.CurrentSelSubjectName = toolSettingViewModel.StrSubjectName;
                return toolSettingViewModel;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// 保存用户设置的默认学科
        /// </summary>
        /// <param name="subjectName"></param>
        public void SaveCurrentSubject(string subjectName)
        {
            try
            {
                // Logged out, the subject is written to the local file and the method ends; logged
                // in, it is posted to the personal settings endpoint instead.
                if (!Instance.LoginStatus)
                {
                    IOHelper.Instance.WriteOrCreate(GlobalVariables.SWAppPath.DocumentCurrentSubject, subjectName);
                    return;
                }
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"subjectName\":\"" + subjectName + "\"");
                sbJson.Append("}");


                var dictionaryHead = new Dictionary<string, string>();
                dictionaryHead.Add("ticket", this.SwUserInfo.StrTicket);
                // The post runs on a started task that nothing waits on, so exceptions inside it
                // never reach the catch below and the method returns before the server answers.
                Task saveCurrentSubject = new Task(() =>
                {
                    WebHelper.Instance.SendJsonToServer(setPersonalUrl, sbJson.ToString(), dictionaryHead, 20000);
                });
                saveCurrentSubject.Start();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 保存用户操作学科
        /// </summary>
        /// <param name="subjectName"></param>
        public void SaveCurrentSubjectCache(string subjectName)
        {
            try
            {
                // Only the local file is written, and only when logged out; for a logged-in user
                // the call does nothing.
                if (!Instance.LoginStatus)
                {
                    IOHelper.Instance.WriteOrCreate(GlobalVariables.SWAppPath.DocumentCurrentSubject, subjectName);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 保存备课工具栏
        /// </summary>
        /// <param name="doc"></param>
        public void SavePrepareToolBar(XDocument doc)
        {
            try
            {
                // Flattens the XML so it fits inside a JSON string: double quotes become single
                // quotes and CRLF pairs are removed, so <t a="1"/> is sent as <t a='1'/>.
                var strDoc = doc.ToString().Replace("\"", "'").Replace("\r\n", "");
                if (!string.IsNullOrEmpty(strDoc))
                {
                    // The in-memory toolbar is updated first, whether or not the save below
                    // succeeds.
                    Instance.CurrentSubjectToolBar.StrPrepareTool = strDoc;
                    // Logged out, the text goes to the local prepare-toolbar file and nothing is
                    // sent.
                    if (!Instance.LoginStatus)
                    {
                        IOHelper.Instance.WriteOrCreate(GlobalVariables.SWAppPath.DocumentPrepareCustomizeToolBar, strDoc);
                        return;
                    }
                    var sbJson = new StringBuilder();
                    sbJson.Append("{");
                    sbJson.Append("\"prepareTool\":\"" + strDoc + "\"");
                    sbJson.Append("}");


                    var dictionaryHead = new Dictionary<string, string>();
                    dictionaryHead.Add("ticket", this.SwUserInfo.StrTicket);
                    // Posted without waiting, as in SaveCurrentSubject.
                    Task saveCurrentSubject = new Task(() =>
                    {
                        WebHelper.Instance.SendJsonToServer(setPersonalUrl, sbJson.ToString(), dictionaryHead, 20000);
                    });
                    saveCurrentSubject.Start();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 保存教学工具栏
        /// </summary>
        /// <param name="doc"></param>
        public void SaveTeachingToolBar(XDocument doc)
        {
            try
            {
                // Same flow as SavePrepareToolBar for the teaching toolbar, using the teachingTool
                // key and its own local file.
                var strDoc = doc.ToString().Replace("\"", "'").Replace("\r\n", "");
                if (!string.IsNullOrEmpty(strDoc))
                {
                    Instance.CurrentSubjectToolBar.StrTeachingTool = strDoc;
                    if (!Instance.LoginStatus)
                    {
                        IOHelper.Instance.WriteOrCreate(GlobalVariables.SWAppPath.DocumentTeachingCustomizeToolBar, strDoc);
                        return;
                    }
                    var sbJson = new StringBuilder();
                    sbJson.Append("{");
                    sbJson.Append("\"teachingTool\":\"" + strDoc + "\"");
                    sbJson.Append("}");


                    var dictionaryHead = new Dictionary<string, string>();
                    dictionaryHead.Add("ticket", this.SwUserInfo.StrTicket);
                    Task saveCurrentSubject = new Task(() =>
                    {
                        WebHelper.Instance.SendJsonToServer(setPersonalUrl, sbJson.ToString(), dictionaryHead, 20000);
                    });
                    saveCurrentSubject.Start();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 服务器返回数据判断
        /// </summary>
        /// <param name="responseMessage"></param>
        /// <param name="httpStatusCode"></param>
        private void WebReturnResustSetting(ref SWResponseMessage responseMessage,
            HttpStatusCode httpStatusCode = HttpStatusCode.OK)
        {
            // Maps the HTTP status onto Code: OK sets 200, InternalServerError sets 500 with the
            // message 服务器异常, and any other status keeps the Code from the server body. A null
            // message is replaced by a new one through the ref parameter, so callers see the
            // result only through their own variable.
            if (responseMessage == null)
            {
                responseMessage = new SWResponseMessage();
            }
            if (httpStatusCode == HttpStatusCode.OK)
            {
                responseMessage.Code = 200;
            }
            else if (httpStatusCode == HttpStatusCode.InternalServerError)
            {
                responseMessage.Code = 500;
                responseMessage.Msg = "服务器异常";
            }
        }

        /// <summary>
        /// 获取角色
        /// </summary>
        public void GetUserGradeList()
        {
            // Loads the teaching grades on a background task and stores them on the current user,
            // returning at once when there is none. The task is not awaited, so GradeInfoList
            // fills in later and is set to null if GetGrade fails.
            if (Instance.SwUserInfo == null)
            {
                return;
            }
            Task task = new TaskFactory().StartNew(() =>
            {
                var lstData = Instance.GetGrade(Instance.SwUserInfo.StrTicket);
                Instance.SwUserInfo.GradeInfoList = lstData;
            });
        }
        #endregion
        #region 获取微信状态
        public string GetRandomCode()
        {
            string resultString = null;
            try
            {
                // Splitting on double quotes and taking the second-to-last piece pulls out the
                // last quoted value. "abc" splits into three pieces and gives abc; {"code":"abc"}
                // splits into five and also gives abc.
                resultString = WebHelper.Instance.GetServerJson(getRandomCode, null, 6000);
                string[] newString = resultString.Split('\"');
                int Codelength = newString.Length - 2;
                resultString = newString[Codelength].ToString();
            }
            catch (WebException ex)
            {
                // Web errors are only logged; resultString is then still null when the request
                // itself failed.
                LogManager.WriteErrorLog("unknow window", "CloudCenter", "GetRandomCode", ex);
            }
            catch (Exception ex)
            {
                resultString = null;
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultString;
        }
        /// <summary>
        /// Polls the WeChat login state for a code sent both as a header and in the JSON body.
        /// Returns a single space while the state is not 1, the last quoted value of the reply once
        /// it is, an empty string after a logged web error, and null after any other error.
        /// </summary>
        public string GetWeChatLoginState(string code)
        {
            string resultString = "";
            string stateCode = "";
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("code", code);
            try
            {
                var sbJson = new StringBuilder();
                sbJson.Append("{");
                sbJson.Append("\"code\":\"" + code + "\"");
                sbJson.Append("}");
                resultString = WebHelper.Instance.SendJsonToServer(getWeChatLoginState, sbJson.ToString(), dictionaryHead, 20000);
                //状态码区分
                string[] loginString = resultString.Split('\"');
                int Codelength = loginString.Length - 2;
                // The state is the quoted token two places after "state":
                // {"state":"1","ticket":"T"} has state at index 1 and 1 at index 3, and the
                // second-to-last piece T is returned. A state written as a bare number is not at
                // that position and reads as not 1.
                for (int i = 0; i < loginString.Length; i++)
                {
                    if (loginString[i] == "state")
                    {
                        stateCode = loginString[i + 2];
                        break;
                    }
                }
                // Any state other than the string 1 returns a single space, which callers can tell
                // apart from null and from an empty string.
                if (("1" != stateCode))
                {
                    resultString = " ";
                    return resultString;
                }
                else
                {
                    resultString = loginString[Codelength].ToString();
                }
            }
            catch (WebException ex)
            {
                LogManager.WriteErrorLog("unknow window", "CloudCenter", "GetWeChatLoginState", ex);
            }
            catch (Exception ex)
            {
                resultString = null;
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultString;
        }
        #endregion

        #region 注册相关接口

        /// <summary>
        /// 查询所有阶段
        /// </summary>
        /// <returns></returns>
        public List<SWQueryPhase> GetQueryAllPhase()
        {
            // Returns the phases from a bare JSON array, or an empty list when the request failed.
            // The conversion sits outside the try, so a reply that does not parse throws to the
            // caller.
            string resultData = string.Empty;
            try
            {
                resultData = WebHelper.Instance.GetServerJson(getQueryAllPhase, null, 6000);
            }
            catch (WebException ex)
            {
                LogManager.WriteErrorLog("unknow window", "CloudCenter", "GetQueryAllPhase", ex);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            if (!string.IsNullOrEmpty(resultData))
            {
                return JsonConvert.DeserializeObject<List<SWQueryPhase>>(resultData);
            }
            else
            {
                return new List<SWQueryPhase>();
            }
        }
        /// <summary>
        /// 匹配学校
        /// </summary>
        /// <param name="paramRegionId"></param>
        /// <param name="paramProvinceId"></param>
        /// <param name="paramCityId"></param>
        /// <param name="paramAreaId"></param>
        /// <param name="paramSchoolName"></param>
        /// <param name="paramPhaseId"></param>
        /// <returns></returns>
        public string GetRegisterSchoolAuth(string paramRegionId, string paramProvinceId, string paramCityId, string paramAreaId, string paramSchoolName, string paramPhaseId)
        {
            string resultData = string.Empty;
            try
            {
                // Puts all six values into the query as given and returns only the msg field of
                // the reply. A blank reply or a failed request leaves the empty string; a reply
                // without msg gives null.
                StringBuilder sbUrl = new StringBuilder(getRegisterSchoolAuth);
                sbUrl.Append("?");
                sbUrl.Append("regionId=" + paramRegionId);
                sbUrl.Append("&provinceId=" + paramProvinceId);
                sbUrl.Append("&cityId=" + paramCityId);
                sbUrl.Append("&areaId=" + paramAreaId);
                sbUrl.Append("&schoolName=" + paramSchoolName);
                sbUrl.Append("&phaseId=" + paramPhaseId);
                var resultString = WebHelper.Instance.GetServerJson(sbUrl.ToString(), null, 6000);
                if (!string.IsNullOrWhiteSpace(resultString))
                {
                    var ob = Newtonsoft.Json.Linq.JObject.Parse(resultString);
                    resultData = ob["msg"]?.ToString();
                }
            }
            catch (WebException ex)
            {
                LogManager.WriteErrorLog("unknow window", "CloudCenter", "GetRegisterSchoolAuth", ex);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultData;
        }

        public string IntfaceGetSchoolInfoBySchoolCode(string paramSchoolCode)
        {
            string resultData = string.Empty;
            try
            {
                // Returns the raw reply for a school code, or an empty string after a failure.
                StringBuilder sbUrl = new StringBuilder(getSchoolInfoBySchoolCode);
                sbUrl.Append("?");
                sbUrl.Append("schoolCode=" + paramSchoolCode);
                var resultString = WebHelper.Instance.GetServerJson(sbUrl.ToString(), null, 6000);
                resultData = resultString;
            }
            catch (WebException ex)
            {
                LogManager.WriteErrorLog("unknow window", "CloudCenter", "GetRegisterSchoolAuth", ex);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultData;
        }
        #endregion

        #region 截图上传

        /// <summary>
        /// Redraws the whole source into a new newW by newH bitmap with high-quality bicubic
        /// interpolation, stretching it when the aspect ratios differ. The caller owns and must
        /// dispose the result, and any failure, such as a zero size, returns null.
        /// </summary>
        public static System.Drawing.Bitmap KiResizeImage(System.Drawing.Bitmap bmp, int newW, int newH, int Mode)//重绘图片大小
        {
            try
            {
                System.Drawing.Bitmap b = new System.Drawing.Bitmap(newW, newH);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;//插值算法的质量
                g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, newW, newH), new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.GraphicsUnit.Pixel);
                // Only the Graphics object is released here; the source bitmap remains the
                // caller's.
                g.Dispose();
                return b;
            }
            catch
            {
                return null;
            }
        }

        /// <summary> 
        /// BitmapSource 转 Bitmap 
        /// </summary> 
        public static System.Drawing.Bitmap ToBitmap(BitmapSource source)
        {
            // Encodes the WPF image as BMP into memory and decodes it with GDI+.
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                System.Drawing.Bitmap bitmap;
                using (System.Drawing.Bitmap decoded = new System.Drawing.Bitmap(outStream))
                {
                    // A GDI+ bitmap read from a stream needs that stream for its whole life, so a
                    // copy is made before the decoded bitmap and the memory stream are disposed.
                    // The copy is independent and belongs to the caller.
                    bitmap = new System.Drawing.Bitmap(decoded);
                }

                return bitmap;
            }
        }

        /// <summary> 
        /// Bitmap 转 BitmapSource 
        /// </summary> 
        public static BitmapSource ToBitmapSource(System.Drawing.Bitmap bmp)
        {
            // GetHbitmap creates a GDI handle that the garbage collector does not free. The
            // finally block releases it through DeleteObject even when the conversion throws.
            IntPtr ptr = bmp.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ptr);
            }
        }

        /// <summary>
        /// GDI function used by ToBitmapSource to free the bitmap handle.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Builds one multipart file part named homework[] with the file name in quotes and UTF-8
        /// on its content type. The stream is wrapped, not copied, so it must stay readable until
        /// the request is sent.
        /// </summary>
        private StreamContent CreateFileContent(Stream stream, string fileName, string contentType)
        {
            var value = HttpUtility.UrlEncode(fileName, Encoding.UTF8);
            var fileContent = new StreamContent(stream)
            {
                Headers =
                {
                    ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        Name = "\"homework[]\"",
                        FileName = "\"" + fileName + "\""
                    },
                    ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType){
                    CharSet="utf-8" }
                }
            };
            return fileContent;
        }

        /// <summary>
        /// 上传所选区域截图
        /// </summary>
        /// <param name="course">学科</param>
        /// <param name="file_NameArr">图片名称数组</param>
        /// <param name="bitmapSourceArr">图片数组</param>
        /// <returns></returns>
        public string UpLoadImage(string course, string[] file_NameArr, BitmapSource[] bitmapSourceArr)
        {
            // Uploads screenshots to an address set in Config.ini, together with the school and
            // class ids stored there. If any of the three values is blank nothing is sent and a
            // JSON error with retCode -1 is returned. Otherwise the reply body comes back on a
            // success status, an empty string on other statuses, and null after an exception.
            string resultString = string.Empty;
            try
            {
                IniFiles ini = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini");
                string uploadUrl = ini.IniReadValue("Screenshot", "UpLoadUrl");
                string schoolID = ini.IniReadValue("Screenshot", "SchoolID");
                string classID = ini.IniReadValue("Screenshot", "ClassID");
                if (!string.IsNullOrWhiteSpace(uploadUrl) && !string.IsNullOrWhiteSpace(schoolID) && !string.IsNullOrWhiteSpace(classID))
                {
                    var client = new HttpClient();

                    // Whole seconds since the Unix epoch, computed from the local clock rather
                    // than UTC, sent as timeStamp and included in the sign.
                    string timeStemp = Math.Truncate((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds).ToString();
                    // The sign is the DTHasher.MD5Encrypt value of the school id, the fixed fromId
                    // 01, the timestamp and the class id laid out as in the format string; the
                    // same values also go out as separate form fields.
                    string sign = DTHasher.MD5Encrypt(string.Format("schoolId={0}&fromId=01&timestamp={1}&classesId={2}||SIGN_SECRET_PLACEHOLDER", schoolID, timeStemp, classID), 32);
                    var multipartFormDataContent = new MultipartFormDataContent();
                    multipartFormDataContent.Headers.ContentType.CharSet = "utf-8";
                    multipartFormDataContent.Add(new StringContent(schoolID), "schoolsId");
                    multipartFormDataContent.Add(new StringContent("01"), "fromId");
                    multipartFormDataContent.Add(new StringContent(timeStemp), "timeStamp");
                    multipartFormDataContent.Add(new StringContent(classID), "classesId");
                    multipartFormDataContent.Add(new StringContent(course), "course");//学科
                    multipartFormDataContent.Add(new StringContent(sign), "sign");//加密

                    //多图片上传

                    for (int i = 0; i < file_NameArr.Length; i++)
                    {
                        // The loop runs file_NameArr.Length times and indexes bitmapSourceArr with
                        // the same i, so that array needs at least as many items. pixelSize is
                        // width times height times 5, with Width and Height in device-independent
                        // units.
                        var pixelSize = bitmapSourceArr[i].Width * bitmapSourceArr[i].Height * 5;
                        // Above 8540000 both axes are scaled by 8540000 / pixelSize. A 1920 by
                        // 1080 image gives 10368000, a factor of about 0.82 per side and roughly
                        // 0.68 of the original area.
                        var stream = pixelSize > 8540000 ?
                            new MemoryStream(ImageHelper.Instance.ConvertToBytes(new TransformedBitmap(bitmapSourceArr[i], new System.Windows.Media.ScaleTransform(8540000 / pixelSize, 8540000 / pixelSize)))) ://减小文件大小
                            new MemoryStream(ImageHelper.Instance.ConvertToBytes(bitmapSourceArr[i]));

                        // Each part is named from the current tick count plus .jpg, so two parts
                        // created within the same tick share a name.
                        var img = DateTime.Now.Ticks.ToString();
                        multipartFormDataContent.Add(CreateFileContent(stream, img + ".jpg", "image/jpeg"));//图片流
                    }

                    // Waits on the asynchronous post and the body read through .Result, so the
                    // calling thread is blocked for the whole upload.
                    var response = client.PostAsync(uploadUrl, multipartFormDataContent).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        resultString = response.Content.ReadAsStringAsync().Result;
                    }
                }
                else
                {
                    // Fixed reply in the receiver's retCode and retMessage shape, so callers can
                    // handle missing settings like a server error.
                    resultString = "{\"retCode\":\"-1\",\"retMessage\":\"请配置推送地址，学校ID以及班级ID！\"}";
                }
            }
            catch (Exception ex)
            {
                resultString = null;
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return resultString;
        }

        #endregion

        #region 在线实验室

        /// <summary>
        /// 学科，阶段查询
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public string GetLabSubjectPhaseList(string strTicket, Dictionary<string, string> d)
        {
            // Sends the non-blank entries of d as query values with the ticket header and returns
            // the raw reply. There is no catch, so errors reach the caller.
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            return WebHelper.Instance.GetServerJson(ParseUrlForGet(getLabSubjectPhaseList, d), dictionaryHead);
        }

        /// <summary>
        /// 查询在线实验列表
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="paramid"></param>
        /// <param name="paramphaseId"></param>
        /// <param name="paramphaseName"></param>
        /// <param name="paramsubjectId"></param>
        /// <param name="paramsubjectName"></param>
        /// <param name="paramlabCode"></param>
        /// <param name="paramlabName"></param>
        /// <param name="paramkeywords"></param>
        /// <returns></returns>
        public string GetLabInfoPage(string strTicket, string paramid = "", string paramphaseId = "",
            string paramphaseName = "", string paramsubjectId = "", string paramsubjectName = "",
            string paramlabCode = "", string paramlabName = "", string paramkeywords = "")
        {
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            // Each non-blank argument adds one query pair in a fixed order, and the query is
            // appended to getLabInfoList. With no arguments the bare address is requested. Values
            // are placed as given.
            Dictionary<string, string> data = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(paramid))
            {
                data.Add("id", paramid);
            }
            if (!string.IsNullOrWhiteSpace(paramphaseId))
            {
                data.Add("phaseId", paramphaseId);
            }
            if (!string.IsNullOrWhiteSpace(paramphaseName))
            {
                data.Add("phaseName", paramphaseName);
            }
            if (!string.IsNullOrWhiteSpace(paramsubjectId))
            {
                data.Add("subjectId", paramsubjectId);
            }

            if (!string.IsNullOrWhiteSpace(paramsubjectName))
            {
                data.Add("subjectName", paramsubjectName);
            }
            if (!string.IsNullOrWhiteSpace(paramlabCode))
            {
                data.Add("labCode", paramlabCode);
            }
            if (!string.IsNullOrWhiteSpace(paramlabName))
            {
                data.Add("labName", paramlabName);
            }
            if (!string.IsNullOrWhiteSpace(paramkeywords))
            {
                data.Add("keywords", paramkeywords);
            }
            string url;
            if (data.Any())
            {
                url = getLabInfoList + "?" + String.Join("&", data.Select(s => $"{s.Key}={s.Value}"));
            }
            else
            {
                url = getLabInfoList;
            }
            return WebHelper.Instance.GetServerJson(url, dictionaryHead);
        }

        /// <summary>
        /// 查询用户我的实验
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public string GetUserLabInfoList(string strTicket, Dictionary<string, string> d)
        {
            // Query built by ParseUrlForGet from d; the raw reply is returned and errors reach the
            // caller.
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            return WebHelper.Instance.GetServerJson(ParseUrlForGet(getUserLabInfoList, d), dictionaryHead);
        }

        /// <summary>
        /// 阶段查询
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public string GetLabPhaseList(string strTicket, Dictionary<string, string> d)
        {
            // Same pattern for the lab phase list.
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            return WebHelper.Instance.GetServerJson(ParseUrlForGet(getLabPhaseList, d), dictionaryHead);
        }

        /// <summary>
        /// Url 对象转 字符串
        /// </summary>
        /// <param name="url_s"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public string ParseUrlForGet(string url_s, Dictionary<string, string> d)
        {
            // Drops null and whitespace-only values, then joins the rest as key=value pairs in the
            // dictionary's enumeration order. {phaseId: 3, subjectId: " "} gives url?phaseId=3, a
            // dictionary with nothing left returns the base address unchanged, and a null
            // dictionary throws.
            var data = d.Where(x => x.Value != null && x.Value.Trim() != string.Empty);
            string url;
            if (data.Any())
            {
                url = url_s + "?" + String.Join("&", data.Select(s => $"{s.Key}={s.Value}"));
            }
            else
            {
                url = url_s;
            }
            return url;

        }

        /// <summary>
        /// 添加我的收藏
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string AddLabCollect(string strTicket, string id)
        {
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Adds a favourite with a GET carrying ?id=; a blank id requests the bare address.
            if (!string.IsNullOrWhiteSpace(id))
            {
                data.Add("id", id);
            }
            string url = addLabCollect;
            if (data.Any())
            {
                url += "?" + String.Join("&", data.Select(s => $"{s.Key}={s.Value}"));
            }
            return WebHelper.Instance.GetServerJson(url, dictionaryHead);
        }

        /// <summary>
        /// 删除我的收藏
        /// </summary>
        /// <param name="strTicket"></param>
        /// <param name="labCollectId"></param>
        /// <returns></returns>
        public string DelLabCollect(string strTicket, string labCollectId)
        {
            var strUrl = string.Empty;
            var dictionaryHead = new Dictionary<string, string>();
            dictionaryHead.Add("ticket", strTicket);
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Removes a favourite by posting {"id":...} as JSON, or {} when the id is blank. Like
            // the other lab calls it has no catch.
            if (!string.IsNullOrWhiteSpace(labCollectId))
            {
                data.Add("id", labCollectId);
            }
            string url = delLabCollect;
            return WebHelper.Instance.SendJsonToServer(url, JsonConvert.SerializeObject(data), dictionaryHead, 20000);
        }
     
        #endregion

    }
}
