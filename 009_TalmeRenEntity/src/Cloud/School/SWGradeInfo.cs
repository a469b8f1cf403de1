/*
 * Models a teacher's grade and teaching data parsed from JSON, in three levels. SWGradeInfo holds
 * a grade name, a subject id and name, a TeachingInfo list of class and subject pairs, and a
 * GradeInfo list. Each GradeInfo holds ClassMajorInfo entries and folds their major and class
 * names into one display string. Assigning SWGradeInfo.ObjGradeInfo turns off the right-hand line
 * flag on the last GradeInfo, and assigning GradeInfo.ObjClassMajorInfo rebuilds the display
 * string. Both side effects run only when a whole collection is assigned, not when items are later
 * added or edited.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// ID and Name set their fields without notification. The other properties notify under their
    /// own names.
    /// </summary>
    public class SWGradeInfo : NotificationObject
    {
        /// <summary>
        /// id
        /// </summary>
        private string id;

        /// <summary>
        /// 年级名称
        /// </summary>
        private string strgradeName;

        /// <summary>
        /// 授课班级，授课科目信息
        /// </summary>
        private ObservableCollection<TeachingInfo> teachingInfo;

        /// <summary>
        /// 科目名
        /// </summary>
        private string name;

        /// <summary>
        /// 科目Id
        /// </summary>
        private string subjectId;

        /// <summary>
        /// 科目名
        /// </summary>
        private string subjectName;

        /// <summary>
        /// 班级年级信息
        /// </summary>
        private ObservableCollection<GradeInfo> gradeInfo;

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty(PropertyName = "gradeName")]
        public string StrGradeName
        {
            get { return strgradeName; }
            set
            {
                strgradeName = value;
                RaisePropertyChanged("StrGradeName");
            }
        }

        /// <summary>
        /// 授课班级，授课科目信息
        /// </summary>
        [JsonProperty(PropertyName = "teachingInfo")]
        public ObservableCollection<TeachingInfo> TeachingInfo
        {
            // Replacing the list notifies TeachingInfo. Changes inside the list are raised by the
            // ObservableCollection and by each TeachingInfo's own setters.
            get { return teachingInfo; }
            set
            {
                teachingInfo = value;
                RaisePropertyChanged("TeachingInfo");
            }
        }

        /// <summary>
        /// 科目名
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// 科目Id
        /// </summary>
        [JsonProperty(PropertyName = "subjectId")]
        public string StrSubjectId
        {
            get { return subjectId; }
            set
            {
                subjectId = value;
                RaisePropertyChanged("StrSubjectId");
            }
        }

        /// <summary>
        /// 科目名
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return subjectName; }
            set
            {
                subjectName = value;
                RaisePropertyChanged("StrSubjectName");
            }
        }

        /// <summary>
        /// 班级年级信息
        /// </summary>
        [JsonProperty(PropertyName = "grade")]
        public ObservableCollection<GradeInfo> ObjGradeInfo
        {
            get { return gradeInfo; }
            set
            {
                // The field is stored before the last item is changed and before the notification,
                // so listeners see both the new list and the adjusted item.
                gradeInfo = value;
                // Skips null and empty lists. For three grades, index 2 gets IsShowLine false
                // while indices 0 and 1 keep the default true, so only the last entry shows no
                // right-hand line.
                if (gradeInfo != null && gradeInfo.Count > 0)
                {
                    // Only the item that is last at assignment time is touched. Grades added to
                    // the collection later keep true, and the earlier last item stays false.
                    gradeInfo[gradeInfo.Count - 1].IsShowLine = false;
                }
                RaisePropertyChanged("ObjGradeInfo");
            }
        }
    }

    /// <summary>
    /// 授课信息
    /// </summary>
    public class TeachingInfo : NotificationObject
    {
        /// <summary>
        /// 班级名
        /// </summary>
        private string strclassName;

        /// <summary>
        /// 科目名
        /// </summary>
        private string strsubjectName;
        /// <summary>
        /// 班级名
        /// </summary>
        [JsonProperty(PropertyName = "className")]
        public string StrClassName
        {
            get { return strclassName; }
            set
            {
                strclassName = value;
                RaisePropertyChanged("StrClassName");
            }
        }

        /// <summary>
        /// 科目名
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return strsubjectName; }
            set
            {
                strsubjectName = value;
                RaisePropertyChanged("StrSubjectName");
            }
        }

        /// <summary>
        /// 是否显示右侧线
        /// </summary>
        private bool isShowLine = true;

        /// <summary>
        /// 是否显示右侧线
        /// </summary>
        public bool IsShowLine
        {
            // Starts true. Nothing in this file sets a TeachingInfo's flag to false, since
            // ObjGradeInfo adjusts only GradeInfo items.
            get { return isShowLine; }
            set
            {
                isShowLine = value;
                RaisePropertyChanged("IsShowLine");
            }
        }
    }

    /// <summary>
    /// 年级信息
    /// </summary>
    public class GradeInfo : NotificationObject
    {
        /// <summary>
        /// 年级Id
        /// </summary>
        private string gradeId;

        /// <summary>
        /// 年级名
        /// </summary>
        private string gradeName;

        /// <summary>
        /// 班级信息
        /// </summary>
        private ObservableCollection<ClassMajorInfo> classMajor;

        /// <summary>
        /// 班级信息合并字符串
        /// </summary>
        private string classMajorShow;

        /// <summary>
        /// 年级Id
        /// </summary>
        [JsonProperty(PropertyName = "gradeId")]
        public string StrGradeId
        {
            get { return gradeId; }
            set
            {
                // Grade id and name are stored as strings and play no part in building the display
                // string.
                gradeId = value;
                RaisePropertyChanged("StrGradeId");
            }
        }

        /// <summary>
        /// 年级名
        /// </summary>
        [JsonProperty(PropertyName = "gradeName")]
        public string StrGradeName
        {
            get { return gradeName; }
            set
            {
                gradeName = value;
                RaisePropertyChanged("StrGradeName");
            }
        }

        /// <summary>
        /// 班级信息
        /// </summary>
        [JsonProperty(PropertyName = "classMajor")]
        public ObservableCollection<ClassMajorInfo> ObjClassMajorInfo
        {
            get { return classMajor; }
            set
            {
                // The field must be assigned before SetClassMajorShowStrByList runs, because that
                // method reads the list back through the ObjClassMajorInfo getter.
                classMajor = value;
                RaisePropertyChanged("ObjClassMajorInfo");
                // Runs after the list notification. A view bound to the display string then gets a
                // second notification, from the StrClassMajorShow setter.
                SetClassMajorShowStrByList();
            }
        }

        /// <summary>
        /// 班级信息合并字符串
        /// </summary>
        public string StrClassMajorShow
        {
            get { return classMajorShow; }
            set
            {
                // Normally filled by SetClassMajorShowStrByList. It also has a public setter, and
                // a direct write stays until the class list is assigned again.
                classMajorShow = value;
                RaisePropertyChanged("StrClassMajorShow");
            }
        }

        /// <summary>
        /// 是否显示右侧线
        /// </summary>
        private bool isShowLine = true;

        /// <summary>
        /// 是否显示右侧线
        /// </summary>
        public bool IsShowLine
        {
            get { return isShowLine; }
            set
            {
                isShowLine = value;
                RaisePropertyChanged("IsShowLine");
            }
        }

        /// <summary>
        /// 整合班级信息
        /// </summary>
        private void SetClassMajorShowStrByList()
        {
            // Collects one joined major-plus-class string per entry, in list order.
            System.Collections.Generic.List<string> p_strings = new System.Collections.Generic.List<string>();
            // For a null or empty list nothing is written, so StrClassMajorShow keeps whatever
            // value it had before rather than being cleared.
            if (ObjClassMajorInfo != null && ObjClassMajorInfo.Count > 0)
            {
                foreach (ClassMajorInfo item in ObjClassMajorInfo)
                {
                    // Null names become empty strings. The pair {major "Art", class "1"} gives
                    // "Art1", and {major null, class "2"} gives "2".
                    string strMajorName = item.StrMajorName == null ? "" : item.StrMajorName;
                    string strclassName = item.StrClassName == null ? "" : item.StrClassName;
                    p_strings.Add(strMajorName + strclassName);
                }
                // Joins with the ideographic comma, so the two entries above become "Art1、2". A
                // single entry produces no separator.
                StrClassMajorShow = string.Join("、", p_strings.ToArray());
            }
        }
    }

    /// <summary>
    /// 班级信息
    /// </summary>
    public class ClassMajorInfo : NotificationObject
    {
        /// <summary>
        /// 班级Id
        /// </summary>
        private string classId;

        /// <summary>
        /// 班级名
        /// </summary>
        private string className;

        /// <summary>
        /// 专业Id
        /// </summary>
        private string majorId;

        /// <summary>
        /// 专业名
        /// </summary>
        private string majorName;

        /// <summary>
        /// 班级Id
        /// </summary>
        [JsonProperty(PropertyName = "classId")]
        public string StrClassId
        {
            get { return classId; }
            set
            {
                classId = value;
                RaisePropertyChanged("StrClassId");
            }
        }

        /// <summary>
        /// 班级名
        /// </summary>
        [JsonProperty(PropertyName = "className")]
        public string StrClassName
        {
            get
            {
                return className;
            }
            set
            {
                // Every setter here notifies, but GradeInfo does not listen to its entries.
                // Renaming a class or major after the list was assigned leaves StrClassMajorShow
                // unchanged.
                className = value;
                RaisePropertyChanged("StrClassName");
            }
        }

        /// <summary>
        /// 专业Id
        /// </summary>
        [JsonProperty(PropertyName = "majorId")]
        public string StrMajorId
        {
            get { return majorId; }
            set
            {
                majorId = value;
                RaisePropertyChanged("StrMajorId");
            }
        }

        /// <summary>
        /// 专业名
        /// </summary>
        [JsonProperty(PropertyName = "majorName")]
        public string StrMajorName
        {
            get { return majorName; }
            set
            {
                majorName = value;
                RaisePropertyChanged("StrMajorName");
            }
        }
    }
}
