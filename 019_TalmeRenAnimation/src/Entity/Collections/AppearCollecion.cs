/*
 * Lists the appear effects, each AnimationEffect value paired with a display label. The list is
 * built entirely in the constructor, so every new instance starts with the same ten entries.
 */
using TalmeRen.Animation.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Animation.Entity.Collections
{
    /// <summary>
    /// 出现动画集合
    /// </summary>
    public class AppearCollecion : List<KeyValuePair<AnimationEffect, string>>
    {
        public AppearCollecion()
        {
            // As a List, the collection keeps insertion order, so FadeIn is item 0 and RotateIn
            // item 9. Keys are not checked for duplicates, so adding a line twice would give two
            // entries.
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.FadeIn, "淡入"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.WipeIn, "擦入"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.MoveIn, "移入"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.EmergeIn, "浮现"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.ScaleIn, "放大"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.LineIn, "百叶窗"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.FallIn, "掉落"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.RipplesIn, "涟漪"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.JumpIn, "跳跃"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.RotateIn, "回旋"));
        }
    }
}
