using Newtonsoft.Json;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 音频文件的选段的Item,非列表文件用这个类型；
    /// 原SWMusic一份为两份，这个类型完全和SWMusic类冲突的地方只在于 DblShowPlayingTimePoint；
    /// </summary>
    public class SWMusicPart : SWMedia
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public SWMusicPart()
        {
            // A single clip of an audio file, marked by start and end points within the total
            // length. Playback position and playing state are runtime-only and are not serialized.
            this.SwElementType = SWElementType.SWMusicPart;
            this.StrTypeName = "音频选段Item";
        }
        private int index;
        /// <summary>
        /// 序号
        /// </summary>
        public int IntIndex
        {
            get { return index; }
            set { index = value; RaisePropertyChanged("IntIndex"); }
        }

        private double totalTime;
        /// <summary>
        /// 音乐总时长 
        /// </summary>
        public double DblTotatime
        {
            get { return totalTime; }
            set { totalTime = value; RaisePropertyChanged("DblTotatime"); }
        }

        private double startTimePoint;
        /// <summary>
        /// 音乐选段开始时间点
        /// </summary>
        public double DblStartTimePoint
        {
            get { return startTimePoint; }
            set { startTimePoint = value; RaisePropertyChanged("DblStartTimePoint"); }
        }

        private double endTimePoint;
        /// <summary>
        /// 音乐选段结束时间点
        /// </summary>
        public double DblEndTimePoint
        {
            get { return endTimePoint; }
            set { endTimePoint = value; RaisePropertyChanged("DblEndTimePoint"); }
        }

        private double selPartTime;
        /// <summary>
        /// 选段播放时长 ，单位秒
        /// </summary>
        public double DblSelPartTime
        {
            get { return selPartTime; }
            set { selPartTime = value; RaisePropertyChanged("DblSelPartTime"); }
        }

        /// <summary>
        /// Decimal, unlike the double time fields. Keep this type when combining it with them.
        /// </summary>
        private decimal playInterval;
        /// <summary>
        /// 选段播放间隔时长（播放的时候的），单位秒
        /// </summary>
        public decimal DecPlayInterval
        {
            get { return playInterval; }
            set { playInterval = value; RaisePropertyChanged("DecPlayInterval"); }
        }

        /// <summary>
        /// The three fields marked JsonIgnore are reset on load, so do not rely on them to carry
        /// state across save and load.
        /// </summary>
        private double playingTimePoint;
        /// <summary>
        /// 音乐正在播放的时间点
        /// </summary>
        [JsonIgnore]
        public double DblPlayingTimePoint
        {
            get { return playingTimePoint; }
            set { playingTimePoint = value; RaisePropertyChanged("DblPlayingTimePoint"); }
        }

        private double showPlayingTimePoint;
        /// <summary>
        /// 音乐正在显示的播放时间点
        /// </summary>
        [JsonIgnore]
        public double DblShowPlayingTimePoint
        {
            get { return showPlayingTimePoint; }
            set { showPlayingTimePoint = value; RaisePropertyChanged("DblShowPlayingTimePoint"); }
        }

        /// <summary>
        /// 正在播放的状态
        /// </summary>
        private bool isPlaying;
        [JsonIgnore]
        public bool IsPlaying
        {
            get { return isPlaying; }
            set { isPlaying = value; RaisePropertyChanged("IsPlaying"); }
        }

        /// <summary>
        /// 克隆一个对象
        /// </summary>
        /// <param name="newID"></param>
        /// <returns></returns>
        public override SWElement Clone(bool newID = true)
        {
            // The clone keeps the playback position but always starts not playing. SWMedia's
            // clone gives it its own copy of LstLocation and the new ID.
            var swElement = base.Clone(newID) as SWMusicPart;
            swElement.IsPlaying = false;
            return swElement;
        }
    }
}
