/*
 * Runs a transparent, always-on-top overlay window for drawing and tools over a PowerPoint slide
 * show, driven both by the mouse and stylus and by text commands from a local socket. The
 * constructor starts a listener on App.PPTHelperPort, builds the page view model and wires the
 * events, and Loaded then finishes setup and opens key handling. Inbound "05" messages show or
 * hide the window or pass a global key to HandleGlobalKeyDown, which acts on PowerPoint through
 * App.PPTController. A background thread hides the tool container a few seconds after each start,
 * and a stop shows it again at once. The field _acceptKeydown and
 * ServiceRegistry.WinBase.IsTurnOffLight decide whether a key is acted on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Gardenor.SkizzeHidKit;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using BrasatorServiceLib.Sockets;
using BribeRex;
using BribeRex.Common;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Page;
using TalmeRen.ExMessageBox;
using TalmeRen.WritingPaper.UserControls;
using BrasatorLog;
using BrabeRen.ViewModel;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using BribeRex.ViewModels.Core;
using BribeRex.Designer;

namespace BrabeRen.UI
{
    /// <summary>
    /// Interaction logic for WinPPTHelper.xaml
    /// </summary>
    public partial class WinPPTHelper : WinBase
    {
        #region 定义

        /// <summary>
        /// 窗口透明度布局调节线程
        /// </summary>
        private Thread ThWindowOpacity;

        /// <summary>
        /// Stays false until WinPPTHelper_Loaded has finished its setup, so global keys that arrive
        /// earlier are ignored.
        /// </summary>
        private bool _acceptKeydown;

        /// <summary>
        /// Field separator inside socket messages, both inbound and outbound.
        /// </summary>
        private const string Split = "$xx$";

        /// <summary>
        /// Two-character prefix that an inbound message must start with before any command in it is
        /// acted on.
        /// </summary>
        private const string EDUServiceMessageId = "05";

        /// <summary>
        /// Command name whose message carries a third field holding the key type.
        /// </summary>
        private const string GlobalKeyDownTag = "TypeKey";

        /// <summary>
        /// Frees the GDI bitmap handle that Snap gets from Bitmap.GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion

        #region 构造

        /// <summary>
        /// 初始化 <see cref="WinPPTHelper"/> 类的新实例。
        /// </summary>
        public WinPPTHelper()
        {
            // Any failure during construction is shown in an error box rather than thrown to the
            // caller.
            try
            {
                InitializeComponent();

                // Runs before DocumentVM is assigned below, so Registry's guard decides whether a
                // selected page is registered at this point.
                this.Registry();

                // The listener is created and started on a task. InstanceReceiveSocketDataEvent
                // marshals its UI work through the dispatcher.
                Task.Factory.StartNew(() =>
                {
                    var instanceReceiveSocket = new AsynchronousSocketListener(App.PPTHelperPort);
                    instanceReceiveSocket.RecivedData += InstanceReceiveSocketDataEvent;
                    instanceReceiveSocket.StartListening();
                });

                ServiceRegistry.SetDefaultBackground(AppStartupMode.PowerPoint);

                // Pages are sized 1920x1080, the same size AddPageByImage uses for new pages.
                DocumentVM = new DocumentVM(new PPTPageControllerVM(1920, 1080));
                DataContext = DocumentVM;

                // 初始化设计器  模式
                DesignerMode = new DesignerMode(SWOperationType.Selection);

                InitEvent();

                // WinBase invokes this delegate to hide or restore the tool controls.
                HiddenControl = HiddenControlExecuted;

                Topmost = true;
                this.AllowsTransparency = true;
                Background = Brushes.Transparent;
                ShowInTaskbar = false;

                // Starts the first countdown, so the tool container hides a few seconds after the
                // window is created.
                ThWindowOpacityStart();
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// WinPPTHelper加载完成后的方法
        /// </summary>
        private void WinPPTHelper_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribes itself so the setup below runs only on the first load.
                Loaded -= WinPPTHelper_Loaded;

                LogManager.WriteLog("BrabeRen", "WinPPTHelper", "WinPPTHelper_Loaded", $"PPTHelper 启动成功  端口：{App.PPTHelperPort}");

                // Notifies the service app through SentMsgToServiceApp, passing this helper's port
                // after the separator.
                SentMsgToServiceApp($"02ClosePPTSlideAnimation{Split}{App.PPTHelperPort}");

                DocumentVM.PageControllerVM.RefreshSelected();

                ucBottomToolBar.rdoSelect.IsChecked = true;

                // Global key handling starts only here, after the toolbar has been set to the
                // selection tool.
                _acceptKeydown = true;
                // NativeKitCleanup in WinPPTHelper_Closed undoes this initialization.
                HidDevice.NativeKitInitialize(ApplicationType.PowerPoint);
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        private void HidDevice_SkizzeHidDeviceArrival(HidDevice hidDevice)
        {
            // The removal handler is attached for every device that arrives, whether or not its
            // path matches below.
            hidDevice.DeviceRemoved += HidDevice_DeviceRemoved;
            if (!string.IsNullOrWhiteSpace(hidDevice.NativeHidDevicePath))
            {
                Debug.WriteLine($"{hidDevice.ManufacturerName} {hidDevice.ProductName} {hidDevice.NativeHidDevicePath}");
                // Only a device whose lower-cased path contains this substring switches the
                // toolbar into pen use.
                if (hidDevice.NativeHidDevicePath.ToLower().Contains("vid_2621"))
                {
                    ucBottomToolBar.IsUsePen = true;
                    // If the pencil is already checked, setting IsChecked again would raise no
                    // Checked event, so the handler is called directly to start drawing.
                    if (ucBottomToolBar.rdoPencil.IsChecked == true)
                    {
                        ucBottomToolBar.rdoPencil_Checked(ucBottomToolBar.rdoPencil, null);//触发绘制
                    }
                    else
                    {
                        ucBottomToolBar.rdoPencil.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Device removal drops pen use and returns the toolbar to the selection tool.
        /// </summary>
        private void HidDevice_DeviceRemoved(object sender, EventArgs e)
        {
            ucBottomToolBar.IsUsePen = false;
            ucBottomToolBar.rdoSelect.IsChecked = true;
        }

        private void UcBottomToolBar_OnWritingModeChanged(bool isEnterWritingMode)
        {
            // In writing mode the page panel gets a brush parsed from a hex color string.
            // Otherwise it is transparent.
            plPageMain.Background = isEnterWritingMode ? ColorHelper.ConvertToSolidColorBrush("#02000000") : Brushes.Transparent;
        }

        /// <summary>
        /// 发送消息到互动教学应用程序
        /// </summary>
        /// <param name="msg"></param>
        private void SentMsgToServiceApp(string msg)
        {
            // Opens a new client to the loopback address on port 9092 for each message.
            var socket = new AsynchronousClient(IPAddress.Parse("127.0.0.1"), 9092);
            socket.Send(msg);
        }


        #region 窗体接收socket端数据

        /// <summary>
        /// Expected form is a two-character id, a body of fields joined by Split, then the "#ss#"
        /// terminator. For example, with port 8080, "05ShowWindow$xx$8080#ss#" puts the terminator
        /// at index 20. The body becomes "ShowWindow$xx$8080", which splits into ["ShowWindow",
        /// "8080"].
        /// </summary>
        private void InstanceReceiveSocketDataEvent(object sender, string message)
        {
            var msgEndIndex = message.IndexOf("#ss#");
            // A message with no terminator, or with one before index 3, is dropped.
            if (msgEndIndex < 3)
            {
                return;
            }

            var pureMessage = message.Substring(2, msgEndIndex - 2);
            if (message.StartsWith(EDUServiceMessageId))
            {
                var splits = pureMessage.Split(new string[] { Split }, StringSplitOptions.RemoveEmptyEntries);
                // The second field must equal this helper's port, so a command meant for another
                // helper instance is ignored.
                if (splits.Length < 2 || splits[1].ToInt32() != App.PPTHelperPort)
                {
                    return;
                }

                if (splits[0] == "ShowWindow")
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Show();
                    }));
                }
                else if (splits[0] == "HideWindow")
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Hide();
                    }));
                }
                else if (splits[0] == GlobalKeyDownTag && splits.Length == 3)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        HandleGlobalKeyDown(splits[2]);
                    }));
                }
            }
        }

        #endregion

        private void WinPPTHelper_Activated(object sender, EventArgs e)
        {
            // Each activation marks the application as running in PowerPoint mode.
            StartupManager.Instance.Mode = AppStartupMode.PowerPoint;
        }

        #region 系统按键消息处理

        /// <summary>
        /// 处理系统全局按键
        /// </summary>
        /// <param name="keyType"></param>
        private void HandleGlobalKeyDown(string keyType)
        {
            // Every received key is logged, including keys that are dropped below.
            LogManager.WriteLog("BrabeRen", "WinPPTHelper", "HandleGlobalKeyDown", $"PPTHelper 收到指令 {keyType}");

            // When the screen is blacked out, the first key only turns it back on and is otherwise
            // swallowed.
            if (!CheckActivateAndTurnLightState())
            {
                return;
            }

            switch (keyType)
            {
                case "PageUp":
                    // Stopping and then starting shows the tool container now and schedules it to
                    // hide again about three seconds later.
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    CheckIsPOWERPNTInFront();
                    break;

                case "PageDown":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    CheckIsPOWERPNTInFront();
                    break;

                case "OtherKey":
                    if (ServiceRegistry.WinBase.IsTurnOffLight)
                    {
                        TurnLightAndSetPPTActivate();
                    }
                    break;

                case "EnterOrExit":
                    // Exits through the toolbar when the active presentation has a slide show
                    // window. If show windows exist but none belongs to the active presentation,
                    // nothing happens.
                    if (App.PPTController.PPTApplication.SlideShowWindows.Count > 0)
                    {
                        if (App.PPTController.GetActivePresentation()?.SlideShowWindow != null)
                        {
                            ucBottomToolBar.Exit(true);
                        }
                    }
                    else
                    {
                        App.PPTController.EnterSlideMode();
                    }
                    break;

                case "Magnifier":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();
                    // Toggles the magnifier: it closes if already open and opens otherwise.
                    if (ServiceRegistry.DocumentVM.ToolBarVM.CheckIsPPTMagnifierOpen())
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.ClosePPTMagnifier();
                    }
                    else
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenPPTHelperMagnifierCommand.Execute(null);
                    }
                    break;

                case "BlackScreen":
                    if (!_acceptKeydown)
                    {
                        return;
                    }
                    if (ServiceRegistry.WinBase.IsTurnOffLight)
                    {
                        TurnLightAndSetPPTActivate();
                        break;
                    }
                    // Blackout closes every popup, sets the flag and brings the PowerPoint main
                    // window to the front.
                    ThWindowOpacityStart();
                    CloseAllPopup();
                    ServiceRegistry.WinBase.IsTurnOffLight = true;
                    App.PPTController.SetPPTMainWndFront();
                    break;

                case "WriteInk":
                    ThWindowOpacityStrop();
                    ThWindowOpacityStart();

                    // 如果当前处于画笔或者橡皮擦模式时  需要强制切入选择模式
                    ucBottomToolBar.SwitchPenAndSelectionMode(!(ServiceRegistry.DesignerMode?.OperationType == SWOperationType.Ink) && !(ServiceRegistry.DesignerMode?.OperationType == SWOperationType.Eraser));
                    break;

                case "Escape":
                    // Exit is called with false when PowerPoint is the foreground process and with
                    // true otherwise.
                    if (CheckIsPOWERPNTInFront())
                    {
                        ucBottomToolBar.Exit(false);
                    }
                    else
                    {
                        ucBottomToolBar.Exit(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// 检查ppt是否处于焦点状态
        /// </summary>
        /// <returns></returns>
        private bool CheckIsPOWERPNTInFront()
        {
            // No foreground process counts as PowerPoint not being in front.
            var process = Win32APIHelper.GetFrontProcess();
            if (process == null)
            {
                return false;
            }
            // Matches either PowerPoint's process name or "wpp".
            return process.ProcessName == "POWERPNT" || process.ProcessName == "wpp";
        }

        /// <summary>
        /// 检查激活状态和黑屏状态处理
        /// </summary>
        /// <returns></returns>
        private bool CheckActivateAndTurnLightState()
        {
            if (ServiceRegistry.WinBase.IsTurnOffLight)
            {
                TurnLightAndSetPPTActivate();
                return false;
            }
            // With the lights on, keys are accepted only after loading has finished.
            return _acceptKeydown;
        }

        /// <summary>
        /// 开灯并设置ppt为活动窗口
        /// </summary>
        private void TurnLightAndSetPPTActivate()
        {
            // Shows the tool container immediately while the slide show is restored.
            ThWindowOpacityStrop();

            ServiceRegistry.WinBase.IsTurnOffLight = false;

            // Reads the view of the active presentation's slide show window, so a slide show has
            // to be running.
            var view = App.PPTController.ActivePresentation.SlideShowWindow.View;
            if (CheckIsPOWERPNTInFront())
            {
                // Returns to the current slide without resetting it, then sets the show back to
                // running, which ends the blackout.
                view.GotoSlide(view.CurrentShowPosition, MsoTriState.msoFalse);
                view.State = PowerPoint.PpSlideShowState.ppSlideShowRunning;
                ThWindowOpacityStrop();
                ThWindowOpacityStart();
            }
            else
            {
                App.PPTController.SetPPTMainWndFront();
                // After PowerPoint is brought to the front, the slide show calls run on a pool
                // thread and the countdown restart is posted back to the UI thread.
                Task.Factory.StartNew(() =>
                {
                    view.GotoSlide(view.CurrentShowPosition, MsoTriState.msoFalse);
                    view.State = PowerPoint.PpSlideShowState.ppSlideShowRunning;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ThWindowOpacityStrop();
                        ThWindowOpacityStart();
                    }));
                });
            }
        }

        #endregion

        #region 窗体运行时控制窗体的透明度

        private void PlRoot_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing anywhere on the root panel shows the tool container and cancels the pending
            // hide.
            ThWindowOpacityStrop();
        }

        private void PlRoot_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The countdown restarts only if both the eraser and pen setting popups are closed and
            // this application has a single window open.
            if (ucBottomToolBar.EraserSettingPopup.IsOpen == false
                && ucBottomToolBar.PenSettingPopup.IsOpen == false)
            {
                if (Application.Current.Windows.Count == 1)
                {
                    ThWindowOpacityStart();
                }
            }
        }

        #endregion

        #endregion

        #region 初始化UI事件

        /// <summary>
        /// 初始化UI事件
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += new RoutedEventHandler(WinPPTHelper_Loaded);
            this.Closed += WinPPTHelper_Closed;

            // Removing before adding keeps the Activated handler from being attached twice.
            this.Activated -= WinPPTHelper_Activated;
            this.Activated += WinPPTHelper_Activated;

            // plDisplayPage 预览页面列表的事件（是否勾选编辑、回放页面大小改变事件）
            plDisplayPage.InitEvent();

            this.plRoot.PreviewMouseDown += PlRoot_PreviewMouseDown;
            this.plRoot.PreviewMouseUp += PlRoot_PreviewMouseUp;

            // Writing on the scratch paper closes the other popups but leaves the paper open.
            ucScratchPaper.WritingStarted += UcScratchPaper_WritingStarted;

            HidDevice.SkizzeHidDeviceArrival += HidDevice_SkizzeHidDeviceArrival;

            InkPanel.StylusDown += InkPanel_StylusDown;
        }

        private void InkPanel_StylusDown(object sender, StylusDownEventArgs e)
        {
            if (ucBottomToolBar.IsUsePen)
            {
                // An inverted stylus, meaning its eraser end, switches to the circle eraser. This
                // happens only in pen mode and only if the eraser is not already checked.
                if (e.Inverted)
                {
                    //对反面则为橡皮
                    if (ucBottomToolBar.rdoEraser.IsChecked != true)
                    {
                        ucBottomToolBar.rdoEraser.IsChecked = true;
                        ucBottomToolBar.rdoCircleEraser.IsChecked = true;
                        // The eraser command is executed explicitly with the button's parameter,
                        // in addition to checking the buttons.
                        ucBottomToolBar.rdoCircleEraser.Command.Execute(ucBottomToolBar.rdoCircleEraser.CommandParameter);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        private void WinPPTHelper_Closed(object sender, EventArgs e)
        {
            HidDevice.NativeKitCleanup();
        }

        private string GetActivateProcessName()
        {
            uint processId;
            Win32APIHelper.GetWindowThreadProcessId(Win32APIHelper.GetForegroundWindow(), out processId);
            // Looks up the process that owns the foreground window and returns its name.
            return Process.GetProcessById(processId.ToInt32()).ProcessName;
        }

        #region 窗体透明度

        /// <summary>
        /// 开启窗体透明度线程
        /// </summary>
        private void ThWindowOpacityStart()
        {
            // Each start creates a new thread and overwrites the field, so ThWindowOpacityStrop
            // can abort only the most recent one.
            ThWindowOpacity = new Thread(new ThreadStart(ThWindowOpacitySetting));
            ThWindowOpacity.IsBackground = true;
            ThWindowOpacity.Start();
        }

        /// <summary>
        /// 强制结束托盘透明度布局调节线程
        /// </summary>
        private void ThWindowOpacityStrop()
        {
            // Aborting cancels any pending hide, and the "ShowToolContainer" storyboard then
            // brings the tools back.
            ThWindowOpacity?.Abort();
            string nameMode = "ShowToolContainer";
            ((Storyboard)this.FindResource(nameMode)).Begin();
        }

        /// <summary>
        /// 设置托盘窗口透明度
        /// </summary>
        private void ThWindowOpacitySetting()
        {
            // 隐藏窗口
            Thread.Sleep(1000);
            // After one second PowerPoint's main window is brought to the front, and two seconds
            // later the "HideToolContainer" storyboard runs on the UI thread.
            App.PPTController.SetPPTMainWndFront();

            Thread.Sleep(2000);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                string nameMode = "HideToolContainer";
                ((Storyboard)this.FindResource(nameMode)).Begin();
            }));
        }

        #endregion

        /// <summary>
        /// 隐藏控件执行函数
        /// </summary>
        /// <param name="boolHiden"></param>
        private void HiddenControlExecuted(bool boolHiden)
        {
            // Hiding removes the toolbar and both page-operation controls. After a 200 ms delay
            // the screen is captured, set as the root background, and the magnifier is opened.
            if (boolHiden)
            {
                ucBottomToolBar.Visibility = Visibility.Hidden;
                ucLeftPageOperation.Visibility = Visibility.Hidden;
                ucRightPageOperation.Visibility = Visibility.Hidden;
                Task.Factory.StartNew(() =>
                {
                    // 延迟截图锁定屏幕给PPT让其先显示最前端
                    Thread.Sleep(200);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The capture size is the screen size times the DPI ratio. For example,
                        // 1920x1080 at a ratio of 1.5 captures 2880x1620.
                        var screenWidth = ScreenHelper.Instance.ScreenWidth * ScreenHelper.GetDpiRatio();
                        var screenHeight = ScreenHelper.Instance.ScreenHeight * ScreenHelper.GetDpiRatio();
                        ImageBrush imageSource = Snap(0, 0, (int)screenWidth, (int)screenHeight);
                        // Snap returns null when capture fails, and that null becomes the
                        // background.
                        plRoot.Background = imageSource;

                        // 开启放大镜
                        ServiceRegistry.DocumentVM.ToolBarVM.OpenPPTHelperMagnifierCommand.Execute(true);
                    }));
                });
            }
            else
            {
                // Restoring shows the three controls again and clears the captured background.
                ucBottomToolBar.Visibility = Visibility.Visible;
                ucLeftPageOperation.Visibility = Visibility.Visible;
                ucRightPageOperation.Visibility = Visibility.Visible;
                plRoot.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// 收回控件的右侧，左侧，上侧，下侧动画
        /// </summary>
        /// <param name="X">移动到的X轴--右侧，左侧使用</param>
        /// <param name="Y">移动到Y轴--上侧，下侧使用</param>
        /// <param name="To">需要移动的距离</param>
        /// <param name="ArrayElement"></param>
        private void HideAnimation(double? X, double? Y, double To, params UIElement[] ArrayElement)
        {
            // One TranslateTransform is shared by every non-null element, so they all move
            // together. The move starts at X, or at Y when X is null, and animates to To over 0.4
            // seconds. Callers must pass X or Y, because reading Y.Value when both are null
            // throws.
            if (ArrayElement != null)
            {
                TranslateTransform translateTransform = new TranslateTransform();
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                Duration duration = new Duration(TimeSpan.FromSeconds(0.4));
                for (int i = 0; i < ArrayElement.Length; i++)
                {
                    if (ArrayElement[i] != null)
                    {
                        ArrayElement[i].RenderTransform = translateTransform;
                    }
                }
                doubleAnimation.To = To;
                doubleAnimation.Duration = duration;
                if (X != null)
                {
                    translateTransform.X = X.Value;
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, doubleAnimation);
                }
                else
                {
                    translateTransform.Y = Y.Value;
                    translateTransform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
                }
            }
        }

        /// <summary>
        /// 截取屏幕指定区域并返回ImageBrush笔刷
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private ImageBrush Snap(int x, int y, int width, int height)
        {
            try
            {
                // Copies the screen region starting at (x, y) into a new bitmap of the given size.
                System.Drawing.Bitmap srcImage = new System.Drawing.Bitmap(width, height);//创建画布
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(srcImage);//从画布生成新画布
                g.CopyFromScreen(x, y, 0, 0, new System.Drawing.Size(width, height));//将屏幕图像复制到当前用户界面
                g.Dispose();
                System.Drawing.Bitmap bmp = srcImage;
                // GetHbitmap creates a new GDI bitmap that the caller owns, so the finally block
                // deletes it even if the conversion throws.
                IntPtr hBitmap = bmp.GetHbitmap();
                ImageBrush imageBrush;
                try
                {
                    imageBrush = new ImageBrush(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
                bmp.Dispose();
                return imageBrush;
            }
            catch (Exception)
            {
                // Any failure while capturing or converting returns null instead of a brush.
                return null;
            }
        }

        /// <summary>
        /// 开始书写
        /// </summary>
        private void UcScratchPaper_WritingStarted(object sender, object e)
        {
            CloseAllExcept();
        }

        #region 重写 WinBase 函数

        public override void InitAllData(List<PageVM> lstPageVM)
        {
            // The base handles the list first. Afterwards the page list is cleared and refilled
            // with the given pages in their order.
            base.InitAllData(lstPageVM);


            DocumentVM.PageControllerVM.LstPageVM?.Clear();
            lstPageVM.ForEach(p =>
            {
                DocumentVM.PageControllerVM.LstPageVM.Add(p);
            });
        }

        public override void AddPageByImage(string strImagePath)
        {
            // New image pages are 1920x1080 and are added with false as the second argument.
            DocumentVM.PageControllerVM.AddPageVM(new PageVM(strImagePath, 1920, 1080), false);
        }

        public override void SelectPage(int pageNumber)
        {
            DocumentVM.PageControllerVM.SelectPageByIdx(pageNumber);
        }

        /// <summary>
        /// 关闭所有浮动窗口
        /// </summary>
        public override void CloseAllPopup()
        {
            //箭头收回
            ucBottomToolBar?.CloseAllPopup();
            // Besides the toolbar popups, this hides the eraser settings and the More menu. Unlike
            // CloseAllExcept, it also hides the scratch paper when it is open.
            if (DocumentVM?.ToolBarVM != null)
            {

                //橡皮擦设置隐藏
                DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
                //工具栏更多按钮弹出菜单收回
                DocumentVM.ToolBarVM.IsShowMoreView = false;
            }

            //草稿纸收回
            UcScratchPaper scratchPaper = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
            if (scratchPaper != null && scratchPaper.Opened == true)
            {
                scratchPaper.HidePaper();
            }
        }

        /// <summary>
        /// 关闭除草稿纸外的浮动窗口
        /// </summary>
        public override void CloseAllExcept()
        {
            // Same as CloseAllPopup except that the scratch paper stays open, which is why writing
            // on it calls this method.
            ucBottomToolBar?.CloseAllPopup();
            if (DocumentVM?.ToolBarVM != null)
            {

                //橡皮擦设置隐藏
                DocumentVM.ToolBarVM.IsShowEraserSettingView = false;
                //工具栏更多按钮弹出菜单收回
                DocumentVM.ToolBarVM.IsShowMoreView = false;
            }
        }

        //注册各控件到服务注册表
        public override void Registry()
        {
            // Adds the panels to the ElementManager so other components can look them up, for
            // example CloseAllPopup finding the scratch paper.
            base.Registry();

            ServiceRegistry.Get<ElementManager>().Add(ucPagelistContainer);  //页面列表
            ServiceRegistry.Get<ElementManager>().Add(SelectorView);         //全局SelectorDecorator
            ServiceRegistry.Get<ElementManager>().Add(ucReferenceLine);      //三角板和量角器
            ServiceRegistry.Get<ElementManager>().Add(plExtend);             //显示视频和图片的面板
            ServiceRegistry.Get<ElementManager>().Add(InkPanel);
            ServiceRegistry.Get<ElementManager>().Add(ucScratchPaper);
            ServiceRegistry.Get<ElementManager>().Add(plRoot);   //绘制所在的面板

            // The selected page's content is registered only when a view model and a selected page
            // exist.
            if (DocumentVM != null && DocumentVM.PageControllerVM.SelectedPageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Set(DocumentVM.PageControllerVM.SelectedPageVM.PageContent);   //当前选中页中的DesignerPage
            }
        }

        #endregion
    }
}
