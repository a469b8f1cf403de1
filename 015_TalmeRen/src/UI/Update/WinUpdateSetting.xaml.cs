using System.Windows;
using System.Windows.Input;

namespace TalmeRen.UI.Update
{
    /// <summary>
    /// WinUpdateSetting.xaml 的交互逻辑
    /// </summary>
    public partial class WinUpdateSetting : Window
    {
        public WinUpdateSetting()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 左键按下移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 关闭当前窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
