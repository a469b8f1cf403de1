/*
 * Supplies the page transition effects as pairs of an AnimationEffect value and its display label,
 * kept in the order the constructor adds them.
 */
using System.Collections.Generic;
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Entity.Collections
{
    /// <summary>
    /// 页面动画
    /// </summary>
    public class PageEffectCollection : List<KeyValuePair<AnimationEffect, string>>
    {
        /// <summary>
        /// Adds seven entries, PageFadeIn through PageSpokes in enum order; PageNone is not added
        /// here, so these pairs offer no entry for it.
        /// </summary>
        public PageEffectCollection()
        {
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageFadeIn, "淡入"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageMoveIn, "推入"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageCircular, "圆形"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageErase, "擦除"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageLineIn, "百叶窗"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageDissolutionIn, "溶解"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.PageSpokes, "水波"));
            
        }
    }
}
