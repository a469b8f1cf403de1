/*
 * Holds an x/y offset pair read from the JSON keys "x" and "y", each setter raising
 * PropertyChanged under its own property name. Both start at 0 and change independently, so a
 * binding can briefly see a new X with the old Y.
 */
using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWChoiceOptionPoint : NotificationObject
    {
        #region 构造函数

        public SWChoiceOptionPoint()
        { }

        #endregion

        #region 公共属性

        /// <summary>
        /// X轴偏移量
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public double DblX
        {
            get
            {
                return x;
            }
            set
            {
                x = value;

                RaisePropertyChanged("DblX");
            }
        }

        /// <summary>
        /// Y轴偏移量
        /// </summary>
        [JsonProperty(PropertyName = "y")]
        public double DblY
        {
            get
            {
                return y;
            }
            set
            {
                y = value;

                RaisePropertyChanged("DblY");
            }
        }

        #endregion

        #region 私有属性

        private double x;
        private double y;

        #endregion
    }
}
