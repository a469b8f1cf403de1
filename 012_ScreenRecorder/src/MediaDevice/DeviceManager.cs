/*
 * Holds one shared AudioInputService, created at type initialization and exposed through its
 * interface.
 */
using ScreenRecorder.MediaDevice.Services.Audios;

namespace ScreenRecorder.MediaDevice
{
    public static class DeviceManager
    {
        public static IAudioInputService AudioInputService = new AudioInputService();
    }
}
