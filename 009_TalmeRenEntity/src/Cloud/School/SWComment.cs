using TalmeRen.Enumerates;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace TalmeRen.Entity.Cloud.School
{
    /// <summary>
    /// Used both to show comment choices and inside SWSelctedComment when comments are sent, so the
    /// JSON names here affect both directions.
    /// </summary>
    public class SWComment : NotificationObject
    {
        /// <summary>
        /// id
        /// </summary>
        private string id;

        /// <summary>
        /// 1=震动、2=掌声，3=点赞
        /// </summary>
        private SWCommentType type;
        /// <summary>
        /// 图标
        /// </summary>
        private string logo;
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        /// <summary>
        /// 展示内容
        /// </summary>
        private string content;
        /// <summary>
        /// 原内容
        /// </summary>
        private string comment;
        /// <summary>
        /// 点评使用提示
        /// </summary>
        private string tips;

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 1=震动、2=掌声，3=点赞
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public SWCommentType Type { get { return type; } set { type = value; } }

        /// <summary>
        /// 图标
        /// </summary>
        [JsonProperty(PropertyName = "iconUrl")]
        public string Logo { get { return logo; } set { logo = value; } }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// 展示内容
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public string Content { get { return content; } set { content = value; } }
        /// <summary>
        /// 原内容
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get { return comment; } set { comment = value; } }
        /// <summary>
        /// 点评使用提示
        /// </summary>
        public string Tips { get { return tips; } set { tips = value; RaisePropertyChanged("Tips"); } }
    }
}
