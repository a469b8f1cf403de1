/*
 * Shrinks an element to nothing about its centre by animating ScaleX and ScaleY of a
 * ScaleTransform from 1 to 0 together, over Duration after Delay. Begin records the element's
 * RenderTransform and origin, installs a TransformGroup with a ScaleTransform and centres the
 * origin. Completion and Stop both end in CompletedAndRelease.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    /// <summary>
    /// 向外缩放
    /// </summary>
    public class ScaleOutAnimation : DisappearsAnimation
    {
        /// <summary>
        /// These hold RenderTransform and RenderTransformOrigin as they were when Begin ran, before
        /// the group and the centred origin replace them.
        /// </summary>
        Transform oldRender;
        Point oldOrigin;

        public  ScaleOutAnimation() 
        {
            Type = Enumerates.AnimationType.Disappear;
            Effect = Enumerates.AnimationEffect.ScaleOut;
        }
        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            oldRender = ele.RenderTransform;
            oldOrigin = ele.RenderTransformOrigin;

            TransformGroup tfmg = GetNewTransformGroup();
            ele.RenderTransform = tfmg;
            // Centring the origin makes the element collapse towards its middle instead of its
            // top-left corner.
            ele.RenderTransformOrigin = new Point(0.5, 0.5);

            DoubleAnimation da1 = new DoubleAnimation();
            da1.From = 1;
            da1.To = 0;
            da1.Duration = TimeSpan.FromSeconds(Duration);
            da1.BeginTime = TimeSpan.FromSeconds(Delay);

            // The clone gives ScaleY its own timeline with identical values, since each timeline
            // carries a single target property.
            DoubleAnimation da = da1.Clone();

            Storyboard.SetTarget(da1, ele);
            Storyboard.SetTarget(da, ele);

            var tfIndex = GetRenderTransformIndex(tfmg, typeof(ScaleTransform));

            Storyboard.SetTargetProperty(da1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(ScaleTransform.ScaleY)"));

            Storyboard.Completed += (o, ee) => { CompletedAndRelease(); };
            Storyboard.Children.Add(da1);
            Storyboard.Children.Add(da);
            Storyboard.Begin();
        }

        /// <summary>
        /// Adds a ScaleTransform only if the group has none, so tfIndex always addresses an
        /// existing child.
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
            return tfmg;
        }

        public override void Stop()
        {
            base.Stop();

            CompletedAndRelease();
        }
    }
}
