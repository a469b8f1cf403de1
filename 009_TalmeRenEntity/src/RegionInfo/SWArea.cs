/*
 * District entity with change notification, read from and written to JSON under the keys "Id" and
 * "regionValue"; both values start as empty strings rather than null.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.RegionInfo
{
    [JsonObject()]
    public class SWArea : NotificationObject
    {
        private string strAreaId = string.Empty;
        /// <summary>
        /// 区Id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string StrAreaId
        {
            get { return strAreaId; }
            set { strAreaId = value; RaisePropertyChanged("StrAreaId"); }
        }

        /// <summary>
        /// Starts empty, so a JSON object without "regionValue" leaves the name as an empty string.
        /// </summary>
        private string strAreaName = string.Empty;

        /// <summary>
        /// 区名称
        /// </summary>
        [JsonProperty(PropertyName = "regionValue")]
        public string StrAreaName
        {
            get { return strAreaName; }
            set { strAreaName = value; RaisePropertyChanged("StrAreaName"); }
        }
    }
}
