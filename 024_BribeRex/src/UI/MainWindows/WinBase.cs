/*
 * Base WPF window (a MahApps MetroWindow) that the application's main windows derive from. It
 * combines shared keyboard shortcuts, clipboard and undo command routing, minimize and maximize
 * behaviour, and relays for animation progress events. The constructor wires it all up: close and
 * activate handlers, an optional HistoryHelper whose callbacks push undo/redo availability to the
 * toolbar, and routed command bindings that forward to view models reached through
 * ServiceRegistry. It also builds a loop in which the window's Progress* events feed an
 * AnimationEventHelper, whose cancel and exit events come back into OnProgressCancel and
 * OnProgressExit. Activation makes the window StartupManager's current window and re-registers it
 * in the ElementManager, so global lookups see the most recently activated window. Most virtual
 * members are empty hooks for derived windows, and progress notifications are marshalled onto the
 * window's dispatcher and also passed to MinorWin when it is set.
 */
namespace BribeRex.UI.MainWindows
{
    #region Namespaces

    using global::BribeRex.Animation;
    using global::BribeRex.Common;
    using global::BribeRex.Common.Game;
    using global::BribeRex.Common.Helpers;
    using global::BribeRex.Designer;
    using global::BribeRex.HistoryCenter;
    using global::BribeRex.ViewModels.Core;
    using global::BribeRex.ViewModels.Page;
    using MahApps.Metro.Controls;
    using TalmeRen.Entity.Document;
    using TalmeRen.Interface.Progress;
    using TalmeRen.Utilities;
    using TalmeRen.Utilities.ExEventArgs;
    using TalmeRen.WritingPaper.UserControls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using global::BribeRex.Common.Clipboard;
    using TalmeRen.Enumerates;

    #endregion

    /// <summary>
    /// WinBase
    /// </summary>
    public class WinBase : MetroWindow, IProgressEvent, IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds the private static SystemParameters field found by reflection. It is shared by all
        /// windows and stays null if the lookup finds nothing, in which case
        /// EnsureStandardPopupAlignment does nothing.
        /// </summary>
        private static FieldInfo menuDropAlignmentField;

        /// <summary>
        /// 动画辅助类
        /// </summary>
        private AnimationEventHelper animationEventHelper;

        /// <summary>
        /// 获取或设置是否进度
        /// </summary>
        public bool IsTools { get; set; }

        /// <summary>
        /// 是否关闭
        /// </summary>
        public bool IsOff { get; set; }

        /// <summary>
        /// 是否已关灯(黑屏)
        /// </summary>
        public bool IsTurnOffLight { get; set; }

        //是否正在关闭
        public bool IsClosing { get; set; }

        public Action<bool> HiddenControl;

        /// <summary>
        /// 设计视图模式
        /// </summary>
        public DesignerMode DesignerMode { get; set; }

        /// <summary>
        /// 动画管理
        /// </summary>
        public AnimationManager Animation { get; set; }

        /// <summary>
        /// 历史管理类
        /// </summary>
        public HistoryHelper HistoryHelper { get; set; }

        /// <summary>
        /// 剪贴板服务
        /// </summary>
        public ClipboardService ClipboardService { get; set; }



        /// <summary>
        /// 当前页面的文档上下文
        /// </summary>
        public DocumentVM DocumentVM { get; set; }


        public WinBase FromWin { get; set; }

        

        /// <summary>
        /// 设置是否
        /// </summary>
        public bool IsProgressing
        {
            // Plain CLR wrapper over IsProgressingProperty. WPF bindings, styles and animations
            // write the dependency property directly, so logic added to this getter or setter
            // would not run for them.
            get
            {
                return (bool)GetValue(IsProgressingProperty);
            }
            set
            {
                this.SetValue(IsProgressingProperty, value);
            }
        }

        

        /// <summary>
        /// Registered with default true, which is the idle state. OnProgressStarted sets it to
        /// false, and each of the end, error, cancel and exit handlers sets it back to true.
        /// </summary>
        public static readonly DependencyProperty IsProgressingProperty = DependencyProperty.Register("IsProgressing", typeof(bool), typeof(WinBase), new PropertyMetadata(true));

        /// <summary>
        /// 开始动画播放
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressStarted;

        /// <summary>
        /// 动画播放中
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> Progressing;

        /// <summary>
        /// 动画播放结束
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressEnd;

        /// <summary>
        /// 动画播放异常
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressError;

