/*
 * Enumerates video input devices and reads the resolutions each one can deliver. GetCameraDevices
 * wraps WPFMediaKit's device list in CameraDeviceInfo objects, while GetDevicesInfo enumerates the
 * same category directly through DirectShowLib into VideoInfo records. A resolution lookup by path
 * finds the matching record, builds a filter graph for its moniker and walks the capture pin's
 * media types. GetSpecifiedCameraResolutions then copies the result into CameraResolution objects.
 * The resolution lookups turn failures into an empty or partial list instead of an exception.
 */
using DirectShowLib;
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using System;
using System.Collections.Generic;
using System.Linq;
using TalmeRen.CameraLib.Enumerates;
using DirectShowLib;
using System.Runtime.InteropServices;
using TalmeRen.CameraLib.Interface;
using WPFMediaKit.DirectShow.Controls;

namespace TalmeRen.CameraLib.Helper
{
    public class DeviceHelper
    {
        /// <summary>
        /// 简易枚举摄像头
        /// </summary>
        public static IList<CameraDeviceInfo> GetCameraDevices()
        {
            List<CameraDeviceInfo> cameras = new List<CameraDeviceInfo>();

            //枚举摄像头
            MultimediaUtil.Init();

            // Each call creates a new CameraDeviceInfo for each device, so results from separate
            // calls are different objects.
            DsDevice[] devices = MultimediaUtil.VideoInputDevices;

            if (devices.Any())
            {
                foreach (var dsDevice in devices)
                {
                    cameras.Add(new CameraDeviceInfo(dsDevice));
                }
            }

            return cameras;
        }

        /// <summary>
        ///  根据设备路径  获取摄像头  分辨率
        /// </summary>
        public static List<CameraResolution> GetSpecifiedCameraResolutions(string devicePath)
        {
            // Width and height are copied one to one; an unknown path or a failed probe yields an
            // empty list.
            var list = GetAllAvailableResolution(devicePath);

            List<CameraResolution> cameraResolutions = new List<CameraResolution>();

            foreach (var item in list)
            {
                CameraResolution cameraResolution = new CameraResolution();

                cameraResolution.Width = item.Width;

                cameraResolution.Height = item.Height;

                cameraResolutions.Add(cameraResolution);
            }

            return cameraResolutions;
        }

        /// <summary>
        /// 按照DirectShowLib库枚举摄像头设备
        /// </summary>
        public static IList<IDeviceInfo> GetDevicesInfo()
        {
            DsDevice[] captureDevices;
            captureDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

            IList<IDeviceInfo> videoInfos = new List<IDeviceInfo>();

            foreach (DsDevice device in captureDevices)
            {
                VideoInfo videoInfo = new VideoInfo();
                videoInfo.DeviceName = device.Name;
                videoInfo.DevicePath = device.DevicePath;
                // The moniker is kept because GetAllAvailableResolution needs it to create the
                // source filter.
                videoInfo.Moniker = device.Mon;

                videoInfos.Add(videoInfo);
            }

            return videoInfos;
        }

        /// <summary>
        /// 获取摄像头支持的所有分辨率（摄像头可用分辨率）
        /// </summary>
        public static IList<VideoInfo.Resolution> GetAllAvailableResolution(string devicePath)
        {
            try
            {
                foreach (var item in GetDevicesInfo())
                {
                    // The comparison is exact and case-sensitive. The first matching device wins,
                    // and no match returns an empty list.
                    if (item.DevicePath == devicePath)
                    {
                        return GetAllAvailableResolution(item);
                    }
                }
            }
            catch (Exception)
            {
            }

            return new List<VideoInfo.Resolution>();
        }

        /// <summary>
        /// 通过底层的DirectShowLib 获取 摄像头支持的所有分辨率（摄像头可用分辨率）
        /// </summary>
        public static IList<VideoInfo.Resolution> GetAllAvailableResolution(IDeviceInfo videoInfo)
        {
            List<VideoInfo.Resolution> allResolution = new List<VideoInfo.Resolution>();
            try
            {
                IBaseFilter filter = null;

                var graph = new FilterGraph() as IFilterGraph2;
                if (graph == null)
                    return allResolution;
                // Adds the device as a source filter so its capture pin can be queried; the graph
                // is never run.
                graph.AddSourceFilterForMoniker(videoInfo.Moniker, null, videoInfo.DeviceName, out filter);

                // Takes the first pin in the capture category; with no such pin the result stays
                // empty.
                IPin cameraOutput = DsFindPin.ByCategory(filter, PinCategory.Capture, 0);

                if (cameraOutput != null)
                {
                    cameraOutput.EnumMediaTypes(out IEnumMediaTypes mediaEnum);

                    AMMediaType[] mediaTypes = new AMMediaType[1];
                    IntPtr fetched = IntPtr.Zero;

                    // Media types are fetched one per call, and the loop continues while the
                    // single slot holds a media type.
                    mediaEnum.Next(1, mediaTypes, fetched);

                    VideoInfoHeader v = new VideoInfoHeader();

                    int tempWidth = 0;

                    int bitCount = 0;

                    while (mediaTypes.Any() && mediaTypes[0] != null)
                    {
                        Marshal.PtrToStructure(mediaTypes[0].formatPtr, v);

                        //无效的分辨率不考虑
                        if (v.BmiHeader.Size != 0 && v.BmiHeader.BitCount != 0)
                        {
                            // Only entries at the highest bit depth seen so far are kept, because
                            // a deeper format clears the list. For example, 16-bit 640x480
                            // followed by 24-bit 1280x720 and 24-bit 640x480 leaves 640x480 and
                            // 1280x720.
                            if (v.BmiHeader.BitCount > bitCount)
                            {
                                allResolution.Clear();

                                tempWidth = 0;

                                bitCount = v.BmiHeader.BitCount;
                            }

                            allResolution.Add(new VideoInfo.Resolution
                            {
                                Width = v.BmiHeader.Width,
                                Height = v.BmiHeader.Height
                            });

                            if (v.BmiHeader.Width > tempWidth || (v.BmiHeader.Height > tempWidth))
                            {
                                tempWidth = Math.Max(v.BmiHeader.Width, v.BmiHeader.Height);
                            }
                        }

                        //更新长度为1的MediaTypes
                        mediaEnum.Next(1, mediaTypes, fetched);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Distinct removes repeats with equal width and height through struct value equality,
            // and the entries are then sorted by ascending width. After an exception, the part
            // collected so far is still returned.
            return allResolution.Distinct().OrderBy(d => d.Width).ToList();
        }
    }
}
