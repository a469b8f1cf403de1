/*
 * Undoes and redoes the adding or removing of an animation player. The record holds a JSON
 * snapshot for each side. A non-empty snapshot rebuilds the player from JSON, and an empty one
 * removes the player with the record's ID. Rebuilding also moves the animation service to the
 * designer page's Guid when needed, clears the selection and reinitialises the animation of every
 * designer item on the canvas.
 */
using System;
using System.Linq;

using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

using TalmeRen.Animation.Entity;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class AnimationPlayerOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            AnimationPlayerOperaterParam spa = record as AnimationPlayerOperaterParam;
            spa.Parse();
            // An empty OldAttribute means there was no player before the action, so undoing the
            // action deletes the player.
            if (!string.IsNullOrEmpty(spa.OldAttribute))
            {
                CreateAnimationPlayer(spa.OldAttribute);
            }
            else
            {
                RemoveAnimationPlayer(spa.ID);
            }
        }

        private void CreateAnimationPlayer(string json)
        {
            // The deserialized player is added to PlayerList as a new entry. Nothing is merged
            // into an existing player.
            AnimationPlayer player = JsonHelper.ToObject<AnimationPlayer>(json);
            ServiceRegistry.Animation.PlayerList.Add(player);
            if (ServiceRegistry.Animation.CurrentPageID != ServiceRegistry.DesignerPage.SwPage.Guid)
            {
                ServiceRegistry.Animation.SetCurrentPage(ServiceRegistry.DesignerPage.SwPage.Guid);
            }
            // An empty list is passed, so no item remains selected after the player is recreated.
            ServiceRegistry.DesignerCanvas.OnSelectionChanged(new System.Collections.Generic.List<ISelectable>());
            // Each DesignerItem on the canvas reinitialises its animation after the player list
            // has changed.
            foreach (var kv in ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>())
            {
                kv.InitAnimation();
            }
        }

        private void RemoveAnimationPlayer(Guid id)
        {
            AnimationPlayer player = ServiceRegistry.Animation.GetAnimationPlayer(id);
            ServiceRegistry.Animation.RemovePlayer(player);
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            AnimationPlayerOperaterParam spa = record as AnimationPlayerOperaterParam;
            spa.Parse();

            // Redo mirrors Undo: a non-empty NewAttribute recreates the player, and an empty one
            // removes it by ID.
            if (!string.IsNullOrEmpty(spa.NewAttribute))
            {
                CreateAnimationPlayer(spa.NewAttribute);
            }
            else
            {
                RemoveAnimationPlayer(spa.ID);
            }
        }
    }
}
