/*
 * Layout options panel that ignores selection changes. On load it asks the DesignerVM to set up
 * its layout data and registers SelectedLayoutItem as the view model's callback. The view model
 * can then check the toggle button that matches a layout type string.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.UserControls.OptionViews.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcLayoutOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcLayoutOption : UserControl, IOptionView
    {
        public UcLayoutOption()
        {
            InitializeComponent();
            this.Loaded += UcLayoutOption_Loaded;
        }

        private void UcLayoutOption_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a DataContext at load time, no layout data is set up and no callback is
            // registered.
            if (this.DataContext != null)
            {
                var vm = this.DataContext as DesignerVM;
                vm.InitLayoutData();
                vm.LayoutItemChangedCallback = SelectedLayoutItem;
            }
        }

        public void InitData(List<ISelectable> lstSelection)
        {

        }

        public void SelectedLayoutItem(string type)
        {
            // Checks each ToggleButton in rdoList whose CommandParameter string equals type
            // (ordinal, case-sensitive); non-matching buttons are left as they are.
            foreach (var item in rdoList.Children)
            {
                if (item is ToggleButton && String.Equals(type, (item as ToggleButton).CommandParameter as string))
                {
                    (item as ToggleButton).IsChecked = true;
                }
            }
        }
    }
}
