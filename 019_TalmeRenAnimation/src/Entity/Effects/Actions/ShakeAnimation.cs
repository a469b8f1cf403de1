/*
 * Rocks an element about its centre and repeats the motion until Duration is covered. Each swing
 * rotates it 30 degrees one way, then 30 degrees past its start the other way, then back. Begin
 * sets a time unit from Magnitude, makes sure the base transform group holds a RotateTransform,
 * and queues three back-to-back angle animations on the shared Storyboard. A Completed handler
 * replays the storyboard until its play count runs out, then releases the animation; Stop releases
 * at once.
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
    /// 抖动动画
    /// </summary>
    public class ShakeAnimation : ActionsAnimation, IMagnitude
    {
        public AnimationMagnitude Magnitude { get; set; }

        public ShakeAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Shake;
            Magnitude = AnimationMagnitude.Medium;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            double unit = 0;
            // Weak, Medium and Strong give units of 0.5, 0.25 and 0.125 seconds; unknown values
            // behave as Medium.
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
            // A swing takes four units: one to tilt back, two to cross to the other side and one
            // to return. Medium gives 1 second per swing, so Duration 2 plays twice; Strong gives
            // 0.5 seconds, so Duration 2 plays four times.
            double result = (double)Duration / (unit * 4);
            int needPlayCount = (int)Math.Ceiling(result);

            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            var transformGroup = GetBaseTransform();
            // The angle paths index into the group, so a RotateTransform is appended when none
            // exists and the index is fetched again.
            var rotateTransformIndex = GetRenderTransformIndex(transformGroup, typeof(RotateTransform));
            if (rotateTransformIndex == -1)
            {
                transformGroup.Children.Add(new RotateTransform());
                rotateTransformIndex = GetRenderTransformIndex(transformGroup, typeof(RotateTransform));
            }
            double oldAngle = (transformGroup.Children[rotateTransformIndex] as RotateTransform).Angle;
            ele.RenderTransform = transformGroup;
            ele.RenderTransformOrigin = new Point(0.5, 0.5);
            // No From is set, so the first tilt starts from the angle's current value and ends 30
            // degrees below the starting angle; with oldAngle 10 it goes to -20.
            var storyFix1 = new DoubleAnimation()
            {
                To = oldAngle - 30,
                Duration = TimeSpan.FromSeconds(unit),
            };
            Storyboard.SetTarget(storyFix1, ele);
            Storyboard.SetTargetProperty(storyFix1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));

            // Runs from one unit to three units, taking twice as long because it covers 60
            // degrees; with oldAngle 10 it travels from -20 to 40.
            var story1 = new DoubleAnimation()
            {
                From = oldAngle - 30,
                To = oldAngle + 30,
                Duration = TimeSpan.FromSeconds(2 * unit),
                BeginTime = TimeSpan.FromSeconds(unit)
            };
            Storyboard.SetTarget(story1, ele);
            Storyboard.SetTargetProperty(story1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));

            // The final unit returns to the starting angle, so each replay begins where the
            // element was.
            var story2 = new DoubleAnimation()
            {
                From = 30 + oldAngle,
                To = oldAngle,
                Duration = TimeSpan.FromSeconds(unit),
                BeginTime = TimeSpan.FromSeconds(unit * 3)
            };
            Storyboard.SetTarget(story2, ele);
            Storyboard.SetTargetProperty(story2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));
            //添加动画
            Storyboard.Children.Add(storyFix1);
            Storyboard.Children.Add(story1);
            Storyboard.Children.Add(story2);
            // Delay holds back only the first play; replays reset BeginTime to zero.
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
        /// Ends early and releases without waiting for the remaining plays.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
