/*
 * Keeps a toolbar on a Canvas that can be dragged anywhere on the virtual screen. A drag hides the
 * menu panel and puts back its earlier visibility when the drag ends, while a click without
 * movement toggles the panel. A button appears only while a removable drive exists and lists those
 * drives in a context menu. A slide-to-clear slider calls the view model's page erase at value 6,
 * then a background task restores the popup after about two seconds unless the popup is reopened.
 * The half and full desktop buttons set public static flags.
 */
using BribeRex.Common;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcDesktopToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcDesktopToolBar : UserControl
    {
        /// <summary>
        /// Shared between the UI thread and the clear-page task: PopupClescr_Opened sets it true,
        /// the task resets it to false, then polls it to abandon its delayed reset.
        /// </summary>
        bool isOpenErase = false;

        public UcDesktopToolBar()
        {
            InitializeComponent();
            InitEvent();
        }
        #region //事件

        /// <summary>
        /// The panel visibility captured at the first DragDelta of a drag; null means no drag is
        /// under way, and DragCompleted restores from it and clears it.
        /// </summary>
        Visibility? visibilityTemp;

        private void ThumbMenu_DragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void ThumbMenu_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only the first delta of a drag captures and hides the panel; later deltas see
            // HasValue and skip this.
            if (!visibilityTemp.HasValue)
            {
                visibilityTemp = splMenu.Visibility;
                splMenu.Visibility = Visibility.Hidden;
            }

            // X is clamped to 0..VirtualScreenWidth - ThumbMenu.Width, e.g. width 1920 and thumb
            // 60 give a maximum of 1860, so a proposed 1900 becomes 1860.
            double setXValue = Canvas.GetLeft(this) + e.HorizontalChange;
            double leftXScreenValue = 0;
            double rightXScreenValue = ScreenHelper.Instance.VirtualScreenWidth - ThumbMenu.Width;

            if (setXValue < leftXScreenValue)
            {
                Canvas.SetLeft(this, 0);
            }
            else if (setXValue > rightXScreenValue)
            {
                Canvas.SetLeft(this, rightXScreenValue);
            }
            else
            {
                Canvas.SetLeft(this, setXValue);
            }

            // Uses the unclamped X against the full control width: once the whole control would
            // pass the right edge, the panel is shifted left by the control width (45 less when
            // OpenMoveDiskButton is Collapsed) so it stays on screen.
            double setMoveLeftBorderValue = ScreenHelper.Instance.VirtualScreenWidth - this.Width;
            if (setXValue > setMoveLeftBorderValue)
            {
                splMenu.Margin = new Thickness(-this.Width + (OpenMoveDiskButton.Visibility == System.Windows.Visibility.Collapsed ? 45 : 0), 0, 0, 0);
            }
            else
            {
                splMenu.Margin = new Thickness(0, 0, 0, 0);
            }

            double setYValue = Canvas.GetTop(this) + e.VerticalChange;
            double topYScreenValue = 0;
            // Y is clamped the same way, to 0..VirtualScreenHeight - ThumbMenu.Height.
            double buttomYScreenValue = ScreenHelper.Instance.VirtualScreenHeight - ThumbMenu.Height;
            if (setYValue < topYScreenValue)
            {
                Canvas.SetTop(this, 0);
            }
            else if (setYValue > buttomYScreenValue)
            {
                Canvas.SetTop(this, buttomYScreenValue);
            }
            else
            {
                Canvas.SetTop(this, setYValue);
            }
        }

        private void ThumbMenu_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Zero total change is treated as a click, so the panel is toggled instead of being
            // restored from visibilityTemp.
            if (e.HorizontalChange == 0 && e.VerticalChange == 0)
            {
                if (splMenu.Visibility == Visibility.Visible)
                {
                    splMenu.Visibility = Visibility.Hidden;
                }
                else
                {
                    splMenu.Visibility = Visibility.Visible;
                }

                //重置样式与是否启用隐藏桌面背景按钮
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_ONE || ScreenModeHelper.GetScreen() == EScreenType.ID_FIRST)
                {
                    desktopHide.Visibility = Visibility.Hidden;
                }
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_BOTH)
                {
                    desktopHide.Visibility = Visibility.Visible;
                }
            }
            else
            {
                //重置样式与是否启用隐藏桌面背景按钮
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_ONE || ScreenModeHelper.GetScreen() == EScreenType.ID_FIRST)
                {
                    desktopHide.Visibility = Visibility.Hidden;
                }
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_BOTH)
                {
                    // In ID_BOTH mode the hide-desktop button follows the panel's saved
                    // visibility; a null visibilityTemp yields Visible, the enum default.
                    desktopHide.Visibility = visibilityTemp.GetValueOrDefault();
                }

                splMenu.Visibility = visibilityTemp.GetValueOrDefault();
            }
            // Clearing the value lets the next drag capture the visibility again.
            visibilityTemp = null;
        }

        /// <summary>
        /// The context menu is rebuilt on every click, so it reflects the drives present at that
        /// moment; the items are the DriveInfo objects themselves.
        /// </summary>
        private void OpenMoveDiskClick(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button)
            {
                (sender as System.Windows.Controls.Button).ContextMenu.Items.Clear();
                IEnumerable<DriveInfo> drives = DriveInfo.GetDrives();
                foreach (DriveInfo d in drives)
                {
                    if (d.DriveType == DriveType.Removable)
                    {
                        (sender as System.Windows.Controls.Button).ContextMenu.Items.Add(d);
                    }
                }
                if ((sender as System.Windows.Controls.Button).ContextMenu.Items.Count > 0)
                {
                    (sender as System.Windows.Controls.Button).ContextMenu.VerticalOffset = -30 * (sender as System.Windows.Controls.Button).ContextMenu.Items.Count - 30;
                    (sender as System.Windows.Controls.Button).ContextMenu.IsOpen = true;
                }
                else
                {
                    winShowMessageTip.ShowTip("未检测到U盘，请稍后重试!", ExMessageBoxImage.Info, ExMessageBoxButton.OK, true, 5, 400);
                }
            }
        }
        private void DesktopOpenRemovableClick(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.MenuItem)
            {
                // Opens Explorer with the menu item's CommandParameter; a parameter that is not a
                // string is passed as null.
                System.Diagnostics.Process.Start("explorer.exe", (sender as System.Windows.Controls.MenuItem).CommandParameter as string);
            }
        }
        /// <summary>
        /// Counts removable drives and shows the button only when there is at least one, closing
        /// its menu otherwise. It then recomputes the panel margin with the same rule as DragDelta,
        /// because the button's visibility enters that formula.
        /// </summary>
        public void CheckedDesktopOpenRemovableButtonShow()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            int showCount = 0;
            foreach (DriveInfo d in drives)
            {
                if (d.DriveType == DriveType.Removable)
                {
                    showCount++;
                }
            }

            if (showCount > 0)
            {
                OpenMoveDiskButton.Visibility = Visibility.Visible;

            }
            else
            {
                OpenMoveDiskButton.Visibility = Visibility.Hidden;
                OpenMoveDiskButton.ContextMenu.IsOpen = false;
            }

            double setMoveLeftBorderValue = ScreenHelper.Instance.VirtualScreenWidth - this.Width;
            if (Canvas.GetLeft(this) > setMoveLeftBorderValue)
            {
                splMenu.Margin = new Thickness(-this.Width + (OpenMoveDiskButton.Visibility == System.Windows.Visibility.Collapsed ? 45 : 0), 0, 0, 0);
            }
            else
            {
                splMenu.Margin = new Thickness(0, 0, 0, 0);
            }


        }

        /// <summary>
        /// Set by ClrscrClick from the RadioButton's checked state and read once by ClrscrClicked,
        /// which opens the popup only when it is set and then clears it.
        /// </summary>
        bool isClrscrAllOpen = false;
        private void ClrscrClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is RadioButton)
            {
                if (((RadioButton)sender).IsChecked == true)
                {
                    // 标记全屏橡皮擦被打开
                    isClrscrAllOpen = true;
                }
                else
                {
                    isClrscrAllOpen = false;
                }
            }
            else
            {
                // Any sender other than a RadioButton leaves the flag cleared.
                isClrscrAllOpen = false;
            }
        }
        /// <summary>
        /// Also called with null arguments from the clear-page task, where a cleared flag closes
        /// the popup.
        /// </summary>
        private void ClrscrClicked(object sender, RoutedEventArgs e)
        {
            if (isClrscrAllOpen)
            {
                popupClescr.IsOpen = true;
                // 打开全屏橡皮后关闭标识
                isClrscrAllOpen = false;
            }
            else
            {
                popupClescr.IsOpen = false;
            }
        }

        #endregion

        #region //清屏页面 事件
        private void EraserPage_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            ClearPage();
        }

        private void EraserPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 6 is the same threshold ClearPage uses, so the prompt in Tag changes exactly when a
            // release would clear.
            if ((int)EraserPage.Value >= 6)
            {
                EraserPage.Tag = "      松开          ";
            }
            else
            {
                EraserPage.Tag = "           右滑清屏";
            }
        }

        private void EraserPage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ClearPage();
        }

        /// <summary>
        /// Shared by touch-up and mouse-up: clears only when the slider reached 6, and always snaps
        /// the slider back to 0 afterwards.
        /// </summary>
        private void ClearPage()
        {
            if (EraserPage.Value >= 6)
            {
                (this.DataContext as BribeRex.ViewModels.Core.ToolBarVM).DesktopEraserPageExecute();
                EraserPage.Visibility = Visibility.Hidden;
                bdClearSuccess.Visibility = Visibility.Visible;

                // Polls 20 times at 100 ms (about 2 s); if the popup is reopened meanwhile,
                // isOpenErase turns true and the task returns without touching the UI.
                Task task = new Task(() =>
                {
                    try
                    {
                        isOpenErase = false;
                        for (int i = 0; i < 20; i++)
                        {
                            System.Threading.Thread.Sleep(100);
                            if (isOpenErase)
                                return;
                        }
                        // Task中用于操作UI的函数需要调用Dispatcher.Invoke:
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Closes the popup (the flag is normally cleared by now) and puts the
                            // slider back in place of the success banner.
                            ClrscrClicked(null, null);
                            EraserPage.Visibility = Visibility.Visible;
                            bdClearSuccess.Visibility = Visibility.Hidden;
                        }));
                    }
                    catch (Exception exp)
                    {
                        // Exceptions in the task are reported through ShowError instead of ending
                        // the task silently.
                        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(exp.Message, exp, "", "", "");
                    }
                });
                task.Start();
            }
            EraserPage.Value = 0;
        }

        /// <summary>
        /// Reopening resets the slider and banner and sets isOpenErase, which cancels any pending
        /// delayed reset.
        /// </summary>
        private void PopupClescr_Opened(object sender, EventArgs e)
        {
            EraserPage.Visibility = Visibility.Visible;
            bdClearSuccess.Visibility = Visibility.Hidden;
            isOpenErase = true;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitEvent()
        {
            // The tip window is created here before any drive-button click can use it; the drive
            // check sets the initial button visibility at construction.
            this.Loaded += WinDesktop_Loaded;

            winShowMessageTip = new WinShowMessageTip();

            CheckedDesktopOpenRemovableButtonShow();

            ThumbMenu.DragStarted += ThumbMenu_DragStarted;
            ThumbMenu.DragDelta += ThumbMenu_DragDelta;
            ThumbMenu.DragCompleted += ThumbMenu_DragCompleted;
        }

        /// <summary>
        /// Public static, so they are shared by all instances; the half and full desktop handlers
        /// set them.
        /// </summary>
        public static bool isDesktopHide;
        public static bool isHalfOrAllDesktop;
        public static bool isDesktopHideEntrace;
        WinShowMessageTip winShowMessageTip;

        private void WinDesktop_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //重置样式与是否启用隐藏桌面背景按钮
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_ONE || ScreenModeHelper.GetScreen() == EScreenType.ID_FIRST)
                {
                    desktopHide.Visibility = Visibility.Hidden;
                }
                if (ScreenModeHelper.GetScreen() == EScreenType.ID_BOTH)
                {
                    desktopHide.Visibility = Visibility.Visible;
                }
            }
            catch (Exception exp)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(exp.ToString(), exp, "", "", "");
            }
        }

        /// <summary>
        /// Sets isHalfOrAllDesktop true, then shows the full-desktop button and btn_Change in place
        /// of the half-desktop button.
        /// </summary>
        private void btn_HalfDesktop(object sender, RoutedEventArgs e)
        {
            // A running BrilaTo is sent a close command by starting it with arguments.
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                ProcessHelper.Instance.Start(BribeRex.StartupManager.AppConfig.BrilaTo, BribeRex.StartupManager.AppConfig.Unique + " close false");
            }

            // 如果不是在同一个屏幕，需要回收ScreenPaintWindow中的UCToolbarBoard控件到MainWindow
            if (ScreenHelper.Instance.WinBaseSecondary != null)
            {
                // Runs only when a secondary base window exists.
                ServiceRegistry.WinBase.FromWin.HideEasyBoard();
            }

            isHalfOrAllDesktop = true;
            isDesktopHide = true;
            btnAllDesktop.Visibility = Visibility.Visible;
            btnHalfDesktop.Visibility = Visibility.Collapsed;
            btn_Change.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mirrors btn_HalfDesktop but sets isHalfOrAllDesktop false, shows the half-desktop button
        /// and hides btn_Change.
        /// </summary>
        private void btn_AllDesktop(object sender, RoutedEventArgs e)
        {
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                ProcessHelper.Instance.Start(BribeRex.StartupManager.AppConfig.BrilaTo, BribeRex.StartupManager.AppConfig.Unique + " close false");
            }
            // 如果不是在同一个屏幕，需要回收ScreenPaintWindow中的UCToolbarBoard控件到MainWindow
            if (ScreenHelper.Instance.WinBaseSecondary != null)
            {
                ServiceRegistry.WinBase.FromWin.HideEasyBoard();
            }

            isHalfOrAllDesktop = false;
            isDesktopHide = true;
            btnAllDesktop.Visibility = Visibility.Collapsed;
            btnHalfDesktop.Visibility = Visibility.Visible;
            btn_Change.Visibility = Visibility.Hidden;
        }

        #endregion


    }
}
