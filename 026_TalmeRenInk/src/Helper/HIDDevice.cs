// Plain stand-in for the HID device list of Windows (a device, not rebuilt here): EraserInfo asks it
// which touch screen is connected. It lists no device, so the screen counts as a normal one.
namespace TalmeRen.Ink.Helper
{
    /// <summary>
    /// HID 设备
    /// </summary>
    public class HIDDevice
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public struct interfaceDetails
        {
            public ushort VID;
            public ushort PID;
        }

        /// <summary>
        /// 已连接的设备
        /// </summary>
        public static interfaceDetails[] getConnectedDevices()
        {
            return new interfaceDetails[0];
        }
    }
}
