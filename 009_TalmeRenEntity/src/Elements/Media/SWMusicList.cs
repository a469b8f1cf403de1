/*
 * Keeps an ordered queue of SWMusic items, one selected item, a window flag, and its own loop,
 * auto-play and keep-playing flags. It holds these flags itself because it derives from SWElement
 * rather than SWMedia. Each property setter raises PropertyChanged. UpdatePlayMode mirrors the
 * SWMedia method and writes only the flags that change. Clone deep-copies the queue and resets the
 * selection to the first copied item.
 */
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using System.Collections.ObjectModel;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 音频文件集合类,负责维护音频文件播放队列
    /// </summary>
    public class SWMusicList : SWElement
    {
        /// <summary>
        /// 选中多媒体
        /// </summary>
        private SWMusic selectedSwMusic;

        /// <summary>
        /// 多媒体集合
        /// </summary>
        private ObservableCollection<SWMusic> lstSwMusic;

        public SWMusicList()
        {
            // Assigned through the setter, so the collection is non-null once construction
            // finishes and Clone can iterate it.
            LstSwMusic = new ObservableCollection<SWMusic>();
            StrTypeName = "音频";
        }

        /// <summary>
        /// 选中多媒体
        /// </summary>
        public SWMusic SelectedSwMusic
        {
            get { return selectedSwMusic; }
            set
            {
                selectedSwMusic = value;
                RaisePropertyChanged("SelectedSwMusic");
            }
        }

        /// <summary>
        /// 多媒体集合
        /// </summary>
        public ObservableCollection<SWMusic> LstSwMusic
        {
            get { return lstSwMusic; }
            set
            {
                lstSwMusic = value;
                RaisePropertyChanged("LstSwMusic");
            }
        }

        /// <summary>
        /// Defaults to true. The setter raises PropertyChanged on every assignment, even when the
        /// value doesn't change.
        /// </summary>
        private bool blMaxWin = true;

        public bool BlMaxWin
        {
            get { return blMaxWin; }
            set { blMaxWin = value; RaisePropertyChanged("BlMaxWin"); }
        }

        #region Video或音频文件播放方式

        /// <summary>
        /// 播放方式:循环
        /// </summary>
        private bool blLoop;

        /// <summary>
        /// 播放方式:循环
        /// </summary>
        public bool BlLoop
        {
            get { return blLoop; }
            set
            {
                blLoop = value;
                RaisePropertyChanged("BlLoop");
            }
        }

        /// <summary>
        /// 播放方式:自动播放
        /// </summary>
        private bool blAutoPlaying;

        /// <summary>
        /// 播放方式:自动播放
        /// </summary>
        public bool BlAutoPlaying
        {
            get { return blAutoPlaying; }
            set
            {
                blAutoPlaying = value;
                RaisePropertyChanged("BlAutoPlaying");
            }
        }

        /// <summary>
        /// 播放方式:保持
        /// </summary>
        private bool blKeepPlaying;

        /// <summary>
        /// 播放方式:保持
        /// </summary>
        public bool BlKeepPlaying
        {
            get { return blKeepPlaying; }
            set
            {
                blKeepPlaying = value;
                RaisePropertyChanged("BlKeepPlaying");
            }
        }
        #endregion

        /// <summary>
        /// 更新重复播放方式
        /// </summary>
        /// <param name="loop">循环播放</param>
        /// <param name="autoPlaying">自动播放</param>
        /// <param name="keepPlaying">保持上次播放位置</param>
        public void UpdatePlayMode(bool loop, bool autoPlaying, bool keepPlaying)
        {
            // As in SWMedia.UpdatePlayMode, a flag is assigned only when it differs, so unchanged
            // flags raise no PropertyChanged.
            if (BlLoop != loop)
            {
                BlLoop = loop;
            }
            if (BlAutoPlaying != autoPlaying)
            {
                BlAutoPlaying = autoPlaying;
            }
            if (BlKeepPlaying != keepPlaying)
            {
                BlKeepPlaying = keepPlaying;
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWMusicList;
            // Replacing the collection keeps the clone from sharing the source's
            // ObservableCollection. Each item is cloned with newID fixed to true, regardless of
            // the newID this list receives.
            swElement.LstSwMusic = new ObservableCollection<SWMusic>();
            foreach (var item in LstSwMusic)
            {
                swElement.LstSwMusic.Add(item.Clone(true) as SWMusic);
            }
            // The selection is not carried over by position. The clone selects its first item, or
            // null when the queue is empty. For example, a source of three items with the third
            // selected yields a clone with its first copy selected. Assigning the field directly
            // raises no PropertyChanged.
            if (swElement.lstSwMusic.Count == 0)
                swElement.selectedSwMusic = null;
            else
                swElement.selectedSwMusic = swElement.lstSwMusic[0];

            swElement.SetANewID(newID);
            return swElement;
        }
    }
}
