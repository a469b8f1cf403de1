/*
 * Plays a hop-and-squash loop on one element: it rises by its own height through an animated
 * Margin, drops back, squashes wider and flatter about its bottom edge, then springs back.
 * Magnitude sets the length of each of the four equal phases, and Begin works out from Duration
 * how many passes to run. One Storyboard holds all six timelines. Its Completed handler counts the
 * passes down and restarts the Storyboard without the delay, then calls CompletedAndRelease after
 * the last pass. Stop ends the effect early through the same release.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    /// <summary>
    /// 跳动效果
    /// </summary>
    public class BounceAnimation : ActionsAnimation, IMagnitude
    {
        /// <summary>
        /// Selects the phase length in Begin; a stronger magnitude gives shorter, faster phases.
        /// </summary>
        public AnimationMagnitude Magnitude { get; set; }

        public BounceAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Bounce;
            Magnitude = AnimationMagnitude.Medium;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            double scaleChangeTime = 0;
            // Each pass has four phases of scaleChangeTime seconds: up, down, squash and unsquash.
            // Any value other than the three named magnitudes falls back to the Medium timing.
            switch (Magnitude)
            {
                case AnimationMagnitude.Weak: scaleChangeTime = 0.5; break;
                case AnimationMagnitude.Medium: scaleChangeTime = 0.25; break;
                case AnimationMagnitude.Strong: scaleChangeTime = 0.125; break;
                default: scaleChangeTime = 0.25; break;
            }
            // The pass count is Duration divided by one pass length, rounded up. Duration 1.2 at
            // Medium gives 1.2 / 1.0 = 1.2, so 2 passes; Duration 1 at Weak gives 1 / 2 = 0.5, so
            // 1 pass.
            double needPlayCountFloat = Duration / (scaleChangeTime * 4);
            int needPlayCount = (int)Math.Ceiling(needPlayCountFloat);
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            var transformGroup = GetBaseTransform();
            // An existing ScaleTransform is reused, otherwise one is appended. Its index is baked
            // into the property paths below, so it must be read after the append.
            int scaleIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            if (scaleIndex == -1)
            {
                transformGroup.Children.Add(new ScaleTransform());
                scaleIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            }
            // The current scale is the baseline, so the squash is relative to whatever scale the
            // element already has.
            double nowScaleX = (transformGroup.Children[scaleIndex] as ScaleTransform).ScaleX;
            double nowScaleY = (transformGroup.Children[scaleIndex] as ScaleTransform).ScaleY;

            ele.RenderTransform = transformGroup;
            // The bottom-center origin keeps the bottom edge in place while the element widens and
            // flattens.
            ele.RenderTransformOrigin = new Point(0.5, 1);
            UserControl oEle = ele as UserControl;
            // The jump height is an explicit UserControl Height when one is set, else ActualHeight
            // for any other FrameworkElement, else 0, in which case only the squash shows.
            double lift = oEle != null && !double.IsNaN(oEle.Height) ? oEle.Height : ((ele as FrameworkElement)?.ActualHeight ?? 0);
            // Pulling the top margin up and pushing the bottom margin down by the same amount
            // shifts the element up by lift without changing its size.
            var moveUp = new ThicknessAnimation()
            {
                From = new Thickness(0, 0, 0, 0),
                To = new Thickness(0, -lift, 0, lift),
                Duration = TimeSpan.FromSeconds(scaleChangeTime)
            };
            Storyboard.SetTarget(moveUp, ele);
            Storyboard.SetTargetProperty(moveUp, new PropertyPath("Margin"));
            var moveDown = new ThicknessAnimation()
            {
                From = new Thickness(0, -lift, 0, lift),
                To = new Thickness(0, 0, 0, 0),
                BeginTime = TimeSpan.FromSeconds(scaleChangeTime),
                Duration = TimeSpan.FromSeconds(scaleChangeTime)
            };
            Storyboard.SetTarget(moveDown, ele);
            Storyboard.SetTargetProperty(moveDown, new PropertyPath("Margin"));

            // The squash starts at 2t: X grows to 1.2 times the baseline while the cloned Y
            // timeline shrinks to 0.8 times.
            var scaleXBigger = new DoubleAnimation()
            {
                From = nowScaleX,
                To = nowScaleX * 1.2,
                Duration = TimeSpan.FromSeconds(scaleChangeTime),
                BeginTime = TimeSpan.FromSeconds(scaleChangeTime * 2),
            };
            var scaleYBigger = scaleXBigger.Clone();
            scaleYBigger.From = nowScaleY;
            scaleYBigger.To = 0.8 * nowScaleY;
            Storyboard.SetTarget(scaleXBigger, ele);
            Storyboard.SetTarget(scaleYBigger, ele);
            Storyboard.SetTargetProperty(scaleXBigger,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(scaleYBigger,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleY)"));

            var scaleXSmall = new DoubleAnimation()
            {
                From = 1.2 * nowScaleX,
                To = nowScaleX,
                Duration = TimeSpan.FromSeconds(scaleChangeTime),
                BeginTime = TimeSpan.FromSeconds(scaleChangeTime * 3),
            };
            var scaleYSmall = scaleXSmall.Clone();
            scaleYSmall.From = 0.8 * nowScaleY;
            scaleYSmall.To = nowScaleY;
            Storyboard.SetTarget(scaleXSmall, ele);
            Storyboard.SetTarget(scaleYSmall, ele);
            Storyboard.SetTargetProperty(scaleXSmall,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(scaleYSmall,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleY)"));

            Storyboard.Children.Add(moveUp);
            Storyboard.Children.Add(moveDown);
            Storyboard.Children.Add(scaleXBigger);
            Storyboard.Children.Add(scaleYBigger);
            Storyboard.Children.Add(scaleXSmall);
            Storyboard.Children.Add(scaleYSmall);
            // The delay applies only to the first pass, because the restart below resets BeginTime
            // to 0.
            Storyboard.BeginTime = TimeSpan.FromSeconds(Delay);
            // The handler captures needPlayCount, so the count carries across restarts. Even when
            // the count starts at 0 (Duration 0), one full pass runs before the release.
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

        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
