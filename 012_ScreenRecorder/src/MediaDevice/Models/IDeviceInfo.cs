/*
 * Minimal device identity shared by device lists: display name, driver path and COM moniker.
 */
using System.Runtime.InteropServices.ComTypes;

namespace ScreenRecorder.MediaDevice.Models
{
    public interface IDeviceInfo
    {
        string DeviceName { get; set; }

        string DevicePath { get; set; }

        IMoniker Moniker { get; set; }
    }
}
