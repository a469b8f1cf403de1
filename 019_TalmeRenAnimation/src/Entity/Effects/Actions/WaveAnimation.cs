/*
 * Waves an element once over Duration. It rises by half its height and settles back while rocking
 * 45 degrees to one side, back, 45 degrees to the other side and back. Begin splits Duration into
 * four equal units and ensures a RotateTransform in the base transform group. It then adds two
 * Margin animations and four angle animations to the shared Storyboard, all timed against those
 * units. Unlike the other actions it plays a single time and releases on Completed; Stop releases
 * straight away.
 */
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    public class WaveAnimation : ActionsAnimation
    {
        public WaveAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Wave;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;

            // Duration covers exactly four units, with no play count or replay; with Duration 2
            // each unit is 0.5 seconds.
            double unit = (double)Duration / 4;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            var transformGroup = GetBaseTransform();
            // Angle paths use this index, so a RotateTransform is added when absent and its
            // position looked up again.
            var rotateTransformIndex = GetRenderTransformIndex(transformGroup, typeof(RotateTransform));
            if (rotateTransformIndex == -1)
            {
                transformGroup.Children.Add(new RotateTransform());
                rotateTransformIndex = GetRenderTransformIndex(transformGroup, typeof(RotateTransform));
            }
            double oldAngle = (transformGroup.Children[rotateTransformIndex] as RotateTransform).Angle;
            ele.RenderTransform = transformGroup;
            ele.RenderTransformOrigin = new Point(0.5, 0.5);
            // The lift is half the control's Height, or half its rendered height when Height is unset.
            // Top moves negative and bottom positive by the same amount, which shifts the element up.
            UserControl owner = ele as UserControl;
            FrameworkElement frameworkOwner = ele as FrameworkElement;
            double lift = owner != null && !double.IsNaN(owner.Height) ? owner.Height / 2 : (frameworkOwner != null ? frameworkOwner.ActualHeight / 2 : 0);
            // Rise over the first two units: with a Height of 100 the margin moves from zero to
            // (0, -50, 0, 50).
            var storyFix1 = new ThicknessAnimation()
            {
                From = new Thickness(0, 0, 0, 0),
                To = new Thickness(0, -lift, 0, lift),
                Duration = TimeSpan.FromSeconds(2 * unit),
            };
            Storyboard.SetTarget(storyFix1, ele);
            Storyboard.SetTargetProperty(storyFix1, new PropertyPath("Margin"));

            // The second half returns the margin to zero; both Margin animations start or end at a
            // zero margin, not at the element's own margin.
            var story1 = new ThicknessAnimation()
            {
                From = new Thickness(0, -lift, 0, lift),
                To = new Thickness(0, 0, 0, 0),
                BeginTime = TimeSpan.FromSeconds(2 * unit),
                Duration = TimeSpan.FromSeconds(2 * unit)
            };
            Storyboard.SetTarget(story1, ele);
            Storyboard.SetTargetProperty(story1, new PropertyPath("Margin"));

            // Rotation runs in four one-unit steps. With oldAngle 0 and unit 0.5, the angle
            // reaches -45 at 0.5 s, 0 at 1 s, 45 at 1.5 s and 0 again at 2 s.
            var storyFix = new DoubleAnimation()
            {
                From = oldAngle,
                To = oldAngle-45,
                Duration = TimeSpan.FromSeconds(unit),
            };
            Storyboard.SetTarget(storyFix, ele);
            Storyboard.SetTargetProperty(storyFix, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));
            
            var story2 = new DoubleAnimation()
            {
                From = oldAngle- 45,
                To = oldAngle,
                BeginTime= TimeSpan.FromSeconds(unit),
                Duration = TimeSpan.FromSeconds(unit)
            };
            Storyboard.SetTarget(story2, ele);
            Storyboard.SetTargetProperty(story2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));

            // Begins at two units, when the element is at the top of its rise, so the swing to the
            // positive side happens during the descent.
            var story3 = new DoubleAnimation()
            {
                From = oldAngle,
                To = oldAngle + 45,
                BeginTime = TimeSpan.FromSeconds(2 * unit),
                Duration = TimeSpan.FromSeconds(unit)
            };
            Storyboard.SetTarget(story3, ele);
            Storyboard.SetTargetProperty(story3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));

            var story4 = new DoubleAnimation()
            {
                From = 45 + oldAngle,
                To = oldAngle,
                BeginTime = TimeSpan.FromSeconds(unit * 3),
                Duration = TimeSpan.FromSeconds(unit)
            };
            Storyboard.SetTarget(story4, ele);
            Storyboard.SetTargetProperty(story4, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateTransformIndex + "].(RotateTransform.Angle)"));
            //添加动画
            Storyboard.Children.Add(storyFix1);
            Storyboard.Children.Add(story1);
            Storyboard.Children.Add(storyFix);
            Storyboard.Children.Add(story2);
            Storyboard.Children.Add(story3);
            Storyboard.Children.Add(story4);
            // Delay postpones the whole storyboard once; since nothing replays, BeginTime is never
            // reset.
            Storyboard.BeginTime = TimeSpan.FromSeconds(Delay);
            Storyboard.Completed += (o, ee) =>
            {
                CompletedAndRelease();
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// Stops before the wave ends and releases without waiting for Completed.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
