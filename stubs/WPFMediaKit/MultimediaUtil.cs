// Stand-in for WPFMediaKit's device lists (WPFMediaKit.DirectShow.Controls.MultimediaUtil), over the
// DirectShowLib stand-in, which finds no device: the video input list is always empty here.
using DirectShowLib;

namespace WPFMediaKit.DirectShow.Controls
{
    public static class MultimediaUtil
    {
        public static DsDevice[] VideoInputDevices { get; private set; } = new DsDevice[0];

        public static void Init()
        {
            VideoInputDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
        }
    }
}
