/*
 * Blinks an element by fading its opacity from 1 to 0 and back, repeating the blink enough times
 * to fill Duration. The blink length comes from Magnitude, and both halves are added to the shared
 * Storyboard. The Completed handler replays the storyboard until the count is spent before calling
 * CompletedAndRelease; Stop releases immediately.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    /// <summary>
    /// 闪烁动画
    /// </summary>
    public class TwinkleAnimation : ActionsAnimation, IMagnitude
    {
        public AnimationMagnitude Magnitude { get; set; }

        public TwinkleAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Twinkle;
            Magnitude = AnimationMagnitude.Medium;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            double unit = 0;
            // Each half of a blink lasts 0.5, 0.25 or 0.125 seconds for Weak, Medium or Strong;
            // other values use 0.25.
            switch (Magnitude)
            {
                case AnimationMagnitude.Weak:
                    unit = 0.5;
                    break;
                case AnimationMagnitude.Medium:
                    unit = 0.25;
                    break;
                case AnimationMagnitude.Strong:
                    unit = 0.125;
                    break;
                default:
                    unit = 0.25;
                    break;
            }
            // A blink is two units. Weak gives 1 second per blink, so Duration 3 plays three
            // times; Medium with Duration 1.3 gives 2.6, rounded up to 3.
            double result = (double)Duration / (unit * 2);
            int needPlayCount = (int)Math.Ceiling(result);

            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            // Opacity starts at 1 and ends back at 1, whatever the element's opacity was before
            // Begin.
            var story1 = new DoubleAnimation()
            {
                From = 1,
                To = 0,
                Duration = TimeSpan.FromSeconds(unit),
            };
            Storyboard.SetTarget(story1, ele);
            Storyboard.SetTargetProperty(story1, new PropertyPath(UIElement.OpacityProperty));

            var story2 = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(unit),
                BeginTime = TimeSpan.FromSeconds(unit)
            };
            Storyboard.SetTarget(story2, ele);
            Storyboard.SetTargetProperty(story2, new PropertyPath(UIElement.OpacityProperty));
            //添加动画
            Storyboard.Children.Add(story1);
            Storyboard.Children.Add(story2);
            // Delay precedes only the first blink; replays start with BeginTime reset to zero.
            Storyboard.BeginTime = TimeSpan.FromSeconds(Delay);
            Storyboard.Completed += (o, ee) =>
            {
                needPlayCount--;
                if (needPlayCount > 0)
                {
                    Storyboard.BeginTime = TimeSpan.FromSeconds(0);
                    Storyboard.Begin();
                }
                else
                {
                    CompletedAndRelease();
                }
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// Cuts the blinking short and releases without waiting for Completed.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
