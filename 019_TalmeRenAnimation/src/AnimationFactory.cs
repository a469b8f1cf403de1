/*
 * Turns an AnimationEffect value into a new instance of the matching animation class, covering
 * entrance, emphasis, exit, rotate and page-transition effects. Each call returns a fresh object,
 * so its ID and Duration come from the base Animation constructor.
 */
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Animation.Entity.Effects.Appears;
using TalmeRen.Animation.Entity.Effects.Disappears;
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation
{
    /// <summary>
    /// 动画工厂
    /// </summary>
    public class AnimationFactory
    {
        /// <summary>
        /// Returns null for None, PageNone and any value without a case, so callers must check the
        /// result before calling Begin or SetOwner on it.
        /// </summary>
        public static Entity.Animation Create(AnimationEffect effect)
        {
            Entity.Animation instance = null;
            switch (effect)
            {
                // None means "no item animation", so nothing is created and null is returned.
                case AnimationEffect.None:
                    break;
                // The item entrance effects share one pattern: a matching class from the Appears
                // namespace, with the Effect property left for the caller to set.
                case AnimationEffect.FadeIn:
                    instance = new FadeInAnimation();
                    break;
                case AnimationEffect.WipeIn:
                    instance = new WipeInAnimation();
                    break;
                case AnimationEffect.MoveIn:
                    instance = new MoveInAnimation();
                    break;
                case AnimationEffect.EmergeIn:
                    instance = new EmergeInAnimation();
                    break;
                case AnimationEffect.ScaleIn:
                    instance = new ScaleInAnimation();
                    break;
                case AnimationEffect.LineIn:
                    instance = new LineInAnimation();
                    break;
                case AnimationEffect.FallIn:
                    instance = new FallInAnimation();
                    break;
                case AnimationEffect.RipplesIn:
                    instance = new RipplesInAnimation();
                    break;
                case AnimationEffect.JumpIn:
                    instance = new JumpInAnimation();
                    break;
                // Custom and Path are item effects whose classes are in the imported effect
                // namespaces rather than in Entity.Effects.
                case AnimationEffect.Custom:
                    instance = new CustomAnimation();
                    break;
                case AnimationEffect.Path:
                    instance = new PathAnimation();
                    break;
                // The emphasis effects from Twinkle through Wave map to classes from the Actions
                // namespace.
                case AnimationEffect.Twinkle:
                    instance = new TwinkleAnimation();
                    break;
                case AnimationEffect.Shake:
                    instance = new ShakeAnimation();
                    break;
                case AnimationEffect.Heartbeat:
                    instance = new HeartbeatAnimation();
                    break;
                case AnimationEffect.Bounce:
                    instance = new BounceAnimation();
                    break;
                case AnimationEffect.Wave:
                    instance = new WaveAnimation();
                    break;
                // The exit effects map to classes from the Disappears namespace, mirroring the
                // entrance cases above.
                case AnimationEffect.FadeOut:
                    instance = new FadeOutAnimation();
                    break;
                case AnimationEffect.WipeOut:
                    instance = new WipeOutAnimation();
                    break;
                case AnimationEffect.MoveOut:
                    instance = new MoveOutAnimation();
                    break;
                case AnimationEffect.EmergeOut:
                    instance = new EmergeOutAnimation();
                    break;
                case AnimationEffect.ScaleOut:
                    instance = new ScaleOutAnimation();
                    break;
                case AnimationEffect.LineOut:
                    instance = new LineOutAnimation();
                    break;
                case AnimationEffect.FallOut:
                    instance = new FallOutAnimation();
                    break;
                case AnimationEffect.RipplesOut:
                    instance = new RipplesOutAnimation();
                    break;
                case AnimationEffect.JumpOut:
                    instance = new JumpOutAnimation();
                    break;
                // PageNone means "no page transition" and returns null, just as None does for
                // items.
                case AnimationEffect.PageNone:
                    break;
                // The page-transition classes are named with the full Entity.Effects prefix,
                // unlike the item effects that come from imported namespaces.
                case AnimationEffect.PageFadeIn:
                    instance = new Entity.Effects.PageFadeInAnimation();
                    break;
                case AnimationEffect.PageMoveIn:
                    instance = new Entity.Effects.PageMoveInAnimation();
                    break;
                case AnimationEffect.PageLineIn:
                    instance = new Entity.Effects.PageLineInAnimation();
                    break;
                case AnimationEffect.PageDissolutionIn:
                    instance = new Entity.Effects.PageDissolutionInAnimation();
                    break;
                case AnimationEffect.PageCircular:
                    instance = new Entity.Effects.PageCircularAnimation();
                    break;
                case AnimationEffect.PageErase:
                    instance = new Entity.Effects.PageEraseAnimation();
                    break;
                case AnimationEffect.PageSpokes:
                    instance = new Entity.Effects.PageSpokesAnimation();
                    break;
                // The rotate effects are listed after the page cases, but they still create item
                // animations.
                case AnimationEffect.RotateIn:
                    instance = new RotateInAnimation();
                    break;
                case AnimationEffect.RotateOut:
                    instance = new RotateOutAnimation();
                    break;
                // Any value not matched above falls through here and leaves instance null.
                default:
                    break;
            }
            return instance;
        }
    }
}
