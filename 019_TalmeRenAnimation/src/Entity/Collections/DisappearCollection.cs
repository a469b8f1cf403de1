/*
 * Supplies the exit effects as pairs of an AnimationEffect value and its display label, kept in
 * the fixed order the constructor adds them.
 */
using System.Collections.Generic;
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Entity.Collections
{
    /// <summary>
    /// A list of pairs rather than a dictionary, so entries keep the order they were added in and a
    /// label is found by scanning the list.
    /// </summary>
    public class DisappearCollection : List<KeyValuePair<AnimationEffect, string>>
    {
        /// <summary>
        /// Adds ten entries: FadeOut through JumpOut follow their enum order, while RotateOut,
        /// declared after the page effects in the enum, is appended last.
        /// </summary>
        public DisappearCollection()
        {
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.FadeOut, "淡出"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.WipeOut, "擦出"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.MoveOut, "移出"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.EmergeOut, "浮出"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.ScaleOut, "缩小"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.LineOut, "百叶窗"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.FallOut, "掉落"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.RipplesOut, "涟漪"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.JumpOut, "跳跃"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.RotateOut, "回旋"));
        }
    }
}
