using System.Windows;
using System.Windows.Input;

namespace Update.View
{
    /// <summary>
    /// 已是最新版本提示窗口
    /// </summary>
    public partial class LatestVersionWindow : Window
    {
        public LatestVersionWindow(string currentVersion)
        {
            InitializeComponent();
            versionTextblock.Text = "版本号：" + currentVersion;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
