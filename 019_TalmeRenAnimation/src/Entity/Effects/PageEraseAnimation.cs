/*
 * Wipes a WPF element into view by giving it a two-stop linear gradient opacity mask and sliding
 * the boundary between the opaque and transparent stops from one edge to the other over Duration
 * seconds. FlowDirection picks the edge through the brush's start and end points. Begin keeps the
 * element and its previous OpacityMask so that Stop, which the storyboard's Completed handler
 * calls before reporting completion, can put the old mask back.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects
{
    public class PageEraseAnimation : PageAnimation, IFlowDirection
    {
        /// <summary>
        /// 擦除的故事板
        /// </summary>
        [JsonIgnore]
        private Storyboard EraseStoryboard { get; set; }
        /// <summary>
        /// 老的不透明遮罩
        /// </summary>
        [JsonIgnore]
        private Brush oldOpacityMask;
        /// <summary>
        /// 自己的元素
        /// </summary>
        [JsonIgnore]
        private UIElement ownerElement;
        /// <summary>
        /// 栏目的方向
        /// </summary>
        public AnimationFlowDirection FlowDirection { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageEraseAnimation()
        {
            Effect = AnimationEffect.PageErase;
            FlowDirection = AnimationFlowDirection.LeftToRight;
        }
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="ele">播放的元素</param>
        public override void Begin(UIElement ele)
        {
            OnStarted();
            base.Begin(ele);
            EraseStoryboard = new Storyboard();
            // The previous mask is saved before it is replaced, so Stop can put it back whether
            // the wipe finished or was cut short.
            oldOpacityMask = ele.OpacityMask;
            ownerElement = ele;
            LinearGradientBrush LinearGradientBrushEffect = new LinearGradientBrush();
            LinearGradientBrushEffect.GradientStops.Add(new GradientStop
            {
                Offset = 0,
                Color = Colors.White
            });
            // Both stops begin at offset 0 and are animated to 1 in step, so they always share an
            // offset and the mask has a hard edge: everything before the edge takes the white,
            // opaque stop, everything after it the transparent one. Halfway through a LeftToRight
            // wipe both offsets are 0.5 and the left half is visible.
            LinearGradientBrushEffect.GradientStops.Add(new GradientStop
            {
                Offset = 0,
                Color = Colors.Transparent
            });
            // The mask has to be on the element before the storyboard begins, since the animations
            // reach their stops through the OpacityMask property path.
            ele.OpacityMask = LinearGradientBrushEffect;
            DoubleAnimation firstAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = TimeSpan.FromSeconds(Duration)
            };
            DoubleAnimation secondAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // Start and end points are fractions of the element's bounds; a direction outside
            // these four cases keeps the brush's default diagonal from top-left to bottom-right.
            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    LinearGradientBrushEffect.StartPoint = new Point(0, 0);
                    LinearGradientBrushEffect.EndPoint = new Point(1, 0);
                    break;
                case AnimationFlowDirection.RightToLeft:
                    LinearGradientBrushEffect.StartPoint = new Point(1, 0);
                    LinearGradientBrushEffect.EndPoint = new Point(0, 0);
                    break;
                case AnimationFlowDirection.TopToBottom:
                    LinearGradientBrushEffect.StartPoint = new Point(0, 0);
                    LinearGradientBrushEffect.EndPoint = new Point(0, 1);
                    break;
                case AnimationFlowDirection.BottomToTop:
                    LinearGradientBrushEffect.StartPoint = new Point(0, 1);
                    LinearGradientBrushEffect.EndPoint = new Point(0, 0);
                    break;
            }

            Storyboard.SetTarget(firstAnimation, ele);
            Storyboard.SetTarget(secondAnimation, ele);
            Storyboard.SetTargetProperty(firstAnimation, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(secondAnimation, new PropertyPath("OpacityMask.GradientStops[1].Offset"));
            EraseStoryboard.Children.Add(firstAnimation);
            EraseStoryboard.Children.Add(secondAnimation);

            // Stop runs before OnCompleted so the original mask is back on the element by the time
            // completion is reported.
            EraseStoryboard.Completed += (o, ee) =>
            {
                Stop();
                OnCompleted();
            };
            EraseStoryboard.Begin();
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            if (EraseStoryboard != null)
            {
                EraseStoryboard.Stop();
                EraseStoryboard.Children.Clear();
                EraseStoryboard = null;
                GC.Collect();
            }

            // The old mask is restored on any Stop after a Begin, including a second call; before
            // any Begin there is nothing to restore.
            if (ownerElement != null)
            {
                ownerElement.OpacityMask = oldOpacityMask;
            }
        }
    }
}
