/*
 * A dialog that asks whether a change of aspect ratio keeps the content as it is or scales it.
 * keepContent records the choice, and DialogResult closes the dialog with true.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace TalmeRen.UI
{
    /// <summary>
    /// WinChangeAspectRatio.xaml 的交互逻辑
    /// </summary>
    public partial class WinChangeAspectRatio : MetroWindow
    {
        /// <summary>
        /// Stays true when the dialog is closed without either button.
        /// </summary>
        public bool keepContent = true;
        public WinChangeAspectRatio()
        {
            InitializeComponent();
        }

        private void btnConstant_Click(object sender, RoutedEventArgs e)
        {
            this.keepContent = true;
            this.DialogResult = true;
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            this.keepContent = false;
            this.DialogResult = true;
        }
    }
}
