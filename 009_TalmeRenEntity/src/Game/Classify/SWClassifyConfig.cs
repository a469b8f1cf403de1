/*
 * Configuration for the classify game, extending SWGameConfig and implementing IGameQuestion. It
 * carries the titles under "titles", image info for titles and answers, a logo under "logo" and
 * connecting-line art under "connectingline". Every member is a reference that stays null until
 * JSON or a caller assigns it. Each setter raises PropertyChanged so bound views pick up a
 * replaced object, but changes inside a held list or object bypass these setters and raise nothing
 * here.
 */
using System.Collections.Generic;

using TalmeRen.Entity.Game.Interface;

using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Classify
{
    /// <summary>
    /// 游戏：分类
    /// </summary>
    [JsonObject]
    public class SWClassifyConfig : SWGameConfig, IGameQuestion
    {
        /// <summary>
        /// 题目
        /// </summary>
        [JsonProperty(PropertyName = "titles")]
        public List<SWClassifyTitle> LstTitles
        {
            get
            {
                return lsttitle;
            }
            set
            {
                lsttitle = value;

                RaisePropertyChanged("LstTitles");
            }
        }

        /// <summary>
        /// 题目图片
        /// </summary>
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

        /// <summary>
        /// 选项图片
        /// </summary>
        [JsonProperty(PropertyName = "answerinfo")]
        public SWAnswerImageInfo AnswerInfo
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
        /// logo
        /// </summary>
        [JsonProperty(PropertyName = "logo")]
        public SWFixImage FixImg
        {
            get
            {
                return fixImg;
            }
            set
            {
                fixImg = value;

                RaisePropertyChanged("FixImg");
            }
        }

        /// <summary>
        /// SWConnectionLine derives from SWFixImage, so this key carries whatever SWFixImage holds
        /// plus a "thumb" path.
        /// </summary>
        [JsonProperty(PropertyName = "connectingline")]
        public SWConnectionLine ConnectionLine 
        {
            get
            {
                return connectionLine;
            }
            set
            {
                connectionLine = value;

                RaisePropertyChanged("ConnectionLine");
            }
        }

        #region 属性变量

        private List<SWClassifyTitle> lsttitle;
        private GameImageInfo titleInfo;
        private SWAnswerImageInfo answerInfo;
        private SWFixImage fixImg;
        private SWConnectionLine connectionLine;

        #endregion
    }
}
