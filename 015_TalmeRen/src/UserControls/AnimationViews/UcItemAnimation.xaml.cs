/*
 * Drives three ListBoxes of appear, action and disappear effects for the selected designer items,
 * each paired with a property panel. Each list gets a "None" entry with effect -1 at index 0.
 * Changing a list's selection applies that effect to the selection through its panel, and clicking
 * the entry that is already selected previews it again. InitViewInfo reloads the lists from the
 * current page's AnimationPlayer while isInit is set, so the handlers ignore its own selections
 * instead of writing them back. When the selected items disagree, a list is cleared or its panel
 * hidden rather than showing one effect.
 */
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Entity.Collections;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Animation.Enumerates;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.AnimationViews
{
    /// <summary>
    /// UcItemAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class UcItemAnimation : UserControl
    {
        // 播放动画的列表
        AppearCollecion lstAppearEffect=null;
        /// <summary>
        /// Each collection is filled in InitData with a "None" entry at index 0 and is also the
        /// ItemsSource of its ListBox, so index 0 in the list and in the box are the same entry.
        /// </summary>
        ActionCollection lstActionEffect = null;
        DisappearCollection lstDisappearEffect = null;

        /// <summary>
        /// True only while InitViewInfo runs; every handler returns early while it is set, so
        /// selections made to mirror stored data are not reapplied or previewed.
        /// </summary>
        bool isInit;

        // 标记是否打开界面时是第一次选择入场动画组合框
        bool isFirstSelAppearAnimation;
        /// <summary>
        /// Like the appear flag, these are set by a SelectionChanged handler and cleared by the
        /// mouse-up that ends the same click.
        /// </summary>
        bool isFirstSelDisAppearAnimation;
        bool isFirstSelActionAnimation;

        public UcItemAnimation()
        {
            InitializeComponent();

            InitEvent();
            InitData();

            // Tells each property panel which kind of animation it edits.
            ucActionProperty.currentType = AnimationType.Action;
            ucAppearProperty.currentType = AnimationType.Appear;
            ucDisappearProperty.currentType = AnimationType.Disappear;
        }

        private void InitEvent()
        {
            lstAppearBox.SelectionChanged += new SelectionChangedEventHandler(LstAppearBox_SelectionChanged);
            lstAppearBox.MouseLeftButtonUp += new MouseButtonEventHandler(LstAppearBox_MouseLeftButtonUp);

            lstActionBox.SelectionChanged += new SelectionChangedEventHandler(LstActionBox_SelectionChanged);
            lstActionBox.MouseLeftButtonUp += new MouseButtonEventHandler(LstActionBox_MouseLeftButtonUp);

            lstDisappearBox.SelectionChanged += new SelectionChangedEventHandler(LstDisappearBox_SelectionChanged);
            lstDisappearBox.MouseLeftButtonUp += new MouseButtonEventHandler(LstDisAppearBox_MouseLeftButtonUp);
        }

        private void LstAppearBox_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstAppearBox.SelectedItem == null)
            {
                return;
            }

            // A click on a new entry raises SelectionChanged first, which sets this flag, so this
            // mouse-up only clears it. A click on the entry already selected raises no
            // SelectionChanged, so the flag is false and the effect is previewed through
            // ClickAnimation.
            if (isFirstSelAppearAnimation)
            {
                isFirstSelAppearAnimation = false;
                return;
            }

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstAppearBox.SelectedItem)).Key;
            
            // 设置预览动画
            this.ucAppearProperty.ClickAnimation(eff);
        }

        private void LstActionBox_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstActionBox.SelectedItem == null)
            {
                return;
            }

            // Same click-to-preview rule as the appear list.
            if (isFirstSelActionAnimation)
            {
                isFirstSelActionAnimation = false;
                return;
            }

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstActionBox.SelectedItem)).Key;

            this.ucActionProperty.ClickAnimation(eff);
        }

        private void LstDisAppearBox_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstDisappearBox.SelectedItem == null)
            {
                return;
            }

            // Same click-to-preview rule as the appear list.
            if (isFirstSelDisAppearAnimation)
            {
                isFirstSelDisAppearAnimation = false;
                return;
            }

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstDisappearBox.SelectedItem)).Key;

            this.ucDisappearProperty.ClickAnimation(eff);
        }

        private void LstAppearBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstAppearBox.SelectedItem == null)
            {
                return;
            }

            ServiceRegistry.DesignerMode.Release(false, false);

            // The effect was just applied, so the mouse-up that ends this click must not preview
            // it again.
            isFirstSelAppearAnimation = true;

            // List items are the KeyValuePair entries of the collection, so the cast recovers the
            // effect; the "None" entry gives -1.
            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstAppearBox.SelectedItem)).Key;

            // 设置预览动画
            this.ucAppearProperty.SetItemAppearAnimationForListDI(eff);
        }

        private void LstActionBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstActionBox.SelectedItem == null)
            {
                return;
            }

            ServiceRegistry.DesignerMode.Release(false, false);

            isFirstSelActionAnimation = true;

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstActionBox.SelectedItem)).Key;

            // CustomAnimation has no fixed effect to apply, so the designer is switched to drawing
            // a path, with ucActionProperty.SetItemCustomAnimation passed as the callback.
            if (eff != AnimationEffect.CustomAnimation)
            {
                this.ucActionProperty.SetItemActionAnimationForListDI(eff);
            }
            else
            {
                // 如果是自定义动画,则开始绘制自定义动画路径
                ServiceRegistry.DesignerMode.OnDrawCustomAnimation(this.ucActionProperty.SetItemCustomAnimation);
            }
        }

        private void LstDisappearBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstDisappearBox.SelectedItem == null)
            {
                return;
            }

            ServiceRegistry.DesignerMode.Release(false, false);

            isFirstSelDisAppearAnimation = true;

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstDisappearBox.SelectedItem)).Key;

            // 设置预览动画
            this.ucDisappearProperty.SetItemDisAppearAnimationForListDI(eff);
        }

        /// <summary>
        /// 初始化界面及消息
        /// </summary>
        internal void InitViewInfo()
        {
            // Set first so that the SelectedItem assignments below do not apply effects to the
            // selection; it is cleared at the end.
            isInit = true;

            // 初始化属性框为空
            this.ucAppearProperty.SetItemProperty((AnimationEffect)(-1), null);
            this.ucActionProperty.SetItemProperty((AnimationEffect)(-1), null);
            this.ucDisappearProperty.SetItemProperty((AnimationEffect)(-1), null);

            // DesignerPage is dereferenced without a null check, so this may only be called while
            // a page is open.
            var player = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
            // With no stored animations every list shows "None" and the panels stay empty from the
            // calls above. With animations but nothing selected, the lists keep whatever selection
            // they had.
            if (player == null || player.Items == null || player.Items.Count == 0)
            {
                this.lstAppearBox.SelectedItem = lstAppearEffect[0];
                this.lstActionBox.SelectedItem = lstActionEffect[0];
                this.lstDisappearBox.SelectedItem = lstDisappearEffect[0];
            }
            else
            {
                if (ServiceRegistry.Selection.Count > 0)
                {
                    CheckLstAnimationType(player, this.lstAppearEffect, AnimationType.Appear, this.lstAppearBox, this.ucAppearProperty);
                    CheckLstAnimationType(player, this.lstActionEffect, AnimationType.Action, this.lstActionBox, this.ucActionProperty);
                    CheckLstAnimationType(player, this.lstDisappearEffect, AnimationType.Disappear, this.lstDisappearBox, this.ucDisappearProperty);
                }
            }

            isInit = false;
        }

        /// <summary>
        /// 初始化动画组合框以及设置动画属性
        /// </summary>
        /// <param name="lstEffect"></param>
        /// <param name="animationType"></param>
        /// <param name="lstBox"></param>
        /// <param name="ucProperty"></param>
        private void InitViewInfo(AnimationPlayer player, List<KeyValuePair<AnimationEffect, string>> lstEffect, AnimationType animationType, ListBox lstBox, UserControls.AnimationViews.Propertys.UcAnimationProperty ucProperty, Guid itemID)
        {
            // Mirrors one item's stored animation of the given type. With none, the list shows
            // "None" and the panel is emptied; otherwise the matching entry is selected and the
            // panel gets a one-element list.
            ItemAnimation itemAnimation = player.Items.FirstOrDefault(item => item.OwnerID == itemID && item.Type == animationType);
            if (itemAnimation == null)
            {
                lstBox.SelectedIndex = 0;
                ucProperty.SetItemProperty((AnimationEffect)(-1), null);
                return;
            }

            // First throws InvalidOperationException if the stored effect is not in lstEffect.
            KeyValuePair<AnimationEffect, string> selectEffect = lstEffect.First(item => item.Key == itemAnimation.Effect);

            lstBox.SelectedItem = selectEffect;

            ucProperty.SetItemProperty(itemAnimation.Effect, new List<ItemAnimation>() { itemAnimation });
        }

        /// <summary>
        /// 初始化动画列表
        /// </summary>
        private void InitData()
        {
            // 加载入场动画列表
            lstAppearEffect = new AppearCollecion();
            // The -1 effect marks the "None" entry; SetItemProperty is called with the same value
            // to empty a panel.
            lstAppearEffect.Insert(0, new KeyValuePair<AnimationEffect, string>((AnimationEffect)(-1), "无"));
            this.lstAppearBox.ItemsSource = lstAppearEffect;

            // 加载动作动画列表
            lstActionEffect = new ActionCollection();
            lstActionEffect.Insert(0, new KeyValuePair<AnimationEffect, string>((AnimationEffect)(-1), "无"));
            this.lstActionBox.ItemsSource = lstActionEffect;

            // 加载消失动画列表
            lstDisappearEffect = new DisappearCollection();
            lstDisappearEffect.Insert(0, new KeyValuePair<AnimationEffect, string>((AnimationEffect)(-1), "无"));
            this.lstDisappearBox.ItemsSource = lstDisappearEffect;
        }

        /// <summary>
        /// 检查列表选中的动画( 如果只选中一个，则标记成选中。如果选中多个，则显示 无 如果没有动画信息，选中第一项 )
        /// </summary>
        /// <param name="player"></param>
        /// <param name="lstEffect"></param>
        /// <param name="type"></param>
        /// <param name="lstBox"></param>
        private void CheckLstAnimationType(AnimationPlayer player, List<KeyValuePair<AnimationEffect, string>> lstEffect, AnimationType type, ListBox lstBox,UserControls.AnimationViews.Propertys.UcAnimationProperty ucProperty)
        {
            // Only DesignerItem objects in the selection count; any other selected object is
            // ignored by every count below.
            var lstSelItem = ServiceRegistry.Selection.OfType<DesignerItem>().ToList();

            List<ItemAnimation> selAniamtion = new List<ItemAnimation>();

            ItemAnimation selItemAnimation;

            for (int i = 0; i < lstSelItem.Count; i++)
            {
                // At most one animation per item is taken: the first of this type that the item
                // owns.
                selItemAnimation = player.Items.FirstOrDefault(item => item.OwnerID == lstSelItem[i].ID && item.Type == type);
                if (selItemAnimation != null)
                {
                    selAniamtion.Add(selItemAnimation);
                }
            }

            // 有一些选中的元素没有这个动画类型的动画，则这个动画类型的不应该显示
            if (selAniamtion.Count < lstSelItem.Count)
            {
                ucProperty.Visibility = Visibility.Collapsed;

                // Example: three selected items, two of them with an appear animation. Since 2 <
                // 3, the panel is hidden and the list keeps its current selection. Only when none
                // of them has one does the list fall back to "None".
                if (selAniamtion.Count <= 0)
                {
                    lstBox.SelectedIndex = 0;
                }

                return;
            }
            else
            {
                ucProperty.Visibility = Visibility.Visible;
            }

            // 如果动画特效数相同的，则显示特效
            if (selAniamtion.GroupBy(p => p.Effect).Count() == 1)
            {
                // Example: three items using one effect form one group, and that entry is
                // selected. Two Fade and one Fly form two groups and take the else branch. With no
                // DesignerItem selected, both counts are 0, the panel stays visible, and zero
                // groups also take the else branch.
                KeyValuePair<AnimationEffect, string> selectEffect = lstEffect.First(item => item.Key == selAniamtion[0].Effect);

                lstBox.SelectedItem = selectEffect;

            }
            // 如果动画特效种类数不等于1 则选中无
            else
            {
                // SelectedIndex -1 leaves nothing selected; the SelectionChanged this raises sees
                // a null SelectedItem and returns.
                lstBox.SelectedIndex = -1;
            }


            // Only the three item animation types pass the collected animations to the panel; None
            // and Page leave it untouched.
            switch (type)
            {
                case AnimationType.None:
                    break;
                case AnimationType.Appear:
                case AnimationType.Action:
                case AnimationType.Disappear:
                    ucProperty.SetPropertVisiable(selAniamtion, type);
                    break;
                case AnimationType.Page:
                default:
                    break;
            }
        }
    }
}
