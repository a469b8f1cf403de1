/*
 * Extends GameImageInfo with two image paths for a classify answer, one under "normal" and one
 * under "action", each setter raising PropertyChanged with its own property name.
 */
using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Classify
{
    /// <summary>
    /// 游戏：分类
    /// </summary>
    [JsonObject]
    public class SWAnswerImageInfo : GameImageInfo
    {
        #region 可变属性

        [JsonProperty(PropertyName = "action")]
        public string StrActionImagePath
        {
            get
            {
                return actionImagePath;
            }
            set
            {
                // Both paths start null; choosing which one to show is left to whatever binds to
                // this object.
                actionImagePath = value;

                RaisePropertyChanged("StrActionImagePath");
            }
        }

        [JsonProperty(PropertyName = "normal")]
        public string StrNormalImagePath
        {
            get
            {
                return normalImagePath;
            }
            set
            {
                normalImagePath = value;

                RaisePropertyChanged("StrNormalImagePath");
            }
        }

        #endregion

        #region 属性变量

        private string actionImagePath;
        private string normalImagePath;

        #endregion
    }
}
