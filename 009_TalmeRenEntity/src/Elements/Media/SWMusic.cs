using TalmeRen.Enumerates;
using System.Collections.ObjectModel;
using System.Linq;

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
        /// MemberwiseClone is a shallow copy; the location list is copied as in SWMedia, so the
        /// clone moves on its own.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var clone = MemberwiseClone() as SWMusic;
            clone.LstLocation = new ObservableCollection<double>(LstLocation.ToList());
            clone.SetANewID(newID);
            return clone;
        }
    }
}
