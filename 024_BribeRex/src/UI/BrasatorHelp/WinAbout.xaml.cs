/*
 * Shows an about window whose bindings read from the shared application configuration; the user
 * closes it with a button or moves it by dragging its grid with the left mouse button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BribeRex.UI.BrasatorHelp
{
    /// <summary>
    /// WinAbout.xaml 的交互逻辑
    /// </summary>
    public partial class WinAbout : Window
    {
        public WinAbout()
        {
            InitializeComponent();
            // Every binding in the window's markup resolves against this shared configuration
            // object.
            DataContext = StartupManager.AppConfig;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        ///     窗口拖动
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so this check guards it.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
