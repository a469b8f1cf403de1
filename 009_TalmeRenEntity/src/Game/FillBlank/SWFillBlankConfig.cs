/*
 * Configuration for the fill-in-the-blank game, extending SWGameConfig. It holds a drop sound
 * path, a blank background path, font size and brush for the title and for the answers, the
 * passage under "content", answer items under "answers" and distractor strings under "disturb".
 * Each setter assigns its field and raises PropertyChanged with the matching name, and none checks
 * its input. Numbers start at 0 and references at null until JSON or a caller assigns them. A
 * missing key can therefore deliver a zero font size or a null brush to the view.
 */
using System.Collections.Generic;
using System.Windows.Media;


using TalmeRen.Enumerates;

using TalmeRen.Entity.Game.Interface;

using Newtonsoft.Json;


namespace TalmeRen.Entity.Game.FillBlank
{
    /// <summary>
    /// 游戏：填空
    /// </summary>
    [JsonObject]
    public class SWFillBlankConfig : SWGameConfig
    {
        #region 可变属性

        /// <summary>
        /// 落下音乐
        /// </summary>
        [JsonProperty(PropertyName = "dropmusic")]
        public string StrDropMusicPath
        {
            get
            {
                return dropMusic;
            }
            set
            {
                dropMusic = value;

                RaisePropertyChanged("StrDropMusicPath");
            }
        }

        /// <summary>
        /// 填空背景
        /// </summary>
        [JsonProperty(PropertyName = "itemImage")]
        public string StrItemImgPath
        {
            // Unlike the all-lowercase keys around it, this key is "itemImage". Json.NET writes it
            // with that exact casing and, when reading, falls back to a case-insensitive match.
            get
            {
                return itemImg;
            }
            set
            {
                itemImg = value;

                RaisePropertyChanged("StrItemImgPath");
            }
        }

        /// <summary>
        /// 标题文字大小
        /// </summary>
        [JsonProperty(PropertyName = "titlefontsize")]
        public double DblTitleFontSize
        {
            get
            {
                return titlefontsize;
            }
            set
            {
                titlefontsize = value;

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
                return titlefontcolor;
            }
            set
            {
                titlefontcolor = value;

                RaisePropertyChanged("TitleFontColor");
            }
        }

        /// <summary>
        /// 答案文字大小
        /// </summary>
        [JsonProperty(PropertyName = "answerfontsize")]
        public double DblAnswerFontSize
        {
            // The answer font settings are separate from the title ones; setting one pair never
            // changes the other.
            get
            {
                return answerfontsize;
            }
            set
            {
                answerfontsize = value;

                RaisePropertyChanged("DblAnswerFontSize");
            }
        }
        /// <summary>
        /// 答案文字颜色
        /// </summary>
        [JsonProperty(PropertyName = "answerfontcolor")]
        public Brush AnswerFontColor
        {
            get
            {
                return answerfontcolor;
            }
            set
            {
                answerfontcolor = value;

                RaisePropertyChanged("AnswerFontColor");
            }
        }


        /// <summary>
        /// 内容
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public string StrContent
        {
            get
            {
                return content;
            }
            set
            {
                content = value;

                RaisePropertyChanged("StrContent");
            }
        }

        /// <summary>
        /// 答案
        /// </summary>
        [JsonProperty(PropertyName = "answers")]
        public List<SWFillBlankItem> LstAnswer
        {
            // Each SWFillBlankItem holds a "key" string and a "value" string; how they relate to
            // StrContent is decided by the code that reads this config.
            get
            {
                return answers;
            }
            set
            {
                answers = value;

                RaisePropertyChanged("LstAnswer");
            }
        }

        /// <summary>
        /// 干扰项
        /// </summary>
        [JsonProperty(PropertyName = "disturb")]
        public List<string> LstDisturb
        {
            // Distractors are plain strings, unlike LstAnswer, so they carry no key.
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

        #endregion

        #region 私有属性

        private string dropMusic;
        private string itemImg;

        private double titlefontsize;
        private Brush titlefontcolor;

        private double answerfontsize;
        private Brush answerfontcolor;

        private string content;

        private List<SWFillBlankItem> answers;
        private List<string> disturb;

        #endregion
    }
}
