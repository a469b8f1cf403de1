/*
 * Pairs a comment definition with a count from JSON and adds a selection flag for the UI.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// Only IsSelected raises a change notification, so a view can toggle selection. SwComment and
    /// Count, filled from the comment and count keys, change silently.
    /// </summary>
    public class SWStudentComment : NotificationObject
    {

        /// <summary>
        /// 评论
        /// </summary>
        private SWComment swComment;
        /// <summary>
        /// 总计次数
        /// </summary>
        private int count;
        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 评论
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public SWComment SwComment { get { return swComment; } set { swComment = value; } }
        /// <summary>
        /// 总计次数
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        public int Count { get { return count; } set { count = value; } }
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected { get { return isSelected; } set { isSelected = value; RaisePropertyChanged("IsSelected"); } }
    }
}
