/*
 * Dissolves an element with a ripple shader. A RippleTransitionEffect is attached and its Progress
 * runs from 0 to 1, while opacity fades out along key frames over the same Delay and Duration. The
 * effect is removed again both when the storyboard completes and in Stop.
 */
using Microsoft.Expression.Media.Effects;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    /// <summary>
    /// 波纹淡出
    /// </summary>
    public class RipplesOutAnimation : DisappearsAnimation
    {
        public RipplesOutAnimation() 
        {
            Type = Enumerates.AnimationType.Disappear;
            Effect = Enumerates.AnimationEffect.RipplesOut;
        }
        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            // The effect is set before the animations are built, because the "Effect.Progress"
            // path resolves against the effect on the target element.
            ele.Effect = new RippleTransitionEffect();

            DoubleAnimation da = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };

            DoubleAnimationUsingKeyFrames do2 = new DoubleAnimationUsingKeyFrames();
            do2.BeginTime = TimeSpan.FromSeconds(Delay);
            do2.Duration = TimeSpan.FromSeconds(Duration);

            // Key frames are resolved by KeyTime, not by the order in which they are added.
            // Opacity therefore goes 1 at 0%, 0.5 at 30%, 0.7 at 50%, then 0 at 100%.
            LinearDoubleKeyFrame ldkf3 = new LinearDoubleKeyFrame();
            ldkf3.KeyTime = KeyTime.FromPercent(0);
            ldkf3.Value = 1;

            LinearDoubleKeyFrame ldkf4 = new LinearDoubleKeyFrame();
            ldkf4.KeyTime = KeyTime.FromPercent(0.5);
            ldkf4.Value = 0.7;

            LinearDoubleKeyFrame ldkf5 = new LinearDoubleKeyFrame();
            ldkf5.KeyTime = KeyTime.FromPercent(0.3);
            ldkf5.Value = 0.5;

            LinearDoubleKeyFrame ldkf6 = new LinearDoubleKeyFrame();
            ldkf6.KeyTime = KeyTime.FromPercent(1);
            ldkf6.Value = 0;

            do2.KeyFrames.Add(ldkf3);
            do2.KeyFrames.Add(ldkf4);
            do2.KeyFrames.Add(ldkf5);
            do2.KeyFrames.Add(ldkf6);

            Storyboard.SetTarget(da, ele);
            Storyboard.SetTarget(do2, ele);

            Storyboard.SetTargetProperty(da, new PropertyPath("Effect.Progress"));
            Storyboard.SetTargetProperty(do2, new PropertyPath("Opacity"));

            // Clearing leaves exactly these two animations in the storyboard before it starts.
            Storyboard.Children.Clear();

            Storyboard.Children.Add(da);
            Storyboard.Children.Add(do2);

            Storyboard.Completed += (o, ee) =>
            { ele.Effect = null; CompletedAndRelease(); };
            Storyboard.Begin();
        }
        public override void Stop()
        {
            // This dereferences AnimationOwner, so it relies on Begin having set the owner.
            AnimationOwner.Effect = null;
            base.Stop();

            CompletedAndRelease();
        }
    }
}
