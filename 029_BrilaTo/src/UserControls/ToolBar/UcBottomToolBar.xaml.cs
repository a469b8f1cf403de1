/*
 * Code-behind for the bottom toolbar of the camera window. It turns button clicks, touches and
 * slider moves into popup toggles, drawing-mode switches and camera calls. The pen button pairs a
 * mouse-down flag with a click counter, so a further click on the already selected pen toggles its
 * settings popup. The camera list is filled from CameraService on Loaded and again after
 * RefreshCamera. Choosing a camera rebuilds the resolution list and picks a default, and that
 * selection in turn makes the resolution handler switch the device. The back and exit buttons read
 * the caller settings in StartupManager.AppConfig to hand control back to the calling program.
 */
using System;
using System.Collections.Generic;
using MahApps.Metro.Controls;
using Brasator.Controls.CustomButton;
using BrilaTo.UI.MainWindows;
using BrilaTo.UserControls.DelayCapture;
using BrilaTo.ViewModel;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.ExMessageBox;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.CameraLib;
using TalmeRen.CameraLib.Mode;
using System.Linq;
using System.Windows.Documents;
using System.Threading.Tasks;
using System.Threading;
using Brasator.Controls;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using Microsoft.Shell;
using MessageBox = TalmeRen.ExMessageBox.ShowMessageBox;
using TalmeRen.Update;

namespace BrilaTo.UserControls.ToolBar
{
    /// <summary>
    /// Interaction logic for UcBottomToolBar.xaml
    /// </summary>
    public partial class UcBottomToolBar : UserControl
    {
        #region 依赖属性
        /// <summary>
        /// Defaults to false and follows rdoSelected: its Checked handler sets it to true and its
        /// Unchecked handler sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedModeProperty =
            DependencyProperty.Register("IsSelectedMode", typeof(bool), typeof(UcBottomToolBar), new PropertyMetadata(false));
        public bool IsSelectedMode
        {
            get { return (bool)GetValue(IsSelectedModeProperty); }
            set { SetValue(IsSelectedModeProperty, value); }
        }

        /// <summary>
        /// Defaults to true. This code-behind never writes it, so its value comes only from
        /// whatever sets or binds it from outside.
        /// </summary>
        public static readonly DependencyProperty IsEnabledCameraOptionProperty =
            DependencyProperty.Register("IsEnabledCameraOption", typeof(bool), typeof(UcBottomToolBar), new PropertyMetadata(true));
        public bool IsEnabledCameraOption
        {
            get { return (bool)GetValue(IsEnabledCameraOptionProperty); }
            set { SetValue(IsEnabledCameraOptionProperty, value); }
        }

        /// <summary>
        /// The registered defaults are -5 horizontal and -12 vertical. They stay in place until
        /// PopupPlacement gets a mode that differs from the one stored in toolBarVM, and then both
        /// offsets are overwritten.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(UcBottomToolBar), new PropertyMetadata(-05d));
        public double PopupHorizontalOffset
        {
            get { return (double)GetValue(PopupHorizontalOffsetProperty); }
            set { SetValue(PopupHorizontalOffsetProperty, value); }
        }

        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.Register("PopupVerticalOffset", typeof(double), typeof(UcBottomToolBar), new PropertyMetadata(-12d));
        public double PopupVerticalOffset
        {
            get { return (double)GetValue(PopupVerticalOffsetProperty); }
            set { SetValue(PopupVerticalOffsetProperty, value); }
        }
        #endregion

        /// <summary>
        /// Looked up through ServiceRegistry on every access, so it always reflects the DocumentVM
        /// that is current at that moment.
        /// </summary>
        private ToolBarVM toolBarVM { get { return ServiceRegistry.DocumentVM.ToolBarVM; } }

