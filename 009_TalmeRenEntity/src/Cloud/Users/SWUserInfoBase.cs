/*
 * Describes the signed-in user as returned by the server. Because it extends SWResponseMessage,
 * one reply carries the code and msg fields together with the user's id, login name, name, sex,
 * role, phone, school, subject, phase, teacher, ticket, WeChat, email and contact phone. Numeric
 * fields are nullable ints and every field starts null, so a key absent from the reply stays null
 * rather than becoming 0. Each JSON-mapped setter raises a change notification under its own
 * property name. The login user name and password properties are plain accessors, with no JSON
 * names or notification.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud.Results;

namespace TalmeRen.Entity.Cloud.Users
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class SWUserInfoBase : SWResponseMessage
    {
        /// <summary>
        /// Id
        /// </summary>
        private int? intId = null;

        /// <summary>
        /// 登录名
        /// </summary>
        private string strloginName = null;

        /// <summary>
        /// 姓名
        /// </summary>
        private string strUserName = null;

        /// <summary>
        /// 性别
        /// </summary>
        private int? intSex = null;

        /// <summary>
        /// 角色类型
        /// </summary>
        private int? intRoleType = null;

        /// <summary>
        /// 电话
        /// </summary>
        private string strPhone = null;

        /// <summary>
        /// 学校ID
        /// </summary>
        private string strSchoolId = null;

        /// <summary>
        /// 学校名称
        /// </summary>
        private string strSchoolName = null;

        /// <summary>
        /// 授课科目
        /// </summary>
        private string strSubject = null;

        /// <summary>
        /// 授课年级Id
        /// </summary>
        private int? intPhaseId = null;

        /// <summary>
        /// 授课年级名称
        /// </summary>
        private string strPhaseName = null;

        /// <summary>
        /// 老师Id
        /// </summary>
        private string strTeacherId = null;

        /// <summary>
        /// 老师名称
        /// </summary>
        private string strTeacherName = null;

        /// <summary>
        /// 登录验证
        /// </summary>
        private string strTicket = null;

        /// <summary>
        /// 登录用户名
        /// </summary>
        private string strLoginUserName = null;

        /// <summary>
        /// 登录用户密码
        /// </summary>
        private string strLoginUserPassWord = null;

        /// <summary>
        /// 微信信息
        /// </summary>
        private string strwechat = null;

        /// <summary>
        /// 邮箱信息
        /// </summary>
        private string strEmail = null;
        /// <summary>
        /// 联系人电话
        /// </summary>
        private string strContactsPhone = null;

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int? IntId
        {
            // Reads null until the reply supplies an Id, which lets callers tell an unknown id
            // from an id of 0.
            get { return intId; }
            set
            {
                // The field is written before the notification, so handlers see the new value.
                intId = value;
                // The notified name must equal the property name or bound views will not refresh.
                // Every setter in this class follows the same pattern.
                RaisePropertyChanged("IntId");
            }
        }

        /// <summary>
        /// 登录名
        /// </summary>
        [JsonProperty(PropertyName = "loginName")]
        public string StrloginName
        {
            // Mapped from loginName in camel case, while most other properties here use
            // capitalised keys such as UserName and Phone.
            get { return strloginName; }
            set
            {
                strloginName = value;
                RaisePropertyChanged("StrloginName");
            }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string StrUserName
        {
            get { return strUserName; }
            set
            {
                strUserName = value;
                RaisePropertyChanged("StrUserName");
            }
        }

        /// <summary>
        /// 性别
        /// </summary>
        [JsonProperty(PropertyName = "Sex")]
        public int? IntSex
        {
            // Sex, RoleType and PhaseId arrive as numbers whose meanings are not defined here, and
            // they are stored unchanged.
            get { return intSex; }
            set
            {
                intSex = value;
                RaisePropertyChanged("IntSex");
            }
        }

        /// <summary>
        /// 角色类型
        /// </summary>
        [JsonProperty(PropertyName = "RoleType")]
        public int? IntRoleType
        {
            get { return intRoleType; }
            set
            {
                intRoleType = value;
                RaisePropertyChanged("IntRoleType");
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        [JsonProperty(PropertyName = "Phone")]
        public string StrPhone
        {
            get { return strPhone; }
            set
            {
                strPhone = value;
                RaisePropertyChanged("StrPhone");
            }
        }

        /// <summary>
        /// 学校ID
        /// </summary>
        [JsonProperty(PropertyName = "SchoolId")]
        public string StrSchoolId
        {
            // School id and name are separate strings and are not checked against each other.
            get { return strSchoolId; }
            set
            {
                strSchoolId = value;
                RaisePropertyChanged("StrSchoolId");
            }
        }

        /// <summary>
        /// 学校名称
        /// </summary>
        [JsonProperty(PropertyName = "SchoolName")]
        public string StrSchoolName
        {
            get { return strSchoolName; }
            set
            {
                strSchoolName = value;
                RaisePropertyChanged("StrSchoolName");
            }
        }

        /// <summary>
        /// 授课科目
        /// </summary>
        [JsonProperty(PropertyName = "Subject")]
        public string StrSubject
        {
            get { return strSubject; }
            set
            {
                strSubject = value;
                RaisePropertyChanged("StrSubject");
            }
        }

        /// <summary>
        /// 授课年级Id
        /// </summary>
        [JsonProperty(PropertyName = "PhaseId")]
        public int? IntPhaseId
        {
            // Phase id is a nullable int while phase name is a string, so the two are filled
            // independently and either may stay null.
            get { return intPhaseId; }
            set
            {
                intPhaseId = value;
                RaisePropertyChanged("IntPhaseId");
            }
        }

        /// <summary>
        /// 授课年级名称
        /// </summary>
        [JsonProperty(PropertyName = "PhaseName")]
        public string StrPhaseName
        {
            get { return strPhaseName; }
            set
            {
                strPhaseName = value;
                RaisePropertyChanged("StrPhaseName");
            }
        }

        /// <summary>
        /// 老师Id
        /// </summary>
        [JsonProperty(PropertyName = "TeacherId")]
        public string StrTeacherId
        {
            // Teacher id is a string, unlike the int? user Id above, so the two ids are not
            // interchangeable.
            get { return strTeacherId; }
            set
            {
                strTeacherId = value;
                RaisePropertyChanged("StrTeacherId");
            }
        }

        /// <summary>
        /// 老师名称
        /// </summary>
        [JsonProperty(PropertyName = "TeacherName")]
        public string StrTeacherName
        {
            get { return strTeacherName; }
            set
            {
                strTeacherName = value;
                RaisePropertyChanged("StrTeacherName");
            }
        }

        /// <summary>
        /// 登录票据
        /// </summary>
        [JsonProperty(PropertyName = "Ticket")]
        public string StrTicket
        {
            // The ticket from the reply is stored as given; nothing here checks or expires it.
            get { return strTicket; }
            set
            {
                strTicket = value;
                RaisePropertyChanged("StrTicket");
            }
        }

        /// <summary>
        /// 登录用户名
        /// </summary>
        public string StrLoginUserName
        {
            // Reads and writes the same strloginName field as StrloginName, so setting either
            // changes both values. This path raises no notification, so a view bound to
            // StrloginName does not refresh when the value is set here.
            get { return strloginName; }
            set { strloginName = value; }
        }

        /// <summary>
        /// 登录用户密码
        /// </summary>
        public string StrLoginUserPassWord
        {
            // Kept in its own field, with no JsonProperty name and no change notification.
            get { return strLoginUserPassWord; }
            set { strLoginUserPassWord = value; }
        }

        /// <summary>
        /// 微信信息
        /// </summary>
        [JsonProperty(PropertyName = "Wechat")]
        public string StrWechat
        {
            // WeChat, email and contact phone follow the same store-then-notify order as the
            // properties above.
            get { return strwechat; }
            set
            {
                strwechat = value;
                RaisePropertyChanged("StrWechat");
            }
        }

        /// <summary>
        /// 邮箱信息
        /// </summary>
        [JsonProperty(PropertyName = "Email")]
        public string StrEmail
        {
            get { return strEmail; }
            set
            {
                strEmail = value;
                RaisePropertyChanged("StrEmail");
            }
        }
        /// <summary>
        /// 联系人电话 
        /// </summary>
        [JsonProperty(PropertyName = "ContactsPhone")]
        public string StrContactsPhone
        {
            get { return strContactsPhone; }
            set
            {
                // None of these setters touch the inherited Code and Msg. A reply's status is read
                // from Code, whose success value SWResponseMessage defines as 200.
                strContactsPhone = value;
                RaisePropertyChanged("StrContactsPhone");
            }
        }

    }
}
