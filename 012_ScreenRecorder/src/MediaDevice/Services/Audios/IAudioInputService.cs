/*
 * Contract for an audio capture source: open a device by name, stop it, list devices, and receive
 * captured audio through an event.
 */
using ScreenRecorder.MediaDevice.Models;
using System;
using System.Collections.Generic;

namespace ScreenRecorder.MediaDevice.Services.Audios
{
    public interface IAudioInputService
    {
        event EventHandler<AudioEventArgs> AudioDataAvailable;

        bool InitialAudioInput(string audioInputDeviceName);

        void StopAudioInput();

        IList<IDeviceInfo> GetDevicesInfo();
    }
}
