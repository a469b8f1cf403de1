/*
 * Reveals an element by spinning it one full turn while fading its opacity and scaling both axes
 * from 0 to 1, with all four timelines sharing Delay and Duration. Begin saves the current
 * OpacityMask, then builds a transform group that holds a scale transform and a rotate transform
 * and targets them by index. When the Storyboard completes it calls Stop, which puts the saved
 * mask back and calls CompletedAndRelease.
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
    /// 旋入
    /// </summary>
    public class RotateInAnimation : AppearsAnimation
    {
        [JsonIgnore]
        private Brush oldOpacityMask;

        public RotateInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.RotateIn;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            oldOpacityMask = ele.OpacityMask;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            var transformGroup = GetNewTransformGroup();
            AnimationOwner.RenderTransform = transformGroup;
            // A full turn of 0 to 360 degrees ends visually where 0 degrees does.
            var rotation = new DoubleAnimation()
            {
                From = 0,
                To = 360,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration)
            };
            var opacity = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration)
            };
            var scaleX = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // The Y scale reuses the X timeline's values through Clone; its target and path are
            // set separately below.
            var scaleY = scaleX.Clone();
            // The indices are read from the finished group. When both transforms are missing,
            // GetNewTransformGroup appends the scale before the rotate, so scaling is applied
            // first.
            int rotateIndex = GetRenderTransformIndex(transformGroup, typeof(RotateTransform));
            int scaleIndex = GetRenderTransformIndex(transformGroup, typeof(ScaleTransform));
            var rotateTransform = new RotateTransform();
            Storyboard.SetTarget(rotation, ele);
            Storyboard.SetTarget(opacity, ele);
            Storyboard.SetTarget(scaleX, ele);
            Storyboard.SetTarget(scaleY, ele);
            Storyboard.SetTargetProperty(rotation,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + rotateIndex + "].(RotateTransform.Angle)"));
            Storyboard.SetTargetProperty(opacity,
                new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetProperty(scaleX,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(scaleY,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + scaleIndex + "].(ScaleTransform.ScaleY)"));

            Storyboard.Children.Add(rotation);
            Storyboard.Children.Add(opacity);
            Storyboard.Children.Add(scaleX);
            Storyboard.Children.Add(scaleY);
            // Completion goes through Stop rather than straight to CompletedAndRelease, so the
            // mask is restored whether the effect ends normally or early.
            Storyboard.Completed += (o, ee) =>
            {
                Stop();
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// Starts from GetBaseTransform when an old render transform exists, else from an empty
        /// group, and adds each missing transform type once.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            var transformGroup = new TransformGroup();

            if (OldRenderTransform != null)
            {
                transformGroup = GetBaseTransform();
            }
            if (GetRenderTransformIndex(transformGroup, typeof(ScaleTransform)) < 0)
                transformGroup.Children.Add(new ScaleTransform());
            if (GetRenderTransformIndex(transformGroup, typeof(RotateTransform)) < 0)
                transformGroup.Children.Add(new RotateTransform());
            return transformGroup;
        }

        public override void Stop()
        {
            base.Stop();
            // With no owner set, only base.Stop and the release run.
            if (AnimationOwner != null)
                AnimationOwner.OpacityMask = oldOpacityMask;
            CompletedAndRelease();
        }
    }
}
