/*
 * Pulses an element by scaling it up by a fifth and back, repeating the pulse until the configured
 * Duration is covered. Begin picks a pulse length from Magnitude. It reuses or appends a
 * ScaleTransform in the base transform group, then fills the shared Storyboard with four
 * animations on ScaleX and ScaleY. The storyboard's Completed handler counts plays down and
 * restarts it, releasing the animation only after the last play. Stop ends it early through the
 * same release path.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    /// <summary>
    /// 心跳效果
    /// </summary>
    public class HeartbeatAnimation : ActionsAnimation, IMagnitude
    {
        /// <summary>
        /// Set to Medium by the constructor and read only inside Begin, so a change takes effect on
        /// the next Begin.
        /// </summary>
        public AnimationMagnitude Magnitude { get; set; }

        public HeartbeatAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Heartbeat;
            Magnitude = AnimationMagnitude.Medium;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            double unit = 0;
            // Weak, Medium and Strong map to half-pulses of 0.5, 0.25 and 0.125 seconds, so a
            // stronger setting beats faster; any other value behaves as Medium.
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
            // One pulse lasts two units, growing and then shrinking. With Duration 1 and Medium, 1
            // / 0.5 = 2 plays; Duration 1.2 gives 2.4, rounded up to 3. A Duration of 0 gives 0,
            // yet the storyboard still plays once, because the count is only checked after a play
            // finishes.
            double result = (double)Duration / (unit * 2);
            int needPlayCount = (int)Math.Ceiling(result);

            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            var transformGroup = GetBaseTransform();
            // The property paths below address the scale by its index in this group, so a missing
            // ScaleTransform is appended and its index looked up again.
            var scaleTransformIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            if (scaleTransformIndex == -1)
            {
                transformGroup.Children.Add(new ScaleTransform());
                scaleTransformIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            }
            // Starting values are read from the existing transform so the pulse is relative: a
            // ScaleX of 2 grows to 2.4 and returns to 2.
            double oldScaleX = (transformGroup.Children[scaleTransformIndex] as ScaleTransform).ScaleX;
            double oldScaleY = (transformGroup.Children[scaleTransformIndex] as ScaleTransform).ScaleY;
            // The group is assigned before the storyboard starts because the paths resolve through
            // UIElement.RenderTransform; the centre origin makes the element grow about its
            // middle.
            ele.RenderTransform = transformGroup;
            ele.RenderTransformOrigin = new Point(0.5, 0.5);
            var storyX = new DoubleAnimation()
            {
                From = oldScaleX,
                To = oldScaleX * 1.2,
                Duration = TimeSpan.FromSeconds(unit),
            };
            var storyX2 = storyX.Clone();
            storyX2.From = oldScaleY;
            storyX2.To = oldScaleY * 1.2;
            Storyboard.SetTarget(storyX, ele);
            Storyboard.SetTarget(storyX2, ele);
            Storyboard.SetTargetProperty(storyX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleTransformIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(storyX2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleTransformIndex + " ].(ScaleTransform.ScaleY)"));

            // The shrink half starts at one unit, exactly when the grow half ends, bringing both
            // axes back to their starting scale.
            var storyY = new DoubleAnimation()
            {
                From = oldScaleX * 1.2,
                To = oldScaleX,
                Duration = TimeSpan.FromSeconds(unit),
                BeginTime = TimeSpan.FromSeconds(unit)
            };
            var storyY2 = storyY.Clone();
            storyY2.From = oldScaleY * 1.2;
            storyY2.To = oldScaleY;
            Storyboard.SetTarget(storyY, ele);
            Storyboard.SetTarget(storyY2, ele);
            Storyboard.SetTargetProperty(storyY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleTransformIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(storyY2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleTransformIndex + "].(ScaleTransform.ScaleY)"));
            //添加动画
            Storyboard.Children.Add(storyX);
            Storyboard.Children.Add(storyX2);
            Storyboard.Children.Add(storyY);
            Storyboard.Children.Add(storyY2);
            // Delay applies only to the first play; the Completed handler resets BeginTime to zero
            // before each replay so the wait is not repeated.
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
        /// Stopping skips the remaining plays and releases the animation directly instead of
        /// waiting for Completed.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
