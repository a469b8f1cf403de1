/*
 * Implements the code-behind of a courseware editing window built on the shared WinBase. It wires
 * the page designer, page list, toolbar and option view into the ServiceRegistry and keeps them in
 * step as the selected page, zoom or scroll position changes. The constructor must run
 * InitializeComponent, then Registry, then create the DocumentVM, then InitEvent; the Loaded
 * handler then hooks the scroll and zoom events and the screenshot option. On close, unsaved
 * courseware is either uploaded to the cloud or exported to a local .xbdx file, and the close is
 * retried once that finishes. The currentPageRatio field mirrors the aspect-ratio combo box, so
 * user changes and page-driven changes do not trigger each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using BribeRex;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.UI.SettingCenter;
using TalmeRen.UI.ToolBar;
using TalmeRen.Utilities;
using TalmeRen.WebBrowser.UI;
using TalmeRen.WebBrowser.UI.ResourceCenter;
using MessageBox = TalmeRen.ExMessageBox.ShowMessageBox;
using ExEventArgs = TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// Interaction logic for WinPrepare.xaml
    /// </summary>
    public partial class WinPrepare : WinBase
    {
        /// <summary>
        /// Id of the open courseware document; nothing in this class reads or writes it.
        /// </summary>
        public Guid DocumentID { get; set; }

        /// <summary>
        /// 0、16:9；1、4:3
        /// </summary>
        private int currentPageRatio;

        /// <summary>
        /// Any exception during setup is shown in an error box instead of being thrown, so the
        /// window can still be created with parts left unwired.
        /// </summary>
        public WinPrepare()
        {
            try
            {
                // Must come first, because Registry registers named XAML controls such as
                // ucOptionView and UcPageController, and those exist only after this call.
                InitializeComponent();

                // Runs before DocumentVM is assigned below, so unless the base class sets one, the
                // DocumentVM null check in Registry skips binding the selected page.
                Registry();

                //设置软件启动方式，默认为窗口方式
                ServiceRegistry.SetDefaultBackground(AppStartupMode.WinForm);

                base.DocumentVM = new DocumentVM();
                this.DataContext = base.DocumentVM;
                // A designer mode of type Single is created for this window.
                base.DesignerMode = new BribeRex.Designer.DesignerMode(SWOperationType.Single);

                // Subscribes the window, page and toolbar events; the Loaded handler added here
                // does the rest of the wiring later.
                InitEvent();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Runs each time the window loads. It refreshes the page selection, hooks the scroll and
        /// zoom handlers and loads the screenshot option.
        /// </summary>
        private void WinPrepare_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DocumentVM.PageControllerVM.RefreshSelected();

                // Each handler is removed before it is added, so a repeated Loaded event does not
                // subscribe it twice.
                this.svFrontArea.ScrollChanged -= SvFrontArea_ScrollChanged;
                this.svFrontArea.ScrollChanged += SvFrontArea_ScrollChanged;

                this.PageZoomBox.ZoomScaleChanged -= PageZoomBox_ZoomScaleChanged;
                this.PageZoomBox.ZoomScaleChanged += PageZoomBox_ZoomScaleChanged;

                // Loads the checkbox state before its Checked and Unchecked handlers are attached,
                // so the first load does not write the value back to the INI file.
                this.InitCaptureSetting();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 初始化截图
        /// </summary>
        private void InitCaptureSetting()
        {
            // Sets the checkbox from the INI file before the handlers exist, as noted in the
            // Loaded handler.
            InitCaptureConfig();

            cbHideMainWin.Checked -= CbHideMainWin_CheckChange;
            cbHideMainWin.Checked += CbHideMainWin_CheckChange;

            cbHideMainWin.Unchecked -= CbHideMainWin_CheckChange;
            cbHideMainWin.Unchecked += CbHideMainWin_CheckChange;
        }

        /// <summary>
        /// 截图配置
        /// </summary>
        private void InitCaptureConfig()
        {
            // The INI file sits under the system documents path in
            // TalmeRenConfig\TalmeRen\Config.ini, and the same path is built again in
            // CbHideMainWin_CheckChange.
            IniFiles iniFiles = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + @"\TalmeRenConfig\TalmeRen\Config.ini");
            // Reads the [Screenshot] Default key, which holds the hide-main-window option as a
            // bool string.
            string hideHead = iniFiles.IniReadValue("Screenshot", "Default");
            if (!string.IsNullOrEmpty(hideHead))
            {
                bool isChecked = false;
                bool success = bool.TryParse(hideHead, out isChecked);
                // Only a value that parses as true checks the box and returns early; "false", text
                // that does not parse, and an empty value all fall through.
                if (success && isChecked)
                {
                    cbHideMainWin.IsChecked = isChecked;
                    return;
                }
            }

            // For every other case the key is rewritten as "false", so a missing or malformed
            // value is replaced by a known default.
            iniFiles.IniWriteValue("Screenshot", "Default", "false");
            cbHideMainWin.IsChecked = false;
        }

        /// <summary>
        /// Handles both Checked and Unchecked. It writes IsChecked as "True" or "False", which
        /// bool.TryParse in InitCaptureConfig reads back regardless of case.
        /// </summary>
        private void CbHideMainWin_CheckChange(object sender, RoutedEventArgs e)
        {
            IniFiles iniFiles = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + @"\TalmeRenConfig\TalmeRen\Config.ini");
            iniFiles.IniWriteValue("Screenshot", "Default", cbHideMainWin.IsChecked.ToString());
        }

        private void MiHideWin_Click(object sender, RoutedEventArgs e)
        {
            // Toggling IsChecked raises Checked or Unchecked, so the new value reaches the INI
            // file through CbHideMainWin_CheckChange.
            cbHideMainWin.IsChecked = !cbHideMainWin.IsChecked;
        }

        /// <summary>
        /// On each activation the window forces the startup mode back to WinForm, and in
        /// full-desktop mode it hides the desktop window first.
        /// </summary>
        private void WinPrepare_Activated(object sender, EventArgs e)
        {
            if (StartupManager.Instance.Mode == AppStartupMode.FullDesktop)
            {
                //桌面背景模式下，设置窗口激活事件
                var task = new Task(() =>
                {
                    // The task runs on a pool thread and dispatches back to the UI thread, so the
                    // hide takes place after the Activated handler has returned.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        App.DesktopWindow?.Hide();
                    });
                });
                task.Start();
            }

            //设置软件启动方式，默认为窗口方式
            ServiceRegistry.SetDefaultBackground(AppStartupMode.WinForm);
            // Mode is reset only after the FullDesktop check above, so that check still sees the
            // earlier mode.
            StartupManager.Instance.Mode = AppStartupMode.WinForm;
        }

        /// <summary>
        /// Runs after the audio-stopping lambda added earlier in InitEvent. Both save paths cancel
        /// this close and call Close again once the save has finished.
        /// </summary>
        private void WinPrepare_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A saved document closes with no prompt. The export path below relies on this
                // when its completion handler calls Close again.
                if (ServiceRegistry.SwDocument.IsSaved) return;

                var result = MessageBox.Show("是否保存课件后再关闭？", ExMessageBoxButton.YesNoCancel, ExMessageBoxImage.Question);
                if (result == ExMessageBoxResult.Yes)
                {
                    var lstSwPage = new List<Entity.Pages.SWPage>();
                    // The page entities are collected from every page view model so the local
                    // export can serialize them to JSON.
                    ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.ToList().ForEach(p => lstSwPage.Add(p.SwPage));

                    // The cloud path runs only for a document that is not saved locally and
                    // already has a cloud file code.
                    if (!ServiceRegistry.SwDocument.IsSavedLocally && !string.IsNullOrEmpty(ServiceRegistry.SwDocument.StrFileCode))
                    {
                        //已上传到云端，则更新云端文件，并关闭当前窗口

                        ServiceRegistry.DocumentVM.ToolBarVM.CoursewareUploadComplete = () =>
                        {
                            // The callback removes itself before closing, so a later upload does
                            // not close this window again.
                            ServiceRegistry.DocumentVM.ToolBarVM.CoursewareUploadComplete = null;

                            this.Close();
                        };
                        ServiceRegistry.DocumentVM.ToolBarVM.UploadFileWithPDFToCloud(ServiceRegistry.SwDocument, "", AnimationType.None);

                        // The close stays cancelled while the upload runs; the completion callback
                        // closes the window.
                        e.Cancel = true;
                    }
                    else
                    {
                        // A document saved locally reuses its current path. CheckDocumentFolder
                        // clears the path when its folder no longer exists, and that forces the
                        // save dialog.
                        string fileName = ServiceRegistry.SwDocument.IsSavedLocally ? ServiceRegistry.SwDocument.DocumentPath : "";
                        if (!string.IsNullOrEmpty(fileName) && !CheckDocumentFolder(fileName))
                        {
                            fileName = "";
                        }
                        if (string.IsNullOrEmpty(fileName))
                        {
                            fileName = IOHelper.Instance.SaveFileDialog("课件文件(*.xbdx)|*.xbdx", "保存课件", ServiceRegistry.SwDocument.StrTitle);
                        }
                        // Closing the save dialog without choosing a file cancels the window
                        // close, so nothing is lost.
                        if (string.IsNullOrEmpty(fileName))
                        {
                            e.Cancel = true;
                            return;
                        }

                        XBDHelper helper = new XBDHelper();
                        helper.ProgressStarted += Helper_ExportStarted;
                        helper.ProgressEnd += Helper_ExportEnd;
                        helper.ProgressError += Helper_ProgressError;

                        // IsSaved is set before the export starts, so the Close in
                        // Helper_ExportEnd passes the early return. Helper_ProgressError clears
                        // the flag again if the export fails.
                        ServiceRegistry.SwDocument.IsSaved = true; //设置为已保存状态，关闭后不提示重复保存
                        helper.Export(ServiceRegistry.SwDocument, lstSwPage.ToJson(), lstSwPage.Count, fileName);

                        ServiceRegistry.SwDocument.DocumentPath = fileName;

                        // The close is cancelled here and finished by Helper_ExportEnd after the
                        // export reports success.
                        e.Cancel = true;
                    }
                }
                else if (result == ExMessageBoxResult.Cancel || result == ExMessageBoxResult.None)
                {
                    // Choosing No leaves e.Cancel unset, so the window closes without saving;
                    // Cancel or dismissing the box keeps it open.
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 课件标题Text改变后，Text字数超过95字则置为红色字体
        /// </summary>
        private void TbDocumentTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            // For example, a 96-character title turns red, and deleting one character restores the
            // C3_Brush colour from the resources.
            if (txt.Text.Length > 95)
            {
                txt.Foreground = Brushes.Red;
                return;
            }
            txt.Foreground = FindResource("C3_Brush") as Brush;
        }

        private void Helper_ExportStarted(object sender, ExEventArgs.ProgressHandleEventArgs e)
        {
            // Shows the save progress on the registered main window with a fixed message; the
            // helper's event arguments are not used.
            ServiceRegistry.WinBase.OnProgressStarted(this, new ExEventArgs.ProgressHandleEventArgs(AnimationType.ApplePropagate, "正在保存课件，请稍等！"));
        }

        private void Helper_ExportEnd(object sender, ExEventArgs.ProgressHandleEventArgs e)
        {
            // Marshalled through the Dispatcher because the export helper may raise ProgressEnd
            // off the UI thread. The Close here goes through WinPrepare_Closing again and passes
            // its IsSaved check.
            Dispatcher.Invoke(() =>
            {
                ServiceRegistry.WinBase.OnProgressEnd(this, null);
                ServiceRegistry.WinBase.ShowTipMsg("课件保存成功");
                this.Close();
            });
        }

        private void Helper_ProgressError(object sender, ExEventArgs.ProgressHandleEventArgs e)
        {
            // Clears the flag set before Export, so the next close attempt asks about saving
            // again.
            ServiceRegistry.SwDocument.IsSaved = false;
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            MessageBox.ShowError(e.Error.ToString(), e.Error);
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 页区大小改变事件
        /// </summary>
        private void PlPageMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Fits the page to the new size of the page area; see ResetPageSize.
                ResetPageSize();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Moves the option view's selection and text-input subscriptions from the old page's
        /// canvas to the new one, so only the visible page feeds the option panel.
        /// </summary>
        private void PlDisplayPage_CustomSelectionChanged(BribeRex.Designer.DesignerPage oldPage, BribeRex.Designer.DesignerPage newPage)
        {
            if (oldPage != null)
            {
                oldPage.DesignerCanvas.SelectionChangedEvent -= this.ucOptionView.SelectionChanged;
                oldPage.DesignerCanvas.IsTextInputEvent -= this.ucOptionView.SelectTextFormat;
            }

            if (oldPage != null)
            {
                // Poetry audio on the page being left is stopped.
                BribeRex.Designer.DesignerItems.PoetryItem.StopAudio(oldPage);
            }

            newPage.DesignerCanvas.SelectionChangedEvent += this.ucOptionView.SelectionChanged;
            newPage.DesignerCanvas.IsTextInputEvent += this.ucOptionView.SelectTextFormat;

            // The zoom box is rebound to the canvas the registry now reports as current, not
            // directly to newPage.
            this.PageZoomBox.SetElement(ServiceRegistry.DesignerCanvas);
        }

        private void btnShowTeaching_Click(object sender, RoutedEventArgs e)
        {
            // Ends any in-progress text editing and clears the selection before switching to
            // teaching mode, starting from the current page.
            this.CheckToEndEditState();
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();

            App.ShowTeachingModeByPrepare();
        }

        private void WinPrepare_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseAllPopup();
        }

        private void WinPrepare_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //画面点击时，终止动画的播放
            ServiceRegistry.Animation.StopCurrentPlayingAnimation();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.ImportPopup.IsOpen = true;
        }

        private void tbDocumentTitle_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Titles over 95 characters show the warning and return early, so the default-title
            // step below is skipped.
            if ((sender as TextBox).Text.Length > 95)
            {
                MessageBox.Show("课件名称不能超过100个字符!", "系统提示", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                return;
            }

            // A null title, or one made only of spaces, is replaced with the generated theme title
            // name; other whitespace such as tabs is kept.
            if (ServiceRegistry.SwDocument.StrTitle == null || ServiceRegistry.SwDocument.StrTitle.Replace(" ", "") == string.Empty)
                ServiceRegistry.SwDocument.StrTitle = TimeHelper.Instance.ThemeTitleName;
        }

        private void tbDocumentTitle_KeyUp(object sender, KeyEventArgs e)
        {
            // Return and Escape both commit the title. The event is marked handled, the title is
            // defaulted if blank, and focus moves to the next control, which also raises
            // LostKeyboardFocus.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                e.Handled = true;

                // Unlike the LostKeyboardFocus handler, this check has no null guard on StrTitle.
                if (ServiceRegistry.SwDocument.StrTitle.Replace(" ", "") == string.Empty)
                    ServiceRegistry.SwDocument.StrTitle = TimeHelper.Instance.ThemeTitleName;

                this.tbDocumentTitle.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void BtnCustomizedToolBar_Click(object sender, RoutedEventArgs e)
        {
            // Popups are closed first so they do not stay open above the modal
            // toolbar-customization dialog.
            ServiceRegistry.WinBase.CloseAllPopup();
            var wnd = new WinPrepareCustomizedToolBar();
            wnd.Owner = ServiceRegistry.WinBase;
            wnd.ShowDialog();
        }

        private void btnSnapMenu_Click(object sender, RoutedEventArgs e)
        {
            this.btnSnapMenu.PlacementTarget = sender as UIElement;
            this.btnSnapMenu.IsOpen = true;

            // Reloads the checkbox from the INI file each time the menu opens; the handlers are
            // attached by now, so a change of value also writes it back.
            InitCaptureConfig();
        }

        private void btnShowTeachingMenu_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;

            // The handler is shared by several buttons and tells them apart by their XAML Name.
            switch (btn.Name)
            {
                case "btnHeadStart":
                    // From-start mode selects the first page in the page list, clears the
                    // selection, and then opens teaching mode at that page's number.
                    var firstPage = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault();
                    ServiceRegistry.Get<ElementManager>().Get<BribeRex.UserControls.PageList.UcPageController>().UpdateSelected(firstPage);
                    ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
                    App.ShowTeachingModeByPrepare(firstPage.SwPage.IntPageNumber);
                    break;
                case "btnCurrentStart":
                    ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
                    App.ShowTeachingModeByPrepare();
                    break;
                default:
                    // Any other button only toggles the teaching-menu popup.
                    this.ShowTeachingMenuPopup.IsOpen = !this.ShowTeachingMenuPopup.IsOpen;
                    break;
            }
        }

        /// <summary>
        /// Returns false and shows a message naming the folder when the directory of documentPath
        /// does not exist; the save path then falls back to the save dialog.
        /// </summary>
        private bool CheckDocumentFolder(string documentPath)
        {
            var documentDir = IOHelper.Instance.GetDirectoryPath(documentPath);
            if (!IOHelper.Instance.ExistsDir(documentDir))
            {
                MessageBox.Show("存储此文件时发生错误。" + System.Environment.NewLine + "无法找到保存目录：" + documentDir);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件菜单被点击
        /// </summary>
        private void MenuButtinClicked(object sender, RoutedEventArgs e)
        {
            this.MenuPop.IsOpen = true;
        }

        /// <summary>
        /// 文件菜单 - 设置 - 按钮被点击
        /// </summary>
        private void MenuButtonSetting_Click(object sender, RoutedEventArgs e)
        {
            WinSettingCenter winSettingCenter = new WinSettingCenter();
            winSettingCenter.Owner = this;
            winSettingCenter.ShowDialog();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += WinPrepare_Loaded;
            this.Activated += WinPrepare_Activated;
            // Added before WinPrepare_Closing, so the current page's poetry audio stops even when
            // that handler later cancels the close.
            this.Closing += (s, e) =>
            {
                BribeRex.Designer.DesignerItems.PoetryItem.StopAudio(ServiceRegistry.Get<ElementManager>().Get<BribeRex.Designer.DesignerPage>());
            };
            this.Closing += WinPrepare_Closing;

            this.plPageMain.SizeChanged += PlPageMain_SizeChanged;

            this.ucToolBar.PreviewMouseDown -= UcToolBar_PreviewMouseDown;
            this.ucToolBar.PreviewMouseDown += UcToolBar_PreviewMouseDown;

            this.UcPageController.PreviewMouseDown -= UcPageController_PreviewMouseDown;
            this.UcPageController.PreviewMouseDown += UcPageController_PreviewMouseDown;

            this.MouseDown += WinPrepare_MouseDown;
            this.PreviewMouseDown += WinPrepare_PreviewMouseDown;

            // The page list sets up its own events before the selection and ratio handlers are
            // attached to it.
            this.plDisplayPage.InitEvent();
            this.plDisplayPage.CustomSelectionChanged += PlDisplayPage_CustomSelectionChanged;

            this.plDisplayPage.RatioChanged += PlDisplayPage_RatioChanged;

            // F5 runs the same start-teaching action as the toolbar button; the handler ignores
            // its null arguments.
            this.InputBindings.Add(new KeyBinding(new DelegateCommand(() =>
            {
                this.btnShowTeaching_Click(null, null);
            }), Key.F5, ModifierKeys.None));
        }

        /// <summary>
        /// Sets the page-animation flag on the page with the given id; ids that match no page are
        /// ignored.
        /// </summary>
        private void PageAnimationChanged(bool hasAnimation, Guid pageID)
        {
            var pageVM = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);
            if (pageVM != null)
                pageVM.SwPage.HasPageAnimation = hasAnimation;
        }

        /// <summary>
        /// Same lookup as PageAnimationChanged, but updates the item-animation flag.
        /// </summary>
        private void ItemAnimationCollectionChanged(bool hasAnimation, Guid pageID)
        {
            var pageVM = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);
            if (pageVM != null)
                pageVM.SwPage.HasItemAnimation = hasAnimation;
        }

        private void UcPageController_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click in the page list ends any item still being edited before the page changes.
            this.CheckToEndEditState();
        }

        private void UcToolBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores events raised for another sender and presses with no original source.
            if (!Equals(sender, ucToolBar) || e.OriginalSource == null)
            {
                return;
            }

            FrameworkElement element;
            // A Run inside a TextBlock is not a FrameworkElement, so its Parent is used as the
            // starting point for the search up the visual tree.
            if (e.OriginalSource is System.Windows.Documents.Run)
            {
                element = (e.OriginalSource as System.Windows.Documents.Run).Parent as FrameworkElement;
            }
            else
            {
                element = (e.OriginalSource as FrameworkElement);
            }

            var btn = VisualHelper.FindParent<System.Windows.Controls.Button>(element);
            if (btn != null)
            {
                // Presses on the undo and redo buttons leave the editing state as it is; every
                // other toolbar press ends it.
                if (btn == ucToolBar.btnRedo || btn == ucToolBar.btnUndo)
                {
                    return;
                }
            }

            this.CheckToEndEditState();
        }

        /// <summary>
        /// 将正在编辑的内容结束编辑
        /// </summary>
        private void CheckToEndEditState()
        {
            // Does nothing when nothing is selected.
            if (ServiceRegistry.Selection.Count == 0)
            {
                return;
            }

            // Walks from the last index down, so if EndEditState removes an item from Selection,
            // the entries not yet visited keep their indexes.
            for (int i = ServiceRegistry.Selection.Count - 1; i >= 0; i--)
            {
                var item = ServiceRegistry.Selection[i] as BribeRex.Designer.DesignerItems.DesignerItem;
                if (item != null && item.IsEditing)
                {
                    item.EndEditState();
                }
            }
        }

        /// <summary>
        /// Fits the current page inside the page area, which is reduced by 60 horizontally and 72
        /// vertically. The scale is rounded down to two decimals and is not applied unless it is
        /// positive.
        /// </summary>
        private void ResetPageSize()
        {
            if (ServiceRegistry.DesignerPage != null)
            {
                double width = this.plPageMain.ActualWidth - 60;
                double height = this.plPageMain.ActualHeight - 72;
                double pageWidth = ServiceRegistry.DesignerPage.SwPage.DblWidth;
                double pageHeight = ServiceRegistry.DesignerPage.SwPage.DblHeight;
                double scale = 1.0;

                // Landscape pages fit by width first and portrait pages by height first; either
                // way the scale shrinks if the other side would overflow. Example: an area of
                // 1260x800 leaves 1200x728, and a 1920x1080 page gives 1200/1920 = 0.625, whose
                // height of 675 fits.
                if (pageWidth > pageHeight)
                {
                    scale = width / pageWidth;
                    if (scale * pageHeight > height)
                    {
                        scale = height / pageHeight;
                    }
                }
                else
                {
                    scale = height / pageHeight;
                    if (scale * pageWidth > width)
                    {
                        scale = width / pageWidth;
                    }
                }

                // Rounds down so the page never exceeds the area, e.g. 0.625 becomes 0.62. An area
                // smaller than the margins gives a scale of zero or less, which is skipped.
                scale = Math.Floor(scale * 100) / 100;
                if (scale > 0)
                {
                    this.PageZoomBox.ResetPageScaleSize(scale);
                }
            }
        }

        /// <summary>
        /// 初始化所有数据
        /// </summary>
        /// <param name="lstPageVM"></param>
        public override void InitAllData(List<PageVM> lstPageVM)
        {
            //清空页面列表
            base.InitAllData(lstPageVM);

            // Calls the base first, then refills the existing collection in place instead of
            // replacing it, so bindings to LstPageVM stay attached.
            base.DocumentVM.PageControllerVM.LstPageVM?.Clear();
            lstPageVM.ForEach(p =>
            {
                base.DocumentVM.PageControllerVM.LstPageVM.Add(p);
            });
        }

        public override void AddPageByImage(string strImagePath)
        {
            // Image pages are always created at 1920x1080 and added with false as the second
            // argument.
            base.DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920D, 1080D), false);
        }

        /// <summary>
        /// 显示状态信息
        /// </summary>
        /// <param name="tip"></param>
        /// <param name="maxValue">进度值的最大值</param>
        /// <param name="currentValue">当前进度值</param>
        public override void ShowStatusTip(string tip, int maxValue = 0, int currentValue = 0)
        {
            this.ucStatusBar.ShowTip(tip, maxValue, currentValue);
        }

        /// <summary>
        /// 隐藏状态信息
        /// </summary>
        public override void HiddenStatusTip()
        {
            this.ucStatusBar.HiddenTip();
        }

        public override void ShowTipMsg(string tip, bool isAutoClose = true, int autoCloseInterval = 5)
        {
            // Places the tip just below the title bar and toolbar, across the full window width.
            double top = this.ucToolBar.ActualHeight + this.titleBar.ActualHeight;
            base.ShowTip(tip, this.ActualWidth, top, isAutoClose, autoCloseInterval);
        }

        /// <summary>
        /// 按页码号选中页
        /// </summary>
        public override void SelectPage(int pageNumber)
        {
            // Passes pageNumber straight to SelectPageByIdx.
            base.DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        public override void CloseAllPopup()
        {
            // Closes the toolbar popups plus the file menu and import popups; the capture and
            // teaching-menu popups are left as they are.
            this.ucToolBar.CloseAllPopup();
            this.MenuPop.IsOpen = false;
            this.ImportPopup.IsOpen = false;
        }

        /// <summary>
        /// 注册服务实例
        /// </summary>
        public override void Registry()
        {
            // The base registrations come first; then the named controls of this window are added
            // to the ElementManager so other components can look them up by type.
            base.Registry();

            ServiceRegistry.Get<ElementManager>().Add<TalmeRen.UserControls.OptionViews.UcOptionView>(ucOptionView);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.UserControls.PageList.UcPageController>(UcPageController);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.Designer.ReferenceLine.UcReferenceLine>(ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.Designer.ExtendPanel>(plExtend);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.Designer.InkPanel>(InkPanel);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.Designer.SelectorDecorator.EditDecorator>(ItemEditIconView);
            ServiceRegistry.Get<ElementManager>().Add<BribeRex.Designer.PageExtendPanel>(plPageTopExtend);

            if (base.DocumentVM != null && base.DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                // The DesignerPage entry is set only when a DocumentVM and a selected page already
                // exist.
                ServiceRegistry.Get<ElementManager>().Set<BribeRex.Designer.DesignerPage>(base.DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }
        }

        /// <summary>
        /// 显示教学资源中心
        /// </summary>
        public override void ShowResourceCenter()
        {
            // Item1 of the returned tuple is the ActiveX Flash installed flag.
            var flashIsInstalled =
                FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.ActiveX);

            if (flashIsInstalled.Item1)
            {
                ShowWndResourceCenter();
            }
            else
            {
                var msgResult = MessageBox.Show("请安装flash播放器", ExMessageBoxButton.OKCancel);
                if (msgResult == ExMessageBoxResult.OK)
                {
                    // The install callback checks again and then dispatches back to the UI thread
                    // to open the resource center or report that installation failed.
                    FlashPlayerRegistryHelper.Instance.Install(() =>
                    {
                        if (FlashPlayerRegistryHelper.Instance.IsInstalled(
                                FlashPlayerRegistryHelper.FlashPlayerTypeEnums.ActiveX).Item1)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ShowWndResourceCenter();
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show("安装失败，请重试！", ExMessageBoxButton.OK);
                            });
                        }
                    }, FlashPlayerRegistryHelper.FlashPlayerTypeEnums.ActiveX);
                }
                else
                {
                    // If the user declines the install, the resource center opens anyway.
                    ShowWndResourceCenter();
                }
            }
        }

        /// <summary>
        /// At most one resource center window is opened; if one already exists, this does nothing
        /// and does not activate it.
        /// </summary>
        private static void ShowWndResourceCenter()
        {
            bool isExisted = false;
            foreach (var win in Application.Current.Windows)
            {
                if (typeof(WndResourceCenter).IsAssignableFrom(win.GetType()))
                {
                    isExisted = true;
                    break;
                }
            }
            if (!isExisted)
            {
                var resourceWindow = new WndResourceCenter(CloudCenter.Instance.GetResourceCenterUrl(), ServiceRegistry.WinBase.GetWinTeaching())
                {
                    ShowInTaskbar = false
                };
                var toolBar = ServiceRegistry.DocumentVM.ToolBarVM;
                // The resource center's download and poetry events go to the toolbar view model,
                // which inserts the content into the document.
                resourceWindow.DownloadStreamAndInsertEvent += toolBar.ResourceCenterDownloadStreamAndInsert;
                resourceWindow.DownloadFileAndInsertEvent += toolBar.ResourceCenterDownloadFileAndInsert;
                resourceWindow.PoetryIDRecivedEvent += toolBar.ResourceCenterPoetryInsert;
                resourceWindow.Show();
            }
        }

        /// <summary>
        /// 显示操作手册
        /// </summary>
        public override void ShowInstructions()
        {
            // A missing manual file is ignored silently.
            var path = GlobalVariables.SWAppPath.OperationManualPath;

            try
            {
                if (!System.IO.File.Exists(path))
                {
                    return;
                }

                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.Message, ex);
                // A Win32Exception means no program could open the PDF, so the user is also told
                // to install a reader and the manual's folder is opened in Explorer.
                if (ex is System.ComponentModel.Win32Exception)
                {
                    MessageBox.Show("无法打开\"创维优课操作手册.pdf\"，请确保电脑已安装PDF阅读软件", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
                    System.Diagnostics.Process.Start("explorer.exe", System.IO.Path.GetDirectoryName(path));
                }
            }
        }

        public override void ShowDesktop()
        {
            // The base handling runs before the application switches to desktop mode.
            base.ShowDesktop();

            App.ShowDesktopMode();
        }

        private void SvFrontArea_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The edit-icon overlay is positioned over the page, so it is moved again whenever the
            // scroll view scrolls.
            if (this.ItemEditIconView.IsVisible)
            {
                this.ItemEditIconView.SetSelecctorLocation();
            }
        }

        /// <summary>
        /// The overlay is repositioned, and every item's popup is closed, on each zoom change.
        /// </summary>
        private void PageZoomBox_ZoomScaleChanged(double scaleX, double scaleY)
        {
            if (this.ItemEditIconView.IsVisible)
            {
                this.ItemEditIconView.SetSelecctorLocation();
            }

            //缩小页面时，关闭图片或文本菜单
            foreach (var itemObj in ServiceRegistry.DesignerCanvas.Children)
            {
                var item = itemObj as BribeRex.Designer.DesignerItems.DesignerItem;
                if (item != null)
                {
                    item.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Only transitions away from the current ratio act: index 2 while the ratio is 0 converts
        /// with AfterTo169, and index 1 while the ratio is 1 opens a confirmation dialog. Other
        /// selections change nothing.
        /// </summary>
        private void CbResizePage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb.SelectedIndex == 2 && currentPageRatio == 0)
            {
                currentPageRatio = 1;
                ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.AfterTo169);
            }
            else if (cb.SelectedIndex == 1 && currentPageRatio == 1)
            {
                var wnd = new WinChangeAspectRatio();
                wnd.Owner = this;
                bool? dlgResult = wnd.ShowDialog();
                if (dlgResult == true)
                {
                    currentPageRatio = 0;
                    // The dialog's keepContent choice decides which of the two AfterTo43
                    // conversions is used.
                    if (wnd.keepContent)
                    {
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.AfterTo43KeepContent);
                    }
                    else
                    {
                        ServiceRegistry.DocumentVM.PageControllerVM.ConvertRatio(PageConvertRatioType.AfterTo43NotKeepContent);
                    }
                }
                else
                {
                    // On cancel the combo goes back to index 2. This raises the handler again with
                    // the ratio still 1, and that case matches no branch.
                    cb.SelectedIndex = 2;
                }
            }
        }

        /// <summary>
        /// Keeps the combo box and currentPageRatio in step with the page width: 1920 selects index
        /// 1 and ratio 0, and 1440 selects index 2 and ratio 1.
        /// </summary>
        private void PlDisplayPage_RatioChanged(object sender, Size e)
        {
            ResetPageSize();

            if (e.Width == 1920D && currentPageRatio == 1)
            {
                // The handler is detached around the programmatic change so setting SelectedIndex
                // does not start a conversion or open the dialog.
                this.cbResizePage.SelectionChanged -= CbResizePage_SelectionChanged;
                currentPageRatio = 0;
                this.cbResizePage.SelectedIndex = 1;
                this.cbResizePage.SelectionChanged += CbResizePage_SelectionChanged;
            }
            else if (e.Width == 1440D && currentPageRatio == 0)
            {
                this.cbResizePage.SelectionChanged -= CbResizePage_SelectionChanged;
                currentPageRatio = 1;
                this.cbResizePage.SelectedIndex = 2;
                this.cbResizePage.SelectionChanged += CbResizePage_SelectionChanged;
            }
        }

        /// <summary>
        /// Clears the manual-background flag when this window closes.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            //禁止手动调整背景色
            ServiceRegistry.HasManualSetDefaultBackground = false;
        }

        private void menuPPT_Click(object sender, RoutedEventArgs e)
        {
            var fileExploreWindow = new FileExploreWnd("*.ppt|*.pptx", StartupManager.Instance.Mode != AppStartupMode.WinForm)
            {
                Owner = ServiceRegistry.WinBase
            };
            bool? dialogResult = fileExploreWindow.ShowDialog();
            // Only an explicit false cancels. A true or null result goes on to read the first
            // chosen file, and the path is passed as the helper program's argument.
            if (dialogResult.HasValue && !dialogResult.Value)
            {
                return;
            }
            string chosenFile = fileExploreWindow.ArrayChosedFiles[0];
            // The Office helper is installed beside the program, in the folder the EDU install path
            // (registry) gives.
            ProcessHelper.Instance.Start(System.IO.Path.Combine(GlobalVariables.SWAppPath.AppDoaminPath, "BrasatorOfficeApp", "BrasatorOfficeApp.exe"), chosenFile);
        }
    }
}
