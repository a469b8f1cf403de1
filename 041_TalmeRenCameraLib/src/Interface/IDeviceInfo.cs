/*
 * The shape resolution probing needs: name and moniker to add the source filter, and path to find
 * the device.
 */
using System.Runtime.InteropServices.ComTypes;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace TalmeRen.CameraLib.Interface
{
    /// <summary>
    /// 视频设备接口
    /// </summary>
    public interface IDeviceInfo
    {
        string DeviceName { get; set; }

        string DevicePath { get; set; }

        IMoniker Moniker { get; set; }
    }
}
