/*
 * Runs the full-screen teaching window, built on WinBase. The constructor registers the window's
 * XAML parts with ElementManager, creates a DocumentVM that serves as the data context, and wires
 * up the window and page events. When the selected page changes, the window moves its tool
 * subscriptions from the old page to the new one and hosts that page's tools in plTopMostTools.
 * ShowEasyBoard minimizes this window in favour of a single WinEasyBoard, and restores and
 * re-registers this window when the board closes. The page-list overrides keep
 * PageControllerVM.LstPageVM in step with the base calls, and the remaining overrides open the
 * comment, homework-compare and resource-center windows.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.ReferenceLine;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.UI.MainWindows;
using BribeRex.UserControls.PageList;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.PreviewMedia;
using TalmeRen.UserControls.ToolBar;
using TalmeRen.Utilities;
using TalmeRen.WebBrowser.UI;
using TalmeRen.WebBrowser.UI.HomeworkCompare;
using TalmeRen.WebBrowser.UI.ResourceCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using TalmeRen.UI.MainWindows;
using System.Threading.Tasks;
using TalmeRen.FlashPlayer;
using BrasatorLog;
using System.Windows.Forms;
using TalmeRen.UI.MainWindows;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// WinTeachingMax.xaml 的交互逻辑
    /// </summary>
    public partial class WinTeachingMax : WinBase
    {
        /// <summary>
        /// Created on first use by ShowEasyBoard and set back to null by its own Closed handler, so
        /// the next call builds a new board.
        /// </summary>
        private WinEasyBoard winEasyBoard;
        public bool IsExitToEntrance = false;

        public WinTeachingMax()
        {
            // Construction errors are shown in an error box instead of being thrown to the caller.
            try
            {
                InitializeComponent();

                // Registry checks DocumentVM for null because this constructor assigns it only a
                // few lines later, so the selected page content is not set on this first pass.
                Registry();
                ServiceRegistry.SetDefaultBackground(AppStartupMode.Teaching);
                base.DocumentVM = new DocumentVM();
                // XAML bindings resolve against the same DocumentVM instance that base.DocumentVM
                // holds.
                this.DataContext = base.DocumentVM;
                base.DesignerMode = new DesignerMode(SWOperationType.HistoryStep);
                InitEvent();
                // Adds this window to ScreenHelper's list of board windows.
                ScreenHelper.Instance.WinBoards.Add(this);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void WinTeaching_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window covers the bounding rectangle of all screens together, not just the
                // primary screen.
                var rect = ScreenHelper.Instance.AllScreensSize();
                this.Left = rect.Left;
                this.Top = rect.Top;
                this.Width = rect.Width;
                this.Height = rect.Height;
                NAudioPlayer.IsTip = true;

                base.DocumentVM.PageControllerVM.RefreshSelected();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void WinTeaching_Activated(object sender, EventArgs e)
        {
            // The mode is read here before the assignment below, so this branch sees the mode that
            // was active before the window was activated.
            if (StartupManager.Instance.Mode == AppStartupMode.Preparing)
            {
                // The hide goes through a background task that calls back into the UI dispatcher,
                // so it runs on the UI thread but outside this Activated handler.
                new Task(() =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        App.DesktopWindow?.Hide();
                    });
                }).Start();
            }

            // Teaching mode is set every time the window is activated, whatever the previous mode
            // was.
            StartupManager.Instance.Mode = AppStartupMode.Teaching;
        }

        private void WinTeaching_Closed(object sender, EventArgs e)
        {
            // Closing the board fires its Closed handler, which clears winEasyBoard.
            winEasyBoard?.Close();
        }

        public override void ShowEasyBoard()
        {
            try
            {
                // Popups are closed first so none stay open over the minimized window.
                CloseAllPopup();
                if (winEasyBoard == null)
                {
                    winEasyBoard = new WinEasyBoard();
                    winEasyBoard.IsTools = true;
                    winEasyBoard.FromWin = this;
                    winEasyBoard.Owner = this;

                    // Restores and re-registers the original window only if it is not itself
                    // closing, and always drops the reference so the next call builds a fresh
                    // board.
                    winEasyBoard.Closed += (sender, e) =>
                    {
                        if (winEasyBoard.FromWin.IsClosing == false)
                        {
                            try
                            {
                                winEasyBoard.FromWin.Maximized();
                                winEasyBoard.FromWin.Registry();
                            }
                            catch (Exception ex)
                            {
                                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
                            }
                        }
                        winEasyBoard = null;
                    };
                }

                // The window is minimized before the board is shown, maximized and registered.
                Minimized(false);
                winEasyBoard.Show();
                winEasyBoard.Maximized();
                winEasyBoard.Registry();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void InitEvent()
        {
            this.Loaded += WinTeaching_Loaded;
            this.Activated += WinTeaching_Activated;
            this.Closed += WinTeaching_Closed;
            // Hands the base class a callback that hides or shows the teaching controls.
            HiddenControl = new Action<bool>(HiddenControlExecuted);
            this.plDisplayPage.InitEvent();
            this.plDisplayPage.CustomSelectionChanged += new UcDisplayPage.SelectedEventHandler(PlDisplayPage_CustomSelectionChanged);
            // Escape calls App.BackToPrepare from anywhere in this window.
            this.InputBindings.Add(new KeyBinding(new DelegateCommand(App.BackToPrepare), Key.Escape, ModifierKeys.None));
        }

        #region SelectedPageChanged
        private void PlDisplayPage_CustomSelectionChanged(DesignerPage oldPage, DesignerPage newPage)
        {
            try
            {
                // Finishes any circle drawing still in progress before the page changes.
                ServiceRegistry.DesignerMode.CheckToEndDrawGeometryCircle();

                // A null result leaves the current pen colour unchanged.
                var color = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(newPage.SwPage, true);
                if (color != null)
                {
                    ServiceRegistry.DocumentVM.ToolBarVM.PenColor = color.Value;
                }

                // oldPage is null on the first selection, so there is nothing to unsubscribe or
                // clear.
                if (oldPage != null)
                {
                    oldPage.AddToolsEvent -= CurrentPage_AddToolsEvent;
                    oldPage.RemoveToolsEvent -= CurrentPage_RemoveToolsEvent;
                    ReleaseTopMostTools();
                }
                // The handlers are attached before AddToolsToWindow runs, so any tools it adds
                // through AddToolsEvent land in plTopMostTools.
                newPage.AddToolsEvent += CurrentPage_AddToolsEvent;
                newPage.RemoveToolsEvent += CurrentPage_RemoveToolsEvent;
                newPage.AddToolsToWindow();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void ReleaseTopMostTools()
        {
            plTopMostTools.Children.Clear();
            this.plTopMostTools.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ActiveTopMostTools()
        {
            this.plTopMostTools.Visibility = System.Windows.Visibility.Visible;
        }

        private void CurrentPage_AddToolsEvent(object sender, UIElement uiElement)
        {
            ActiveTopMostTools();
            // WPF throws if an element that is already a child is added again, so a repeated add
            // of the same tool is ignored.
            if (!plTopMostTools.Children.Contains(uiElement))
                plTopMostTools.Children.Add(uiElement);
        }

        private void CurrentPage_RemoveToolsEvent(object sender, UIElement uiElement)
        {
            // The panel stays visible even after its last tool is removed; only
            // ReleaseTopMostTools collapses it.
            plTopMostTools.Children.Remove(uiElement);
        }
        #endregion

        private void HiddenControlExecuted(bool boolHiden)
        {
            // Hiding slides the menu and teaching control from Y 0 to the menu's height plus its
            // top margin; with ActualHeight 60 and Margin.Top 10 that is 0 to 70. Showing runs the
            // reverse, 70 to 0.
            if (boolHiden == true)
            {
                ucPagelistContainer.HidePageContainer();
                canBottomToolBar.Visibility = System.Windows.Visibility.Collapsed;
                HideAnimation(null, 0, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top,
                ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
            }
            else
            {
                // The show branch does not call anything on the page container; it only restores
                // the toolbar and reverses the slide.
                canBottomToolBar.Visibility = System.Windows.Visibility.Visible;
                HideAnimation(null, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, 0,
                ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
            }
        }

        /// <summary>
        /// All non-null elements share one new TranslateTransform, which replaces their existing
        /// RenderTransform, so they move together over 0.4 seconds.
        /// </summary>
        private void HideAnimation(double? X, double? Y, double To, params UIElement[] ArrayElement)
        {
            if (ArrayElement == null) return;
            TranslateTransform transform = new TranslateTransform();
            DoubleAnimation translate = new DoubleAnimation();
            Duration duration = new Duration(TimeSpan.FromSeconds(0.4));
            for (int i = 0; i < ArrayElement.Length; i++)
            {
                if (ArrayElement[i] != null)
                {
                    ArrayElement[i].RenderTransform = transform;
                }
            }
            translate.To = To;
            translate.Duration = duration;
            // If X is given, X is animated from X to To; otherwise Y is animated from Y to To, so
            // Y must then be non-null or the cast throws.
            if (X != null)
            {
                transform.X = (double)X;
                transform.BeginAnimation(TranslateTransform.XProperty, translate);
            }
            else
            {
                transform.Y = (double)Y;
                transform.BeginAnimation(TranslateTransform.YProperty, translate);
            }
        }

        public override void OpenComment()
        {
            // After the comment view opens, a usage record is sent with the user's phone, grades
            // and subjects, or nulls if no user info is loaded.
            App.OpenComment();
            //上传用户点击评论记录
            CentralizedControlHelper.AddEnd(OperationInteractiveType.PersonComment, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        public override void OpenGroupComment()
        {
            App.OpenGroupComment();
        }

        public override void InitAllData(List<PageVM> lstPageVM)
        {
            // The base call runs first, then the controller's list is cleared and refilled with
            // the given pages in their original order.
            base.InitAllData(lstPageVM);
            base.DocumentVM.PageControllerVM.LstPageVM?.Clear();
            lstPageVM.ForEach(p => base.DocumentVM.PageControllerVM.LstPageVM.Add(p));
        }

        public override void InitPage()
        {
            base.InitPage();

            // Pairs with AddInitPage, which appends pages one at a time to the list cleared here.
            base.DocumentVM.PageControllerVM.LstPageVM?.Clear();
        }
        public override void AddInitPage(PageVM page)
        {
            base.AddInitPage(page);

            base.DocumentVM.PageControllerVM.LstPageVM.Add(page);
        }
        public override void AddPageByImage(string strImagePath)
        {
            // Image pages are created at a fixed size of 1920 by 1080.
            base.DocumentVM.PageControllerVM.AddPageVM(
                new PageVM(strImagePath, 1920d, 1080d), false);
        }

        public override void SelectPage(int pageNumber)
        {
            // The number is passed straight on as an index.
            base.DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        public override void CloseAllPopup()
        {
            // Closes the popups of the toolbar and the menu, then hides the eraser-settings and
            // "more" views held in ToolBarVM.
            ucBottomToolBar.CloseAllPopup();
            ucTeachingMenu.CloseMenuPopup();

            base.DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
            base.DocumentVM.ToolBarVM.IsShowMoreView = false;
        }

        public override void Registry()
        {
            // This is called from the constructor and again whenever the easy board closes, so
            // every listed element is handed to ElementManager each time.
            base.Registry();
            ServiceRegistry.Get<ElementManager>().Add(this.plRoot);
            ServiceRegistry.Get<ElementManager>().Add(this.ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(this.SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(this.ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(this.plExtend);
            ServiceRegistry.Get<ElementManager>().Add(this.InkPanel);
            ServiceRegistry.Get<ElementManager>().Add(this.ucBottomToolBar);
            ServiceRegistry.Get<ElementManager>().Add(this.ucTeachingMenu);
            ServiceRegistry.Get<ElementManager>().Add(this.plThirdExtend);
            ServiceRegistry.Get<ElementManager>().Add(this.plPageTopExtend);
            // The selected page's content is given to ElementManager only when a page is selected.
            if (this.DocumentVM != null && this.DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Set(this.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }
        }

        /// <summary>
        /// 显示对照作业
        /// </summary>
        public override void ShowHomework()
        {
            // Item1 of the returned tuple is the installed flag for the PPAPI player.
            if (FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums. PPAPI).Item1 == false)
            {
                // Nothing happens if the user cancels the install prompt.
                if (ShowMessageBox.Show("请安装flash播放器(PPAPI)", ExMessageBoxButton.OKCancel) == ExMessageBoxResult.OK)
                {
                    FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        // The install callback is routed through this window's dispatcher before
                        // it checks the install again and shows any window or message.
                        this.Dispatcher.Invoke(() =>
                        {
                            if (FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.PPAPI).Item1)
                            {
                                ShowWndHomeworkCompare();
                            }
                            else
                            {
                                ShowMessageBox.Show("安装失败，请重试！", ExMessageBoxButton.OK);
                            }
                        });
                    }, FlashPlayerRegistryHelper.FlashPlayerTypeEnums.PPAPI);
                }
            }
            else
            {
                ShowWndHomeworkCompare();
            }
        }

        private void ShowWndHomeworkCompare()
        {
            // The compare window's import and download events feed ToolBarVM handlers, and the
            // usage record is sent right after the window is shown.
            WndHomeworkCompare winMore = new WndHomeworkCompare(CloudCenter.Instance.GetHomeworkCompareUrl(), ServiceRegistry.WinBase) { ShowInTaskbar = false };
            winMore.ImportFiles += ServiceRegistry.DocumentVM.ToolBarVM.HomeworkCompare;
            winMore.StartDownload += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_StartDownload;
            winMore.DownloadError += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_ErrorEnd;
            winMore.Show();
            //上传对照作业使用记录
            CentralizedControlHelper.AddEnd(OperationInteractiveType.SeeCompareHomeWork, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        /// <summary>
        /// 显示资源中心
        /// </summary>
        public override void ShowResourceCenter()
        {
            // Owned by the registered base window and kept off the taskbar; downloads and poetry
            // IDs it raises are inserted through ToolBarVM handlers.
            WndResourceCenter resourceCenter = new WndResourceCenter(CloudCenter.Instance.GetResourceCenterUrl()) { Owner = ServiceRegistry.WinBase, ShowInTaskbar = false };
            var docVM = ServiceRegistry.DocumentVM.ToolBarVM;
            resourceCenter.DownloadStreamAndInsertEvent += docVM.ResourceCenterDownloadStreamAndInsert;
            resourceCenter.DownloadFileAndInsertEvent += docVM.ResourceCenterDownloadFileAndInsert;
            resourceCenter.PoetryIDRecivedEvent += docVM.ResourceCenterPoetryInsert;
            resourceCenter.Show();
        }
        public override void ShowTipMsg(string tip, bool isAutoClose = true, int autoCloseInterval = 5)
        {
            // The tip takes the full width of the window with a fixed height of 15.
            var heigth = 15;

            ShowTip(tip, this.ActualWidth, heigth, isAutoClose, autoCloseInterval, 12);
        }

        public override void ShowDesktop()
        {
            // The base behaviour runs first, then the app switches to desktop mode.
            base.ShowDesktop();
            App.ShowDesktopMode();
        }
    }
}
