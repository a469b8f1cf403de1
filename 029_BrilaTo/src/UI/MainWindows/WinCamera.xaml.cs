/*
 * Runs the camera window, which holds camera and image pages. The constructor shows a loading
 * dialog unless the screen mode is 2, then builds a DocumentVM around a CameraPagesControllerVM
 * and registers the window's elements. On Loaded it sets the camera status tip, hooks window
 * messages so that plugging or unplugging a device refreshes the camera list, and checks for
 * updates on a background task. A QR scanner overlay can be laid over the content and is taken
 * down either by its exit callback or on its first result. Page compare mode puts a CompareView on
 * a hidden blank page and mirrors the controller's multi-selection into it through
 * lastSelectedPages; ShowPageCompareView must run before InitComparePages, and ExitCompareView
 * undoes what ShowPageCompareView set up.
 */
using BrilaTo.UserControls.PageList;
using BrilaTo.UserControls.ToolBar;
using BrilaTo.ViewModel;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.CameraLib;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Update;
using TalmeRen.Enumerates;
using TalmeRen.PageCompare;
using TalmeRen.QrCodeScanner;
using TalmeRen.Update;
using TalmeRen.Utilities;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.Generic;
using BribeRex.UserControls.PageList;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Linq;
using TalmeRen.ExMessageBox;

namespace BrilaTo.UI.MainWindows
{
    /// <summary>
    /// 复合演播室窗体
    /// </summary>
    public partial class WinCamera : WinBase
    {
        /// <summary>
        /// Scanner overlay while it is shown, null otherwise; ShowScanner sets it, and HideScanner
        /// and GotScannerResult clear it.
        /// </summary>
        private ScannerView qrCodeScaner;

        /// <summary>
        /// Pages currently shown as items in compareView, kept in step with the multi-selection by
        /// pagesController_MultiSelectionChanged and emptied by ExitCompareView.
        /// </summary>
        private List<PageVM> lastSelectedPages = new List<PageVM>();

        /// <summary>
        /// Remembers the sync setting so it can be applied when compareView is created later in
        /// ShowPageCompareView, since the view may not exist when the setting changes.
        /// </summary>
        private bool isCompareItemSyncGuesture;

        /// <summary>
        /// Pages whose guid equals this value are never added as compare items.
        /// </summary>
        private Guid tempPageID;
        /// <summary>
        /// Guid of the page that was selected just before the compare page was opened;
        /// InitComparePages adds it to the multi-selection.
        /// </summary>
        private Guid previewPage;

        /// <summary>
        /// Hidden blank page that hosts compareView; ExitCompareView removes it from the page list.
        /// </summary>
        private PageVM tempPage;
        /// <summary>
        /// 图片对比视图
        /// </summary>
        private CompareView compareView;

        /// <summary>
        /// Guid of the page selected when jumping out of the compare view to a single page, so the
        /// back button can return to it.
        /// </summary>
        private Guid compareViewID;

