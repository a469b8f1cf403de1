/*
 * Runs the teaching window that shows the selected page, and keeps a second copy of the document,
 * the minor window, in step with it when the screen mode (ScreenModeHelper.GetScreen) is 2, the
 * value ModeExtend sets. A page selection in plDisplayPage moves the page's top-most tools into
 * plTopMostTools and hands the following page to the minor window. The screen-mode and easy-board
 * methods place the main, minor and easy-board windows on the main or secondary working area. They
 * choose the area by comparing this window's Left with the main area's Left and use short
 * TimeHelper delays between steps. Static flags on UcTeachingMenu and UcDesktopToolBar,
 * StartupManager.Instance.Mode and the ScreenHelper and ServiceRegistry singletons carry state
 * shared with the rest of the program.
 */
using Microsoft.Practices.Prism.Commands;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.UI.MainWindows;
using BribeRex.UserControls.PageList;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.UserControls.ToolBar;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Pages;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WebBrowser.UI;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// WinTeaching.xaml 的交互逻辑
    /// </summary>
    public partial class WinTeaching : WinBase
    {
        /// <summary>
        /// Created on demand by ShowEasyBoard and set back to null by the Closed handler attached
        /// there, so null means no easy board exists yet or the last one was closed.
        /// </summary>
        public WinEasyBoard winEasyBoard;

        public bool IsExitToEntrance = false;

        #region 属性

        /// <summary>
        /// Typed view over the base class's MinorWin; the as-cast yields null when MinorWin is
        /// unset or holds another window type, which is why most callers use ?. on it.
        /// </summary>
        private WinTeachingMinor WinTeachingMinor
        {
            get { return MinorWin as WinTeachingMinor; }
            set { MinorWin = value; }
        }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// Failures anywhere in construction are caught and reported in a message box rather than
        /// thrown, so a partly built window can still be returned to the caller.
        /// </summary>
        public WinTeaching()
        {
            try
            {
                InitializeComponent();
                // Registry runs here before DocumentVM is assigned and again from Loaded; its own
                // null check on DocumentVM covers this early call.
                Registry();
                ServiceRegistry.SetDefaultBackground(AppStartupMode.AppletMode);
                DocumentVM = new DocumentVM();
                DataContext = DocumentVM;
                DesignerMode = new DesignerMode(SWOperationType.移动);
                InitEvent();
                // The Contains check keeps the window in ScreenHelper.WinBoards only once; the
                // Closing handler below takes it out again.
                if (!ScreenHelper.Instance.WinBoards.Contains(this))
                {
                    ScreenHelper.Instance.WinBoards.Add(this);
                }
                Closing += (ss, ee) =>
                {
                    ScreenHelper.Instance.WinBoards.Remove(this);
                };
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        #endregion 构造函数

        #region 事件

        /// <summary>
        /// The minor window is built only when the screen mode is not 0, and it is shown only when
        /// the mode is 2 (see OpenTeachingMinor).
        /// </summary>
        private void WinTeaching_Loaded(object sender, RoutedEventArgs e)
        {
            if (ScreenModeHelper.GetScreen() != 0)
            {
                this.WinTeachingMinor = new WinTeachingMinor
                {
                    FromWin = this
                };
                WinTeachingMinor.WinTeachingOwner = this;
                WinTeachingMinor.Owner = this;
                // Records the minor window's runtime type name on ScreenHelper; with no minor
                // window the ?. makes this null.
                ScreenHelper.Instance.MinorScreenTypeName = WinTeachingMinor?.GetType().ToString();
            }
            OpenTeachingMinor();
            // Hands ScreenHelper the delegate that moves a designer item between this window and
            // the minor window.
            ScreenHelper.Instance.ThrowMinorScreen = ThrowMinorScreen;
            Registry();

            try
            {
                PreviewMedia.NAudioPlayer.IsTip = true;
                this.DocumentVM.PageControllerVM.RefreshSelected();
            }
            catch (Exception ee)
            {
                ShowMessageBox.ShowError(ee.ToString(), ee, "", "", "");
            }
        }

        /// <summary>
        /// In mode 2 the minor window is shown and, after a 0.1 s delay, passed to
        /// ScreenHelper.MainChangeScreen; in any other mode it is hidden. Both branches do nothing
        /// when no minor window exists.
        /// </summary>
        public void OpenTeachingMinor()
        {
            if (ScreenModeHelper.GetScreen() == 2)
            {
                WinTeachingMinor?.Show();

                winTeachingMirror_Change();
            }
            else
            {
                WinTeachingMinor?.Hide();
            }
        }

        //交互式
        private void ThrowMinorScreen(UserControl paramDesignerItem)
        {
            // Hides the selection decorator before the item is taken off its page.
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
            // The minor window must exist for the first branch; the == true comparison turns a
            // null anywhere in the ?. chain into false, so an unmatched item falls through to the
            // second test.
            if (WinTeachingMinor != null && DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.SwPage?.LstSwElement?.Any(s => s.ID == (paramDesignerItem as DesignerItem).SwElement.ID) == true)
            {
                (paramDesignerItem as DesignerItem).IsSelected = false;
                DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.RemoveDesignerItem(paramDesignerItem as DesignerItem, false);
                (paramDesignerItem as DesignerItem).SwElement.DblX = (DocumentVM.PageControllerVM.SelectedPageVM.SwPage.DblWidth - (paramDesignerItem as DesignerItem).SwElement.DblWidth) / 2;
                WinTeachingMinor.DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.AddDesignerItem(paramDesignerItem as DesignerItem);
            }
            else if (WinTeachingMinor?.DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.SwPage?.LstSwElement?.Any(s => s.ID == (paramDesignerItem as DesignerItem).SwElement.ID) == true)
            {
                (paramDesignerItem as DesignerItem).IsSelected = false;
                WinTeachingMinor.DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.RemoveDesignerItem(paramDesignerItem as DesignerItem, false);
                (paramDesignerItem as DesignerItem).SwElement.DblX = (DocumentVM.PageControllerVM.SelectedPageVM.SwPage.DblWidth - (paramDesignerItem as DesignerItem).SwElement.DblWidth) / 2;
                DocumentVM?.PageControllerVM?.SelectedPageVM?.PageContent?.AddDesignerItem(paramDesignerItem as DesignerItem);
            }
        }

        /// <summary>
        /// Re-applies the desktop-mode state each time the window gains focus and then sets
        /// StartupManager.Instance.Mode from UcTeachingMenu.isHide.
        /// </summary>
        private void WinTeaching_Activated(object sender, EventArgs e)
        {
            if (StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop)
            {
                if (UcDesktopToolBar.isDesktopHide == false)
                {
                    // The button change and the desktop window hide are posted back to the UI
                    // thread through the Dispatcher from a worker task, so they run after this
                    // handler rather than inside it.
                    Task task = new Task(() =>
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucTeachingMenu.btnDesktop.IsEnabled = true;
                            App.DesktopWindow?.Hide();
                        });
                    });
                    task.Start();
                    ServiceRegistry.WinBase.DesktopShowTeachingCopyAndExtende();
                }
                else
                {
                    ServiceRegistry.WinBase.DesktopHideTeachingCopyAndExtende();
                }
            }
            // This runs synchronously, before the dispatched work queued above.
            if (StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop)
            {
                ucTeachingMenu.btnDesktop.IsEnabled = false;
            }
            // isHide false switches to AppletMode, true to ModifyDesktop; this overwrites the mode
            // that the branches above tested.
            if (UcTeachingMenu.isHide == false)
            {
                StartupManager.Instance.Mode = AppStartupMode.AppletMode;
            }
            else
            {
                StartupManager.Instance.Mode = AppStartupMode.ModifyDesktop;
            }
        }

        /// <summary>
        /// Delays the hand-off of the minor window to ScreenHelper.MainChangeScreen by 0.1 s.
        /// </summary>
        private void winTeachingMirror_Change()
        {
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1),
            () =>
            {
                ScreenHelper.Instance.MainChangeScreen(WinTeachingMinor);
            });
        }

        /// <summary>
        /// Runs on every page change in plDisplayPage: adjusts the pen colour, moves the page tool
        /// event handlers from the old page to the new one, writes the old page back into the page
        /// list and shows the following page in the minor window.
        /// </summary>
        private void PlDisplayPage_CustomSelectionChanged(DesignerPage oldPage, DesignerPage newPage)
        {
            try
            {
                // Any geometry circle being drawn is ended before the page changes.
                ServiceRegistry.DesignerMode.CheckToEndDrawGeometryCircle();
                // 改变画笔颜色
                var penColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(newPage.SwPage, true);
                // A null colour from GetPenColorByPageBackground leaves the current pen colour
                // unchanged.
                if (penColor != null)
                {
                    ServiceRegistry.DocumentVM.ToolBarVM.PenColor = penColor.Value;
                }

                // oldPage is null on the first selection, so there are no handlers to detach and
                // no tools to release.
                if (oldPage != null)
                {
                    oldPage.AddToolsEvent -= CurrentPage_AddToolsEvent;
                    oldPage.RemoveToolsEvent -= CurrentPage_RemoveToolsEvent;
                    ReleaseTopMostTools();
                }
                // Handlers are attached before AddToolsToWindow so the tools that call raises
                // arrive in plTopMostTools.
                newPage.AddToolsEvent += CurrentPage_AddToolsEvent;
                newPage.RemoveToolsEvent += CurrentPage_RemoveToolsEvent;
                newPage.AddToolsToWindow();
                // Any selector view open in the minor window is closed when the page changes.
                WinTeachingMinor?.SelectorView?.Close();

                PageVM pageVM;
                if (oldPage != null)
                {
                    // Finds the page entry by Guid and stores the edited old page in it, carrying
                    // over the entry's IntPageNumber so the page keeps its place in the list.
                    pageVM = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(s => s.SwPage.Guid == oldPage.SwPage.Guid);
                    if (pageVM != null)
                    {
                        oldPage.SwPage.IntPageNumber = pageVM.SwPage.IntPageNumber;
                        pageVM.SwPage = oldPage.SwPage;
                    }
                }

                if (newPage != null)
                {
                    // The minor window shows the page whose number is one higher: selecting page 3
                    // gives it page 4; on the last page no entry matches and it is given null.
                    pageVM = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(s => s.SwPage.IntPageNumber == newPage.SwPage.IntPageNumber + 1);
                    if (pageVM != null)
                    {
                        WinTeachingMinor?.SetPageVM(pageVM);
                    }
                    else
                    {
                        WinTeachingMinor?.SetPageVM(null);
                    }
                }

                // Stops any audio the old page's poetry items were playing, after the swap above.
                if (oldPage != null)
                    PoetryItem.StopAudio(oldPage);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Empties and collapses the top-most tool panel; run when a page is left.
        /// </summary>
        private void ReleaseTopMostTools()
        {
            plTopMostTools.Children.Clear();
            plTopMostTools.Visibility = Visibility.Collapsed;
        }

        private void ActiveTopMostTools()
        {
            plTopMostTools.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the panel and adds the element once; the Contains check prevents a second add of
        /// the same element from a repeated event.
        /// </summary>
        private void CurrentPage_AddToolsEvent(object sender, UIElement uiElement)
        {
            ActiveTopMostTools();
            if (!plTopMostTools.Children.Contains(uiElement))
            {
                plTopMostTools.Children.Add(uiElement);
            }
        }

        /// <summary>
        /// Removes only the element; the panel stays visible even when it becomes empty.
        /// </summary>
        private void CurrentPage_RemoveToolsEvent(object sender, UIElement uiElement)
        {
            plTopMostTools.Children.Remove(uiElement);
        }

        #endregion 事件

        #region 方法

        /// <summary>
        /// 复制模式
        /// </summary>
        public override void ModeCopy()
        {
            // A running BrilaTo process is sent the close command before the mode changes.
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
            }
            if (ScreenHelper.Instance.WinBaseSecondary != null)
            {
                ScreenHelper.Instance.WinBaseSecondary.Hide();
            }
            // With BrasatorRecorder running, the switch is refused; the BrilaTo close and the
            // secondary window hide above have already happened by then.
            if (ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                ShowMessageBox.Show("启动录播工具后，不支持转换模式");
                return;
            }

            WinTeachingMinor?.Hide();

            // Mode 1 is the copy mode; other code in this window reads it back through
            // ScreenModeHelper.GetScreen.
            ScreenModeHelper.SetScreenMode(1);

            ShowInTaskbar = true;
        }

        /// <summary>
        /// 隐藏切换与复制按钮，显示扩展按钮
        /// </summary>
        public void HideExtendAndCopy()
        {
            UcSwitchScreen.btn_Change.Visibility = Visibility.Collapsed;
            UcSwitchScreen.btn_Copy.Visibility = Visibility.Collapsed;
            UcSwitchScreen.btn_Extend.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 扩展模式
        /// </summary>
        public override void ModeExtend()
        {
            // The same BrasatorRecorder check as ModeCopy refuses the switch, here before any
            // window is changed.
            if (ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                ShowMessageBox.Show("启动录播工具后，不支持转换模式");
                return;
            }

            ScreenModeHelper.SetScreenMode(2);
            ShowInTaskbar = false;

            #region 主窗口最大化显示

            // Sizes this window to the full bounds of the monitor that holds its handle, using the
            // Windows Forms Screen lookup.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.FromHandle(handle);
            Left = currentScreen.Bounds.Left;
            Top = currentScreen.Bounds.Top;
            Width = currentScreen.Bounds.Width;
            Height = currentScreen.Bounds.Height;

            #endregion 主窗口最大化显示

            #region 拓屏扩展显示

            // With no minor window the method ends here, after the main window is resized.
            if (WinTeachingMinor == null)
            {
                return;
            }
            WinTeachingMinor.Show();
            // The minor window is set to Normal with manual placement so its Top, Left, Width and
            // Height can be set; it is maximized only after it has been moved to the secondary
            // area.
            WinTeachingMinor.WindowStartupLocation = WindowStartupLocation.Manual;
            WinTeachingMinor.WindowState = WindowState.Normal;

            WinTeachingMinor.WindowStyle = WindowStyle.SingleBorderWindow;

            // After 0.2 s the minor window is given the secondary working area, and 0.1 s later it
            // is maximized there, so it maximizes on that monitor.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
            {
                WinTeachingMinor.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                WinTeachingMinor.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                WinTeachingMinor.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                WinTeachingMinor.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                {
                    WinTeachingMinor.WindowState = WindowState.Maximized;
                });
            });

            #endregion 拓屏扩展显示
        }

        /// <summary>
        /// Shows the page list, menu and toolbars on the minor window and collapses the same
        /// controls here; it reads WinTeachingMinor with no null check, so callers need a minor
        /// window to exist.
        /// </summary>
        public void BottomToolChange()
        {
            WinTeachingMinor.ucPagelistContainer.Visibility = Visibility.Visible;
            WinTeachingMinor.ucTeachingMenu.Visibility = Visibility.Visible;
            WinTeachingMinor.canBottomToolBar.Visibility = Visibility.Visible;
            WinTeachingMinor.UcSwitchScreen.Visibility = Visibility.Visible;
            WinTeachingMinor.ucBottomToolBar.Visibility = Visibility.Visible;

           ucPagelistContainer.Visibility = Visibility.Collapsed;
            ucTeachingMenu.Visibility = Visibility.Collapsed;
            canBottomToolBar.Visibility = Visibility.Collapsed;
            UcSwitchScreen.Visibility = Visibility.Collapsed;
           ucBottomToolBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The reverse of BottomToolChange: the toolbars return to this window and are collapsed on
        /// the minor window. It likewise needs a minor window.
        /// </summary>
        public void BottomToolChangeMain()
        {
            WinTeachingMinor.ucPagelistContainer.Visibility = Visibility.Collapsed;
            WinTeachingMinor.ucTeachingMenu.Visibility = Visibility.Collapsed;
            WinTeachingMinor.canBottomToolBar.Visibility = Visibility.Collapsed;
            WinTeachingMinor.UcSwitchScreen.Visibility = Visibility.Collapsed;
            WinTeachingMinor.ucBottomToolBar.Visibility = Visibility.Collapsed;
            
            ucPagelistContainer.Visibility = Visibility.Visible;
            ucTeachingMenu.Visibility = Visibility.Visible;
            canBottomToolBar.Visibility = Visibility.Visible;
            UcSwitchScreen.Visibility = Visibility.Visible;
            ucBottomToolBar.Visibility = Visibility.Visible;
           
        }

        /// <summary>
        /// 切换至主屏
        /// </summary>
        public void ChangeMain()
        {
            // Closes any open capture window first, then swaps windows only when no easy board is
            // visible and BrilaTo is not running.
            DocumentVM.ToolBarVM.winCapture?.Close();
            if (winEasyBoard == null || winEasyBoard.Visibility == Visibility.Hidden)
            {
                if (!ProcessHelper.Instance.Check("BrilaTo"))
                {
                    // Screen side test used throughout this class: with Left = 0 and the main area
                    // at Left 0, 0 - 0 < 10 counts as the main screen; with Left = 1920 it counts
                    // as the other screen. A difference of exactly 10 matches neither branch in
                    // the methods that test < 10 and > 10 separately.
                    if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                    {
                        ScreenHelper.Instance.MainChangeScreen(ServiceRegistry.WinBase);
                        ScreenHelper.Instance.ScreenChangeMain(this.WinTeachingMinor);
                    }
                    else
                    {
                        // In this branch the minor window's move waits 0.2 s after WinBase's.
                        ScreenHelper.Instance.ScreenChangeMain(ServiceRegistry.WinBase);
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                        {
                            ScreenHelper.Instance.MainChangeScreen(this.WinTeachingMinor);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Only acts while BrilaTo is running: it closes that process, moves the windows for this
        /// window's side and, after a short delay, starts BrilaTo again with IsOff telling it which
        /// side was used.
        /// </summary>
        public void ChangeCamera()
        {
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    // IsOff is true when this window is on the main screen and false in the second
                    // block below; the value is baked into the restart arguments.
                    IsOff = true;
                    ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
                    // The 0.1 s restart callback is scheduled after the 0.5 s screen change, so
                    // the restart can run before WinBase is moved.
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                    {
                        ScreenHelper.Instance.MainChangeScreen(ServiceRegistry.WinBase);
                    });
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                    {


                        WinTeachingMinor?.Hide();
                        // The camera is restarted only when a path is configured. Its arguments
                        // are Unique, the quoted TalmeRen path and the quoted IsOff value.
                        if (StartupManager.AppConfig.BrilaTo != string.Empty)
                        {
                            StartupManager.AddApps("BrilaTo", "视频展台", StartupManager.AppConfig.BrilaTo, false);
                            ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" \"" + IsOff.ToString() + "\"");
                        }
                    });
                }
            }
            // The process is checked again, and this block runs only when this window is on the
            // other screen, so at most one of the two blocks does its work.
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                {
                    IsOff = false;
                    // Here the screen change waits 0.2 s while the close command goes out
                    // immediately, so the order differs from the block above.
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                    {
                        ScreenHelper.Instance.ScreenChangeMain(ServiceRegistry.WinBase);
                    });
                    ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                    {


                        WinTeachingMinor?.Hide();
                        if (StartupManager.AppConfig.BrilaTo != string.Empty)
                        {
                            StartupManager.AddApps("BrilaTo", "视频展台", StartupManager.AppConfig.BrilaTo, false);
                            ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" \"" + IsOff.ToString() + "\"");
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 切换至遮罩
        /// </summary>
        public override void ChangeEasyBoard()
        {
            // Closes popups and the child tool panel, runs ChangeMain and ChangeCamera, and then,
            // if an easy board is visible, swaps it with WinBase for this window's side.
            CloseAllPopup();
            ucBottomToolBar.WinChildToolPanel?.Close();
            ChangeMain();
            ChangeCamera();
            if (winEasyBoard != null && winEasyBoard.Visibility != Visibility.Hidden)
            {

                // On the main screen WinBase goes through MainChangeScreen and the easy board
                // through ScreenChangeMain; the return keeps the second block from running as
                // well.
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    ScreenHelper.Instance.MainChangeScreen(ServiceRegistry.WinBase);
                    ScreenHelper.Instance.ScreenChangeMain(winEasyBoard);
                    return;
                }
            }
            if (winEasyBoard != null && winEasyBoard.Visibility != Visibility.Hidden)
            {

                // On the other screen the two calls are reversed.
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                {
                    ScreenHelper.Instance.ScreenChangeMain(ServiceRegistry.WinBase);
                    ScreenHelper.Instance.MainChangeScreen(winEasyBoard);

                }
            }
        }

        /// <summary>
        /// Hides the easy board after 0.1 s; the ?. covers a board that was closed, and so set to
        /// null, in the meantime.
        /// </summary>
        public override void HideEasyBoard()
        {
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
            {


                winEasyBoard?.Hide();
            });
        }

        /// <summary>
        /// Collapses the copy and extend switch buttons while in desktop mode.
        /// </summary>
        public override void DesktopHideTeachingCopyAndExtende()
        {
            UcSwitchScreen.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The switch buttons come back only when SmallToolsAgent reports that this window does not
        /// contain small tools.
        /// </summary>
        public override void DesktopShowTeachingCopyAndExtende()
        {
            if (SmallToolsAgent.Instance.IsContainsSmallTools(this) == false)
            {
                UcSwitchScreen.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs only in mode 2, in ModifyDesktop, with a secondary window registered and a visible
        /// easy board. The easy board becomes ScreenHelper's secondary window and is placed on the
        /// area opposite this window.
        /// </summary>
        public override void DesktopChangeEasyBoard()
        {

            DocumentVM.ToolBarVM.winCapture?.Close();
            ucBottomToolBar.WinChildToolPanel?.Close();
            if (ScreenModeHelper.GetScreen() == 2 && StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop && ScreenHelper.Instance.WinBaseSecondary != null && winEasyBoard?.Visibility == Visibility.Visible)
            {
                // This window on the other screen puts the easy board on the main working area.
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                {
                    ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                    ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                    ScreenHelper.Instance.WinBaseSecondary.Show();
                    ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                    ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                    ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                    ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                    ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingMainArea().Height;
           
                }
                else if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                    ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                    ScreenHelper.Instance.WinBaseSecondary.Show();
                    ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                    ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                    ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                    ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                    ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                
                }
            }
        }

        /// <summary>
        /// All of the work runs 0.3 s after the call, inside the delayed callback, and any
        /// exception is reported in a message box instead of escaping the timer.
        /// </summary>
        public override void ShowEasyBoard()
        {
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.3), () =>
            {
                try
                {
                    if (TalmeRen.Utilities.ProcessHelper.Instance.Check("BrilaTo"))
                    {
                        TalmeRen.Utilities.ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
                    }
                    CloseAllPopup();

                    // Reuses the existing board; a new one is made only on first use or after the
                    // Closed handler below cleared the field.
                    if (winEasyBoard == null)
                    {
                        winEasyBoard = new WinEasyBoard();
                    }

                    // In modes 0 and 1 the board covers the main working area and is maximized 0.2
                    // s later.
                    if (ScreenModeHelper.GetScreen() == 1 || ScreenModeHelper.GetScreen() == 0)
                    {
                        ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                        ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                        ScreenHelper.Instance.WinBaseSecondary.Show();
                        ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                        ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                        ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                        ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                        ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingMainArea().Height;
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                        {
                            ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Maximized;
                        });
                    }

                    if (ScreenModeHelper.GetScreen() == 2)
                    {
                        // In ModifyDesktop the board goes on the same side as this window;
                        // otherwise (below) it goes on the opposite side.
                        if (StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop)
                        {
                            if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                            {
                                ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                                ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                                ScreenHelper.Instance.WinBaseSecondary.Show();
                                ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                                ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                                ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                                ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                                ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingMainArea().Height;
                            }
                            else if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                            {
                                ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                                ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                                ScreenHelper.Instance.WinBaseSecondary.Show();
                                ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                                ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                                ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                                ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                                ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                            }
                        }
                        else
                        {

                            if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                            {
                                ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                                ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                                ScreenHelper.Instance.WinBaseSecondary.Show();
                                ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                                ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                                ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                                ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                                ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                            }
                            else if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                            {
                                ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                                ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                                ScreenHelper.Instance.WinBaseSecondary.Show();
                                ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                                ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                                ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                                ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                                ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingMainArea().Height;
                            }
                        }

                        // The board is maximized straight away and again after 0.2 s, and the
                        // minor window is hidden while the board is up in mode 2.
                        ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Maximized;
                        this.WinTeachingMinor?.Hide();
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                        {
                            ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Maximized;
                        });
                    }

                    winEasyBoard.IsTools = true;
                    winEasyBoard.IsOff = true;

                    winEasyBoard.FromWin = this;
                    winEasyBoard.Owner = this;

                    // Reacts to the board being hidden: with BrilaTo running the minor window is
                    // hidden; otherwise, outside ModifyDesktop and with the teaching menu not
                    // hidden, the minor window is shown again after 0.2 s.
                    winEasyBoard.IsVisibleChanged += (sender, e) =>
                    {
                        if (e.NewValue as Visibility? != Visibility.Visible && !(bool)e.NewValue)
                        {
                            if (TalmeRen.Utilities.ProcessHelper.Instance.Check("BrilaTo")) { HideMinorTeaching(); } else if (StartupManager.Instance.Mode != AppStartupMode.ModifyDesktop)
                            {
                                if (UcTeachingMenu.isHide == false)
                                {
                                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                                    {
                                        ShowMinorTeaching();
                                    });
                                }

                            }
                        }
                    };

                    // Clearing the field lets the next ShowEasyBoard create a fresh board instead
                    // of reusing a closed one.
                    winEasyBoard.Closed += (sender, e) =>
                    {
                        winEasyBoard = null;
                    };

                    // The board registers its own elements once it is placed and its owner is set.
                    winEasyBoard.Registry();
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                }
            });
        }

        /// <summary>
        /// Returns this window itself to callers that work through the WinBase base type.
        /// </summary>
        public override WinBase GetWinTeaching()
        {
            return this;
        }

        /// <summary>
        /// Hooks up load, activation, page selection and closing, and binds Escape with no
        /// modifiers to App.BackToPrepare.
        /// </summary>
        private void InitEvent()
        {
            Loaded += WinTeaching_Loaded;
            Activated += WinTeaching_Activated;
            HiddenControl = HiddenControlExecuted;
            // plDisplayPage's own events must be set up before CustomSelectionChanged is
            // subscribed.
            plDisplayPage.InitEvent();
            plDisplayPage.CustomSelectionChanged += PlDisplayPage_CustomSelectionChanged;
            // On closing, audio is stopped on this window's current page and on the minor window's
            // selected page before the easy board, desktop mode and minor window are closed.
            Closing += (s, e) =>
            {
                PoetryItem.StopAudio(ServiceRegistry.Get<ElementManager>().Get<DesignerPage>());

                if (this.WinTeachingMinor != null)
                    PoetryItem.StopAudio(this.WinTeachingMinor.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);

                winEasyBoard?.Close();
                HideDesktop();
                WinTeachingMinor?.Close();
            };
            InputBindings.Add(new KeyBinding(new DelegateCommand(App.BackToPrepare), Key.Escape, ModifierKeys.None));
        }

        /// <summary>
        /// In ModifyDesktop, an easy board sitting on the main screen is moved to the secondary
        /// working area; this test uses the board's own Left, not this window's.
        /// </summary>
        public void EasyBoardLocationDesktop()
        {
            if (winEasyBoard != null && StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop)
            {
                if (Math.Abs(winEasyBoard.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                    ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                    ScreenHelper.Instance.WinBaseSecondary.Show();
                    ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                    ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                    ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                    ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                    ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                }
            }
        }

        /// <summary>
        /// boolHiden true collapses the toolbars and slides the menu and page control down out of
        /// view; false brings them back, gated by the magnifier and X-ray window references.
        /// </summary>
        private void HiddenControlExecuted(bool boolHiden)
        {
            if (boolHiden)
            {
                ucPagelistContainer.HidePageContainer();
                canBottomToolBar.Visibility = Visibility.Collapsed;
                UcSwitchScreen.Visibility = Visibility.Collapsed;
           
                // Animates the shared offset from 0 to the menu's height plus its top margin: a
                // 60-high menu with a top margin of 10 moves down by 70.
                HideAnimation(null, 0, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
            }
            else
            {
                WinBase winBase = null;
                // TryGetTarget short-circuits: if the magnifier reference resolves, the X-ray one
                // is not checked. When a window is found, the controls return only if it is this
                // window.
                if ((DataContext as DocumentVM).ToolBarVM.WindowSenderForMagnifier.TryGetTarget(out winBase) || (DataContext as DocumentVM).ToolBarVM.WindowSenderForXRayed.TryGetTarget(out winBase))
                {
                    if (winBase == this)
                    {
                        canBottomToolBar.Visibility = Visibility.Visible;
                        int windowsStatus = ScreenHelper.Instance.GetWindowsStatus();
                        // The switch buttons come back only when all three status bits are set:
                        // double screen, expanded mode and no desktop.
                        if ((windowsStatus & (int)ScreenHelper.WindowsStatus.IsDoubleScreen) > 0 && (windowsStatus & (int)ScreenHelper.WindowsStatus.ScreenModeExpanded) > 0 && (windowsStatus & (int)ScreenHelper.WindowsStatus.IsNoDesktop) > 0)
                        {
                            UcSwitchScreen.Visibility = Visibility.Visible;
                        }
                        // Reverses the hide: starts 70 below in the example above and animates
                        // back to 0.
                        HideAnimation(null, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, 0, ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
                    }
                }
                else
                {
                    canBottomToolBar.Visibility = Visibility.Visible;
                    UcSwitchScreen.Visibility = Visibility.Visible;
                   
                    HideAnimation(null, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, 0, ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
                }
            }
        }

        /// <summary>
        /// All non-null elements share one TranslateTransform, so a single 0.4 s animation moves
        /// them together. X is used when given, otherwise Y, which must then be non-null; the given
        /// value is the start and To is the end.
        /// </summary>
        private void HideAnimation(double? X, double? Y, double To, params UIElement[] ArrayElement)
        {
            if (ArrayElement != null)
            {
                TranslateTransform transform = new TranslateTransform();
                Duration duration = new Duration(TimeSpan.FromSeconds(0.4));
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                for (int i = 0; i < ArrayElement.Length; i++)
                {
                    if (ArrayElement[i] != null)
                    {
                        ArrayElement[i].RenderTransform = transform;
                    }
                }
                doubleAnimation.To = To;
                doubleAnimation.Duration = duration;

                if (X != null)
                {
                    transform.X = X.Value;
                    transform.BeginAnimation(TranslateTransform.XProperty, doubleAnimation);
                }
                else
                {
                    transform.Y = Y.Value;
                    transform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
                }
            }
        }

        /// <summary>
        /// In mode 2 the minor window goes to the area opposite this window: the secondary area
        /// when this window is on the main screen, the main area otherwise. It uses the same
        /// Normal, 0.2 s placement and 0.1 s maximize sequence as ModeExtend.
        /// </summary>
        public override void ShowMinorTeaching()
        {
            base.ShowMinorTeaching();
            if (ScreenModeHelper.GetScreen() == 2 && WinTeachingMinor != null)
            {
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    WinTeachingMinor?.Show();
                    WinTeachingMinor.WindowStartupLocation = WindowStartupLocation.Manual;
                    WinTeachingMinor.WindowState = WindowState.Normal;
                    WinTeachingMinor.WindowStyle = WindowStyle.SingleBorderWindow;

                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                    {
                        WinTeachingMinor.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                        WinTeachingMinor.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                        WinTeachingMinor.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                        WinTeachingMinor.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                        {
                            WinTeachingMinor.WindowState = WindowState.Maximized;
                        });
                    });
                }
                else if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left > 10)
                {
                    WinTeachingMinor?.Show();
                    WinTeachingMinor.WindowStartupLocation = WindowStartupLocation.Manual;
                    WinTeachingMinor.WindowState = WindowState.Normal;
                    WinTeachingMinor.WindowStyle = WindowStyle.SingleBorderWindow;

                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                    {
                        WinTeachingMinor.Top = ScreenHelper.Instance.WorkingMainArea().Top;
                        WinTeachingMinor.Left = ScreenHelper.Instance.WorkingMainArea().Left;
                        WinTeachingMinor.Width = ScreenHelper.Instance.WorkingMainArea().Width;
                        WinTeachingMinor.Height = ScreenHelper.Instance.WorkingMainArea().Height;
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                        {
                            WinTeachingMinor.WindowState = WindowState.Maximized;
                        });
                    });
                }
            }
        }

        /// <summary>
        /// The base class runs first, then the minor window is hidden if it exists.
        /// </summary>
        public override void HideMinorTeaching()
        {
            base.HideMinorTeaching();
            WinTeachingMinor?.Hide();
        }

        /// <summary>
        /// Shows the page after the selected one in the minor window, or null on the last page, by
        /// the same number + 1 rule as the selection handler; a null SelectedPageVM would throw
        /// here.
        /// </summary>
        public override void MinorDisplaySelectedNextPage()
        {
            var pageVM = DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(s => s.SwPage.IntPageNumber == DocumentVM.PageControllerVM.SelectedPageVM.SwPage.IntPageNumber + 1);
            if (pageVM != null)
            {
                WinTeachingMinor?.SetPageVM(pageVM);
            }
            else
            {
                WinTeachingMinor?.SetPageVM(null);
            }
        }

        /// <summary>
        /// After opening the comment view, an event is recorded with the current user's phone,
        /// grade and subject names; with no user info these are passed as null.
        /// </summary>
        public override void OpenComment()
        {
            App.OpenComment();

            CentralizedControlHelper.AddEnd(OperationInteractiveType.打开私信, CloudCenter.Instance.SwUserInfo?.StrPhone,
                CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        public override void OpenGroupComment()
        {
            App.OpenGroupComment();
        }

        /// <summary>
        /// Replaces the page list with lstPageVM in order; a null lstPageVM throws at ForEach.
        /// </summary>
        public override void InitAllData(List<PageVM> lstPageVM)
        {
            base.InitAllData(lstPageVM);
            DocumentVM.PageControllerVM.LstPageVM?.Clear();
            lstPageVM.ForEach(p =>
            {
                DocumentVM.PageControllerVM.LstPageVM.Add(p);
            });
        }

        /// <summary>
        /// Leaves the page list empty after the base class runs; pages are then added one at a time
        /// through AddInitPage.
        /// </summary>
        public override void InitPage()
        {
            base.InitPage();
            DocumentVM.PageControllerVM.LstPageVM?.Clear();
        }

        public override void AddInitPage(PageVM page)
        {
            base.AddInitPage(page);
            DocumentVM.PageControllerVM.LstPageVM.Add(page);
        }

        /// <summary>
        /// Adds a new page built from the image with a fixed 1920 by 1080 size.
        /// </summary>
        public override void AddPageByImage(string strImagePath)
        {
            DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920, 1080), false);
        }

        public override void SelectPage(int pageNumber)
        {
            DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        /// <summary>
        /// Closes the bottom toolbar and menu popups and turns off the eraser settings and more
        /// views.
        /// </summary>
        public override void CloseAllPopup()
        {
            ucBottomToolBar.CloseAllPopup();
            ucTeachingMenu.CloseMenuPopup();
            DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
            DocumentVM.ToolBarVM.IsShowMoreView = false;
        }

        /// <summary>
        /// Registers this window's panels and controls with the ElementManager, and when a page is
        /// selected sets its content as current and records this window's root grid and page
        /// content in SmallToolsAgent.
        /// </summary>
        public override void Registry()
        {
            base.Registry();
            ServiceRegistry.Get<ElementManager>().Add(plRoot);
            ServiceRegistry.Get<ElementManager>().Add(ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(plExtend);
            ServiceRegistry.Get<ElementManager>().Add(InkPanel);
            ServiceRegistry.Get<ElementManager>().Add(ucScratchPaper);
            ServiceRegistry.Get<ElementManager>().Add(ucBottomToolBar);
            ServiceRegistry.Get<ElementManager>().Add(ucTeachingMenu);
            ServiceRegistry.Get<ElementManager>().Add(plThirdExtend);
            ServiceRegistry.Get<ElementManager>().Add(plPageTopExtend);
            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Set(DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
                // Each dictionary entry for this window is removed before it is added, so repeated
                // calls (constructor, Loaded) replace the earlier entry.
                SmallToolsAgent.Instance.GridTeachingModeGridDic.Remove(this);
                SmallToolsAgent.Instance.GridTeachingModeGridDic.Add(this, plRoot);
                SmallToolsAgent.Instance.DesignerPageTeachingPageContentDic.Remove(this);
                SmallToolsAgent.Instance.DesignerPageTeachingPageContentDic.Add(this, DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }
        }

        /// <summary>
        /// Opens the homework compare window when FlashPlayerRegistryHelper reports the player
        /// installed; otherwise it asks, runs the install and opens the window only if a second
        /// check succeeds.
        /// </summary>
        public override void ShowHomework()
        {
            if (TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.IsInstalled().Item1)
            {
                ShowWndHomeworkCompare();
                return;
            }
            if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.OKAndCancel) == ExMessageBoxResult.OK)
            {
                TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        if (TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.IsInstalled().Item1)
                        {
                            // The install callback hops onto this window's Dispatcher before any
                            // window or message box is shown.
                            Dispatcher.Invoke(() =>
                            {
                                ShowWndHomeworkCompare();
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() => ShowMessageBox.Show("安装失败，请重试！"));
                        }
                    });
            }
        }

        /// <summary>
        /// Opens at most one homework compare window: the scan stops at the first open window of
        /// that type, and a new one is created only when none was found.
        /// </summary>
        private void ShowWndHomeworkCompare()
        {

            var isOpen = false;
            foreach (var window in System.Windows.Application.Current.Windows)
            {
                isOpen = typeof(WebBrowser.UI.HomeworkCompare.WndHomeworkCompare).IsAssignableFrom(window.GetType());
                if (isOpen)
                {
                    break;
                }
            }
            if (isOpen == false)
            {
                var wndHomeworkCompare = new WebBrowser.UI.HomeworkCompare.WndHomeworkCompare(CloudCenter.Instance.GetHomeworkCompareUrl(), ServiceRegistry.WinBase)
                {
                    ShowInTaskbar = false
                };
                // The new window's import and download events are routed to the shared ToolBarVM
                // handlers.
                wndHomeworkCompare.ImportFiles += ServiceRegistry.DocumentVM.ToolBarVM.HomeworkCompare;
                wndHomeworkCompare.StartDownload += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_StartDownload;
                wndHomeworkCompare.DownloadError += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_ErrorEnd;
                wndHomeworkCompare.Show();

                CentralizedControlHelper.AddEnd(OperationInteractiveType.打开作业比较, CloudCenter.Instance.SwUserInfo?.StrPhone,
                    CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }
        }

        /// <summary>
        /// Same install check and prompt as ShowHomework, ending in the resource centre window for
        /// this teaching window.
        /// </summary>
        public override void ShowResourceCenter()
        {
            if (TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.IsInstalled().Item1)
            {
                ShowWndResourceCenter(this);
                return;
            }
            if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.OKAndCancel) == ExMessageBoxResult.OK)
            {
                TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        if (TalmeRen.Utilities.FlashPlayerRegistryHelper.Instance.IsInstalled().Item1)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ShowWndResourceCenter(this);
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() => ShowMessageBox.Show("安装失败，请重试！"));
                        }
                    });
            }
        }

        /// <summary>
        /// Opens the resource centre for the referenced window only while it is still alive.
        /// </summary>
        private static void ShowWndResourceCenter(WeakReference w)
        {
            if (w.Target != null)
            {
                ShowWndResourceCenter((WinTeaching)w.Target);
            }
        }

        /// <summary>
        /// Like ShowWndHomeworkCompare, it opens the resource centre only when no window of that
        /// type is open yet, and wires its download and poetry events to ToolBarVM.
        /// </summary>
        private static void ShowWndResourceCenter(WinTeaching winTeaching)
        {
            var isOpen = false;
            foreach (var window in System.Windows.Application.Current.Windows)
            {
                isOpen = typeof(WebBrowser.UI.ResourceCenter.WndResourceCenter).IsAssignableFrom(window.GetType());
                if (isOpen)
                {
                    break;
                }
            }
            if (isOpen == false)
            {
                var wndResource = new WebBrowser.UI.ResourceCenter.WndResourceCenter(CloudCenter.Instance.GetResourceCenterUrl(), winTeaching)
                {
                    ShowInTaskbar = false
                };

                wndResource.DownloadStreamAndInsertEvent += ServiceRegistry.DocumentVM.ToolBarVM.ResourceCenterDownloadStreamAndInsert;
                wndResource.DownloadFileAndInsertEvent += ServiceRegistry.DocumentVM.ToolBarVM.ResourceCenterDownloadFileAndInsert;
                wndResource.PoetryIDRecivedEvent += ServiceRegistry.DocumentVM.ToolBarVM.ResourceCenterPoetryInsert;

                // Any exception from Show is caught and dropped, so a failed open ends silently.
                try
                {
                    wndResource.Show();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shows the tip 15 units from the top across this window's full ActualWidth.
        /// </summary>
        public override void ShowTipMsg(string tip, bool isAutoClose = true, int autoCloseInterval = 5)
        {
            int top = 15;
            ShowTip(tip, ActualWidth, top, isAutoClose, autoCloseInterval, 12);
        }

        public override void ShowDesktop()
        {
            base.ShowDesktop();
            App.ShowDesktopMode();
        }

        /// <summary>
        /// Resets both static hide flags, shows the switch buttons through WinBase and, in
        /// ModifyDesktop, hides the desktop window on the UI thread by way of a task.
        /// </summary>
        public override void HideDesktop()
        {
            UcDesktopToolBar.isDesktopHide = false;
            UcTeachingMenu.isHide = false;
            ServiceRegistry.WinBase.DesktopShowTeachingCopyAndExtende();
            if (StartupManager.Instance.Mode == AppStartupMode.ModifyDesktop)
            {
                Task task = new Task(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        App.DesktopWindow?.Hide();
                    });
                });
                task.Start();
            }
        }

        public override void MinorClearScreen()
        {
            base.MinorClearScreen();
            this.WinTeachingMinor?.ClearScreen();
        }

        /// <summary>
        /// Forwards each move of this window to SmallToolsAgent's position-changed event.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            SmallToolsAgent.Instance.RaiseTeachingWindowPositionChangedEvent(this, e);
        }

        /// <summary>
        /// Maximized makes the window top-most, borderless and fixed-size; the change is made while
        /// it is collapsed and then it is shown again. Any other state restores a normal,
        /// resizable, bordered window.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (WindowState == WindowState.Maximized)
            {
                Visibility = Visibility.Collapsed;
                Topmost = true;
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                Visibility = Visibility.Visible;
            }
            else
            {
                Topmost = false;
                WindowStyle = WindowStyle.SingleBorderWindow;
                ResizeMode = ResizeMode.CanResize;
            }
        }

        #endregion 方法
    }
}
