/*
 * Spins, shrinks and fades an element out together: one full turn of rotation from 360 to 0
 * degrees, ScaleX and ScaleY from 1 to 0, and Opacity from 1 to 0, all with the same Delay and
 * Duration. Begin saves the element's OpacityMask and installs a TransformGroup holding a
 * ScaleTransform and a RotateTransform, which it addresses by their indices in the group. When the
 * storyboard completes it calls Stop, which restores the saved mask and releases the animation.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    /// <summary>
    /// 旋转脱出
    /// </summary>
    public class RotateOutAnimation : DisappearsAnimation
    {
        /// <summary>
        /// Holds the OpacityMask captured in Begin; Stop puts it back.
        /// </summary>
        Brush oldOpacityMask;

        public RotateOutAnimation()
        {
            Type = Enumerates.AnimationType.Disappear;
            Effect = Enumerates.AnimationEffect.RotateOut;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            oldOpacityMask = ele.OpacityMask;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            TransformGroup tfmg = GetNewTransformGroup();
            AnimationOwner.RenderTransform = tfmg;

            DoubleAnimation da1 = new DoubleAnimation() { From = 360, To = 0, BeginTime = TimeSpan.FromSeconds(Delay), Duration = TimeSpan.FromSeconds(Duration) };
            DoubleAnimation da2 = new DoubleAnimation() { From = 1, To = 0, BeginTime = TimeSpan.FromSeconds(Delay), Duration = TimeSpan.FromSeconds(Duration) };
            DoubleAnimation da3 = new DoubleAnimation() { From = 1, To = 0, BeginTime = TimeSpan.FromSeconds(Delay), Duration = TimeSpan.FromSeconds(Duration) };
            // A separate clone gives ScaleY its own timeline with the same From, To, Delay and
            // Duration as ScaleX.
            DoubleAnimation da4 = da3.Clone();

            // Indices come from the installed group; from an empty start the scale is child 0 and
            // the rotation is child 1.
            var rIndex = GetRenderTransformIndex(tfmg, typeof(RotateTransform));
            var scIndex = GetRenderTransformIndex(tfmg, typeof(ScaleTransform));

            var rt = new RotateTransform();

            Storyboard.SetTarget(da1, ele);
            Storyboard.SetTarget(da2, ele);
            Storyboard.SetTarget(da3, ele);
            Storyboard.SetTarget(da4, ele);

            Storyboard.SetTargetProperty(da1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rIndex + "].(RotateTransform.Angle)"));
            Storyboard.SetTargetProperty(da2, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetProperty(da3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(da4, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scIndex + "].(ScaleTransform.ScaleY)"));

            Storyboard.Children.Add(da1);
            Storyboard.Children.Add(da2);
            Storyboard.Children.Add(da3);
            Storyboard.Children.Add(da4);

            // Completion goes through the overridden Stop, so a natural finish and an explicit
            // stop share the same restore and release.
            Storyboard.Completed += (o, ee) => { Stop(); };
            Storyboard.Begin();

        }
        /// <summary>
        /// Appends a ScaleTransform and then a RotateTransform, each only when missing. No
        /// RenderTransformOrigin is set here, so both pivot around the element's existing origin.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            TransformGroup tfmg = new TransformGroup();
            if (OldRenderTransform != null)
            {
                tfmg = GetBaseTransform();
            }
            if (GetRenderTransformIndex(tfmg, typeof(ScaleTransform)) < 0)
            {
                tfmg.Children.Add(new ScaleTransform());
            }
            if (GetRenderTransformIndex(tfmg, typeof(RotateTransform)) < 0)
            {
                tfmg.Children.Add(new RotateTransform());
            }
            return tfmg;
        }
        public override void Stop()
        {
            base.Stop();

            // Guards against Stop being called before any Begin, when there is no owner.
            if (AnimationOwner != null)
            {
                AnimationOwner.OpacityMask = oldOpacityMask;
            }

            CompletedAndRelease();
        }
    }
}
