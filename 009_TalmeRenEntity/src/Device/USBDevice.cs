/*
 * Holds the observable state of a USB drive: the DriveInfo it maps to and whether a key is stored
 * on it. Each setter stores the value and raises a property change so bound views refresh.
 */
using System.IO;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Device
{
    /// <summary>
    /// USB设备映射
    /// </summary>
    public class USBDevice : NotificationObject
    {
        /// <summary>
        /// USB-Key分割字符
        /// </summary>
        public const string KEYSPLIT = "^&&*^";
        private bool hasKey;
        /// <summary>
        /// USB-Key存储状态
        /// </summary>
        public bool HasKey
        {
            get { return hasKey; }
            set
            {
                hasKey = value;
                RaisePropertyChanged("HasKey");
            }
        }

        /// <summary>
        /// Setting DriveInfo does not touch HasKey; callers set the two separately.
        /// </summary>
        private DriveInfo driveInfo;
        /// <summary>
        /// 驱动通道
        /// </summary>
        public DriveInfo DriveInfo
        {
            get { return driveInfo; }
            set
            {
                driveInfo = value;
                RaisePropertyChanged("DriveInfo");
            }
        }
    }
}
