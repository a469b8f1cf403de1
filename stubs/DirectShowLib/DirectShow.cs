// Stand-in for DirectShowLib, the managed face of DirectShow (Windows' media device layer), which no registry
// here serves. It is no device layer: GetDevicesOfCat finds no device in any category, a FilterGraph is not a
// capture graph (it implements none of the graph interfaces, so callers that ask for IFilterGraph2 get null),
// and DsFindPin finds no pin. The types carry only the members that 012, 024 and 041 call.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public class DsDevice
    {
        public string Name { get; private set; }

        public string DevicePath { get; private set; }

        public IMoniker Mon { get; private set; }

        public DsDevice(IMoniker mon, string name, string devicePath)
        {
            Mon = mon;
            Name = name;
            DevicePath = devicePath;
        }

        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            return new DsDevice[0];
        }
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("5D2C8A1E-7B3F-4E60-9A14-C3F1B2D4E501");
        public static readonly Guid AudioInputDevice = new Guid("5D2C8A1E-7B3F-4E60-9A14-C3F1B2D4E502");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("5D2C8A1E-7B3F-4E60-9A14-C3F1B2D4E511");
    }

    public enum VideoProcAmpProperty
    {
        Brightness,
        Contrast,
        Saturation,
        Sharpness
    }

    public enum CameraControlProperty
    {
        Focus
    }

    public interface IBaseFilter
    {
    }

    public interface IPin
    {
        int EnumMediaTypes(out IEnumMediaTypes ppEnum);
    }

    public interface IEnumMediaTypes
    {
        int Next(int cMediaTypes, AMMediaType[] ppMediaTypes, IntPtr pcFetched);
    }

    public interface IFilterGraph2
    {
        int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public class FilterGraph
    {
    }

    public static class DsFindPin
    {
        public static IPin ByCategory(IBaseFilter vSource, Guid PinCategory, int iIndex)
        {
            return null;
        }
    }

    public class AMMediaType
    {
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public BitmapInfoHeader BmiHeader = new BitmapInfoHeader();
    }
}
