/*
 * Code-behind for a board window that builds its own view model and a new document, registers its
 * panels with the shared element manager, and keeps the UI in step with page changes. The
 * constructor runs Registry, InitData and InitEvent in that order, and shows any exception in an
 * error box instead of rethrowing it. A page switch updates the three background radio buttons and
 * stops audio on the page being left. Activating the window switches the startup mode between
 * Desktop and Teaching.
 */
using TalmeRen.Entity.Document;
using TalmeRen.ExMessageBox;
using TalmeRen.UserControls.ToolBar;
using TalmeRen.Utilities;
using BribeRex.Common;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Enumerates;
using BribeRex;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using System.Collections.Generic;
using MahApps.Metro.Controls;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// WinEasyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class WinEasyBoard
    {
        /// <summary>
        /// Document created and initialised in InitData and returned by GetDocument; it is kept
        /// apart from the DocumentVM bound as DataContext.
        /// </summary>
        private SWDocument swDocument;

        public WinEasyBoard()
        {
            try
            {
                InitializeComponent();
                // Registry runs before InitData, so its guard on DocumentVM prevents a failure
                // while the view model may not exist yet.
                Registry();
                InitData();
                InitEvent();
                if (IsTools)
                {
                    ucEasyBoardMenu.SetTools(IsTools);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void InitData()
        {
            ServiceRegistry.SetDefaultBackground(AppStartupMode.EasyBoard);
            // DocumentVM becomes the binding source for the XAML, and the Loaded handler later
            // reads its PageControllerVM and ToolBarVM.
            DocumentVM = new DocumentVM();
            DataContext = DocumentVM;
            DesignerMode = new DesignerMode(Enumerates.SWOperationType.Settings);
            swDocument = new SWDocument();
            swDocument.InitDocument();
            swDocument.StrTitle = "助教板课件";
        }

        private void WinEasyBoard_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // On load the selected page is refreshed and the tools are reset: the selector is
                // turned off and the soft pen is checked with its click count set to 1.
                DocumentVM.PageControllerVM.RefreshSelected();
                DocumentVM.ToolBarVM.IsCheckedSelector = false;
                ucBottomToolBar.SoftpenClickCount = 1;
                ucBottomToolBar.rdoSoftPen.IsChecked = true;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        private void WinEasyBoard_Activated(object sender, EventArgs e)
        {

            // Mode is read here before it is overwritten below, so the desktop handling runs only
            // when the previous mode was Desktop.
            if (StartupManager.Instance.Mode == AppStartupMode.Desktop)
            {
                if (!UcDesktopToolBar.isDesktopHide)
                {
                    // The hide starts on a separate task, which passes the Hide call back to the
                    // UI thread through the dispatcher; a null DesktopWindow hides nothing.
                    Task task = new Task(() =>
                    {
                        App.Current.Dispatcher.Invoke(() => { App.DesktopWindow?.Hide(); });
                    });
                    task.Start();
                }
                else
                {
                    ServiceRegistry.WinBase.DesktopHideTeachingCopyAndExtende();
                }
            }
            // The new mode follows the teaching menu's hidden flag: hidden gives Desktop,
            // otherwise Teaching.
            if (UcTeachingMenu.isHide)
            {
                StartupManager.Instance.Mode = AppStartupMode.Desktop;
            }
            else
            {
                StartupManager.Instance.Mode = AppStartupMode.Teaching;
            }

        }

        //底色选择
        private void rdoSelectColor_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void InitEvent()
        {
            Loaded += WinEasyBoard_Loaded;
            Activated += WinEasyBoard_Activated;

            Closing += (s, e) =>
            {
                // On closing, audio is stopped on whichever DesignerPage the element manager
                // currently holds.
                PoetryItem.StopAudio(ServiceRegistry.Get<ElementManager>().Get<DesignerPage>());
            };

            plDisplayPage.InitEvent();
            plDisplayPage.CustomSelectionChanged += PlDisplayPage_CustomSelectionChanged;
        }

        private void PlDisplayPage_CustomSelectionChanged(DesignerPage oldPage, DesignerPage newPage)
        {
            //更新当前页面的底色选中状态

            if (newPage.SwPage.SwBackground.SwBackgroundType == Enumerates.SWBackgroundType.Theme
                && newPage.SwPage.SwBackground.StrSourceOrKey == "jiangtai")
            {
                // A Theme background with the key "jiangtai" maps to the first colour option.
                rdoColor1.IsChecked = true;
            }
            else if (newPage.SwPage.SwBackground.SwBackgroundType == Enumerates.SWBackgroundType.Solid)
            {
                // ToLower makes the ARGB match case-insensitive, so "#FFFFFFFF" (white) checks
                // rdoColor2 and "#FF000000" (black) checks rdoColor3; any other solid colour
                // leaves the radios as they were.
                if (newPage.SwPage.SwBackground.StrSourceOrKey.ToLower() == "#ffffffff")
                {
                    rdoColor2.IsChecked = true;
                }
                else if (newPage.SwPage.SwBackground.StrSourceOrKey.ToLower() == "#ff000000")
                {
                    rdoColor3.IsChecked = true;
                }
            }
            else
            {
                // Every case not covered above clears all three options, including a Theme
                // background with another key.
                this.rdoColor1.IsChecked = false;
                this.rdoColor2.IsChecked = false;
                this.rdoColor3.IsChecked = false;
            }

            //如果页面切换的时候有音频文件在播放，暂停
            if (oldPage != null)
            {
                // Audio on the page being left is stopped; this step is skipped when there is no
                // previous page.
                PoetryItem.StopAudio(oldPage);
            }
        }

        public override void HideEasyBoard()
        {
            if (this != null)
            {
                // If the window's absolute left minus the main working area's left is under 10,
                // the window is first moved with MainChangeScreen; it is hidden in every case.
                if (Math.Abs(this.Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                {
                    ScreenHelper.Instance.MainChangeScreen(this);
                }
            }
            if (this != null)
            {
                this.Hide();
            }

        }

        public override WinBase GetWinTeaching()
        {
            return FromWin;
        }

        public override SWDocument GetDocument()
        {
            return swDocument;
        }

        public override void InitAllData(List<PageVM> lstPageVM)
        {
            base.InitAllData(lstPageVM);
            //保证课件的页面全部清空

            DocumentVM.PageControllerVM.LstPageVM?.Clear();
            // After the clear, each incoming PageVM is appended in order, so the page list ends up
            // matching lstPageVM.
            lstPageVM.ForEach(p => DocumentVM.PageControllerVM.LstPageVM.Add(p));
        }
        //动态添加图片
        public override void AddPageByImage(string strImagePath)
        {
            // Each image becomes a new 1920 × 1080 page; the false flag is passed unchanged to
            // AddPageVM.
            DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920d, 1080d), false);
        }

        //根据page定位到当前页
        public override void SelectPage(int pageNumber)
        {
            // The number is passed straight to SelectPageByIdx, so its range and base follow that
            // method.
            DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        //关闭左边菜单弹出窗
        public override void CloseAllPopup()
        {
            // Closes the bottom toolbar's popups and hides the eraser settings view and the more
            // view held on ToolBarVM.
            ucBottomToolBar.CloseAllPopup();
            DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
            DocumentVM.ToolBarVM.IsShowMoreView = false;
        }

        /// <summary>
        /// 注册ServiceRegistry
        /// </summary>
        public override void Registry()
        {
            base.Registry();
            // These panels are added to the shared element manager after the base registration has
            // run.
            ServiceRegistry.Get<ElementManager>().Add(ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(plExtend);
            ServiceRegistry.Get<ElementManager>().Add(InkPanel);

            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                // When a page is already selected, its content is set as the element manager's
                // current item.
                ServiceRegistry.Get<ElementManager>().Set(DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }
        }


        /// <summary>
        /// 设置UI样式属性.并同步ToolBar的颜色和画笔大小
        /// </summary>
        private void UpdateRenderAttributes(object sender, RoutedEventArgs e)
        {
            // After a 0.1 second delay, the pen size and colour on ToolBarVM are pushed to the
            // designer mode; both are read through ServiceRegistry instead of this window's
            // DocumentVM.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(.1), () =>
            {
                ServiceRegistry.DesignerMode.UpdateRenderAttributes(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            });
        }
    }
}
