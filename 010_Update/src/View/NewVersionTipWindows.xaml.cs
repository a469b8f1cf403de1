/*
 * Code-behind for a borderless dialog that announces a new version. SetTips fills in the version
 * and description text. The confirm button closes with DialogResult true and the close button with
 * false, so a caller using ShowDialog gets the user's choice. At construction the window is given
 * the main window of the program named by AppConfig.OwnerProgramName as its owner, when that
 * window is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Update.Controller;
using Update.Utility;

namespace Update.View
{
    /// <summary>
    /// 在线更新提示窗口
    /// </summary>
    public partial class NewVersionTipWindows : Window
    {
        #region 构造函数
        /// <summary>
        /// 构造更新窗口
        /// </summary>
        public NewVersionTipWindows()
        {
            InitializeComponent();
            IniData();
        }

        /// <summary>
        /// 设置更新内容
        /// </summary>
        /// <param name="version"></param>
        /// <param name="tip"></param>
        public void SetTips(string version, string tip)
        {
            versionTextblock.Text = version;
            tipTextblock.Text = tip;
        }

        #endregion

        #region 事件处理
        //关闭按钮点击事件
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set when the window was opened with ShowDialog; false tells
            // the caller the user declined.
            this.DialogResult = false;
            this.Close();
        }

        //窗体的鼠标监听事件
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //判断左键是否已经按下
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, which is why it is
                // checked; it lets the user drag the frameless window.
                this.DragMove();
            }
        }

        //最小化按钮点击事件
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        #endregion

        #region 数据初始化
        //确认按钮点击事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        //初始化数据
        private void IniData()
        {
            IntPtr? hwnd = WindowsHelper.GetProcessWindow(UpdateController.AppConfig.OwnerProgramName);
            if (hwnd != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                // The owner is set as a raw handle because it belongs to another process; an owned
                // window stays above its owner.
                helper.Owner = hwnd.Value;
            }
        }
        #endregion
    }
}
