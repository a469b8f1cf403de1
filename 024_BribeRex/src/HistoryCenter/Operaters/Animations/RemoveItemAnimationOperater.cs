/*
 * Undoes and redoes the adding or removing of a single item animation. The record holds an old and
 * a new item, and a null on one side shows which way the change went. Each direction then does one
 * of two things: it removes the other side's item by ID, or it reinserts the stored item at its
 * recorded index and re-initialises its owner's animation.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using TalmeRen.Animation.Entity;
using System;
using System.Linq;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class RemoveItemAnimationOperater : OperaterBase
    {
        public override void Undo(OperaterParamBase record)
        {
            RemoveItemAnimationOperaterParam rt = record as RemoveItemAnimationOperaterParam;
            rt.Parse();
            // A null OldItem means the action created the animation, so undo removes it; otherwise
            // the removed item returns to its old position. The record must be this parameter
            // type, since rt is used without a null check.
            if (rt.OldItem == null)
            {
                ServiceRegistry.Animation.RemoveItemAnimation(rt.NewItem.ID);
            }
            else
            {
                ServiceRegistry.Animation.InsertItemAnimation(rt.OldItem.Index, rt.OldItem);
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(rt.OldItem.OwnerID).InitAnimation();
            }
        }

        public override void Redo(OperaterParamBase record)
        {
            RemoveItemAnimationOperaterParam rt = record as RemoveItemAnimationOperaterParam;
            rt.Parse();

            if (rt.NewItem == null)
            {
                ServiceRegistry.Animation.RemoveItemAnimation(rt.OldItem.ID);
            }
            else
            {
                ServiceRegistry.Animation.InsertItemAnimation(rt.NewItem.Index, rt.NewItem);
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(rt.NewItem.OwnerID).InitAnimation();
            }
        }
    }
}
