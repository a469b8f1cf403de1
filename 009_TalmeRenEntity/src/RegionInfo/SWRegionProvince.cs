/*
 * Province entity in the region tree: it inherits the parent id and name from SWRegion, adds its
 * own id and name under "Id" and "regionValue", and lists its cities under "childrenList". One
 * JSON object thus fills both the parent pair and the province's own pair.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalmeRen.Entity.RegionInfo
{
    /// <summary>
    /// 省实体
    /// </summary>
    [JsonObject()]
    public class SWRegionProvince : SWRegion
    {
        private List<SWCity> lstSwCity;

        private string strProvinceId = string.Empty;
        /// <summary>
        /// 省ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string StrProvinceId
        {
            get { return strProvinceId; }
            set { strProvinceId = value; RaisePropertyChanged("StrProvinceId"); }
        }

        private string strProvinceName = string.Empty;

        /// <summary>
        /// 省名称
        /// </summary>
        [JsonProperty(PropertyName = "regionValue")]
        public string StrProvinceName
        {
            get { return strProvinceName; }
            set { strProvinceName = value; RaisePropertyChanged("StrProvinceName"); }
        }



        /// <summary>
        /// 城市
        /// </summary> 
        [JsonProperty(PropertyName = "childrenList")]
        public List<SWCity> LstSwCity
        {
            // Like the other list getters, a missing list is replaced by a new empty one on first
            // read, without a notification.
            get
            {
                if (lstSwCity == null)
                {
                    lstSwCity = new List<SWCity>();
                }
                return lstSwCity;
            }
            set { lstSwCity = value; RaisePropertyChanged("LstSwCity"); }
        }
    }
}
