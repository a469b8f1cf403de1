/*
 * Slides a WPF element into place by animating its Margin from an offset of one full width or
 * height back to zero over Duration seconds, on the side FlowDirection selects. Begin forwards to
 * MoveAnimationPlay, which measures the element, chooses the start thickness, and runs a
 * one-animation storyboard whose Completed handler calls Stop and then reports completion.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects
{
    public class PageMoveInAnimation : PageAnimation, IFlowDirection
    {
        /// <summary>
        /// 故事板
        /// </summary>
        [JsonIgnore]
        private Storyboard Storyboard { get; set; }
        /// <summary>
        /// 流动的方向
        /// </summary>
        public AnimationFlowDirection FlowDirection { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageMoveInAnimation()
        {
            Effect = AnimationEffect.PageMoveIn;
            FlowDirection = AnimationFlowDirection.RightToLeft;
        }
        /// <summary>
        /// 移动的动画
        /// </summary>
        private void MoveAnimationPlay(UIElement animatedElement, TimeSpan timeSpan)
        {
            OnStarted();
            ThicknessAnimation thicknessAnimation = new ThicknessAnimation();
            // The element must be a UserControl; without an explicit Width or Height its laid-out
            // size is used. Otherwise the cast gives null.
            System.Windows.Controls.UserControl userControl = animatedElement as System.Windows.Controls.UserControl;
            double width = double.IsNaN(userControl.Width) ? userControl.ActualWidth : userControl.Width;
            double height = double.IsNaN(userControl.Height) ? userControl.ActualHeight : userControl.Height;
            // Each start thickness shifts the element without resizing it: for RightToLeft with
            // width 300, From is (300,0,-300,0), a left margin of 300 balanced by a right margin
            // of -300, so it begins one width to the right and moves left as both reach zero. A
            // direction outside these cases leaves From unset and the margin animates from its
            // current value.
            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    thicknessAnimation.From = new Thickness(-width, 0, width, 0);
                    break;
                case AnimationFlowDirection.RightToLeft:
                    thicknessAnimation.From = new Thickness(width, 0, -width, 0);
                    break;
                case AnimationFlowDirection.TopToBottom:
                    thicknessAnimation.From = new Thickness(0, -height, 0, height);
                    break;
                case AnimationFlowDirection.BottomToTop:
                    thicknessAnimation.From = new Thickness(0, height, 0, -height);
                    break;
            }
            thicknessAnimation.To = new Thickness(0, 0, 0, 0);
            thicknessAnimation.Duration = TimeSpan.FromSeconds(Duration);
            Storyboard.SetTarget(thicknessAnimation, animatedElement);
            // Margin is given as a plain property path, which WPF resolves on the target element
            // when the storyboard begins.
            Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath("Margin"));
            Storyboard = new Storyboard();
            Storyboard.Children.Add(thicknessAnimation);
            Storyboard.Completed += (object obj, EventArgs args) =>
            {
                Stop();
                OnCompleted();
            };
            Storyboard.Begin();
        }
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="uIElement">需要移动效果的元素</param>
        public override void Begin(UIElement uIElement)
        {
            MoveAnimationPlay(uIElement, new TimeSpan(0, 0, 2));
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Stopping removes the animated margin, so the element falls back to its local Margin
            // value.
            if (Storyboard != null)
            {
                Storyboard.Stop();
                Storyboard.Children.Clear();
                Storyboard = null;
                GC.Collect();
            }
        }
    }
}
