/*
 * Extends SWFixImage with one extra path read from "thumb", raising PropertyChanged when it is
 * replaced; everything else comes from the base class.
 */
using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Classify
{
    [JsonObject]
    public class SWConnectionLine : SWFixImage
    {
        [JsonProperty(PropertyName = "thumb")]
        public string StrThumbPath
        {
            get
            {
                return thumbPath;
            }
            set
            {
                thumbPath = value;

                RaisePropertyChanged("StrThumbPath");
            }
        }

        #region 属性变量

        private string thumbPath;

        #endregion
    }
}
