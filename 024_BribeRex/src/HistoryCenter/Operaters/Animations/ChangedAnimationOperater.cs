/*
 * Swaps one item animation for another when history is replayed. Each record holds an old and a
 * new animation object, and either may be null. Redo goes from old to new and Undo from new to
 * old. A null target means removal only, and when both are present the source is removed and the
 * target is inserted at its stored Index. After an insertion, the owning designer item
 * reinitialises its animations.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class ChangedAnimationOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            ChangedAnimationOperaterParam p = record as ChangedAnimationOperaterParam;
            if (p != null)
            {
                p.Parse();

                // A null AnimationNew means the change deleted the animation, so Redo only removes
                // it again.
                if (p.AnimationNew == null)
                {
                    ServiceRegistry.Animation.RemoveItemAnimation(p.AnimationOld.ID);
                    return;
                }

                if (p.AnimationOld != null)
                {
                    ServiceRegistry.Animation.RemoveItemAnimation(p.AnimationOld.ID);
                }

                // Removal runs first, so the outgoing entry is gone before the incoming animation
                // is placed at its own Index. The owner's animation is then reinitialised through
                // OwnerID.
                ServiceRegistry.Animation.InsertItemAnimation(p.AnimationNew.Index, p.AnimationNew);
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.AnimationNew.OwnerID).InitAnimation();
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            ChangedAnimationOperaterParam p = record as ChangedAnimationOperaterParam;
            if (p != null)
            {
                p.Parse();

                // A null AnimationOld means the change created the animation, so Undo only removes
                // the new one.
                if (p.AnimationOld == null)
                {
                    ServiceRegistry.Animation.RemoveItemAnimation(p.AnimationNew.ID);
                    return;
                }

                if (p.AnimationNew != null)
                {
                    ServiceRegistry.Animation.RemoveItemAnimation(p.AnimationNew.ID);
                }
                ServiceRegistry.Animation.InsertItemAnimation(p.AnimationOld.Index, p.AnimationOld);
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.AnimationOld.OwnerID).InitAnimation();
            }
        }
    }
}
