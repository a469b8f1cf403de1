/*
 * Configuration for the group game, extending SWGameConfig. It holds the title font size and
 * brush, title text under "content", item images under "items", correct answers under "answers",
 * distractors under "disturb" and a difficulty Level. Every setter writes its field and raises
 * PropertyChanged with the property's name, without validation. Lists and the brush therefore stay
 * null, and numbers stay 0, until they are assigned.
 */
using System.Collections.Generic;
using System.Windows.Media;

using TalmeRen.Enumerates;

using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Group
{
    /// <summary>
    /// 游戏：分组
    /// </summary>
    [JsonObject]
    public class SWGroupConfig : SWGameConfig
    {
        #region 可变属性

        /// <summary>
        /// 标题文字大小
        /// </summary>
        [JsonProperty(PropertyName = "titlefontsize")]
        public double DblTitleFontSize
        {
            get
            {
                return fontsize;
            }
            set
            {
                fontsize = value;

                RaisePropertyChanged("DblTitleFontSize");
            }
        }

        /// <summary>
        /// 标题文字颜色
        /// </summary>
        [JsonProperty(PropertyName = "titlefontcolor")]
        public Brush TitleFontColor
        {
            get
            {
                return fontcolor;
            }
            set
            {
                fontcolor = value;

                RaisePropertyChanged("TitleFontColor");
            }
        }

        /// <summary>
        /// 选项图片信息
        /// </summary>
        [JsonProperty(PropertyName = "items")]
        public List<SWGroupItemImage> LstItemsImg
        {
            // Each SWGroupItemImage adds right and wrong image paths to what GameImageInfo holds.
            get
            {
                return itemImgs;
            }
            set
            {
                itemImgs = value;

                RaisePropertyChanged("LstItemsImg");
            }
        }

        /// <summary>
        /// 标题文字
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public string TitleContent
        {
            get
            {
                return content;
            }
            set
            {
                content = value;

                RaisePropertyChanged("TitleContent");
            }
        }

        /// <summary>
        /// 正确的答案
        /// </summary>
        [JsonProperty(PropertyName = "answers")]
        public List<string> LstAnswers
        {
            // Answers and distractors are separate lists. Nothing here stops a string from
            // appearing in both lists, or twice in one.
            get
            {
                return answer;
            }
            set
            {
                answer = value;

                RaisePropertyChanged("LstAnswers");
            }
        }

        /// <summary>
        /// 干扰项
        /// </summary>
        [JsonProperty(PropertyName = "disturb")]
        public List<string> LstDisturb
        {
            get
            {
                return disturb;
            }
            set
            {
                disturb = value;

                RaisePropertyChanged("LstDisturb");
            }
        }

        /// <summary>
        /// 难度级别
        /// </summary>
        [JsonProperty(PropertyName = "level")]
        public SWGameLevel Level
        {
            // If JSON omits "level", the field keeps the enum's zero value. Json.NET reads enums
            // from either numbers or member names.
            get
            {
                return level;
            }
            set
            {
                level = value;

                RaisePropertyChanged("Level");
            }
        }

        #endregion

        #region 私有属性

        private double fontsize;
        private Brush fontcolor;
        private List<SWGroupItemImage> itemImgs;
        private string content;
        private List<string> answer;
        private List<string> disturb;
        private SWGameLevel level;

        #endregion

    }
}
