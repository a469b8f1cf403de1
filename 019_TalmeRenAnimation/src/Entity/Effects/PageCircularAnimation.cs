/*
 * Fades a WPF element from transparent to opaque over Duration seconds while a circle-stretch
 * shader transition plays over it, and takes the effect off again in Stop. Begin records the
 * element and its local opacity, builds the opacity storyboard, replaces every visual state group
 * on the element with one new group holding a target state and a return state, and installs
 * ExtendedVisualStateManager so the shaders attached to the transitions are drawn. Stop depends on
 * the element, opacity and storyboard saved by Begin.
 */
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Expression.Media.Effects;
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.ShaderEffect;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects
{
    public class PageCircularAnimation : PageAnimation
    {
        /// <summary>
        /// 自己的元素
        /// </summary>
        [JsonIgnore]
        private UIElement ownerElement;
        /// <summary>
        /// 自己元素的透明度
        /// </summary>
        [JsonIgnore]
        private double ownerEleOpacity;
        /// <summary>
        /// 故事板
        /// </summary>
        [JsonIgnore]
        private Storyboard Storyboard { get; set; }
        /// <summary>
        /// 淡入的方向
        /// </summary>
        public AnimationFadeDirection FadeDirection { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageCircularAnimation()
        {
            Effect = AnimationEffect.PageCircular;
            FadeDirection = AnimationFadeDirection.Outward;
        }
        /// <summary>
        /// 播放
        /// </summary>
        public override void Begin(UIElement uIElement)
        {
            OnStarted();
            ownerElement = uIElement;
            ownerEleOpacity = ownerElement.Opacity;
            // Opacity is lowered while the effect is set up; the value saved just above goes back
            // on the element at the end of Begin.
            uIElement.Opacity = 0.1;
            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // SetTarget and SetTargetProperty are static and store the target on the animation
            // itself, so they can run before the storyboard instance is created two lines below.
            Storyboard.SetTarget(doubleAnimation, uIElement);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard = new Storyboard();
            Storyboard.Children.Add(doubleAnimation);

            //EffectVisualStates被此效果使用
            VisualStateGroup EffectVisualStates = new VisualStateGroup();

            FrameworkElement fe = uIElement as FrameworkElement;

            // 清除VisualStateGroups，然后再添加
            VisualStateManager.GetVisualStateGroups(fe).Clear();

            // 添加显示转换效果的视觉过渡
            VisualTransition ts = new VisualTransition();
            //这里设置转换持续时间
            ts.GeneratedDuration = TimeSpan.FromSeconds(Duration);
            // 它通过转换过程应用于状态“CircleStretch”     
            ts.To = "CircleStretch";
            // 这是提供效果的着色器
            TransitionEffect effect = new CircleStretchTransitionEffect();
            // 将其附加到VisualTransition
            ExtendedVisualStateManager.SetTransitionEffect(ts, effect);
            // 添加转换到组
            EffectVisualStates.Transitions.Add(ts);

            // 注意：国家需要在过渡之前，但我们在这里所以我们最终得到它
            // 设置结束 作
            VisualState circle = new VisualState { Name = "CircleStretch" };
            EffectVisualStates.States.Add(circle);

            // 添加显示转换效果的视觉过渡
            VisualTransition tsBack = new VisualTransition();
            //这里设置转换持续时间
            tsBack.GeneratedDuration = TimeSpan.FromSeconds(0.1);
            // 它通过转换过程应用于状态“NOSTATE”     
            tsBack.To = "NOSTATE";
            // 这是提供效果的着色器
            TransitionEffect effectBack = new RippleTransitionEffect();
            // 将其附加到VisualTransition
            ExtendedVisualStateManager.SetTransitionEffect(tsBack, effectBack);
            // 添加转换到组
            EffectVisualStates.Transitions.Add(tsBack);

            // 设置结束 作
            VisualState visNothing = new VisualState { Name = "NOSTATE" };
            EffectVisualStates.States.Add(visNothing);


            // 现在添加VisualStateGroup
            VisualStateManager.GetVisualStateGroups(fe).Add(EffectVisualStates);
            // 集合 视觉状态管理
            VisualStateManager.SetCustomVisualStateManager(fe, new ExtendedVisualStateManager());
            // 开始动画
            Storyboard.Completed += (s, e) => OnCompleted();
            // The storyboard starts before the state change so the opacity ramp and the shader
            // transition, both Duration seconds long, run together; Completed only reports
            // completion and does not call Stop, so the state group stays on the element until a
            // caller stops it.
            Storyboard.Begin();

            VisualStateManager.GoToElementState(fe, "CircleStretch", true);

            // An active animation outranks a local value, so this write puts back the saved
            // opacity as the base value without altering what the storyboard shows.
            uIElement.Opacity = ownerEleOpacity;
            // Completion is reported when the storyboard, which runs as long as the transition, ends.
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            if (Storyboard != null)
            {
                // Going to the return state without transitions drops the shader at once, before
                // the group that defines it is cleared.
                VisualStateManager.GoToElementState(ownerElement as FrameworkElement, "NOSTATE", false);
                VisualStateManager.GetVisualStateGroups(ownerElement as FrameworkElement).Clear();
                Storyboard.Stop();
                Storyboard.Children.Clear();
                Storyboard = null;
                GC.Collect();
            }

            // If Begin never ran there is no element to restore; a second Stop only rewrites the
            // same saved opacity.
            if (ownerElement != null)
            {
                ownerElement.Opacity = ownerEleOpacity;
            }
        }
    }
}
