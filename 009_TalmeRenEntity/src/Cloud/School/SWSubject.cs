/*
 * Holds one subject record from JSON: id, code, name, order, state, creator and operator ids,
 * create and update times, and a department id, all as strings. Only Id and StrSubjectName raise
 * change notifications. The rest are plain field reads and writes.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// 科目信息
    /// </summary>
    public class SWSubject : NotificationObject
    {
        /// <summary>
        /// ID
        /// </summary>
        private string id;
        /// <summary>
        /// 科目代码
        /// </summary>
        private string strsubjectCode;

        /// <summary>
        /// 科目名
        /// </summary>
        private string strsubjectName;

        /// <summary>
        /// 科目顺序
        /// </summary>
        private string strsubjectOrder;


        /// <summary>
        /// 状态
        /// </summary>
        private string strstate;

        /// <summary>
        /// 创建者ID
        /// </summary>
        private string strcreatorId;

        /// <summary>
        /// 创建时间
        /// </summary>
        private string strcreateTime;

        /// <summary>
        /// 操作人ID
        /// </summary>
        private string stroperatorId;

        /// <summary>
        /// 更新时间
        /// </summary>
        private string strupdateTime;
        /// <summary>
        /// 部门ID
        /// </summary>
        private string strpsId;

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                // Uses nameof, so renaming Id keeps the notified name in step. StrSubjectName
                // below passes a string literal, which must be edited by hand along with the
                // property.
                RaisePropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// 科目代码
        /// </summary>
        [JsonProperty(PropertyName = "subjectCode")]
        public string StrSubjectCode
        {
            get { return strsubjectCode; }
            set { strsubjectCode = value; }
        }


        /// <summary>
        /// 科目名
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return strsubjectName; }
            // The literal must stay equal to the property name for bound views to refresh.
            set { strsubjectName = value; RaisePropertyChanged("StrSubjectName"); }
        }


        /// <summary>
        /// 科目顺序
        /// </summary>
        public string StrSubjectOrder
        {
            // StrSubjectOrder has no JsonProperty attribute, so it is not tied to an explicit
            // server key. As a string it orders as text: "10" sorts before "9" if compared
            // directly.
            get { return strsubjectOrder; }
            set { strsubjectOrder = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string StrState
        {
            // State is kept as the raw string, and no set of allowed values is checked here.
            get { return strstate; }
            set { strstate = value; }
        }

        /// <summary>
        /// 创建者ID
        /// </summary>
        [JsonProperty(PropertyName = "creatorId")]
        public string StrCreatorId
        {
            get { return strcreatorId; }
            set { strcreatorId = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public string StrCreateTime
        {
            // Create and update times stay strings, so this class does no date parsing. A missing
            // key leaves them null.
            get { return strcreateTime; }
            set { strcreateTime = value; }
        }

        /// <summary>
        /// 操作人ID
        /// </summary>
        [JsonProperty(PropertyName = "operatorId")]
        public string StrOperatorId
        {
            get { return stroperatorId; }
            set { stroperatorId = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public string StrUpdateTime
        {
            get { return strupdateTime; }
            set { strupdateTime = value; }
        }

        /// <summary>
        /// 部门ID
        /// </summary>
        [JsonProperty(PropertyName = "psId")]
        public string StrPsId
        {
            // Department id, read from the psId key as is.
            get { return strpsId; }
            set { strpsId = value; }
        }
    }
}
