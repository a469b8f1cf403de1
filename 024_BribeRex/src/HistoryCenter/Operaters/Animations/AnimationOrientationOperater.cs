/*
 * Applies or reverts a recorded orientation change on an item animation. The record is parsed and
 * the animation is found by ID. If the animation implements IOrientation, its Orientation is set
 * to the new value on Redo or the old value on Undo. Any lookup or cast that fails ends the call
 * without a change.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

using TalmeRen.Animation.Interface.Attributes;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class AnimationOrientationOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            AnimationOrientationOperaterParam iap = record as AnimationOrientationOperaterParam;
            if (iap != null)
            {
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    // Orientation exists only on IOrientation animations, so a record that points
                    // at another kind has no effect.
                    var orientable = animation as IOrientation;
                    if (orientable != null)
                    {
                        orientable.Orientation = iap.OrientationNew;
                    }
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            AnimationOrientationOperaterParam iap = record as AnimationOrientationOperaterParam;
            if (iap != null)
            {
                iap.Parse();

                var animation = ServiceRegistry.Animation.GetItemAnimationById(iap.ID);
                if (animation != null)
                {
                    var orientable = animation as IOrientation;
                    if (orientable != null)
                    {
                        // Undo assigns OrientationOld outright rather than toggling, so repeating
                        // it leaves the same result.
                        orientable.Orientation = iap.OrientationOld;
                    }
                }
            }
        }
    }
}
