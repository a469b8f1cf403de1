/*
 * Shows or hides the screen-mode button btn_Change according to the mode number from
 * ScreenModeHelper.GetScreen. On load the button is visible only in mode 2. The copy handler
 * collapses the button in mode 2, and the extend handler reveals it in mode 1. Both do this only
 * while the named recorder process is not running. The change-mode handler performs no action.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using BribeRex.Common;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using BrasatorLog;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrabeRen.UserControls
{
    /// <summary>
    /// 屏幕模式切换控件
    /// </summary>
    public partial class UcSwitchScreen : UserControl
    {
        #region 初始化以及基本的加载
        /// <summary>
        /// 初始化
        /// </summary>
        public UcSwitchScreen()
        {
            // A construction error is shown in a message box instead of being thrown. If
            // InitializeComponent fails, InitEvent is skipped and the Loaded handler never runs.
            try
            {

                InitializeComponent();
                InitEvent();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void InitEvent()
        {
            this.Loaded += WinTeaching_Loaded;
        }

        /// <summary>
        /// 控件加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinTeaching_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetScreen is queried separately for each check. Modes 0 and 1 collapse the
                // button and mode 2 shows it. Any other value leaves the visibility as declared in
                // XAML.
                if (ScreenModeHelper.GetScreen() == 0)
                {
                    btn_Change.Visibility = Visibility.Collapsed;
                }
                if (ScreenModeHelper.GetScreen() == 1)
                {
                    btn_Change.Visibility = Visibility.Collapsed;
                }
                if (ScreenModeHelper.GetScreen() == 2)
                {
                    btn_Change.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }
        #endregion

        /// <summary>
        /// 切换屏幕模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ChangeMode(object sender, RoutedEventArgs e)
        {
            // PPT工具中不再实现模式切换
        }

        /// <summary>
        /// Hides the button after switching to mode 2, but only while the BrasatorRecorder process
        /// is not running.
        /// </summary>
        private void btn_CopyMode(object sender, RoutedEventArgs e)
        {
            if (ScreenModeHelper.GetScreen() == 2 && !ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                btn_Change.Visibility = Visibility.Collapsed;
            }
        }

        private void btn_ExtendMode(object sender, RoutedEventArgs e)
        {
            // This mirrors the copy handler. In mode 1, with the recorder process absent, the
            // button is made visible; in every other case its visibility is left unchanged.
            if (ScreenModeHelper.GetScreen() == 1 && !ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                btn_Change.Visibility = Visibility.Visible;
            }
        }
    }
}
