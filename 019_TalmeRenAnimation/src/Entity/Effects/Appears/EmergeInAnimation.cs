/*
 * Slides a canvas element into its resting place from one of four sides while fading it in from
 * transparent. Begin requires a FrameworkElement whose DataContext is an SWElement. It registers
 * the element as the owner and gives it a TransformGroup containing a TranslateTransform. It then
 * runs two parallel DoubleAnimations, moving the offset to 0 and the opacity from 0 to 1, with the
 * same Delay and Duration. Both the storyboard's Completed event and Stop finish through
 * CompletedAndRelease.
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
    /// <summary>
    /// 从某个方向滑进
    /// </summary>
    public class EmergeInAnimation : AppearsAnimation, IFlowDirection
    {
        /// <summary>
        /// Chooses the side the element enters from; the constructor defaults it to LeftToRight.
        /// </summary>
        public AnimationFlowDirection FlowDirection { get; set; }

        public EmergeInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.EmergeIn;
            FlowDirection = AnimationFlowDirection.LeftToRight;
        }
        public override void Begin(UIElement ele, Canvas canvas)
        {
            var owner = ele as FrameworkElement;
            // Elements that are not FrameworkElements with an SWElement DataContext return here
            // before OnStarted is raised, so nothing is started for them.
            if (owner == null) return;
            var dd = owner.DataContext as SWElement;
            if (dd == null) return;

            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            // Child animations are added only after InitialStoryboard runs, and the group is
            // assigned to the element before any property path into it is built.
            InitialStoryboard();

            TransformGroup tfmg = GetNewTransformGroup();
            AnimationOwner.RenderTransform = tfmg;

            DoubleAnimation da = new DoubleAnimation();
            da.Duration = TimeSpan.FromSeconds(Duration);
            da.BeginTime = TimeSpan.FromSeconds(Delay);
            da.To = 0;

            // The path index is looked up in the group actually assigned; with an empty starting
            // group the TranslateTransform is child 0.
            var tfIndex = GetRenderTransformIndex(tfmg, typeof(TranslateTransform));

            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    // Starts one width to the left and slides right to 0: a width of 80 gives From
                    // = -80.
                    da.From = -ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.RightToLeft:
                    // Starts to the right by DblX plus the width and slides back to 0: DblX 100
                    // and width 50 give From = 150.
                    da.From = dd.DblX + ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.TopToBottom:
                    da.From = -ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.Y)"));
                    break;
                case AnimationFlowDirection.BottomToTop:
                    da.From = ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.Y)"));
                    break;
            }

            Storyboard.SetTarget(da, ele);

            DoubleAnimation da2 = new DoubleAnimation();
            da2.From = 0;
            da2.To = 1;
            da2.Duration = TimeSpan.FromSeconds(Duration);
            da2.BeginTime = TimeSpan.FromSeconds(Delay);

            Storyboard.SetTarget(da2, ele);
            Storyboard.SetTargetProperty(da2, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.Completed += (o, ee) => { CompletedAndRelease(); };
            Storyboard.Children.Add(da);
            Storyboard.Children.Add(da2);
            Storyboard.Begin();
        }
        /// <summary>
        /// Reuses GetBaseTransform() when an earlier RenderTransform exists, otherwise starts from
        /// an empty group. It appends a TranslateTransform only when GetRenderTransformIndex
        /// reports none (a negative index), so an existing one is reused rather than duplicated.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            TransformGroup tfmg = new TransformGroup();
            if (OldRenderTransform != null)
            {
                tfmg = GetBaseTransform();
            }
            if (GetRenderTransformIndex(tfmg, typeof(TranslateTransform)) < 0)
            {
                tfmg.Children.Add(new TranslateTransform());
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
