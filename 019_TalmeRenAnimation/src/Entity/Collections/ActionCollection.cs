/*
 * Lists the effects offered as action animations, each paired with a display label, in the order
 * they are added to the list.
 */
using TalmeRen.Animation.Enumerates;
using System.Collections.Generic;

namespace TalmeRen.Animation.Entity.Collections
{
    public class ActionCollection : List<KeyValuePair<AnimationEffect, string>>
    {
        public ActionCollection()
        {
            // Entries enumerate in insertion order, so Custom is always the first item and Wave
            // the last; moving a line reorders the list.
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Custom, "自定义"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Path, "直线"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Twinkle, "闪烁"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Shake, "抖动"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Heartbeat, "心跳"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Bounce, "弹跳"));
            Add(new KeyValuePair<AnimationEffect, string>(AnimationEffect.Wave, "波浪"));
        }
    }
}
