/*
 * Serves as the property panel for the animations of selected designer items and of the current
 * page's transition. It applies effects to the selection, shows only the settings that fit it, and
 * records each change for undo. The appear, disappear and emphasis entry points build new
 * animations through AnimationFactory and register or remove them in ServiceRegistry.Animation.
 * They also queue ChangedAnimationOperaterParam entries for HistoryHelper and preview the result.
 * The visibility methods fill lstSelected, and every later edit reads it back through
 * GetSelItemAnimation, filtered by currentType. Duration, delay and audio edits follow a start and
 * end pattern: focus, mouse-down or drop-down-open calls ItemPropertyHistoryStart, and the value
 * setters or drop-down-close call ItemPropertyHistoryEnd. When no item animation is selected,
 * duration and audio edits go to the current page animation instead, with JSON snapshots taken
 * before and after for history.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.ViewModels.Core;
using TalmeRen.Animation;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Entity.Effects;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UserControl = System.Windows.Controls.UserControl;

namespace TalmeRen.UserControls.AnimationViews.Propertys
{
    /// <summary>
    /// UcAnimationProperty.xaml 的交互逻辑
    /// </summary>
    public partial class UcAnimationProperty : UserControl
    {
        /// <summary>
        /// Holds the animations the panel is showing. SetItemProperty, SetPropertVisiable and
        /// SetPageProperty clear and refill it. It can hold a PageAnimation, which
        /// GetSelItemAnimation leaves out because it keeps only ItemAnimation instances of
        /// currentType.
        /// </summary>
        private List<Animation.Entity.Animation> lstSelected;

        /// <summary>
        /// 当前设置动画类型（入场，退场，强调）
        /// </summary>
        public AnimationType currentType = AnimationType.Appear;

        /// <summary>
        /// 当前使用动画上次设置的参数
        /// 用于新添加的动画使用
        /// </summary>
        private AnimationProperty lastProperty;

        /// <summary>
        /// 动画属性用于保存操作历史的副本
        /// 可能存在多个操作数
        /// </summary>
        private List<OperaterParamBase> lstItemPropertyHistory = null;

        /// <summary>
        /// 页面动画音频用于保存操作历史的副本
        /// </summary>
        private string PageAudioHistory;

        /// <summary>
        /// Holds the page's audio as it was before the latest pick in the drop-down.
        /// CboAudio_DropDownClosed compares the chosen audio with it by name to decide whether to
        /// write a page history entry, then resets it to the page's current audio.
        /// </summary>
        private AnimationAudio prePageAnimationAudio;

        /// <summary>
        /// Created on the first play click and reused after that. It is stopped before each new
        /// sample and whenever the audio drop-down closes, so at most one sample plays at a time.
        /// </summary>
        private MediaPlayer player;

        /// <summary>
        /// 动画属性界面视图模型
        /// </summary>
        private DesignerVM DesignerVM => ServiceRegistry.DesignerVM;

        public UcAnimationProperty()
        {
            // Must run before InitAudio, because cboAudio only exists once the XAML has been
            // loaded.
            InitializeComponent();
            // Defaults for animations created where the item had none of that type: duration 1,
            // delay 0 and no audio. ItemPropertyHistoryEnd overwrites them with the user's last
            // recorded edit.
            lastProperty = new AnimationProperty() { DblDuration = 1, DblDelay = 0 };
            lstSelected = new List<Animation.Entity.Animation>();
            InitAudio();
        }

        private void InitAudio()
        {
            // Binds the manager's list itself, so combo indexes and list indexes match.
            // SetAudioProperty and InitPageProperty rely on this when they set SelectedIndex from
            // IndexOf. cboAudio_SelectionChanged treats the last entry as the command to add a
            // local file.
            cboAudio.ItemsSource = AnimationAudioManager.Instance.LstAnimationAudio;
        }

        /// <summary>
        /// 设置选中动画对应的属性界面可见性
        /// 编辑框值为未选中
        /// </summary>
        public void SetItemProperty(AnimationEffect effect,
            List<ItemAnimation> lstItemAnimation)
        {
            // Replaces the selection outright. Callers here pass null, which leaves it empty until
            // SetPropertVisiable refills it. While it is empty, GetSelItemAnimation returns
            // nothing, so a duration edit would be routed to the page animation.
            lstSelected.Clear();
            if (lstItemAnimation != null)
            {
                lstSelected.AddRange(lstItemAnimation);
            }

            // Only sets panel visibility and writes no values. An effect missing from every case
            // leaves all panels as they were. plLeftRight and plTopBottom are touched only by the
            // direction groups, so other effects keep whatever state those two had before.
            switch (effect)
            {
                case AnimationEffect.None:
                    plDuration.Visibility = Visibility.Collapsed;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Collapsed;
                    break;

                // Timing-only effects show duration, delay and audio, and hide every
                // effect-specific panel.
                case AnimationEffect.Appear:
                case AnimationEffect.Disappear:
                case AnimationEffect.DesktopAppear:
                case AnimationEffect.DesktopDisappear:
                case AnimationEffect.Zoom:
                case AnimationEffect.DesktopZoom:
                case AnimationEffect.Shrink:
                case AnimationEffect.DesktopShrink:
                case AnimationEffect.Spin:
                case AnimationEffect.DesktopSpin:
                case AnimationEffect.Spivot:
                case AnimationEffect.DesktopSpivot:
                case AnimationEffect.CustomSpin:
                case AnimationEffect.CustomCurve:
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Visible;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    break;

                // Directional effects show the direction panel with both the horizontal and the
                // vertical choices.
                case AnimationEffect.Fly:
                case AnimationEffect.Patterns:
                case AnimationEffect.Split:
                case AnimationEffect.DesktopFly:
                case AnimationEffect.DesktopSplit:
                case AnimationEffect.DesktopPatterns:
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Visible;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Visible;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    plLeftRight.Visibility = Visibility.Visible;
                    plTopBottom.Visibility = Visibility.Visible;
                    break;

                // Grow effects use the orientation panel instead of a direction.
                case AnimationEffect.Grow:
                case AnimationEffect.DesktopGrow:
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Visible;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Visible;
                    plAudio.Visibility = Visibility.Visible;
                    break;

                // Wipe shows the direction panel limited to the left and right choices, with the
                // top and bottom row hidden.
                case AnimationEffect.Wipe:
                case AnimationEffect.DesktopWipe:
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Visible;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Visible;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    plLeftRight.Visibility = Visibility.Visible;
                    plTopBottom.Visibility = Visibility.Collapsed;
                    break;

                // These effects take a strength setting, so the magnitude panel is shown.
                case AnimationEffect.Swivel:
                case AnimationEffect.DesktopSwivel:
                case AnimationEffect.Teeter:
                case AnimationEffect.Pulse:
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Visible;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Visible;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 设置物件动画属性数值
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        private void InitItemProperty(List<ItemAnimation> lstItemAnimation)
        {
        }


        /// <summary>
        /// 指定进入动画效果
        /// </summary>
        /// <param name="effect"></param>
        public void SetItemAppearAnimationForListDI(Animation.Enumerates.AnimationEffect effect)
        {
            // Shows panels for the effect before anything is applied. Only root items count:
            // selected children whose ParentID is set are skipped. Each root item gets a fresh
            // appear animation, or loses its appear animation when the factory returns null.
            SetItemProperty(effect, null);
            // 当前选中物件(保留根节点,过滤子物件)
            var lstItems = ServiceRegistry.Selection.OfType<DesignerItem>()
                .Where(item => item.ParentID == Guid.Empty);
            // lstAll collects the new animations for preview and for the panel. lstAll2 collects
            // one history entry per item whose effect actually changed, so the whole selection
            // becomes a single undo step.
            List<ItemAnimation> lstAll = new List<ItemAnimation>();
            List<OperaterParamBase> lstAll2 = new List<OperaterParamBase>();
            var animaiotnType = AnimationType.Appear;
            foreach (var item in lstItems)
            {
                // Looks up the item's current appear animation and keeps a Clone of it as the old
                // state, before it is replaced or removed.
                var animt = ServiceRegistry.Animation.GetAnimationByOwner(item.ID, animaiotnType);
                var anih = new ChangedAnimationOperaterParam();
                if (animt != null)
                {
                    anih.AnimationOld = (ItemAnimation)animt.Clone(false);
                }
                else
                {
                    anih.AnimationOld = null;
                }
                // A null result from the factory is handled as a request to remove the item's
                // appear animation, in the else branch below.
                var animation = (ItemAnimation)AnimationFactory.Create(effect);
                //获取新的动画数据 
                if (animation != null)
                {
                    //根据物件类型隐藏或显示设置属性
                    var disappearAnimation = ServiceRegistry.Animation.GetAnimationByOwner(item.ID, AnimationType.Disappear);
                    // The hidden flag is set only when the item has neither a disappear nor an
                    // emphasis animation. If either exists, the flag is left as it was.
                    var emphasisAnimation = ServiceRegistry.Animation.GetAnimationByOwner(item.ID, AnimationType.Emphasis);
                    if (disappearAnimation == null && emphasisAnimation == null)
                    {
                        item.IsAnimationHidden = true;
                    }
                    animation.OwnerID = item.ID;
                    animation.OwnerName = item.ItemName;
                    //是否已经存在动画效果，替换设置
                    if (animt != null)
                    {
                        // When the effect replaces an existing one, trigger, target, ordering,
                        // index, timing and audio all carry over. For example, changing Zoom to
                        // Fly on an item with delay 0.5 keeps the 0.5 delay and its place in the
                        // click order.
                        animation.SetTrigger(animt.Trigger);
                        animation.TriggerTime = animt.TriggerTime;
                        animation.TargetID = animt.TargetID;
                        animation.TargetName = animt.TargetName;
                        animation.OrderNum = animt.OrderNum;
                        animation.Delay = animt.Delay;
                        animation.Duration = animt.Duration;
                        animation.Audio = animt.Audio;
                        animation.Index = animt.Index;
                    }
                    else//如果不存在使用上次默认属性数据
                    {
                        // A first animation for the item starts on mouse click and takes the
                        // defaults from lastProperty. If the user last recorded duration 2 and
                        // delay 0.3, the new animation gets 2 and 0.3; before any edit it gets 1
                        // and 0.
                        animation.SetTrigger(AnimationTrigger.OnMouseClick);
                        animation.Delay = lastProperty.DblDelay;
                        animation.Duration = lastProperty.DblDuration;
                        animation.Audio = lastProperty.Audio;
                    }
                    lstAll.Add(animation);
                    // Registered only after all its fields have been set, so the registry never
                    // holds a half-initialised animation.
                    ServiceRegistry.Animation.AddItemAnimation(animation);

                    // The history entry stores the Clone result rather than the live animation
                    // that later panel edits will modify.
                    anih.AnimationNew = (ItemAnimation)animation.Clone(false);
                }
                else//否则删除
                {
                    // Removing the appear animation also clears the hidden flag set above, so the
                    // item is treated as not hidden by animation.
                    ServiceRegistry.Animation.RemoveItemAnimation(item.ID, AnimationType.Appear);
                    item.IsAnimationHidden = false;

                    anih.AnimationNew = null;
                }

                // Runs in both branches so the item refreshes its animation state after every add
                // or remove.
                item.InitAnimation();
                //判断动画特效是否真的改变，避免不必要操作
                if (!CheckIsSameEffect(anih.AnimationNew, anih.AnimationOld))
                {
                    // Only a change of Effect is recorded. Fly replaced by Fly adds no entry even
                    // though a new object was registered, and removing from an item that had none
                    // (null over null) adds none either.
                    lstAll2.Add(anih);
                }
            }

            if (lstAll.Count > 0)
            {
                // The panel and the preview are refreshed only when at least one animation was
                // created. On removal, lstSelected stays empty after SetItemProperty.
                SetPropertVisiable(lstAll, AnimationType.Appear);
                //动画预览
                ServiceRegistry.Animation.PreviewAnimation(lstAll);
            }
            if (lstAll2.Count > 0)
            {
                // One AddHistory call for the whole batch, so a multi-item change undoes as a
                // single step.
                ServiceRegistry.HistoryHelper.AddHistory(lstAll2);
            }
        }

        /// <summary>
        /// 指定退出动画效果
        /// </summary>
        /// <param name="effect"></param>
        public void SetItemDisAppearAnimationForListDI(Animation.Enumerates.AnimationEffect effect)
        {
            // Works like the appear variant, but for the disappear slot. It leaves the item's
            // hidden flag alone, and a null factory result removes the Disappear animation.
            SetItemProperty(effect, null);
            // 当前选中物件(保留根节点,过滤子物件)
            var lstItems = ServiceRegistry.Selection.OfType<DesignerItem>()
                .Where(item => item.ParentID == Guid.Empty);
            List<ItemAnimation> lstAll = new List<ItemAnimation>();
            List<OperaterParamBase> lstAll2 = new List<OperaterParamBase>();
            var animaiotnType = AnimationType.Disappear;
            foreach (var item in lstItems)
            {
                // The existing disappear animation supplies both the undo snapshot and the
                // carried-over settings.
                var animt = ServiceRegistry.Animation.GetAnimationByOwner(item.ID, animaiotnType);
                var anih = new ChangedAnimationOperaterParam();
                if (animt != null)
                {
                    anih.AnimationOld = (ItemAnimation)animt.Clone(false);
                }
                else
                {
                    anih.AnimationOld = null;
                }

                // A null result means the effect chosen was one that removes the animation.
                var animation = (ItemAnimation)AnimationFactory.Create(effect);
                //获取新的动画数据 
                if (animation != null)
                {
                    animation.OwnerID = item.ID;
                    animation.OwnerName = item.ItemName;
                    //是否已经存在动画效果，替换设置
                    if (animt != null)
                    {
                        // Keeps trigger, target, ordering, index, timing and audio from the
                        // replaced disappear animation.
                        animation.SetTrigger(animt.Trigger);
                        animation.TriggerTime = animt.TriggerTime;
                        animation.TargetID = animt.TargetID;
                        animation.TargetName = animt.TargetName;
                        animation.OrderNum = animt.OrderNum;
                        animation.Delay = animt.Delay;
                        animation.Duration = animt.Duration;
                        animation.Audio = animt.Audio;
                        animation.Index = animt.Index;
                    }
                    else//如果不存在使用上次默认属性数据
                    {
                        // A first disappear animation gets the click trigger and the defaults from
                        // lastProperty, the same as a new appear animation.
                        animation.SetTrigger(AnimationTrigger.OnMouseClick);
                        animation.Delay = lastProperty.DblDelay;
                        animation.Duration = lastProperty.DblDuration;
                        animation.Audio = lastProperty.Audio;
                    }
                    lstAll.Add(animation);
                    ServiceRegistry.Animation.AddItemAnimation(animation);

                    anih.AnimationNew = (ItemAnimation)animation.Clone(false);
                }
                else//否则删除
                {
                    // Removal only touches the Disappear slot. Appear and emphasis animations on
                    // the item stay in place.
                    ServiceRegistry.Animation.RemoveItemAnimation(item.ID, AnimationType.Disappear);
                    anih.AnimationNew = null;
                }

                item.InitAnimation();

                // CheckIsSameEffect is symmetric, so the order of its arguments makes no
                // difference to which entries are kept.
                if (!CheckIsSameEffect(anih.AnimationOld, anih.AnimationNew))
                {
                    lstAll2.Add(anih);
                }
            }

            // The panel and the preview are refreshed only when some disappear animation was
            // created.
            if (lstAll.Count > 0)
            {
                SetPropertVisiable(lstAll, AnimationType.Appear);
                //动画预览
                ServiceRegistry.Animation.PreviewAnimation(lstAll);
            }
            if (lstAll2.Count > 0)
            {
                // The whole selection is recorded as one undo step.
                ServiceRegistry.HistoryHelper.AddHistory(lstAll2);
            }
        }

        /// <summary>
        /// 指定自定义动画效果
        /// </summary>
        /// <param name="item"></param>
        /// <param name="animation"></param>
        public void SetItemCustomAnimation(DesignerItem item, Animation.Entity.Effects.Actions.CustomAnimation animation)
        {
            // The animation is stored in the item's Emphasis slot by CreateItemAnimation, which
            // also returns the old and new states for history.
            var history = CreateItemAnimation(item, animation);
            // Selects the item so that the selection matches the single animation the panel is
            // about to show.
            ServiceRegistry.SelectionService.SelectItem(item);
            var lstAnimation = new List<ItemAnimation>
            {
                animation
            };
            // The panel is rebuilt from this one animation, so the custom animation's own settings
            // are shown.
            SetPropertVisiable(lstAnimation, AnimationType.Emphasis);
            //动画预览
            ServiceRegistry.Animation.PreviewAnimation(lstAnimation);

            // History is written only when the emphasis effect differs from the one it replaced,
            // or when there was none before.
            if (!CheckIsSameEffect(history.AnimationNew, history.AnimationOld))
            {
                ServiceRegistry.HistoryHelper.AddHistory(history);
            }
        }

        /// <summary>
        /// 指定强调动画效果
        /// </summary>
        /// <param name="effect"></param>
        public void SetItemActionAnimationForListDI(AnimationEffect effect)
        {
            // Emphasis counterpart of the appear and disappear methods. The per-item work is
            // delegated to CreateItemAnimation.
            SetItemProperty(effect, null);
            // 当前选中物件(保留根节点,过滤子物件)
            var lstItems = ServiceRegistry.Selection.OfType<DesignerItem>()
                .Where(item => item.ParentID == Guid.Empty);
            List<ItemAnimation> lstAll = new List<ItemAnimation>();
            List<OperaterParamBase> lstAll2 = new List<OperaterParamBase>();
            foreach (var item in lstItems)
            {
                // A null animation is kept out of the preview list but is still passed on, so
                // CreateItemAnimation removes the item's existing emphasis animation.
                var animation = (ItemAnimation)AnimationFactory.Create(effect);
                if (animation != null)
                {
                    lstAll.Add(animation);
                }
                var anih = CreateItemAnimation(item, animation);

                // Same effect-change test as the other entry points, comparing the emphasis
                // animation before and after.
                if (!CheckIsSameEffect(anih.AnimationNew, anih.AnimationOld))
                {
                    lstAll2.Add(anih);
                }
            }

            if (lstAll.Count > 0)
            {
                // Panels are shown only when at least one emphasis animation was created.
                SetPropertVisiable(lstAll, AnimationType.Emphasis);
            }
            //动画预览
            ServiceRegistry.Animation.PreviewAnimation(lstAll);
            if (lstAll2.Count > 0)
            {
                // All items' emphasis changes are recorded as one undo step.
                ServiceRegistry.HistoryHelper.AddHistory(lstAll2);
            }
        }

        /// <summary>
        /// Shared emphasis step that returns a history entry. AnimationOld is the Clone of the
        /// existing Emphasis animation, or null. AnimationNew is set only when a new animation is
        /// registered. A null animation removes the Emphasis slot instead.
        /// </summary>
        private ChangedAnimationOperaterParam CreateItemAnimation(DesignerItem item, ItemAnimation animation)
        {
            // Always looks at the Emphasis slot, whatever effect is being applied.
            var animt = ServiceRegistry.Animation.GetAnimationByOwner(item.ID, AnimationType.Emphasis);

            var history = new ChangedAnimationOperaterParam();
            if (animt != null)
            {
                history.AnimationOld = (ItemAnimation)animt.Clone(false);
            }
            else
            {
                history.AnimationOld = null;
            }
            if (animation != null)
            {
                animation.OwnerID = item.ID;
                animation.OwnerName = item.ItemName;
                //是否已经存在动画效果，替换设置
                if (animt != null)
                {
                    // Carries trigger, target, order, timing and audio over from the replaced
                    // emphasis animation.
                    animation.SetTrigger(animt.Trigger);
                    animation.TriggerTime = animt.TriggerTime;
                    animation.TargetID = animt.TargetID;
                    animation.TargetName = animt.TargetName;
                    animation.OrderNum = animt.OrderNum;
                    animation.Delay = animt.Delay;
                    animation.Duration = animt.Duration;
                    animation.Audio = animt.Audio;
                }
                else//如果不存在使用上次默认属性数据
                {
                    // Without a previous emphasis animation, the new one starts on click and takes
                    // the defaults from lastProperty.
                    animation.SetTrigger(AnimationTrigger.OnMouseClick);
                    animation.Delay = lastProperty.DblDelay;
                    animation.Duration = lastProperty.DblDuration;
                    animation.Audio = lastProperty.Audio;
                }
                // Registered with all its fields set. The history entry then takes a Clone of it.
                ServiceRegistry.Animation.AddItemAnimation(animation);

                history.AnimationNew = (ItemAnimation)animation.Clone(false);
            }
            else
            {
                // Removal clears only the Emphasis slot of this item.
                ServiceRegistry.Animation.RemoveItemAnimation(item.ID, AnimationType.Emphasis);
            }
            // Refreshes the item's animation state after the add or the remove.
            item.InitAnimation();
            return history;
        }

        /// <summary>
        /// 选中当前状态对应的动画效果
        /// </summary>
        /// <param name="effect">动画效果</param>
        public void ClickAnimation(AnimationEffect effect)
        {
            // Previews only the selected animations that use the clicked effect. With Fly and Zoom
            // selected, clicking Zoom plays only Zoom. A PageAnimation in the selection fails the
            // ItemAnimation test and is skipped.
            if (lstSelected != null && lstSelected.Count > 0)
            {
                var lstAll = new List<ItemAnimation>();
                foreach (var item in lstSelected.Where(p => p.Effect == effect))
                {
                    if (item is ItemAnimation iteme)
                    {
                        lstAll.Add(iteme);
                    }
                }

                //动画预览
                if (lstAll.Count > 0)
                {
                    // Nothing is played when no selected animation matches the effect.
                    ServiceRegistry.Animation.PreviewAnimation(lstAll);
                }
            }
        }

        /// <summary>
        /// 设置属性界面可见性，如持续时间、延迟等
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        /// <param name="type"></param>
        public void SetPropertVisiable(List<ItemAnimation> lstItemAnimation, Animation.Enumerates.AnimationType type)
        {
            // Replaces the selection, then shows each shared panel only when every selected
            // animation agrees on its value. Null is accepted for the selection itself.
            lstSelected.Clear();
            if (lstItemAnimation != null)
            {
                lstSelected.AddRange(lstItemAnimation);
            }
            //设置选中物件对应的动画属性面板
            //所有动画类型
            plDelay.Visibility = Visibility.Collapsed;
            // The common panels start collapsed, so a panel appears only when one of the checks
            // below turns it on.
            plDuration.Visibility = Visibility.Collapsed;
            plFlowDirection.Visibility = Visibility.Collapsed;
            plOrientation.Visibility = Visibility.Collapsed;
            plAudio.Visibility = Visibility.Collapsed;

            //设置选中物件对应的属性界面可见性

            int delayValueCount = (from p in lstItemAnimation
                          group p by p.Delay).Count();
            // One group means every animation has the same delay. Delays 0.5 and 0.5 show the
            // panel with 0.5, while 0.5 and 1 form two groups and hide it. An empty list gives
            // zero groups, so element 0 is never read.
            if (delayValueCount == 1)
            {
                plDelay.Visibility = Visibility.Visible;
                // Pushes the shared value to the view model for the current type, so the edit box
                // and slider show it.
                DesignerVM.SetDelay(lstItemAnimation[0].Delay, currentType);
            }

            int durationValueCount = (from p in lstItemAnimation
                          group p by p.Duration).Count();
            if (durationValueCount == 1)
            {
                plDuration.Visibility = Visibility.Visible;
                // Same rule for duration: the value is shown only when all the animations share
                // it.
                DesignerVM.SetDuration(lstItemAnimation[0].Duration, currentType);
            }

            // Audio is shown when no animation has audio, or when all have audio with a single
            // name. With three animations where only two have audio, the panel stays hidden. An
            // empty list has a count of 0 and takes the first branch.
            var animationAudio = lstItemAnimation.Where(item => item.Audio != null);
            int audioCount = animationAudio.Count();

            if (audioCount == 0)
            {
                plAudio.Visibility = Visibility.Visible;
                SetAudioProperty(lstItemAnimation);
            }
            else if (audioCount == lstItemAnimation.Count())
            {
                // Audio is compared by Name, not by object, because each animation holds its own
                // AnimationAudio instance.
                int audioNameCount = animationAudio.GroupBy(p => p.Audio.Name).Count();

                if (audioNameCount == 1)
                {
                    plAudio.Visibility = Visibility.Visible;
                    // SetAudioProperty then selects the shared entry in the combo.
                    SetAudioProperty(lstItemAnimation);
                }
            }
            //特定动画类型可见性
            int count = lstItemAnimation.Count(p => p.Effect == AnimationEffect.Grow || p.Effect == AnimationEffect.DesktopGrow);
            // The first effect family that covers every selected animation decides the extra
            // panel, so a mix of Grow and Wipe shows neither. An empty list makes each count 0
            // equal to the total 0, so the Grow branch is taken.
            if (count == lstItemAnimation.Count)
            {
                plOrientation.Visibility = Visibility.Visible;
                SetOrientationProperty(lstItemAnimation);
            }
            else if (lstItemAnimation.Count(p => p.Effect == AnimationEffect.Wipe || p.Effect == AnimationEffect.DesktopWipe) == lstItemAnimation.Count)
            {
                // Wipe supports only horizontal directions, so the top and bottom row is hidden.
                plFlowDirection.Visibility = Visibility.Visible;
                plTopBottom.Visibility = Visibility.Collapsed;
                SetDirectionProperty(lstItemAnimation);
            }
            else if (lstItemAnimation.Count(
                p => p.Effect == AnimationEffect.Fly || p.Effect == AnimationEffect.Split || p.Effect == AnimationEffect.Patterns || p.Effect == AnimationEffect.DesktopFly || p.Effect == AnimationEffect.DesktopSplit || p.Effect == AnimationEffect.DesktopPatterns)
                == lstItemAnimation.Count)
            {
                plFlowDirection.Visibility = Visibility.Visible;
                // Fly, Split and Patterns offer all four directions.
                plTopBottom.Visibility = Visibility.Visible;
                plLeftRight.Visibility = Visibility.Visible;

                SetDirectionProperty(lstItemAnimation);
            }
            else if (lstItemAnimation.Count(p => p.Effect == AnimationEffect.Swivel || p.Effect == AnimationEffect.DesktopSwivel || p.Effect == AnimationEffect.Teeter || p.Effect == AnimationEffect.Pulse)
                == lstItemAnimation.Count)
            {
                // The magnitude panel is set visible here but is not collapsed at the start of
                // this method.
                plMagnitude.Visibility = Visibility.Visible;
                SetMagnitudeProperty(lstItemAnimation);
            }
        }

        /// <summary>
        /// 设置强调动画-摇晃强度属性值
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        private void SetMagnitudeProperty(List<ItemAnimation> lstItemAnimation)
        {
            // Checks whether all the animations share one magnitude, scanning from the start and
            // stopping at the first difference. counter counts the matching run. Weak, Weak,
            // Strong gives counter 2 against 3, so every option is cleared. Weak, Weak checks
            // Weak.
            AnimationMagnitude temp = AnimationMagnitude.Medium;
            int counter = 0;
            for (int i = 0; i < lstItemAnimation.Count; i++)
            {
                var item = lstItemAnimation[i] as IMagnitude;
                // An animation that is not IMagnitude is skipped without being counted, which
                // leaves counter below the total and clears all options.
                if (item != null)
                {
                    if (i == 0)
                    {
                        temp = item.Magnitude;
                        counter++;
                        continue;
                    }
                    else
                    {
                        if (item.Magnitude != temp)
                        {
                            break;
                        }
                        else
                        {
                            counter++;
                            temp = item.Magnitude;
                        }
                    }
                }
            }
            // When the values are mixed or partly missing, no option is checked, so the panel
            // shows no shared value.
            if (counter < lstItemAnimation.Count)
            {
                rdoWeak.IsChecked = false;
                rdoMedium.IsChecked = false;
                rdoStrong.IsChecked = false;
                return;
            }
            // With an empty list, counter 0 equals the count, and the Medium default gets checked.
            switch (temp)
            {
                case AnimationMagnitude.Weak:
                    rdoWeak.IsChecked = true;
                    rdoMedium.IsChecked = false;
                    rdoStrong.IsChecked = false;
                    break;

                case AnimationMagnitude.Medium:
                    rdoWeak.IsChecked = false;
                    rdoMedium.IsChecked = true;
                    rdoStrong.IsChecked = false;
                    break;

                case AnimationMagnitude.Strong:
                    rdoWeak.IsChecked = false;
                    rdoMedium.IsChecked = false;
                    rdoStrong.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 设置强调动画-展开属性属性值
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        private void SetOrientationProperty(List<ItemAnimation> lstItemAnimation)
        {
            // Same run-length check as for magnitude, applied to IOrientation. An empty list
            // checks the Horizontal default.
            AnimationOrientation temp = AnimationOrientation.Horizontal;
            int counter = 0;
            for (int i = 0; i < lstItemAnimation.Count; i++)
            {
                var item = lstItemAnimation[i] as IOrientation;
                if (item != null)
                {
                    if (i == 0)
                    {
                        temp = item.Orientation;
                        counter++;
                        continue;
                    }
                    else
                    {
                        // Stops at the first orientation that differs, leaving counter short of
                        // the total.
                        if (item.Orientation != temp)
                        {
                            break;
                        }
                        else
                        {
                            counter++;
                            temp = item.Orientation;
                        }
                    }
                }
            }
            // A mixed or partial selection leaves both orientation options unchecked.
            if (counter < lstItemAnimation.Count)
            {
                rdoHorizontal.IsChecked = false;
                rdoVertical.IsChecked = false;
                return;
            }
            switch (temp)
            {
                case AnimationOrientation.Horizontal:
                    rdoHorizontal.IsChecked = true;
                    rdoVertical.IsChecked = false;
                    break;

                case AnimationOrientation.Vertical:
                    rdoHorizontal.IsChecked = false;
                    rdoVertical.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 设置方向属性值
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        private void SetDirectionProperty(List<ItemAnimation> lstItemAnimation)
        {
            // Same run-length check for IFlowDirection. An empty list checks LeftToRight, the
            // starting value of temp.
            AnimationFlowDirection temp = AnimationFlowDirection.LeftToRight;
            int counter = 0;
            for (int i = 0; i < lstItemAnimation.Count; i++)
            {
                var item = lstItemAnimation[i] as IFlowDirection;
                if (item != null)
                {
                    if (i == 0)
                    {
                        temp = item.FlowDirection;
                        counter++;
                        continue;
                    }
                    else
                    {
                        // The first mismatch ends the scan, and all four direction options are
                        // cleared below.
                        if (item.FlowDirection != temp)
                        {
                            break;
                        }
                        else
                        {
                            counter++;
                            temp = item.FlowDirection;
                        }
                    }
                }
            }
            // Mixed or missing directions uncheck every option, so none of the four appears
            // selected.
            if (counter < lstItemAnimation.Count)
            {
                rdoLeftToRight.IsChecked = false;
                rdoRightToLeft.IsChecked = false;
                rdoTopToBottom.IsChecked = false;
                rdoBottomToTop.IsChecked = false;
                return;
            }
            switch (temp)
            {
                case AnimationFlowDirection.LeftToRight:
                    rdoLeftToRight.IsChecked = true;
                    rdoRightToLeft.IsChecked = false;
                    rdoTopToBottom.IsChecked = false;
                    rdoBottomToTop.IsChecked = false;
                    break;

                case AnimationFlowDirection.RightToLeft:
                    rdoLeftToRight.IsChecked = false;
                    rdoRightToLeft.IsChecked = true;
                    rdoTopToBottom.IsChecked = false;
                    rdoBottomToTop.IsChecked = false;
                    break;

                case AnimationFlowDirection.TopToBottom:
                    rdoLeftToRight.IsChecked = false;
                    rdoRightToLeft.IsChecked = false;
                    rdoTopToBottom.IsChecked = true;
                    rdoBottomToTop.IsChecked = false;
                    break;

                case AnimationFlowDirection.BottomToTop:
                    rdoLeftToRight.IsChecked = false;
                    rdoRightToLeft.IsChecked = false;
                    rdoTopToBottom.IsChecked = false;
                    rdoBottomToTop.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 设置音频属性值
        /// </summary>
        /// <param name="lstItemAnimation"></param>
        private void SetAudioProperty(List<ItemAnimation> lstItemAnimation)
        {
            // When not every animation has audio, the combo goes to index 0. When all share one
            // name, that entry is found by name in the manager list and selected.
            var hasAudio = lstItemAnimation.Where(p => p.Audio != null);
            if (hasAudio.Count() != lstItemAnimation.Count)
            {
                cboAudio.SelectedIndex = 0;
            }
            else if (hasAudio.GroupBy(item => item.Audio.Name).Count() == 1)
            {
                // Looked up by name because cboAudio_SelectionChanged gives each animation a new
                // AnimationAudio, so matching by object would not find the list entry.
                var audio = AnimationAudioManager.Instance.LstAnimationAudio.FirstOrDefault(p => p.Name == hasAudio.ToList()[0].Audio.Name);
                // If no list entry has that name, the combo selection is left unchanged.
                if (audio != null)
                {
                    cboAudio.SelectedIndex = AnimationAudioManager.Instance.LstAnimationAudio.IndexOf(audio);
                }
            }
            else
            {
                // Several different names also reset the combo to index 0.
                cboAudio.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Compares effects only. Both null counts as the same, and exactly one null counts as
        /// different. Two animations with the same effect but different timing count as the same,
        /// so they produce no effect-change history.
        /// </summary>
        private bool CheckIsSameEffect(ItemAnimation a1, ItemAnimation a2)
        {
            bool isSame = false;
            if (a1 == null && a2 == null)
            {
                isSame = true;
            }
            else if (a1 != null && a2 != null)
            {
                if (a1.Effect == a2.Effect)
                {
                    isSame = true;
                }
                else
                {
                    isSame = false;
                }
            }
            else
            {
                isSame = false;
            }
            return isSame;
        }

        #region 页面动画

        /// <summary>
        /// 设置界面属性可见性
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="pageAnimation"></param>
        public void SetPageProperty(AnimationEffect effect, PageAnimation pageAnimation)
        {
            // A page animation is stored in the same selection list. GetSelItemAnimation leaves it
            // out, so duration and audio edits take their page branches.
            lstSelected.Clear();
            if (pageAnimation != null)
            {
                lstSelected.Add(pageAnimation);
            }
            switch (effect)
            {
                // With no page effect, every panel is hidden.
                case AnimationEffect.PageNone:
                    plDuration.Visibility = Visibility.Collapsed;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Collapsed;
                    break;

                case AnimationEffect.RoomInOut:
                case AnimationEffect.TimelineInOut:
                case AnimationEffect.WormholeInOut:
                case AnimationEffect.ExplosionInOut:
                    // Page transitions never show delay. SetDelay has no page branch, and duration
                    // and audio remain editable.
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    break;

                case AnimationEffect.FileFlow:
                    // FileFlow shows all four directions, because InitPageProperty reads
                    // FlowDirection from a PageMoveInAnimation.
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Visible;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    plLeftRight.Visibility = Visibility.Visible;
                    plTopBottom.Visibility = Visibility.Visible;
                    break;

                case AnimationEffect.WheelInOut:
                    // WheelInOut offers timing and audio only.
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Collapsed;
                    plAudio.Visibility = Visibility.Visible;
                    break;

                case AnimationEffect.ShrinkBounce:
                    // ShrinkBounce uses the orientation panel, which InitPageProperty fills from a
                    // PageLineInAnimation.
                    plDuration.Visibility = Visibility.Visible;
                    plDelay.Visibility = Visibility.Collapsed;
                    plFadeDirection.Visibility = Visibility.Collapsed;
                    plFlowDirection.Visibility = Visibility.Collapsed;
                    plMagnitude.Visibility = Visibility.Collapsed;
                    plOrientation.Visibility = Visibility.Visible;
                    plAudio.Visibility = Visibility.Visible;
                    break;
            }
            // Runs after the visibility switch, so the controls get the page's values.
            InitPageProperty(pageAnimation);
        }

        /// <summary>
        /// Writes the page values into the controls. Only the matching radio is set to true; the
        /// others are not cleared here. A null page changes nothing, and a page without audio
        /// leaves the combo as it was.
        /// </summary>
        private void InitPageProperty(PageAnimation pageAnimation)
        {
            if (pageAnimation != null)
            {
                // The slider is set directly from the page, so no history entry is written here.
                durationSlider.Value = pageAnimation.Duration;
                if (pageAnimation.Audio != null)
                {
                    // Audio is matched to the manager list by name, as for item animations.
                    var audio = AnimationAudioManager.Instance.LstAnimationAudio.FirstOrDefault(p => p.Name == pageAnimation.Audio.Name);
                    if (audio != null)
                    {
                        cboAudio.SelectedIndex = AnimationAudioManager.Instance.LstAnimationAudio.IndexOf(audio);
                    }
                }
                // The concrete page animation type decides which option group gets a value.
                if (pageAnimation is PageMoveInAnimation)
                {
                    switch ((pageAnimation as PageMoveInAnimation).FlowDirection)
                    {
                        case AnimationFlowDirection.LeftToRight:
                            rdoLeftToRight.IsChecked = true;
                            break;

                        case AnimationFlowDirection.RightToLeft:
                            rdoRightToLeft.IsChecked = true;
                            break;

                        case AnimationFlowDirection.TopToBottom:
                            rdoTopToBottom.IsChecked = true;
                            break;

                        case AnimationFlowDirection.BottomToTop:
                            rdoBottomToTop.IsChecked = true;
                            break;
                    }
                }
                else if (pageAnimation is PageCircularAnimation)
                {
                    switch ((pageAnimation as PageCircularAnimation).FadeDirection)
                    {
                        case AnimationFadeDirection.Outward:
                            rdoOutward.IsChecked = true;
                            break;

                        case AnimationFadeDirection.Inward:
                            rdoInward.IsChecked = true;
                            break;
                    }
                }
                else if (pageAnimation is PageLineInAnimation)
                {
                    switch ((pageAnimation as PageLineInAnimation).Orientation)
                    {
                        case AnimationOrientation.Horizontal:
                            rdoHorizontal.IsChecked = true;
                            break;

                        case AnimationOrientation.Vertical:
                            rdoVertical.IsChecked = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the "before" half of a history entry for every selected item animation of
        /// currentType. It replaces any earlier snapshot. It is called on edit-box focus, slider
        /// mouse-down, wheel scrolling and drop-down opening.
        /// </summary>
        private void ItemPropertyHistoryStart()
        {
            lstItemPropertyHistory = new List<OperaterParamBase>();
            foreach (var item in GetSelItemAnimation())
            {
                AnimationItemPropertyOperaterParam h = new AnimationItemPropertyOperaterParam();
                h.ID = item.ID;
                h.DblDurationOld = item.Duration;
                h.DblDelayOld = item.Delay;
                // The audio is stored as a Clone result, or null, so later assignments to
                // item.Audio are compared against the old value.
                h.AudioOld = item.Audio == null ? null : item.Audio.Clone();
                lstItemPropertyHistory.Add(h);
            }
        }

        /// <summary>
        /// Completes the snapshot taken by ItemPropertyHistoryStart. Without a snapshot it does
        /// nothing. Animations are matched by ID, so an animation selected after the snapshot has
        /// no entry and is skipped.
        /// </summary>
        private void ItemPropertyHistoryEnd()
        {
            if (lstItemPropertyHistory == null)
            {
                return;
            }
            var lstChanged = new List<OperaterParamBase>();
            foreach (var item in GetSelItemAnimation())
            {
                // Finds the "before" entry for this animation by ID.
                var h = lstItemPropertyHistory.FirstOrDefault(p => p.ID == item.ID);
                if (h != null)
                {
                    var h2 = h as AnimationItemPropertyOperaterParam;
                    if (h2 != null)
                    {
                        var tempFlag = false;
                        // The new values are written into the same entry object that holds the old
                        // ones, so each entry records one complete change.
                        h2.DblDurationNew = item.Duration;
                        h2.DblDelayNew = item.Delay;
                        h2.AudioNew = item.Audio == null ? null : item.Audio.Clone();

                        //判断基本属性是否有改变
                        if (h2.DblDurationNew != h2.DblDurationOld)
                        {
                            // Any single difference is enough. Duration 1 to 2 with delay and
                            // audio unchanged is recorded, while an edit that ends on the same
                            // values is not.
                            tempFlag = true;
                        }
                        else if (h2.DblDelayOld != h2.DblDelayNew)
                        {
                            tempFlag = true;
                        }
                        else if (!CheckIsSameAudio(h2.AudioNew, h2.AudioOld))
                        {
                            tempFlag = true;
                        }
                        //保存历史记录
                        if (tempFlag)
                        {
                            // Each changed entry also updates lastProperty, so with several
                            // animations the last changed one in selection order sets the defaults
                            // for new animations.
                            lstChanged.Add(h2);
                            lastProperty.DblDuration = h2.DblDurationNew;
                            lastProperty.DblDelay = h2.DblDelayNew;
                            lastProperty.Audio = item.Audio == null ? null : item.Audio.Clone();
                        }
                    }
                }
            }

            if (lstChanged.Count > 0)
            {
                // All the changed animations go into one history call, so they undo together.
                ServiceRegistry.HistoryHelper.AddHistory(lstChanged);
            }
            else
            {
                // The snapshot is discarded only when nothing changed.
                lstItemPropertyHistory = null;
            }
        }

        /// <summary>
        /// Audio counts as the same when both are null, or when both exist with equal Name. Path
        /// and IsCustom are not compared.
        /// </summary>
        private bool CheckIsSameAudio(AnimationAudio audio1, AnimationAudio audio2)
        {
            bool isSame;
            if (audio1 == null && audio2 == null)
            {
                isSame = true;
            }
            else if (audio1 != null && audio2 != null)
            {
                if (audio1.Name == audio2.Name)
                {
                    isSame = true;
                }
                else
                {
                    isSame = false;
                }
            }
            else
            {
                isSame = false;
            }
            return isSame;
        }

        #endregion 页面动画

        /// <summary>
        /// Returns the selected ItemAnimation entries whose Type equals currentType, dropping page
        /// animations and other types. Its result decides whether edits go to items or to the page.
        /// </summary>
        private List<ItemAnimation> GetSelItemAnimation()
        {
            var lstAll = new List<ItemAnimation>();
            foreach (var item in lstSelected)
            {
                ItemAnimation ia = item as ItemAnimation;
                if (ia != null && ia.Type == currentType)
                {
                    lstAll.Add(ia);
                }
            }
            return lstAll;
        }

        #region 事件

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Each play button carries its AnimationAudio as DataContext.
            var btn = sender as Button;
            if (btn.DataContext is AnimationAudio)
            {
                try
                {
                    // The player is created on first use. Any sound still playing is stopped
                    // before a new one opens.
                    if (player == null)
                    {
                        player = new MediaPlayer();
                    }
                    else
                    {
                        player.Stop();
                    }
                    var audio = btn.DataContext as AnimationAudio;
                    // A custom sound's stored path is combined with the custom audio folder. A
                    // built-in sound's path is used as a relative Uri.
                    if (audio.IsCustom)
                    {
                        //自定义音频路径为绝对路径
                        player.Open(new Uri(IOHelper.Instance.CombinePath(AnimationAudioManager.Instance.CustomAudioPath, audio.Path)));
                    }
                    else
                    {
                        //系统音频为相对路径
                        player.Open(new Uri(audio.Path, UriKind.Relative));
                    }
                    player.Play();
                }
                catch (Exception ex)
                {
                    // Failures opening or playing the file are reported in an error box, and the
                    // panel keeps working.
                    ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                }
            }
        }

        private void cboAudio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking the last combo entry opens a file dialog instead of assigning audio.
            if (cboAudio.SelectedIndex == cboAudio.Items.Count - 1)
            {
                var path = IOHelper.Instance.OpenFileDialog("音频文件(*.mp3;*.wav;*.wma)|*.mp3;*.wav;*.wma");
                //解除监听
                cboAudio.SelectionChanged -= cboAudio_SelectionChanged;
                if (string.IsNullOrEmpty(path))
                {
                    // When the dialog is cancelled, the entry that was selected before is restored
                    // from RemovedItems, or the selection is cleared.
                    cboAudio.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                }
                else
                {
                    AnimationAudioManager.Instance.AddCustomAudio(path);
                    // After AddCustomAudio, index 1 is selected.
                    cboAudio.SelectedIndex = 1;
                }
                //添加监听
                cboAudio.SelectionChanged += cboAudio_SelectionChanged;
            }
            else
            {
                //如果是通过下拉菜单手动选择则处理，其他情况不处理
                if (!cboAudio.IsDropDownOpen)
                {
                    return;
                }

                var audio = cboAudio.SelectedItem as AnimationAudio;
                if (audio == null)
                {
                    return;
                }
                var lstAll = new List<ItemAnimation>();
                foreach (var item in GetSelItemAnimation())
                {
                    if (item != null)
                    {
                        lstAll.Add(item);
                    }
                    // Each selected item animation gets its own new AnimationAudio built from the
                    // chosen entry, rather than sharing the list object.
                    item.Audio = new AnimationAudio() { IsCustom = audio.IsCustom, Name = audio.Name, Path = audio.Path };
                }
                if (lstAll.Count > 0)
                {
                    // Item audio is previewed at once. Its history is written later by
                    // CboAudio_DropDownClosed through ItemPropertyHistoryEnd.
                    ServiceRegistry.Animation.PreviewAnimation(lstAll);
                    return;
                }

                // With no item animations selected, the page's audio changes instead. The old
                // audio and a JSON snapshot are saved first, so the close handler can build an
                // undo entry.
                var p = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.Animation.CurrentPageID).Page;
                prePageAnimationAudio = p.Audio;
                PageAudioHistory = JsonHelper.ToJson(p);
                p.Audio = audio;
            }
        }

        private void CboAudio_DropDownClosed(object sender, EventArgs e)
        {
            // Any sample still playing from a play button stops when the list closes.
            if (player != null)
            {
                player.Stop();
            }

            if (cboAudio.SelectedIndex == cboAudio.Items.Count - 1)
            {
                // When the add-file entry was picked, the item snapshot is dropped and no history
                // is written for this drop-down session.
                lstItemPropertyHistory = null;
                //修改属性窗口数据已修改还原操作，不做任何改动，主要用户添加本地音频操作
                return;
            }

            //判断是选中物件还是选中页面
            if (GetSelItemAnimation().Count == 0)
            {
                // Page branch: there is nothing to record unless an actual audio entry is
                // selected.
                var audio = cboAudio.SelectedItem as AnimationAudio;
                if (audio == null)
                {
                    return;
                }
                var p = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.Animation.CurrentPageID).Page;
                // A history entry is written only when the chosen audio's name differs from the
                // page's audio before the pick. It holds the JSON from before the change and the
                // page's current JSON.
                if (!CheckIsSameAudio(audio, prePageAnimationAudio))
                {
                    UpdatePageAnimationOperaterParam h = new UpdatePageAnimationOperaterParam();
                    h.OldAttribute = PageAudioHistory;
                    h.NewAttribute = JsonHelper.ToJson(p);
                    ServiceRegistry.HistoryHelper.AddHistory(h);
                }
                // Resets the baseline so the next change to the page's audio is compared against
                // this one.
                prePageAnimationAudio = p.Audio;
                PageAudioHistory = JsonHelper.ToJson(p);
            }
            else
            {   //保存历史记录
                // Item branch: compares the audio with the snapshot taken when the list opened and
                // records any change.
                ItemPropertyHistoryEnd();
            }
        }

        private void CboAudio_DropDownOpened(object sender, EventArgs e)
        {
            // Takes the "before" snapshot of the selected item animations, to be completed when
            // the list closes.
            ItemPropertyHistoryStart();
        }

        /// <summary>
        /// 动画持续值改变事件
        /// </summary>
        private void DurationSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The value is applied on mouse release, which previews the animation and closes the
            // history entry opened on mouse-down.
            SetDuration(durationSlider.Value);
        }

        /// <summary>
        /// 动画延迟值改变事件
        /// </summary>
        private void DelaySlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Applies the delay on mouse release and ends the history entry opened on mouse-down.
            SetDelay(delaySlider.Value);
        }

        /// <summary>
        /// 添加动画持续时间历史
        /// </summary>
        private void DurationSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Snapshot before dragging, so the whole drag becomes one history entry.
            ItemPropertyHistoryStart();
        }

        /// <summary>
        /// 添加动画延迟历史
        /// </summary>
        private void DelaySlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same snapshot for the delay slider.
            ItemPropertyHistoryStart();
        }

        /// <summary>
        /// 飞入单选按钮值改变事件
        /// </summary>
        private void RdoRightToLeft_Click(object sender, RoutedEventArgs e)
        {
            // Direction changes go through the view model for currentType. This panel writes no
            // history for them.
            DesignerVM.SetAnimationDirention(AnimationFlowDirection.RightToLeft, currentType);
        }

        /// <summary>
        /// 飞入单选按钮值改变事件
        /// </summary>
        private void RdoLeftToRight_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationDirention(AnimationFlowDirection.LeftToRight, currentType);
        }

        /// <summary>
        /// 飞入单选按钮值改变事件
        /// </summary>
        private void RdoBottomToTop_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationDirention(AnimationFlowDirection.BottomToTop, currentType);
        }

        /// <summary>
        /// 飞入单选按钮值改变事件
        /// </summary>
        private void RdoTopToBottom_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationDirention(AnimationFlowDirection.TopToBottom, currentType);
        }

        /// <summary>
        /// 展开方向单选按钮值改变事件
        /// </summary>
        private void RdoHorizontal_Click(object sender, RoutedEventArgs e)
        {
            // Orientation is set through the view model for the selected animations of
            // currentType.
            DesignerVM.SetAnimationOrientation(AnimationOrientation.Horizontal, currentType);
        }

        /// <summary>
        /// 展开方向单选按钮值改变事件
        /// </summary>
        private void RdoVertical_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationOrientation(AnimationOrientation.Vertical, currentType);
        }

        /// <summary>
        /// 动画效果强度单选按钮值改变事件
        /// </summary>
        private void RdoWeak_Click(object sender, RoutedEventArgs e)
        {
            // Magnitude is applied by the view model for currentType, like direction and
            // orientation.
            DesignerVM.SetAnimationMagnitude(AnimationMagnitude.Weak, currentType);
        }

        /// <summary>
        /// 动画效果强度单选按钮值改变事件
        /// </summary>
        private void RdoMedium_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationMagnitude(AnimationMagnitude.Medium, currentType);
        }

        /// <summary>
        /// 动画效果强度单选按钮值改变事件
        /// </summary>
        private void RdoStrong_Click(object sender, RoutedEventArgs e)
        {
            DesignerVM.SetAnimationMagnitude(AnimationMagnitude.Strong, currentType);
        }

        /// <summary>
        /// 动画持续时间编辑框回车消息
        /// </summary>
        private void TxtDuration_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter moves focus to the next control, which raises LostFocus, and that is where
                // the value is applied.
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// 动画持续时间编辑框失焦
        /// </summary>
        private void TxtDuration_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box has no value and leaves the duration unchanged.
            if (txtDuration.Value.HasValue)
            {
                SetDuration(txtDuration.Value.Value);
            }
        }

        /// <summary>
        /// 动画延迟时间编辑框回车消息
        /// </summary>
        private void TxtDelay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter commits the delay the same way, by moving focus away.
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// 动画延迟时间编辑框失焦
        /// </summary>
        private void TxtDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtDelay.Value.HasValue)
            {
                // The delay is applied only when the box holds a number.
                SetDelay(txtDelay.Value.Value);
            }
        }

        /// <summary>
        /// 添加动画持续时间历史
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtDuration_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the box snapshots the current values, which SetDuration closes into a
            // history entry on focus loss.
            ItemPropertyHistoryStart();
        }

        /// <summary>
        /// 添加动画延迟历史
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtDelay_GotFocus(object sender, RoutedEventArgs e)
        {
            // Snapshot for the delay box, paired with SetDelay on focus loss.
            ItemPropertyHistoryStart();
        }

        private void DurationSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled keeps it from being handled again further along its route.
            // The slider then changes only through the helper.
            e.Handled = true;
            // The helper gets the snapshot step and the apply step as callbacks, so wheel changes
            // go through the same history path as dragging.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, () => { ItemPropertyHistoryStart(); }, () => { SetDuration(durationSlider.Value); });
        }

        private void DelaySlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // Same wheel handling for delay: snapshot callback, then SetDelay with the slider
            // value.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, () => { ItemPropertyHistoryStart(); }, () => { SetDelay(delaySlider.Value); });
        }

        #endregion 事件

        #region 设置属性方法

        /// <summary>
        /// 设置动画时长
        /// </summary>
        /// <param name="duration">时长</param>
        private void SetDuration(double duration)
        {
            // Applies the duration to every selected item animation of currentType, then previews
            // them and closes the pending history entry.
            List<ItemAnimation> lstAll = new List<ItemAnimation>();
            foreach (var item in GetSelItemAnimation())
            {
                if (item != null)
                {
                    lstAll.Add(item);
                }
                if (item != null)
                {
                    item.Duration = duration;
                }
            }

            if (lstAll.Count > 0)
            {
                ServiceRegistry.Animation.PreviewAnimation(lstAll);
                //保存历史记录
                ItemPropertyHistoryEnd();
            }
            // With no item animations selected, the page animation is edited. JSON is taken before
            // and after the assignment, so one entry holds both states. Page duration 1 set to 2
            // stores JSON with 1 as old and JSON with 2 as new.
            if (lstAll.Count == 0)
            {
                //处理页动画持续时间更改
                var page = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.Animation.CurrentPageID).Page;
                UpdatePageAnimationOperaterParam h = new UpdatePageAnimationOperaterParam();
                h.OldAttribute = JsonHelper.ToJson(page);
                page.Duration = duration;
                h.NewAttribute = JsonHelper.ToJson(page);
                ServiceRegistry.HistoryHelper.AddHistory(h);
                // The page transition is previewed right after the change.
                ServiceRegistry.Animation.PreviewPageAnimation(page);
            }
        }

        /// <summary>
        /// 设置动画延迟时间
        /// </summary>
        /// <param name="delay">延迟时间</param>
        private void SetDelay(double delay)
        {
            // Delay applies to item animations only. Page transitions have no delay panel, so with
            // nothing selected this method changes nothing.
            List<ItemAnimation> lstAll = new List<ItemAnimation>();
            foreach (var item in GetSelItemAnimation())
            {
                if (item != null)
                {
                    lstAll.Add(item);
                }
                if (item != null)
                {
                    item.Delay = delay;
                }
            }

            if (lstAll.Count > 0)
            {
                // Previews the changed animations, then records the change against the snapshot
                // taken when the edit began.
                ServiceRegistry.Animation.PreviewAnimation(lstAll);
                //保存历史记录
                ItemPropertyHistoryEnd();
            }
        }

        #endregion 设置属性方法
    }
}
