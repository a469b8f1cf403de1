/*
 * Grows an element from nothing to full size by animating the X and Y of one ScaleTransform from 0
 * to 1 about the element's center, after Delay and over Duration. The transform group is built
 * from the base transform when one exists. Both completion and Stop end in CompletedAndRelease.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    /// <summary>
    /// 缩进效果
    /// </summary>
    public class ScaleInAnimation : AppearsAnimation
    {
        public ScaleInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.ScaleIn;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            var transformGroup = GetNewTransformGroup();
            ele.RenderTransform = transformGroup;
            // The center origin makes the element grow outward from its middle instead of from the
            // top-left corner.
            ele.RenderTransformOrigin = new Point(0.5, 0.5);
            var scaleXAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };
            // Clone copies From, To, Duration and BeginTime; the clone gets its own target and
            // path below.
            var scaleYAnimation = scaleXAnimation.Clone();
            Storyboard.SetTarget(scaleXAnimation, ele);
            Storyboard.SetTarget(scaleYAnimation, ele);
            // The index is found after the group is complete, so a newly appended transform is
            // found at the end.
            int scaleIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            Storyboard.SetTargetProperty(scaleXAnimation,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(scaleYAnimation,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleY)"));

            // Unlike Stop, completion skips base.Stop and only releases.
            Storyboard.Completed += (o, ee) => { CompletedAndRelease(); };
            Storyboard.Children.Add(scaleXAnimation);
            Storyboard.Children.Add(scaleYAnimation);
            Storyboard.Begin();
        }

        private TransformGroup GetNewTransformGroup()
        {
            var transformGroup = new TransformGroup();
            if (OldRenderTransform != null)
            {
                transformGroup = GetBaseTransform();
            }
            if (GetRenderTransformIndex(transformGroup, typeof(ScaleTransform)) < 0)
                transformGroup.Children.Add(new ScaleTransform());
            return transformGroup;
        }
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
