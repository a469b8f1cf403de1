/*
 * Restores or reapplies an animation's duration, audio and delay from one
 * AnimationItemPropertyOperaterParam record. Redo writes the new set of three values and Undo the
 * old set, each after parsing the record and finding the animation by ID. A record of another type
 * or an unknown ID makes the call do nothing.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class AnimationItemOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            AnimationItemPropertyOperaterParam iap = record as AnimationItemPropertyOperaterParam;
            if (iap != null)
            {
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    // All three values are written on every call, so the record has to hold the
                    // unchanged values as well as the changed one.
                    animation.Duration = iap.DblDurationNew;
                    animation.Audio = iap.AudioNew == null ? null : iap.AudioNew;
                    animation.Delay = iap.DblDelayNew;
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            AnimationItemPropertyOperaterParam iap = record as AnimationItemPropertyOperaterParam;
            if (iap != null)
            {
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    animation.Duration = iap.DblDurationOld;
                    animation.Audio = iap.AudioOld == null ? null : iap.AudioOld;
                    animation.Delay = iap.DblDelayOld;
                }
            }
        }
    }
}
