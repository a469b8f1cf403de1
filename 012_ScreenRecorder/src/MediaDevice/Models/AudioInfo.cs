/*
 * Describes one audio capture device, as filled in by GetDevicesInfo. The constructor starts name
 * and path as empty strings, and Moniker stays null until it is set.
 */
using System.Runtime.InteropServices.ComTypes;

namespace ScreenRecorder.MediaDevice.Models
{
    public class AudioInfo : IDeviceInfo
    {
        public string DeviceName { get; set; }

        public string DevicePath { get; set; }

        public IMoniker Moniker { get; set; }

        public AudioInfo()
        {
            DevicePath = string.Empty;
            DeviceName = string.Empty;
        }
    }
}
