/*
 * Builds the payload for sending remarks at the end of a lesson: a class id, plus for each student
 * the list of SWComment remarks chosen. It serializes as classId with comments, and each comment
 * entry holds studentId and remarks.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// 结束上课发送点评
    /// </summary>
    public class SWSendComment
    {
        public SWSendComment()
        {
            // Starting with an empty list lets callers add entries straight away. If nothing is
            // added, it serializes as an empty array rather than null. Assigning null through the
            // setter undoes this.
            lstSendInfo = new List<SWSelctedComment>();
        }
        /// <summary>
        /// 班级ID
        /// </summary>
        private string classID;
        /// <summary>
        /// 提交集合
        /// </summary>
        private List<SWSelctedComment> lstSendInfo;

        /// <summary>
        /// 班级ID
        /// </summary>
        [JsonProperty(PropertyName = "classId")]
        public string ClassID { get { return classID; } set { classID = value; } }

        /// <summary>
        /// 提交集合
        /// </summary>
        [JsonProperty(PropertyName = "comments")]
        public List<SWSelctedComment> LstSendInfo { get { return lstSendInfo; } set { lstSendInfo = value; } }
    }
    /// <summary>
    /// 提交信息
    /// </summary>
    public class SWSelctedComment
    {
        public SWSelctedComment()
        {
            // Each student's remarks start the same way, as an empty list.
            lstSWComment = new List<SWComment>();
        }
        private string studentID;

        private List<SWComment> lstSWComment;

        /// <summary>
        /// studentId
        /// </summary>
        [JsonProperty(PropertyName = "studentId")]
        public string StudentID { get { return studentID; } set { studentID = value; } }

        /// <summary>
        /// 提交信息
        /// </summary>
        [JsonProperty(PropertyName = "remarks")]
        public List<SWComment> LstSWComment { get { return lstSWComment; } set { lstSWComment = value; } }

    }
}
