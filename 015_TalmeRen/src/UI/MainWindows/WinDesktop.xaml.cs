/*
 * Runs a borderless, transparent, topmost window that stretches across all screens and holds an
 * ink canvas for drawing on the desktop, plus a toolbar control bound to a ToolBarVM. The
 * constructor registers the canvas with a shared element manager, then sets the data context,
 * wires events and applies window and pen defaults. The eraser handlers work in pairs: press
 * switches the canvas to point erasing and shows an image that follows the pointer, move keeps it
 * centred, and release turns erasing off. The WinBase overrides resize the window, swap it with
 * the teaching window between screens, start an external program and set static hide flags on
 * toolbar controls. A window-procedure hook refreshes the toolbar's removable-drive button when a
 * drive is inserted or removed.
 */
using System;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.IO;
using MessageBox = System.Windows.Forms.MessageBox;
using TalmeRen.Enumerates;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ScreenHelper = TalmeRen.Utilities.ScreenHelper;
using TalmeRen.UserControls.ToolBar;
using BribeRex.Common;
using BribeRex;
using BribeRex.ViewModels.Core;
using BribeRex.UI.MainWindows;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// Interaction logic for WinDesktop.xaml
    /// </summary>
    public partial class WinDesktop : WinBase
    {
        /// <summary>
        /// Set once in the constructor and used as the DataContext, so bindings in the XAML resolve
        /// against this instance.
        /// </summary>
        public ToolBarVM ToolBarVM { get; set; }
        public WinDesktop()
        {
            InitializeComponent();
            // Every setup step shares one try block, so an exception from Registry skips the view
            // model, event wiring and pen defaults, and only an error box is shown.
            try
            {
                Registry();
                ToolBarVM = new ToolBarVM();
                DataContext = ToolBarVM;
                InitEvent();
                InitData();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message.ToString(), ex);
            }
        }
        #region 控件事件
        /// <summary>
        /// Runs on Loaded. Outside TwoScreen mode the window is first maximized, then its bounds
        /// are set explicitly to cover every screen.
        /// </summary>
        private void WinDesktop_Loaded(object sender, RoutedEventArgs e)
        {
            if (ScreenModeHelper.GetScreen() != ScreenMode.TwoScreen)
            {
                WindowState = WindowState.Maximized;
            }
            System.Windows.Rect result = ScreenHelper.Instance.AllScreensSize();
            // The 4-pixel offset pushes the edges past the screen border. For screens spanning 0,0
            // to 3840x1080 the window gets Left -4, Top -4, Width 3844 and Height 1084, so its
            // right edge still ends at 3840 while the top and left borders sit off-screen.
            this.Left = result.Left - 4;
            this.Top = result.Top - 4;
            this.Width = result.Width + 4;
            this.Height = result.Height + 4;
            Canvas.SetLeft(ucDesktop, ucDesktop.ThumbMenu.Width);
            // Puts the toolbar control one thumb-menu width from the left and four thumb-menu
            // heights above the bottom of the virtual screen; with a 1080 height and a 60 menu
            // height its top is 1080 - 240 = 840.
            Canvas.SetTop(ucDesktop, ScreenHelper.Instance.VirtualScreenHeight - (ucDesktop.ThumbMenu.Height * 4));
        }
        /// <summary>
        /// Limits the window to the primary screen's bounds, with none of the 4-pixel padding
        /// AllShowDesktop adds.
        /// </summary>
        public override void HalfShowDesktop()
        {
            var result = ScreenHelper.Instance.PrimaryScreen();
            this.Left = result.Left;
            this.Top = result.Top;
            this.Width = result.Width;
            this.Height = result.Height;
        }



        /// <summary>
        /// Restores the all-screens size with the same padding used when the window loads.
        /// </summary>
        public override void AllShowDesktop()
        {
            var result = ScreenHelper.Instance.AllScreensSize();

            this.Left = result.Left - 4;
            this.Top = result.Top - 4;
            this.Width = result.Width + 4;
            this.Height = result.Height + 4;
        }
        /// <summary>
        /// Changes only button visibility on the toolbar control and leaves the window's bounds
        /// untouched.
        /// </summary>
        public override void HalfDesktop()
        {
            ucDesktop.btnAllDesktop.Visibility = Visibility.Hidden;
            ucDesktop.btnHalfDesktop.Visibility = Visibility.Visible;
            ucDesktop.btn_Change.Visibility= Visibility.Hidden;
        }
        /// <summary>
        /// Starts the external program configured as BrilaTo, then swaps this window and the
        /// teaching window between the primary and secondary screens.
        /// </summary>
        public override void ChangeDesktop()
        {
            base.ChangeDesktop();
            // An empty configured path means no program is started and the user gets a message
            // instead; the screen swap below still runs.
            if (StartupManager.AppConfig.BrilaTo != string.Empty)
            {
                StartupManager.AddApps("BrilaTo", "视频展台", StartupManager.AppConfig.BrilaTo, false);
                if (ScreenModeHelper.GetScreen() == ScreenMode.TwoScreen)
                {
                    // In TwoScreen mode the program is started only when the mode is
                    // NotClosePreview and ProcessHelper's Check on "BrilaTo" returns true;
                    // otherwise nothing is launched.
                    if (StartupManager.Instance.Mode == AppStartupMode.NotClosePreview)
                    {
                        if (ProcessHelper.Instance.Check("BrilaTo"))
                        {
                            // Two launches follow: first with the Unique value and "close false",
                            // then with the quoted TalmeRen path and a flag.
                            ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
                            // The flag is true when the absolute Left minus the main working
                            // area's Left is under 10; for Left -4 and an area Left of 0, 4 - 0 =
                            // 4, so true is passed.
                            if (Math.Abs(Left) - ScreenHelper.Instance.WorkingMainArea().Left < 10)
                            {
                                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" true");
                            }
                            else
                            {
                                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" false");
                            }
                        }

                    }
                }
                else
                {
                    // With one screen there is no side to detect, so the program is always started
                    // with the flag set to true.
                    ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" true");
                }
            }
            else
            {
                TalmeRen.ExMessageBox.ShowMessageBox.Show("展台无法启动，未检测到视频展台程序");
            }
            ServiceRegistry.WinBase.GetWinTeaching().DesktopChangeEasyBoard();
            // Both the absolute Left and the absolute Top must be within 10 of the primary
            // screen's origin for this window to count as on the primary screen; the window then
            // moves to the other screen and the teaching window takes the primary one. Otherwise
            // the roles are reversed.
            if (Math.Abs(Left) - ScreenHelper.Instance.PrimaryScreen().Left < 10 && Math.Abs(Top) - ScreenHelper.Instance.PrimaryScreen().Top < 10)
            {
                ScreenHelper.Instance.MainChangeScreen(this);
                ScreenHelper.Instance.ScreenChangeMain(ServiceRegistry.WinBase.GetWinTeaching());
                ServiceRegistry.WinBase.GetWinTeaching().CloseAllPopup();
            }
            else
            {
                ScreenHelper.Instance.ScreenChangeMain(this);
                ScreenHelper.Instance.MainChangeScreen(ServiceRegistry.WinBase.GetWinTeaching());
                ServiceRegistry.WinBase.GetWinTeaching().CloseAllPopup();
            }
        }

        /// <summary>
        /// Each activation resets the startup mode to NotClosePreview, which ChangeDesktop checks
        /// before launching the program in TwoScreen mode.
        /// </summary>
        private void WinDesktop_Activated(object sender, EventArgs e)
        {
            StartupManager.Instance.Mode = AppStartupMode.NotClosePreview;
            if (ScreenModeHelper.GetScreen() == ScreenMode.OnlyOneScreen || ScreenModeHelper.GetScreen() == ScreenMode.OneScreen)
            {
                // desktopHide is shown only in TwoScreen mode and hidden in the two single-screen
                // modes; any other mode leaves it as it was.
                ucDesktop.desktopHide.Visibility = Visibility.Hidden;
            }
            if (ScreenModeHelper.GetScreen() == ScreenMode.TwoScreen)
            {
                ucDesktop.desktopHide.Visibility = Visibility.Visible;
            }
        }
        #endregion


        #region 画板相关

        /// <summary>
        /// Releasing ends erasing: editing mode None stops both drawing and erasing, the arrow
        /// cursor returns and the eraser image is hidden, which also stops the move handlers from
        /// repositioning it.
        /// </summary>
        private void DesktopInk_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ucDesktop.RadioButtonEraser.IsChecked == true)
            {
                DesktopInk.EditingMode = InkCanvasEditingMode.None;
                DesktopInk.Cursor = Cursors.Arrow;
                clescrBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Touch counterpart of the mouse-up handler, with the same steps.
        /// </summary>
        private void DesktopInk_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            if (ucDesktop.RadioButtonEraser.IsChecked == true)
            {
                DesktopInk.EditingMode = InkCanvasEditingMode.None;
                DesktopInk.Cursor = Cursors.Arrow;
                clescrBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Runs only while the toolbar's eraser radio button is checked; other presses go to the
        /// canvas unchanged.
        /// </summary>
        private void DesktopInk_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ucDesktop.RadioButtonEraser.IsChecked == true)
            {
                DesktopInk.EditingMode = InkCanvasEditingMode.EraseByPoint;
                clescrBox.Visibility = Visibility.Visible;
                string eraserPath = AppDomain.CurrentDomain.BaseDirectory + "Images\\Cursors\\c.png";
                // w is the primary screen width scaled by ScreenScaleRatio and selects the eraser
                // size outside TwoScreen mode: up to 1920 gives 45x90, over 1920 up to 3840 gives
                // 30x60, and wider gives 35x70.
                var w = SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio;
                if (ScreenModeHelper.GetScreen() == ScreenMode.TwoScreen)
                {
                    // Each base size is multiplied by the system screen size over the scaled
                    // primary size. If GetSystemScreenWidth returns 3840 and the primary width
                    // times the ratio is 1920, the factor is 2 and a base width of 25 becomes 50.
                    DesktopInk.EraserShape = new RectangleStylusShape(25 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 80 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                }
                else
                {
                    if (w <= 1920)
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(45 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 90 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                    else if (w <= 3840 && w > 1920)
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(30 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 60 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                    else
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(35 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 70 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                }
                DesktopInk.UseCustomCursor = true;
                // Without the cursor image file the eraser still works, but the normal cursor
                // stays and nothing outlines the erased area.
                if (File.Exists(eraserPath))
                {
                    clescrBox.Source = TalmeRen.Utilities.ImageHelper.Instance.GetImageSource(eraserPath);
                    // Sizing the image to the eraser shape lets it mark exactly the area being
                    // erased, and hiding the system cursor leaves that image as the only pointer.
                    clescrBox.Width = DesktopInk.EraserShape.Width;
                    clescrBox.Height = DesktopInk.EraserShape.Height;
                    DesktopInk.Cursor = Cursors.None;
                }
            }
        }



        /// <summary>
        /// Touch counterpart of the mouse-down handler; the eraser sizing rules and cursor image
        /// steps are the same.
        /// </summary>
        private void DesktopInk_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (ucDesktop.RadioButtonEraser.IsChecked == true)
            {
                DesktopInk.EditingMode = InkCanvasEditingMode.EraseByPoint;
                clescrBox.Visibility = Visibility.Visible;
                string eraserPath = AppDomain.CurrentDomain.BaseDirectory + "Images\\Cursors\\c.png";
                var w = SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio;
                if (ScreenModeHelper.GetScreen() == ScreenMode.TwoScreen)
                {
                    DesktopInk.EraserShape = new RectangleStylusShape(25 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 80 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                }
                else
                {
                    if (w <= 1920)
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(45 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 90 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                    else if (w <= 3840 && w > 1920)
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(30 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 60 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                    else
                    {
                        DesktopInk.EraserShape = new RectangleStylusShape(35 * (ScreenHelper.GetSystemScreenWidth() / (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio)), 70 * (ScreenHelper.GetSystemScreenHeight() / (SystemParameters.PrimaryScreenHeight * ScreenHelper.ScreenScaleRatio)));
                    }
                }
                DesktopInk.UseCustomCursor = true;
                if (File.Exists(eraserPath))
                {
                    clescrBox.Source = TalmeRen.Utilities.ImageHelper.Instance.GetImageSource(eraserPath);
                    clescrBox.Width = DesktopInk.EraserShape.Width;
                    clescrBox.Height = DesktopInk.EraserShape.Height;
                    DesktopInk.Cursor = Cursors.None;
                }
            }
        }

        /// <summary>
        /// Centres the eraser image on the pointer by subtracting half its rendered size; at
        /// pointer (500, 300) with an image of 60x120 its top-left goes to (470, 240).
        /// </summary>
        private void DesktopInk_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (clescrBox.Visibility == Visibility.Visible)
            {
                Point mousePoint = e.GetPosition(DesktopInk);
                Canvas.SetLeft(clescrBox, (mousePoint.X - (clescrBox.ActualWidth) / 2d));
                Canvas.SetTop(clescrBox, (mousePoint.Y - (clescrBox.ActualHeight) / 2d));
            }
        }

        /// <summary>
        /// Touch version of the move handler, using the touch point's position relative to the ink
        /// canvas.
        /// </summary>
        private void DesktopInk_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (clescrBox.Visibility == Visibility.Visible)
            {
                TouchPoint mousePoint = e.GetTouchPoint(DesktopInk);
                Canvas.SetLeft(clescrBox, (mousePoint.Position.X - (clescrBox.ActualWidth) / 2d));
                Canvas.SetTop(clescrBox, (mousePoint.Position.Y - (clescrBox.ActualHeight) / 2d));
            }
        }
        #endregion

        #region  系统消息
        /// <summary>
        /// The hook is attached here because the window's HwndSource exists only after its native
        /// handle is created.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                hwndSource.AddHook(WndProc);
            }
        }
        /// <summary>
        /// Only the window message whose wParam carries the DBT device codes below is acted on.
        /// Both insertion and removal trigger the same refresh, since the toolbar control decides
        /// the button state itself.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == 0x0219)
                {
                    switch (wParam.ToInt32())
                    {
                        case 0x8000:// DBT_DEVICEARRIVAL: 如果一个设备或媒体已被插入(插入U盘)，且现在可用(这是第二次发送)
                            ucDesktop.CheckedDesktopOpenRemovableButtonShow();
                            break;
                        case 0x8004:// DBT_DEVICEREMOVECOMPLETE: 一个设备或媒体片已被实际移除
                            ucDesktop.CheckedDesktopOpenRemovableButtonShow();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // handled is never set, so every message, including the handled device messages, still
            // reaches normal processing.
            return IntPtr.Zero;
        }
        #endregion

        #region 加载


        /// <summary>
        /// Attaches the window lifecycle handlers and the six ink-canvas preview handlers that make
        /// up the eraser press, move and release cycle.
        /// </summary>
        private void InitEvent()
        {
            Loaded += WinDesktop_Loaded;
            Activated += WinDesktop_Activated;
            DesktopInk.PreviewMouseDown += DesktopInk_PreviewMouseDown;
            DesktopInk.PreviewMouseUp += DesktopInk_PreviewMouseUp;
            DesktopInk.PreviewMouseMove += DesktopInk_PreviewMouseMove;
            DesktopInk.PreviewTouchDown += DesktopInk_PreviewTouchDown;
            DesktopInk.PreviewTouchUp += DesktopInk_PreviewTouchUp;
            DesktopInk.PreviewTouchMove += DesktopInk_PreviewTouchMove;
        }

        private void InitData()
        {

            // AllowsTransparency can only be changed before the window is first shown, which is
            // why it is set in the construction path.
            Topmost = true;
            AllowsTransparency = true;
            Background = new SolidColorBrush(Colors.Transparent);
            ShowInTaskbar = false;
            // While hit testing is off the canvas receives no pointer input, so none of the
            // preview handlers fire until this becomes true.
            DesktopInk.IsHitTestVisible = false;
            // New strokes default to a red elliptical tip 5 units wide and high.
            DesktopInk.DefaultDrawingAttributes.Color = Colors.Red;
            DesktopInk.DefaultDrawingAttributes.Width = 5;
            DesktopInk.DefaultDrawingAttributes.Height = 5;
            DesktopInk.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
        }
        /// <summary>
        /// Adds the ink canvas to the shared ElementManager after the base registration, so other
        /// code can reach this canvas through the registry.
        /// </summary>
        public override void Registry()
        {
            base.Registry();
            ServiceRegistry.Get<BribeRex.Common.ElementManager>().Add<InkCanvas>(DesktopInk);
        }
        #endregion

        /// <summary>
        /// Maximizes the source window when one exists, then hands control back through
        /// DesktopShowTeachingCopyAndExtende.
        /// </summary>
        public override void CloseDesktop()
        {
            ServiceRegistry.WinBase.FromWin?.Maximized();
            ServiceRegistry.WinBase.DesktopShowTeachingCopyAndExtende();
        }
        public override void SnapCloseDesktop()
        {
            // Records in the toolbar's static isDesktopHide flag whether the source window was
            // minimized (false) or not (true) before it is maximized again.
            if (ServiceRegistry.WinBase.FromWin.WindowState == WindowState.Minimized)
            {
                UcDesktopToolBar.isDesktopHide = false;
            }
            else
            {
                UcDesktopToolBar.isDesktopHide = true;
            }
            ServiceRegistry.WinBase.FromWin?.Maximized();
            ServiceRegistry.WinBase.DesktopShowTeachingCopyAndExtende();
        }
        /// <summary>
        /// Returns the inherited FromWin, which the screen swap in ChangeDesktop treats as the
        /// teaching window.
        /// </summary>
        public override WinBase GetWinTeaching()
        {
            return FromWin;
        }
        /// <summary>
        /// Clears the static hide flags on both the teaching menu and the desktop toolbar, then
        /// runs the same hand-back call as CloseDesktop without maximizing the source window.
        /// </summary>
        public override void HideDesktop()
        {
            UcTeachingMenu.isHide = false;
            TalmeRen.UserControls.ToolBar.UcDesktopToolBar.isDesktopHide = false;
            ServiceRegistry.WinBase.DesktopShowTeachingCopyAndExtende();
        }
    }
}
