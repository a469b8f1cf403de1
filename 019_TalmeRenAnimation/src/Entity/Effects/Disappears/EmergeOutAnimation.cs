/*
 * Hides an element by sliding its TranslateTransform away along FlowDirection while fading its
 * opacity from 1 to 0, both over Duration seconds after Delay. Begin needs a FrameworkElement
 * whose DataContext is an SWElement. It records the element's current RenderTransform and Opacity,
 * installs a TransformGroup from GetNewTransformGroup, and then builds and starts the storyboard.
 * Both storyboard completion and Stop end in CompletedAndRelease.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalmeRen.Entity.Elements;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    public class EmergeOutAnimation : DisappearsAnimation, IFlowDirection
    {
        private double oldOpacity;

        public AnimationFlowDirection FlowDirection { get; set; }

        private Transform oldRenderTrans { get; set; }

        /// <summary>
        /// Defaults to sliding left. FlowDirection is read only inside Begin, so callers can change
        /// it any time before that.
        /// </summary>
        public EmergeOutAnimation()
        {
            this.Type = AnimationType.Disappear;
            this.Effect = AnimationEffect.EmergeOut;
            this.FlowDirection = AnimationFlowDirection.RightToLeft;
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            var fe = ele as FrameworkElement;
            // If either check fails, the method returns before OnStarted, so no started or
            // completed notification is raised for that element.
            if (fe == null)
                return;

            var fedata = fe.DataContext as SWElement;
            if (fedata is null)
            {
                return;
            }
            this.AnimationOwner = ele;

            oldRenderTrans = ele.RenderTransform;
            oldOpacity = ele.Opacity;
            OnStarted();
            base.Begin(this.AnimationOwner);
            InitialStoryboard();
            var trans = GetNewTransformGroup();
            // The group must be on the element before the storyboard starts, because the property
            // paths below reach the transform through ele.RenderTransform by child index.
            ele.RenderTransform = trans;

            var doubleAnimation = new DoubleAnimation();
            doubleAnimation.Duration = TimeSpan.FromSeconds(Duration);
            doubleAnimation.BeginTime = TimeSpan.FromSeconds(Delay);
            doubleAnimation.From = 0;
            // GetNewTransformGroup adds a TranslateTransform when none exists, so this index names
            // the child that both paths address.
            var index = GetRenderTransformIndex(trans, typeof(TranslateTransform));
            switch (FlowDirection)
            {
                // Each target is an offset from the current position. Width 120 gives -120 for
                // RightToLeft. DblX 50 plus width 120 gives 170 for LeftToRight. Height 80 gives
                // -80 going up or 80 going down.
                case AnimationFlowDirection.RightToLeft:
                    doubleAnimation.To = -ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.X)"));
                    break;

                case AnimationFlowDirection.LeftToRight:
                    doubleAnimation.To = fedata.DblX + ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.X)"));
                    break;

                case AnimationFlowDirection.BottomToTop:
                    doubleAnimation.To = -ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.Y)"));
                    break;

                case AnimationFlowDirection.TopToBottom:
                    doubleAnimation.To = ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index + "].(TranslateTransform.Y)"));
                    break;

                default:
                    break;
            }

            Storyboard.SetTarget(doubleAnimation, ele);

            // From is fixed at 1, whatever the element's current opacity, so a half-transparent
            // element jumps to fully opaque before it fades.
            var opacityAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };
            Storyboard.SetTarget(opacityAnimation, ele);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(UIElement.OpacityProperty));

            // The storyboard completes when both children finish, at Delay plus Duration.
            Storyboard.Completed += (o, ee) =>
            {
                CompletedAndRelease();
            };
            Storyboard.Children.Add(doubleAnimation);
            Storyboard.Children.Add(opacityAnimation);
            Storyboard.Begin();
        }

        /// <summary>
        /// Starts from GetBaseTransform when the base reports an old render transform, and from an
        /// empty group otherwise. It appends a TranslateTransform only when the group has none.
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

        /// <summary>
        /// Stopping early ends the same way as natural completion, in CompletedAndRelease.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
