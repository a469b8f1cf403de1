/*
 * Represents one assessment entry for a user, read from camelCase JSON fields, together with a
 * local icon path. Every setter stores the value and raises a change notification named after the
 * property, so any property can be bound and updated later. The class has no JsonObject attribute,
 * but Json.NET's default rules still include all its public properties.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.Users
{
    public class SWUserAssessment : NotificationObject
    {
        private string strid;

        /// <summary>
        /// StrId carries no JsonProperty, so Json.NET maps it by its own name. A JSON field named
        /// id therefore does not fill it, unlike the camelCase names given to the other fields.
        /// </summary>
        public string StrId
        {
            get { return strid; }
            set { strid = value; RaisePropertyChanged("StrId"); }
        }

        private string strassessmentName;

        [JsonProperty("assessmentName")]
        public string StrAssessmentName
        {
            get { return strassessmentName; }
            set { strassessmentName = value; RaisePropertyChanged("StrAssessmentName"); }
        }

        private string strassessmentIconUrl;

        [JsonProperty("assessmentIconUrl")]
        public string StrAssessmentIconUrl
        {
            get { return strassessmentIconUrl; }
            set { strassessmentIconUrl = value; RaisePropertyChanged("StrAssessmentIconUrl"); }
        }

        /// <summary>
        /// Times, ids and state are all kept as raw strings, with no parsing or validation here.
        /// </summary>
        private string strcreateTime;

        [JsonProperty("createTime")]
        public string StrCreateTime
        {
            get { return strcreateTime; }
            set { strcreateTime = value; RaisePropertyChanged("StrCreateTime"); }
        }

        private string strteacherId;

        [JsonProperty("teacherId")]
        public string StrTeacherId
        {
            get { return strteacherId; }
            set { strteacherId = value; RaisePropertyChanged("StrTeacherId"); }
        }

        private string stroperatorId;

        [JsonProperty("operatorId")]
        public string StrOperatorId
        {
            get { return stroperatorId; }
            set { stroperatorId = value; RaisePropertyChanged("StrOperatorId"); }
        }

        private string strupdateTime;

        [JsonProperty("updateTime")]
        public string StrUpdateTime
        {
            get { return strupdateTime; }
            set { strupdateTime = value; RaisePropertyChanged("StrUpdateTime"); }
        }

        private string strschoolId;

        [JsonProperty("schoolId")]
        public string StrSchoolId
        {
            get { return strschoolId; }
            set { strschoolId = value; RaisePropertyChanged("StrSchoolId"); }
        }

        private string strstate;

        [JsonProperty("state")]
        public string StrState
        {
            get { return strstate; }
            set { strstate = value; RaisePropertyChanged("StrState"); }
        }

        /// <summary>
        /// Has no JsonProperty either, so it is serialized as StrAssessmentIconPath. It is read
        /// back only when a JSON field of that name is present.
        /// </summary>
        private string strAssessmentIconPath;
        /// <summary>
        /// 本地图标缓存路径
        /// </summary>
        public string StrAssessmentIconPath
        {
            get { return strAssessmentIconPath; }
            set { strAssessmentIconPath = value; RaisePropertyChanged("StrAssessmentIconPath"); }
        }


    }
}
