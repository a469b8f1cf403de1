/*
 * Declares the native entry points the wrapper classes call. Cdecl imports from the SkizzeHidKit
 * library cover kit setup, per-handle callback registration, path lookup, vendor commands and raw
 * data switching. Imports from kernel32 and hid.dll read the HID strings. The delegate types fix
 * the callback shapes the library calls back through, and the public enums supply values passed
 * in.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Gardenor.SkizzeHidKit
{
    public delegate void DataReceivedEventHandler(Object sender, DataReceivedEventArgs args);
    /// <summary>
    /// Values are the int constants below, passed to KitInitialize. Aliases share a value, so
    /// PowerPoint, FetchFiles and Window are equal.
    /// </summary>
    public enum ApplicationType
    {
        Window = Interop.APPLICATION_TYPE_WINDOW,
        Service = Interop.APPLICATION_TYPE_SERVICE,
        // Names other parts use for the members above.
        PowerPoint = Window,
        FetchFiles = Window,
    }
    /// <summary>
    /// Passed to native code as its underlying int: 0 for motion, 1 for key and 2 for tip.
    /// </summary>
    public enum RawDataType
    {
        RawDataMotion,
        RawDataKey,
        RawDataTip
    }
    /// <summary>
    /// Holds only constants, static imports and nested delegate types, and being abstract it cannot
    /// be instantiated.
    /// </summary>
    public abstract class Interop
    {
        public const int APPLICATION_TYPE_WINDOW = 1;
        public const int APPLICATION_TYPE_SERVICE = 2;

        /// <summary>
        /// Each bool return here marshals as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool KitInitialize(int ownerType, EVT_SKIZZE_HIDDEVICE_ARRIVAL_NOTIFY arrivalNotifyCallback);
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void KitCleanup();

        /// <summary>
        /// Each register call pairs with the unregister below on the same handle, and
        /// HidDevice.Dispose calls both unregisters.
        /// </summary>
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool RegisterDeviceRemovedNotify(IntPtr handle, EVT_SKIZZE_HIDDEVICE_REMOVED_NOTIFY removedNotify);
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void UnregisterDeviceRemovedNotify(IntPtr handle);

        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool RegisterDeviceDataReceivedNotify(IntPtr handle, EVT_SKIZZE_HIDDEVICE_DATARECEIVED_NOTIFY dataReceivedCallback);
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void UnregisterDeviceDataReceivedNotify(IntPtr handle);

        /// <summary>
        /// With the default ANSI charset the path comes back as narrow characters, at most maxLen
        /// of them.
        /// </summary>
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetHidDevicePath(IntPtr handle, StringBuilder sbPath, int maxLen);

        /// <summary>
        /// Byte arrays marshal as a pointer to their first element, so the length travels as a
        /// separate argument.
        /// </summary>
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendVendorCommand(IntPtr handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)]byte[] data, int length, int retryCnt, int delay);
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetVendorCommand(IntPtr handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] data, int length);
        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SetVendorCommand(IntPtr handle, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] data, int length);

        [DllImport("SkizzeHidKit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool EnableHidRawData(IntPtr handle, RawDataType rawDataType, bool enabled);

        // Windows' own HID strings, read on a handle opened on the device path (HidDevice's
        // ManufacturerName and ProductName).
        internal const uint FILE_SHARE_READ = 1;
        internal const uint FILE_SHARE_WRITE = 2;
        /// <summary>
        /// OPEN_EXISTING makes CreateFile fail instead of creating anything when the path no longer
        /// exists.
        /// </summary>
        internal const uint OPEN_EXISTING = 3;
        /// <summary>
        /// The value CreateFile returns on failure, which ReadHidString checks for.
        /// </summary>
        internal static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// CharSet.Unicode binds the wide-character CreateFileW, and SetLastError keeps the failure
        /// code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);
        [DllImport("kernel32.dll")]
        internal static extern bool CloseHandle(IntPtr handle);
        /// <summary>
        /// Both fill the buffer with a NUL-terminated wide string, and bufferLength counts bytes,
        /// not characters.
        /// </summary>
        [DllImport("hid.dll")]
        internal static extern bool HidD_GetManufacturerString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength);
        [DllImport("hid.dll")]
        internal static extern bool HidD_GetProductString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength);

        internal delegate void EVT_SKIZZE_HIDDEVICE_ARRIVAL_NOTIFY(IntPtr handle);
        internal delegate void EVT_SKIZZE_HIDDEVICE_REMOVED_NOTIFY(IntPtr handle);
        /// <summary>
        /// Passes a pointer and a byte count, and HidDevice.OnDataReceived copies that many bytes
        /// out.
        /// </summary>
        internal delegate void EVT_SKIZZE_HIDDEVICE_DATARECEIVED_NOTIFY(IntPtr handle, IntPtr receivedData, int dataLength);
    }

}
