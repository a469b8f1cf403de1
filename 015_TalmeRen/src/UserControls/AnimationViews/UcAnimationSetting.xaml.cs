/*
 * Drives a WPF panel that lists the current page's item animations and edits them. InitViewInfo
 * binds the page's animation player Items to the "AnimationCvs" CollectionViewSource and switches
 * between the tips panel and the settings panel by item count. Context menus, built when a button
 * is clicked, change an animation's effect, trigger source and trigger time. Items can be
 * reordered with up/down buttons or by drag and drop, deleted, or previewed. Each edit changes the
 * ItemAnimation objects and animationPlayer.Items in place, refreshes the view through designerVM,
 * then records old and new values with ServiceRegistry.HistoryHelper. InitViewInfo must run before
 * the edit handlers, because they read animationPlayer and designerVM.AnimationCvs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.ViewModels.Core;
using TalmeRen.Animation;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Entity.Collections;
using TalmeRen.Animation.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.UserControls.AnimationViews.Drag;
using TalmeRen.Utilities;

namespace TalmeRen.UserControls.AnimationViews
{
    /// <summary>
    /// 动画设置界面
    /// </summary>
    public partial class UcAnimationSetting
    {
        /// <summary>
        /// 动画预览
        /// </summary>
        private AnimationPlayer animationPlayer;
        /// <summary>
        /// 动画对象DataContext
        /// </summary>
        private DesignerVM designerVM => DataContext as DesignerVM;
        /// <summary>
        /// Position of the left-button press, relative to the pressed item's "DragView" template
        /// part; null means no drag is pending. Mouse-down sets it, mouse-up clears it, and
        /// MoveThumb_PreviewMouseMove clears it once a drag starts, so later move events cannot
        /// start a second drag.
        /// </summary>
        private Point? downPoint = null;
        /// <summary>
        /// List container of the item being pressed or dragged; DragUpView_PreviewDrop reads the
        /// dragged ItemAnimation from its DataContext, so it must still be set when the drop
        /// arrives.
        /// </summary>
        private ListBoxItem currentDragItem = null;
        /// <summary>
        /// Draws the floating copy of the dragged item; its IsDragging flag also blocks a new drag
        /// from starting while DoDragDrop is running.
        /// </summary>
        private AnimationItemAdornerManager adornerManager;

        public UcAnimationSetting()
        {
            InitializeComponent();
            // Created after InitializeComponent, because lstItemAnimation exists only once the
            // XAML has loaded.
            adornerManager = new AnimationItemAdornerManager(lstItemAnimation);
        }

        /// <summary>
        /// 更新界面&激活按钮状态
        /// </summary>
        public void InitViewInfo()
        {
            // The view source comes from this control's resources but is stored on the view model,
            // so designerVM and the handlers below use the same grouped view.
            designerVM.AnimationCvs = (CollectionViewSource)this.FindResource("AnimationCvs");
            // Looks up the player registered for the page now open in the designer, by that page's
            // Guid.
            AnimationPlayer animationPlayer1 = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
            if (animationPlayer1 != null&&animationPlayer1.Items!=null)
            {
                // The source is rebound only when no player is held yet or the held player belongs
                // to another page; calling again for the same page leaves the existing binding in
                // place.
                if (this.animationPlayer == null
                    || this.animationPlayer != null && this.animationPlayer.PageID != animationPlayer1.PageID)
                {
                    this.animationPlayer = animationPlayer1;
                    designerVM.AnimationCvs.Source = animationPlayer.Items;
                }
                // Removing the handler before adding it keeps exactly one subscription, even
                // though InitViewInfo may run many times for the same player.
                animationPlayer.Items.CollectionChanged -= Items_CollectionChanged;
                animationPlayer.Items.CollectionChanged += Items_CollectionChanged;
                // An empty list shows the tips panel and disables the toolbar; any item shows the
                // settings panel instead.
                if (animationPlayer1.Items.Count > 0)
                {
                    plTips.Visibility = Visibility.Collapsed;
                    plSetting.Visibility = Visibility.Visible;
                    plTools.IsEnabled = true;
                }
                else
                {
                    plTips.Visibility = Visibility.Visible;
                    plSetting.Visibility = Visibility.Collapsed;
                    plTools.IsEnabled = false;
                }
            }
            else
            {
                // With no player, or a player without Items, the held player and the view source
                // are cleared, so the list shows nothing.
                this.animationPlayer = null;
                designerVM.AnimationCvs.Source = null;
                plTips.Visibility = Visibility.Visible;
                plSetting.Visibility = Visibility.Collapsed;
                plTools.IsEnabled = false;
            }
        }

        /// <summary>
        /// 动画列表监听器
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Repeats InitViewInfo's panel switching each time the list changes; sender is the
            // player's ObservableCollection that was subscribed above.
            if ((sender as ObservableCollection<ItemAnimation>).Count > 0)
            {
                plTips.Visibility = Visibility.Collapsed;
                plSetting.Visibility = Visibility.Visible;
                plTools.IsEnabled = true;
                // Refresh rebuilds the view so grouping and sorting follow the changed list; it is
                // skipped when the view has not been created yet.
                designerVM.AnimationCvs.View?.Refresh();
            }
            else
            {
                plTips.Visibility = Visibility.Visible;
                plSetting.Visibility = Visibility.Collapsed;
                plTools.IsEnabled = false;
            }
        }

        /// <summary>
        /// 选项事件
        /// </summary>
        private void lstItemAnimation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The order, effect and trigger buttons act on a single SelectedItem, so they are
            // enabled only when exactly one animation is selected; zero or several selections
            // disable all three.
            if (lstItemAnimation.SelectedItems != null)
            {
                if (lstItemAnimation.SelectedItems.Count == 1)
                {
                    //单一选择
                    plSort.IsEnabled = true;
                    plEffect.IsEnabled = true;
                    plTrigger.IsEnabled = true;
                }
                else
                {
                    plSort.IsEnabled = false;
                    plEffect.IsEnabled = false;
                    plTrigger.IsEnabled = false;
                }
            }
        }

        #region ========事件处理========

        /// <summary>
        /// 页面动画的顺序菜单开启事件
        /// </summary>
        private void TriggerTimeContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            // The menu's DataContext is the ItemAnimation that btnTriggerTime_Click copied from
            // its button.
            var menu = (ContextMenu)sender;
            var animation = menu.DataContext as ItemAnimation;
            // Menu items 0, 1 and 2 stand for Default, SameTime and After in that order; only the
            // one matching the current trigger time is checked, and any other value leaves the
            // checks as they were.
            switch (animation.TriggerTime)
            {
                case AnimationTriggerTime.Default:
                    ((MenuItem)menu.Items[0]).IsChecked = true;
                    ((MenuItem)menu.Items[1]).IsChecked = false;
                    ((MenuItem)menu.Items[2]).IsChecked = false;
                    break;
                case AnimationTriggerTime.SameTime:
                    ((MenuItem)menu.Items[0]).IsChecked = false;
                    ((MenuItem)menu.Items[1]).IsChecked = true;
                    ((MenuItem)menu.Items[2]).IsChecked = false;
                    break;
                case AnimationTriggerTime.After:
                    ((MenuItem)menu.Items[0]).IsChecked = false;
                    ((MenuItem)menu.Items[1]).IsChecked = false;
                    ((MenuItem)menu.Items[2]).IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 页面动画的顺序菜单点击事件
        /// </summary>
        private void TriggerTimeContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                if (e.Source is MenuItem)
                {
                    // The clicked item's Tag names the new trigger time. A Tag matching none of
                    // the three names leaves the value unchanged, but the order refresh and
                    // history entry below still run.
                    var type = (e.Source as MenuItem).Tag.ToString();
                    ItemAnimation itemAnimation = (e.Source as MenuItem).DataContext as ItemAnimation;
                    // Captured before the change so the history entry can restore it.
                    var oldTriggerTime = itemAnimation.TriggerTime;
                    if (type == "Default")
                        itemAnimation.TriggerTime = AnimationTriggerTime.Default;
                    else if (type == "SameTime")
                        itemAnimation.TriggerTime = AnimationTriggerTime.SameTime;
                    else if (type == "After")
                        itemAnimation.TriggerTime = AnimationTriggerTime.After;
                    // Recomputes the player's play order, since trigger time decides which
                    // animations run together or one after another.
                    animationPlayer.RefreshOrder();
                    ServiceRegistry.HistoryHelper.AddHistory(new UpdateTriggerTimeOperaterParam
                    {
                        ID = itemAnimation.ID,
                        OldTriggerTime = oldTriggerTime,
                        NewTriggerTime = itemAnimation.TriggerTime,
                    });
                }
            }
        }

        /// <summary>
        /// 触发顺序按钮点击
        /// </summary>
        private void btnTriggerTime_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is one row's ItemAnimation; copying it to the menu is how
            // TriggerTimeContextMenu_OnOpened and TriggerTimeContextMenu_Click learn which
            // animation to edit.
            Button btn = (Button)sender;
            btn.ContextMenu.DataContext = btn.DataContext;
            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            // Opens the menu below the button, shifted 125 units to the left.
            btn.ContextMenu.HorizontalOffset = -125;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// 动画选择右键菜单开启事件
        /// </summary>
        private void EffectContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var menu = (ContextMenu)sender;
            // The menu's DataContext is the selected animation, set in btnEffect_Click.
            var itemAnimation = menu.DataContext as ItemAnimation;
            foreach (var item in menu.Items)
            {
                var menuItem = item as MenuItem;
                // Each menu item carries a KeyValuePair of effect and text as DataContext, from
                // btnEffect_Click; the item whose key equals the current effect is checked and all
                // others are unchecked.
                menuItem.IsChecked = ((KeyValuePair<AnimationEffect, string>)menuItem.DataContext).Key == itemAnimation.Effect;
            }
        }

        /// <summary>
        /// 动画选择右键菜单点击事件
        /// </summary>
        private void EffectContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                // ItemAnimation currently being edited, taken from the menu's DataContext.
                var itemAnimation = ((ContextMenu)sender).DataContext as ItemAnimation;
                // The position is captured before the change so the same row can be selected again
                // afterwards.
                var index = lstItemAnimation.Items.IndexOf(itemAnimation);
                var animationTypeItem = (KeyValuePair<AnimationEffect, string>)((MenuItem)e.Source).DataContext;
                //根据选择动画名称生成动画实例
                ItemAnimation animation = (AnimationFactory.Create(animationTypeItem.Key) as ItemAnimation);
                ChangedAnimationOperaterParam changedAnimationOperaterParam = new ChangedAnimationOperaterParam();
                changedAnimationOperaterParam.AnimationOld = itemAnimation;
                // Picking the current effect does nothing: no history entry and no change to the
                // player.
                if (itemAnimation.Effect != animation.Effect)
                {
                    // Owner and trigger settings move to the new animation, so only the effect
                    // changes.
                    animation.SetOwner(itemAnimation.OwnerID, itemAnimation.OwnerName);
                    animation.SetTrigger(itemAnimation.Trigger, itemAnimation.TargetID, itemAnimation.TargetName);

                    changedAnimationOperaterParam.AnimationNew = animation;
                    // The effects are known to differ here, so this check passes and the change is
                    // always recorded, with the old and new objects stored for undo.
                    if (!CheckIsSameEffect(changedAnimationOperaterParam.AnimationNew, changedAnimationOperaterParam.AnimationOld))
                    {
                        ServiceRegistry.HistoryHelper.AddHistory(changedAnimationOperaterParam);
                    }

                    // The new animation is handed to the animation service, then the selection is
                    // restored by position and the owner's designer item reloads its animation
                    // state.
                    ServiceRegistry.Animation.AddItemAnimation(animation);
                    //重新选中之前选中的动画
                    lstItemAnimation.SelectedIndex = index;
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID).InitAnimation();
                }
            }
        }

        /// <summary>
        /// Returns true when both animations are null, or when both are set and have the same
        /// Effect; returns false when exactly one is null or the effects differ.
        /// </summary>
        private bool CheckIsSameEffect(ItemAnimation a1,ItemAnimation a2)
        {
            bool rtn = false;
            if (a1 == null && a2 == null)
            {
                rtn = true;
            }
            else if(a1!=null && a2 != null)
            {
                if(a1.Effect == a2.Effect)
                {
                    rtn = true;
                }
                else
                {
                    rtn = false;
                }
            }
            else
            {
                rtn = false;
            }
            return rtn;
        }

        /// <summary>
        /// 动画选择按钮点击事件
        /// </summary>
        private void btnEffect_Click(object sender, RoutedEventArgs e)
        {
            // The effect list depends on the selected animation's Type, so the menu is rebuilt on
            // every click.
            var itemAnimation = lstItemAnimation.SelectedItem as ItemAnimation;
            List<KeyValuePair<AnimationEffect, string>> effectCollection = null;
            switch (itemAnimation.Type)
            {
                case AnimationType.Appear:
                    effectCollection = new AppearCollecion();
                    break;
                case AnimationType.Action:
                    effectCollection = new ActionCollection();
                    // The first two entries of the action list are removed, so they are not
                    // offered: the first Remove takes entry 0, and the second takes the entry that
                    // moved into slot 0.
                    effectCollection.Remove(effectCollection[0]);
                    effectCollection.Remove(effectCollection[0]);
                    break;
                case AnimationType.Disappear:
                    effectCollection = new DisappearCollection();
                    break;
                default:
                    break;
            }

            // Old entries are cleared first, so the menu never mixes effects from an earlier
            // selection.
            btnEffect.ContextMenu.Items.Clear();
            effectCollection.ForEach(effect =>
            {
                MenuItem menu = new MenuItem();
                menu.IsCheckable = true;
                // The pair is stored as DataContext; EffectContextMenu_Opened and
                // EffectContextMenu_Click read the effect key from it.
                menu.DataContext = effect;
                btnEffect.ContextMenu.Items.Add(menu);
            });

            var btn = (System.Windows.Controls.Primitives.ToggleButton)sender;
            // Gives the menu the animation it edits, for the Opened and Click handlers.
            btn.ContextMenu.DataContext = itemAnimation;
            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btn.ContextMenu.HorizontalOffset = -5;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// 触发源菜单开启事件
        /// </summary>
        private void TriggerContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Menu built in btnTrigger_Click: entry 0 is the page-turn choice and the rest are
            // top-level designer items.
            var menu = (ContextMenu)sender;
            var itemAnimation = menu.DataContext as ItemAnimation;
            ((MenuItem)menu.Items[0]).IsChecked = itemAnimation.Trigger == AnimationTrigger.TurnPage;
            for (int i = 1; i < menu.Items.Count; i++)
            {
                var menuItem = (MenuItem)menu.Items[i];
                var item = ((KeyValuePair<DesignerItem, string>)menuItem.DataContext).Key;
                // A designer item is checked only when the trigger is Instance and that item's ID
                // equals the animation's TargetID.
                menuItem.IsChecked = itemAnimation.Trigger == AnimationTrigger.Instance && item.ID == itemAnimation.TargetID;
            }
        }

        /// <summary>
        /// 触发源菜单点击事件
        /// </summary>
        private void TriggerContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                var itemAnimation = ((ContextMenu)sender).DataContext as ItemAnimation;
                // A null key means the page-turn entry; any other key is the designer item to use
                // as trigger source.
                var item = ((KeyValuePair<DesignerItem, string>)((MenuItem)e.Source).DataContext);
                // An appear animation cannot be triggered by the element it belongs to; the tip is
                // shown and nothing changes.
                if (itemAnimation.Type == AnimationType.Appear && item.Key != null && itemAnimation.OwnerID == item.Key.ID)
                {
                    ServiceRegistry.WinBase.ShowTipMsg("出现类动画无法设置触发源为自身", true, 5);
                    return;
                }
                // A change is made only when switching from Instance to the page-turn entry, from
                // TurnPage to an item, or to a different target ID. Picking the page-turn entry
                // while already TurnPage, or the current target again, does nothing.
                if (item.Key == null && itemAnimation.Trigger == AnimationTrigger.Instance ||
                    item.Key != null && itemAnimation.Trigger == AnimationTrigger.TurnPage ||
                    item.Key != null && item.Key.ID != itemAnimation.TargetID)
                {
                    // Old values are captured before SetTrigger, because SetTrigger may also
                    // change trigger time or index, and all of these go into the history entry.
                    var oldTrigger = itemAnimation.Trigger;
                    var oldTargetID = itemAnimation.TargetID;
                    var oldTargetName = itemAnimation.TargetName;
                    var oldTriggerTime = itemAnimation.TriggerTime;
                    var oldIndex = itemAnimation.Index;
                    if (item.Key == null)
                        itemAnimation.SetTrigger(AnimationTrigger.TurnPage);
                    else
                    {
                        itemAnimation.SetTrigger(AnimationTrigger.Instance, item.Key.ID, item.Key.ItemName);
                        // The new source item reloads its animation state so it reflects that it
                        // now triggers this animation.
                        item.Key.InitAnimation();
                    }

                    // The view is refreshed before the new values are read, so NewIndex records
                    // the position after the refresh.
                    designerVM.RefreshAnimationView(itemAnimation);

                    // The owner item reloads its animation state as well.
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(itemAnimation.OwnerID).InitAnimation();

                    ServiceRegistry.HistoryHelper.AddHistory(new UpdateAnimationInfoOperaterParam()
                    {
                        ID = itemAnimation.ID,
                        OldTrigger = oldTrigger,
                        OldTargetID = oldTargetID,
                        OldTargetName = oldTargetName,
                        OldTriggerTime = oldTriggerTime,
                        OldIndex = oldIndex,
                        NewTrigger = itemAnimation.Trigger,
                        NewTargetID = itemAnimation.TargetID,
                        NewTargetName = itemAnimation.TargetName,
                        NewTriggerTime = itemAnimation.TriggerTime,
                        NewIndex = itemAnimation.Index,
                    });
                }
            }
        }

        /// <summary>
        /// 触发容器按钮点击事件
        /// </summary>
        private void btnTrigger_Click(object sender, RoutedEventArgs e)
        {
            var itemAnimation = lstItemAnimation.SelectedItem as ItemAnimation;
            btnTrigger.ContextMenu.Items.Clear();
            // The first entry, with a null key, stands for page-turn triggering;
            // TriggerContextMenu_Click turns a null key into AnimationTrigger.TurnPage.
            var lstTrigger = new List<KeyValuePair<DesignerItem, string>>();
            lstTrigger.Add(new KeyValuePair<DesignerItem, string>(null, "翻页键"));
            ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList().ForEach(item =>
            {
                //找第一级元素
                if (item.ParentID == Guid.Empty)
                {
                    lstTrigger.Add(new KeyValuePair<DesignerItem, string>(item, item.ItemName));
                }
            });
            lstTrigger.ForEach(item =>
            {
                MenuItem menu = new MenuItem();
                menu.IsCheckable = true;
                // The pair is stored as DataContext, and the Opened and Click handlers cast it
                // back.
                menu.DataContext = item;
                btnTrigger.ContextMenu.Items.Add(menu);
            });

            var btn = (System.Windows.Controls.Primitives.ToggleButton)sender;
            btn.ContextMenu.DataContext = itemAnimation;
            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btn.ContextMenu.HorizontalOffset = -5;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// 上移按钮点击事件
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            var itemAnimation = lstItemAnimation.SelectedItem as ItemAnimation;
            // Position in the player's list; a missing selection gives -1, so neither -1 nor 0
            // passes the check below.
            var oldIndex = animationPlayer.Items.IndexOf(itemAnimation);
            if (oldIndex > 0)
            {
                List<OperaterParamBase> operaterParamBases = new List<OperaterParamBase>();

                var oldTrigger = itemAnimation.Trigger;
                var oldTargetID = itemAnimation.TargetID;
                var oldTargetName = itemAnimation.TargetName;
                var oldTriggerTime = itemAnimation.TriggerTime;
                // Snapshot of the mover's trigger fields, so one history entry can record before
                // and after.
                var oldAnimationIndex = itemAnimation.Index;

                var preItemAnimation = animationPlayer.Items[oldIndex - 1];
                // An item moves past its neighbour only when both share a trigger source: both
                // TurnPage, or the same TargetID. Otherwise it stays in place and takes the
                // neighbour's trigger, joining that group. Example: [A TurnPage, B Instance on X];
                // the first Up gives B the TurnPage trigger without moving it, and a second Up
                // swaps B before A.
                if (itemAnimation.Trigger == AnimationTrigger.TurnPage)
                {
                    if (preItemAnimation.Trigger == AnimationTrigger.TurnPage)
                    {
                        // Swaps the two items; the returned entry records only the neighbour's
                        // trigger-time change.
                        operaterParamBases.Add(ChangePosition(itemAnimation, oldIndex - 1, preItemAnimation));
                    }
                    else
                    {
                        itemAnimation.SetTrigger(preItemAnimation.Trigger, preItemAnimation.TargetID, preItemAnimation.TargetName);
                    }
                }
                else
                {
                    // When the mover is not TurnPage, only TargetID is compared to the
                    // neighbour's, not the trigger kind.
                    if (itemAnimation.TargetID == preItemAnimation.TargetID)
                    {
                        operaterParamBases.Add(ChangePosition(itemAnimation, oldIndex - 1, preItemAnimation));
                    }
                    else
                    {
                        itemAnimation.SetTrigger(preItemAnimation.Trigger, preItemAnimation.TargetID, preItemAnimation.TargetName);
                    }
                }

                // The view is refreshed before the new values are read, so NewIndex reflects the
                // result.
                designerVM.RefreshAnimationView(itemAnimation);

                operaterParamBases.Add(new UpdateAnimationInfoOperaterParam()
                {
                    ID = itemAnimation.ID,
                    OldTrigger = oldTrigger,
                    OldTargetID = oldTargetID,
                    OldTargetName = oldTargetName,
                    OldTriggerTime = oldTriggerTime,
                    OldIndex = oldAnimationIndex,
                    NewTrigger = itemAnimation.Trigger,
                    NewTargetID = itemAnimation.TargetID,
                    NewTargetName = itemAnimation.TargetName,
                    NewTriggerTime = itemAnimation.TriggerTime,
                    NewIndex = itemAnimation.Index,
                });

                // The entries are added as one list: the optional neighbour trigger-time change
                // plus the mover's full change.
                ServiceRegistry.HistoryHelper.AddHistory(operaterParamBases);
            }
        }

        /// <summary>
        /// 上移/下移 调整Index触发时间
        /// </summary>
        /// <param name="moveIndex">调整位置 </param>
        /// <param name="targetItem">与移动位置做调整的目标对象</param>
        private UpdateTriggerTimeOperaterParam ChangePosition(ItemAnimation itemAnimation, int moveIndex, ItemAnimation targetItem)
        {
            //调整位置
            animationPlayer.Items.Remove(itemAnimation);
            // Insert runs after Remove, so moveIndex counts positions with the mover already taken
            // out. Up from 3: remove leaves the predecessor at 2, and inserting at 2 places the
            // mover before it. Down from 1: the successor shifts to 1, and inserting at 2 places
            // the mover after it.
            animationPlayer.Items.Insert(moveIndex, itemAnimation);
            //调整出现类动画存在隐藏
            CheckAndSetIsAnimationHidden(itemAnimation, moveIndex);
            // The two items swap trigger times, so each position keeps the trigger time it had
            // before the swap.
            var oldTriggerTime = targetItem.TriggerTime;
            targetItem.TriggerTime = itemAnimation.TriggerTime;
            itemAnimation.TriggerTime = oldTriggerTime;

            // Only the neighbour's change is returned; the caller records the mover's own trigger
            // time in its UpdateAnimationInfoOperaterParam.
            UpdateTriggerTimeOperaterParam updateTriggerTimeOperaterParam = new UpdateTriggerTimeOperaterParam()
            {
                ID = targetItem.ID,
                OldTriggerTime = oldTriggerTime,
                NewTriggerTime = targetItem.TriggerTime
            };

            return updateTriggerTimeOperaterParam;
        }

        /// <summary>
        /// 调整动画时，出现动画是否需要设置隐藏
        /// </summary>
        /// <param name="itemAnimation">调整动画</param>
        /// <param name="moveIndex">调整位置</param>
        private void CheckAndSetIsAnimationHidden(ItemAnimation itemAnimation, int moveIndex)
        {
            // Only appear animations change the owner's hidden flag; other types return without
            // any effect.
            if (itemAnimation.Type == AnimationType.Appear)
            {
                #region 调整出现类动画存在隐藏
                var dstIndex = 0;
                // Scans every animation before moveIndex, whatever its owner, and stops at the
                // first Action or Disappear.
                for (dstIndex = 0; dstIndex < moveIndex; dstIndex++)
                {
                    var item = animationPlayer.Items[dstIndex];
                    if (item.Type == AnimationType.Action || item.Type == AnimationType.Disappear)
                    {
                        break;
                    }
                }

                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID((itemAnimation.OwnerID));
                // The owner is hidden only when the scan found no Action or Disappear before
                // moveIndex. Example: [Appear, Appear, Action, …] with moveIndex 2 ends at 2, so
                // hidden; with moveIndex 3 it stops at 2, so shown; moveIndex 0 never loops, so
                // hidden.
                if (dstIndex == moveIndex)
                {
                    designerItem.IsAnimationHidden = true;
                }
                else
                {
                    designerItem.IsAnimationHidden = false;
                }
                #endregion
            }
        }

        /// <summary>
        /// 下移按钮点击事件
        /// </summary>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            var itemAnimation = lstItemAnimation.SelectedItem as ItemAnimation;
            var oldIndex = animationPlayer.Items.IndexOf(itemAnimation);
            // The last item has no successor and cannot move down.
            if (oldIndex < animationPlayer.Items.Count - 1)
            {
                List<OperaterParamBase> operaterParamBases = new List<OperaterParamBase>();

                var oldTrigger = itemAnimation.Trigger;
                var oldTargetID = itemAnimation.TargetID;
                var oldTargetName = itemAnimation.TargetName;
                var oldTriggerTime = itemAnimation.TriggerTime;
                var oldAnimationIndex = itemAnimation.Index;

                // Mirrors btnUp_Click: a swap only when both are TurnPage or share a TargetID;
                // otherwise the item takes its successor's trigger without moving.
                var nextAnimation = animationPlayer.Items[oldIndex + 1];
                if (itemAnimation.Trigger == AnimationTrigger.TurnPage)
                {
                    if (nextAnimation.Trigger == AnimationTrigger.TurnPage)
                    {
                        // Removing at oldIndex shifts the successor into oldIndex, so inserting at
                        // oldIndex + 1 lands just after it.
                        operaterParamBases.Add(ChangePosition(itemAnimation, oldIndex + 1, nextAnimation));
                    }
                    else
                    {
                        itemAnimation.SetTrigger(nextAnimation.Trigger, nextAnimation.TargetID, nextAnimation.TargetName);
                    }
                }
                else
                {
                    if (itemAnimation.TargetID == nextAnimation.TargetID)
                    {
                        operaterParamBases.Add(ChangePosition(itemAnimation, oldIndex + 1, nextAnimation));
                    }
                    else
                    {
                        itemAnimation.SetTrigger(nextAnimation.Trigger, nextAnimation.TargetID, nextAnimation.TargetName);
                    }
                }

                // The view is refreshed before the new values are read, so NewIndex reflects the
                // result.
                designerVM.RefreshAnimationView(itemAnimation);

                operaterParamBases.Add(new UpdateAnimationInfoOperaterParam()
                {
                    ID = itemAnimation.ID,
                    OldTrigger = oldTrigger,
                    OldTargetID = oldTargetID,
                    OldTargetName = oldTargetName,
                    OldTriggerTime = oldTriggerTime,
                    OldIndex = oldAnimationIndex,
                    NewTrigger = itemAnimation.Trigger,
                    NewTargetID = itemAnimation.TargetID,
                    NewTargetName = itemAnimation.TargetName,
                    NewTriggerTime = itemAnimation.TriggerTime,
                    NewIndex = itemAnimation.Index,
                });

                // Recorded as one list, as in btnUp_Click.
                ServiceRegistry.HistoryHelper.AddHistory(operaterParamBases);
            }
        }

        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete is a per-row button whose DataContext is that row's animation.
            var itemAnimation = (sender as Button).DataContext as ItemAnimation;

            // A clone is stored before removal, so the history keeps a copy of the animation.
            ServiceRegistry.HistoryHelper.AddHistory(new RemoveItemAnimationOperaterParam()
            {
                OldItem = (ItemAnimation)itemAnimation.Clone(false)
            });

            // Removal is by owner ID and animation type, not by this object.
            ServiceRegistry.Animation.RemoveItemAnimation(itemAnimation.OwnerID, itemAnimation.Type);
            if (itemAnimation.Type == AnimationType.Appear)
            {
                // Removing an appear animation clears the owner's hidden flag, since nothing now
                // brings it into view.
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(itemAnimation.OwnerID).IsAnimationHidden = false;
            }
            // Refreshes the list with no animation to keep selected.
            designerVM.RefreshAnimationView(null);
        }

        /// <summary>
        /// 播放按钮点击事件
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            var itemAnimation = (sender as Button).DataContext as ItemAnimation;
            // Previews only this one animation.
            ServiceRegistry.Animation.PreviewAnimation(new List<ItemAnimation> { itemAnimation });
        }

        /// <summary>
        /// 预览全目录翻页动画
        /// </summary>
        private void btnPlayPreview_Click(object sender, RoutedEventArgs e)
        {
            // The play button is swapped for the stop button until the preview ends or is stopped.
            btnPlayPreview.Visibility = Visibility.Collapsed;
            btnStopPreview.Visibility = Visibility.Visible;
            // The completion callback is replaced on each click and puts the buttons back when the
            // full page-turn preview finishes.
            ServiceRegistry.Animation.AllTurnPageAnimationPreviewCompleted = () =>
            {
                btnPlayPreview.Visibility = Visibility.Visible;
                btnStopPreview.Visibility = Visibility.Collapsed;
            };
            ServiceRegistry.Animation.PreviewAllTurnPageAnimation();
        }

        /// <summary>
        /// 终止预览事件
        /// </summary>
        private void BtnStopPreview_Click(object sender, RoutedEventArgs e)
        {
            btnPlayPreview.Visibility = Visibility.Visible;
            btnStopPreview.Visibility = Visibility.Collapsed;
            // Sets the stop flag before stopping the current animation; the buttons are restored
            // right away instead of waiting for the completion callback.
            ServiceRegistry.Animation.StopTurnPageAnimationPreview = true;
            ServiceRegistry.Animation.StopCurrentPlayingAnimation();
        }

        /// <summary>
        /// 预览选择的动画事件
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is an effect pair, as in the effect menu.
            var animationTypeItem = (KeyValuePair<AnimationEffect, string>)(sender as Button).DataContext;
            //目前选择的动画
            var itemAnimation = lstItemAnimation.SelectedItem as ItemAnimation;
            //根据选择动画名称生成动画实例
            var animation = AnimationFactory.Create(animationTypeItem.Key) as ItemAnimation;
            //设置动画操作控件在列表中的ID
            animation.OwnerID = itemAnimation.OwnerID;
            ServiceRegistry.Animation.PreviewAnimation(new List<ItemAnimation> { animation });
        }

        private void MoveThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left press arms a drag; anything else clears the drag state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var item = (sender as Rectangle).DataContext as ItemAnimation;
                var index = animationPlayer.Items.IndexOf(item);
                // The row container is found through the ListBox's generator, using the item's
                // index in animationPlayer.Items.
                currentDragItem = lstItemAnimation.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                FrameworkElement dragView = (FrameworkElement)currentDragItem.Template.FindName("DragView", currentDragItem);
                // The press point is measured relative to the container's "DragView" template
                // part, the same element the move handler measures against.
                downPoint = e.GetPosition(dragView);
            }
            else
            {
                downPoint = null;
                currentDragItem = null;
            }
        }

        private void MoveThumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button before the drag threshold is crossed cancels the pending drag.
            downPoint = null;
            currentDragItem = null;
        }

        //处理开始拖拽方法
        private void Item_QueryContinueDrag(object sender, System.Windows.QueryContinueDragEventArgs e)
        {
            // Called repeatedly while DoDragDrop runs; the cursor is read with the Win32
            // GetCursorPos call, which returns screen coordinates, and passed to the adorner.
            Win32APIHelper.Point pt = new Win32APIHelper.Point();
            Win32APIHelper.GetCursorPos(ref pt);
            Point point = new Point(pt.X, pt.Y);
            adornerManager.UpdateAdorner(point);
        }

        private void MoveThumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the button is held, a press was recorded, and no drag is
            // already running.
            if (e.LeftButton == MouseButtonState.Pressed && downPoint != null && !adornerManager.IsDragging)
            {
                FrameworkElement dragView = (FrameworkElement)currentDragItem.Template.FindName("DragView", currentDragItem);
                Point point1 = e.GetPosition(dragView);
                // Movement must exceed 5 units from the press. Example: press at (10,10); (13,14)
                // is exactly 5 away and does not start a drag, while (14,14) is about 5.66 away
                // and does.
                if ((point1 - downPoint.Value).Length > 5)
                {
                    try
                    {
                        try
                        {
                            //拖拽开始事件
                            currentDragItem.QueryContinueDrag += Item_QueryContinueDrag;
                            // Cleared before the blocking DoDragDrop call, so move events cannot
                            // start a second drag.
                            downPoint = null;
                            adornerManager.IsDragging = true;
                            adornerManager.AddAdorner(dragView, point1);
                            SetItemAllowDrop(currentDragItem, true);
                            // DoDragDrop blocks until the drop or cancel; DragUpView_PreviewDrop
                            // runs during this call, while currentDragItem is still set.
                            DragDrop.DoDragDrop(
                                currentDragItem,
                                currentDragItem,
                                DragDropEffects.Move
                            );
                        }
                        finally
                        {
                            // Runs whether the drag succeeds, is cancelled or throws: it clears
                            // the flag, restores opacity and AllowDrop, removes the adorner and
                            // unsubscribes.
                            adornerManager.IsDragging = false;
                            SetItemAllowDrop(currentDragItem, false);
                            adornerManager.RemoveAdorner();
                            currentDragItem.QueryContinueDrag -= Item_QueryContinueDrag;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the drag is shown in an error box instead of being
                        // passed to the caller.
                        ShowMessageBox.ShowError(ex + "", ex);
                    }
                }
            }
        }

        private void SetItemAllowDrop(ListBoxItem currentItem, bool allowDrop)
        {
            // The dragged row fades to 0.4 opacity during a drag and returns to 1 afterwards; it
            // never accepts drops, so an item cannot be dropped onto itself.
            currentItem.Opacity = allowDrop ? 0.4 : 1;
            currentItem.AllowDrop = false;
            for (var i = 0; i < lstItemAnimation.Items.Count; i++)
            {
                // ContainerFromIndex returns null for rows without a created container, and those
                // rows are skipped.
                ListBoxItem lbi = lstItemAnimation.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (lbi != null && lbi != currentItem)
                {
                    lbi.AllowDrop = allowDrop;
                }
            }
        }

        private void DragUpView_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // Drop zones are Grids whose first child is a Rectangle; entering a zone fills it with
            // the highlight color.
            var rectangle = (sender as Grid).Children[0] as Rectangle;
            rectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#44A3FF"));
        }

        private void DragUpView_PreviewDragLeave(object sender, DragEventArgs e)
        {
            var grid = sender as Grid;
            var rectangle = grid.Children[0] as Rectangle;
            var colorStr = "Transparent";
            // On leave, the "DragUpView" zone goes back to its own background color and every
            // other zone goes back to transparent.
            if (grid.Name == "DragUpView")
            {
                colorStr = "#e5e6e7";
            }
            rectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorStr));

        }

        private void DragUpView_PreviewDrop(object sender, DragEventArgs e)
        {
            // The dragged animation and its old trigger fields are captured before any change, for
            // the history entry.
            var itemAnimation = currentDragItem.DataContext as ItemAnimation;
            var oldIndex = animationPlayer.Items.IndexOf(itemAnimation);
            var oldTrigger = itemAnimation.Trigger;
            var oldTargetID = itemAnimation.TargetID;
            var oldTargetName = itemAnimation.TargetName;
            var oldTriggerTime = itemAnimation.TriggerTime;
            var oldAnimationIndex = itemAnimation.Index;
            List<OperaterParamBase> operaterParamBases = new List<OperaterParamBase>();

            var gridArea = sender as Grid;
            // Drop zones on a row have the row's ItemAnimation as DataContext; drop zones on a
            // group header have a GroupItem.
            if (gridArea.DataContext is ItemAnimation)
            {
                var animation = gridArea.DataContext as ItemAnimation;
                var newIndex = animationPlayer.Items.IndexOf(animation);
                var targetOldTriggerTime = animation.TriggerTime;

                //禁止拖动出现类动画触发源为自身
                if (CheckTriggerSourceIsSelf(itemAnimation, animation))
                {
                    return;
                }

                // DragUpView places the dragged item directly before the target and resets its
                // trigger time to Default. Example: [A,B,C,D], drag A (0) onto C (2): removing
                // gives [B,C,D], newIndex drops to 1, result [B,A,C,D].
                if (gridArea.Name == "DragUpView")
                {
                    // When the item is already directly before the target, only its trigger time
                    // is reset; its trigger source is left unchanged.
                    if (oldIndex != newIndex - 1)
                    {
                        animationPlayer.Items.Remove(itemAnimation);
                        if (oldIndex < newIndex)
                        {
                            // Removing an item that sat before the target shifts the target down
                            // one place, so the insert index moves with it.
                            newIndex--;
                        }
                        animationPlayer.Items.Insert(newIndex, itemAnimation);
                        //调整出现类动画存在隐藏
                        CheckAndSetIsAnimationHidden(itemAnimation, newIndex);
                        itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                        itemAnimation.TriggerTime = AnimationTriggerTime.Default;
                    }
                    else
                    {
                        if (itemAnimation.TriggerTime != AnimationTriggerTime.Default)
                        {
                            itemAnimation.TriggerTime = AnimationTriggerTime.Default;
                        }
                    }
                }
                else if (gridArea.Name == "DragBeforeView")
                {
                    if (oldIndex != newIndex - 1)
                    {
                        animationPlayer.Items.Remove(itemAnimation);
                        if (oldIndex < newIndex)
                        {
                            newIndex--;
                        }
                        animationPlayer.Items.Insert(newIndex, itemAnimation);
                        //调整出现类动画存在隐藏
                        CheckAndSetIsAnimationHidden(itemAnimation, newIndex);
                        itemAnimation.TriggerTime = animation.TriggerTime;
                        itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                        animation.TriggerTime = AnimationTriggerTime.SameTime;
                    }
                    else
                    {
                        itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                        animation.TriggerTime = AnimationTriggerTime.SameTime;
                    }

                    // The target's trigger-time change is recorded separately, because it is a
                    // different animation.
                    operaterParamBases.Add(new UpdateTriggerTimeOperaterParam()
                    {
                        ID = animation.ID,
                        OldTriggerTime = targetOldTriggerTime,
                        NewTriggerTime = animation.TriggerTime
                    });
                }
                else if (gridArea.Name == "DragAfterView")
                {
                    if (oldIndex != newIndex + 1)
                    {
                        animationPlayer.Items.Remove(itemAnimation);
                        if (oldIndex > newIndex)
                        {
                            newIndex++;
                        }
                        animationPlayer.Items.Insert(newIndex, itemAnimation);
                        //调整出现类动画存在隐藏
                        CheckAndSetIsAnimationHidden(itemAnimation, newIndex);
                        itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                        itemAnimation.TriggerTime = AnimationTriggerTime.SameTime;
                    }
                    else
                    {
                        // When the item is already right after the target, it changes only if it
                        // is not yet SameTime.
                        if (itemAnimation.TriggerTime != AnimationTriggerTime.SameTime)
                        {
                            itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                            itemAnimation.TriggerTime = AnimationTriggerTime.SameTime;
                        }
                    }
                }
            }
            else if (gridArea.DataContext is GroupItem)
            {
                // The GroupItem's Content is the CollectionViewGroup made by the view's grouping;
                // its Items give the group's first and last animations.
                var collectionViewGroup = (CollectionViewGroup)(gridArea.DataContext as GroupItem).Content;
                // DragFirstView inserts before the group's first animation, and both it and the
                // former first animation become Default. Example: [A,B,C], drag C (2) to the group
                // starting at A (0): the result is [C,A,B].
                if (gridArea.Name == "DragFirstView")
                {
                    ItemAnimation animation = collectionViewGroup.Items[0] as ItemAnimation;
                    var newIndex = animationPlayer.Items.IndexOf(animation);
                    var targetOldTriggerTime = animation.TriggerTime;

                    //禁止拖动出现类动画触发源为自身
                    if (CheckTriggerSourceIsSelf(itemAnimation, animation))
                    {
                        return;
                    }

                    if (oldIndex != newIndex)
                    {
                        animationPlayer.Items.Remove(itemAnimation);
                        if (oldIndex < newIndex)
                        {
                            newIndex--;
                        }
                        animationPlayer.Items.Insert(newIndex, itemAnimation);
                        //调整出现类动画存在隐藏
                        CheckAndSetIsAnimationHidden(itemAnimation, newIndex);
                        itemAnimation.TriggerTime = AnimationTriggerTime.Default;
                        itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                        animation.TriggerTime = AnimationTriggerTime.Default;

                        operaterParamBases.Add(new UpdateTriggerTimeOperaterParam()
                        {
                            ID = animation.ID,
                            OldTriggerTime = targetOldTriggerTime,
                            NewTriggerTime = animation.TriggerTime
                        });
                    }
                }
                else if (gridArea.Name == "DragLastView")
                {
                    // DragLastView inserts after the group's last animation. Example: [A,B,C,D],
                    // drag A (0) to the group ending at C (2): newIndex becomes 1, remove gives
                    // [B,C,D], insert at 2 gives [B,C,A,D].
                    ItemAnimation animation = collectionViewGroup.Items[collectionViewGroup.Items.Count - 1] as ItemAnimation;
                    var newIndex = animationPlayer.Items.IndexOf(animation);
                    //禁止拖动出现类动画触发源为自身
                    if (CheckTriggerSourceIsSelf(itemAnimation, animation))
                    {
                        return;
                    }

                    if (oldIndex != newIndex)
                    {
                        // The decrement is done before Remove, because the insert below uses
                        // newIndex + 1.
                        if (oldIndex < newIndex)
                        {
                            newIndex--;
                        }
                        animationPlayer.Items.Remove(itemAnimation);
                        animationPlayer.Items.Insert(newIndex + 1, itemAnimation);
                    }
                    //调整出现类动画存在隐藏
                    CheckAndSetIsAnimationHidden(itemAnimation, newIndex + 1);
                    itemAnimation.SetTrigger(animation.Trigger, animation.TargetID, animation.TargetName);
                    itemAnimation.TriggerTime = AnimationTriggerTime.Default;
                }
            }

            // The refresh and the history entry run on every path that does not return early; a
            // zone with neither kind of DataContext records unchanged values.
            designerVM.RefreshAnimationView(itemAnimation);

            operaterParamBases.Add(new UpdateAnimationInfoOperaterParam()
            {
                ID = itemAnimation.ID,
                OldTrigger = oldTrigger,
                OldTargetID = oldTargetID,
                OldTargetName = oldTargetName,
                OldTriggerTime = oldTriggerTime,
                OldIndex = oldAnimationIndex,
                NewTrigger = itemAnimation.Trigger,
                NewTargetID = itemAnimation.TargetID,
                NewTargetName = itemAnimation.TargetName,
                NewTriggerTime = itemAnimation.TriggerTime,
                NewIndex = itemAnimation.Index,
            });

            // All entries from this drop are recorded together as one list.
            ServiceRegistry.HistoryHelper.AddHistory(operaterParamBases);
        }

        /// <summary>
        /// 出现类动画触发源为自身 不设置触发源 上移或下移条目
        /// </summary>
        /// <param name="sourceItem">调整动画</param>
        /// <param name="targetItem">目标动画</param>
        private bool CheckTriggerSourceIsSelf(ItemAnimation sourceItem, ItemAnimation targetItem)
        {
            // Returns true, after refreshing the view and showing the tip, when the source is an
            // appear animation and the target is triggered by an Instance whose TargetID is the
            // source's owner. Callers then return without recording history.
            if (targetItem.Trigger == AnimationTrigger.Instance && targetItem.TargetID == sourceItem.OwnerID && sourceItem.Type == AnimationType.Appear)
            {
                designerVM.RefreshAnimationView(sourceItem);
                ServiceRegistry.WinBase.ShowTipMsg("出现类动画无法设置触发源为自身", true, 5);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置控件动画是否为动作动画的目标
        /// </summary>
        private void AnimationTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Recomputes the flag for every designer item on the canvas: it is true when at least
            // one animation names the item as its target, and false when the lookup returns null
            // or an empty list.
            foreach (var item in ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>())
            {
                var animations = ServiceRegistry.Animation.GetAnimationByTarget(item.ID);
                if (animations != null && animations.Count > 0)
                {
                    item.IsAnimationTarget = true;
                }
                else
                {
                    item.IsAnimationTarget = false;
                }
            }
        }
        #endregion
    }
}
