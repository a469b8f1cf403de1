/*
 * Fades an element in while a ripple transition shader from the Expression effects library plays
 * over it. Begin attaches a new RippleTransitionEffect, then drives its Progress linearly from 0
 * to 1 and the element's Opacity along key frames, both over Duration after Delay. Completion and
 * Stop both detach the effect before the animation is released.
 */
using Microsoft.Expression.Media.Effects;
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    public class RipplesInAnimation : AppearsAnimation
    {
        public RipplesInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.RipplesIn;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            // Replaces whatever Effect the element had. The Effect.Progress path below resolves
            // against this new instance.
            ele.Effect = new RippleTransitionEffect();

            DoubleAnimation animation = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };

            // Opacity rises quickly at first and then slowly: 0.1 at 10% and 0.5 at 30% of
            // Duration, then 1 at the end. With Duration 2, opacity is 0.1 at 0.2 s, 0.5 at 0.6 s
            // and 1 at 2 s after Delay.
            DoubleAnimationUsingKeyFrames animation2 = new DoubleAnimationUsingKeyFrames();
            animation2.BeginTime = TimeSpan.FromSeconds(Delay);
            animation2.Duration = TimeSpan.FromSeconds(Duration);
            var df1 = new LinearDoubleKeyFrame();
            df1.KeyTime = KeyTime.FromPercent(0);
            df1.Value = 0;

            var df2 = new LinearDoubleKeyFrame();
            df2.KeyTime = KeyTime.FromPercent(0.1);
            df2.Value = 0.1;

            var df3 = new LinearDoubleKeyFrame();
            df3.KeyTime = KeyTime.FromPercent(0.3);
            df3.Value = 0.5;

            var df4 = new LinearDoubleKeyFrame();
            df4.KeyTime = KeyTime.FromPercent(1);
            df4.Value = 1;

            animation2.KeyFrames.Add(df1);
            animation2.KeyFrames.Add(df2);
            animation2.KeyFrames.Add(df3);
            animation2.KeyFrames.Add(df4);

            Storyboard.SetTarget(animation, ele);
            Storyboard.SetTarget(animation2, ele);

            Storyboard.SetTargetProperty(animation, new PropertyPath("Effect.Progress"));
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));

            // Clears any timelines already in the storyboard so that only these two run.
            Storyboard.Children.Clear();
            Storyboard.Children.Add(animation);
            Storyboard.Children.Add(animation2);

            Storyboard.Completed += (o, ee) =>
            {
                ele.Effect = null;
                CompletedAndRelease();
            };
            Storyboard.Begin();
        }

        public override void Stop()
        {
            // The effect is detached before base.Stop runs, the same way as on completion.
            if (AnimationOwner != null)
            {
                AnimationOwner.Effect = null;
            }
            base.Stop();
            CompletedAndRelease();
        }
    }
}
