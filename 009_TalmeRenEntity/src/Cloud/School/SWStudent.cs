using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalmeRen.Entity.Cloud.School
{
    public class SWStudent : NotificationObject
    {
        /// <summary>
        /// The comment list starts empty, so a reply without "comments" still leaves a usable list;
        /// an explicit null in the JSON would still set it to null.
        /// </summary>
        public SWStudent()
        {
            lstComment = new List<SWStudentComment>();
        }
        /// <summary>
        /// ID
        /// </summary>
        private string id;
        /// <summary>
        /// 学号
        /// </summary>
        private string studentID;
        /// <summary>
        /// 学生
        /// </summary>
        private string name;
        /// <summary>
        /// name简称
        /// </summary>
        private string initials;

        /// <summary>
        /// sex
        /// </summary>
        private int sex;

        /// <summary>
        /// comments
        /// </summary>
        private List<SWStudentComment> lstComment;
        /// <summary>
        /// 点评的Logo
        /// </summary>
        private string logo;
        /// <summary>
        /// 点评Logo的背景颜色
        /// </summary>
        private string logoBackground;
        /// <summary>
        /// 评论次数
        /// </summary>
        private int commentCount;

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }
        /// <summary>
        /// 学号
        /// </summary>
        [JsonProperty(PropertyName = "studentNumber")]
        public string StudentID { get { return studentID; } set { studentID = value; } }

        /// <summary>
        /// 学生
        /// </summary>
        [JsonProperty(PropertyName = "studentName")]
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// name简称
        /// </summary>
        [JsonProperty(PropertyName = "nameShort")]
        public string Initials { get { return initials; } set { initials = value; } }

        /// <summary>
        /// sex
        /// </summary>
        [JsonProperty(PropertyName = "sex")]
        public int Sex { get { return sex; } set { sex = value; } }
        /// <summary>
        /// comments
        /// </summary>
        [JsonProperty(PropertyName = "comments")]
        public List<SWStudentComment> LstComment { get { return lstComment; } set { lstComment = value; } }
        /// <summary>
        /// 点评的Logo
        /// </summary>
        public string Logo { get { return logo; } set { logo = value; RaisePropertyChanged("Logo"); } }

        /// <summary>
        /// 点评Logo的背景颜色
        /// </summary>
        public string LogoBackground { get { return logoBackground; } set { logoBackground = value; RaisePropertyChanged("LogoBackground"); } }

        /// <summary>
        /// 评论次数
        /// </summary>
        public int CommentCount { get { return commentCount; } set { commentCount = value; RaisePropertyChanged("CommentCount"); } }
    }
}
