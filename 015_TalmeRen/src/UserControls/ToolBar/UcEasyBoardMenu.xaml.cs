/*
 * Runs a popup menu: the menu button toggles the popup, and the desktop button switches the app to
 * desktop mode and closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcEasyBoardMenu.xaml 的交互逻辑
    /// </summary>
    public partial class UcEasyBoardMenu : UserControl
    {
        public UcEasyBoardMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True hides the desktop and QR code buttons; false leaves them as they are.
        /// </summary>
        internal void SetTools(bool isTools)
        {
            if (isTools)
            {
                btnDesktop.Visibility = Visibility.Collapsed;
                btnQRCode.Visibility = Visibility.Collapsed;
            }
        }

        private void btnDesktop_Click(object sender, RoutedEventArgs e)
        {
            App.ShowDesktopMode();
            MenuPop.IsOpen = false;
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            MenuPop.IsOpen = !MenuPop.IsOpen;
        }
    }
}
