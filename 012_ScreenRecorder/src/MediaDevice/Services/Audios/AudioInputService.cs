/*
 * Captures microphone audio through an NAudio WaveIn device chosen by name and reports its
 * loudness. Each 16-bit sample is scaled to -1..1, and the largest and smallest values are tracked
 * until 4410 samples have arrived. At that point the peak is raised as a percentage through
 * AudioDataAvailable and the tracking state is reset. GetDevicesInfo lists DirectShow audio
 * inputs, whose names are what InitialAudioInput matches. InitialAudioInput must run before any
 * events arrive, and StopAudioInput ends the capture.
 */
using NAudio.Wave;
using ScreenRecorder.Models;
using ScreenRecorder.MediaDevice.Models;
using System;
using System.Collections.Generic;
using DirectShowLib;

namespace ScreenRecorder.MediaDevice.Services.Audios
{
    public class AudioInputService : IAudioInputService
    {
        /// <summary>
        /// At the 44100 Hz mono format set below, 4410 samples means one event per tenth of a
        /// second.
        /// </summary>
        private const int SampleRateToNotification = 4410;//44100 / 10;
        private WaveIn _waveIn;
        private float _lastPeak;
        /// <summary>
        /// _maxValue, _minValue and _count persist across DataAvailable calls, so one reporting
        /// window can span several buffers.
        /// </summary>
        private float _maxValue;
        private float _minValue;
        private int _count;

        public event EventHandler<AudioEventArgs> AudioDataAvailable;

        /// <summary>
        /// Returns false for a null or empty name, when no WaveIn device exists, when no product
        /// name matches, or when any call throws. A previous WaveIn is stopped, unsubscribed and
        /// disposed first, so only one device feeds the handler.
        /// </summary>
        public bool InitialAudioInput(string audioInputDeviceName)
        {
            bool bRet = false;
            try
            {
                if (string.IsNullOrEmpty(audioInputDeviceName))
                {
                    return bRet;
                }

                if (_waveIn != null)
                {
                    _waveIn.StopRecording();
                    _waveIn.DataAvailable -= _waveIn_DataAvailable;
                    _waveIn.Dispose();
                }

                _waveIn = new WaveIn();
                int waveInDevices = WaveIn.DeviceCount;
                if (waveInDevices == 0)
                {
                    return bRet;
                }

                int waveInDeviceNumber;

                for (waveInDeviceNumber = 0; waveInDeviceNumber < waveInDevices; waveInDeviceNumber++)
                {
                    WaveInCapabilities deviceInfo = WaveIn.GetCapabilities(waveInDeviceNumber);
                    // The requested name must contain the device's product name, so a shorter
                    // WaveIn product name matches a longer full name. The first match wins and
                    // leaves the loop index on that device.
                    if (audioInputDeviceName.Contains(deviceInfo.ProductName))
                    {
                        break;
                    }
                }

                // The loop finishes with the index equal to the device count only when nothing
                // matched.
                if (waveInDeviceNumber >= waveInDevices)
                {
                    return bRet;
                }

                _waveIn.StopRecording();

                _waveIn.DeviceNumber = waveInDeviceNumber;
                _waveIn.DataAvailable += _waveIn_DataAvailable;
                // This NAudio format is 16-bit PCM with one channel, which the handler relies on
                // when it reads two bytes per sample.
                _waveIn.WaveFormat = new WaveFormat(44100, 1);
                _waveIn.StartRecording();
                bRet = true;
                return bRet;
            }
            catch (Exception)
            {
                return bRet;
            }

        }

        private void _waveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            for (int i = 0; i < e.BytesRecorded; i += 2)
            {
                // Samples are little-endian. For example, bytes 0x00 then 0x40 give 0x4000 =
                // 16384, which divides to 0.5.
                var sample = (short)((e.Buffer[i + 1] << 8) | e.Buffer[i + 0]);
                float sample32 = sample / 32768f;
                if (sample32 > _maxValue)
                {
                    _maxValue = sample32;
                }
                else if (sample32 < _minValue)
                {
                    _minValue = sample32;
                }
                _count++;
                if (_count >= SampleRateToNotification)
                {
                    // The peak is expressed as a percentage of full scale. A max of 0.5 and a min
                    // of -0.7 give 70, and a full negative sample of -32768 gives 100. Reset runs
                    // before the event, so each event covers only its own window.
                    _lastPeak = Math.Max(_maxValue, Math.Abs(_minValue)) * 100.0f;
                    Reset();
                    AudioDataAvailable?.Invoke(this, new AudioEventArgs { LastPeak = _lastPeak });
                }
            }
        }

        private void Reset()
        {
            _maxValue = 0;
            _minValue = 0;
            _count = 0;
        }

        /// <summary>
        /// Errors while stopping are ignored, but the handler is always detached and the device
        /// disposed.
        /// </summary>
        public void StopAudioInput()
        {
            try
            {
                if (_waveIn != null)
                {
                    _waveIn.StopRecording();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (_waveIn != null)
                {
                    _waveIn.DataAvailable -= _waveIn_DataAvailable;
                    _waveIn.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps each DirectShow audio input device to an AudioInfo with its moniker, name and path.
        /// The list is empty when no device exists.
        /// </summary>
        public IList<IDeviceInfo> GetDevicesInfo()
        {
            DsDevice[] devicesOfCat = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            IList<IDeviceInfo> audioInfos = new List<IDeviceInfo>();
            foreach (DsDevice device in devicesOfCat)
            {
                AudioInfo info = new AudioInfo();
                info.Moniker = device.Mon;
                info.DeviceName = device.Name;
                info.DevicePath = device.DevicePath;

                audioInfos.Add(info);
            }
            return audioInfos;
        }
    }
}
