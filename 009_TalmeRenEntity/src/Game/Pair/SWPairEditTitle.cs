using System;

namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// One edited pairing. Each side has its own Guid so content and answer can be tracked
    /// separately.
    /// </summary>
    public class SWPairEditTitle
    {
        /// <summary>
        /// 题干Id
        /// </summary>
        public Guid ContentId { get; set; }

        /// <summary>
        /// 题目
        /// </summary>
        public string StrContent { get; set; }

        /// <summary>
        /// 答案Id
        /// </summary>
        public Guid AnswerId { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public string StrAnswer { get; set; }
    }
}
