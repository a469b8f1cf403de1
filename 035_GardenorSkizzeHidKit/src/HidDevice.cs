/*
 * Wraps one device handle reported by the native SkizzeHidKit library and turns its callbacks into
 * .NET events. NativeKitInitialize hands the library a static arrival callback, and each arrival
 * builds a new HidDevice. The constructor reads the device path and registers removal and data
 * callbacks on the handle. Data callbacks copy the native bytes for DataReceived, and removal
 * raises DeviceRemoved and then disposes, which unregisters both callbacks.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using static Gardenor.SkizzeHidKit.Interop;

namespace Gardenor.SkizzeHidKit
{
    public class HidDevice : IDisposable
    {
        private IntPtr _NativeHidDeviceHandle;
        private EVT_SKIZZE_HIDDEVICE_REMOVED_NOTIFY _OnDeviceRemoved;
        private EVT_SKIZZE_HIDDEVICE_DATARECEIVED_NOTIFY _OnDataReceived;
        private string _NativeHidDevicePath;

        public static event SkizzeHidDeviceArrivalEventHandler SkizzeHidDeviceArrival;
        private static void OnSkizzeHidDeviceArrival(IntPtr handle)
        {
            // A new wrapper is built on every arrival. Handlers must keep it referenced to go on
            // getting its events, since its finalizer unregisters the callbacks.
            SkizzeHidDeviceArrival?.Invoke(new HidDevice(handle));
        }

        /// <summary>
        /// Held in a static field so the delegate given to native code stays reachable and is not
        /// collected while the library may still call it; the instance callback fields serve the
        /// same purpose per device.
        /// </summary>
        private static EVT_SKIZZE_HIDDEVICE_ARRIVAL_NOTIFY _OnSkizzeHidDeviceArrival = new EVT_SKIZZE_HIDDEVICE_ARRIVAL_NOTIFY(OnSkizzeHidDeviceArrival);

        public static bool NativeKitInitialize(ApplicationType appType)
        {
            // The enum is cast to its int value: 1 for Window and its aliases, or 2 for Service.
            return (KitInitialize((int)appType, _OnSkizzeHidDeviceArrival));
        }

        public static void NativeKitCleanup()
        {
            KitCleanup();
        }

        public delegate void SkizzeHidDeviceArrivalEventHandler(HidDevice hidDevice);
        public event EventHandler DeviceRemoved;
        public event DataReceivedEventHandler DataReceived;

        public IntPtr NativeHandle { get { return _NativeHidDeviceHandle; } }
        public string NativeHidDevicePath { get { return _NativeHidDevicePath; } }
        public string ManufacturerName { get { return ReadHidString(HidD_GetManufacturerString); } }
        public string ProductName { get { return ReadHidString(HidD_GetProductString); } }

        /// <summary>
        /// Reads one of the device's HID strings through Windows' hid.dll, on the device path;
        /// empty when the device cannot be opened or has no such string.
        /// </summary>
        private string ReadHidString(Func<IntPtr, byte[], int, bool> getString)
        {
            // Desired access 0 opens the device for queries only. Sharing both read and write lets
            // the open succeed while other handles on the device are open.
            IntPtr file = CreateFile(_NativeHidDevicePath, 0, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (file == INVALID_HANDLE_VALUE)
            {
                return string.Empty;
            }
            try
            {
                // 256 bytes hold up to 128 UTF-16 characters, and the unused tail stays zero,
                // which TrimEnd strips after decoding.
                byte[] buffer = new byte[256];
                return getString(file, buffer, buffer.Length) ? Encoding.Unicode.GetString(buffer).TrimEnd('\0') : string.Empty;
            }
            finally
            {
                // Closed in finally so the handle is released even when the string call or
                // decoding throws.
                CloseHandle(file);
            }
        }

        public bool EnableHidRawData(RawDataType rawDataType, bool enabled)
        {
            return (Interop.EnableHidRawData(_NativeHidDeviceHandle, rawDataType, enabled));
        }
        public bool SendVendorCommand(Byte[] data, int retryCnt, int delay)
        {
            return (Interop.SendVendorCommand(_NativeHidDeviceHandle, data, data.Length, retryCnt, delay));
        }
        public bool SetVendorCommand(Byte[]data)
        {
            return (Interop.SetVendorCommand(_NativeHidDeviceHandle, data, data.Length));
        }
        public bool GetVendorCommand(Byte[] data)
        {
            return (Interop.GetVendorCommand(_NativeHidDeviceHandle, data, data.Length));

        }

        private HidDevice(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentNullException("handle");
            }

            _OnDeviceRemoved = new EVT_SKIZZE_HIDDEVICE_REMOVED_NOTIFY(OnDeviceRemoved);
            _OnDataReceived = new EVT_SKIZZE_HIDDEVICE_DATARECEIVED_NOTIFY(OnDataReceived);


            // The native call writes the path into a buffer of 256 characters. That path is also
            // the identity used by ToString and GetHashCode.
            StringBuilder stringBuilder = new StringBuilder(256);
            GetHidDevicePath(handle, stringBuilder, stringBuilder.Capacity);
            _NativeHidDevicePath = stringBuilder.ToString();

            AssignNativeSkizzeHidDevice(handle);
        }

        private void OnDeviceRemoved(IntPtr handle)
        {
            // Handlers run before Dispose unregisters the callbacks. Because of the disposedValue
            // guard, a Dispose call made by a handler or later does nothing more.
            DeviceRemoved?.Invoke(this, EventArgs.Empty);
            Dispose();
        }

        private void OnDataReceived(IntPtr handle, IntPtr data, int length)
        {
            // The native data is copied into a fresh array, so handlers keep bytes that outlive
            // the callback. For length 8 they get an 8-byte array, and for 0 an empty one.
            Byte[] receivedData = new Byte[length];
            Marshal.Copy(data, receivedData, 0, length);
            DataReceived?.Invoke(this, new DataReceivedEventArgs(receivedData));
        }

        private void AssignNativeSkizzeHidDevice(IntPtr handle)
        {
            RegisterDeviceRemovedNotify(handle, _OnDeviceRemoved);
            RegisterDeviceDataReceivedNotify(handle, _OnDataReceived);
            this._NativeHidDeviceHandle = handle;
        }

        public override string ToString()
        {
            return _NativeHidDevicePath;
        }
        public override int GetHashCode()
        {
            // The hash follows the path, so two wrappers for the same path hash alike, while
            // Equals is not overridden and compares references.
            return (ToString().GetHashCode());
        }

        #region IDisposable Support
        private bool disposedValue = false; // 중복 호출을 검색하려면

        /// <summary>
        /// The disposing flag does not change the work. The finalizer and Dispose both unregister
        /// the two notifications, and the guard makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                Interop.UnregisterDeviceRemovedNotify(_NativeHidDeviceHandle);
                Interop.UnregisterDeviceDataReceivedNotify(_NativeHidDeviceHandle);

                disposedValue = true;
            }
        }
        // 위의 Dispose(bool disposing)에 관리되지 않는 리소스의 정리 코드가 포함되어 있는 경우에만 종료자를 재정의합니다.
        ~HidDevice()
        {
            // 이 코드를 변경하지 마세요. 위의 Dispose(bool disposing)에 정리 코드를 입력하세요.
            Dispose(false);
        }

        // 삭제 가능한 패턴을 올바르게 구현하기 위해 추가된 코드입니다.
        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 위의 Dispose(bool disposing)에 정리 코드를 입력하세요.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
