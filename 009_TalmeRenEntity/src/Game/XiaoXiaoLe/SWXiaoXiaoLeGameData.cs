/*
 * Holds the runtime state of the word-fill game on top of SWGameData: the palace and tip images,
 * the character layout and the word list. It matches SWXiaoXiaoLeConfig but has no level and no
 * JSON attributes.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.XiaoXiaoLe
{
    /// <summary>
    /// 疯狂填词游戏数据
    /// </summary>
    public class SWXiaoXiaoLeGameData : SWGameData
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
        /// 游戏背景/宫殿
        /// </summary>
        public GameImageInfo PalaceImg
        {
            // Each setter stores the reference it is given, so an assigned GameImageInfo remains
            // the same object as its source. Use Clone to get an independent copy.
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
        public SWXiaoXiaoLeCharacter CharacterInfo
        {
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
        public List<string> LstWords
        {
            // Assigning a new list notifies bindings; editing the existing list does not.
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
    }
}
