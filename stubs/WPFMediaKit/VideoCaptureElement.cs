// Stand-in for WPFMediaKit's video capture element, a device and renderer that no registry here serves. It
// shows no video: it is an empty element that never has video, the device settings it is asked to change are
// not sent anywhere and nothing is read back from a device (the callbacks of the Get...Async calls are not
// called), and Play on a device raises PlayerRenderFrameFailed, since no device can be opened here.
using System;
using System.Windows;
using DirectShowLib;
using WPFMediaKit.DirectShow;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.Controls
{
    public class VideoCaptureElement : FrameworkElement
    {
        public DsDevice VideoCaptureDevice { get; set; }

        public bool HasVideo
        {
            get { return false; }
        }

        public event EventHandler NewVideoFrameCame;

        public event EventHandler PlayerRenderFrameFailed;

        public void Play()
        {
            if (VideoCaptureDevice != null)
            {
                PlayerRenderFrameFailed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }

        public void SetVideoResolution(int width, int height)
        {
        }

        public void SetAutoVideoProcAmpParameter(VideoProcAmpProperty property)
        {
        }

        public void SetVideoProcAmpParameter(VideoProcAmpProperty property, int value, InputValueType valueType, Action<bool> callback)
        {
        }

        public void GetVideoProcAmpParameterAsync(VideoProcAmpProperty property, Action<int> callback)
        {
        }

        public void GetVideoProcAmpRangeParameterAsync(VideoProcAmpProperty property, Action<ParameterRange> callback)
        {
        }

        public void SetAutoCameraControlParameter(CameraControlProperty property)
        {
        }

        public void LockCurrentCameraControlParameterValue(CameraControlProperty property)
        {
        }
    }
}

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    /// <summary>
    /// Whether a value given to a device setting replaces it or is added to it.
    /// </summary>
    public enum InputValueType
    {
        Absolute,
        Relative
    }
}

namespace WPFMediaKit.DirectShow
{
    /// <summary>
    /// The range a device reports for one of its settings.
    /// </summary>
    public class ParameterRange
    {
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int DefaultValue { get; set; }
    }
}
