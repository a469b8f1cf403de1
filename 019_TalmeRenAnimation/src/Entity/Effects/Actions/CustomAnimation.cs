/*
 * Moves an element along a curve built from LstPoint by driving the X and Y of a
 * TranslateTransform with two path-based animations over the same geometry. Begin runs only for a
 * FrameworkElement whose DataContext is an SWElement, and it rebuilds the path on every run. Both
 * the Completed handler and Stop clear the path and call CompletedAndRelease. Clone deep-copies
 * the points, and GetOffsetPoint reports where the curve ends.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    /// <summary>
    /// 自定义动画
    /// </summary>
    public class CustomAnimation : ActionsAnimation, IPathAnimation
    {
        [JsonIgnore]
        private PathGeometry animationPath;
        /// <summary>
        /// These are the control points of the curve. Unlike OffsetPoint, this list is not excluded
        /// from JSON.
        /// </summary>
        public List<SWCurvePoint> LstPoint { get; set; }
        [JsonIgnore]
        public SWCurvePoint OffsetPoint { get; set; }

        public CustomAnimation()
        {
            Type = AnimationType.Action;
            Effect = AnimationEffect.Custom;
            LstPoint = new List<SWCurvePoint>();
        }

        /// <summary>
        /// Begin calls this on every run, so edits to LstPoint between runs take effect.
        /// </summary>
        private void InitAnimationPath()
        {
            animationPath = new PathGeometry();
            animationPath.AddGeometry(SWCurveShape.ToGeometry(LstPoint, false));
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            AnimationOwner = ele;
            var fEle = AnimationOwner as FrameworkElement;
            // Both early returns happen before OnStarted, so such elements get no start
            // notification and no CompletedAndRelease.
            if (fEle == null)
                return;
            var ele1 = fEle.DataContext as SWElement;
            if (ele1 == null)
                return;
            OnStarted();
            base.Begin(AnimationOwner, canvas);
            InitialStoryboard();

            var transformGroup = GetNewTransformGroup();
            AnimationOwner.RenderTransform = transformGroup;
            // The index is looked up after the group is assigned; GetNewTransformGroup guarantees
            // that a TranslateTransform exists.
            int translateIndex = GetRenderTransformIndex(transformGroup, typeof(TranslateTransform));

            InitAnimationPath();

            // X and Y share one geometry, duration and delay, so the two axes stay in step along
            // the curve.
            var animation = new DoubleAnimationUsingPath()
            {
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay),
                PathGeometry = animationPath,
                Source = PathAnimationSource.X
            };
            Storyboard.SetTargetProperty(animation,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + translateIndex + "].(TranslateTransform.X)"));
            var animation2 = new DoubleAnimationUsingPath()
            {
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay),
                PathGeometry = animationPath,
                Source = PathAnimationSource.Y
            };
            Storyboard.SetTargetProperty(animation2,
                new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + translateIndex + "].(TranslateTransform.Y)"));

            Storyboard.SetTarget(animation, AnimationOwner);
            Storyboard.SetTarget(animation2, AnimationOwner);
            Storyboard.Completed += (o, ee) =>
            {
                animationPath = null;
                CompletedAndRelease();
            };
            Storyboard.Children.Add(animation);
            Storyboard.Children.Add(animation2);
            Storyboard.Begin();
        }

        /// <summary>
        /// Starts from an empty group when OldRenderTransform is null, otherwise from
        /// GetBaseTransform, and appends a TranslateTransform only if none is present.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            var transformGroup = new TransformGroup();
            if (OldRenderTransform != null)
            {
                transformGroup = GetBaseTransform();
            }
            if (GetRenderTransformIndex(transformGroup, typeof(TranslateTransform)) < 0)
                transformGroup.Children.Add(new TranslateTransform());
            return transformGroup;
        }

        public override void Stop()
        {
            base.Stop();
            animationPath = null;
            CompletedAndRelease();
        }
        public override IAnimation Clone(bool newID = true)
        {
            // Each point is cloned so the copy's curve can be edited separately. OffsetPoint is
            // set to this instance's last point object. An empty LstPoint makes the index -1 and
            // throws.
            var obj = base.Clone(newID) as CustomAnimation;
            obj.LstPoint = new List<SWCurvePoint>();
            foreach (var po in LstPoint)
            {
                obj.LstPoint.Add(po.Clone());
            }
            obj.OffsetPoint = LstPoint[LstPoint.Count - 1];
            return obj;
        }
        public Point GetOffsetPoint()
        {
            // The offset is the last point's DblX and DblY; an empty list throws here too.
            return new Point(LstPoint[LstPoint.Count - 1].DblX, LstPoint[LstPoint.Count - 1].DblY);
        }
    }
}
