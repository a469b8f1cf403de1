/*
 * Plain DirectShow device record filled by DeviceHelper.GetDevicesInfo, with a nested resolution
 * value type.
 */
using TalmeRen.CameraLib.Interface;
using System.Runtime.InteropServices.ComTypes;

namespace TalmeRen.CameraLib.Helper
{
    /// <summary>
    /// 视频设备信息
    /// </summary>
    public class VideoInfo : IDeviceInfo
    {
        public string DeviceName { get; set; }

        public string DevicePath { get; set; }

        public IMoniker Moniker { get; set; }

        public VideoInfo()
        {
            // Name and path start empty rather than null; Moniker stays null until it is assigned.
            DevicePath = string.Empty;
            DeviceName = string.Empty;
        }

        /// <summary>
        /// 分辨率
        /// </summary>
        public struct Resolution
        {
            public double Width { get; set; }

            public double Height { get; set; }
        }
    }
}
