using Gardenor.SkizzeHidKit;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Practices.Prism.Commands;
using BribeRex;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.ReferenceLine;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;
using BrasatorLog;
using BrabeRen.UserControls.PageList;
using BrabeRen.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Screen = System.Windows.Forms.Screen;

namespace BrabeRen.UI
{
    public partial class WinPPTHelperForMultipleMonitor : WinBase
    {
        #region Attribute

        /// <summary>
        /// Holds only the most recently started opacity thread, because each ThWindowOpacityStart
        /// overwrites it; ThWindowOpacityStrop can therefore abort only that one, which is why
        /// callers that want a fresh countdown call Strop before Start.
        /// </summary>
        private Thread ThWindowOpacity;

        /// <summary>
        /// Stays false until the Loaded handler has finished its setup;
        /// CheckActivateAndTurnLightState returns it, so global key commands that arrive before the
        /// window is loaded are dropped.
        /// </summary>
        private bool _acceptKeydown = false;

        /// <summary>
        /// Separator used both in the outgoing ClosePPTSlideAnimation message and to split incoming
        /// message bodies into command, port and an optional key field.
        /// </summary>
        private const string Split = "$xx$";

        /// <summary>
        /// Two-character prefix an incoming socket message must start with to be acted on; messages
        /// with any other prefix are parsed but ignored.
        /// </summary>
        private const string EDUServiceMessageId = "05";

        /// <summary>
        /// Command name whose messages carry a third field, the key type passed to
        /// HandleGlobalKeyDown.
        /// </summary>
        private const string GlobalKeyDownTag = "TypeKey";

        #endregion

        /// <summary>
        /// Both screens are assigned in OnApplyTemplate and stay null before it; the page-operation
        /// placement checks them for null, while UcSwitchScreen_Loaded and ChangeEasyBoard read
        /// them directly.
        /// </summary>
        private Screen PPTScreen { get; set; }
        private Screen PreviousScreen { get; set; }

