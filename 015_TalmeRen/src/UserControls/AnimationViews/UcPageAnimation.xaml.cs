/*
 * Shows a ListBox of page transition effects, with a "None" entry at index 0, next to a page
 * property panel. Selecting an entry builds a PageAnimation with AnimationFactory, stores it as
 * the current page's animation and previews it. InitViewInfo selects the page's stored effect
 * under isInit, so that selection is not written back. Clicking the entry that is already selected
 * replays the stored page animation.
 */
using TalmeRen.Animation;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Entity.Collections;
using TalmeRen.Animation.Enumerates;
using BribeRex.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.AnimationViews
{
    /// <summary>
    /// UcPageAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class UcPageAnimation : UserControl
    {
        // 动画列表
        PageEffectCollection lstPageEffect = null;

        /// <summary>
        /// Set by every SelectionChanged, including those raised during InitViewInfo. The next
        /// mouse-up clears it, so the click that changed the selection does not preview a second
        /// time.
        /// </summary>
        bool isFirstSelAppearAnimation;

        bool isInit;

        public UcPageAnimation()
        {
            InitializeComponent();

            InitEvent();
            InitData();

            // Sharing the GroupName "page" makes the four direction radio buttons mutually
            // exclusive.
            ucPageProperty.rdoBottomToTop.GroupName = "page";
            ucPageProperty.rdoTopToBottom.GroupName = "page";
            ucPageProperty.rdoLeftToRight.GroupName = "page";
            ucPageProperty.rdoRightToLeft.GroupName = "page";

            lstAnimationBox.MouseLeftButtonUp += LstAnimationBox_MouseLeftButtonUp;
        }

        // 点击列表时预览当前页的动画
        private void LstAnimationBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ServiceRegistry.DesignerPage == null || isInit)
            {
                return;
            }

            if (lstAnimationBox.SelectedItem == null)
            {
                return;
            }

            if (isFirstSelAppearAnimation)
            {
                isFirstSelAppearAnimation = false;
                return;
            }

            // Previews the animation stored on the player, not one built from the list entry.
            AnimationPlayer player = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);

            if (player == null || player.Page == null)
            {
                return;
            }

            ServiceRegistry.Animation.PreviewPageAnimation(player.Page);
        }

        private void InitEvent()
        {
            lstAnimationBox.SelectionChanged += LstAnimationBox_SelectionChanged;
        }

        private void LstAnimationBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstAnimationBox.SelectedItem == null)
            {
                return;
            }

            isFirstSelAppearAnimation = true;

            AnimationEffect eff = ((KeyValuePair<AnimationEffect, string>)(lstAnimationBox.SelectedItem)).Key;

            PageAnimation animation = (PageAnimation)AnimationFactory.Create(eff);

            // 如果使用者选择无动画时,则animation为null,此时会将当前页上动画信息设置为无
            if (ServiceRegistry.DesignerPage != null && !isInit)
            {
                ServiceRegistry.Animation.UpdatePageAnimation(animation);

                if (animation != null)
                {
                    // 预览动画
                    ServiceRegistry.Animation.PreviewPageAnimation(animation);
                }
            }

            // Runs even while isInit is set, so the panel follows every selection; InitViewInfo
            // then sets it again with the stored animation.
            ucPageProperty.SetPageProperty(eff, animation);
        }

        /// <summary>
        /// 初始化界面及消息
        /// </summary>
        internal void InitViewInfo()
        {
            isInit = true;


            var player = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);

            if (player == null || player.Page == null)
            {
                // Index 0 is the "None" entry added in InitData.
                lstAnimationBox.SelectedItem = lstPageEffect[0];
                ucPageProperty.SetPageProperty(AnimationEffect.None, null);
            }
            else
            {
                // First throws InvalidOperationException if the stored effect is not in
                // lstPageEffect.
                KeyValuePair<AnimationEffect, string> selectEffect = lstPageEffect.First(item => item.Key == player.Page.Effect);

                lstAnimationBox.SelectedItem = selectEffect;

                ucPageProperty.SetPageProperty(player.Page.Effect, player.Page);
            }

            isInit = false;
        }

        /// <summary>
        /// 初始化动画列表
        /// </summary>
        private void InitData()
        {
            // 加载页面动画列表
            lstPageEffect = new PageEffectCollection();
            lstPageEffect.Insert(0, new KeyValuePair<AnimationEffect, string>(AnimationEffect.None, "无"));
            this.lstAnimationBox.ItemsSource = lstPageEffect;
        }

        private void ApplyAllPages_Click(object sender, RoutedEventArgs e)
        {
            // The animation service does all the work; this handler reads no state of the view.
            ServiceRegistry.Animation.ApplayAllPageAnimation();
        }
    }
}
