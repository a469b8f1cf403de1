/*
 * Extends SWGameData with the drop sound path, title direction and answer items used while the
 * fill-in-the-blank game runs. Each setter raises PropertyChanged under its own property name.
 */
using System.Collections.Generic;


namespace TalmeRen.Entity.Game.FillBlank
{
    /// <summary>
    /// 游戏：填空
    /// </summary>
    public class SWFillBlankGameData : SWGameData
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
        /// The list is held by reference. If it is the same instance as a config's LstAnswer, edits
        /// through one show in the other, and only reassignment notifies.
        /// </summary>
        public List<SWFillBlankItem> LstAnswer 
        {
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

        #endregion

        #region 私有属性

        private string dropmusic;
        private SWGameDirection titleDirection;
        private List<SWFillBlankItem> answers;
        #endregion
    }
}
