/*
 * Holds a list of music parts plus the current title, current part, index, waiting flag and
 * volume, each raising a change notification. The CurrentPlayMusic setter moves the IsPlaying flag
 * from the old part to the new one. DblVolumn drives IntVolumn, and the index and the integer
 * volume are left out of JSON.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 音乐选段列表
    /// </summary>
    public class SWMusicPartList : SWElement
    {
        /// <summary>
        /// 存储选段的集合
        /// </summary>
        private ObservableCollection<SWMusicPart> lstSwMusic;

        /// <summary>
        /// 当前选中的歌曲
        /// </summary>
        private string currentPlayTitle;

        private SWMusicPart currentPlayMusic;

        /// <summary>
        /// 当前选中的歌曲的选段id
        /// </summary>
        private int currentPlayIndex = -1;

        /// <summary>
        /// 是否是等待播放的状态
        /// </summary>
        private bool isWaiting = true;

        /// <summary>
        /// 每次进入都播放的是默认值70
        /// </summary>
        private double volumn = 0.7;

        /// <summary>
        /// 音量
        /// </summary>
        private int _volumn = 7;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SWMusicPartList()
        {
            LstSwMusicPart = new ObservableCollection<SWMusicPart>();
            StrTypeName = "音频选段";
        }


        public ObservableCollection<SWMusicPart> LstSwMusicPart
        {
            get => lstSwMusic;
            set
            {
                lstSwMusic = value;
                RaisePropertyChanged("LstSwMusicPart");
            }
        }

        /// <summary>
        /// 当前选中的歌曲的选段id
        /// </summary>
        [JsonIgnore]
        public int IntCurrentPlayIndex
        {
            get => currentPlayIndex;
            set
            {
                currentPlayIndex = value;
                RaisePropertyChanged("IntCurrentPlayIndex");
            }
        }

        public string IntCurrentPlayTitle
        {
            get => currentPlayTitle;
            set
            {
                currentPlayTitle = value;
                RaisePropertyChanged("IntCurrentPlayTitle");
            }
        }

        /// <summary>
        /// 是否是等待播放的状态,如果是,那么第一次点击播放的时候需要播放当前歌曲
        /// </summary>
        public bool IsWaiting
        {
            get => isWaiting;
            set
            {
                isWaiting = value;
                RaisePropertyChanged("IsWaiting");
            }
        }


        public SWMusicPart CurrentPlayMusic
        {
            get => currentPlayMusic;
            set
            {
                // Clearing the old part before flagging the new one means this setter never leaves
                // two parts marked. Assigning the same part again clears and then resets its flag,
                // so it stays true; assigning null only clears.
                if (currentPlayMusic != null)
                {
                    currentPlayMusic.IsPlaying = false;
                }
                currentPlayMusic = value;
                if (currentPlayMusic != null)
                {
                    currentPlayMusic.IsPlaying = true;
                }


                RaisePropertyChanged("CurrentPlayMusic");
            }
        }

        public double DblVolumn
        {
            get => volumn;
            set
            {
                volumn = value;
                // The volume is multiplied by 10 and truncated toward zero: 0.7 gives 7 and 0.55
                // gives 5. Setting IntVolumn directly does not update DblVolumn.
                IntVolumn = (int) (volumn * 10);
                RaisePropertyChanged("DblVolumn");
            }
        }

        /// <summary>
        /// Json.NET skips this property but assigns DblVolumn through its setter when reading,
        /// which recomputes this value. IntCurrentPlayIndex, also ignored, comes back as -1 on a
        /// new instance.
        /// </summary>
        [JsonIgnore]
        public int IntVolumn
        {
            get => _volumn;
            set
            {
                _volumn = value;
                RaisePropertyChanged("IntVolumn");
            }
        }
    }
}
