/*
 * City entity that maps "Id" and "regionValue" and holds its districts under "childrenList",
 * forming the city level of the province, city and district tree read from JSON.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.RegionInfo
{
    /// <summary>
    /// 城市实体
    /// </summary>
    [JsonObject()]
    public class SWCity : NotificationObject
    {
        private string strCityId = string.Empty;
        /// <summary>
        /// 城市ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string StrCityId
        {
            get { return strCityId; }
            set { strCityId = value; RaisePropertyChanged("StrCityId"); }
        }

        private string strCityName = string.Empty;

        /// <summary>
        /// 城市名称
        /// </summary>
        [JsonProperty(PropertyName = "regionValue")]
        public string StrCityName
        {
            get { return strCityName; }
            set { strCityName = value; RaisePropertyChanged("StrCityName"); }
        }

        private List<SWArea> lstSwArea;

        /// <summary>
        /// 区
        /// </summary>
        [JsonProperty(PropertyName = "childrenList")]
        public List<SWArea> LstSwArea
        {
            // The getter creates an empty list when the field is null, so readers get a list even
            // if JSON omitted "childrenList" or null was assigned; that creation raises no
            // notification.
            get
            {
                if (lstSwArea == null)
                {
                    lstSwArea = new List<SWArea>();
                }
                return lstSwArea;
            }
            set { lstSwArea = value; RaisePropertyChanged("LstSwArea"); }
        }

    }
}
