/*
 * Hides an element by animating its Opacity from 1 to 0 over Duration seconds, starting after
 * Delay, and calls CompletedAndRelease when the storyboard completes or when Stop is called.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    public class FadeOutAnimation : DisappearsAnimation
    {
        private double oldOpacity;

        public FadeOutAnimation()
        {
            this.Type = Enumerates.AnimationType.Disappear;
            this.Effect = Enumerates.AnimationEffect.FadeOut;
        }

        public override void Begin(UIElement ele)
        {
            this.AnimationOwner = ele;
            OnStarted();
            base.Begin(this.AnimationOwner);
            InitialStoryboard();
            oldOpacity = ele.Opacity;
            // From is fixed at 1, so an element that is already below full opacity snaps to opaque
            // before it fades.
            var opacityAnimation = new DoubleAnimation()
            {
                From = 1,
                To = 0,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };
            Storyboard.SetTarget(opacityAnimation, ele);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.Completed += (o, e) =>
            {
                CompletedAndRelease();
            };
            Storyboard.Children.Add(opacityAnimation);
            Storyboard.Begin();
        }

        /// <summary>
        /// Stopping early ends the same way as natural completion.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
