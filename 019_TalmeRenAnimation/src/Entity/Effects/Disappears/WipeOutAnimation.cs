/*
 * Wipes an element away along a chosen direction. It replaces the element's OpacityMask with a
 * two-stop linear gradient, transparent then white, and slides both stop offsets from 0 to 1. As
 * the stops move, the transparent part of the mask grows from the gradient's start point until it
 * covers the element. When the storyboard completes, Stop restores the original mask and releases
 * the animation.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    /// <summary>
    /// 擦除脱出，移除 沿指定方向逐渐消失
    /// </summary>
    public class WipeOutAnimation : DisappearsAnimation, IFlowDirection
    {
        public AnimationFlowDirection FlowDirection { get; set; }
        /// <summary>
        /// Holds the element's mask from before Begin; Stop restores it.
        /// </summary>
        Brush oldOpacityMask;

        public WipeOutAnimation() 
        {
            Type = AnimationType.Disappear;
            Effect = AnimationEffect.WipeOut;
            FlowDirection = AnimationFlowDirection.RightToLeft;
        }
        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            oldOpacityMask = ele.OpacityMask;

            LinearGradientBrush lgb = new LinearGradientBrush();
            // Both stops begin at offset 0, so at first everything beyond them takes the white
            // colour and the element is fully visible.
            lgb.GradientStops.Add(new GradientStop() { Offset = 0, Color = Colors.Transparent });
            lgb.GradientStops.Add(new GradientStop() { Offset = 0, Color = Colors.White });
            ele.OpacityMask = lgb;

            // The transparent stop trails the white one by 0.1 s, leaving a soft band between
            // them. For example, with Duration 1 the band is about one tenth of the element wide.
            DoubleAnimation da = new DoubleAnimation() { From = 0, To = 1, BeginTime = TimeSpan.FromSeconds(Delay + 0.1), Duration = TimeSpan.FromSeconds(Duration) };
            DoubleAnimation da5 = new DoubleAnimation() { From = 0, To = 1, BeginTime = TimeSpan.FromSeconds(Delay), Duration = TimeSpan.FromSeconds(Duration) };

            // Start and end points are relative to the element's bounds; RightToLeft, the default,
            // starts at the right edge, so the right side disappears first.
            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    lgb.StartPoint = new Point(0, 0);
                    lgb.EndPoint = new Point(1, 0);
                    break;
                case AnimationFlowDirection.RightToLeft:
                    lgb.StartPoint = new Point(1, 0);
                    lgb.EndPoint = new Point(0, 0);
                    break;
                case AnimationFlowDirection.TopToBottom:
                    lgb.StartPoint = new Point(0, 0);
                    lgb.EndPoint = new Point(0, 1);
                    break;
                case AnimationFlowDirection.BottomToTop:
                    lgb.StartPoint = new Point(0, 1);
                    lgb.EndPoint = new Point(0, 0);
                    break;
            }


            Storyboard.SetTarget(da, ele);
            Storyboard.SetTarget(da5, ele);

            Storyboard.SetTargetProperty(da, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(da5, new PropertyPath("OpacityMask.GradientStops[1].Offset"));

            Storyboard.Children.Add(da);
            Storyboard.Children.Add(da5);

            // Stop is called on completion so the mask swap is undone through the same path as an
            // explicit stop.
            Storyboard.Completed += (o, ee) => { Stop(); };
            Storyboard.Begin();
        }

        public override void Stop()
        {
            base.Stop();

            if (AnimationOwner != null)
            {
                AnimationOwner.OpacityMask = oldOpacityMask;
            }

            CompletedAndRelease();
        }
    }
}
