/*
 * Describes a user's e-book record and, by inheriting SWResponseMessage, can also stand as a whole
 * server response. Each property maps to a camelCase JSON field and raises a change notification
 * named after the property.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud.Results;

namespace TalmeRen.Entity.Cloud.Users
{
    /// <summary>
    /// EBookAPI数据模型
    /// </summary>
    public class SWEBook : SWResponseMessage
    {
        private string id;
        /// <summary>
        /// 获取或设置唯一标识
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; RaisePropertyChanged("Id"); }
        }

        /// <summary>
        /// The type, state and both times are raw strings from JSON. Nothing here validates or
        /// parses them.
        /// </summary>
        private string ebookType;
        /// <summary>
        /// 获取或设置类型
        /// </summary>
        [JsonProperty(PropertyName = "ebookType")]
        public string EbookType
        {
            get { return ebookType; }
            set { ebookType = value; RaisePropertyChanged("EbookType");}
        }

        private string userName;
        /// <summary>
        /// 获取或设置用户名称
        /// </summary>
        [JsonProperty(PropertyName = "userName")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; RaisePropertyChanged("UserName"); }
        }

        /// <summary>
        /// Serializing this object, including through SWUserInfo.UserEBook, writes this value under
        /// password like any other field.
        /// </summary>
        private string password;
        /// <summary>
        /// 获取或设置密码
        /// </summary>
        [JsonProperty(PropertyName = "password")]
        public string Password
        {
            get { return password; }
            set { password = value; RaisePropertyChanged("Password"); }
        }

        private string state;
        /// <summary>
        /// 获取或设置状态
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string State
        {
            get { return state; }
            set { state = value; RaisePropertyChanged("State"); }
        }

        private string createTime;
        /// <summary>
        /// 获取或设置创建时间
        /// </summary>
        [JsonProperty(PropertyName="createTime")]
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; RaisePropertyChanged("CreateTime"); }
        }

        private string updateTime;
        /// <summary>
        /// 获取或设置更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public string UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; RaisePropertyChanged("UpdateTime"); }
        }

    }
}
