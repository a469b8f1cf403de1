/*
 * Switches the animation option panel between its settings, page and element tabs, and refreshes
 * whichever child view is shown. InitData picks the page tab when nothing is selected and the
 * element tab otherwise, unless the settings tab is already open, and hides the tab that does not
 * apply. Tab changes made by the user go through the SelectionChanged handler, which refreshes the
 * newly selected child view.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.UserControls.OptionViews.Interface;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// 动画选项
    /// </summary>
    public partial class UcAnimationOption : UserControl, IOptionView
    {
        /// <summary>
        /// 构造
        /// </summary>
        public UcAnimationOption()
        {
            InitializeComponent();
            tbcAnimation.SelectionChanged += TbcAnimation_SelectionChanged;
        }

        private void TbcAnimation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors inside the tabs, so only changes
            // raised by the tab control itself are handled, and nothing runs while no designer
            // page exists.
            if (ReferenceEquals(e.OriginalSource, tbcAnimation) && ServiceRegistry.DesignerPage != null)
            {
                // The item name is shown only while the settings tab is the selected one.
                ServiceRegistry.DocumentVM.ShowItemName = tbcAnimation.SelectedItem.Equals(tabSetting);
                if (tabSetting.IsSelected)
                {
                    ucSetting.InitViewInfo();
                }
                else if (tabPage.IsSelected)
                {
                    ucPage.InitViewInfo();
                }
                else if (tabElement.IsSelected)
                {
                    ucItem.InitViewInfo();
                }
            }
        }
        /// <summary>
        /// 初始化属性
        /// </summary>
        /// <param name="lstSelection"></param>
        public void InitData(List<ISelectable> lstSelection)
        {
            if (tabSetting.IsSelected)
            {
                ucSetting.InitViewInfo();
            }
            if (lstSelection.Count == 0)
            {
                if (!tabSetting.IsSelected)
                {
                    // Setting IsSelected raises the tab control's SelectionChanged, whose handler
                    // can also initialise the page view when a designer page exists.
                    tabPage.IsSelected = true;
                    ucPage.InitViewInfo();
                }
                tabPage.Visibility = System.Windows.Visibility.Visible;
                tabElement.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (!tabSetting.IsSelected)
                {
                    tabElement.IsSelected = true;
                    ucItem.InitViewInfo();
                }
                tabElement.Visibility = System.Windows.Visibility.Visible;
                tabPage.Visibility = System.Windows.Visibility.Collapsed;
            }
            // This is set on every call, whichever tab ends up shown.
            ServiceRegistry.DocumentVM.ShowItemAnimationView = true;
        }
    }
}
