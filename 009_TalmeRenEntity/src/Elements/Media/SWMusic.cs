using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 音频
    /// </summary>
    public class SWMusic : SWMedia
    {
        private int intIndex;

        public SWMusic()
        {
            SwElementType = SWElementType.Music;
        }

        /// <summary>
        /// 当前选中的歌曲id
        /// </summary>
        public int IntIndex
        {
            get => intIndex;
            set
            {
                intIndex = value;
                RaisePropertyChanged("IntIndex");
            }
        }

        /// <summary>
        /// SWMedia's clone gives the copy its own location list and, when asked, a new ID.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var clone = base.Clone(newID) as SWMusic;
            return clone;
        }
    }
}