        private bool isDoSomePostActionsAfterWinCameraStateChanged;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WinCamera()
        {
            // Any failure during construction is shown in an error box rather than thrown, so the
            // window can be left partly set up.
            try
            {
                // ShowDialog blocks until the loading page closes, so InitializeComponent only
                // runs after it.
                if (ScreenModeHelper.GetScreen() != 2)
                {
                    var loadingPage = new LoadingPage();
                    loadingPage.ShowDialog();
                }

                InitializeComponent();

                // Runs after InitializeComponent because it registers named XAML controls;
                // DocumentVM is still null at this point, so the page-content step inside Registry
                // is skipped.
                this.Registry();

                //设置默认背景
                ServiceRegistry.SetDefaultBackground(AppStartupMode.GV);

                var cameraPageVM = new CameraPagesControllerVM();
                this.DocumentVM = new DocumentVM(cameraPageVM);
                this.DataContext = this.DocumentVM;

                //设置画板模式
                this.DesignerMode = new DesignerMode(SWOperationType.Comment);

                //初始化事件
                this.InitEvent();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Loaded 事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinCamera_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-applies the current selection now that the visual tree exists.
                this.DocumentVM.PageControllerVM.RefreshSelected();

                if (CameraService.Instance.IsCameraExist)
                {
                    (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.Normal);
                }
                else
                {
                    (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(
                        CameraPageStatus.NoDevice);
                }

                // Starts in comment mode, matching the mode set in the constructor.
                DesignerMode.SetOperationType(SWOperationType.Comment);

                //默认手势缩放模式
                this.ucBottomToolBar.rdoGestureZoom.IsChecked = true;

                //异步检测更新
                var source = PresentationSource.FromVisual(this) as HwndSource;
                // The HwndSource only exists once the window has a handle, which is why the hook
                // is added here rather than in the constructor; WndProc then receives every window
                // message.
                if (source != null)
                {
                    source.AddHook(WndProc);
                    UsbNotification.RegisterUsbDeviceNotification(source.Handle);
                }

                // The update config is fetched off the UI thread, and the result is applied on the
                // dispatcher. Only exceptions thrown inside this task reach the ContinueWith;
                // failures inside the BeginInvoke delegate happen later on the UI thread.
                Task.Factory.StartNew(() =>
                {
                    var updateConfig = UpdateHelp.Instance.GetUpdateConfig(StartupManager.AppConfig.UpdateConfigUrl);

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (updateConfig != null)
                        {
                            var isNewestVersion = UpdateHelp.Instance.CheckNewestVersion(
                                StartupManager.AppConfig.Version,
                                updateConfig.VersionCode);
                            if (!isNewestVersion)
                            {
                                // A forced update starts at once; otherwise only the flag is set,
                                // and it is always true here because this branch needs
                                // isNewestVersion to be false.
                                if (updateConfig.ForcedUpdate == true)
                                {
                                    UpdateHelp.Instance.StartUpdate(StartupManager.AppConfig);
                                }
                                else
                                {
                                    StartupManager.AppConfig.BoolNewestVersion = !isNewestVersion;
                                }
                            }
                        }
                    }));
                }).ContinueWith(a =>
                {
                    // The continuation runs whether the task succeeded or not, so the faulted
                    // state is checked before reporting.
                    if (a.IsFaulted == true)
                    {
                        ShowMessageBox.ShowError(a.Exception?.Message, a.Exception);
                    }
                });
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Activated事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinCamera_Activated(object sender, EventArgs e)
        {
            // Sets the startup mode again each time the window gains focus.
            StartupManager.Instance.Mode = AppStartupMode.GV;
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinCamera_Closing(object sender, EventArgs e)
        {
            try
            {
                // The rotation of the first camera or image element on the current page is saved
                // under "BrilaToDblRotation". Any exception, such as no page being selected, is
                // swallowed so that closing always goes ahead.
                var element = this.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.SwPage.LstSwElement
                    .FirstOrDefault(p =>
                        p is SWCamera ||
                        p is SWImage);

                if (element != null)
                {
                    IOHelper.Instance.SetIsolatedStorageFileByKey(
                        "BrilaToDblRotation",
                        element.DblRotate.ToString());
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Win32 device-change message and its event codes.
            const int WM_DEVICECHANGE = 0x0219;
            const int DBT_DEVICEARRIVAL = 0x8000;
            const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

            if (msg == WM_DEVICECHANGE)
            {
                // Arrival and removal both refresh the camera list; other device events are
                // ignored.
                switch (wParam.ToInt32())
                {
                    case DBT_DEVICEARRIVAL:
                        this.ucBottomToolBar.RefreshCamera();
                        break;
                    case DBT_DEVICEREMOVECOMPLETE:
                        this.ucBottomToolBar.RefreshCamera();
                        break;
                    default:
                        break;
                }
            }

            // Returns zero and leaves handled false, so other handlers still see the message.
            return IntPtr.Zero;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            // Lifecycle handlers; the Loaded handler relies on the window handle and the toolbar
            // existing.
            this.Loaded += this.WinCamera_Loaded;
            this.Activated += this.WinCamera_Activated;
            this.Closing += this.WinCamera_Closing;

            //页面列表事件
            this.plDisplayPage.InitEvent();
        }

        /// <summary>
        /// 初始化所有数据 AKA 还原所有数据
        /// </summary>
        public override void InitAllData(List<PageVM> lstPageVM)
        {
            // The base runs first, then the page list is rebuilt from lstPageVM.
            base.InitAllData(lstPageVM);
            if (this.DocumentVM.PageControllerVM.LstPageVM != null)
            {
                //这个东西不能直接赋值，赋值了的话，Observer的通知事件会乱掉。
                this.DocumentVM.PageControllerVM.LstPageVM.Clear();
            }

            // Pages are added one at a time to the existing collection, so its order matches
            // lstPageVM.
            lstPageVM.ForEach(p =>
            {
                this.DocumentVM.PageControllerVM.LstPageVM.Add(p);
            });
        }

        /// <summary>
        /// 通过图片添加页
        /// </summary>
        /// <param name="strImagePath"></param>
        public override void AddPageByImage(string strImagePath)
        {
            // New pages from images are always 1920 by 1080.
            this.DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920, 1080), false);
        }

        /// <summary>
        /// 选择页
        /// </summary>
        /// <param name="pageNumber"></param>
        public override void SelectPage(int pageNumber)
        {
            // Pages are numbered from 0 here and SelectPageByIdx matches number pageIndex + 1, so the
            // page at list index pageNumber is selected by pageNumber - 1.
            this.DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber - 1);
        }

