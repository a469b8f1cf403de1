/*
 * Holds one cloud-drive courseware entry as it arrives in JSON, with each property mapped to a
 * server field name through JsonProperty. Only StrCoursewareName, IntCoursewareType, StrUpdateTime
 * and IntState raise change notifications. The setters for the ID, file code, parent, size, create
 * time and local path just store the value, so a bound view does not refresh when those change
 * later.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud
{
    /// <summary>
    /// 课件数据模型
    /// </summary>
    [JsonObject]
    public class SWCloudFile : NotificationObject
    {
        private string strId;
        /// <summary>
        /// 获取或设置文件ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string StrID
        {
            get { return strId; }
            set { strId = value; }
        }

        private string strFileCode;
        /// <summary>
        /// 获取或设置课件文件的云盘编码
        /// </summary>
        [JsonProperty(PropertyName = "FileCode")]
        public string StrFileCode
        {
            get { return strFileCode; }
            set { strFileCode = value; }
        }

        private string intParentId;
        /// <summary>
        /// 获取或设置父文件ID
        /// </summary>
        [JsonProperty(PropertyName = "ParentId")]
        public string IntParentId
        {
            get { return intParentId; }
            set { intParentId = value; }
        }

        private string strCoursewareName;
        /// <summary>
        /// 获取或设置课件文件名称
        /// </summary>
        [JsonProperty(PropertyName = "CoursewareName")]
        public string StrCoursewareName
        {
            get { return strCoursewareName; }
            set { strCoursewareName = value; RaisePropertyChanged("StrCoursewareName"); }
        }

        /// <summary>
        /// Stored as a plain int. The class gives no meaning to any particular value.
        /// </summary>
        private int intCoursewareType;
        /// <summary>
        /// 获取或设置课件类别（文件夹、复备课文件、EMP试卷）
        /// </summary>
        [JsonProperty(PropertyName = "CoursewareType")]
        public int IntCoursewareType
        {
            get { return intCoursewareType; }
            set { intCoursewareType = value; RaisePropertyChanged("IntCoursewareType"); }
        }

        /// <summary>
        /// Nullable, so a JSON null or a missing CoursewareSize leaves it null rather than 0. Check
        /// HasValue before doing arithmetic with it.
        /// </summary>
        private long? lgCoursewareSize;
        /// <summary>
        /// 获取或设置课件文件的理论大小
        /// </summary>
        [JsonProperty(PropertyName = "CoursewareSize")]
        public long? LgCoursewareSize
        {
            get { return lgCoursewareSize; }
            set { lgCoursewareSize = value; }
        }

        /// <summary>
        /// Both times are kept as the raw strings from JSON. Nothing here parses them, so their
        /// format is whatever the server sends.
        /// </summary>
        private string strCreateTime;
        /// <summary>
        /// 获取或设置课件文件的创建时间
        /// </summary>
        [JsonProperty(PropertyName = "CreateTime")]
        public string StrCreateTime
        {
            get { return strCreateTime; }
            set { strCreateTime = value; }
        }

        private string strUpdateTime;
        /// <summary>
        /// 获取或设置课件文件的更新时间
        /// </summary>
        [JsonProperty(PropertyName = "UpdateTime")]
        public string StrUpdateTime
        {
            get { return strUpdateTime; }
            set { strUpdateTime = value; RaisePropertyChanged("StrUpdateTime"); }
        }

        /// <summary>
        /// Has no JsonProperty attribute, but under Json.NET's default opt-out rules for a
        /// JsonObject class it is still written and read, under the name StrXBDPath.
        /// </summary>
        private string strXBDPath;
        /// <summary>
        /// 获取或设置课件文件的本地路径
        /// </summary>
        public string StrXBDPath
        {
            get { return strXBDPath; }
            set { strXBDPath = value; }
        }

        /// <summary>
        /// Kept as a string, so any test of the state must compare strings.
        /// </summary>
        private string intState;
        /// <summary>
        /// 获取或设置课件文件的状态（删除、存在）
        /// </summary>
        [JsonProperty(PropertyName = "State")]
        public string IntState
        {
            get { return intState; }
            set { intState = value; RaisePropertyChanged("IntState"); }
        }
    }
}
