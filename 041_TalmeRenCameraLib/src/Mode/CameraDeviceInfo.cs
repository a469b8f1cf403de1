/*
 * Read-only wrapper around a DirectShowLib DsDevice; the view model lists these wrappers and the
 * service switches between them.
 */
using DirectShowLib;
using System;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace TalmeRen.CameraLib.Mode
{
    /// <summary>
    /// 摄像头设备信息
    /// </summary>
    public class CameraDeviceInfo
    {
        /// <summary>
        /// 设备对象
        /// </summary>
        private readonly DsDevice _dsDevice;
        public DsDevice CaptureDevice
        {
            get { return _dsDevice; }
        }

        /// <summary>
        /// 设备名
        /// </summary>
        public string Name
        {
            get { return _dsDevice.Name; }
        }

        /// <summary>
        /// 设备路径
        /// </summary>
        public string DevicePath
        {
            get { return _dsDevice.DevicePath; }
        }

        /// <summary>
        /// 方法赋值
        /// </summary>
        /// <param name="device"></param>
        public CameraDeviceInfo(DsDevice device)
        {
            // Null is rejected here, so Name, DevicePath and CaptureDevice can always reach the
            // wrapped device. Name and DevicePath read it on each access rather than caching it.
            if (device == null)
            {
                throw new ArgumentNullException();
            }

            _dsDevice = device;
        }
    }
}
