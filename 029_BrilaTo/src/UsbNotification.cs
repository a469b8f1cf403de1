/*
 * Asks Windows to send USB device-interface arrival and removal messages to a given window.
 * RegisterUsbDeviceNotification fills a filter struct, copies it into unmanaged memory, passes
 * that buffer to the user32 RegisterDeviceNotification call and then frees the buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace BrilaTo
{
    /// <summary>
    /// USB设备插拔通知：注册窗口接收 WM_DEVICECHANGE 的设备到达/移除消息（WinCamera 的 WndProc 据此刷新摄像头列表）
    /// </summary>
    public static class UsbNotification
    {
        private const int DbtDevtypDeviceinterface = 5;

        /// <summary>
        /// GUID_DEVINTERFACE_USB_DEVICE
        /// </summary>
        private static readonly Guid GuidDevinterfaceUsbDevice = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        /// <summary>
        /// 注册USB设备通知
        /// </summary>
        /// <param name="windowHandle">接收消息的窗口句柄</param>
        public static void RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            var dbi = new DevBroadcastDeviceinterface
            {
                DeviceType = DbtDevtypDeviceinterface,
                ClassGuid = GuidDevinterfaceUsbDevice
            };
            // The size field is taken from the marshaled struct, including the trailing Name
            // field, and is set before the struct is copied into the buffer.
            dbi.Size = Marshal.SizeOf(dbi);
            IntPtr buffer = Marshal.AllocHGlobal(dbi.Size);
            try
            {
                Marshal.StructureToPtr(dbi, buffer, true);
                // Flags 0 names the recipient as a window handle, so the messages arrive through
                // that window's message loop.
                RegisterDeviceNotification(windowHandle, buffer, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Sequential layout keeps the fields in declaration order, so the native side reads each
        /// one at the offset it expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct DevBroadcastDeviceinterface
        {
            internal int Size;
            internal int DeviceType;
            internal int Reserved;
            internal Guid ClassGuid;
            internal short Name;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);
    }
}
