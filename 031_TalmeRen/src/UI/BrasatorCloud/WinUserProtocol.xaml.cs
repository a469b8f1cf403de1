/*
 * Shows a page in the window's browser control, navigating to the path given when the window is
 * built.
 */
namespace TalmeRen.UI.BrasatorCloud
{
    using System;
    using System.Windows;

    /// <summary>
    /// 用户协议：显示从云端取得并存到本地的协议页面
    /// </summary>
    public partial class WinUserProtocol : Window
    {
        public WinUserProtocol(string strHtmlPath)
        {
            this.InitializeComponent();
            // The path must be absolute, because the Uri constructor throws on a relative string.
            this.browser.Navigate(new Uri(strHtmlPath));
        }
    }
}
