/*
 * Reveals a WPF element with a dissolve shader transition into a state named MOSAIC while its
 * opacity ramps from 0 to 1 over the same Duration seconds, and removes the effect in Stop. Begin
 * saves the element and its opacity, clears the element's existing visual state groups and adds
 * one group with the MOSAIC target and a NOSTATE return state, each reached through a transition
 * carrying its own shader, then hands the element to ExtendedVisualStateManager, which applies
 * those shaders. The storyboard and the state change start back to back, so the two effects run in
 * parallel.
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
    public class PageDissolutionInAnimation : PageAnimation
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
        /// 构造函数
        /// </summary>
        public PageDissolutionInAnimation()
        {
            Effect = AnimationEffect.PageDissolutionIn;
        }
        /// <summary>
        /// 播放
        /// </summary>
        public override void Begin(UIElement animatedElement)
        {
            OnStarted();
            ownerElement = animatedElement;
            ownerEleOpacity = ownerElement.Opacity;
            // The local opacity saved above is kept in a field because both the end of Begin and
            // Stop write it back.
            animatedElement.Opacity = 0.1;
            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = TimeSpan.FromSeconds(Duration)
            };
            // These static calls attach the target element and property to the animation object,
            // so the storyboard can be created afterwards.
            Storyboard.SetTarget(doubleAnimation, animatedElement);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard = new Storyboard();
            Storyboard.Children.Add(doubleAnimation);

            //EffectVisualStates被此效果使用
            VisualStateGroup EffectVisualStates = new VisualStateGroup();

            FrameworkElement fe = animatedElement as FrameworkElement;

            // 清除VisualStateGroups，然后再添加
            VisualStateManager.GetVisualStateGroups(fe).Clear();

            // 添加显示转换效果的视觉过渡
            VisualTransition ts = new VisualTransition();
            //这里设置转换持续时间
            ts.GeneratedDuration = TimeSpan.FromSeconds(Duration);
            // 它通过转换过程应用于状态“MOSAIC”     
            ts.To = "MOSAIC";
            // 这是提供效果的着色器
            TransitionEffect effect = new DisolveTransitionEffect();
            // 将其附加到VisualTransition
            ExtendedVisualStateManager.SetTransitionEffect(ts, effect);
            // 添加转换到组
            EffectVisualStates.Transitions.Add(ts);

            // 注意：国家需要在过渡之前，但我们在这里所以我们最终得到它
            // 设置结束 作

            VisualState visMosaic = new VisualState { Name = "MOSAIC" };
            EffectVisualStates.States.Add(visMosaic);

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
            // NOSTATE is the state Stop jumps to, with transitions off, before it clears the
            // group, so the shader is gone before the group goes.
            EffectVisualStates.States.Add(visNothing);


            // 现在添加VisualStateGroup
            VisualStateManager.GetVisualStateGroups(fe).Add(EffectVisualStates);
            // 集合 视觉状态管理
            VisualStateManager.SetCustomVisualStateManager(fe, new ExtendedVisualStateManager());

            EffectVisualStates.CurrentStateChanged += visualStateGroup_CurrentStateChanged;

            // 开始动画
            Storyboard.Completed += (s, e) => OnCompleted();
            // Storyboard.Begin comes first, then the state change with transitions on, so the
            // dissolve and the opacity ramp start together; with Duration 1.5 both are set to end
            // about 1.5 seconds later.
            Storyboard.Begin();

            VisualStateManager.GoToElementState(fe, "MOSAIC", true);

            // Because a running animation takes precedence over the local value, restoring opacity
            // here changes the base value only; it shows once Stop removes the animation.
            animatedElement.Opacity = ownerEleOpacity;
            // Completion is reported when the storyboard, which runs as long as the transition, ends.
        }
        /// <summary>
        /// 组状态变了
        /// </summary>
        private void visualStateGroup_CurrentStateChanged(object sender, VisualStateChangedEventArgs e)
        {
        }
        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Storyboard is non-null only between Begin and the first Stop, so the state and
            // storyboard teardown runs once per Begin.
            if (Storyboard != null)
            {
                VisualStateManager.GoToElementState(ownerElement as FrameworkElement, "NOSTATE", false);
                VisualStateManager.GetVisualStateGroups(ownerElement as FrameworkElement).Clear();
                Storyboard.Stop();
                Storyboard.Children.Clear();
                Storyboard = null;
                GC.Collect();
            }
            // The saved opacity is restored on every call that follows a Begin, even when the
            // storyboard was already torn down.
            if (ownerElement != null)
            {
                ownerElement.Opacity = ownerEleOpacity;
            }
        }
    }
}
