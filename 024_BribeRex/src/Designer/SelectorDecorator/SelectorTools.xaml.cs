using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BribeRex.ViewModels.Core;

namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// SelectorTools.xaml 的交互逻辑
    /// </summary>
    public partial class SelectorTools : UserControl
    {
        /// <summary>
        /// Toolbar of per-type edit buttons and their popups.
        /// </summary>
        public SelectorTools()
        {
            InitializeComponent();
        }

        // The colour pickers and the lists below have no command of their own: each event hands
        // what it chose (the picked Color in OriginalSource, the clicked swatch) to the strip's
        // view model, the DataContext SelectorView sets.
        private void cpBorderColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.ChangeBorderColorCommand.Execute(e.OriginalSource);
        }

        private void cpFillColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.ChangeFillColorCommand.Execute(e.OriginalSource);
        }

        private void cpColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.ChangeColorCommand.Execute(e.OriginalSource);
        }

        private void G3DColorListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.G3DFillColorCommand.Execute(G3DColorListBox.SelectedItem);
        }

        private void sliderTopRadius_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.G3DSetFrustumRadiusStartCommand.Execute();
        }

        private void sliderTopRadius_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as SelectorViewToolsVM)?.G3DSetFrustumRadiusEndCommand.Execute();
        }
    }
}
