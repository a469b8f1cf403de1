/*
 * One pair entry read from JSON: the content under "content" and its answer under "answer", both
 * with notifying setters.
 */
using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// 游戏：搭配
    /// </summary>
    [JsonObject]
    public class SWPairTitle : NotificationObject
    {
        #region 可变属性

        [JsonProperty(PropertyName = "content")]
        public string StrContent
        {
            get { return content; }
            set 
            {
                content = value;

                RaisePropertyChanged("StrContent");
            }
        }

        [JsonProperty(PropertyName = "answer")]
        public string StrAnswer 
        {
            get { return answer; }
            set 
            {
                // Content and answer are set separately, so between the two assignments a binding
                // can see the new content with the old answer.
                answer = value;

                RaisePropertyChanged("StrAnswer");
            }
        }

        #endregion

        #region 私有属性

        private string content;
        private string answer;

        #endregion
    }
}
