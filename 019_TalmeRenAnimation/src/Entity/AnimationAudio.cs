namespace TalmeRen.Animation.Entity
{
    /// <summary>
    /// 动画音效
    /// </summary>
    public class AnimationAudio
    {
        public bool IsCustom
        {
            get; set;
        }
        /// <summary>
        /// 音效的名称
        /// </summary>
        public string Name
        {
            get; set;
        }
        /// <summary>
        /// 音效的路径
        /// </summary>
        public string Path
        {
            get; set;
        }
        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns>新对象</returns>
        public AnimationAudio Clone()
        {
            // All members are bool or string, so this shallow copy does not share mutable state
            // with the original.
            return (AnimationAudio)this.MemberwiseClone();
        }
    }
}
