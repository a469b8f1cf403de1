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
        /// MemberwiseClone is a shallow copy, so reference fields stay shared with the source; only
        /// the ID is renewed.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var clone = MemberwiseClone() as SWMusic;
            clone.SetANewID(newID);
            return clone;
        }
    }
}
