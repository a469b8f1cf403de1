/*
 * Shows, hides and closes one shared tip window from any thread. Each public method does its work
 * directly when called on the UI dispatcher thread, and otherwise queues it with InvokeAsync at
 * Send priority and returns without waiting for it. The window is created on the first show and
 * reused for later tips.
 */
using BribeRex.UI.ShowTip;
using System.Windows;

namespace BribeRex.Common.Helpers
{
    /// <summary>
    /// 提示帮助
    /// </summary>
    public class TipsHelper
    {
        /// <summary>
        /// 提示窗口
        /// </summary>
        public WinShowTip WndTip { get; private set; }

        /// <summary>
        /// Created lazily through double-checked locking on lockObject, so concurrent first callers
        /// still get one instance.
        /// </summary>
        private static TipsHelper instance;

        private TipsHelper()
        {

        }
        /// <summary>
        /// 实例
        /// </summary>
        public static TipsHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    // The outer null check skips locking once the instance exists; the inner check
                    // stops a second thread that waited on the lock from creating another.
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new TipsHelper();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 隐藏提示窗口
        /// </summary>
        public void HideTipWindow()
        {
            // From a background thread the hide is only queued and may run after this method
            // returns; the null-conditional makes it a no-op before any tip was shown.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                WndTip?.HideWindow();
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    WndTip?.HideWindow();
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 关闭提示窗口
        /// </summary>
        public void CloseTipWindow()
        {
            // Same dispatching as HideTipWindow; nothing happens if no tip window has been created
            // yet.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                WndTip?.Close();
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    WndTip?.Close();
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="isAutoClose">是否自动关闭,如果自动关闭 autoCloseInterval时间后将关闭</param>
        /// <param name="autoCloseInterval">自动关闭时间</param>
        public void ShowTip(string tip, Point ownerWndPosition, double placementTargetWidth, double marginTop, bool isAutoClose = true, int autoCloseInterval = 5, int fontSize = 12)
        {
            // All parameters are passed on unchanged; with the defaults the tip closes itself
            // after autoCloseInterval 5 and uses font size 12.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                ShowTipWindow(tip, ownerWndPosition, placementTargetWidth, marginTop, isAutoClose, autoCloseInterval, fontSize);

            }
            else
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ShowTipWindow(tip, ownerWndPosition, placementTargetWidth, marginTop, isAutoClose, autoCloseInterval, fontSize);
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 显示提示窗口
        /// </summary>
        private void ShowTipWindow(string tip, Point ownerWndPosition, double placementTargetWidth, double marginTop, bool isAutoClose = true, int autoCloseInterval = 5, int fontSize = 12)
        {
            // Reached only through ShowTip's dispatcher path, so the window is always created on
            // the UI thread.
            if (WndTip == null)
            {
                WndTip = new WinShowTip();
            }
            WndTip.ShowTip(tip, ownerWndPosition, placementTargetWidth, marginTop, isAutoClose, autoCloseInterval, fontSize);
        }

        /// <summary>
        /// Used only by the Instance getter; as a static field it is initialized with the type,
        /// before Instance can lock on it.
        /// </summary>
        static object lockObject = new object();
    }
}
