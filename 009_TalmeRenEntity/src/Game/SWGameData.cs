/*
 * Holds the in-play state shared by every game kind: the config it came from (id and file path),
 * the game type, name, background and music paths, the list of players, the level, the remaining
 * time, and whether background music may play. SWChoiceGameData and SWXiaoXiaoLeGameData extend it
 * with their own content. Unlike SWGameConfig it carries no JSON attributes. Each setter raises
 * PropertyChanged with its own name after assigning, even when the value is unchanged.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏数据
    /// </summary>
    public class SWGameData : NotificationObject
    {
        #region 属性
        /// <summary>
        /// 游戏Id
        /// </summary>
        private string gameId;
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private string gameConfigPath;
        /// <summary>
        /// 游戏类型
        /// </summary>
        private SWGameType type;
        /// <summary>
        /// 游戏名称
        /// </summary>
        private string gameName;
        /// <summary>
        /// 游戏背景图片
        /// </summary>
        private string backgroundImg;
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
        /// 玩家
        /// </summary>
        private List<SWGamePlayer> player;
        /// <summary>
        /// 游戏等级
        /// </summary>
        private SWGameLevel gameLevel;

        /// <summary>
        /// 剩余时间
        /// </summary>
        private double gameRemainTime;
        /// <summary>
        /// 是否可以播放背景音乐
        /// </summary>
        private bool isPlayMusic;
        #endregion
        #region 接口
        /// <summary>
        /// 游戏Id
        /// </summary>
        public string StrGameConfigId
        {
            // The property name differs from its field, gameId. The notification string must
            // follow the property name, StrGameConfigId, because that is what bindings listen for.
            get
            {
                return gameId;
            }
            set
            {
                gameId = value;
                RaisePropertyChanged("StrGameConfigId");
            }
        }
        /// <summary>
        /// 配置文件路径
        /// </summary>
        public string StrGameConfigPath
        {
            // StrGameConfigPath is kept on its own. Nothing here keeps it in step with
            // SWGameConfig.StrConfigPath.
            get
            {
                return gameConfigPath;
            }
            set
            {
                gameConfigPath = value;
                RaisePropertyChanged("StrGameConfigPath");
            }
        }
        /// <summary>
        /// 游戏类型
        /// </summary>
        public SWGameType Type
        {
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
        /// 应用名称
        /// </summary>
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
        /// 游戏背景图片
        /// </summary>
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
        /// 背景音乐
        /// </summary>
        public string StrBgmPath
        {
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
        /// 玩家信息
        /// </summary>
        public List<SWGamePlayer> LstPlayer
        {
            // LstPlayer starts null, so a list must be assigned before players can be added.
            // Adding or removing players, or changing their scores, raises nothing at this level;
            // each SWGamePlayer notifies only on its own properties.
            get
            {
                return player;
            }
            set
            {
                player = value;
                RaisePropertyChanged("LstPlayer");
            }
        }
        /// <summary>
        /// 游戏等级
        /// </summary>
        public SWGameLevel GameLevel
        {
            // GameLevel holds the default value of SWGameLevel until it is assigned.
            get
            {
                return gameLevel;
            }
            set
            {
                gameLevel = value;
                RaisePropertyChanged("GameLevel");
            }
        }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public double GameRemainTime
        {
            // GameRemainTime has no lower bound, so negative values are stored as given. Its unit
            // is not defined here.
            get
            {
                return gameRemainTime;
            }
            set
            {
                gameRemainTime = value;
                RaisePropertyChanged("GameRemainTime");
            }
        }
        /// <summary>
        /// 是否播放背景音乐
        /// </summary>
        public bool IsPlayMusic
        {
            // IsPlayMusic is false on a new instance until something sets it.
            get
            {
                return isPlayMusic;
            }
            set
            {
                isPlayMusic = value;
                RaisePropertyChanged("IsPlayMusic");
            }
        }
        #endregion
    }
}
