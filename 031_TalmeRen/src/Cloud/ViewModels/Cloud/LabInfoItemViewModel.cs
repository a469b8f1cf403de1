/*
 * Holds one lab entry as received from the cloud service. Newtonsoft.Json fills each property
 * through its JsonProperty key, and each setter stores the value and then raises PropertyChanged
 * via Prism's NotificationObject so bound WPF views refresh. Apart from the two int counters,
 * every server field is kept as raw text with no parsing or validation. The one derived member,
 * IsLabCollect, presents the text collect flag as a bool, writes it back as text and raises
 * notices for both names.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 实验室 数据
    /// </summary>
    public class LabInfoItemViewModel : NotificationObject
    {
        /// <summary>
        /// Backing field for the "id" key. Like the other setters in this class, StrId's setter has
        /// no equality check, so assigning an unchanged value still raises PropertyChanged.
        /// </summary>
        private string strId;
        [JsonProperty(PropertyName = "id")]
        public string StrId
        {
            get { return strId; }
            set
            {
                strId = value;
                // The lambda overload of RaisePropertyChanged takes the property name from the
                // expression, so renaming the property keeps the notice matching without a string
                // to update.
                RaisePropertyChanged(() => StrId);
            }
        }

        /// <summary>
        /// Phase, subject and type each arrive as a separate ID and name pair; this class stores
        /// both as given and does not check that a name matches its ID.
        /// </summary>
        private string strPhaseId;
        /// <summary>
        /// 学龄ID
        /// </summary>
        [JsonProperty(PropertyName = "phaseId")]
        public string StrPhaseId
        {
            get { return strPhaseId; }
            set
            {
                strPhaseId = value;
                RaisePropertyChanged(() => StrPhaseId);
            }
        }

        private string strPhaseName;
        /// <summary>
        /// 学龄名称
        /// </summary>
        [JsonProperty(PropertyName = "phaseName")]
        public string StrPhaseName
        {
            get { return strPhaseName; }
            set
            {
                strPhaseName = value;
                RaisePropertyChanged(() => StrPhaseName);
            }
        }

        private string strSubjectId;
        /// <summary>
        /// 学科ID
        /// </summary>
        [JsonProperty(PropertyName = "subjectId")]
        public string StrSubjectId
        {
            get { return strSubjectId; }
            set
            {
                strSubjectId = value;
                RaisePropertyChanged(() => StrSubjectId);
            }
        }

        private string strSubjectName;
        /// <summary>
        /// 学科名称
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return strSubjectName; }
            set
            {
                strSubjectName = value;
                RaisePropertyChanged(() => StrSubjectName);
            }
        }

        private string strTypeId;
        /// <summary>
        /// 类型ID
        /// </summary>
        [JsonProperty(PropertyName = "typeId")]
        public string StrTypeId
        {
            get { return strTypeId; }
            set
            {
                strTypeId = value;
                RaisePropertyChanged(() => StrTypeId);
            }
        }

        private string strTypeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        [JsonProperty(PropertyName = "typeName")]
        public string StrTypeName
        {
            get { return strTypeName; }
            set
            {
                strTypeName = value;
                RaisePropertyChanged(() => StrTypeName);
            }
        }

        private string strLabCode;
        /// <summary>
        /// 实验室编号
        /// </summary>
        [JsonProperty(PropertyName = "labCode")]
        public string StrLabCode
        {
            get { return strLabCode; }
            set
            {
                strLabCode = value;
                RaisePropertyChanged(() => StrLabCode);
            }
        }

        private string strLabName;
        /// <summary>
        /// 实验室名称
        /// </summary>
        [JsonProperty(PropertyName = "labName")]
        public string StrLabName
        {
            get { return strLabName; }
            set
            {
                strLabName = value;
                RaisePropertyChanged(() => StrLabName);
            }
        }

        /// <summary>
        /// The cover path and the download path are stored exactly as the server sends them;
        /// nothing here resolves, checks or downloads them.
        /// </summary>
        private string strLabPath;
        /// <summary>
        /// 封面ASSET文件路径地址
        /// </summary>
        [JsonProperty(PropertyName = "labPath")]
        public string StrLabPath
        {
            get { return strLabPath; }
            set
            {
                strLabPath = value;
                RaisePropertyChanged(() => StrLabPath);
            }
        }

        private string strDownPath;
        /// <summary>
        /// 实验室下载路径
        /// </summary>
        [JsonProperty(PropertyName = "downPath")]
        public string StrDownPath
        {
            get { return strDownPath; }
            set
            {
                strDownPath = value;
                RaisePropertyChanged(() => StrDownPath);
            }
        }

        /// <summary>
        /// Text collect flag from the "isLabCollect" key. Setting StrIsLabCollect raises only its
        /// own notice, so views bound to IsLabCollect see the change only when they re-read the
        /// value.
        /// </summary>
        private string strIsLabCollect;
        /// <summary>
        /// 是否收藏
        /// </summary>
        [JsonProperty(PropertyName = "isLabCollect")]
        public string StrIsLabCollect
        {
            get { return strIsLabCollect; }
            set
            {
                strIsLabCollect = value; 
                RaisePropertyChanged(() => StrIsLabCollect);
            }
        }

        /// <summary>
        /// Has no field of its own and no JsonProperty attribute; it reads and writes
        /// strIsLabCollect directly.
        /// </summary>
        public bool IsLabCollect
        {
            get
            {
                var user = false;
                // Only the exact text "1" counts as collected; null, "", "0", " 1" and "true" all
                // read as false.
                if (strIsLabCollect == "1")
                {
                    user = true;
                }
                return user;
            }
            set
            {
                // True becomes "1" and false becomes "0", so assigning false to an item whose flag
                // was null turns the flag into "0" while the getter still returns false.
                if (value == true)
                {
                    strIsLabCollect = "1";
                }
                else
                {
                    strIsLabCollect = "0";
                }
                // Both notices are needed because the setter writes the field directly and so
                // bypasses the StrIsLabCollect setter and its notice.
                RaisePropertyChanged(() => StrIsLabCollect);
                RaisePropertyChanged(() => IsLabCollect);
            }
        }

        private string strLabCollectId;
        /// <summary>
        /// 收藏ID，如果为0则没有收藏
        /// </summary>
        [JsonProperty(PropertyName = "labCollectId")]
        public string StrLabCollectId
        {
            get { return strLabCollectId; }
            set
            {
                strLabCollectId = value;
                RaisePropertyChanged(() => StrLabCollectId);
            }
        }

        /// <summary>
        /// Times stay as the server's text here, unlike SubjectPhaseItemViewModel, which
        /// deserializes its times into DateTime?.
        /// </summary>
        private string strCreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public string StrCreateTime
        {
            get { return strCreateTime; }
            set
            {
                strCreateTime = value;
                RaisePropertyChanged(() => StrCreateTime);
            }
        }

        private string strUpdateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public string StrUpdateTime
        {
            get { return strUpdateTime; }
            set
            {
                strUpdateTime = value;
                RaisePropertyChanged(() => StrUpdateTime);
            }
        }

        /// <summary>
        /// The counters are int, so a JSON object without "viewNum" or "downNum" leaves them at 0.
        /// </summary>
        private int intViewNum;
        /// <summary>
        /// 查看次数
        /// </summary>
        [JsonProperty(PropertyName = "viewNum")]
        public int IntViewNum
        {
            get { return intViewNum; }
            set
            {
                intViewNum = value;
                RaisePropertyChanged(() => IntViewNum);
            }
        }

        private int intDownNum;
        /// <summary>
        /// 下载次数
        /// </summary>
        [JsonProperty(PropertyName = "downNum")]
        public int IntDownNum
        {
            get { return intDownNum; }
            set
            {
                intDownNum = value;
                RaisePropertyChanged(() => IntDownNum);
            }
        }
    }
}
