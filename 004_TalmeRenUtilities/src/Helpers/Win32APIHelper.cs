/*
 * Gathers Win32 calls into user32 and gdi32, with small wrappers for window activation, the
 * foreground process, screen scale, touch support and MAC addresses. Some imports are public for
 * direct use, while FindWindow, ShowWindow, GetDC and others stay private behind the wrappers.
 * GetScreenScaleRatio takes and releases a screen device context within a single call. The two MAC
 * lookups use different sources: the .NET network interface list and a WMI query.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Win32 接口与窗口、屏幕、网卡信息
    /// </summary>
    public static class Win32APIHelper
    {
        /// <summary>
        /// ShowWindow commands: hide the window, or restore it from minimized or maximized to its
        /// normal size.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_RESTORE = 9;
        /// <summary>
        /// GetSystemMetrics index that returns the maximum number of touch contacts, or 0 when no
        /// touch digitizer is present.
        /// </summary>
        private const int SM_MAXIMUMTOUCHES = 95;

        /// <summary>
        /// Laid out sequentially so it matches the two-int POINT that GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Point
        {
            public int X;
            public int Y;
        }

        public enum DeviceCap
        {
            /// <summary>屏幕物理宽度（毫米）</summary>
            HORZSIZE = 4,
            /// <summary>屏幕宽度（逻辑像素）</summary>
            HORZRES = 8,
            /// <summary>
            /// Logical pixels per inch across the width; 96 means 100% scaling.
            /// </summary>
            LOGPIXELSX = 88,
            /// <summary>屏幕宽度（物理像素）</summary>
            DESKTOPHORZRES = 118
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// ref lets the native call write the cursor's screen coordinates into the caller's struct.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref Point point);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);

        /// <summary>
        /// 前台窗口所属的进程，取不到时返回 null
        /// </summary>
        public static Process GetFrontProcess()
        {
            uint processId;
            // The returned thread id is ignored; processId stays 0 when there is no foreground
            // window.
            GetWindowThreadProcessId(GetForegroundWindow(), out processId);
            try
            {
                // GetProcessById throws ArgumentException when the process has already exited, and
                // that case is mapped to null.
                return processId == 0 ? null : Process.GetProcessById((int)processId);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// 显示（还原并置前）或隐藏按类名、标题找到的窗口；找不到时返回 false
        /// </summary>
        public static bool ActiveWindow(string className, string windowName, bool isShow)
        {
            // Either className or windowName may be null, which matches any value.
            IntPtr hWnd = FindWindow(className, windowName);
            if (hWnd == IntPtr.Zero)
            {
                return false;
            }
            if (!isShow)
            {
                // Returns ShowWindow's result, which tells whether the window was visible before
                // the call, not whether it is now hidden.
                return ShowWindow(hWnd, SW_HIDE);
            }
            // A minimized window is restored before being brought forward; Windows may refuse
            // SetForegroundWindow, which then returns false.
            ShowWindow(hWnd, SW_RESTORE);
            return SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// 还原窗口（不等待窗口处理）
        /// </summary>
        public static bool ShowWindowAsyncX(IntPtr hWnd)
        {
            // Posts the restore to the window's own thread, so a window whose thread does not
            // respond does not block the caller.
            return ShowWindowAsync(hWnd, SW_RESTORE);
        }

        public static bool SetForegroundWindowX(IntPtr hWnd)
        {
            return SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// 键盘焦点移到下一个（或指定方向的）元素
        /// </summary>
        public static void MoveFocus(FocusNavigationDirection direction)
        {
            (Keyboard.FocusedElement as UIElement)?.MoveFocus(new TraversalRequest(direction));
        }

        /// <summary>
        /// 屏幕缩放比例，如 125% 缩放时为 1.25
        /// </summary>
        public static double GetScreenScaleRatio()
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            try
            {
                int logical = GetDeviceCaps(hdc, (int)DeviceCap.HORZRES);
                int physical = GetDeviceCaps(hdc, (int)DeviceCap.DESKTOPHORZRES);
                // For example, at 150% scaling a DPI-unaware process sees 1280 logical and 1920
                // physical pixels, which gives 1.5; a zero logical width gives 1.
                double ratio = logical == 0 ? 1 : (double)physical / logical;
                // A DPI-aware process sees the same logical and physical width; then LOGPIXELSX
                // carries the scale.
                return ratio == 1 ? GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSX) / 96.0 : ratio;
            }
            finally
            {
                // Every GetDC needs a matching ReleaseDC; the finally block releases it even when
                // GetDeviceCaps throws.
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }

        /// <summary>
        /// 是否有触摸屏
        /// </summary>
        public static bool IsTouchPC()
        {
            // Any positive number of touch contacts is taken as a touch screen.
            return GetSystemMetrics(SM_MAXIMUMTOUCHES) > 0;
        }

        /// <summary>
        /// 第一块已连接的物理网卡的 MAC 地址（网络接口）；取不到时返回空字符串
        /// </summary>
        public static string GetMacAddress1()
        {
            // Only Ethernet and Wi-Fi adapters are considered. Sorting on Up puts connected
            // adapters first, and the stable sort keeps the system order among equals, so a
            // disconnected adapter is chosen only when none is up.
            var adapter = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault();
            // PhysicalAddress.ToString gives 12 hex digits with no separators, the same form that
            // GetMacAddress2 returns.
            return adapter?.GetPhysicalAddress().ToString() ?? string.Empty;
        }

        /// <summary>
        /// 第一块启用 IP 的网卡的 MAC 地址（WMI）；取不到时返回空字符串
        /// </summary>
        public static string GetMacAddress2()
        {
            try
            {
                // IPEnabled = TRUE keeps only adapters that have TCP/IP bound and enabled.
                using (var searcher = new ManagementObjectSearcher("SELECT MACAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"))
                {
                    foreach (ManagementObject item in searcher.Get())
                    {
                        string mac = item["MACAddress"]?.ToString();
                        if (!string.IsNullOrEmpty(mac))
                        {
                            // WMI returns colon-separated pairs; removing the colons leaves 12 hex
                            // digits.
                            return mac.Replace(":", string.Empty);
                        }
                    }
                }
            }
            catch (ManagementException)
            {
            }
            // A failed WMI query and an empty result both end here.
            return string.Empty;
        }
    }
}
