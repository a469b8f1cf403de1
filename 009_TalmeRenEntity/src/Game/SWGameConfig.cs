/*
 * Serves as the common Json.NET-serialized configuration of a game template. It holds the template
 * id, version, type and name, the preview and background images, a split line position, the stem
 * direction, the background, right and wrong music paths, and a creation time. SWChoiceConfig and
 * SWXiaoXiaoLeConfig derive from it, so their JSON objects carry these keys as well as their own.
 * Every setter assigns and then raises PropertyChanged through Prism's NotificationObject, with no
 * equality check. StrConfigPath is the only member excluded from JSON, so after deserialization it
 * stays null until code sets it.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏配置
    /// </summary>
    [JsonObject]
    public class SWGameConfig : NotificationObject
    {
        #region 数据成员
        /// <summary>
        /// 游戏模版Id
        /// </summary>
        private string templateId;
        /// <summary>
        /// 游戏版本
        /// </summary>
        private string version;
        /// <summary>
        /// 游戏类型
        /// </summary>
        private SWGameType type;

        /// <summary>
        /// 应用名
        /// </summary>
        private string gameName;

        /// <summary>
        /// 预览图片
        /// </summary>
        private string previewImg;

        /// <summary>
        /// 背景图片
        /// </summary>
        private string backgroundImg;

        /// <summary>
        /// 分割线位置
        /// </summary>
        private double splitline;

        /// <summary>
        /// 题干部分位置
        /// </summary>
        private SWGameDirection titleDirection;

        /// <summary>
        /// 背景音乐
        /// </summary>
        private string bgm;
        /// <summary>
        /// 正确音乐
        /// </summary>
        private string rightMusic;

        /// <summary>
        /// 错误音乐
        /// </summary>
        private string wrongMusic;

        /// <summary>
        /// 创建时间
        /// </summary>
        private long createTime;

        /// <summary>
        /// 配置文件路径
        /// </summary>
        private string configPath;
        #endregion
        #region 接口定义
        /// <summary>
        /// 游戏模版Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string StrTemplateId
        {
            // StrTemplateId is stored under the key id. Configs sharing the same id are neither
            // told apart nor rejected here.
            get
            {
                return templateId;
            }
            set
            {
                templateId = value;
                RaisePropertyChanged("StrTemplateId");
            }
        }
        /// <summary>
        /// 游戏版本
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string StrVersion
        {
            // The version is kept as a raw string; nothing in this class parses or compares it.
            get
            {
                return version;
            }
            set
            {
                version = value;
                RaisePropertyChanged("StrVersion");
            }
        }
        /// <summary>
        /// 游戏类型
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public SWGameType Type
        {
            // How Json.NET writes this enum, as a number or a name, depends on the serializer
            // settings and any converter on SWGameType.
            get
            {
                return type;
            }
            set
            {
                type = value;
                RaisePropertyChanged("Type");
            }
        }
        /// <summary>
        /// 游戏名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string StrGameName
        {
            get
            {
                return gameName;
            }
            set
            {
                gameName = value;
                RaisePropertyChanged("StrGameName");
            }
        }
        /// <summary>
        /// 预览图片
        /// </summary>
        [JsonProperty(PropertyName = "preview")]
        public string StrPreviewPath
        {
            get
            {
                return previewImg;
            }
            set
            {
                previewImg = value;
                RaisePropertyChanged("StrPreviewPath");
            }
        }
        /// <summary>
        /// 游戏背景图片
        /// </summary>
        [JsonProperty(PropertyName = "background")]
        public string BackgroundImg
        {
            get
            {
                return backgroundImg;
            }
            set
            {
                backgroundImg = value;
                RaisePropertyChanged("BackgroundImg");
            }
        }
        /// <summary>
        /// 分割线位置
        /// </summary>
        [JsonProperty(PropertyName = "splitline")]
        public double DblSplitLine
        {
            // DblSplitLine is a double with no range enforced; any value, including a negative
            // one, is stored and notified.
            get
            {
                return splitline;
            }
            set
            {
                splitline = value;
                RaisePropertyChanged("DblSplitLine");
            }
        }
        /// <summary>
        /// 题干位置
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public SWGameDirection TitleDirection
        {
            // TitleDirection is stored under the key direction. It holds the enum's zero value
            // until it is set or loaded.
            get
            {
                return titleDirection;
            }
            set
            {
                titleDirection = value;
                RaisePropertyChanged("TitleDirection");
            }
        }
        /// <summary>
        /// 背景音乐
        /// </summary>
        [JsonProperty(PropertyName = "bgmusic")]
        public string StrBgmPath
        {
            // The three music paths are independent strings; null or empty values are stored
            // without checks.
            get
            {
                return bgm;
            }
            set
            {
                bgm = value;
                RaisePropertyChanged("StrBgmPath");
            }
        }
        /// <summary>
        /// 正确音乐
        /// </summary>
        [JsonProperty(PropertyName = "rightmusic")]
        public string StrRightMusicPath
        {
            get
            {
                return rightMusic;
            }
            set
            {
                rightMusic = value;
                RaisePropertyChanged("StrRightMusicPath");
            }
        }

        /// <summary>
        /// 错误音乐
        /// </summary>
        [JsonProperty(PropertyName = "wrongmusic")]
        public string StrWrongMusicPath
        {
            get
            {
                return wrongMusic;
            }
            set
            {
                wrongMusic = value;
                RaisePropertyChanged("StrWrongMusicPath");
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createdTime")]
        public long CreateTime
        {
            // CreateTime uses the key createdTime, the only camel-cased key here. Its unit is not
            // defined by this class.
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
                RaisePropertyChanged("CreateTime");
            }
        }
        /// <summary>
        /// 配置文件路径
        /// </summary>
        [JsonIgnore]
        public string StrConfigPath
        {
            // JsonIgnore keeps the local file location out of the saved JSON, so the path is never
            // read back from a file and is only what code assigns at run time.
            get
            {
                return configPath;
            }
            set
            {
                configPath = value;
                RaisePropertyChanged("StrConfigPath");
            }
        }
        #endregion
    }
}
