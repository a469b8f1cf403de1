/*
 * Holds one class as read from JSON: id, school id, class name, a student count kept as a string,
 * grade name and major name. TrimmingName joins the grade and class names for display. Only Name
 * and StudentCount raise change notifications.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// 班级信息
    /// </summary>
    public class SWClassInfo : NotificationObject
    {
        /// <summary>
        /// id
        /// </summary>
        private string id;

        /// <summary>
        /// SchoolID
        /// </summary>
        private string schoolID;

        /// <summary>
        /// 班级名称
        /// </summary>
        private string name;

        /// <summary>
        /// 班级人数
        /// </summary>
        private string studentCount;
        /// <summary>
        /// 班级年级名
        /// </summary>
        private string gradeName;

        /// <summary>
        /// 专业名字
        /// </summary>
        private string majorName;

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// SchoolID
        /// </summary>
        [JsonProperty(PropertyName = "schoolID")]
        public string SchoolID { get { return schoolID; } set { schoolID = value; } }

        /// <summary>
        /// 班级名称
        /// </summary>
        [JsonProperty(PropertyName = "className")]
        public string Name { get { return name; } set { name = value; RaisePropertyChanged("Name"); } }

        /// <summary>
        /// 班级人数
        /// </summary>
        [JsonProperty(PropertyName = "studentCount")]
        public string StudentCount { get { return studentCount; } set { studentCount = value; RaisePropertyChanged("StudentCount"); } }


        /// <summary>
        /// 班级年级名
        /// </summary>
        [JsonProperty(PropertyName = "gradeName")]
        public string GradeName
        {
            // GradeName, like ID, SchoolID and MajorName, sets its field silently, so changing it
            // after binding does not refresh a view.
            get { return gradeName; }
            set { gradeName = value; }
        }

        /// <summary>
        /// 专业名字
        /// </summary>
        [JsonProperty(PropertyName = "majorName")]
        public string MajorName
        {
            get { return majorName; }
            set { majorName = value; }
        }

        /// <summary>
        /// 年级名与班级名的组合
        /// </summary>
        public string TrimmingName
        {
            // TrimmingName raises no notification of its own; setting Name notifies only Name.
            get
            {
                // Concatenates with no separator and is recomputed on each read. A grade "Grade 7"
                // and a name "Class 2" give "Grade 7Class 2". A null part counts as empty in
                // string concatenation, so a null grade yields just the class name.
                string trimmingName = GradeName + Name;
                return trimmingName;
            }
        }

    }
}
