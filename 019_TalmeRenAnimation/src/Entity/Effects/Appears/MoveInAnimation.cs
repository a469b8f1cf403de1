/*
 * Slides an element along a straight line from outside one canvas edge to its resting position.
 * Begin needs a FrameworkElement whose DataContext is an SWElement; otherwise it returns before
 * starting. It then makes sure the element's transform group has a TranslateTransform and animates
 * that transform's X or Y to 0 over Duration, taking the axis and start offset from FlowDirection.
 * Completion releases the animation.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.Entity.Elements;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    public class MoveInAnimation : AppearsAnimation, IFlowDirection
    {
        public AnimationFlowDirection FlowDirection { get; set; }

        public MoveInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.MoveIn;
            FlowDirection = AnimationFlowDirection.BottomToTop;
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            FrameworkElement element = ele as FrameworkElement;
            if (element == null)
            {
                return;
            }
            SWElement swElement = element.DataContext as SWElement;
            if (swElement == null)
            {
                return;
            }

            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            var renderTransform = GetNewTransformGroup();
            ele.RenderTransform = renderTransform;

            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = TimeSpan.FromSeconds(Duration);
            animation.BeginTime = TimeSpan.FromSeconds(Delay);
            // Only To is fixed here; From and the target property depend on the direction chosen
            // below.
            animation.To = 0;

            // Position of the TranslateTransform in the group just assigned. The property paths
            // address it by this index.
            int indexTime = GetRenderTransformIndex(renderTransform, typeof(TranslateTransform));

            switch (FlowDirection)
            {
                // Each From shifts the element just outside the canvas, measured from its resting
                // X or Y. LeftToRight puts its right edge at 0, RightToLeft its left edge at the
                // canvas's right edge, TopToBottom its bottom at 0, and BottomToTop its top at the
                // canvas bottom. For example, with a canvas height of 600 and DblY 200,
                // BottomToTop starts at +400 and ends at 0.
                case AnimationFlowDirection.LeftToRight:
                    animation.From = -swElement.DblX - ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(animation, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{indexTime}].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.RightToLeft:
                    animation.From = canvas.ActualWidth - swElement.DblX;
                    Storyboard.SetTargetProperty(animation, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{indexTime}].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.TopToBottom:
                    animation.From = -swElement.DblY - ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(animation, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{indexTime}].(TranslateTransform.Y)"));
                    break;
                case AnimationFlowDirection.BottomToTop:
                    animation.From = canvas.ActualHeight - swElement.DblY;
                    Storyboard.SetTargetProperty(animation, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{indexTime}].(TranslateTransform.Y)"));
                    break;
            }

            Storyboard.SetTarget(animation, ele);

            Storyboard.Completed += (o, ee) =>
            {
                CompletedAndRelease();
            };

            Storyboard.Children.Add(animation);
            Storyboard.Begin();
        }

        /// <summary>
        /// Keeps the element's earlier transforms through the base transform, and appends a
        /// TranslateTransform only if the group has none.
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
                TranslateTransform ScaleTransform = new TranslateTransform();
                group.Children.Add(ScaleTransform);
            }

            return group;
        }

        /// <summary>
        /// Calls base.Stop before releasing; the completion path only releases.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
