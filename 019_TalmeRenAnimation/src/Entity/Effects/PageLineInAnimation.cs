/*
 * Reveals a WPF element through a striped opacity mask whose opaque part grows within each stripe
 * until the whole element shows, over Duration seconds. PlayAnimation saves the element and its
 * old mask, puts on a repeating two-stop gradient, aligns it with Orientation, and animates both
 * stops' offsets to 1 in one storyboard. On completion the storyboard calls Stop, which releases
 * it and restores the old mask, and then reports completion.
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
    /// <summary>
    /// 线条播放动画
    /// </summary>
    public class PageLineInAnimation : PageAnimation, IOrientation
    {
        /// <summary>
        /// 线条的故事版
        /// </summary>
        [JsonIgnore]
        private Storyboard LineInStoryboard;
        /// <summary>
        /// 拥有者元素
        /// </summary>
        [JsonIgnore]
        private UIElement ownerElement;
        /// <summary>
        /// 老的不透明遮罩
        /// </summary>
        [JsonIgnore]
        private Brush oldOpacityMask;
        /// <summary>
        /// 朝向,水平、垂直
        /// </summary>
        public AnimationOrientation Orientation { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageLineInAnimation()
        {
            Effect = AnimationEffect.PageLineIn;
            Orientation = AnimationOrientation.Horizontal;
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="ele">播放动画的目标元素</param>
        private void PlayAnimation(UIElement ele)
        {
            OnStarted();
            oldOpacityMask = ele.OpacityMask;
            ownerElement = ele;
            LineInStoryboard = new Storyboard();
            base.Begin(ele);
            GradientStop gradientStop0 = new GradientStop
            {
                Color = Colors.White,
                Offset = 0
            };
            GradientStop gradientStop1 = new GradientStop
            {
                Color = Colors.Transparent,
                Offset = 0.1
            };
            LinearGradientBrush LinearGradientBrushEffect = new LinearGradientBrush();
            // Offsets and points are fractions of the element's bounds, and Repeat tiles the 0 to
            // 1 offset range along the gradient axis; with the axis 0.1 long, that makes ten
            // stripes across the element.
            LinearGradientBrushEffect.MappingMode = BrushMappingMode.RelativeToBoundingBox;
            LinearGradientBrushEffect.SpreadMethod = GradientSpreadMethod.Repeat;
            LinearGradientBrushEffect.GradientStops = new GradientStopCollection { gradientStop0, gradientStop1 };
            ele.OpacityMask = LinearGradientBrushEffect;

            // Horizontal sets the axis along Y, so the stripes run across as horizontal lines;
            // Vertical sets it along X. Any other value keeps the brush's default diagonal axis.
            switch (Orientation)
            {
                case AnimationOrientation.Horizontal:
                    LinearGradientBrushEffect.StartPoint = new System.Windows.Point(0, 0);
                    LinearGradientBrushEffect.EndPoint = new System.Windows.Point(0, 0.1);
                    break;
                case AnimationOrientation.Vertical:
                    LinearGradientBrushEffect.StartPoint = new System.Windows.Point(0, 0);
                    LinearGradientBrushEffect.EndPoint = new System.Windows.Point(0.1, 0);
                    break;
            }

            // No From is set, so each animation starts from its stop's current offset: stop 0 runs
            // 0 to 1 and stop 1 runs 0.1 to 1. Halfway through they sit at 0.5 and 0.55, so each
            // stripe is opaque over its first half, fades out over the next 5 percent and is
            // transparent beyond that; at the end both reach 1 and the element is fully shown.
            DoubleAnimation firstAnimation = new DoubleAnimation
            {
                To = 1,
                AccelerationRatio = 0,
                DecelerationRatio = 0,
                Duration = TimeSpan.FromSeconds(Duration)
            };//线性动画
            // The clone copies To, Duration and the ratios, so both stops move over the same time.
            DoubleAnimation secondAnimation = firstAnimation.Clone();

            //设置动画执行目标
            Storyboard.SetTarget(firstAnimation, ele);
            Storyboard.SetTarget(secondAnimation, ele);

            //设置动画执行目标属性
            Storyboard.SetTargetProperty(firstAnimation, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(secondAnimation, new PropertyPath("OpacityMask.GradientStops[1].Offset"));

            //添加到Storyboard动画组合队列
            LineInStoryboard.Children.Add(firstAnimation);
            LineInStoryboard.Children.Add(secondAnimation);

            //动画执行完毕的触发事件
            LineInStoryboard.Completed += (o, ee) =>
            {
                // Stop comes before OnCompleted, so the original mask is back when completion is
                // reported.
                Stop();
                OnCompleted();
            };

            //开始执行动画
            LineInStoryboard.Begin();
        }
        /// <summary>
        /// 播放
        /// </summary>
        public override void Begin(UIElement uIElement)
        {
            PlayAnimation(uIElement);
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            if (LineInStoryboard != null)
            {
                LineInStoryboard.Stop();
                LineInStoryboard.Children.Clear();
                LineInStoryboard = null;
                GC.Collect();
            }

            // Runs whenever a Begin has recorded an element, even if the storyboard was already
            // released.
            if (ownerElement != null)
            {
                ownerElement.OpacityMask = oldOpacityMask;
            }
        }
    }
}
