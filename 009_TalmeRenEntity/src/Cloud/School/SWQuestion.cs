/*
 * Carries one question record from JSON: its id, the school, grade and subject it belongs to with
 * their ids and names, a title, and the question content as a single string. Although it derives
 * from NotificationObject, none of its setters raise a change notification. Values changed after a
 * view binds to them are not pushed to that view.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace TalmeRen.Entity.Cloud.School
{
    public class SWQuestion : NotificationObject
    {
        /// <summary>
        /// Id
        /// </summary>
        private string id;

        /// <summary>
        /// 学校Id
        /// </summary>
        private string schoolId;


        /// <summary>
        /// 年级Id
        /// </summary>
        private string gradId;

        /// <summary>
        /// 年级名称
        /// </summary>
        private string gradeName;

        /// <summary>
        /// 科目Id
        /// </summary>
        private string subjectId;

        /// <summary>
        /// 科目名称
        /// </summary>
        private string subjectName;

        /// <summary>
        /// 名称
        /// </summary>
        private string title;

        /// <summary>
        /// 内容
        /// </summary>
        private string questions;
        /// <summary>
        /// id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            // Each property is a direct field read and write, and a key missing from the reply
            // leaves its string null.
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 学校Id
        /// </summary>
        [JsonProperty(PropertyName = "schoolId")]
        public string SchoolId
        {
            get { return schoolId; }
            set { schoolId = value; }
        }

        /// <summary>
        /// 年级Id
        /// </summary>
        [JsonProperty(PropertyName = "gradId")]
        public string GradId
        {
            // Mapped to the JSON key gradId as spelled. A reply carrying gradeId but not gradId
            // leaves this null, while GradeName, mapped to gradeName, is still filled.
            get { return gradId; }
            set { gradId = value; }
        }

        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty(PropertyName = "gradeName")]
        public string GradeName
        {
            get { return gradeName; }
            set { gradeName = value; }
        }

        /// <summary>
        /// 科目Id
        /// </summary>
        [JsonProperty(PropertyName = "subjectId")]
        public string SubjectId
        {
            get { return subjectId; }
            set { subjectId = value; }
        }

        /// <summary>
        /// 科目名称
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string SubjectName
        {
            get { return subjectName; }
            set { subjectName = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 题目内容
        /// </summary>
        [JsonProperty(PropertyName = "questions")]
        public string Questions
        {
            // The content arrives as one string and is returned as is. Nothing here splits or
            // parses it into separate questions.
            get { return questions; }
            set { questions = value; }
        }
    }
}
