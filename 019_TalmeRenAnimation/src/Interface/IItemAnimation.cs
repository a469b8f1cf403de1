/*
 * Item-side contract: the item supplies the UIElement for a given ItemAnimation, holds a hidden
 * flag, and is told when that animation starts, completes or resets.
 */
using System.Windows;
using TalmeRen.Animation.Entity;
using TalmeRen.Utilities.Entity;

namespace TalmeRen.Animation.Interface
{
    public interface IItemAnimation
    {
        bool IsAnimationHidden{ get; set; }
        UIElement GetAnimationElement(ItemAnimation animation);
		void OnAnimationStarted(ItemAnimation animation);
        void OnAnimationCompleted(ItemAnimation animation);
        void OnAnimationReset(ItemAnimation animation);
    }
}
