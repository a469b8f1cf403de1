/*
 * Makes an element appear by dropping it into its resting place while an opacity mask uncovers it
 * from top to bottom. Begin saves the element's current OpacityMask and installs a two-stop mask
 * that starts fully hidden. It prepares a transform group that holds a TranslateTransform, then
 * runs four animations on one storyboard: a bouncing vertical drop, a straight horizontal slide,
 * and the two mask offsets. When the storyboard completes it calls Stop, which puts the saved mask
 * back and releases the animation, so the temporary mask exists only while the effect runs.
 */
using Microsoft.Expression.Media.Effects;
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    public class FallInAnimation : AppearsAnimation
    {
        /// <summary>
        /// Mask the element had before Begin. Stop writes it back as it was, even when it was null.
        /// </summary>
        private Brush oldOpacity;

        public FallInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.FallIn;

        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            oldOpacity = ele.OpacityMask;
            // The white (opaque) stop and the transparent stop both sit at offset 0, so everything
            // past offset 0 is masked out and the element starts invisible.
            GradientStop gradientStop = new GradientStop()
            {
                Color = Colors.White,
                Offset = 0
            };

            GradientStop gradientStop2 = new GradientStop()
            {
                Color = Colors.Transparent,
                Offset = 0
            };

            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(gradientStop);
            linearGradientBrush.GradientStops.Add(gradientStop2);
            linearGradientBrush.StartPoint = new Point(0, 0);
            // The gradient axis runs from the top (0,0) to the bottom (0,1) in the brush's default
            // relative mapping, so moving the offsets uncovers the element from top to bottom.
            linearGradientBrush.EndPoint = new Point(0, 1);

            ele.OpacityMask = linearGradientBrush;

            var renderTransform = GetNewTransformGroup();
            ele.RenderTransform = renderTransform;

            // Three bounces at bounciness 3; with the default EaseOut mode the bouncing happens as
            // the element lands.
            BounceEase bounce = new BounceEase();
            bounce.Bounces = 3;
            bounce.Bounciness = 3;

            // The element starts 300 units above and 150 units left of its resting place. Only the
            // vertical drop uses the bounce ease; the horizontal slide is linear.
            DoubleAnimation animation = new DoubleAnimation();

            animation.From = -300;
            animation.To = 0;
            animation.BeginTime = TimeSpan.FromSeconds(Delay);
            animation.Duration = TimeSpan.FromSeconds(Duration);
            animation.EasingFunction = bounce;

            DoubleAnimation animation2 = new DoubleAnimation();

            animation2.From = -150;
            animation2.To = 0;
            animation2.BeginTime = TimeSpan.FromSeconds(Delay);
            animation2.Duration = TimeSpan.FromSeconds(Duration);

            // The mask sweep takes a fifth of Duration (Duration 1 gives 0.2 s). Stop 1
            // (transparent) starts at Delay and stop 0 (white) 0.02 s later, so the white stop
            // trails and a thin soft edge separates the shown and hidden parts. Both stops end at
            // offset 1, which leaves the element fully revealed.
            DoubleAnimation animation3 = new DoubleAnimation();

            animation3.From = 0;
            animation3.To = 1;
            animation3.BeginTime = TimeSpan.FromSeconds(Delay + 0.02);
            animation3.Duration = TimeSpan.FromSeconds(Duration / 5f);

            DoubleAnimation animation4 = new DoubleAnimation();

            animation4.From = 0;
            animation4.To = 1;
            animation4.BeginTime = TimeSpan.FromSeconds(Delay);
            animation4.Duration = TimeSpan.FromSeconds(Duration / 5f);

            // Position of the TranslateTransform inside the group. The property paths address that
            // child by this index, so it must be read from the same group that was assigned to
            // RenderTransform.
            var index = GetRenderTransformIndex(renderTransform, typeof(TranslateTransform));

            Storyboard.SetTarget(animation, ele);
            Storyboard.SetTarget(animation2, ele);
            Storyboard.SetTarget(animation3, ele);
            Storyboard.SetTarget(animation4, ele);

            Storyboard.SetTargetProperty(animation, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{index}].(TranslateTransform.Y)"));
            Storyboard.SetTargetProperty(animation2, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{index}].(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(animation3, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(animation4, new PropertyPath("OpacityMask.GradientStops[1].Offset"));

            // Completion goes through Stop, so the saved mask is restored the same way as when the
            // effect is stopped early.
            Storyboard.Completed += (o, ee) =>
            {
                Stop();
            };

            Storyboard.Children.Add(animation);
            Storyboard.Children.Add(animation2);
            Storyboard.Children.Add(animation3);
            Storyboard.Children.Add(animation4);
            Storyboard.Begin();
        }

        /// <summary>
        /// Starts from the base transform when the element already had one, so its existing
        /// transforms stay in place. A TranslateTransform is appended only when the lookup returns
        /// a negative index, meaning none is present.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            TransformGroup group = new TransformGroup();
            if (OldRenderTransform != null)
            {
                group = GetBaseTransform();
            }


            if (GetRenderTransformIndex(group, typeof(TranslateTransform)) < 0)
            {
                TranslateTransform translate = new TranslateTransform();
                group.Children.Add(translate);
            }

            return group;
        }

        public override void Stop()
        {
            base.Stop();
            if (AnimationOwner != null)
            {
                // Puts back the mask saved in Begin before the animation is released.
                AnimationOwner.OpacityMask = oldOpacity;
            }
            CompletedAndRelease();
        }
    }
}
