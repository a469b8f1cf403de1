/*
 * Extends SWGameData with data for a running pair game: the drop sound path, the insert offset, a
 * drop area Size, the title direction and a completion flag. Every setter raises PropertyChanged
 * under its own property name.
 */
using Newtonsoft.Json;
using System.Windows;

namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// 游戏：搭配
    /// </summary>
    public class SWPairGameData : SWGameData
    {
        #region 可变属性

        public string StrDropMusicPath
        {
            get
            {
                return dropmusic;
            }
            set
            {
                dropmusic = value;

                RaisePropertyChanged("StrDropMusicPath");
            }
        }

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
        /// Size holds only a width and a height, with no position. WPF's Size throws an
        /// ArgumentException if either is set negative.
        /// </summary>
        public Size DropRect 
        {
            get
            {
                return rect;
            }
            set
            {
                rect = value;

                RaisePropertyChanged("DropRect");
            }
        }

        public SWGameDirection TitleDirection 
        {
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
        /// JsonIgnore keeps this flag out of serialized output and makes Json.NET skip it when
        /// reading, so a restored object starts as false.
        /// </summary>
        [JsonIgnore]
        public bool IsCompletedGame
        {
            get
            {
                return isCompletedGame;
            }
            set
            {
                isCompletedGame = value;

                RaisePropertyChanged("IsCompletedGame");
            }
        }

        #endregion

        #region 私有属性

        private string dropmusic;
        private double insertoffset;
        private Size rect;
        private SWGameDirection titleDirection;
        private bool isCompletedGame;

        #endregion
    }
}
