/*
 * Gathers facts about the monitors and the windows on them, and moves windows between the leftmost
 * monitor and another one. Sizes come from WPF SystemParameters in device-independent units, from
 * WinForms Screen bounds, from GDI device caps, and from the EDID bytes the registry holds for the
 * first monitor WMI lists. GetWindowsStatus combines three things into one int of WindowsStatus
 * bits: the display mode from ScreenModeHelper, the monitor count, and the visibility of the
 * windows registered in WinBoards. One instance is shared through Instance. The
 * pixel-per-millimetre and scale ratios are cached once computed, so they do not follow a display
 * change made while running.
 */
using Microsoft.Win32;
using BrasatorLog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 屏幕助手
    /// </summary>
    public class ScreenHelper
    {
        /// <summary>
        /// 窗口状态
        /// </summary>
        public enum WindowsStatus
        {
            /// <summary>
            /// Each value is a separate bit so GetWindowsStatus can OR them together: the first
            /// three give the display mode, the next two the monitor count, the next three how many
            /// boards show, and the last two which side the lone visible board is on.
            /// </summary>
            ScreenModeSingle = 0x00000001,
            ScreenModeMinor = 0x00000002,
            ScreenModeExpanded = 0x00000004,
            IsSingleScreen = 0x00000008,
            IsDoubleScreen = 0x00000010,
            IsNoDesktop = 0x00000020,
            IsHalfDesktop = 0x00000040,
            IsWholeDesktop = 0x00000080,
            BoardLeftWhenHalfDesktop= 0x00000100,
            BoardRightWhenHalfDesktop = 0x00000200
        }

        /// <summary>
        /// The screen-mode flags of WindowsStatus as the X-ray lens tests them.
        /// </summary>
        public enum WindowState
        {
            /// <summary>
            /// Equal to the matching WindowsStatus bits, so (status &amp; (int)WindowState.Full) !=
            /// 0 tests an int returned by GetWindowsStatus.
            /// </summary>
            Mini = WindowsStatus.ScreenModeMinor,
            Full = WindowsStatus.ScreenModeExpanded
        }

        /// <summary>
        /// The side of the one visible board when half the desktop shows.
        /// </summary>
        public enum ExclusionType
        {
            /// <summary>
            /// Same aliasing: masking the GetWindowsStatus result with these tells which side a
            /// half-desktop board sits on, and neither bit is set unless IsHalfDesktop is.
            /// </summary>
            OnLeft = WindowsStatus.BoardLeftWhenHalfDesktop,
            OnRight = WindowsStatus.BoardRightWhenHalfDesktop
        }

        /// <summary>
        /// 单例模式
        /// </summary>
        private static ScreenHelper instance;
        /// <summary>
        /// Private, so the only instance is the one Instance creates on its first read and returns
        /// on every later read.
        /// </summary>
        private ScreenHelper() { }
        public static ScreenHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ScreenHelper();
                }
                return instance;
            }
        }

        // 没有找到能直接使用的获取屏幕大小的方法，自己写的代码的话可能会引起很多意想不到的问题
        private double pixelPerMM = -1.0;
        /// <summary>
        /// 获取屏幕1毫米等于多少像素
        /// </summary>
        public double PixelPerMM
        {
            get
            {
                // -1 marks "not yet measured"; the first read measures once and every later read
                // returns the cached value.
                if (pixelPerMM == -1)
                {
                    // Reading Handle on a new Panel creates a native window handle, which gives
                    // GetDeviceCaps a device context without needing any shown window.
                    Panel panel = new Panel();
                    pixelPerMM = MillimetersToPixelsWidth(panel.Handle, 1);
                }
                return pixelPerMM;
            }
        }

        /// <summary>
        /// The virtual screen spans every monitor, so it is wider than the primary only when
        /// monitors sit side by side: two 1920-wide monitors give 3840 &gt; 1920, while two stacked
        /// ones of equal width give 1920 and false.
        /// </summary>
        public bool IsDoubleScreen => VirtualScreenWidth > ScreenWidth;

        public double ScreenWidth => SystemParameters.PrimaryScreenWidth;

        public double ScreenHeight => SystemParameters.PrimaryScreenHeight;

        public double VirtualScreenWidth => SystemParameters.VirtualScreenWidth;

        public double VirtualScreenHeight => SystemParameters.VirtualScreenHeight;
        private static double screenScaleRatio = 0.0;
        public static double ScreenScaleRatio
        {
            get
            {
                // 0 marks "not fetched"; if Win32APIHelper.GetScreenScaleRatio itself returns 0,
                // the call is repeated on every read.
                if (screenScaleRatio == 0)
                {
                    screenScaleRatio = Win32APIHelper.GetScreenScaleRatio();
                }
                return screenScaleRatio;
            }
        }

        /// <summary>
        /// 作答区比例
        /// </summary>
        public static double ScreenAreaRatio
        {
            get
            {
                // Scales against a 1080-unit height and by the scale ratio, e.g. ratio 1.5 with a
                // 720-unit primary height gives 1.5 * 720 / 1080 = 1.0.
                return ScreenScaleRatio * ScreenHelper.Instance.ScreenHeight / 1080;
            }
        }

        /// <summary>
        /// 展示区比例
        /// </summary>
        public static double ScreenVisualRatio
        {
            // 不随屏幕DPI比例变化
            get
            {
                // e.g. a 2160-unit primary height gives 2.0 whatever ScreenScaleRatio is.
                return ScreenHelper.Instance.ScreenHeight / 1080;
            }
            
        }

        /// <summary>
        /// 细节容差
        /// </summary>
        public  static double StrokeTolerance
        {
            get
            {  
                // ScreenScaleRatio cancels out here, leaving 8 * ScreenHeight / 1080: a 1080
                // height gives 8, a 720 height about 5.33.
                return 8 / ScreenScaleRatio * ScreenAreaRatio;
            }
        }

        // 记录本机台屏幕类型
        public string MinorScreenTypeName { get; set; }

        /// <summary>
        /// 计算获取屏幕缩放比例
        /// </summary>
        /// <returns></returns>
        public static double GetDpiRatio()
        {
            // Compares the main window's horizontal DPI with 96, the DPI at 100% scaling, so 144
            // DPI gives 1.5; with no main window the ratio is taken as 1.
            var mainWindow = System.Windows.Application.Current.MainWindow;
            if (mainWindow != null)
            {
                var win32Window = new WindowInteropHelper(mainWindow);
                using (Graphics graphics = Graphics.FromHwnd(win32Window.Handle))
                {
                    return graphics.DpiX / 96;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Same computation as the parameterless overload, but for any window; a null window yields
        /// 1.
        /// </summary>
        public static double GetDpiRatio(Window w)
        {
            var mainWindow = w;
            if (mainWindow != null)
            {
                var win32Window = new WindowInteropHelper(mainWindow);
                using (Graphics graphics = Graphics.FromHwnd(win32Window.Handle))
                {
                    return graphics.DpiX / 96;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 获取系统屏幕逻辑坐标
        /// </summary>
        /// <returns></returns>
        public static double GetSystemScreenWidth()
        {
            // Turns the virtual screen's device-independent width into device pixels with the main
            // window's DPI ratio, e.g. 2560 * 1.5 = 3840.
            return SystemParameters.VirtualScreenWidth * GetDpiRatio();
        }

        /// <summary>
        /// 获取系统屏幕逻辑坐标
        /// </summary>
        /// <returns></returns>
        public static double GetSystemScreenHeight()
        {
            // Height counterpart of GetSystemScreenWidth, e.g. 1440 * 1.5 = 2160.
            return SystemParameters.VirtualScreenHeight * GetDpiRatio();
        }

        /// <summary>
        /// 将毫米单位转换为像素单位
        /// </summary>
        /// <param name="length">长度</param>
        /// <returns>转换后的长度</returns>
        public double MillimetersToPixelsWidth(IntPtr handle, double length)
        {
            // Divides the device's horizontal resolution in pixels by its horizontal size in
            // millimetres: 1920 pixels over 480 mm give 4 pixels per mm, so length 2 returns 8.
            // Because the division is in double, a zero HORZSIZE gives Infinity rather than an
            // exception.
            using (Graphics graphics = Graphics.FromHwnd(handle))
            {
                // The HDC must be released before the Graphics is used again or disposed, so both
                // device caps are read between GetHdc and ReleaseHdc.
                IntPtr hDC = graphics.GetHdc();
                int millimeters = Win32APIHelper.GetDeviceCaps(hDC, (int)Win32APIHelper.DeviceCap.HORZSIZE);
                int pixels = Win32APIHelper.GetDeviceCaps(hDC, (int)Win32APIHelper.DeviceCap.HORZRES);
                graphics.ReleaseHdc(hDC);
                return (double)pixels / (double)millimeters * length;
            }
        }

        public double PixelsToMillimeters(IntPtr handle, double length)
        {
            // Inverse of MillimetersToPixelsWidth: 480 mm over 1920 pixels give 0.25 mm per pixel,
            // so length 8 returns 2.
            using (Graphics graphics = Graphics.FromHwnd(handle))
            {
                IntPtr hDC = graphics.GetHdc();
                int pixels = Win32APIHelper.GetDeviceCaps(hDC, (int)Win32APIHelper.DeviceCap.HORZRES);
                int millimeters = Win32APIHelper.GetDeviceCaps(hDC, (int)Win32APIHelper.DeviceCap.HORZSIZE);
                graphics.ReleaseHdc(hDC);
                return (double)millimeters / (double)pixels * length;
            }
        }

        /// <summary>
        /// 获取显示器设备ID
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetMonitorPnpDeviceId()
        {
            // Collects each Win32_DesktopMonitor instance's PNPDeviceID in WMI enumeration order,
            // skipping nulls, and returns an empty list when there are none. Being virtual, it can
            // be overridden, which also changes what GetMonitorPhysicalSize reads.
            List<string> monitorIds = new List<string>();
            using (ManagementClass mc = new ManagementClass("Win32_DesktopMonitor"))
            {
                using (ManagementObjectCollection moc = mc.GetInstances())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        if (mo.Properties["PNPDeviceID"].Value != null)
                        {
                            monitorIds.Add(mo.Properties["PNPDeviceID"].Value.ToString());
                        }
                    }
                }
            }
            return monitorIds;
        }


        /// <summary>
        /// 获取显示器物理大小
        /// </summary>
        /// <returns></returns>
        public virtual System.Windows.Size GetMonitorPhysicalSize()
        {
            // Uses only the first monitor WMI returns; an empty list throws here, and
            // IsBrasatorMachine catches it.
            var pnpId = GetMonitorPnpDeviceId()[0];
            // Reads the EDID value stored under this monitor's enumeration key; when the value is
            // absent, the empty-array default is returned and falls into the length check below.
            var key = $@"HKEY_LOCAL_MACHINE\SYSTEM\ControlSet001\Enum\{pnpId}\Device Parameters";
            byte[] edid = (byte[])Registry.GetValue(key, "EDID", new byte[] { });
            // Bytes 21 and 22 must both exist, so anything shorter than 23 bytes returns
            // Size.Empty.
            if (edid.Length < 23)
            {
                return System.Windows.Size.Empty;
            }
            // 21,水平尺寸，单位cm
            // 22,垂直尺寸，单位cm
            // 单位转换为mm
            return new System.Windows.Size(edid[21] * 10, edid[22] * 10);
        }

        public bool IsBrasatorMachine()
        {
            try
            {
                // Size.Empty has a width of negative infinity, so a short EDID always fails the
                // width test below.
                var size = ScreenHelper.Instance.GetMonitorPhysicalSize();
                double width = size.Width;
                bool isTouchPC = Win32APIHelper.IsTouchPC();
                LogManager.WriteLog("TalmeRen.Utilities", "ScreenHelper", "IsBrasatorMachine", $"是否触摸：{isTouchPC}#屏幕宽度：{width}");
                // Requires both a touch-capable PC and a screen over 1000 mm wide: an EDID width
                // byte of 105 gives 1050 and passes, while 100 gives exactly 1000 and fails.
                if (width > 1000 && isTouchPC)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as no monitor listed by WMI or a registry read error, is
                // logged and reported as false.
                LogManager.WriteErrorLog("TalmeRen.Utilities", "ScreenHelper", "IsBrasatorMachine", ex);
            }
            return false;
        }
        /// <summary>
        /// 所有显示屏信息
        /// </summary>
        /// <returns></returns>
        public System.Windows.Rect AllScreensSize()
        {
            // Starts from the primary bounds and unions every screen, giving the smallest
            // rectangle that covers all monitors, gaps included: 0,0,1920,1080 and
            // 1920,0,1920,1080 give 0,0,3840,1080.
            System.Drawing.Rectangle[] rects = System.Windows.Forms.Screen.AllScreens.Select(s => s.Bounds).ToArray();

            var top = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            foreach (var rect in rects)
            {
                top = System.Drawing.Rectangle.Union(top, rect);
            }
            return new System.Windows.Rect(top.X, top.Y, top.Width, top.Height);
        }

        public System.Windows.Rect[] OthersScreens()
        {
            // Bounds of every non-primary monitor; with a single monitor the array is empty.
            return System.Windows.Forms.Screen.AllScreens.Where(s => s.Primary==false).Select(s=> { return new System.Windows.Rect(s.Bounds.X, s.Bounds.Y, s.Bounds.Width, s.Bounds.Height); }).ToArray();
        }

        public System.Windows.Rect PrimaryScreen()
        {
            var top = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return new System.Windows.Rect(top.X, top.Y, top.Width, top.Height);
        }

        public int NumScreen()
        {
            return System.Windows.Forms.Screen.AllScreens.Count();
        }

        public System.Drawing.Rectangle WorkingMainArea()
        {
            // "Main" here is the leftmost monitor by Bounds.X, not necessarily the Windows
            // primary; on a tie, the first in AllScreens order wins.
            var item = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => s.Bounds.X == System.Windows.Forms.Screen.AllScreens.Min(_s => _s.Bounds.X));
            return item == null ? new System.Drawing.Rectangle() : item.Bounds;
        }

        public System.Drawing.Rectangle WorkingSecondaryArea()
        {
            // The first monitor whose X differs from the leftmost one; with one monitor, or with
            // all monitors sharing the same X, this is an empty 0,0,0,0 rectangle.
            var item = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => s.Bounds.X != System.Windows.Forms.Screen.AllScreens.Min(_s => _s.Bounds.X));
            return item == null ? new System.Drawing.Rectangle() : item.Bounds;
        }

        /// <summary>
        /// 判断是否需要在单主屏自动分屏
        /// </summary>
        /// <param name="WinBaseMain"></param>
        public void MainChangeScreen(System.Windows.Window WinBaseMain)
        {
            if (WinBaseMain == null) return;
            // Tests for a window within 10 units of the main area's origin on both axes.
            if (Math.Abs(WinBaseMain.Top - WorkingMainArea().Top) < 10 && Math.Abs(WinBaseMain.Left - WorkingMainArea().Left) < 10)
            {
                // Showing the window and restoring it to Normal first lets the new Top, Left,
                // Width and Height apply to the visible window. The maximize is deferred 0.1 s
                // through TimeHelper so it happens on the monitor the window has just been moved
                // to.
                WinBaseMain.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                WinBaseMain.Show();
                WinBaseMain.WindowState = System.Windows.WindowState.Normal;
                // With one monitor WorkingSecondaryArea is empty, so the window gets origin 0,0
                // and zero size before it is maximized.
                WinBaseMain.Top = WorkingSecondaryArea().Top;
                WinBaseMain.Left = WorkingSecondaryArea().Left;
                WinBaseMain.Width = WorkingSecondaryArea().Width;
                WinBaseMain.Height = WorkingSecondaryArea().Height;
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), new Action(() =>
                {
                    WinBaseMain.WindowState = System.Windows.WindowState.Maximized;
                }));
            }
        }

        /// <summary>
        /// 判断是否需要在两台分屏自动扩展
        /// </summary>
        /// <param name="WinBaseSecondary"></param>
        public void ScreenChangeMain(System.Windows.Window WinBaseSecondary)
        {
            if (WinBaseSecondary == null) return;
            // Unlike MainChangeScreen, this needs an exact position match, and it moves the window
            // the other way, onto the leftmost monitor.
            if (WinBaseSecondary.Top == WorkingSecondaryArea().Top && WinBaseSecondary.Left == WorkingSecondaryArea().Left)
            {
                WinBaseSecondary.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                WinBaseSecondary.Show();
                WinBaseSecondary.WindowState = System.Windows.WindowState.Normal;
                WinBaseSecondary.Top = WorkingMainArea().Top;
                WinBaseSecondary.Left = WorkingMainArea().Left;
                WinBaseSecondary.Width = WorkingMainArea().Width;
                WinBaseSecondary.Height = WorkingMainArea().Height;
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), new Action(() =>
                {
                    WinBaseSecondary.WindowState = System.Windows.WindowState.Maximized;
                }));
            }
        }

        /// <summary>
        /// 双机台切换屏幕
        /// </summary>
        /// <param name="WinBaseMain"></param>
        /// <param name="WinBaseSecondary"></param>
        public void ChangeArea(System.Windows.Window WinBaseMain, System.Windows.Window WinBaseSecondary)
        {
            // Swaps the two windows. The main window moves off the leftmost monitor if it sits
            // within 10 units of its origin. The secondary window moves onto the leftmost monitor
            // if it sits exactly at the secondary origin, and in that case the method returns
            // there.
            if (WinBaseMain != null)
            {
                if (Math.Abs(WinBaseMain.Top - WorkingMainArea().Top) < 10 && Math.Abs(WinBaseMain.Left - WorkingMainArea().Left) < 10)
                {
                    WinBaseMain.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                    WinBaseMain.Show();
                    WinBaseMain.WindowState = System.Windows.WindowState.Normal;
                    WinBaseMain.Top = WorkingSecondaryArea().Top;
                    WinBaseMain.Left = WorkingSecondaryArea().Left;
                    WinBaseMain.Width = WorkingSecondaryArea().Width;
                    WinBaseMain.Height = WorkingSecondaryArea().Height;
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), new Action(() =>
                    {
                        WinBaseMain.WindowState = System.Windows.WindowState.Maximized;
                    }));
                }
            }
            if (WinBaseSecondary != null)
            {
                if (WinBaseSecondary.Top == WorkingSecondaryArea().Top && WinBaseSecondary.Left == WorkingSecondaryArea().Left)
                {
                    WinBaseSecondary.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                    WinBaseSecondary.Show();
                    WinBaseSecondary.WindowState = System.Windows.WindowState.Normal;
                    WinBaseSecondary.Top = WorkingMainArea().Top;
                    WinBaseSecondary.Left = WorkingMainArea().Left;
                    WinBaseSecondary.Width = WorkingMainArea().Width;
                    WinBaseSecondary.Height = WorkingMainArea().Height;
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), new Action(() =>
                    {
                        WinBaseSecondary.WindowState = System.Windows.WindowState.Maximized;
                    }));
                    return;
                }
            }
            // Reached when the secondary window was not at the secondary origin; it is then placed
            // on, and maximized over, the secondary area, so a secondary window found on the
            // leftmost monitor, for example, is sent back.
            if (WinBaseSecondary != null)
            {
                WinBaseSecondary.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                WinBaseSecondary.Show();
                WinBaseSecondary.WindowState = System.Windows.WindowState.Normal;
                WinBaseSecondary.Top = WorkingSecondaryArea().Top;
                WinBaseSecondary.Left = WorkingSecondaryArea().Left;
                WinBaseSecondary.Width = WorkingSecondaryArea().Width;
                WinBaseSecondary.Height = WorkingSecondaryArea().Height;
                TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), new Action(() =>
                {
                    WinBaseSecondary.WindowState = System.Windows.WindowState.Maximized;
                }));
            }
        }

        public System.Windows.Window WinBaseSecondary { get; set; }

        public System.Windows.Window WinBaseMain { get; set; }

        /// <summary>
        /// 下发控件
        /// </summary>
        public Action<System.Windows.Controls.UserControl> ThrowMinorScreen { get; set; }


        /// <summary>
        /// These are the windows whose Visibility GetWindowsStatus counts.
        /// WinBoardsRemoveEmptyElements replaces the backing list, so a reference taken from here
        /// earlier keeps pointing at the old list.
        /// </summary>
        public WeakList<Window> WinBoards { get { return winBoards; } }

        private WeakList<Window> winBoards = new WeakList<Window>();

        // 按下的坐标
        private Vector? pressedPoint;

        /// <summary>
        /// 只有双机台才会记录按下坐标
        /// </summary>
        public Vector? PressedPoint
        {
            get
            {
                // Mode 2 is the dual-machine mode listed in ScreenModeHelper. Any other mode,
                // including -1 on failure, hides the stored point, though the setter still keeps
                // it and it reappears once the mode returns to 2. Each read queries the display
                // configuration.
                if (ScreenModeHelper.GetScreen() != 2)
                {
                    return null;
                }
                return pressedPoint;
            }

            set
            {
                pressedPoint = value;
            }
        }

        // 记录点击的时间和位置
        public KeyValuePair<DateTime, Vector> timePoint;


        /// <summary>
        /// 筛出空元素
        /// </summary>
        /// <returns></returns>
        public WeakList<Window> WinBoardsRemoveEmptyElements()
        {
            // Copies into a fresh list only the entries the indexer returns as non-null, then
            // swaps that list in, so indexes taken before the call no longer line up.
            var liveBoards = new WeakList<Window>();
            for (int i = 0; i < winBoards.Count; i++)
            {
                var board = winBoards[i];
                if (board != null)
                {
                    liveBoards.Add(board);
                }
            }
            winBoards = liveBoards;
            return winBoards;
        }

        public Screen GetScreen(Window window)
        {
            var win32Window = new WindowInteropHelper(window);
            // The WinForms Screen that holds the window, found through the window's native handle.
            return Screen.FromHandle(win32Window.Handle);
        }

        public int GetWindowsStatus()
        {
            int status = 0;
            // Mode -1 or any other value sets no mode bit.
            switch (ScreenModeHelper.GetScreen())
            {
                case 0:
                    status |= (int)WindowsStatus.ScreenModeSingle;
                    break;
                case 1:
                    status |= (int)WindowsStatus.ScreenModeMinor;
                    break;
                case 2:
                    status |= (int)WindowsStatus.ScreenModeExpanded;
                    break;
            }
            if (IsDoubleScreen)
            {
                status |= (int)WindowsStatus.IsDoubleScreen;
            }
            else
            {
                status |= (int)WindowsStatus.IsSingleScreen;
            }
            // Pruning first keeps empty entries out of both counts.
            this.WinBoardsRemoveEmptyElements();
            var visibleCount = this.WinBoards.Count(x => x.Visibility == System.Windows.Visibility.Visible);
            var count = this.WinBoards.Count();
            // Two boards, both visible: e.g. mode 2 on two monitors gives 4 | 16 | 32 = 52.
            if(count==visibleCount && count == 2)
            {
                status |= (int)WindowsStatus.IsNoDesktop;
            }
            else if(count != visibleCount && count==2 && visibleCount==1)
            {                
                // Exactly one of two boards is visible; with it on the leftmost monitor, mode 2 on
                // two monitors gives 4 | 16 | 64 | 256 = 340.
                status |= (int)WindowsStatus.IsHalfDesktop;
                // 显示中的黑板
                var winfo=this.WinBoards.FirstOrDefault(x => x.Visibility == System.Windows.Visibility.Visible);
                var screen= GetScreen(winfo);
                // Monitors are ranked left to right by Bounds.Left; index 0 means left, and every
                // other index, -1 included, is reported as right.
                var index = Screen.AllScreens.OrderBy(x => x.Bounds.Left).ToList().IndexOf(screen);
                if (index == 0)
                {
                    status |= (int)WindowsStatus.BoardLeftWhenHalfDesktop;
                }
                else
                {
                    status |= (int)WindowsStatus.BoardRightWhenHalfDesktop;
                }
            }
            else
            {
                // Covers every other case, such as fewer or more than two boards, or two hidden
                // ones.
                status |= (int)WindowsStatus.IsWholeDesktop;
            }
            return status;
        }
    }
}
