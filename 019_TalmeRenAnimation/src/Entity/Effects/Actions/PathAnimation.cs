/*
 * Moves an element in a straight line by a configurable offset, which defaults to 300 units right
 * and none down, over Duration after Delay. Begin proceeds only when the element is a
 * FrameworkElement whose DataContext is an SWElement; otherwise it returns before raising any
 * start notification. It then builds a transform group holding a TranslateTransform and animates
 * that transform's X and Y from zero to the offset. The animation is released when the storyboard
 * completes or when Stop is called, and Clone carries the offset across to the copy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;

namespace TalmeRen.Animation.Entity.Effects.Actions
{
    /// <summary>
    /// 直线移动动画
    /// </summary>
    public class PathAnimation : ActionsAnimation, IPathAnimation
    {
        /// <summary>
        /// 偏移的位置
        /// </summary>
        public SWCurvePoint OffsetPoint { get; set; }

        public PathAnimation()
        {
            OffsetPoint = new SWCurvePoint() { DblX = 300, DblY = 0 };
            Type = AnimationType.Action;
            Effect = AnimationEffect.Path;
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            AnimationOwner = ele;
            FrameworkElement animationOwner = AnimationOwner as FrameworkElement;
            // Both checks return silently, so OnStarted is not raised and no storyboard runs for
            // an element without an SWElement data context.
            if (animationOwner == null)
            {
                return;
            }
            SWElement owner = animationOwner.DataContext as SWElement;
            if (owner == null)
            {
                return;
            }           
            OnStarted();
            base.Begin(AnimationOwner, canvas);
            InitialStoryboard();
            var transform = GetNewTransformGroup();
            AnimationOwner.RenderTransform = transform;
            // The paths below address the translate by this index, which GetNewTransformGroup
            // ensures exists.
            var translateTransformIndex = GetRenderTransformIndex(transform, typeof(TranslateTransform));

            // Delay sits on each animation rather than on the storyboard, so both axes wait the
            // same time. From 0 means the move starts at zero, not at any translate value the
            // element already had.
            var storyX = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay),
                From = 0,
                To = OffsetPoint.DblX,
            };
            Storyboard.SetTargetProperty(storyX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + translateTransformIndex + "].(TranslateTransform.X)"));

            var storyY = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay),
                From = 0,
                To = OffsetPoint.DblY,
            };
            Storyboard.SetTargetProperty(storyY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + translateTransformIndex + "].(TranslateTransform.Y)"));

            Storyboard.SetTarget(storyX, AnimationOwner);
            Storyboard.SetTarget(storyY, AnimationOwner);
            //添加动画
            Storyboard.Completed += (o, ee) =>
            {
                CompletedAndRelease();
            };
            
            Storyboard.Children.Add(storyX);
            Storyboard.Children.Add(storyY);
            Storyboard.Begin();
        }

        /// <summary>
        /// Starts from an empty group, or from GetBaseTransform when an earlier render transform
        /// was captured. It then appends a TranslateTransform only if the group has none, so at
        /// most one is added per call.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            TransformGroup transform = new TransformGroup();
            if (OldRenderTransform != null)
            {
                transform = GetBaseTransform();
            }
            if (GetRenderTransformIndex(transform, typeof(TranslateTransform)) < 0)
            {
                transform.Children.Add(new TranslateTransform());
            }
            return transform;
        }

        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }

        public override IAnimation Clone(bool newID = true)
        {
            // After base.Clone copies the common settings, the copy's offset is taken from
            // OffsetPoint.Clone() instead of the original reference.
            PathAnimation result = base.Clone(newID) as PathAnimation;
            result.OffsetPoint = OffsetPoint.Clone();
            return result;
        }

        /// <summary>
        /// Converts the offset into a WPF Point; the default offset gives (300, 0).
        /// </summary>
        public Point GetOffsetPoint()
        {
            return new Point(OffsetPoint.DblX, OffsetPoint.DblY);
        }
    }
}
