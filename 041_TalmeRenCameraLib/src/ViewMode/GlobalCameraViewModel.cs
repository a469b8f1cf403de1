/*
 * Holds the camera state the service shares: the device list, the chosen device and resolution,
 * the resolution list and the running ICameraController. The device list is filled from
 * DeviceHelper at construction and updated in place afterwards. Resolutions are reloaded for each
 * chosen device.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.CameraLib.Helper;
using TalmeRen.CameraLib.Interface;
using TalmeRen.CameraLib.Mode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.CameraLib.ViewMode
{
    public class GlobalCameraViewModel: NotificationObject
    {
        /// <summary>
        /// These auto-properties raise no change notifications; only the collections' own add and
        /// remove events reach bindings.
        /// </summary>
        public CameraDeviceInfo CurrentCameraInfo { get; set; }

        public CameraResolution CurrentCameraResolution { get; set; }

        public ObservableCollection<CameraDeviceInfo> Cameras { get; set; }

        public ObservableCollection<CameraResolution> ResolutionList { get; set; }

        public ICameraController CameraInstance { get; set; }

        public GlobalCameraViewModel()
        {
            Cameras = new ObservableCollection<CameraDeviceInfo>();
            UpdateDeviceList();
        }

        public bool CheckCurrentCameraDevice()
        {
            try
            {
                // A null current device throws inside the try and yields false, the same result as
                // a path that is no longer listed.
                if (Cameras.FirstOrDefault(i => i.DevicePath== this.CurrentCameraInfo.DevicePath) != null)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// 枚举摄像头列表
        /// </summary>
        public void UpdateDeviceList()
        {
            IList<CameraDeviceInfo> cameras = DeviceHelper.GetCameraDevices();

            foreach (var item in cameras)
            {
                // Devices with a null name, or with a name containing "screen-capture-recorder",
                // are never added. The removal pass then drops listed entries that are missing
                // from the new enumeration.
                if (!Cameras.Contains(item) && item.Name != null && !item.Name.Contains("screen-capture-recorder"))
                {
                    Cameras.Add(item);
                }
            }

            // Removals are collected first because the collection cannot change while it is being
            // enumerated.
            List<CameraDeviceInfo> toRemove = new List<CameraDeviceInfo>();

            foreach (var item in Cameras)
            {
                if (!cameras.Contains(item))
                {
                    toRemove.Add(item);
                }
            }

            foreach (var item in toRemove)
            {
                Cameras.Remove(item);
            }
        }

        /// <summary>
        /// 获取设备支持分辨率
        /// </summary>
        public void UpdateResolutionList(CameraDeviceInfo cameraDeviceInfo)
        {
            // A null device leaves the previous list untouched. Otherwise the collection is
            // replaced rather than edited, so anything holding the old instance keeps its old
            // entries.
            if (cameraDeviceInfo != null)
            {
                List<CameraResolution> list = DeviceHelper.GetSpecifiedCameraResolutions(cameraDeviceInfo.DevicePath);
                ResolutionList = new ObservableCollection<CameraResolution>(list);
            }
        }
    }
}
