/*
 * A key/value string pair read from the JSON keys "key" and "value", with notifying setters.
 */
using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.FillBlank
{
    /// <summary>
    /// 游戏：填空
    /// </summary>
    [JsonObject]
    public class SWFillBlankItem : NotificationObject
    {
        /// <summary>
        /// 图片
        /// </summary>
        [JsonProperty(PropertyName = "key")]
        public string StrKey
        {
            get
            {
                return key;
            }
            set
            {
                key = value;

                RaisePropertyChanged("StrKey");
            }
        }

        /// <summary>
        /// 文字
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string StrValue
        {
            get
            {
                return strvalue;
            }
            set
            {
                // The field is named strvalue rather than value because inside a setter value is
                // the implicit parameter. Writing value = value would assign the parameter to
                // itself and leave the field unchanged.
                strvalue = value;

                RaisePropertyChanged("StrValue");
            }
        }

        private string key;
        /// <summary>
        /// 文字
        /// </summary>
        private string strvalue;
    }
}
