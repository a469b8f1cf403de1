/*
 * Hides an element by dropping it with a bouncing fall while it drifts sideways, then wiping it
 * away with an animated opacity mask during the final fifth of the run. Begin saves the element's
 * current OpacityMask, installs a two-stop gradient mask and a TransformGroup holding a
 * TranslateTransform, and starts four animations on one storyboard. When the storyboard completes
 * it calls Stop, which restores the saved mask and then calls CompletedAndRelease, so the mask is
 * put back whether the run ends naturally or early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalmeRen.Entity.Elements;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    public class FallOutAnimation : DisappearsAnimation
    {
        /// <summary>
        /// Holds the OpacityMask saved by Begin, not an opacity value. Stop puts it back.
        /// </summary>
        private Brush oldOpacity;

        public FallOutAnimation()
        {
            this.Type = Enumerates.AnimationType.Disappear;
            this.Effect = Enumerates.AnimationEffect.FallOut;
        }

        public override void Begin(UIElement ele)
        {
            this.AnimationOwner = ele;
            OnStarted();
            base.Begin(this.AnimationOwner);
            InitialStoryboard();
            oldOpacity = ele.OpacityMask;
            // Both stops sit at offset 1 and the gradient runs from the bottom (0,1) to the top
            // (0,0), so the whole element starts under the white stop and is fully visible. Moving
            // both offsets down to 0 grows the transparent region from the top edge until it
            // covers the element.
            GradientStop stop1 = new GradientStop();
            stop1.Color = System.Windows.Media.Colors.White;
            stop1.Offset = 1;
            GradientStop stop2 = new GradientStop();
            stop2.Color = System.Windows.Media.Colors.Transparent;
            stop2.Offset = 1;
            LinearGradientBrush opacityMask = new LinearGradientBrush();
            opacityMask.GradientStops.Add(stop1);
            opacityMask.GradientStops.Add(stop2);
            opacityMask.MappingMode = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
            opacityMask.SpreadMethod = System.Windows.Media.GradientSpreadMethod.Repeat;
            opacityMask.StartPoint = new Point(0, 1);
            opacityMask.EndPoint = new Point(0, 0);
            ele.OpacityMask = opacityMask;
            var trans = GetNewTransformGroup();
            ele.RenderTransform = trans;

            // Y falls 300 pixels and bounces three times at the end, while X drifts 150 to the
            // right at a steady rate. Both run over Duration.
            var easeFunc = new BounceEase();
            easeFunc.Bounces = 3;
            easeFunc.Bounciness = 3;
            var yAnimation = new DoubleAnimation
            {
                From = 0,
                To = 300,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration),
                EasingFunction = easeFunc
            };

            var xAnimation = new DoubleAnimation
            {
                From = 0,
                To = 150,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration),
            };

            // Both mask stops move together in the last fifth of the run. For example, Delay 0.5
            // and Duration 2 start them at 2.1 seconds and run them for 0.4 seconds, so they end
            // at 2.5 together with the fall.
            var opacity1Animation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                BeginTime = TimeSpan.FromSeconds(Delay + Duration - Duration / 5),
                Duration = TimeSpan.FromSeconds(Duration / 5)
            };
            var opacity2Animation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                BeginTime = TimeSpan.FromSeconds(Delay + Duration - Duration / 5),
                Duration = TimeSpan.FromSeconds(Duration / 5)
            };
            // These paths resolve through the element, so the mask and the transform group must
            // already be assigned, as they are above.
            var index = GetRenderTransformIndex(trans, typeof(TranslateTransform));
            Storyboard.SetTarget(yAnimation, ele);
            Storyboard.SetTarget(xAnimation, ele);
            Storyboard.SetTarget(opacity1Animation, ele);
            Storyboard.SetTarget(opacity2Animation, ele);

            Storyboard.SetTargetProperty(yAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.Y)"));
            Storyboard.SetTargetProperty(xAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(opacity1Animation, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(opacity2Animation, new PropertyPath("OpacityMask.GradientStops[1].Offset"));

            // Calls Stop rather than CompletedAndRelease so that the saved mask is also restored
            // after a natural finish.
            Storyboard.Completed += (o, e) =>
            {
                Stop();
            };

            Storyboard.Children.Add(yAnimation);
            Storyboard.Children.Add(xAnimation);
            Storyboard.Children.Add(opacity1Animation);
            Storyboard.Children.Add(opacity2Animation);
            Storyboard.Begin();
        }

        /// <summary>
        /// Reuses the base transform when there is one, and appends a TranslateTransform only if
        /// the group has none.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            var trans = new TransformGroup();
            if (OldRenderTransform != null)
            {
                trans = GetBaseTransform();
            }
            if (GetRenderTransformIndex(trans, typeof(TranslateTransform)) < 0)
            {
                trans.Children.Add(new TranslateTransform());
            }
            return trans;
        }

        public override void Stop()
        {
            base.Stop();
            // A null AnimationOwner skips the restore, but the release still happens.
            if (AnimationOwner != null)
            {
                this.AnimationOwner.OpacityMask = oldOpacity;
            }
            CompletedAndRelease();
        }
    }
}
