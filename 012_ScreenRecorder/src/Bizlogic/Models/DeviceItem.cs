/*
 * Bindable description of one capture device: display name, driver path, COM moniker, a selection
 * flag and a group name, each setter raising PropertyChanged through Prism's NotificationObject.
 * Equality has two forms. Against an IDeviceInfo it requires both name and path to match. Against
 * an object it accepts only another DeviceItem and compares path alone. ScreenRecorderService
 * turns each listed device into a dshow audio input built from DevicePath. It drops the device
 * whose GroupName is "1" when the system reports no wave output device.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Practices.Prism.ViewModel;
using ScreenRecorder.MediaDevice.Models;

namespace ScreenRecorder.Bizlogic.Models
{
    public class DeviceItem: NotificationObject, IEquatable<IDeviceInfo>, IDeviceInfo
    {
        private string devicename;

        private string devicepath;

        private IMoniker moniker;

        private bool isSelected;

        private string groupname;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this.devicename;
            }
            set
            {
                this.devicename = value;
                this.RaisePropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// 设备驱动路径
        /// </summary>
        public string DevicePath
        {
            get
            {
                return this.devicepath;
            }
            set
            {
                this.devicepath = value;
                this.RaisePropertyChanged("DevicePath");
            }
        }

        /// <summary>
        /// 设备Moniker（通过Moniker可以获取或设置设备属性）
        /// </summary>
        public IMoniker Moniker
        {
            get
            {
                return this.moniker;
            }
            set
            {
                this.moniker = value;
                this.RaisePropertyChanged("Moniker");
            }
        }

        /// <summary>
        /// 所生产的音频内容是否需要写入文件
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set 
            {
                // IsSelected and GroupName notify only when the value actually changes, whereas
                // the three properties above notify on every assignment.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }


        public string GroupName
        {
            get
            {
                return this.groupname;
            }
            set 
            {
                if (this.groupname != value)
                {
                    this.groupname = value;
                    RaisePropertyChanged("GroupName");
                }
            }
        }

        /// <summary>
        /// 判断是否是同一设备
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(IDeviceInfo other)
        {
            // Both name and path must match with ordinal, case-sensitive string Equals. A null
            // DeviceName or DevicePath on other throws NullReferenceException.
            return other != null && other.DeviceName.Equals(this.DeviceName) && other.DevicePath.Equals(this.DevicePath);
        }

        public override bool Equals(object obj)
        {
            // Unlike the IDeviceInfo overload, this matches on DevicePath only, so two items with
            // the same path but different names count as equal here.
            var tempobj = obj as DeviceItem;
            if (tempobj != null) 
                return tempobj.DevicePath.Equals(this.DevicePath);
            return false;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
