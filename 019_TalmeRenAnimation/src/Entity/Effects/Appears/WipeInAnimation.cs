/*
 * Reveals an element from one edge to the other by sweeping an opacity-mask gradient across it in
 * the chosen FlowDirection. The mask has an opaque stop and a transparent stop that both start at
 * offset 0, so the element starts hidden. Both offsets animate to 1, with the opaque stop trailing
 * by 0.1 s, which leaves a soft edge. Completion calls Stop, which restores the mask saved in
 * Begin and releases.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    /// <summary>
    /// 棋入效果
    /// </summary>
    public class WipeInAnimation : AppearsAnimation, IFlowDirection
    {
        [JsonIgnore]
        private Brush oldOpacityMask;

        public AnimationFlowDirection FlowDirection { get; set; }

        public WipeInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.WipeIn;
            FlowDirection = AnimationFlowDirection.LeftToRight;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();
            // The old mask is saved before it is replaced, so Stop can put it back.
            oldOpacityMask = ele.OpacityMask;

            var maskBrush = new LinearGradientBrush();
            maskBrush.GradientStops.Add(new GradientStop() { Offset = 0, Color = Colors.White });
            // Stop order matters: the property paths below treat stop 0 as the opaque edge and
            // stop 1 as the transparent front.
            maskBrush.GradientStops.Add(new GradientStop() { Offset = 0, Color = Colors.Transparent });
            ele.OpacityMask = maskBrush;

            // The opaque stop trails by 0.1 s. Both stops cover the full range in Duration, so the
            // fade band is about 0.1 / Duration of the width, for example 10% for a 1 s wipe. The
            // full reveal finishes 0.1 s after Duration.
            var wGradientStop1Offset = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                BeginTime = TimeSpan.FromSeconds(Delay + 0.1),
                Duration = TimeSpan.FromSeconds(Duration)
            };
            var wGradientStop2Offset = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // The points are in the brush's default relative coordinates, from 0 to 1 across the
            // element. An unlisted direction keeps the brush defaults of (0,0) to (1,1), which
            // gives a diagonal wipe.
            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    maskBrush.StartPoint = new Point(0, 0);
                    maskBrush.EndPoint = new Point(1, 0);
                    break;
                case AnimationFlowDirection.RightToLeft:
                    maskBrush.StartPoint = new Point(1, 0);
                    maskBrush.EndPoint = new Point(0, 0);
                    break;
                case AnimationFlowDirection.TopToBottom:
                    maskBrush.StartPoint = new Point(0, 0);
                    maskBrush.EndPoint = new Point(0, 1);
                    break;
                case AnimationFlowDirection.BottomToTop:
                    maskBrush.StartPoint = new Point(0, 1);
                    maskBrush.EndPoint = new Point(0, 0);
                    break;
                default: break;

            }
            Storyboard.SetTarget(wGradientStop1Offset, ele);
            Storyboard.SetTarget(wGradientStop2Offset, ele);
            Storyboard.SetTargetProperty(wGradientStop1Offset, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(wGradientStop2Offset, new PropertyPath("OpacityMask.GradientStops[1].Offset"));
            Storyboard.Children.Add(wGradientStop1Offset);
            Storyboard.Children.Add(wGradientStop2Offset);
            Storyboard.Completed += (o, ee) =>
            {
                Stop();
            };
            Storyboard.Begin();
        }

        public override void Stop()
        {
            base.Stop();
            if (AnimationOwner != null)
                AnimationOwner.OpacityMask = oldOpacityMask;
            CompletedAndRelease();
        }
    }
}
