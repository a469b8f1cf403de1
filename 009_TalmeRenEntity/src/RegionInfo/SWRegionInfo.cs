/*
 * Root of the region tree, holding the list of provinces read from the JSON key "childrenList".
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalmeRen.Entity.RegionInfo
{
    /// <summary>
    /// 区域详细信息实体
    /// </summary>
    public class SWRegionInfo : NotificationObject
    {
        //// 商校省
        private List<SWRegionProvince> lstSwProvince;

        /// <summary>
        /// 省
        /// </summary>
        [JsonProperty(PropertyName = "childrenList")]
        public List<SWRegionProvince> LstSwProvince
        {
            // Creates an empty list when none is set, so callers can iterate or add without a null
            // check; the creation itself raises no notification.
            get
            {
                if (lstSwProvince == null)
                {
                    lstSwProvince = new List<SWRegionProvince>();
                }
                return lstSwProvince;
            }
            set { lstSwProvince = value; RaisePropertyChanged("LstSwProvince"); }
        }
    }
}
