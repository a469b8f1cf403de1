/*
 * Describes the saved settings of a choice-question game as a Json.NET object. It extends
 * SWGameConfig with a bullet sound and image, a machine, the question stem, one option layout,
 * three lists of option points and a level. Each property maps to one JSON key through
 * JsonProperty, so the serialized object holds these keys next to the base class keys. Every
 * setter stores the value and then raises PropertyChanged for its own name through the inherited
 * Prism NotificationObject. There is no comparison with the old value, so assigning the same value
 * again still notifies bindings.
 */
using Newtonsoft.Json;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Choice
{/// <summary>
 /// 选择游戏配置
 /// </summary>
    [JsonObject]
    public class SWChoiceConfig : SWGameConfig
    {
        /// <summary>
        /// 子弹飞出效果音乐
        /// </summary>
        private string bulletPath;
        /// <summary>
        /// 子弹图片
        /// </summary>
        GameImageInfo bulletinfo;
        /// <summary>
        /// 机器人
        /// </summary>
        SWMachineInfo machineinfo;
        /// <summary>
        /// 题干
        /// </summary>
        SWChoiceTitle titleinfo;
        /// <summary>
        /// 答案
        /// </summary>
        SWChoiceOption answerinfo;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo4;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo3;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo2;
        /// <summary>
        /// 游戏等级
        /// </summary>
        SWGameLevel level;
        /// <summary>
        /// 子弹飞出效果音乐
        /// </summary>
        [JsonProperty(PropertyName = "bulletout")]
        public string StrBulletoutMusicPath
        {
            // The value is read from and written to the JSON key bulletout, not the property name.
            // Renaming the property keeps stored files loadable; renaming the key would not.
            get
            {
                return bulletPath;
            }
            set
            {
                // The field is assigned before the notification, so a handler that reads
                // StrBulletoutMusicPath during the event already sees the new path.
                bulletPath = value;
                // The string must match the property name exactly, or bound views keep showing the
                // old value.
                RaisePropertyChanged("StrBulletoutMusicPath");
            }
        }

        /// <summary>
        /// 子弹图片
        /// </summary>
        [JsonProperty(PropertyName = "bulletinfo")]
        public GameImageInfo BulletInfo
        {
            get
            {
                return bulletinfo;
            }
            set
            {
                bulletinfo = value;
                RaisePropertyChanged("BulletInfo");
            }
        }
        /// <summary>
        /// 机器人
        /// </summary>
        [JsonProperty(PropertyName = "machineinfo")]
        public SWMachineInfo MachineInfo
        {
            get
            {
                return machineinfo;
            }
            set
            {
                machineinfo = value;
                RaisePropertyChanged("MachineInfo");
            }
        }
        /// <summary>
        /// 题干
        /// </summary>
        [JsonProperty(PropertyName = "titleinfo")]
        public SWChoiceTitle TitleInfo
        {
            get
            {
                return titleinfo;
            }
            set
            {
                titleinfo = value;
                RaisePropertyChanged("TitleInfo");
            }
        }
        /// <summary>
        /// 选项
        /// </summary>
        [JsonProperty(PropertyName = "answerinfo")]
        public SWChoiceOption Answerinfo
        {
            // Answerinfo is one SWChoiceOption under the key answerinfo, separate from the
            // numbered point lists below.
            get
            {
                return answerinfo;
            }
            set
            {
                answerinfo = value;
                RaisePropertyChanged("Answerinfo");
            }
        }
        /// <summary>
        /// 选项4
        /// </summary>
        [JsonProperty(PropertyName = "answerinfo4")]
        public List<SWChoiceOptionPoint> Answerinfo4
        {
            // Answerinfo4, Answerinfo3 and Answerinfo2 are separate lists under the keys
            // answerinfo4, answerinfo3 and answerinfo2. Each stays null until it is assigned or
            // read from JSON that contains its key.
            get
            {
                return answerinfo4;
            }
            set
            {
                // Only replacing the whole list raises a notification. Adding to or removing from
                // the existing List<T> raises nothing, because List<T> reports no changes.
                answerinfo4 = value;
                RaisePropertyChanged("Answerinfo4");
            }
        }
        /// <summary>
        /// 选项3
        /// </summary>
        [JsonProperty(PropertyName = "answerinfo3")]
        public List<SWChoiceOptionPoint> Answerinfo3
        {
            get
            {
                return answerinfo3;
            }
            set
            {
                answerinfo3 = value;
                RaisePropertyChanged("Answerinfo3");
            }
        }
        /// <summary>
        /// 选项2
        /// </summary>
        [JsonProperty(PropertyName = "answerinfo2")]
        public List<SWChoiceOptionPoint> Answerinfo2
        {
            get
            {
                return answerinfo2;
            }
            set
            {
                answerinfo2 = value;
                RaisePropertyChanged("Answerinfo2");
            }
        }
        /// <summary>
        /// 游戏等级
        /// </summary>
        [JsonProperty(PropertyName = "level")]
        public SWGameLevel Level
        {
            // Level is stored under the key level and is kept apart from the GameLevel property of
            // SWGameData.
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
