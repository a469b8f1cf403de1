/*
 * Configures the word-fill game as a Json.NET object on top of SWGameConfig. It holds palace and
 * tip images as GameImageInfo, a SWXiaoXiaoLeCharacter layout, a list of words and a level, each
 * under its own key.
 */
using Newtonsoft.Json;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.XiaoXiaoLe
{
    /// <summary>
    /// 疯狂填词配置
    /// </summary>
    [JsonObject]
    public class SWXiaoXiaoLeConfig : SWGameConfig
    {
        /// <summary>
        /// 游戏背景/宫殿
        /// </summary>
        GameImageInfo palaceImg;
        /// <summary>
        /// 提示信息
        /// </summary>
        GameImageInfo tipInfo;
        /// <summary>
        /// 字符信息
        /// </summary>
        SWXiaoXiaoLeCharacter character;
        /// <summary>
        /// 字符库
        /// </summary>
        List<string> words;
        /// <summary>
        /// 游戏等级
        /// </summary>
        SWGameLevel level;
        /// <summary>
        /// 游戏背景/宫殿
        /// </summary>
        [JsonProperty(PropertyName = "palaceinfo")]
        public GameImageInfo PalaceImg
        {
            // PalaceImg maps to the key palaceinfo, not the property name, so JSON written for
            // this class must use palaceinfo or the value stays null.
            get
            {
                return palaceImg;
            }
            set
            {
                palaceImg = value;
                RaisePropertyChanged("PalaceImg");
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        [JsonProperty(PropertyName = "tipinfo")]
        public GameImageInfo TipInfo
        {
            get
            {
                return tipInfo;
            }
            set
            {
                tipInfo = value;
                RaisePropertyChanged("TipInfo");
            }
        }
        /// <summary>
        /// 字符配置
        /// </summary>
        [JsonProperty(PropertyName = "characterinfo")]
        public SWXiaoXiaoLeCharacter CharacterInfo
        {
            // CharacterInfo is deserialized directly into the subtype, so its selected and right
            // keys are read along with the base image keys.
            get
            {
                return character;
            }
            set
            {
                character = value;
                RaisePropertyChanged("CharacterInfo");
            }
        }
        /// <summary>
        /// 词库
        /// </summary>
        [JsonProperty(PropertyName = "words")]
        public List<string> LstWords
        {
            // LstWords stays null when the JSON has no words key. Its contents are not checked for
            // empty or duplicate words.
            get
            {
                return words;
            }
            set
            {
                words = value;
                RaisePropertyChanged("LstWords");
            }
        }
        /// <summary>
        /// 游戏等级
        /// </summary>
        [JsonProperty(PropertyName = "level")]
        public SWGameLevel Level
        {
            // Level is kept apart from the GameLevel on SWXiaoXiaoLeGameData's base class; nothing
            // here copies one to the other.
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
    }
}
