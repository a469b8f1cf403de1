/*
 * Fades a WPF element's opacity from 0 to 1 over Duration seconds. Begin only forwards to
 * FadeInAnimationPlay, which builds and starts the storyboard; when it completes, Stop tears the
 * storyboard down before completion is reported.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects
{
    public class PageFadeInAnimation : PageAnimation
    {
        /// <summary>
        /// 故事板
        /// </summary>
        [JsonIgnore]
        private Storyboard Storyboard { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageFadeInAnimation()
        {
            Effect = AnimationEffect.PageFadeIn;
        }
        /// <summary>
        /// 淡入动画的播放
        /// </summary>
        /// <param name="animatedElement">需要淡入效果的元素</param>
        private void FadeInAnimationPlay(UIElement animatedElement)
        {
            OnStarted();
            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // The static target calls record the element and property on the animation, so the
            // storyboard can be created after them.
            Storyboard.SetTarget(doubleAnimation, animatedElement);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard = new Storyboard();
            Storyboard.Children.Add(doubleAnimation);
            Storyboard.Completed += (object obj, EventArgs args) =>
            {
                // Stopping removes the animation, after which the element shows its own local
                // Opacity rather than the final 1.
                Stop();
                OnCompleted();
            };
            Storyboard.Begin();
        }
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="uIElement">需要淡入效果的元素</param>
        public override void Begin(UIElement uIElement)
        {
            FadeInAnimationPlay(uIElement);
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Null once the fade has completed or been stopped, so extra calls do nothing.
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