        /// <summary>
        /// 关闭所有Popup
        /// </summary>
        public override void CloseAllPopup()
        {
            // Closes the toolbar popups and also clears the view-model flags for the eraser and
            // "more" panels.
            this.ucBottomToolBar.CloseAllPopup();

            this.DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
            this.DocumentVM.ToolBarVM.IsShowMoreView = false;
        }

        /// <summary>
        /// 隐藏所有的元素
        /// </summary>
        public void HideAllElement()
        {
            // ShowAllElement only restores the toolbar, so the page container stays hidden after a
            // hide/show pair.
            this.CloseAllPopup();
            this.ucPagelistContainer.HidePageContainer();
            this.ucBottomToolBar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 显示所有的元素
        /// </summary>
        public void ShowAllElement()
        {
            this.ucBottomToolBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 服务注册
        /// </summary>
        public override void Registry()
        {
            // The base registration runs first; then this window's own controls are added to the
            // shared ElementManager.
            base.Registry();

            ServiceRegistry.Get<ElementManager>().Add(this.ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(this.SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(this.ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(this.plExtend);
            ServiceRegistry.Get<ElementManager>().Add(this.InkPanel);
            // The page content is set only when a page is selected; it is skipped during
            // construction because DocumentVM is still null then.
            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
                ServiceRegistry.Get<ElementManager>().Set(this.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
        }

        /// <summary>
        /// 增加临时UI元素
        /// </summary>
        /// <param name="uIElement"></param>
        public void AddTempUIElement(UIElement uIElement)
        {
            // Assumes the window content is a Panel; any other content makes the cast give null,
            // and the next line throws.
            var panel = (this.Content as Panel);

            panel.Children.Add(uIElement);
        }

        /// <summary>
        /// 移除临时UI元素
        /// </summary>
        /// <param name="uIElement"></param>
        public void RemoveTempUIElement(UIElement uIElement)
        {
            var panel = (this.Content as Panel);
            panel.Children.Remove(uIElement);
        }

        #region 扫描

        /// <summary>
        /// 显示扫描界面
        /// </summary>
        public void ShowScanner()
        {
            // A new scanner is built on every call; the field keeps it so that either callback can
            // tear it down.
            this.qrCodeScaner = new ScannerView();
            this.qrCodeScaner.ExitScanCallback = () =>
            {
                this.HideScanner();
            };
            // On a result the scanner closes itself, without waiting for the user to exit.
            this.qrCodeScaner.GotResultCallback = this.GotScannerResult;
            this.AddTempUIElement(this.qrCodeScaner);
            this.qrCodeScaner.StartScanning(200);
            // Hides the rest of the UI after the overlay is added, turns off multi-selection and
            // returns to comment mode.
            this.HideAllElement();
            (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).IsMultiType = false;
            this.ucPagelistContainer.RevertButtonState();

            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Comment);
        }

        /// <summary>
        /// 隐藏扫描界面
        /// </summary>
        public void HideScanner()
        {
            // Stops scanning, removes the overlay, restores the toolbar, then drops the reference
            // and forces a collection to release the scanner's resources.
            this.qrCodeScaner?.StopScanning();
            this.RemoveTempUIElement(this.qrCodeScaner);
            this.ShowAllElement();
            this.qrCodeScaner = null;
            System.GC.Collect();
        }

        /// <summary>
        /// 扫描到结果
        /// </summary>
        /// <param name="adress"></param>
        private void GotScannerResult(string adress)
        {
            // Only absolute http or https addresses are opened with the system's default handler;
            // anything else, such as plain text, is dropped, but the scanner still closes.
            Uri uri;
            if (Uri.TryCreate(adress, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
            // Same teardown as HideScanner, except that the stop call has no null check.
            this.qrCodeScaner.StopScanning();
            this.RemoveTempUIElement(this.qrCodeScaner);
            this.ShowAllElement();
            this.qrCodeScaner = null;
            System.GC.Collect();
        }
        #endregion

        /// <summary>
        /// 多选中回调事件处理函数
        /// </summary>
        /// <param name="multiSelected"></param>
        void pagesController_MultiSelectionChanged(List<PageVM> multiSelected)
        {
            // First pass: each newly selected page, apart from the one matching tempPageID,
            // becomes a compare item. The cover page, with page number 0, is passed with the flag
            // set to true.
            foreach (var item in multiSelected)
            {
                if (!lastSelectedPages.Contains(item))
                {
                    //如果当前添加的不是一个预留页则添加
                    if (!item.SwPage.Guid.Equals(this.tempPageID))
                    {
                        this.lastSelectedPages.Add(item);
                        this.compareView.AddCompareItem(item.PageVisual, item.SwPage.IntPageNumber == 0/*封面（第0页）不参与比对*/);
                    }
                }
            }

            //先筛选需要删掉的项。
            var itemsToRemoveFromSelection = new List<PageVM>();
            // Second pass: pages no longer selected lose their compare item and are collected for
            // removal.
            foreach (PageVM item in lastSelectedPages)
            {
                if (!multiSelected.Contains(item))
                {
                    itemsToRemoveFromSelection.Add(item);
                    this.compareView.RemoveCompareItem(item.PageVisual);
                }
            }

            // If nothing was tracked, nothing can have been collected for removal either, so
            // returning early changes nothing.
            if (lastSelectedPages.Count < 1)
            {
                return;
            }

            //稳定的移除现有项。这部分要放在后面做，否则直接移出去遍历器出问题。
            foreach (PageVM item in itemsToRemoveFromSelection)
            {
                // Removal is done in a separate loop because changing lastSelectedPages while the
                // loop above runs over it would throw.
                lastSelectedPages.Remove(item);
            }
        }

        /// <summary>
        /// 页面对比跳转页面事件
        /// </summary>
        /// <param name="visual"></param>
        private void OnJumpToPage(Visual visual)
        {
            // The visual is expected to be a DesignerPage; any other type makes page null.
            DesignerPage page = visual as DesignerPage;

            //退出对比界面路由
            this.compareViewID = this.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.Guid;

            var id = page.SwPage.Guid;
            //跳转页面
            this.DocumentVM.PageControllerVM.SelectPageByGuid(id);

            //显示按钮
            this.btnBack.Visibility = Visibility.Visible;
            // While a single page is viewed from compare mode, the page list is hidden and the
            // back and export buttons are shown.
            this.ucPagelistContainer.exportToBoardButton.Visibility = Visibility.Visible;
            this.ucPagelistContainer.Visibility = Visibility.Hidden;

            this.ucBottomToolBar.ChangeOperationType(SWOperationType.Comment);
        }

        /// <summary>
        /// Reverses OnJumpToPage: selects the stored compare page again, shows the page list and
        /// restores compare mode; the export button stays visible.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            //退出对比界面路由
            //跳转页面
            this.DocumentVM.PageControllerVM.SelectPageByGuid(this.compareViewID);
            //隐藏
            this.btnBack.Visibility = Visibility.Collapsed;
            this.ucPagelistContainer.Visibility = Visibility.Visible;
            this.ucBottomToolBar.ChangeOperationType(SWOperationType.PageCompare);
        }

        public void ExitCompareView()
        {
            // Comment mode is restored even when no compare view is open.
            this.ucBottomToolBar.ChangeOperationType(SWOperationType.Comment);

            if (this.compareView == null) return;

            // Every compare item is cleared before the tracking list is emptied, so the next
            // compare session starts empty.
            foreach (var item in this.lastSelectedPages)
            {
                this.compareView.RemoveCompareItem(item.PageVisual);
            }

            lastSelectedPages.Clear();

            if (this.compareView == null)
                return;

            this.compareView.Visibility = Visibility.Collapsed;
            this.plExtend.Visibility = Visibility.Visible;
            this.plDisplayPage.Visibility = Visibility.Visible;
            this.ucBottomToolBar.btnRedo.Visibility = Visibility.Visible;
            (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).MultiSelectionChanged -= pagesController_MultiSelectionChanged;

            //删除对比界面缓存的页面
            if (this.tempPage != null && this.DocumentVM.PageControllerVM.LstPageVM.Contains(tempPage))
            {
                this.DocumentVM.PageControllerVM.LstPageVM.Remove(tempPage);
            }

            // Clearing the field makes the next ShowPageCompareView build a fresh view and host
            // page.
            this.compareView = null;

            System.GC.Collect();
        }

        /// <summary>
        /// 设置对比界面联动模式
        /// </summary>
        /// <param name="isSync"></param>
        private void SetCompareSyncMode(bool isSync)
        {
            // Unlike SetCompareItemsSyncGuesture, this expects compareView to exist and does not
            // store the setting.
            this.compareView.IsItemsSyncGuesture = isSync;
        }

        /// <summary>
        /// 删除页面
        /// </summary>
        /// <param name="item"></param>
        private void OnCompareViewDelete(Visual item)
        {
            // Finds the tracked page that owns the deleted visual; unknown visuals are ignored.
            var findPage = this.lastSelectedPages.FirstOrDefault(p => p.PageVisual.Equals(item) || p.PageVisual == item);
            if (findPage == null) return;
            (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).MultiRemove(findPage.SwPage.Guid);
            this.lastSelectedPages.Remove(findPage);
        }

        /// <summary>
        /// 设置联动/独立操作状态
        /// </summary>
        /// <param name="isSync">联动状态</param>
        public void SetCompareItemsSyncGuesture(bool isSync)
        {
            // The value is stored first, so it also applies to a compare view created later.
            this.isCompareItemSyncGuesture = isSync;
            if (this.compareView != null)
            {
                this.compareView.IsItemsSyncGuesture = isSync;
            }
        }

        /// <summary>
        /// 显示页面对比界面
        /// </summary>
        public void ShowPageCompareView()
        {
            // The operation type is set on every call, but the view and its host page are built
            // only once, while compareView is null.
            this.ucBottomToolBar.ChangeOperationType(SWOperationType.PageCompare);

            if (this.compareView == null)
            {
                // The hidden host page is 1920 by 1080, and compareView is sized to match it.
                PageVM item = new PageVM(1920, 1080);   // 创建一个空白页，用来当图片对比的壳。
                this.tempPage = item;
                item.BlHidden = true;
                this.compareView = new CompareView
                {
                    IsItemsSyncGuesture = this.isCompareItemSyncGuesture,
                    Height = item.SwPage.DblHeight,
                    Width = item.SwPage.DblWidth
                };
                (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).MultiSelectionChanged += pagesController_MultiSelectionChanged;
                this.compareView.OnDeleteCallback = OnCompareViewDelete;
                this.compareView.OnJumpToPageCallback = OnJumpToPage;

                // compareView is placed at index 0 of the host page content.
                item.PageContent.AddControl(0, this.compareView);
                // The previous selection is recorded before the host page is selected, which
                // replaces it.
                previewPage = this.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.Guid;

                //添加临时页面来放置对比图片
                this.DocumentVM.PageControllerVM.LstPageVM.Add(item);
                this.DocumentVM.PageControllerVM.SelectPageByGuid(item.SwPage.Guid);
            }
        }

        /// <summary>
        /// Needs ShowPageCompareView first, because tempPage is null before then. Adds the page
        /// that was showing and removes the host page from the multi-selection, so the comparison
        /// starts with the previous page.
        /// </summary>
        public void InitComparePages()
        {
            (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).MultiAdd(this.previewPage);
            (this.DocumentVM.PageControllerVM as CameraPagesControllerVM).MultiRemove(this.tempPage.SwPage.Guid);
        }

        internal bool IsDoSomePostActionsAfterWinCameraStateChanged
        {
            get
            {
                return this.isDoSomePostActionsAfterWinCameraStateChanged;
            }
            set
            {
                this.isDoSomePostActionsAfterWinCameraStateChanged = value;
            }
        }
    }
}