        /// <summary>
        /// 动画播放被取消
        /// </summary>
        public event EventHandler ProgressCancel;

        /// <summary>
        /// 动画播放退出
        /// </summary>
        public event EventHandler ProgressExit;
        #endregion

        /// <summary>
        /// DesignerWindow
        /// </summary>
        public WinBase()
        {
            // Closing only sets IsClosing. The cleanup work happens in Closed, after the close can
            // no longer be cancelled.
            this.Closing += new CancelEventHandler(this.WinBase_Closing);
            this.Closed += new EventHandler(this.WinBase_Closed);
            // Each activation makes this window the current window and re-registers it, so the
            // most recently activated WinBase wins.
            this.Activated += new EventHandler(this.WinBase_Activated);

            this.Animation = new AnimationManager();

            ClipboardService = new ClipboardService();

            // 由于不能判断是否变化，所有暂时按页留历史, 20190314
            if(!ServiceRegistry.HistoryByPage)
            {
                // With ServiceRegistry.HistoryByPage set, no HistoryHelper is created here and the
                // property stays null unless something else assigns it. The two callbacks forward
                // undo/redo availability to the toolbar.
                this.HistoryHelper = new HistoryHelper();
                this.HistoryHelper.RedoEnabledStateChangedCallback = this.RedoEnableState;
                this.HistoryHelper.UndoEnabledStateChangedCallback = this.UndoEnableState;
            }

            //因为之前版本CommandSate没有移除，导陆继续使用ApplicationCommands.Copy，所以不修改增加NotSupport； 20180929
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, this.Cut_Executed));
            // Bindings with a CanExecute handler (Copy, Paste, Delete) are enabled only when that
            // handler sets CanExecute. Cut, Undo, Redo, SelectAll and Save have only an Executed
            // handler, which WPF treats as always executable while this window is in the command
            // route.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, this.Copy_Executed, this.Copy_Enabled));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, this.Paste_Executed, this.Paste_Enabled));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, this.Delete_Executed, this.Delete_Enabled));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, this.Undo_Executed));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, this.Redo_Executed));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, this.SelecteAll_Executed));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, this.Save_Executed));

            #region 动画相关操作

            // The window raises ProgressStarted, Progressing, ProgressEnd and ProgressError, and
            // the helper listens to them. In the other direction, the helper's cancel and exit
            // events call OnProgressCancel and OnProgressExit, which then raise this window's own
            // ProgressCancel and ProgressExit.
            animationEventHelper = new AnimationEventHelper();
            this.ProgressStarted += animationEventHelper.OnProgressStarted;
            this.Progressing += animationEventHelper.OnProgressing;
            this.ProgressEnd += animationEventHelper.OnProgressEnd;
            this.ProgressError += animationEventHelper.OnProgressError;
            animationEventHelper.ProgressCancel += OnProgressCancel;
            animationEventHelper.ProgressExit += OnProgressExit;
            #endregion
            // PreviewKeyDown tunnels before the focused element sees the key, so the shortcuts
            // below run even when a child control would otherwise take the key.
            this.PreviewKeyDown += WinBase_PreviewKeyDown;

            // Applied in every constructor. The reflected field and the alignment reset are
            // static, so they affect the whole process and not just this window.
            SetMenuDropAlignmentField();
        }

        /// <summary>
        /// 录制窗口的状态改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // Whenever the window becomes minimized by any route, it is put back on the taskbar so
            // it can be restored from there. Minimized below may assign ShowInTaskbar again
            // afterwards.
            if (this.WindowState == WindowState.Minimized)
            {
                this.ShowInTaskbar = true;
            }
        }

        private static void SetMenuDropAlignmentField()
        {
            try
            {
                // Looks up the private static field behind SystemParameters.MenuDropAlignment.
                // GetField returns null rather than throwing when no such field exists, so the
                // catch covers other reflection failures.
                menuDropAlignmentField = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                EnsureStandardPopupAlignment();
                // WPF can refresh its cached system parameters when system settings change, so the
                // alignment is reapplied on every static property change notification.
                SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box instead of being rethrown, so window
                // construction continues.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError($"{ex.ToString()}", ex);
            }
        }

        private static void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for every SystemParameters change, not only the menu alignment, because the
            // property name in e is not checked. The test inside makes extra calls have no effect
            // once the value is false.
            EnsureStandardPopupAlignment();
        }

        private static void EnsureStandardPopupAlignment()
        {
            try
            {
                // Writes false only when the public property reports true. A true value makes
                // menus and popups extend to the left of their target, and overwriting the cached
                // field restores the default alignment process-wide.
                if (SystemParameters.MenuDropAlignment && menuDropAlignmentField != null)
                {
                    menuDropAlignmentField.SetValue(null, false);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError($"{ex.ToString()}", ex);
            }
        }

        /// <summary>
        /// 预览按键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void WinBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Two independent switches run in sequence: the first turns pages and the second runs
            // designer shortcuts. In AppStartupMode.移动书写 with nothing selected, Up and Down match
            // both, so one key press turns a page and also runs PressUpCommand or
            // PressDownCommand. e.Handled is never set here, so the key keeps routing afterwards.
            try
            {
                //设计模式下, 在没有选中状态下使能键盘操作换页 20180630
                if ((StartupManager.Instance.Mode == AppStartupMode.移动书写 && ServiceRegistry.Selection.Count == 0) || StartupManager.Instance.IsTeaching)
                {
                    // Up or PageUp (Key.Prior) goes back one page, and Down or PageDown (Key.Next)
                    // goes forward. DocumentVM?. skips the command when no document is attached.
                    switch (e.Key)
                    {
                        // 向上翻.
                        case Key.Up:
                        case Key.Prior:
                            // In teaching mode a game page can block paging. If the designer page
                            // is a game page and GameService.CanLeaveGame returns false, break
                            // leaves the switch without turning the page.
                            if (StartupManager.Instance.IsTeaching)
                            {
                                if (ServiceRegistry.DesignerPage.IsGamePage() &&!ServiceRegistry.GameService.CanLeaveGame())
                                {
                                        break;
                                }
                            }

                            DocumentVM?.PageControllerVM.PreviousPageCommand.Execute();                          
                            break;
                        // 向下翻.
                        case Key.Next:
                        case Key.Down:
                            if (StartupManager.Instance.IsTeaching)
                            {
                                if(ServiceRegistry.DesignerPage.IsGamePage() && !ServiceRegistry.GameService.CanLeaveGame())
                                {
                                    break;
                                }
                            }

                            DocumentVM?.PageControllerVM.NextPageCommand.Execute();
                            
                            break;
                    }
                }

                // Designer shortcuts apply only in 移动书写 mode, whatever the selection count. They
                // reach DocumentVM without a null check, so DocumentVM must be set before key
                // input arrives in this mode.
                if (StartupManager.Instance.Mode == AppStartupMode.移动书写)
                {
                    switch (e.Key)
                    {
                        //组合
                        case Key.G:
                            // Grouping needs at least two selected items, and ungrouping needs at
                            // least one.
                            if (ServiceRegistry.Selection.Count == 0)
                            {
                                break;
                            }
                            // ModifierKeys is compared with ==, so the exact combination matters.
                            // Ctrl+Shift+G ungroups, Ctrl+G groups only when more than one item is
                            // selected, and Ctrl+Alt+G or plain G does nothing. The same
                            // Ctrl+Shift versus Ctrl split repeats for L, K and the bracket keys.
                            if (System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) &&
                                DocumentVM.DesignerVM.Ungroup_Enabled())
                            {
                                DocumentVM.DesignerVM.UngroupCommand.Execute();
                            }
                            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control &&
                                    ServiceRegistry.Selection.Count > 1 &&
                                    DocumentVM.DesignerVM.Group_Enabled())
                            {
                                DocumentVM.DesignerVM.GroupCommand.Execute();
                            }
                            break;
                        //锁定
                        case Key.L:
                            if (System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift))
                            {
                                DocumentVM.DesignerVM.UnlockCommand.Execute();
                            }
                            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                            {
                                DocumentVM.DesignerVM.LockCommand.Execute();
                            }
                            break;
                        //添加、取消超链接
                        case Key.K:
                            if (System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift))
                            {
                                DocumentVM.DesignerVM.ClearLinkCommand.Execute();
                            }
                            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                            {
                                DocumentVM.DesignerVM.SetLinkCommand.Execute();
                            }
                            break;
                        //后移
                        case Key.Oem4:
                            // Key.Oem4 and Key.Oem6 are the [ and ] keys on a US layout.
                            // Ctrl+Shift+[ sends the selection to the back and Ctrl+[ moves it one
                            // step backward, and ] mirrors this toward the front.
                            if (System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift))
                            {
                                DocumentVM.DesignerVM.SendToBackCommand.Execute();
                            }
                            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                            {
                                DocumentVM.DesignerVM.SendBackwardCommand.Execute();
                            }
                            break;
                        //前移
                        case Key.Oem6:
                            if (System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift))
                            {
                                DocumentVM.DesignerVM.BringToFrontCommand.Execute();
                            }
                            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                            {
                                DocumentVM.DesignerVM.BringForwardCommand.Execute();
                            }
                            break;
                        //方向键
                        case Key.Up:
                            // Arrow keys run the press commands with or without modifiers. Left
                            // and Right are handled only here, while Up and Down may also have
                            // turned a page in the first switch.
                            DocumentVM.DesignerVM.PressUpCommand.Execute();
                            break;
                        case Key.Down:
                            DocumentVM.DesignerVM.PressDownCommand.Execute();
                            break;
                        case Key.Left:
                            DocumentVM.DesignerVM.PressLeftCommand.Execute();
                            break;
                        case Key.Right:
                            DocumentVM.DesignerVM.PressRightCommand.Execute();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError($"{ ex.ToString()}",ex);
            }
        }

        /// <summary>
        /// 窗体组件被释放后的回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinBase_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands control back to a calling program only when all three tests pass: a caller
                // path is configured, ProcessHelper.Instance.Check returns true for the configured
                // Caller, and the file exists. The registered main window is then minimized with a
                // taskbar entry, and the caller path is started with no arguments.
                if (!string.IsNullOrEmpty(StartupManager.AppConfig.CallerPath)
                    && ProcessHelper.Instance.Check(StartupManager.AppConfig.Caller)
                    && IOHelper.Instance.ExistsFile(StartupManager.AppConfig.CallerPath))
                {
                    // Minimizes ServiceRegistry.WinBase, which need not be this window.
                    ServiceRegistry.WinBase.Minimized(true);
                    ProcessHelper.Instance.Start(StartupManager.AppConfig.CallerPath, "");
                }

                // Cleanup runs in this order: game handle, tip window, document data (skipped when
                // no DocumentVM is registered), image resources for the current startup mode, then
                // Dispose and a forced garbage collection with pending finalizers drained.
                GameService.Instance.CloseGameHandle();
                TipsHelper.Instance.CloseTipWindow();
                ServiceRegistry.DocumentVM?.ReleaseAllData();                             //20181203

                TalmeRen.Common.ImageResourceManager.Instance.RemoveImageResource(StartupManager.Instance.Mode);

                this.Dispose();

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                // Shows only ex.Message, unlike the other handlers in this class, which show
                // ex.ToString().
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message,ex);
            }
        }

        /// <summary>
        /// 窗体组件被激活后的回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinBase_Activated(object sender, EventArgs e)
        {
            // Sets StartupManager's current window before calling Registry, so Registry overrides
            // can already read CurrentWin as this window.
            StartupManager.Instance.CurrentWin = this;
            StartupManager.Instance.CurrentWin.Registry();
        }

        /// <summary>
        /// 窗体组件关闭前的回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinBase_Closing(object sender, CancelEventArgs e)
        {
            // Only flags the close. The close is never cancelled here.
            IsClosing = true;
        }

        /// <summary>
        /// 处理一些鼠标移动的业务
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            //高速移动鼠标的时候系统光标将被隐藏，此处替代界面元素光标
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 处理一些触摸的业务
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            // Touch hides the arrow that OnPreviewMouseMove sets, and the next mouse move brings
            // it back.
            base.OnPreviewTouchDown(e);
            //隐藏界面元素光标
            Cursor = Cursors.None;
        }

        #region 重做状态和撤消状态
        /// <summary>
        /// 重做状态改变的回调函数
        /// </summary>
        public void RedoEnableState(bool state)
        {
            // Callback from HistoryHelper. With no DocumentVM the new state is dropped, and the
            // toolbar only learns the state on the next change.
            if (DocumentVM != null)
                DocumentVM.ToolBarVM.RedoState = state;
        }

        /// <summary>
        /// 撤消状态改变的回调函数
        /// </summary>
        public void UndoEnableState(bool state)
        {
            // Same rule as RedoEnableState, for the undo button.
            if (DocumentVM != null)
                DocumentVM.ToolBarVM.UndoState = state;
        }
        #endregion

        #region 加载提示

        /// <summary>
        /// 提示加载
        /// </summary>
        /// <param name="tip">提示内容</param>
        public void ShowLoadingTip(string tip, int progressMaxValue, int currentValue)
        {
            // Dispatcher.Invoke is synchronous: a background caller blocks until the tip is shown,
            // and a call from the UI thread runs inline. In teaching mode the progress values are
            // ignored, and a tip message with auto close off is shown instead of the status bar.
            this.Dispatcher.Invoke(() =>
            {
                    try
                    {
                    if (StartupManager.Instance.IsTeaching)
                        ShowTipMsg(tip, false, 5);
                    else
                        ShowStatusTip(tip, progressMaxValue, currentValue);
                }
                    catch (Exception ex)
                    {
                      TalmeRen.ExMessageBox.ShowMessageBox.ShowError($"{ ex.ToString()}",ex);
                }
            });
            }
            
        /// <summary>
        /// 关闭加载提示
        /// </summary>
        public void HiddenLoadingTip()
        {
            // Mirrors ShowLoadingTip. Teaching mode hides the tip window and other modes hide the
            // status tip, both synchronously on the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                    try
                    {
                    if (StartupManager.Instance.IsTeaching)
                        TipsHelper.Instance.HideTipWindow();
                    else
                        HiddenStatusTip();
                }
                    catch (Exception ex)
                    {
                      TalmeRen.ExMessageBox.ShowMessageBox.ShowError($"{ ex.ToString()}",ex);
                }
            });
            }

        /// <summary>
        /// 关闭提示
        /// </summary>
        public void HideTipWindow()
        {
            TipsHelper.Instance.HideTipWindow();
            }

        /// <summary>
        /// 通用tip提示条
        /// </summary>
        protected void ShowTip(string tip, double placementTargetWidth, double marginTop, bool isAutoClose = true, int autoCloseInterval = 5, int fontSize = 12)
        {
            // Anchors the tip at the window's top-left corner in screen coordinates, and
            // PointToScreen requires the window to be shown or WPF throws. From another thread the
            // call is queued at Send priority, and ShowTip returns without waiting.
            if (this.Dispatcher.CheckAccess())
            {
                TipsHelper.Instance.ShowTip(tip, this.PointToScreen(new Point(0, 0)), placementTargetWidth, marginTop, isAutoClose, autoCloseInterval, fontSize);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    TipsHelper.Instance.ShowTip(tip, this.PointToScreen(new Point(0, 0)), placementTargetWidth, marginTop, isAutoClose, autoCloseInterval, fontSize);
                }, DispatcherPriority.Send);
            }
        }

        #endregion

        #region 虚函数

        /// <summary>
        /// 改变平板录制模式
        /// </summary>
        public virtual void ChangeEasyBoard()
        {

        }


        /// <summary>
        /// 拷贝屏幕
        /// </summary>
        public virtual void ModeCopy()
        {

        }

        /// <summary>
        /// 扩屏模式显示录制板
        /// </summary>
        public virtual void ModeExtend()
        {

        }

        /// <summary>
        /// 显示平板录制模式画板
        /// </summary>
        public virtual void ShowEasyBoard()
        {

        }

        /// <summary>
        /// 隐藏平板录制模式画板
        /// </summary>
        public virtual void HideEasyBoard()
        {

        }

        /// <summary>
        /// 桌面打开
        /// </summary>
        public virtual void ShowDesktop()
        {

        }

        //显示半桌面
        public virtual void HalfShowDesktop()
        {

        }

        /// <summary>
        /// 显示全屏桌面
        /// </summary>
        public virtual void AllShowDesktop()
        {

        }

        public virtual void HalfDesktop()
        {

        }

        /// <summary>
        /// 桌面切换
        /// </summary>
        public virtual void ChangeDesktop()
        {

        }

        /// <summary>
        /// 桌面中平板录制切换
        /// </summary>
        public virtual void DesktopChangeEasyBoard()
        {

        }

        /// <summary>
        /// 主屏关闭桌面
        /// </summary>
        public virtual void CloseDesktop()
        {

        }

        /// <summary>
        /// 辅屏关闭桌面
        /// </summary>
        public virtual void SnapCloseDesktop()
        {

        }

        /// <summary>
        /// 桌面模式下在主窗体隐藏拷贝屏幕和扩屏
        /// </summary>
        public virtual void DesktopHideTeachingCopyAndExtende()
        {

        }

        /// <summary>
        /// 桌面模式下在主窗体显示拷贝屏幕和扩屏
        /// </summary>
        public virtual void DesktopShowTeachingCopyAndExtende()
        {

        }

        /// <summary>
        /// 用于初始化被还原的文档，虚方法提供给子类重写。
        /// </summary>
        public virtual void InitAllData(List<PageVM> lstPageVM)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void InitPage()
        {

        }

        /// <summary>
        /// By default returns the globally registered document rather than anything owned by this
        /// window. Derived windows can override this.
        /// </summary>
        public virtual SWDocument GetDocument()
        {
            return ServiceRegistry.SwDocument;
        }

        
      

        /// <summary>
        /// 增加初始化界面
        /// </summary>
        /// <param name="page"></param>
        public virtual void AddInitPage(PageVM page)
        {

        }

        /// <summary>
        /// 根据图片增加一页
        /// </summary>
        /// <param name="strImagePath"></param>
        public virtual void AddPageByImage(string strImagePath)
        {

        }

        /// <summary>
        /// 选中某页
        /// </summary>
        /// <param name="pageNumber"></param>
        public virtual void SelectPage(int pageNumber)
        {

        }

        /// <summary>
        /// 关闭所有的弹出
        /// </summary>
        public virtual void CloseAllPopup()
        {
        }

        /// <summary>
        /// 关闭除了白板外其他弹出窗体(扫一扫等)
        /// </summary>
        public virtual void CloseAllExcept()
        {
            // Popups are closed only when ElementManager holds no UcScratchPaper. If one is
            // registered, nothing is closed at all.
            if (ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>() == null)
            {
                CloseAllPopup();
            }
        }

        /// <summary>
        /// 状态栏显示提示信息
        /// </summary>
        /// <param name="tip"></param>
        public virtual void ShowStatusTip(string tip, int maxValue = 0, int currentValue = 0)
        {

        }

        /// <summary>
        /// 隐藏状态栏
        /// </summary>
        public virtual void HiddenStatusTip()
        {

        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="tip"></param>
        public virtual void ShowTipMsg(string tip, bool isAutoClose = true, int autoCloseInterval = 5)
        {

        }

        /// <summary>
        /// 展示测试日志
        /// </summary>
        /// <param name="message"></param>
        public virtual void ShowTestLog(string message)
        {
        }

        /// <summary>
        /// 打开备注
        /// </summary>
        public virtual void OpenComment()
        {

        }

        /// <summary>
        /// 打开组备注
        /// </summary>
        public virtual void OpenGroupComment()
        {

        }

        /// <summary>
        /// 将当前窗体注册到全局服务统一类
        /// </summary>
        public virtual void Registry()
        {
            // Clears ElementManager first, so after activation it holds only this window plus
            // whatever overrides add after calling base.
            ServiceRegistry.Get<ElementManager>().Clear();
            ServiceRegistry.Get<ElementManager>().Add(this);
        }

        /// <summary>
        /// 批改作业
        /// </summary>
        public virtual void ShowHomework()
        {

        }

        /// <summary>
        /// 显示资源库
        /// </summary>
        public virtual void ShowResourceCenter()
        {

        }

        /// <summary>
        /// 教学说明
        /// </summary>
        public virtual void ShowInstructions()
        {

        }

        /// <summary>
        /// 显示小窗教学
        /// </summary>
        public virtual void ShowMinorTeaching()
        {

        }

        /// <summary>
        /// 隐藏小窗教学
        /// </summary>
        public virtual void HideMinorTeaching()
        {

        }

        /// <summary>
        /// 显示教学
        /// </summary>
        public virtual void ShowTeaching()
        {
        }

        /// <summary>
        /// 隐藏桌面
        /// </summary>
        public virtual void HideDesktop()
        {

        }

        /// <summary>
        /// 多媒体时让其他窗体最小化
        /// </summary>
        public virtual WinBase GetWinTeaching()
        {
            // The default returns this window, and overrides can return a different one.
            return this;
        }

        /// <summary>
        /// 清屏
        /// </summary>
        public virtual void MinorClearScreen()
        {

        }

        /// <summary>
        /// 显示指定的前/后一页
        /// </summary>
        public virtual void MinorDisplaySelectedNextPage()
        {

        }

        /// <summary>
        /// 窗体最小化
        /// </summary>
        /// <param name="isShowInTask">是否显示在任务栏</param>
        public void Minimized(bool isShowInTask)
        {
            //必须设置显示任务栏属性设置后WindowState才能设置到最小化状态
            //wpf不能设置个数为0的Rect
            this.ShowInTaskbar = true;
            if (this.WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Minimized;
            }
            // After minimizing, the caller's taskbar choice is applied. In 移动书写 and 投影 modes the
            // window is also hidden, which takes it off screen and off the taskbar whatever that
            // choice was.
            this.ShowInTaskbar = isShowInTask;
            if (StartupManager.Instance.Mode == AppStartupMode.移动书写)
            {
                this.Hide();
            }
            if (StartupManager.Instance.Mode == AppStartupMode.投影)
            {
                this.Hide();
            }

            // When a secondary-screen window exists, HideEasyBoard is called on
            // ServiceRegistry.WinBase, which may differ from the window being minimized.
            if (ScreenHelper.Instance.WinBaseSecondary != null)
            {
                ServiceRegistry.WinBase.HideEasyBoard();
            }
        }

        /// <summary>
        /// 窗体最大化
        /// </summary>
        public void Maximized()
        {
            // In 决策机 mode the window is shown and placed only if it is currently hidden, using the
            // secondary screen's working area for position and size. If it is already visible, it
            // is neither shown nor moved. Other modes call Show every time.
            if (StartupManager.Instance.Mode == AppStartupMode.决策机)
            {
                if (!this.IsVisible)
                {
                    this.Show();
                    var workArea = ScreenHelper.Instance.WorkingSecondaryArea();
                    IntPtr hWin = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    var left = workArea.Left;
                    var top = workArea.Top;
                    var width = workArea.Width;
                    var height = workArea.Height;
                    // Uses the native handle, which exists once Show has run, to set position and
                    // size in one call.
                    Win32APIHelper.SetWindowPos(hWin, new IntPtr(-2), left, top, width, height, 0x0040);
                }
            }
            else
            {
                this.Show();
            }
            // With the MetroWindow max/restore button hidden, the window goes to Normal instead of
            // Maximized, so its normal bounds are kept.
            if (!ShowMaxRestoreButton)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
            // ShowInTaskbar becomes false only when ScreenModeHelper.GetScreen returns 2. Any
            // other value keeps the taskbar entry.
            int screenMode = ScreenModeHelper.GetScreen();

            if(screenMode == 2)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
            }

            // When activation succeeds it raises Activated, which makes this the current window
            // and re-registers it.
            this.Activate();
        }
        #endregion

        #region 剪切板相关实现
        /// <summary>
        /// Execute a cut command (ctrl-x).
        /// </summary>
        public void Cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Clipboard and selection commands go through ServiceRegistry.DesignerVM, the globally
            // registered designer, not through this window's DocumentVM as the key handler does.
            ServiceRegistry.DesignerVM.CutCommand.Execute();
        }

        /// <summary>
        /// Execute a copy command (ctrl-c).
        /// </summary>
        public void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceRegistry.DesignerVM.CopyCommand.Execute();
        }

        /// <summary>
        /// Can execute copy command (ctrl-c).
        /// </summary>
        private void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute starts false in WPF. It becomes true only when page shortcuts are enabled
            // or the designer canvas has at least one selected item, so with shortcuts off and an
            // empty selection Copy stays disabled.
            if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable ||
                ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.Count() > 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Execute a paste command (ctrl-v).
        /// </summary>
        public void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceRegistry.DesignerVM.PasteByKeyboardCommand.Execute();
        }

        /// <summary>
        /// Can execute paste command (ctrl-v).
        /// </summary>
        private void Paste_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ServiceRegistry.DesignerPage.CheckPasteEnable();
        }

        /// <summary>
        /// Execute a delete command.
        /// </summary>
        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // When page shortcuts are enabled, the page controller's delete runs and the return
            // keeps the designer delete from also running. Otherwise the designer's delete runs.
            if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable)
            {
                ServiceRegistry.DocumentVM.PageControllerVM.DeleteCommand.Execute();
                return;
            }
            ServiceRegistry.DesignerVM.DeleteCommand.Execute();
        }

        /// <summary>
        /// Can execute delete command.
        /// </summary>
        private void Delete_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same enabling rule as Copy_Enabled: shortcuts on or a non-empty selection.
            if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable ||
                ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.Count() > 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Execute a undo command (ctrl-z).
        /// </summary>
        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Undo and redo go through the toolbar commands. UndoEnableState and RedoEnableState
            // update those commands' state when a HistoryHelper was created.
            ServiceRegistry.DocumentVM.ToolBarVM.UndoCommand.Execute();
        }

        /// <summary>
        /// Execute a redo command (ctrl-y).
        /// </summary>
        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceRegistry.DocumentVM.ToolBarVM.RedoCommand.Execute();
        }

        /// <summary>
        /// Execute a select all command (ctrl-a).
        /// </summary>
        private void SelecteAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceRegistry.DesignerVM.SelectAllCommand.Execute();
        }

        /// <summary>
        /// Execute a save all command (ctrl-s).
        /// </summary>
        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Ctrl+S acts only in 移动书写 mode, where it runs the toolbar export command. In other
            // modes the command is accepted but does nothing.
            if (StartupManager.Instance.Mode == AppStartupMode.移动书写)
            {
                ServiceRegistry.DocumentVM.ToolBarVM.ExportXBDCommand.Execute();
            }
        }
        #endregion

        #region 动画相关实现
        /// <summary>
        /// 动画开始
        /// </summary>
        public void OnProgressStarted(object sender, ProgressHandleEventArgs e)
        {
            // Every handler in this region runs directly on the UI thread, or otherwise queues the
            // work at Send priority without waiting. Here IsProgressing goes false and popups
            // close before subscribers see the start, and the event is raised with this.Content as
            // sender.
            if (this.Dispatcher.CheckAccess())
            {
                IsProgressing = false;
                CloseAllPopup();
                ProgressStarted?.Invoke(this.Content, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    IsProgressing = false;
                    CloseAllPopup();
                    ProgressStarted?.Invoke(this.Content, e);
                }, DispatcherPriority.Send);
            }
            //秒下载由子窗体处理
            if (e.Type != AnimationType.Secondary && e.Type != AnimationType.EduVandioSoftware)
            {
                // MinorWin is notified on the calling thread right away, which may be before the
                // queued UI work above has run.
                MinorWin?.OnProgressStarted(sender, e);
            }
        }

        /// <summary>
        /// 动画执行中
        /// </summary>
        public void OnProgressing(object sender, ProgressHandleEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                // Changes no state and only relays to subscribers such as the
                // AnimationEventHelper.
                Progressing?.Invoke(this.Content, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    Progressing?.Invoke(this.Content, e);
                }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 动画结束
        /// </summary>
        public void OnProgressEnd(object sender, ProgressHandleEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                // Ending restores IsProgressing to true before subscribers are told.
                IsProgressing = true;
                ProgressEnd?.Invoke(this.Content, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    IsProgressing = true;
                    ProgressEnd?.Invoke(this.Content, e);
                }, DispatcherPriority.Send);
            }
            // Unlike the start, end, error, cancel and exit are forwarded to MinorWin for every
            // animation type.
            MinorWin?.OnProgressEnd(sender, e);
        }

        /// <summary>
        /// 动画播放异常函数
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">异常参数</param>
        public void OnProgressError(object sender, ProgressHandleEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                IsProgressing = true;
                ProgressError?.Invoke(this.Content, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    IsProgressing = true;
                    ProgressError?.Invoke(this.Content, e);
                }, DispatcherPriority.Send);
            }
            MinorWin?.OnProgressError(sender, e);
        }

        /// <summary>
        /// 动画播放取消函数
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">空参数</param>
        public void OnProgressCancel(object sender, EventArgs e)
        {
            // Reached from AnimationEventHelper.ProgressCancel, wired in the constructor. The
            // window's own ProgressCancel is raised with the window as sender, not its Content.
            if (this.Dispatcher.CheckAccess())
            {
                IsProgressing = true;
                ProgressCancel?.Invoke(this, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    IsProgressing = true;
                    ProgressCancel?.Invoke(this, e);
                }, DispatcherPriority.Send);
            }
            MinorWin?.OnProgressCancel(sender, e);
        }
        /// <summary>
        /// 退出动画播放函数
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">空参数</param>
        public void OnProgressExit(object sender, EventArgs e)
        {
            // Exit follows the same path as cancel, including the reset of IsProgressing and
            // forwarding to MinorWin.
            if (this.Dispatcher.CheckAccess())
            {
                IsProgressing = true;
                ProgressExit?.Invoke(this, e);
            }
            else
            {
                this.Dispatcher.InvokeAsync(() =>
                {
                    IsProgressing = true;
                    ProgressExit?.Invoke(this, e);
                }, DispatcherPriority.Send);
            }
            MinorWin?.OnProgressExit(sender, e);
        }

        #endregion

        #region 释放所有数据

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only forces a collection and suppresses finalization. The resource release for a
            // closing window happens in WinBase_Closed before it calls this method.
            GC.Collect();
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Second window that mirrors progress notifications. This class never assigns it, and
        /// every use goes through ?., so null is allowed.
        /// </summary>
        public WinBase MinorWin { get; set; }


    }
}
