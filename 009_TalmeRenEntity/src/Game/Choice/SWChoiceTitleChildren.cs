/*
 * Represents one choice question: its text from "question", the option strings from "options" and
 * an integer from "answer", each setter raising PropertyChanged. The options list starts null, and
 * only replacing the list notifies; editing its items does not.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWChoiceTitleChildren : NotificationObject
    {
        #region 构造函数

        public SWChoiceTitleChildren()
        { }

        #endregion

        #region 公共属性

        /// <summary>
        /// 题目
        /// </summary>
        [JsonProperty(PropertyName = "question")]
        public string StrQuestion
        {
            get
            {
                return question;
            }
            set
            {
                question = value;

                RaisePropertyChanged("StrQuestion");
            }
        }

        /// <summary>
        /// 选项
        /// </summary>
        [JsonProperty(PropertyName = "options")]
        public List<string> LstOptions
        {
            get
            {
                return options;
            }
            set
            {
                options = value;

                RaisePropertyChanged("LstOptions");
            }
        }

        /// <summary>
        /// 答案
        /// </summary>
        [JsonProperty(PropertyName = "answer")]
        public int IntAnswer 
        {
            get
            {
                return answer;
            }
            set
            {
                // The answer is stored as given. Nothing here ties it to LstOptions' count, so any
                // range rule, and whether it counts from 0 or 1, belongs to the code that reads
                // it.
                answer = value;

                RaisePropertyChanged("IntAnswer");
            }
        }

        #endregion

        #region 私有属性

        private string question;
        private List<string> options;
        private int answer;

        #endregion
    }
}
