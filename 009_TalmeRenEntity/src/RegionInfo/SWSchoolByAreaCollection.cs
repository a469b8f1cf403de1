/*
 * Wraps the list of schools for one area, read from the JSON key "childrenList".
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
namespace TalmeRen.Entity.RegionInfo
{
    public class SWSchoolByAreaCollection : NotificationObject
    {
        //// 商校学校
        private List<SWSchoolByArea> lstSwSchoolByArea;

        /// <summary>
        /// 学校
        /// </summary>
        [JsonProperty(PropertyName = "childrenList")]
        public List<SWSchoolByArea> LstSwSchoolByArea
        {
            // Unlike the region list getters, this one creates no empty list, so it returns null
            // until the property is set or deserialized.
            get
            {
                return lstSwSchoolByArea;
            }
            set { lstSwSchoolByArea=   value; RaisePropertyChanged("LstSwSchoolByArea"); }
        }
    }
}
