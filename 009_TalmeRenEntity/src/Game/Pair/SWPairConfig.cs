/*
 * Configuration for the pair game, extending SWGameConfig and implementing IGameQuestion. It holds
 * an insert offset and an answer split line as numbers, a drop sound path, image info for titles
 * and for answers, pair entries under "titles" and distractor strings under "disturb". Each setter
 * writes its field and raises PropertyChanged under the matching name, with nothing validated or
 * defaulted, so missing keys leave 0 or null.
 */
using System.Collections.Generic;

using TalmeRen.Entity.Game.Interface;

using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// 游戏：搭配
    /// </summary>
    [JsonObject]
    public class SWPairConfig : SWGameConfig, IGameQuestion
    {
        #region 可变属性

        /// <summary>
        /// 进入间距
        /// </summary>
        [JsonProperty(PropertyName = "insertoffset")]
        public double DblInsertOffset
        {
            get
            {
                return insertoffset;
            }
            set
            {
                insertoffset = value;

                RaisePropertyChanged("DblInsertOffset");
            }
        }

        /// <summary>
        /// No unit or range is enforced for either number, and both stay 0 when the JSON key is
        /// missing.
        /// </summary>
        [JsonProperty(PropertyName = "answersplitline")]
        public double DblAnswerSplitline
        {
            get
            {
                return answersplitline;
            }
            set
            {
                answersplitline = value;

                RaisePropertyChanged("DblAnswerSplitline");
            }
        }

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

        [JsonProperty(PropertyName = "titleinfo")]
        public GameImageInfo TitleInfo
        {
            get
            {
                return titleInfo;
            }
            set
            {
                titleInfo = value;

                RaisePropertyChanged("TitleInfo");
            }
        }

        [JsonProperty(PropertyName = "answerinfo")]
        public GameImageInfo AnswerInfo
        {
            get
            {
                return answerInfo;
            }
            set
            {
                answerInfo = value;

                RaisePropertyChanged("AnswerInfo");
            }
        }

        /// <summary>
        /// Each SWPairTitle carries one content string together with its answer string, while
        /// distractors sit in a separate list of plain strings.
        /// </summary>
        [JsonProperty(PropertyName = "titles")]
        public List<SWPairTitle> LstTitles
        {
            get
            {
                return titles;
            }
            set
            {
                titles = value;

                RaisePropertyChanged("LstTitles");
            }
        }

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

        #endregion

        #region 私有属性

        private double insertoffset;
        private double answersplitline;
        private string dropMusic;
        private GameImageInfo titleInfo;
        private GameImageInfo answerInfo;

        private List<SWPairTitle> titles;
        private List<string> disturb;

        #endregion
    }
}
