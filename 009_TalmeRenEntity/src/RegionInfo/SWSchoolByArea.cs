/*
 * School entry of an area's school list with an id, a name and a state, mapped to "id",
 * "schoolName" and "state".
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.RegionInfo
{
    [JsonObject()]
    public class SWSchoolByArea : NotificationObject
    {
        private string strSchoolId;
        [JsonProperty(PropertyName = "id")]
        public string StrSchoolId
        {
            get { return strSchoolId; }
            set { strSchoolId = value; RaisePropertyChanged("StrSchoolId"); }
        }

        private string strSchoolName;
        [JsonProperty(PropertyName = "schoolName")]
        public string StrSchoolName
        {
            get
            { return strSchoolName; }
            set
            {
                strSchoolName = value; 
                RaisePropertyChanged("StrSchoolName");
            }
        }

        private EnumSchoolState enumState;
        /// <summary>
        /// Json.NET writes this enum as a number unless a string converter is configured, and reads
        /// either the number or the member name.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public EnumSchoolState EnumState
        {
            get { return enumState; }
            set { enumState = value; RaisePropertyChanged("EnumState"); }
        }
    }
}