        /// <summary>
        /// Visibilities of the four page-operation controls, saved when HiddenControlExecuted hides
        /// them and put back when it shows them again; the initial value (1 and 2 hidden, 3 and 4
        /// visible) is what a restore uses if no hide came first.
        /// </summary>
        private Tuple<Visibility, Visibility, Visibility, Visibility> PageOperationStatus=new Tuple<Visibility, Visibility, Visibility, Visibility>(Visibility.Hidden, Visibility.Hidden, Visibility.Visible, Visibility.Visible);
        public WinPPTHelperForMultipleMonitor()
        {
            try
            {
                // InitializeComponent must run before Registry, because Registry adds the named
                // controls created by the XAML to the ElementManager.
                InitializeComponent();
                Registry();
                // The listener runs on a thread-pool task so StartListening does not block the
                // constructor; its RecivedData event therefore fires off the UI thread, which is
                // why InstanceReceiveSocketDataEvent goes through the dispatcher for any window
                // work.
                Task.Factory.StartNew(() =>
                {
                    BrasatorServiceLib.Sockets.AsynchronousSocketListener listener =
                        new BrasatorServiceLib.Sockets.AsynchronousSocketListener(App.PPTHelperPort);
                    listener.RecivedData += InstanceReceiveSocketDataEvent;
                    listener.StartListening();
                });
                ServiceRegistry.SetDefaultBackground(AppStartupMode.EnterElectronicDevice);
                // The page controller is sized from the window's Width and Height as they stand at
                // construction time.
                PPTPageControllerVM pageControllerVM=new PPTPageControllerVM((int)Width, (int)Height);
                pageControllerVM.IsMultipleMonitors = true;
                DocumentVM = new DocumentVM(pageControllerVM);
                DataContext = DocumentVM;
                DesignerMode = new DesignerMode(SWOperationType.Select);
                InitEvent();
                this.HiddenControl = HiddenControlExecuted;
                this.Topmost = true;
                this.AllowsTransparency = true;
                this.Background = Brushes.Transparent;
                this.ShowInTaskbar = false;
                // The hide countdown starts at once, so the toolbar fades about three seconds
                // after the window opens unless the user interacts.
                ThWindowOpacityStart();
                // Queued at Loaded priority so that ActualWidth and ActualHeight, used by the
                // placement handler for each of the four page-operation controls, hold measured
                // values when it runs.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    ucPageOperation_Loaded(ucPageOperation1, null);
                    ucPageOperation_Loaded(ucPageOperation2, null);
                    ucPageOperation_Loaded(ucPageOperation3, null);
                    ucPageOperation_Loaded(ucPageOperation4, null);
                }));
            }
            catch (Exception ex)
            {
                // Any failure during construction is reported in a message box instead of
                // propagating, so the window object can still exist half-initialised.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        #region Event

        private void WinPPTHelper_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribes itself first so the setup below runs only once even if Loaded is
                // raised again.
                Loaded -= WinPPTHelper_Loaded;
                LogManager.WriteLog("BrabeRen", "WinPPTHelper", "WinPPTHelper_Loaded",
                    $"PPTHelper 启动成功  端口：{App.PPTHelperPort}");
                // With a port of 9100 this builds "02ClosePPTSlideAnimation$xx$9100"; the callback
                // handed to StartConvertPPTThreadMM sends it to the local service on port 9092
                // when the controller invokes it.
                var msg = $"02ClosePPTSlideAnimation{Split}{App.PPTHelperPort}";
                (this.DocumentVM.PageControllerVM as PPTPageControllerVM).StartConvertPPTThreadMM(() => { new BrasatorServiceLib.Sockets.AsynchronousClient(IPAddress.Parse("127.0.0.1"), 9092).Send(msg); });
                this.DocumentVM.PageControllerVM.RefreshSelected();
                //显示后再次聚焦Selector模式
                ucBottomToolBar.rdoSelect.IsChecked = true;
                // Key commands are accepted only from here on, after the page controller and tool
                // mode are ready.
                _acceptKeydown = true;
                // Initialises the native HID kit whose device-arrival event InitEvent already
                // subscribed; WinPPTHelper_Closed releases it again.
                HidDevice.NativeKitInitialize(ApplicationType.FetchFiles);
            }
            catch (Exception exception)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void HidDevice_SkizzeHidDeviceArrival(HidDevice hidDevice)
        {
            //注册设备掉线事件
            hidDevice.DeviceRemoved += HidDevice_DeviceRemoved;
            if (!string.IsNullOrWhiteSpace(hidDevice.NativeHidDevicePath) && hidDevice.NativeHidDevicePath.ToLower().Contains("vid_2621"))
            {
                ucBottomToolBar.IsUsePen = true;
                // If the pencil button is already checked, setting IsChecked would not raise
                // Checked again, so the handler is called directly; otherwise checking it raises
                // the handler.
                if (ucBottomToolBar.rdoPencil.IsChecked.GetValueOrDefault())
                    ucBottomToolBar.rdoPencil_Checked(ucBottomToolBar.rdoPencil, null);
                else
                    ucBottomToolBar.rdoPencil.IsChecked = true;
            }
        }

        private void HidDevice_DeviceRemoved(object sender, EventArgs e)
        {
            // Losing the device clears pen mode and falls back to the select tool.
            ucBottomToolBar.IsUsePen = false;
            ucBottomToolBar.rdoSelect.IsChecked = true;
        }

        private void UcBottomToolBar_OnWritingModeChanged(bool isEnterWritingMode)
        {
            // A brush with alpha 2 is nearly invisible but, on this window with
            // AllowsTransparency, stops the pixels from passing mouse and pen input through to the
            // window below; fully transparent outside writing mode lets clicks reach the
            // slideshow.
            this.plPageMain.Background = isEnterWritingMode ? ColorHelper.ConvertToSolidColorBrush("#02000000") : Brushes.Transparent;
        }

        private void SentMsgToServiceApp(string msg)
        {
            // Opens a new client to the local service on port 9092 for each message.
            new BrasatorServiceLib.Sockets.AsynchronousClient(IPAddress.Parse("127.0.0.1"), 9092).Send(msg);
        }

        private void InstanceReceiveSocketDataEvent(object sender, string message)
        {
            // Expected layout is a two-character id, a body, then the "#ss#" marker; an index
            // below 3 means no marker (-1) or an empty body, and the message is dropped.
            int indexSS = message.IndexOf("#ss#");
            if (indexSS < 3)
            {
                return;
            }
            // For "05TypeKey$xx$9100$xx$PageDown#ss#" the marker is at index 29, so the body is
            // Substring(2, 27), "TypeKey$xx$9100$xx$PageDown", which splits into ["TypeKey",
            // "9100", "PageDown"].
            string msg = message.Substring(2, indexSS - 2);
            if (message.StartsWith(EDUServiceMessageId))
            {
                string[] splits = msg.Split(new string[] { Split }, StringSplitOptions.RemoveEmptyEntries);
                // The second field must equal this window's port, so helper instances listening on
                // different ports ignore commands meant for one another.
                if (splits.Length < 2 || splits[1].ToInt32() != App.PPTHelperPort)
                {
                    return;
                }
                if (splits[0] == "ShowWindow")
                {
                    // Dispatcher.Invoke blocks the listener thread until the UI thread has run the
                    // action.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.Show();
                    });
                }
                else if (splits[0] == "HideWindow")
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.Hide();
                    });
                }
                else if (splits[0] == GlobalKeyDownTag)
                {
                    // A key command without exactly three fields is ignored.
                    if (splits.Length == 3)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            HandleGlobalKeyDown(splits[2]);
                        });
                    }
                }
            }
        }

        private void WinPPTHelper_Activated(object sender, EventArgs e)
        {
            // Whenever this window is activated, the global startup mode switches back to the
            // electronic-device mode set in the constructor.
            StartupManager.Instance.Mode = AppStartupMode.EnterElectronicDevice;
        }

        private void HandleGlobalKeyDown(string keyType)
        {
            LogManager.WriteLog("BrabeRen", "WinPPTHelper", "HandleGlobalKeyDown",
                $"PPTHelper 收到指令 {keyType}");
            // While the screen is blacked out, any key only restores the slideshow and is
            // consumed; before loading, keys are ignored.
            if (!CheckActivateAndTurnLightState())
            {
                return;
            }
            switch (keyType)
            {
                // PageUp and PageDown show the toolbar and restart the three-second hide
                // countdown; the foreground check result is not used here.
                case "PageUp":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    CheckIsPOWERPNTInFront();
                    break;

                case "PageDown":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    CheckIsPOWERPNTInFront();
                    break;

                case "EnterOrExit":
                    // Toggles the slideshow: if slideshow windows exist it exits only when the
                    // active presentation has one, otherwise it starts slide mode.
                    if (App.PPTController.PPTApplication.SlideShowWindows.Count > 0)
                    {
                        if (App.PPTController.GetActivePresentation()?.SlideShowWindow != null)
                            this.ucBottomToolBar.Exit(true);
                    }
                    else
                    {
                        App.PPTController.EnterSlideMode();
                    }

                    break;

                case "Magnifier":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    // Toggles the magnifier, closing it when it is open and opening it otherwise.
                    if (ServiceRegistry.DocumentVM.ToolBarVM.CheckIsPPTMagnifierOpen())
                    {
                        //已经打开，作关闭操作
                        ServiceRegistry.DocumentVM.ToolBarVM.ClosePPTMagnifier();
                    }
                    else
                    {
                        //没打开，做打开操作
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenPPTHelperMagnifierCommand.Execute(null);
                    }
                    break;

                case "BlackScreen":
                    //防止快速点击导致错误
                    if (!_acceptKeydown)
                    {
                        return;
                    }
                    //show the teaching window and transparent the WPF window for multiple monitors
                    if (ServiceRegistry.WinBase.IsTurnOffLight)
                    {
                        TurnLightAndSetPPTActivate();
                    }
                    else
                    {
                        // Entering black screen starts a new hide countdown, closes popups and the
                        // scratch paper, sets the shared flag and brings the PowerPoint main
                        // window to the front.
                        ThWindowOpacityStart();
                        CloseAllPopup();
                        ServiceRegistry.WinBase.IsTurnOffLight = true;
                        App.PPTController.SetPPTMainWndFront();
                    }
                    break;

                case "WriteInk":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    // Passes true when the current tool is neither Ink nor Hitech, including when
                    // DesignerMode is null, and false when one of the two pen tools is active, so
                    // repeated presses alternate.
                    ucBottomToolBar.SwitchPenAndSelectionMode(ServiceRegistry.DesignerMode?.OperationType != SWOperationType.Ink &&
                        ServiceRegistry.DesignerMode?.OperationType != SWOperationType.Hitech);
                    break;

                case "Escape":
                    // The argument to Exit depends on whether PowerPoint or WPS owns the
                    // foreground window.
                    if (CheckIsPOWERPNTInFront())
                    {
                        this.ucBottomToolBar.Exit();
                    }
                    else
                    {
                        this.ucBottomToolBar.Exit(true);
                    }
                    break;

                case "OtherKey":
                    if (ServiceRegistry.WinBase.IsTurnOffLight)
                    {
                        TurnLightAndSetPPTActivate();
                    }
                    break;
            }
        }

        private bool CheckIsPOWERPNTInFront()
        {
            // Returns true only when the foreground process is named "POWERPNT" or "wpp"; no
            // foreground process gives false.
            Process frontProcess = Win32APIHelper.GetFrontProcess();
            if (frontProcess == null)
            {
                return false;
            }
            return frontProcess.ProcessName == "POWERPNT" || frontProcess.ProcessName == "wpp";
        }

        /// <summary>
        /// Returns false in two cases: after restoring from black screen, so the triggering key has
        /// no other effect, and before the Loaded handler has set _acceptKeydown.
        /// </summary>
        private bool CheckActivateAndTurnLightState()
        {
            if (ServiceRegistry.WinBase.IsTurnOffLight)
            {
                TurnLightAndSetPPTActivate();
                return false;
            }
            return _acceptKeydown;
        }

        /// <summary>
        /// Leaves black screen: shows the toolbar, clears the flag, then re-enters the current
        /// slide without resetting it and sets the view back to running, assuming the active
        /// presentation has a slideshow window.
        /// </summary>
        private void TurnLightAndSetPPTActivate()
        {
            ThWindowOpacityStrop();
            ServiceRegistry.WinBase.IsTurnOffLight = false;
            SlideShowView slideShowView = App.PPTController.GetActivePresentation().SlideShowWindow.View;
            if (CheckIsPOWERPNTInFront())
            {
                slideShowView.GotoSlide(slideShowView.CurrentShowPosition, MsoTriState.msoFalse);
                slideShowView.State = PpSlideShowState.ppSlideShowRunning;
                ThWindowOpacityStrop();
                ThWindowOpacityStart();
            }
            else
            {
                // When another process is in front, PowerPoint is brought forward first and the
                // COM calls run on a pool task; the restart of the hide countdown is posted back
                // to the UI thread because it starts a storyboard found among this window's
                // resources.
                App.PPTController.SetPPTMainWndFront();
                Task.Factory.StartNew(() =>
                {
                    slideShowView.GotoSlide(slideShowView.CurrentShowPosition, MsoTriState.msoFalse);
                    slideShowView.State = PpSlideShowState.ppSlideShowRunning;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ThWindowOpacityStrop();
                        ThWindowOpacityStart();
                    }));
                });
            }
        }

        private void PlRoot_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any press on the overlay shows the toolbar and cancels the pending hide.
            ThWindowOpacityStrop();
        }

        private void PlRoot_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //开启线程重新开启透明度动画
            if (ucBottomToolBar.EraserSettingPopup.IsOpen == false &&
                ucBottomToolBar.PenSettingPopup.IsOpen == false &&
                System.Windows.Application.Current.Windows.Count == 1
                )
            {
                ThWindowOpacityStart();
            }
        }

        #endregion Event

        #region InitWindow

        /// <summary>
        /// 初始化 事件谁控制
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += WinPPTHelper_Loaded;
            this.Closed += WinPPTHelper_Closed;
            // Removing before adding keeps a repeated InitEvent from attaching the Activated
            // handler twice.
            Activated -= WinPPTHelper_Activated;
            Activated += WinPPTHelper_Activated;
            plDisplayPage.InitEvent();
            this.plRoot.PreviewMouseDown += PlRoot_PreviewMouseDown;
            this.plRoot.PreviewMouseUp += PlRoot_PreviewMouseUp;
            this.ucScratchPaper.WritingStarted += UcScratchPaper_WritingStarted;
            // HID arrival is a static event on HidDevice, raised for devices found after
            // NativeKitInitialize in the Loaded handler.
            HidDevice.SkizzeHidDeviceArrival += HidDevice_SkizzeHidDeviceArrival;
            this.InkPanel.StylusDown += InkPanel_StylusDown;
        }

        private void InkPanel_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Only in pen mode, touching with the inverted (eraser) end of the stylus selects the
            // circle eraser and runs its command explicitly; nothing happens if the eraser is
            // already checked.
            if (ucBottomToolBar.IsUsePen && e.Inverted)
            {
                if (!ucBottomToolBar.rdoEraser.IsChecked.GetValueOrDefault())
                {
                    ucBottomToolBar.rdoEraser.IsChecked = true;
                    ucBottomToolBar.rdoCircleEraser.IsChecked = true;
                    ucBottomToolBar.rdoCircleEraser.Command.Execute(ucBottomToolBar.rdoCircleEraser.CommandParameter);
                }
            }
        }

        private void WinPPTHelper_Closed(object sender, EventArgs e)
        {
            // Releases the native HID kit initialised in the Loaded handler.
            HidDevice.NativeKitCleanup();
        }

        /// <summary>
        /// 获取当前激活的进程名称
        /// </summary>
        /// <returns></returns>
        private string GetActivateProcessName()
        {
            // Resolves the foreground window to its owning process ID and returns that process's
            // name.
            Win32APIHelper.GetWindowThreadProcessId(Win32APIHelper.GetForegroundWindow(), out uint pid);
            return Process.GetProcessById(pid.ToInt32()).ProcessName.ToString();
        }

        /// <summary>
        /// 开启线程监听窗口透明度变化
        /// </summary>
        private void ThWindowOpacityStart()
        {
            // Each call starts a new background thread, so it does not keep the process alive; an
            // earlier thread is not stopped here.
            ThWindowOpacity = new Thread(ThWindowOpacitySetting);
            ThWindowOpacity.IsBackground = true;
            ThWindowOpacity.Start();
        }

        /// <summary>
        /// 停止线程则会开启工具栏  隐藏操作
        /// </summary>
        private void ThWindowOpacityStrop()
        {
            // Aborts the pending countdown, if any, and always plays ShowToolContainer, so calling
            // this also shows the toolbar when no thread was running.
            ThWindowOpacity?.Abort();
            string resourceName = "ShowToolContainer";
            Storyboard storyboard = (Storyboard)this.FindResource(resourceName);
            storyboard.Begin();
        }

        /// <summary>
        /// 控制toolbar容器的样式
        /// </summary>
        private void ThWindowOpacitySetting()
        {
            //等待透明化完成  然后执行透明化
            Thread.Sleep(1000);
            App.PPTController.SetPPTMainWndFront();
            Thread.Sleep(2000);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                string resourceName = "HideToolContainer";
                Storyboard storyboard = (Storyboard)this.FindResource(resourceName);
                storyboard.Begin();
            }));
        }

        private void HiddenControlExecuted(bool boolHiden)
        {
            // Hiding collapses the toolbar, saves and hides the four page-operation controls and
            // hides the screen-switch control; showing restores the saved visibilities and clears
            // the captured background.
            if (boolHiden)
            {
                ucBottomToolBar.Visibility = Visibility.Collapsed;
                PageOperationStatus = new Tuple<Visibility, Visibility, Visibility, Visibility>(ucPageOperation1.Visibility, ucPageOperation2.Visibility, ucPageOperation3.Visibility, ucPageOperation4.Visibility);
                ucPageOperation1.Visibility = Visibility.Hidden;
                ucPageOperation2.Visibility = Visibility.Hidden;
                ucPageOperation3.Visibility = Visibility.Hidden;
                ucPageOperation4.Visibility = Visibility.Hidden;
                ucSwitchScreen.Visibility = Visibility.Hidden;
                // The 200 ms wait on a pool thread gives the window time to render without the
                // hidden controls before the screen is captured.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                    this.Dispatcher.Invoke(() =>
                    {
                        // Window size is scaled from device-independent units to pixels: a
                        // 1920x1080 window at a DPI ratio of 1.5 captures 2880x1620 pixels
                        // starting at screen origin (0, 0).
                        double snapWidth = this.Width * ScreenHelper.GetDpiRatio();
                        double snapHeight = this.Height * ScreenHelper.GetDpiRatio();
                        ImageBrush brush = Snap(0, 0, (int)snapWidth, (int)snapHeight);
                        plRoot.Background = brush;
                        // The frozen capture becomes the root background before the magnifier
                        // opens with true as its parameter.
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenPPTHelperMagnifierCommand.Execute(true);
                    });
                });
            }
            else
            {
                ucBottomToolBar.Visibility = Visibility.Visible;
                ucSwitchScreen.Visibility = Visibility.Visible;
                ucPageOperation1.Visibility = PageOperationStatus.Item1;
                ucPageOperation2.Visibility = PageOperationStatus.Item2;
                ucPageOperation3.Visibility = PageOperationStatus.Item3;
                ucPageOperation4.Visibility = PageOperationStatus.Item4;
                plRoot.Background = Brushes.Transparent;
            }
        }

        private void HideAnimation(double? X, double? Y, double To, params UIElement[] ArrayElement)
        {
            // All non-null elements share one TranslateTransform and move together; X is animated
            // from X to To when X has a value, otherwise Y from Y, over 0.4 s, so the caller must
            // supply one of them because Y.Value throws when both are null.
            if (ArrayElement == null)
            {
                return;
            }
            TranslateTransform translateTransform = new TranslateTransform();
            DoubleAnimation animation = new DoubleAnimation();
            Duration duration = new Duration(TimeSpan.FromSeconds(0.4));
            for (int i = 0; i < ArrayElement.Length; i++)
            {
                if (ArrayElement[i] != null)
                {
                    ArrayElement[i].RenderTransform = translateTransform;
                }
            }
            animation.To = To;
            animation.Duration = duration;
            if (X.HasValue)
            {
                translateTransform.X = X.Value;
                translateTransform.BeginAnimation(TranslateTransform.XProperty, animation);
            }
            else
            {
                translateTransform.Y = Y.Value;
                translateTransform.BeginAnimation(TranslateTransform.YProperty, animation);
            }
        }

        /// <summary>
        /// 抓取全屏
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        private ImageBrush Snap(int x, int y, int width, int height)
        {
            try
            {
                // Copies the screen rectangle starting at (x, y) into a bitmap of the given size;
                // a zero width or height makes the Bitmap constructor throw, which the catch turns
                // into null.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
                System.Drawing.Graphics imgGraphics = System.Drawing.Graphics.FromImage(bitmap);
                imgGraphics.CopyFromScreen(x, y, 0, 0, new System.Drawing.Size(width, height));
                imgGraphics.Dispose();
                System.Drawing.Bitmap bit = bitmap;
                // GetHbitmap creates a GDI bitmap, which is deleted once it has been copied. Any
                // failure returns null, and that becomes an empty background.
                IntPtr hBitmap = bit.GetHbitmap();
                ImageBrush brush = new ImageBrush(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
                DeleteObject(hBitmap);
                bit.Dispose();
                return brush;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Frees the GDI bitmap handle from GetHbitmap, which CreateBitmapSourceFromHBitmap copies
        /// but does not take ownership of.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private void UcScratchPaper_WritingStarted(object sender, object e)
        {
            // Starting to write on the scratch paper closes the toolbar popups but, unlike
            // CloseAllPopup, leaves the scratch paper open.
            CloseAllExcept();
        }

        #endregion InitWindow

        #region Public

        public override void ChangeEasyBoard()
        {
            // Screen.FromRectangle picks the screen with the largest overlap with the switch
            // control, which tells which screen the controls are currently on.
            Screen ucSwitchScreen_screen = Screen.FromRectangle(new System.Drawing.Rectangle()
            {
                X = (int)Canvas.GetLeft(ucSwitchScreen),
                Y = (int)Canvas.GetTop(ucSwitchScreen),
                Width = (int)ucSwitchScreen.Width,
                Height = (int)ucSwitchScreen.Height
            });
            Screen screen = PreviousScreen;

            // The target is the other screen: PreviousScreen when the controls are on the PPT
            // screen, PPTScreen otherwise.
            if (ucSwitchScreen_screen.Equals(PPTScreen))
            {
                screen = PreviousScreen;
            }
            else
            {
                screen = PPTScreen;
            }
            RefreshPageOperationVisble(screen);
            // Canvas coordinates are taken straight from screen bounds: on a target at X=1920,
            // Y=0, 1920x1080 with a 600x80 toolbar, left = (1920-600)*0.5+1920 = 2580 and top =
            // 1080+0-80-10 = 990.
            ucBottomToolBar.SetValue(Canvas.LeftProperty, (screen.Bounds.Width - ucBottomToolBar.ActualWidth) * 0.5 + screen.Bounds.X);
            ucBottomToolBar.SetValue(Canvas.TopProperty, screen.Bounds.Height + screen.Bounds.Y - ucBottomToolBar.ActualHeight - 10);
            FrameworkElement element = ucSwitchScreen;
            double Left = 12, Top = 56;
            // Uses the same 12 px left inset and 56 px bottom gap as UcSwitchScreen_Loaded.
            element.SetValue(Canvas.LeftProperty, screen.Bounds.X + Left);
            element.SetValue(Canvas.TopProperty, screen.Bounds.Y + screen.Bounds.Height - element.ActualHeight - Top);

            ucPagelistContainer.StoryBoardRemove();
        }

        private void RefreshPageOperationVisble(Screen ucSwitchScreen_screen)
        {
            //主屏幕
            if (ucSwitchScreen_screen.Equals(PPTScreen))
            {
                ucPageOperation1.Visibility = Visibility.Visible;
                ucPageOperation2.Visibility = Visibility.Visible;
                ucPageOperation3.Visibility = Visibility.Hidden;
                ucPageOperation4.Visibility = Visibility.Hidden;
            }
            else
            {
                ucPageOperation1.Visibility = Visibility.Hidden;
                ucPageOperation2.Visibility = Visibility.Hidden;
                ucPageOperation3.Visibility = Visibility.Visible;
                ucPageOperation4.Visibility = Visibility.Visible;
            }
        }

        public override void InitAllData(List<PageVM> lstPageVM)
        {
            base.InitAllData(lstPageVM);
            // Fills the controller's existing list in place: it is cleared, then each page is
            // added in the given order.
            this.DocumentVM.PageControllerVM.LstPageVM?.Clear();
            lstPageVM.ForEach(p => { this.DocumentVM.PageControllerVM.LstPageVM.Add(p); });
        }

        public override void AddPageByImage(string strImagePath)
        {
            // Each image page is created with a fixed 1920x1080 size, whatever the image's own
            // size.
            this.DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920, 1080), false);
        }

        public override void SelectPage(int pageNumber)
        {
            this.DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        public override void CloseAllPopup()
        {
            // Closes the toolbar popups, the eraser setting and more views, and the scratch paper
            // if it is open; CloseAllExcept does the same without the scratch paper.
            this.ucBottomToolBar?.CloseAllPopup();
            if ( this.DocumentVM?.ToolBarVM != null)
            {
                this.DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
                this.DocumentVM.ToolBarVM.IsShowMoreView = false;
            }
            var ucScratchPaper = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
            if ( ucScratchPaper != null && ucScratchPaper.Opened )
            {
                ucScratchPaper.HidePaper();
            }
        }

        public override void CloseAllExcept()
        {
            this.ucBottomToolBar?.CloseAllPopup();
            if (this.DocumentVM?.ToolBarVM != null)
            {
                this.DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
                this.DocumentVM.ToolBarVM.IsShowMoreView = false;
            }
        }

        public override void Registry()
        {
            // Base registration runs first, then each named overlay control is added to the shared
            // ElementManager for lookup elsewhere.
            base.Registry();
            ServiceRegistry.Get<ElementManager>().Add(ucPagelistContainer);
            ServiceRegistry.Get<ElementManager>().Add(SelectorView);
            ServiceRegistry.Get<ElementManager>().Add(ucReferenceLine);
            ServiceRegistry.Get<ElementManager>().Add(plExtend);
            ServiceRegistry.Get<ElementManager>().Add(InkPanel);
            ServiceRegistry.Get<ElementManager>().Add(ucScratchPaper);
            ServiceRegistry.Get<ElementManager>().Add(plRoot);
            // Setting the page content is skipped while DocumentVM or its selected page is null.
            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Set(DocumentVM.PageControllerVM.SelectedPageVM.PageContent);
            }
        }

        #endregion Public

        #region Tool

        //定义变量保存当前操作的对象
        private UserControl _currentElement;

        //鼠标按下时的坐标和该对象的坐标
        private Point start_point;

        private void container_toobar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _currentElement = null;
            Point pp = e.GetPosition(ucBottomToolBar);
            System.Windows.Media.PointHitTestParameters htparams = new System.Windows.Media.PointHitTestParameters(pp);
            // The hit test against the toolbar decides whether the press starts a drag; presses
            // elsewhere in the container leave _currentElement null.
            if (VisualTreeHelper.HitTest(ucBottomToolBar, pp) != null)
            {
                _currentElement = ucBottomToolBar;
                start_point = e.GetPosition(_currentElement);
            }
        }

        private void container_toobar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _currentElement = null;
        }

        private void container_toobar_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_currentElement == null)
            {
                return;
            }

            Point pp = e.GetPosition(container_toobar);
            // Pressed at (30, 10) inside the toolbar with the pointer now at (500, 700) in the
            // container, the toolbar moves to (470, 690).
            double left = pp.X - start_point.X;
            double top = pp.Y - start_point.Y;
            ucBottomToolBar.SetValue(Canvas.LeftProperty, left);
            ucBottomToolBar.SetValue(Canvas.TopProperty, top);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Captures both screens and stretches borderPreviousSlide over the full bounds of
            // PreviousScreen; placement code that reads these screens depends on this having run.
            PPTScreen = Util.GetPPTScreen();
            PreviousScreen = Util.GetPPTPreviousScreen(PPTScreen);
            borderPreviousSlide.SetValue(Canvas.LeftProperty, (double)PreviousScreen.Bounds.X);
            borderPreviousSlide.SetValue(Canvas.TopProperty, (double)PreviousScreen.Bounds.Y);
            borderPreviousSlide.Width = PreviousScreen.Bounds.Width;
            borderPreviousSlide.Height = PreviousScreen.Bounds.Height;
        }

        private void SetPageOperationLocation(UcPageOperation ucPageOperationLeft, UcPageOperation ucPageOperationRight, Screen screen)
        {
            // Left control sits 12 px in from the screen's left edge and right control 12 px in
            // from its right edge, both vertically centred using the left control's Width and
            // Height.
            double Left = 12;
            ucPageOperationLeft.SetValue(Canvas.LeftProperty, screen.Bounds.X + Left);
            ucPageOperationLeft.SetValue(Canvas.TopProperty, screen.Bounds.Height * 0.5 - ucPageOperationLeft.Height * 0.5);
            ucPageOperationRight.SetValue(Canvas.LeftProperty, screen.Bounds.X + screen.Bounds.Width - ucPageOperationLeft.Width - Left);
            ucPageOperationRight.SetValue(Canvas.TopProperty, screen.Bounds.Height * 0.5 - ucPageOperationLeft.Height * 0.5);
        }

        private void ucPageOperation_Loaded(object sender, RoutedEventArgs e)
        {
            // The visibility refresh below uses a freshly queried PPT screen rather than the
            // PPTScreen property.
            Screen currentPPTScreen = Util.GetPPTScreen();
            UcPageOperation1 ucPageOperation = (UcPageOperation1)sender;
            // Tag selects the slot: "1" and "2" are the left and right edges of PPTScreen, "3" and
            // "4" those of PreviousScreen; any other tag leaves the position unchanged, and a null
            // Tag throws here.
            string tag = ucPageOperation.Tag.ToString();
            double Left = 12;
            //左
            switch (tag)
            {
                //第1个PageOperation
                case "1":
                    Screen previousScreen = null;
                    if (PPTScreen != null)
                    {
                        previousScreen = PPTScreen;
                        ucPageOperation.SetValue(Canvas.LeftProperty, previousScreen.Bounds.X + Left);
                        ucPageOperation.SetValue(Canvas.TopProperty, previousScreen.Bounds.Y + previousScreen.Bounds.Height * 0.5 - ucPageOperation.ActualHeight * 0.5);
                    }
                    break;

                //第2个PageOperation
                case "2":
                    Screen PPTScreen2 = null;
                    if (PPTScreen != null)
                    {
                        PPTScreen2 = PPTScreen;
                        // With PPTScreen at 0, 0, 1920x1080 and a 60x120 control, left =
                        // 0+1920-60-12 = 1848 and top = 0+540-60 = 480.
                        ucPageOperation.SetValue(Canvas.LeftProperty, PPTScreen2.Bounds.X + PPTScreen2.Bounds.Width - ucPageOperation.ActualWidth - Left);
                        ucPageOperation.SetValue(Canvas.TopProperty, PPTScreen2.Bounds.Y + PPTScreen2.Bounds.Height * 0.5 - ucPageOperation.ActualHeight * 0.5);
                    }
                    break;

                //第3个PageOperation
                case "3":
                    Screen previousScreen1 = null;
                    if (PreviousScreen != null)
                    {
                        previousScreen1 = PreviousScreen;
                        ucPageOperation.SetValue(Canvas.LeftProperty, previousScreen1.Bounds.X + Left);
                        ucPageOperation.SetValue(Canvas.TopProperty, previousScreen1.Bounds.Y + previousScreen1.Bounds.Height * 0.5 - ucPageOperation.ActualHeight * 0.5);
                    }
                    break;

                //第4个PageOperation
                case "4":
                    Screen PPTScreen4 = null;
                    if (PreviousScreen != null)
                    {
                        PPTScreen4 = PreviousScreen;
                        ucPageOperation.SetValue(Canvas.LeftProperty, PPTScreen4.Bounds.X + PPTScreen4.Bounds.Width - ucPageOperation.ActualWidth - Left);
                        ucPageOperation.SetValue(Canvas.TopProperty, PPTScreen4.Bounds.Y + PPTScreen4.Bounds.Height * 0.5 - ucPageOperation.ActualHeight * 0.5);
                    }
                    break;
            }
            RefreshPageOperationVisble(currentPPTScreen);
        }

        private void plDisplayPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizes the page display to the whole window.
            plDisplayPage.Width = this.Width;
            plDisplayPage.Height = this.Height;
        }

        private void UcSwitchScreen_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // Puts the switch control on the PPT screen at first, 12 px from its left edge and 56
            // px above its bottom; PPTScreen must already be set by OnApplyTemplate.
            var screen = PPTScreen;
            double Left = 12, Top = 56;
            element.SetValue(Canvas.LeftProperty, screen.Bounds.X + Left);
            element.SetValue(Canvas.TopProperty, screen.Bounds.Y + screen.Bounds.Height - element.ActualHeight - Top);
        }

        #endregion Tool
    }
}
