/*
 * A menu control for the teaching toolbar whose handlers close the window, switch the application
 * mode and open dialogs. The More button closes the bottom toolbar's popups and then toggles
 * MenuPop. CloseMenu and CloseMenuPopup reset the tbMenu toggle and the popup together so they
 * stay in step. Other buttons call App.BackToPrepare or App.ShowDesktopMode, or open the
 * customized-toolbar dialog. One button checks the login and then builds the upload-for-evaluation
 * dialog from grade and subject JSON fetched through CloudCenter.
 */
using BribeRex.Common;
using TalmeRen.UI.MainWindows;
using TalmeRen.UI.ToolBar;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BrasatorLog;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.School;
using Newtonsoft.Json;

namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcTeachingMenu.xaml 的交互逻辑
    /// </summary>
    public partial class UcTeachingMenu : UserControl
    {
        /// <summary>
        /// This static flag is shared by every instance and is set to true only in Button_Click,
        /// before desktop mode starts.
        /// </summary>
        public static bool isHide = false;
        public UcTeachingMenu()
        {
            InitializeComponent();
        }

        private void ExitButtonClick(object sender, RoutedEventArgs e)
        {
            // If WinBase is not a WinTeaching, the as-cast gives null and IsExitToEntrance is
            // skipped, but the hosting window is still closed.
            WinTeaching win = ServiceRegistry.WinBase as WinTeaching;
            if (win != null)
            {
                win.IsExitToEntrance = true;
            }
            Window.GetWindow(this).Close();
            if (App.DesktopWindow != null)
            {
                // App.DesktopWindow is cleared through TimeHelper after 0.1 seconds, so it stays
                // non-null for that interval after Close returns.
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
                {
                    App.DesktopWindow = null;
                });
            }
        }

        private void ReturnPrepareButtonClick(object sender, RoutedEventArgs e)
        {
            App.BackToPrepare();
        }

        private void MoreButtonClick(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.Get<ElementManager>().Get<UcBottomToolBar>().CloseAllPopup();
            MenuPop.IsOpen = !MenuPop.IsOpen;
        }

        internal void CloseMenuPopup()
        {
            // tbMenu is unchecked as well as the popup being closed, so the toggle and the popup
            // never disagree after a programmatic close.
            tbMenu.IsChecked = false;
            MenuPop.IsOpen = false;
        }

        private void CloseMenu(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.Get<ElementManager>().Get<UcBottomToolBar>().CloseAllPopup();
            CloseMenuPopup();
        }
        private void OpenResource(object sender, RoutedEventArgs e)
        {
            ResourcePop.IsOpen = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // btnDesktop is disabled when GetScreen() returns 2 and enabled otherwise; this is set
            // before desktop mode is entered.
            if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 2)
            {
                btnDesktop.IsEnabled = false;

            }
            else {
                btnDesktop.IsEnabled = true;
            }

            UcTeachingMenu.isHide = true;
            CloseMenu(sender, e);            
            App.ShowDesktopMode();
        }
        private void btnCustomizedToolBar_Click(object sender, RoutedEventArgs e)
        {

            // The selector flag is set and the popups are closed before ShowDialog, which blocks
            // until the dialog closes; WinBase is set as its owner.
            ServiceRegistry.DocumentVM.ToolBarVM.IsCheckedSelector = true;
            ServiceRegistry.WinBase.CloseAllPopup();
            WinTeachingCustomizedToolBar win = new WinTeachingCustomizedToolBar();
            win.Owner = ServiceRegistry.WinBase;
            win.ShowDialog();
        }

        private void btnUploadFilesForEvaluation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseMenu(null, null);

                //登录验证
                if (ServiceRegistry.DocumentVM?.ToolBarVM?.CheckLogin() != true)
                {
                    // This branch is reached when CheckLogin returns false or DocumentVM or
                    // ToolBarVM is null, because the null-conditional gives null, which is not
                    // true; GetUserGradeList is called and no dialog opens.
                    CloudCenter.Instance.GetUserGradeList();
                    return;
                }
                string tempSubject = CloudCenter.Instance.SchoolPhaseSubject();
                // Grades and subjects arrive from CloudCenter as JSON strings and are deserialized
                // into the lists that the dialog constructor takes along with WinBase.
                List<SWGradeInfo> lstSchoolGrade = JsonConvert.DeserializeObject<List<SWGradeInfo>>(CloudCenter.Instance.SchoolGrade()); ;
                List<SWSubject> lstSchoolSubjectInfo = JsonConvert.DeserializeObject<List<SWSubject>>(tempSubject);
                WinUploadFilesForEvaluationOptions w = new WinUploadFilesForEvaluationOptions(ServiceRegistry.WinBase, lstSchoolGrade, lstSchoolSubjectInfo);
                w.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any exception, including a JSON parse failure, is written to the log and not
                // shown to the user; in that case the dialog does not open.
                LogManager.WriteErrorLog("WinUploadFilesForEvaluationOptions", "WinUploadFilesForEvaluationOptions", "btnUploadFilesForEvaluation_Click", ex);
            }

        }
    }
}