        /// <summary>
        /// The constructor starts this at 1, so the first counted mouse-up after load raises it to
        /// 2 and opens the popup. Unchecking resets it to 0, so after the pen is picked again, the
        /// click that checks it brings it to 1 and the next click brings it to 2.
        /// </summary>
        private int penClickCount; //用于笔画二次点击判断是否弹出设置
        /// <summary>
        /// Set in PreviewMouseDown and cleared in the finally block of PreviewMouseUp. A mouse-up
        /// without a matching down on this button is therefore ignored.
        /// </summary>
        private Boolean isPenSettingDown; //标识UI Down事件可用

        private int softpenClickCount;//用于软笔画二次点击判断是否弹出设置
        /// <summary>
        /// Plays the same role for the soft pen: set on mouse-down and cleared in the finally block
        /// of its mouse-up handler.
        /// </summary>
        private Boolean isSoftPenSettingDown; //标识UI Down事件可用

        public UcBottomToolBar()
        {
            InitializeComponent();
            // Starting at 1 rather than 0 lets a single click open the settings popup on the pen
            // that rdoPencil_Loaded checks at startup.
            this.penClickCount = 1;

            // The back button is shown only when a caller program is configured; a null or empty
            // Caller hides it.
            if (!String.IsNullOrEmpty(StartupManager.AppConfig.Caller))
            {
                btnBack.Visibility = Visibility.Visible;
            }
            else
            {
                btnBack.Visibility = Visibility.Collapsed;
            }
            // The camera list is filled on Loaded instead of here, after the control has been
            // loaded into the window.
            this.Loaded += UcBottomToolBar_Loaded;
        }

