/*
 * Base for the province entity that carries the parent region's id and name under the JSON keys
 * "parentId" and "parentName"; both start as empty strings and notify on change.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.RegionInfo
{
    ///商校省,商校可以没有省

    public class SWRegion : NotificationObject
    {
        private string strRegionId = string.Empty;
        /// <summary>
        /// 省ID
        /// </summary>
        [JsonProperty(PropertyName = "parentId")]
        public string StrRegionId
        {
            get { return strRegionId; }
            set { strRegionId = value; RaisePropertyChanged("StrRegionId"); }
        }

        private string strRegionName = string.Empty;

        /// <summary>
        /// 省名称
        /// </summary>
        [JsonProperty(PropertyName = "parentName")]
        public string StrRegionName
        {
            get { return strRegionName; }
            set { strRegionName = value; RaisePropertyChanged("StrRegionName"); }
        }
    }
}
