/*
 * Runs the secondary classroom window that works beside the main WinTeaching window on another
 * screen. It builds its own DocumentVM and registers its panels with the ElementManager so shared
 * services act on it. It also joins ScreenHelper.WinBoards while open and moves tool elements
 * raised by the selected page into a top-most panel. Page, pen, selector and eraser state are
 * copied from WinTeachingOwner, and control passes to a WinEasyBoard whose closing re-registers
 * this window. Several steps run after short TimeHelper delays so that show and window-state
 * changes settle first, and WinTeachingOwner must be set before the members that read it run.
 */
using Microsoft.Practices.Prism.Commands;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.PreviewMedia;
using TalmeRen.UserControls.ToolBar;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WebBrowser.UI;
using TalmeRen.WebBrowser.UI.HomeworkCompare;
using TalmeRen.WebBrowser.UI.ResourceCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// WinTeachingMinor.xaml 的交互逻辑
    /// </summary>
    public partial class WinTeachingMinor : WinBase
    {
        /// <summary>
        /// Gets or sets the win teaching owner.
        /// </summary>
        /// <value>The win teaching owner.</value>
        public WinTeaching WinTeachingOwner { get; set; }

        /// <summary>
        /// 交互白板
        /// </summary>
        public WinEasyBoard winEasyBoard;

        /// <summary>
        /// Initializes a new instance of the <see cref="WinTeachingMinor" /> class.
        /// </summary>
        public WinTeachingMinor()
        {
            InitializeComponent();

            try
            {
                InitializeComponent();

                // Registers this window's panels with the ElementManager before the view model
                // below is built, so Registry's page-dependent branch only takes effect once a
                // DocumentVM with a selected page exists.
                Registry();
                ServiceRegistry.SetDefaultBackground(AppStartupMode.ExtensionAndMinorTeaching);
                // The same DocumentVM instance becomes the DataContext, and HiddenControlExecuted
                // later casts DataContext back to DocumentVM, so the two must stay the same
                // object.
                DocumentVM = new DocumentVM();
                DataContext = DocumentVM;
                // Starts in the square-selector tool; Registry may later switch the operation type
                // to match the owner's selector or eraser.
                DesignerMode = new DesignerMode(SWOperationType.SquareSelector);

                // Event wiring needs the DocumentVM assigned just above, because the
                // page-selection and loaded handlers read DocumentVM.PageControllerVM.
                InitEvent();

                //关闭时结束诗词音频
                this.Closing += (s, e) =>
                {
                    // Stops poetry audio on whichever DesignerPage the ElementManager currently
                    // holds, so playback started in this window does not outlive it.
                    PoetryItem.StopAudio(ServiceRegistry.Get<ElementManager>().Get<DesignerPage>());
                };

                // The containment check keeps this window from appearing twice in WinBoards if the
                // constructor path is repeated.
                if (ScreenHelper.Instance.WinBoards.Contains(this) == false)
                {
                    ScreenHelper.Instance.WinBoards.Add(this);
                }

                // Paired with the add above, so WinBoards only lists this window while it is not
                // closing.
                Closing += (s, e) => { ScreenHelper.Instance.WinBoards.Remove(this); };
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is shown in an error box instead of being thrown, so
                // the window can exist only partly initialised.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        //主窗口的loaded
        private void WinTeaching_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //交互白板和课堂主界面同时出现的时候，要关掉数字绘本等对象的touch tip
                NAudioPlayer.IsTip = true;

                //重新选择选中元素
                DocumentVM.PageControllerVM.RefreshSelected();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// On every activation the startup mode is switched to ExtensionAndMinorTeaching, so the
        /// desktop-hiding branch runs only when the mode was still WinTeaching.
        /// </summary>
        private void WinTeaching_Activated(object sender, EventArgs e)
        {
            if (StartupManager.Instance.Mode == AppStartupMode.WinTeaching)
            {
                // The task only queues the hide back onto the UI dispatcher, so the desktop window
                // is hidden after the current activation handling rather than inside it.
                new Task(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        App.DesktopWindow?.Hide();
                    }));
                }).Start();
            }

            StartupManager.Instance.Mode = AppStartupMode.ExtensionAndMinorTeaching;
        }

        /// <summary>
        /// 镜像模式改变
        /// </summary>
        private void winTeachingMirror_Change()
        {
        }

        /// <summary>
        /// Called by plDisplayPage when the shown page changes. oldPage is null on the first
        /// selection, while newPage is dereferenced without a check and must be non-null.
        /// </summary>
        private void PlDisplayPage_CustomSelectionChanged(DesignerPage oldPage, DesignerPage newPage)
        {
            try
            {
                // Finishes any geometry circle still being drawn so it is not left half-built on
                // the page being left.
                ServiceRegistry.DesignerMode.CheckToEndDrawGeometryCircle();

                //更改当前页面笔颜色为当前背景下存储的颜色
                var color = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(newPage.SwPage, true);
                // GetPenColorByPageBackground returns a nullable colour, and null keeps the
                // current pen colour unchanged.
                if (color != null)
                {
                    ServiceRegistry.DocumentVM.ToolBarVM.PenColor = color.Value;
                }

                //取消对之前页面的事件关注
                if (oldPage != null)
                {
                    oldPage.AddToolsEvent -= CurrentPage_AddToolsEvent;
                    oldPage.RemoveToolsEvent -= CurrentPage_RemoveToolsEvent;
                    // Clears and hides the top-most panel so tool elements from the old page do
                    // not stay over the new one.
                    ReleaseTopMostTools();
                }

                if (oldPage != null)
                {
                    PoetryItem.StopAudio(oldPage);
                }

                //将心得笔添加到画布中
                newPage.AddToolsEvent += CurrentPage_AddToolsEvent;
                newPage.RemoveToolsEvent += CurrentPage_RemoveToolsEvent;
                // The handlers are attached before AddToolsToWindow, so any AddToolsEvent raised
                // by that call is received here.
                newPage.AddToolsToWindow();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        /// <summary>
        /// 释放顶层工具面版
        /// </summary>
        void ReleaseTopMostTools()
        {
            // plTopMostTools only holds elements that pages push up through AddToolsEvent, so
            // clearing it drops every tool from the previous page.
            plTopMostTools.Children.Clear();
            this.plTopMostTools.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 打开顶层工具面版
        /// </summary>
        void ActiveTopMostTools()
        {
            this.plTopMostTools.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 在下层添加工具到挡墙页中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="uiElement"></param>
        private void CurrentPage_AddToolsEvent(object sender, UIElement uiElement)
        {
            // The panel is made visible on every add, even when the element is already present.
            ActiveTopMostTools();
            // WPF refuses to add an element that is already a child of the panel, so the
            // containment check prevents that exception on repeated events.
            if (!plTopMostTools.Children.Contains(uiElement))
            {
                plTopMostTools.Children.Add(uiElement);
            }
        }

        /// <summary>
        /// 在下层删除工具到挡墙页中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="uiElement"></param>
        private void CurrentPage_RemoveToolsEvent(object sender, UIElement uiElement)
        {
            // Remove does nothing for an element not in the panel, and the panel stays visible
            // even when it becomes empty.
            plTopMostTools.Children.Remove(uiElement);
        }

        /// <summary>
        /// 清屏
        /// </summary>
        public void ClearScreen()
        {
            // Clearing is deferred to the next Activated event, so it happens after this window
            // has been brought to the front.
            this.Activated += ClearScreen_Activated;
            this.Activate();
        }

        private void ClearScreen_Activated(object sender, EventArgs e)
        {
            // The 0.2 s delay lets activation finish before the canvas is cleared.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
            {
                //清屏代码
                ServiceRegistry.SelectionService.ClearSelection();
                // During teaching, only unlocked items that are neither hidden-in-teaching nor
                // animation-hidden are taken; outside teaching every DesignerItem is taken. For
                // example, a locked item with IsTeaching true gives false || false, so it is kept
                // on the canvas.
                ServiceRegistry.Selection.AddRange(ServiceRegistry.DesignerCanvas.Children
                    .OfType<DesignerItem>().Where(o => (o.SwElement.IsLock == false || StartupManager.Instance.IsTeaching == false)
                    && (o.IsHiddenInTeaching == false || StartupManager.Instance.IsTeaching == false)
                    && (o.IsAnimationHidden == false || StartupManager.Instance.IsTeaching == false)));
                // Marking each gathered item as selected is what DeleteCurrentSelection then acts
                // on.
                ServiceRegistry.Selection.ForEach(item => item.IsSelected = true);
                ServiceRegistry.DesignerPage.DeleteCurrentSelection();
                if (ServiceRegistry.SelectorView != null)
                {
                    ServiceRegistry.SelectorView.Close();
                }
            });

            // Unsubscribes straight away, while the delayed clear is still pending, so each
            // ClearScreen call clears only once.
            this.Activated -= ClearScreen_Activated;
        }

        /// <summary>
        /// 将点击的页面放到中央
        /// </summary>
        /// <param name="pageVM"></param>
        public void SetPageVM(PageVM pageVM = null)
        {
            // Before switching, the page shown here is written back into the owner's PageVM with
            // the same Guid. This needs a selected page in this window.
            PageVM page = WinTeachingOwner.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(s => s.SwPage.Guid == DocumentVM.PageControllerVM.SelectedPageVM.SwPage.Guid);
            if (page != null)
            {
                // Takes the owner's page number, so the SwPage written back keeps its place in the
                // owner's numbering.
                DocumentVM.PageControllerVM.SelectedPageVM.SwPage.IntPageNumber = page.SwPage.IntPageNumber;
                page.SwPage = DocumentVM.PageControllerVM.SelectedPageVM.SwPage;
                page.InitBySwPage();
            }

            if (pageVM != null)
            {
                // Works on a clone, and the Guid is copied onto it so a later SetPageVM can match
                // this page against the owner's list again.
                PageVM cloneVM = pageVM.CloneVM();
                cloneVM.SwPage.Guid = pageVM.SwPage.Guid;

                // Clearing the pages first leaves this window showing just the one page that is
                // added next.
                DocumentVM.PageControllerVM.ClearPageHandle();
                DocumentVM.PageControllerVM.AddPageVM(cloneVM, false);
                ucPagelistContainer.UpdateSelected(cloneVM);
            }
            else
            {
                // With no page given, the window is reset to a single blank page.
                DocumentVM.PageControllerVM.ClearPageHandle();
                DocumentVM.PageControllerVM.AddNewPage();
            }

        }

        /// <summary>
        /// Hands the bottom controls back to the owner: this window's page list, menu, toolbars and
        /// screen switcher are hidden, and the owner's are shown.
        /// </summary>
        public void BottomToolChange()
        {
            this.ucPagelistContainer.Visibility = Visibility.Hidden;
            this.ucTeachingMenu.Visibility = Visibility.Hidden;
            this.canBottomToolBar.Visibility = Visibility.Hidden;
            this.UcSwitchScreen.Visibility = Visibility.Hidden;
            this.ucBottomToolBar.Visibility = Visibility.Hidden;
            this.WinTeachingOwner.ucPagelistContainer.Visibility = Visibility.Visible;
            this.WinTeachingOwner.ucTeachingMenu.Visibility = Visibility.Visible;
            this.WinTeachingOwner.canBottomToolBar.Visibility = Visibility.Visible;
            this.WinTeachingOwner.UcSwitchScreen.Visibility = Visibility.Visible;

            this.WinTeachingOwner.ucBottomToolBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 展示交互白板
        /// </summary>
        public override void ChangeEasyBoard()
        {
        }

        /// <summary>
        /// 显示交互白板
        /// </summary>
        public override void ShowEasyBoard()
        {
            if (this != null) Hide();
            // If the named process is running, the configured program is started with the unique
            // id followed by "close false"; the same step appears in ModeCopy.
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                //侧面高拍启动隐藏被拍摄的高拍
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
            }
            // Waits 0.3 s after hiding this window before building the board.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.3), () =>
            {
                try
                {
                    CloseAllPopup();
                    // The new board is stored both here and on the owner, so either window can
                    // reach it and close it.
                    winEasyBoard = WinTeachingOwner.winEasyBoard = new WinEasyBoard();
                    // GetScreen 1 places the board on the main working area and 2 on the secondary
                    // one. For any other value the board is configured and registered below but
                    // not shown here.
                    if (ScreenModeHelper.GetScreen() == 1)
                    {
                        //主屏 放大
                        ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                        ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                        ScreenHelper.Instance.WinBaseSecondary.Show();
                        // The window state is set to Normal before the bounds are applied, and
                        // Maximized only after 0.2 s, so the board maximises on the screen whose
                        // area it was moved to.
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
                        //副屏 放大
                        ServiceRegistry.WinBase.WindowStartupLocation = WindowStartupLocation.Manual;
                        ScreenHelper.Instance.WinBaseSecondary = winEasyBoard;
                        ScreenHelper.Instance.WinBaseSecondary.Show();
                        ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Normal;
                        ScreenHelper.Instance.WinBaseSecondary.Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                        ScreenHelper.Instance.WinBaseSecondary.Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                        ScreenHelper.Instance.WinBaseSecondary.Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                        ScreenHelper.Instance.WinBaseSecondary.Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                        TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.2), () =>
                        {
                            ScreenHelper.Instance.WinBaseSecondary.WindowState = WindowState.Maximized;
                        });
                    }

                    winEasyBoard.IsTools = true;
                    winEasyBoard.IsOff = true;
                    winEasyBoard.FromWin = this;
                    // The board takes the owner's own Owner, not this window, as its owner.
                    winEasyBoard.Owner = WinTeachingOwner.Owner;
                    // Unless this window is itself closing, the board's closing re-registers this
                    // window's panels so the shared services point back here. The board field is
                    // cleared in every case.
                    winEasyBoard.Closed += (sender, e) =>
                    {
                        if (winEasyBoard.FromWin.IsClosing == false)
                        {
                            try
                            {
                                winEasyBoard.FromWin.Registry();
                            }
                            catch (Exception ex)
                            {
                                ShowMessageBox.ShowError(ex.Message, ex);
                            }
                        }

                        winEasyBoard = null;
                    };
                    // Registering the board last makes the shared services target the board's
                    // elements while it is open.
                    winEasyBoard.Registry();
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            });

        }

        private void InitEvent()
        {
            //主窗口的loaded
            this.Loaded += WinTeaching_Loaded;

            this.Activated += WinTeaching_Activated;

            this.Closed += WinTeaching_Closed;

            // HiddenControl is the callback used to hide or show this window's controls; it is
            // routed to HiddenControlExecuted.
            this.HiddenControl = new Action<bool>(HiddenControlExecuted);

            #region 右侧页面列表

            this.plDisplayPage.InitEvent();
            // InitEvent on the page list must run before the selection handler is attached.
            this.plDisplayPage.CustomSelectionChanged += PlDisplayPage_CustomSelectionChanged;

            #endregion

            #region 压离镜像

            // Escape with no modifiers calls App.BackToPrepare from anywhere in this window.
            this.InputBindings.Add(new KeyBinding(new DelegateCommand(App.BackToPrepare), (Key.Escape), (ModifierKeys.None)));

            #endregion
        }

        //窗口关闭
        private void WinTeaching_Closed(object sender, EventArgs e)
        {
            // Closes the whiteboard if one is still open, so it does not outlive this window.
            winEasyBoard?.Close();

            // Resets the static hide flags on the menu and desktop toolbar.
            HideDesktop();

            if (this != null) Close();
        }

        /// <summary>
        /// 点击隐藏控件按钮后的事件
        /// </summary>
        /// <param name="boolHiden"></param>
        private void HiddenControlExecuted(bool boolHiden)
        {
            // When hiding, the menu and page control slide down from offset 0 to the menu's height
            // plus its top margin. For example, a height of 60 and a margin of 10 animate Y from 0
            // to 70.
            if (boolHiden)
            {
                ucPagelistContainer.HidePageContainer();              
                canBottomToolBar.Visibility = Visibility.Hidden;
                this.UcSwitchScreen.Visibility = Visibility.Hidden;              
                this.HideAnimation(null, 0, ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
            }
            else
            {
                WinBase winBase = null;
                // If the magnifier reference is still alive, its target alone decides. The X-ray
                // reference is consulted only when the magnifier target is gone, and controls
                // return only when the live target is this window.
                if ((this.DataContext as DocumentVM).ToolBarVM.WindowSenderForMagnifier.TryGetTarget(out winBase) 
                    || (this.DataContext as DocumentVM).ToolBarVM.WindowSenderForXRayed.TryGetTarget(out winBase))
                {
                    if (winBase == this)
                    {
                        canBottomToolBar.Visibility = Visibility.Visible;
                        int windowsStatus = ScreenHelper.Instance.GetWindowsStatus();
                        // The screen switcher comes back only when all three status bits are set:
                        // double screen, expanded mode and no desktop.
                        if ((windowsStatus & (int)ScreenHelper.WindowsStatus.IsDoubleScreen) > 0 && (windowsStatus & (int)ScreenHelper.WindowsStatus.ScreenModeExpanded) > 0 && (windowsStatus & (int)ScreenHelper.WindowsStatus.IsNoDesktop) > 0)
                        {
                            this.UcSwitchScreen.Visibility = Visibility.Visible;
                        }
                        // The reverse of the hide slide: for a height of 60 and a margin of 10, Y
                        // animates from 70 back to 0.
                        this.HideAnimation(null,  ucTeachingMenu.ActualHeight + ucTeachingMenu.Margin.Top, 0, ucPagelistContainer.PlTeachingControl, ucTeachingMenu);
                    }
                }
            }
        }

        /// <summary>
        /// 根据模式来进行动画显示隐藏动作
        /// 横屏  Y轴传参，竖屏 X轴传参
        /// </summary>
        private void HideAnimation(double? X, double? Y, double To, params UIElement[] ArrayElement)
        {
            if (ArrayElement != null)
            {
                // One TranslateTransform is shared by every element, so a single animation moves
                // them all together.
                TranslateTransform translateTransform = new TranslateTransform();
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                var time = new Duration(TimeSpan.FromSeconds(0.4));
                for (int i = 0; i < ArrayElement.Length; i++)
                {

                    if (ArrayElement[i] != null)
                        ArrayElement[i].RenderTransform = translateTransform;
                }
                doubleAnimation.To = To;
                doubleAnimation.Duration = time;
                // A non-null X animates horizontally from X; otherwise Y is used, and it must then
                // be non-null because its Value is read.
                if (X != null)
                {
                    translateTransform.X = X.Value;
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, doubleAnimation);
                }
                else
                {
                    // The start offset is set as the base value, then the 0.4 s animation runs
                    // from there to To.
                    translateTransform.Y = Y.Value;
                    translateTransform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
                }


            }
        }

        public override void HideDesktop()
        {
            UcTeachingMenu.isHide = false;
            UcDesktopToolBar.isDesktopHide = false;
        }

        /// <summary>
        /// 切换到镜像模式
        /// </summary>
        public override void ModeCopy()
        {
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                //侧面高拍启动隐藏被拍摄的高拍
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
            }
            // Any secondary window, such as an open whiteboard, is closed before this window hides
            // and the screen mode is set to 1.
            if (ScreenHelper.Instance.WinBaseSecondary != null) ScreenHelper.Instance.WinBaseSecondary.Close();
            if (this != null) Hide();
            ScreenModeHelper.SetScreenMode(1);

        }

        /// <summary>
        /// Shows the change and copy buttons on the screen switcher and hides the extend button.
        /// </summary>
        public void ShowChangeAndCopy()
        {
            this.UcSwitchScreen.btn_Change.Visibility = Visibility.Visible;
            this.UcSwitchScreen.btn_Copy.Visibility = Visibility.Visible;
            this.UcSwitchScreen.btn_Extend.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 展示课堂副屏
        /// </summary>
        public override void ShowMinorTeaching()
        {
            base.ShowMinorTeaching();

            // Only when GetScreen returns 2 is the window shown, fitted to the secondary working
            // area, and maximised after 0.1 s. Otherwise only the base behaviour runs.
            if (ScreenModeHelper.GetScreen() == 2)
            {
                if (this != null) Show();
                WindowStartupLocation = WindowStartupLocation.Manual;
                WindowState = WindowState.Normal;
                Top = ScreenHelper.Instance.WorkingSecondaryArea().Top;
                Left = ScreenHelper.Instance.WorkingSecondaryArea().Left;
                Width = ScreenHelper.Instance.WorkingSecondaryArea().Width;
                Height = ScreenHelper.Instance.WorkingSecondaryArea().Height;
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                {
                    WindowState = WindowState.Maximized;
                });
            }
        }

        /// <summary>
        /// 隐藏课堂副屏
        /// </summary>
        public override void HideMinorTeaching()
        {
            base.HideMinorTeaching();

            if (this != null) Hide();
        }

        /// <summary>
        /// 课堂侧屏  点评功能
        /// </summary>
        public override void OpenComment()
        {
            App.OpenComment();
            // Logs the comment action with the user's phone, grade names and subject names, each
            // null when no user info is loaded.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.BackgroundComment, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        /// <summary>
        /// 课堂侧屏 群评功能
        /// </summary>
        public override void OpenGroupComment()
        {
            App.OpenGroupComment();
        }

        /// <summary>
        /// 初始化所有的数据
        /// </summary>
        /// <param name="lstPageVM"></param>
        public override void InitAllData(List<PageVM> lstPageVM)
        {
            base.InitAllData(lstPageVM);

            // The existing collection is emptied and refilled rather than replaced, so anything
            // holding LstPageVM sees the new pages.
            DocumentVM.PageControllerVM.LstPageVM?.Clear();
            foreach(PageVM p in lstPageVM)
            {
                DocumentVM.PageControllerVM.LstPageVM.Add(p);
            }
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        public override void InitPage()
        {
            base.InitPage();

            DocumentVM.PageControllerVM.LstPageVM?.Clear();
        }

        /// <summary>
        /// 初始化单个页面数据
        /// </summary>
        /// <param name="page"></param>
        public override void AddInitPage(PageVM page)
        {
            base.AddInitPage(page);

            // Appends to the same collection that InitPage empties, so InitPage followed by
            // AddInitPage calls rebuilds the list one page at a time.
            DocumentVM.PageControllerVM.LstPageVM.Add(page);
        }

        /// <summary>
        /// 通过图片添加页面
        /// </summary>
        /// <param name="strImagePath">图片路径 路径需有效</param>
        public override void AddPageByImage(string strImagePath)
        {
            // The image page is built at a fixed 1920 by 1080 size.
            DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920, 1080), false);
        }

        /// <summary>
        /// 跳转到某行
        /// </summary>
        /// <param name="pageNumber">页码</param>
        public override void SelectPage(int pageNumber)
        {
            DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        public override void CloseAllPopup()
        {
            // Closes the toolbar and menu popups and turns off the eraser-settings and more views;
            // ShowEasyBoard calls this before opening the board.
            ucBottomToolBar.CloseAllPopup();
            ucTeachingMenu.CloseMenuPopup();
            DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
            DocumentVM.ToolBarVM.IsShowMoreView = false;
        }

        //注册对象
        public override void Registry()
        {
            base.Registry();

            // Each panel is added to the ElementManager so shared services resolve this window's
            // elements. This runs on construction and again whenever a whiteboard opened from here
            // closes.
            ServiceRegistry.Get<ElementManager>().Add(this.plRoot);
            ServiceRegistry.Get<ElementManager>().Add(this.ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(this.SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(this.ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(this.plExtend);
            ServiceRegistry.Get<ElementManager>().Add(this.InkPanel);
            ServiceRegistry.Get<ElementManager>().Add(this.ucScratchPaper);
            ServiceRegistry.Get<ElementManager>().Add(this.ucBottomToolBar);
            ServiceRegistry.Get<ElementManager>().Add(this.ucTeachingMenu);
            ServiceRegistry.Get<ElementManager>().Add(this.plThirdExtend);
            ServiceRegistry.Get<ElementManager>().Add(this.plPageTopExtend);
            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                // Makes the selected page's content the ElementManager's current page, which
                // ClearScreen and the Closing handler later act on.
                ServiceRegistry.Get<ElementManager>().Set(this.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);

                if (WinTeachingOwner.DocumentVM.ToolBarVM.IsCheckedPenMode)
                {
                    // In pen mode the owner's mark type, pen colour and size are applied here, and
                    // the brush is rebuilt with the copied size.
                    ucBottomToolBar.rdoPencil_SelectionChanged(WinTeachingOwner.ucBottomToolBar.markTypeList, null);
                    DocumentVM.ToolBarVM.PenColor = WinTeachingOwner.DocumentVM.ToolBarVM.PenColor;
                    DocumentVM.ToolBarVM.DblPenSize = WinTeachingOwner.DocumentVM.ToolBarVM.DblPenSize;
                    DocumentVM.ToolBarVM.NewBrushDblPenSize();
                }
                if (WinTeachingOwner.DocumentVM.ToolBarVM.IsCheckedSelector)
                {
                    // A selector title equal to the fixed circle-select string chooses
                    // SquareSelector; any other title chooses RectangleSelector.
                    ServiceRegistry.DesignerMode.SetOperationType(WinTeachingOwner.DocumentVM.ToolBarVM.SelectorTitle == "圈选" ? SWOperationType.SquareSelector : SWOperationType.RectangleSelector);
                }
                if (WinTeachingOwner.DocumentVM.ToolBarVM.IsCheckedEraser)
                {
                    // An eraser title equal to the fixed circle-erase string chooses ClearSquare;
                    // any other title chooses ClearRectangle. When both selector and eraser are
                    // checked, this later call decides the mode.
                    ServiceRegistry.DesignerMode.SetOperationType(WinTeachingOwner.DocumentVM.ToolBarVM.EraserTitle == "圈擦" ? SWOperationType.ClearSquare : SWOperationType.ClearRectangle);
                }

                // Remove before Add replaces any earlier entry for this window, since Registry can
                // run many times over the window's life.
                SmallToolsAgent.Instance.GridTeachingModeGridDic.Remove(this);
                SmallToolsAgent.Instance.GridTeachingModeGridDic.Add(this, this.plRoot);

                SmallToolsAgent.Instance.DesignerPageTeachingPageContentDic.Remove(this);
                // Stores the selected page content for this window, in step with the
                // ElementManager entry set above.
                SmallToolsAgent.Instance.DesignerPageTeachingPageContentDic.Add(this, this.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }

        }

        public override void ShowHomework()
        {
            var tuple = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled);
            // Item1 of the returned tuple is the installed flag that decides whether the compare
            // window opens directly.
            if (tuple.Item1)
            {
                ShowWndHomeworkCompare();
            }
            else
            {
                if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.YesNo) == ExMessageBoxResult.Ok)
                {
                    // The install callback's follow-up goes through Dispatcher.Invoke, so the
                    // window or error box is created on this window's UI thread.
                    FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        if (FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled).Item1)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ShowWndHomeworkCompare();
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Func<ExMessageBoxResult>(() =>
                            {
                                return ShowMessageBox.Show("安装失败，请重试！", ExMessageBoxButton.Ok);
                            }));
                        }
                    });
                }
            }
        }

        private void ShowWndHomeworkCompare()
        {
            bool isOpen = false;
            // Scans the open application windows so that at most one homework-compare window is
            // opened by this method.
            foreach (var item in Application.Current.Windows)
            {
                isOpen = typeof(WndHomeworkCompare).IsAssignableFrom(item.GetType());
                if (isOpen)
                {
                    break;
                }
                else
                {
                    continue;
                }
            }
            if (!isOpen)
            {
                WndHomeworkCompare homeWorkCompare = new WndHomeworkCompare(CloudCenter.Instance.GetHomeworkCompareUrl(), ServiceRegistry.WinBase)
                {
                    ShowInTaskbar = false
                };
                // The compare window's import and download events are routed to the current
                // ToolBarVM, so files it delivers go into whichever document ServiceRegistry
                // holds.
                homeWorkCompare.ImportFiles += ServiceRegistry.DocumentVM.ToolBarVM.HomeworkCompare;
                homeWorkCompare.StartDownload += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_StartDownload;
                homeWorkCompare.DownloadError += ServiceRegistry.DocumentVM.ToolBarVM.WndResource_ErrorEnd;
                homeWorkCompare.Show();
            }
        }

        public override void ShowResourceCenter()
        {
            var tuple = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled);
            if (tuple.Item1)
            {
                ShowWndResourceCenter(WinTeachingOwner);
            }
            else
            {
                if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.YesNo) == ExMessageBoxResult.Ok)
                {
                    FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        if (FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.IsFlashPLayerActiveXCNInstalled).Item1)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ShowWndResourceCenter(WinTeachingOwner);
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Func<ExMessageBoxResult>(() =>
                            {
                                return ShowMessageBox.Show("安装失败，请重试！", ExMessageBoxButton.Ok);
                            }));
                        }
                    });
                }
                else
                {
                    ShowWndResourceCenter(WinTeachingOwner);
                }
            }
        }

        /// <summary>
        /// Static, and takes the owner window as a parameter; it opens a resource center only if
        /// none is already open.
        /// </summary>
        private static void ShowWndResourceCenter(WinTeaching winTeaching)
        {
            bool isOpen = false;
            foreach (var item in Application.Current.Windows)
            {
                isOpen = typeof(WndResourceCenter).IsAssignableFrom(item.GetType());
                if (isOpen)
                {
                    break;
                }
                else
                {
                    continue;
                }
            }
            if (!isOpen)
            {
                var wndResourceCenter = new WndResourceCenter(CloudCenter.Instance.GetResourceCenterUrl(), winTeaching)
                {
                    ShowInTaskbar = false,
                };
                var tools = ServiceRegistry.DocumentVM.ToolBarVM;
                // Download, file-insert and poetry events from the resource center are routed to
                // the current ToolBarVM's insert handlers.
                wndResourceCenter.DownloadStreamAndInsertEvent += tools.ResourceCenterDownloadStreamAndInsert;
                wndResourceCenter.DownloadFileAndInsertEvent += tools.ResourceCenterDownloadFileAndInsert;
                wndResourceCenter.PoetryIDRecivedEvent += tools.ResourceCenterPoetryInsert;
                try
                {
                    // Any exception from showing the window is caught and dropped, so a failed
                    // show leaves no message.
                    wndResourceCenter.Show();
                }
                catch
                {
                }
            }
        }

        public override void ShowTipMsg(string tip, bool isAutoClose = true, int autoCloseInterval = 5)
        {
            var height = 15;
            // The tip spans this window's full width in a strip 15 high; the final argument is
            // fixed at 12.
            base.ShowTip(tip, this.ActualWidth, height, isAutoClose, autoCloseInterval, 12);
        }

        /// <summary>
        /// 获取课堂
        /// </summary>
        /// <returns></returns>
        public override WinBase GetWinTeaching()
        {
            return WinTeachingOwner;
        }

        public override void ShowDesktop()
        {
            base.ShowDesktop();
            App.ShowDesktopMode();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Each move is passed to SmallToolsAgent with this window as sender, so tools tied to
            // it can follow.
            SmallToolsAgent.Instance.RaiseTeachingWindowPositionChangedEvent(this, e);
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // Window-state changes such as minimising or maximising are passed on to
            // SmallToolsAgent in the same way.
            SmallToolsAgent.Instance.RaiseTeachingWindowStatusChangedEvent(this, e);
        }
    }
}
