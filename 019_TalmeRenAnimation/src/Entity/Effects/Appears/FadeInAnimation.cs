/*
 * Fades an element in by animating its Opacity from 0 to 1 over Duration seconds, starting after
 * Delay seconds; both natural completion and Stop end in CompletedAndRelease.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    /// <summary>
    /// 淡入
    /// </summary>
    public class FadeInAnimation : AppearsAnimation
    {
        public FadeInAnimation() 
        {
            Type = Enumerates.AnimationType.Appear;
            Effect = Enumerates.AnimationEffect.FadeIn;
        }
        public override void Begin(UIElement ele)
        {
            // The owner is set before OnStarted and base.Begin, and the storyboard is prepared
            // before the animation is added to it.
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            DoubleAnimation da = new DoubleAnimation();
            da.From = 0;
            da.To = 1;
            da.Duration = TimeSpan.FromSeconds(Duration);
            da.BeginTime = TimeSpan.FromSeconds(Delay);

            Storyboard.SetTarget(da, ele);
            Storyboard.SetTargetProperty(da, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.Completed += (o, ee) => { CompletedAndRelease(); };
            Storyboard.Children.Add(da);
            Storyboard.Begin();
        }

        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
