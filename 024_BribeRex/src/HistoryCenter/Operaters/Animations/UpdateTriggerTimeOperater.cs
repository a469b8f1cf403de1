/*
 * Replays a change to just the trigger time of one item animation, looked up by ID. Each direction
 * runs only when its side's attribute is non-empty, sets the parsed time and refreshes the
 * animation view. Unlike a full trigger edit, no designer item is re-initialised.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.ViewModels;
using TalmeRen.Animation.Entity;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    internal class UpdateTriggerTimeOperater : OperaterBase
    {
        public override void Undo(OperaterParamBase record)
        {
            UpdateTriggerTimeOperaterParam op = record as UpdateTriggerTimeOperaterParam;
            op.Parse();

            if (!string.IsNullOrEmpty(op.OldAttribute))
            {
                ItemAnimation act = ServiceRegistry.Animation.GetItemAnimationById(op.ID);
                act.TriggerTime = op.OldTriggerTime;

                Refresh(act);
            }
        }

        /// <summary>
        /// Only the animation view is refreshed, because trigger and target are untouched here.
        /// </summary>
        private static void Refresh(ItemAnimation itemAnimation)
        {
            ServiceRegistry.DesignerVM.RefreshAnimationView(itemAnimation);
        }

        public override void Redo(OperaterParamBase record)
        {
            UpdateTriggerTimeOperaterParam op = record as UpdateTriggerTimeOperaterParam;
            op.Parse();

            if (!string.IsNullOrEmpty(op.NewAttribute))
            {
                ItemAnimation act = ServiceRegistry.Animation.GetItemAnimationById(op.ID);
                act.TriggerTime = op.NewTriggerTime;

                Refresh(act);
            }
        }
    }
}
