/*
 * Replays or reverts a recorded change to an item animation's flow direction. Each call parses the
 * record, looks the animation up by ID and writes either the new or the old direction. A record of
 * another type, an unknown ID or an animation without a direction ends the call with no change.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

using TalmeRen.Animation.Interface.Attributes;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class AnimationDirectionOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            AnimationDirectionOperaterParam iap = record as AnimationDirectionOperaterParam;
            if (iap != null)
            {
                // Parse is called before the ID or either direction is read, in Undo as well as
                // Redo.
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    // Only animations that implement IFlowDirection carry a direction. Any other
                    // animation is left as it is.
                    var ifd = animation as IFlowDirection;
                    if (ifd != null)
                    {
                        ifd.FlowDirection = iap.DirectionNew;
                    }
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            AnimationDirectionOperaterParam iap = record as AnimationDirectionOperaterParam;
            if (iap != null)
            {
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    var ifd = animation as IFlowDirection;
                    if (ifd != null)
                    {
                        // Undo assigns DirectionOld outright, so running it twice gives the same
                        // result as running it once.
                        ifd.FlowDirection = iap.DirectionOld;
                    }
                }
            }
        }
    }
}
