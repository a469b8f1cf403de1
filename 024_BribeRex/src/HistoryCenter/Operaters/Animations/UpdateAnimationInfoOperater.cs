/*
 * Replays edits to one item animation's trigger settings and its place in the current page's play
 * order. Undo and Redo find the animation by ID and apply the old or new trigger, target, trigger
 * time and index from the parsed record. Refresh then re-initialises the affected designer items
 * and the animation view.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using TalmeRen.Animation.Entity;
using System;
using System.Collections.Generic;
using BribeRex.Common;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Utilities;
using BribeRex.ViewModels.Page;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class UpdateAnimationInfoOperater : OperaterBase
    {
        public override void Undo(OperaterParamBase record)
        {
            UpdateAnimationInfoOperaterParam op = record as UpdateAnimationInfoOperaterParam;
            op.Parse();
            // An empty OldAttribute means there is no old state to restore, so undo leaves the
            // animation as it is.
            if (!string.IsNullOrEmpty(op.OldAttribute))
            {
                ItemAnimation act = ServiceRegistry.Animation.GetItemAnimationById(op.ID);
                act.SetTrigger(op.OldTrigger, op.OldTargetID, op.OldTargetName);
                act.TriggerTime = op.OldTriggerTime;

                if (op.NewIndex != op.OldIndex)
                {
                    int indexold = op.OldIndex;
                    // The player is taken from the page currently open in the designer, not from
                    // the record.
                    AnimationPlayer apold = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
                    // Removing first makes the insert index count positions without the moved
                    // item. For [A,B,C] with C going back to index 0, removal gives [A,B] and the
                    // insert gives [C,A,B].
                    apold.Items.Remove(act);
                    apold.Items.Insert(indexold, act);
                }

                this.Refresh(act);
            }
        }

        private void Refresh(ItemAnimation itemAnimation)
        {
            // With a WhenClick trigger, the TargetID item is re-initialised too, before the owner
            // item and the animation view.
            if (itemAnimation.Trigger == AnimationTrigger.WhenClick)
            {
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(itemAnimation.TargetID).InitAnimation();
            }

            ServiceRegistry.DesignerCanvas.GetDesignerItemByID(itemAnimation.OwnerID).InitAnimation();
            ServiceRegistry.DesignerVM.RefreshAnimationView(itemAnimation);
        }
        

        public override void Redo(OperaterParamBase record)
        {
            UpdateAnimationInfoOperaterParam op = record as UpdateAnimationInfoOperaterParam;
            op.Parse();
            if (!string.IsNullOrEmpty(op.NewAttribute))
            {
                ItemAnimation act = ServiceRegistry.Animation.GetItemAnimationById(op.ID);
                act.SetTrigger(op.NewTrigger, op.NewTargetID, op.NewTargetName);
                act.TriggerTime = op.NewTriggerTime;

                if (op.NewIndex != op.OldIndex)
                {
                    int indexnew = op.NewIndex;
                    AnimationPlayer apnew = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
                    apnew.Items.Remove(act);
                    apnew.Items.Insert(indexnew, act);
                }

                this.Refresh(act);
            }
        }

    }
}