        private void UcBottomToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateUICameraInfo();
        }
        #region 工具按钮事件
        private void EraserPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider runs from 0 to 10. From 6 upward the prompt asks the user to let go;
            // below that it asks for a swipe right. A mouse or touch release at 6 or above clears
            // the screen; below that it only resets the slider.
            if ((Int32)EraserPage.Value >= 6)
            {
                EraserPage.Tag = "         松开       ";
            }
            else
            {
                EraserPage.Tag = "         右滑清屏";
            }
        }

        /// <summary>
        /// The value is truncated before the comparison. For example, 5.9 becomes 5, so the slider
        /// only snaps back to 0, while 6.0 or more clears the page.
        /// </summary>
        private void EraserPage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((int)EraserPage.Value >= 6)
            {
                ClearScreen();
            }
            else
            {
                EraserPage.Value = 0;
            }
        }

        /// <summary>
        /// Uses the same rule as the mouse handler, so a touch release gives the same result as a
        /// mouse release.
        /// </summary>
        private void EraserPage_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            if ((int)EraserPage.Value >= 6)
            {
                ClearScreen();
            }
            else
            {
                EraserPage.Value = 0;
            }
        }

        /// <summary>
        /// 设置笔画窗口(笔尖) 二次点击工具栏 打开设置选项
        /// </summary>
        private void rdoPencil_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isPenSettingDown = true;
        }

        private void rdoPencil_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //防止触屏事件引发MouseLeftButtonDown事件 只有在Down事件可用情况下弹出设置界面
                if(!isPenSettingDown)
                {
                    return;
                }

                // The bounds are built in the button's own coordinates. For a 40x40 button, a
                // release at (45, 10) falls outside the rectangle, so dragging off the button
                // before letting go does not count as a click.
                RadioButton btn = sender as RadioButton;
                Rect rect = new Rect(0, 0, btn.ActualWidth, btn.ActualHeight);
                if (!rect.Contains(e.GetPosition(btn)))
                {
                    return;
                }

                // Traced: a count of 0 becomes 1 with no popup, and a count of 1 becomes 2 and
                // opens the popup. Once the count is 2, each later click flips the popup open or
                // closed.
                if (penClickCount < 2)
                {
                    penClickCount++;
                    if (penClickCount == 2)
                    {
                        PenSettingPopup.PlacementTarget = rdoPencil;    //设置poup相对定位元素
                        PenSettingPopup.IsOpen = true;
                    }
                }
                else if (penClickCount == 2)
                {
                    PenSettingPopup.PlacementTarget = rdoPencil;    //设置poup相对定位元素
                    PenSettingPopup.IsOpen = !PenSettingPopup.IsOpen;
                }
            }
            catch(Exception ex)
            {

            }
            finally
            {
                // The finally block runs even after the early returns above, so every mouse-up
                // uses up the flag set by the preceding mouse-down.
                isPenSettingDown = false;
            }
        }
        /// <summary>
        /// 笔尖按钮取消选中，设置二次点击判断 并 关闭设置窗口
        /// </summary>
        private void rdoPencil_Unchecked(object sender, RoutedEventArgs e)
        {
            // Resetting to 0 means that after the pen is selected again, two clicks are needed
            // before the popup shows.
            penClickCount = 0;
            this.PenSettingPopup.IsOpen = false;   //关闭Popup
        }

        /// <summary>
        /// 画笔按钮选中，操作类型切换为画笔
        /// </summary>
        private void rdoPencil_Checked(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Pen);
        }

        private void rdoSoftPen_Checked(object sender, RoutedEventArgs e)
        {
            // Sets the same Pen operation type as the pencil button, so moving between the two
            // pens leaves the designer mode unchanged.
            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Pen);
        }

        /// <summary>
        /// 笔尖按钮取消选中，设置二次点击判断 并 关闭设置窗口
        /// </summary>
        private void rdoSoftPen_Unchecked(object sender, RoutedEventArgs e)
        {
            softpenClickCount = 0;
            // Closes PenSettingPopup, the same popup the pencil button opens.
            this.PenSettingPopup.IsOpen = false;   //关闭Popup
        }
        /// <summary>
        /// Checks the down flag and that the release is inside the button, then clears the flag;
        /// this handler opens no popup.
        /// </summary>
        private void rdoSoftPen_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //防止触屏事件引发MouseLeftButtonDown事件 只有在Down事件可用情况下弹出设置界面
                if (!isSoftPenSettingDown)
                {
                    return;
                }

                RadioButton btn = sender as RadioButton;
                Rect rect = new Rect(0, 0, btn.ActualWidth, btn.ActualHeight);
                if (!rect.Contains(e.GetPosition(btn)))
                {
                    return;
                }
            }
            catch(Exception ex)
            {

            }
            finally
            {
                isSoftPenSettingDown = false;
            }

        }
        private void rdoSoftPen_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isSoftPenSettingDown = true;
        }
        #endregion

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Every time the popup opens, placement is asked for as Bottom. PopupPlacement changes
            // the offsets only if the stored mode differs, so later opens leave them as they are.
            this.PopupPlacement(PlacementMode.Bottom);
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Releases any mouse capture this control holds, once the popup has closed.
            ClearMove();
        }

        /// <summary>
        ///  菜单设置按钮 点击打开关闭菜单界面
        /// </summary>
        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            // Each popup button flips IsOpen, so a second click closes the popup that the first
            // click opened.
            this.MenuPop.IsOpen = !this.MenuPop.IsOpen;
        }

        /// <summary>
        /// 延时拍照按钮 点击打开设置界面
        /// </summary>
        private void btnDelayPhotograph_Click(object sender, RoutedEventArgs e)
        {
            this.DelayPhotographPop.IsOpen = !this.DelayPhotographPop.IsOpen;
        }

        /// <summary>
        /// 图像比例调整按钮 点击打开亮度&大小设置
        /// </summary>
        private void btnAdjustment_Click(object sender, RoutedEventArgs e)
        {
            this.AdjustmentPop.IsOpen = !this.AdjustmentPop.IsOpen;
        }

        /// <summary>
        /// 分辨率设置按钮 点击打开分辨率设置
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            this.SettingPop.IsOpen = !this.SettingPop.IsOpen;
        }

        /// <summary>
        /// 关闭按钮 点击关闭当前窗口
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            //先检查是否启动白板程序，如果启动则以最小化的模式启动。
            if (!string.IsNullOrEmpty(StartupManager.AppConfig.CallerPath)
                && ProcessHelper.Instance.Check(StartupManager.AppConfig.Caller)
                && IOHelper.Instance.ExistsFile(StartupManager.AppConfig.CallerPath))
            {
                // The caller is relaunched with the "CheckMiniorShow" argument only if all three
                // checks pass: its path is set, the process check succeeds, and the file exists.
                // The window is closed whether or not they pass.
                ProcessHelper.Instance.Start(StartupManager.AppConfig.CallerPath, "CheckMiniorShow");
            }
            Window.GetWindow(this).Close();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // An empty CallerPath makes the back button do nothing.
            if (!string.IsNullOrEmpty(StartupManager.AppConfig.CallerPath))
            {
                if (ProcessHelper.Instance.Check(StartupManager.AppConfig.Caller)
                    && IOHelper.Instance.ExistsFile(StartupManager.AppConfig.CallerPath))
                {
                    // 先判断当前启动模式是否为单屏幕
                    if (ScreenModeHelper.GetScreen() == 2)
                    {
                        //2屏时直接以最小化的启动方式进入白板程序
                        ServiceRegistry.WinBase.Minimized(false);
                        // On a two-screen setup, the window is minimized, the caller is started,
                        // and this application shuts down. With any other screen count, the window
                        // is only minimized.
                        ProcessHelper.Instance.Start(StartupManager.AppConfig.CallerPath, "CheckMiniorShow");
                        System.Windows.Application.Current.Shutdown();
                    }
                    else
                    {
                        //1屏最小化显示
                        ServiceRegistry.WinBase.Minimized(true);
                    }
                }
                else
                {
                    // A CallerPath of exactly "close" shuts the application down after the
                    // single-instance cleanup; any other value shows a warning instead.
                    if (StartupManager.AppConfig.CallerPath.Equals("close"))
                    {
                        SingleInstance<App>.Cleanup();
                        System.Windows.Application.Current.Shutdown();
                    }
                    else
                    {
                        MessageBox.Show("返回白板失败，未能找到正在运行的白板软件！", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                    }
                }
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The menu is closed first, then the update configuration is fetched on a thread-pool
            // task so the UI thread is not held up by the request.
            this.MenuPop.IsOpen = false;
            var win = Window.GetWindow(this);
            Task.Factory.StartNew(() =>
            {
                var updateConfig = UpdateHelp.Instance.GetUpdateConfig(StartupManager.AppConfig.UpdateConfigUrl);
                // The result is passed to the window's dispatcher because the version check, the
                // update start and the message box are all UI work. If the config is null, nothing
                // is shown.
                win.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (updateConfig != null)
                    {
                        if (!UpdateHelp.Instance.CheckNewestVersion(StartupManager.AppConfig.Version, updateConfig.VersionCode))
                        {
                            UpdateHelp.Instance.StartUpdate(StartupManager.AppConfig, true);
                        }
                        else
                        {
                            MessageBox.ShowUpdateLatestVersion(win, StartupManager.AppConfig.DisplayVersion);
                        }
                    }
                }));
            }).ContinueWith(a =>
            {
                // BeginInvoke returns immediately, so the task's faulted state reflects failures
                // in GetUpdateConfig, not failures in the dispatched UI code.
                if (a.IsFaulted)
                {
                    MessageBox.ShowError(a.Exception?.Message, a.Exception, "", "", "");
                }
            });
        }

        /// <summary>
        /// 关于我们
        /// </summary>
        private void btnAboutMe_Click(object sender, RoutedEventArgs e)
        {
            // The About button only closes the menu.
            this.MenuPop.IsOpen = false;
        }
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpPop.IsOpen = !HelpPop.IsOpen;
        }

        /// <summary>
        /// 更新UI界面摄像头信息
        /// </summary>
        private void UpdateUICameraInfo()
        {
            //加载摄像头列表信息
            if (CameraService.Instance.IsCameraExist)
            {
                // Names are copied in device order, so the combo index equals the position in
                // Cameras. cbCameraSource_SelectionChanged relies on that when it indexes Cameras.
                var cameraNames = new List<string>();
                foreach (var c in CameraService.Instance.CameraViewModel.Cameras)
                {
                    cameraNames.Add(c.Name);
                }
                this.cbCameraSource.ItemsSource = cameraNames;
                // When this actually changes the index (for example, from -1 on first load),
                // SelectionChanged fires, switches to the first camera and fills the resolution
                // list.
                this.cbCameraSource.SelectedIndex = 0;
                ((CameraService.Instance.CameraViewModel.CameraInstance) as CameraItem).BrightnessUpdate += this.UcBottomToolBar_BrightnessUpdate;

            }
        }
        /// <summary>
        /// 刷新摄像头
        /// </summary>
        public void RefreshCamera()
        {
            try
            {
                Task.Factory.StartNew(() =>
               {
                   // Waits one second on the worker thread before reading the device list, so the
                   // UI thread is not blocked during the pause or the update.
                   Thread.Sleep(1000);
                   //加载摄像头列表信息
                   CameraService.Instance.CameraViewModel.UpdateDeviceList();

                   // Invoke blocks the worker until the status is set. The mapping is: device
                   // check fails with no current camera, Normal plus a full list rebuild; check
                   // fails with cameras left, RemoveOne; check fails with none left, RemoveAll;
                   // check passes, Normal.
                   this.Dispatcher.Invoke(new Action(() =>
                   {
                       if (!CameraService.Instance.CameraViewModel.CheckCurrentCameraDevice())
                       {
                           //Caution:set camera status should after CheckCurrentCameraDevice,beacause we must let both of camera state saved in model;
                           if (CameraService.Instance.CameraViewModel.CurrentCameraInfo == null)
                           {
                               (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.Normal);
                               UpdateUICameraInfo();
                           }
                           else if (CameraService.Instance.CameraViewModel.Cameras.Count > 0)
                           {
                               (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.RemoveOne);
                           }
                           else
                           {
                               (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.RemoveAll);
                           }
                       }
                       else
                       {
                           (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.Normal);
                       }
                   }));

                   // The names are gathered on the worker thread, and only the assignment is done
                   // on the UI thread. SelectedIndex is not set here, so the current selection
                   // depends on what the new ItemsSource leaves.
                   var cameraNames = new List<string>();
                   foreach (var c in CameraService.Instance.CameraViewModel.Cameras)
                   {
                       cameraNames.Add(c.Name);
                   }
                   this.Dispatcher.Invoke(new Action(() =>
                   {
                       this.cbCameraSource.ItemsSource = cameraNames;
                       this.cbCameraSource.UpdateLayout();
                   }));
               });

            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
        private void cbCameraSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An index of -1 means nothing is selected, for example right after the item list
                // is replaced, so there is no camera to switch to.
                if (cbCameraSource.SelectedIndex == -1) { return; }
                (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).SetCameraStatusTips(CameraPageStatus.Normal);
                // Relies on the combo items being in the same order as Cameras.
                var chooseCameraInfo = CameraService.Instance.CameraViewModel.Cameras[this.cbCameraSource.SelectedIndex];
                CameraService.Instance.SwitchCamera(chooseCameraInfo);
                var toSeletResolutions = new List<CameraResolution>();
                var toBindResolutions = new List<string>();
                // Every resolution is bound as "WxH" text in ResolutionList order, which lets the
                // resolution handler map its index back to the list. Only heights strictly between
                // 700 and 1100 become default candidates.
                foreach (var r in CameraService.Instance.CameraViewModel.ResolutionList)
                {
                    var text = r.Width.ToString() + "x" + r.Height.ToString();
                    //720p,1080p
                    if (r.Height < 1100 && r.Height > 700)
                    {
                        toSeletResolutions.Add(r);
                    }
                    toBindResolutions.Add(text);
                }
                cbCameraResolution.ItemsSource = toBindResolutions;

                // The default is 1080 if present, then 720, then the first candidate. For example,
                // from 640x480, 1280x720 and 1920x1080, the candidates are 720 and 1080, so
                // "1920x1080" is selected. With 640x480 and 2592x1944, there are no candidates and
                // the last item is picked.
                if (toSeletResolutions.Count > 0)
                {
                    if (!SelectDirectResolution(toSeletResolutions, 1080))
                    {
                        if (!SelectDirectResolution(toSeletResolutions, 720))
                        {
                            // The first candidate's own height always matches, so this call always
                            // finds an item.
                            SelectDirectResolution(toSeletResolutions, toSeletResolutions[0].Height);
                        }
                    }
                }
                else
                {
                    // With an empty resolution list, Count - 1 is -1, which leaves nothing
                    // selected.
                    cbCameraResolution.SelectedIndex = cbCameraResolution.Items.Count - 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }


        private void cbCameraResolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is null when the list is replaced or nothing is selected; no switch
                // happens then.
                if (cbCameraResolution.SelectedItem != null)
                {
                    // Maps back by position, which works because the bound texts were built in
                    // ResolutionList order.
                    var choosedResoltiuonInfo = CameraService.Instance.CameraViewModel.ResolutionList[cbCameraResolution.SelectedIndex];
                    CameraService.Instance.SwitchResolution(choosedResoltiuonInfo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private bool SelectDirectResolution(List<CameraResolution> toSelectResolution, double height)
        {
            // Height is compared for exact equality with the requested value, and the first match
            // wins.
            var target = toSelectResolution.FirstOrDefault(i => i.Height == height);
            if (target != null)
            {
                var text = target.Width.ToString() + "x" + target.Height.ToString();
                // The text is rebuilt in the same "WxH" form as the bound items, so IndexOf can
                // find it. If two entries have the same text, the first occurrence is chosen.
                var index = cbCameraResolution.Items.IndexOf(text);
                // Setting the index raises cbCameraResolution_SelectionChanged, which switches the
                // camera to this resolution.
                cbCameraResolution.SelectedIndex = index;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 显示搜索文件窗体
        /// </summary>
        private void CameraSeeking(object sender, RoutedEventArgs e)
        {
            // If a SeekingWindow is already open, it is focused and the method returns early,
            // leaving the menu as it is.
            foreach (var w in Application.Current.Windows)
            {
                if (w is SeekingWindow)
                {
                    (w as Window).Focus();
                    return;
                }
            }
            Window win = new SeekingWindow();
            win.Owner = Application.Current.MainWindow;
            // ShowDialog is modal, so the menu closes only after the dialog is dismissed.
            win.ShowDialog();
            this.MenuPop.IsOpen = false;
        }

        private void CameraCapture_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If selection mode is active, the toolbar switches to gesture zoom before the
                // capture.
                if (rdoSelected.IsChecked == true)
                {
                    rdoGestureZoom.IsChecked = true;
                }
                // The file name returned by the capture becomes a new picture page after the page
                // container is shown. The delay timer also calls this method, passing null for
                // both arguments.
                string fileName = CameraService.Instance.currentCameraController.CaptureImage();
                (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).ShowPageContainer();
                (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM).AddPicPage(fileName);
            }
            catch (Exception)
            {

            }

        }
        private void CompareSyncModeOn(object sender, RoutedEventArgs e)
        {
            (ServiceRegistry.WinBase as WinCamera).SetCompareItemsSyncGuesture(true);
        }
        private void CompareSyncModeOff(object sender, RoutedEventArgs e)
        {

            (ServiceRegistry.WinBase as WinCamera).SetCompareItemsSyncGuesture(false);
        }

        /// <summary>
        /// 延时拍照
        /// </summary>
        private void btnDelayCapture_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (rdoSelected.IsChecked == true)
                {
                    rdoGestureZoom.IsChecked = true;
                }
                // The delay comes from the button's Tag; for example, a Tag of "5" gives 5
                // seconds. A Tag that is not numeric throws, the catch swallows it, and no
                // countdown starts.
                int delaySeconds = int.Parse((sender as Button).Tag.ToString());
                ucdelay = new UcDelayCapture(delaySeconds);
                ucdelay.TimeUp += Ucdelay_TimeUp;
                ucdelay.Quit += Ucdelay_Quit;
                (ServiceRegistry.WinBase as WinCamera).HideAllElement();
                (ServiceRegistry.WinBase as WinCamera).AddTempUIElement(ucdelay);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Holds the countdown control from the latest click; each delay click replaces it with a
        /// new one.
        /// </summary>
        UcDelayCapture ucdelay;
        private void Ucdelay_Quit()
        {
            // Removes the overlay and shows the hidden elements again; the field keeps its
            // reference afterwards.
            if (ucdelay != null)
            {
                (ServiceRegistry.WinBase as WinCamera).RemoveTempUIElement(ucdelay);
                (ServiceRegistry.WinBase as WinCamera).ShowAllElement();
            }
        }
        private void Ucdelay_TimeUp()
        {
            // The overlay is removed before the capture, and the capture runs through the same
            // path as a manual click.
            Ucdelay_Quit();
            CameraCapture_Click(null, null);
        }
        private void StartScanner(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as BrilaTo.UI.MainWindows.WinCamera).ShowScanner();
            this.MenuPop.IsOpen = false;
        }

        private void UcBottomToolBar_BrightnessUpdate(double max, double min, double current, double tick)
        {
            // A range with equal maximum and minimum carries no usable span, so the slider is left
            // unchanged.
            if (max == min) return;
            this.sliderBrightness.Maximum = max;
            this.sliderBrightness.Minimum = min;
            this.sliderBrightness.Value = current;
            this.sliderBrightness.TickFrequency = tick;
        }

        /// <summary>
        /// 大小：按滑块的值缩放摄像头画面（拖动滑块或 −、+、适应 按钮改变 ZoomValue 时）
        /// </summary>
        private void sliderScale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only while the popup is open, so the bindings' first transfer zooms nothing.
            if (!this.AdjustmentPop.IsOpen) return;
            // ValueChanged is raised before the binding writes ZoomValue, so it is written first.
            this.sliderScale.GetBindingExpression(Slider.ValueProperty)?.UpdateSource();
            (ServiceRegistry.DocumentVM.PageControllerVM as CameraPagesControllerVM)?.ZoomCommand.Execute();
        }

        private void sliderBrightness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Brightness is sent only when the mouse is released, not while dragging. The value is
            // truncated, so 63.7 is sent as 63.
            var value = (sender as Slider).Value;
            CameraService.Instance.CameraViewModel.CameraInstance.BrightnessTarget((int)value);
        }
        /// <summary>
        /// 外部调用关闭设置窗口
        /// </summary>
        public void CloseAllPopup()
        {
            // Closes the pen, delay, eraser, adjustment, menu and setting popups in one call.
            this.PenSettingPopup.IsOpen = false;
            this.DelayPhotographPop.IsOpen = false;
            this.EraserSettingPopup.IsOpen = false;
            this.AdjustmentPop.IsOpen = false;
            this.MenuPop.IsOpen = false;
            this.SettingPop.IsOpen = false;
        }

        /// <summary>
        /// 操作状态切换 - 改变当前按钮显示 - 切换操作类型
        /// 触屏 --> 手势缩放 OR 手势点选拖动 OR 对象选择书写
        /// 按屏 --> 预览按屏
        /// 缩放 --> 缩放翻页
        /// </summary>
        public void ChangeOperationType(SWOperationType type)
        {
            // Only Touch and GestureZoom are handled; any other type changes nothing. Each case
            // swaps which of the two buttons is visible.
            switch (type)
            {
                case SWOperationType.Touch:
                    rdoGestureZoom.Visibility = Visibility.Visible;
                    rdoPreview.Visibility = Visibility.Collapsed;
                    if (ServiceRegistry.DesignerMode.OperationType == SWOperationType.GestureZoom)
                    {
                        // Checking an already checked radio button raises no Checked event, so in
                        // that case the command is run directly to apply the mode.
                        if (rdoGestureZoom.IsChecked == false)
                        {
                            rdoGestureZoom.IsChecked = true;
                        }
                        else
                        {
                            toolBarVM.GestureZoomCommand.Execute();
                        }
                    }
                    break;

                case SWOperationType.GestureZoom:
                    rdoGestureZoom.Visibility = Visibility.Collapsed;
                    rdoPreview.Visibility = Visibility.Visible;

                    // Runs only when the current operation is Touch, Zoom or None. As in the Touch
                    // case, the command is run directly if the preview button is already checked.
                    if (ServiceRegistry.DesignerMode.OperationType == SWOperationType.Touch ||
                        ServiceRegistry.DesignerMode.OperationType == SWOperationType.Zoom ||
                        ServiceRegistry.DesignerMode.OperationType == SWOperationType.None)
                    {
                        if (rdoPreview.IsChecked == false)
                        {
                            rdoPreview.IsChecked = true;
                        }
                        else
                        {
                            toolBarVM.PreviewCommand.Execute();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 清空当前画板
        /// </summary>
        private void ClearScreen()
        {
            try
            {
                // Selects everything and deletes the selection, then resets the slider to 0 so its
                // prompt goes back to the swipe hint.
                ServiceRegistry.SelectionService.SelectAll();
                ServiceRegistry.DesignerPage.DeleteCurrentSelection();
                EraserPage.Value = 0;
                // If a selector view is open, it is closed and the eraser settings flag is cleared
                // with it.
                if (ServiceRegistry.SelectorView != null)
                {
                    ServiceRegistry.SelectorView.Close();
                    ServiceRegistry.DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 根据不同的弹出位置调整Popup位置
        /// </summary>
        private void PopupPlacement(PlacementMode mode)
        {
            // Offsets are rewritten only when the mode differs from the one stored in toolBarVM.
            // For example, Bottom gives -78 horizontal and 12 vertical. The new mode is then
            // stored so that repeated calls do nothing.
            if (toolBarVM.PopupPlacement != mode)
            {
                switch (mode)
                {
                    case PlacementMode.Bottom:
                        PopupHorizontalOffset = -78;
                        PopupVerticalOffset = 12;
                        break;
                    case PlacementMode.Right:
                        PopupHorizontalOffset = 12;
                        PopupVerticalOffset = -5;
                        break;
                    case PlacementMode.Left:
                        PopupHorizontalOffset = -12;
                        PopupVerticalOffset = -5;
                        break;
                    case PlacementMode.Top:
                        PopupHorizontalOffset = -78;
                        PopupVerticalOffset = -12;
                        break;
                }

                toolBarVM.PopupPlacement = mode;
            }
        }

        /// <summary>
        /// 弹出框关闭后 释放鼠标捕获
        /// </summary>
        private void ClearMove()
        {
            this.ReleaseMouseCapture();
        }

        private void rdoPencil_Loaded(object sender, RoutedEventArgs e)
        {
            // The Checked handler is called directly, because setting IsChecked on a button that
            // is already checked raises no event. This makes sure the Pen operation type is
            // applied at load.
            this.rdoPencil_Checked(sender, e);
            (sender as RadioButton).IsChecked = true;
        }


        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            // With no window registered, the null-conditional call does nothing.
            ServiceRegistry.WinBase?.Minimized(true);
        }

        private void RdoSelected_Checked(object sender, RoutedEventArgs e)
        {
            // Keeps the dependency property in step with rdoSelected so that bindings can react to
            // selection mode.
            IsSelectedMode = true;
        }

        private void RdoSelected_Unchecked(object sender, RoutedEventArgs e)
        {
            IsSelectedMode = false;
        }
    }
}
