/*
 * Moves a canvas element from where it sits until it lies past one edge of the canvas. Begin
 * requires a FrameworkElement whose DataContext is an SWElement and gives it a TransformGroup with
 * a TranslateTransform. It animates that translation from 0 to an end offset computed from the
 * SWElement's DblX or DblY and the element's size. For two of the directions, the canvas size is
 * also used. Completion and Stop both finish through CompletedAndRelease.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.Entity.Elements;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    /// <summary>
    /// 从某方向移出
    /// </summary>
    public class MoveOutAnimation : DisappearsAnimation, IFlowDirection
    {
        public AnimationFlowDirection FlowDirection { get; set; }

        public MoveOutAnimation()
        {
            Type = AnimationType.Disappear;
            Effect = AnimationEffect.MoveOut;
            // The default exit direction is towards the left.
            FlowDirection = AnimationFlowDirection.RightToLeft;
        }
        /// <summary>
        /// canvas is read only in the LeftToRight and TopToBottom cases, so those directions need a
        /// non-null canvas.
        /// </summary>
        public override void Begin(UIElement ele, Canvas canvas)
        {
            var owner = ele as FrameworkElement;
            if (owner == null) return;
            var dd = owner.DataContext as SWElement;
            if (dd == null) return;

            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            TransformGroup tfmg = GetNewTransformGroup();
            ele.RenderTransform = tfmg;

            DoubleAnimation da = new DoubleAnimation();
            da.Duration = TimeSpan.FromSeconds(Duration);
            da.BeginTime = TimeSpan.FromSeconds(Delay);
            da.From = 0;

            var tfIndex = GetRenderTransformIndex(tfmg, typeof(TranslateTransform));

            switch (FlowDirection)
            {
                case AnimationFlowDirection.RightToLeft:
                    // The end offset makes DblX plus the offset equal minus the width: DblX 120
                    // and width 60 give To = -180.
                    da.To = -dd.DblX - ele.RenderSize.Width;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.LeftToRight:
                    // DblX plus the offset equals the canvas width: a canvas 800 wide and DblX 120
                    // give To = 680.
                    da.To = canvas.ActualWidth - dd.DblX;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.X)"));
                    break;
                case AnimationFlowDirection.BottomToTop:
                    // The same rule applied vertically: DblY 40 and height 30 give To = -70.
                    da.To = -dd.DblY - ele.RenderSize.Height;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.Y)"));
                    break;
                case AnimationFlowDirection.TopToBottom:
                    // DblY plus the offset equals canvas.ActualHeight: a height of 600 and DblY 40
                    // give To = 560.
                    da.To = canvas.ActualHeight - dd.DblY;
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + tfIndex + "].(TranslateTransform.Y)"));
                    break;
            }

            Storyboard.SetTarget(da, ele);
            Storyboard.Completed += (o, ee) => { CompletedAndRelease(); };
            Storyboard.Children.Add(da);
            Storyboard.Begin();
        }
        /// <summary>
        /// Starts from the base group when an old transform exists and appends a TranslateTransform
        /// only if one is missing, so the later tfIndex lookup finds one.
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
