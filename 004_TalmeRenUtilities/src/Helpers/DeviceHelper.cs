/*
 * Tracks the ready removable drives and raises one event for each drive that appears or disappears
 * between two snapshots. The first read of Instance builds the single object and takes the first
 * snapshot, so drives already present at that point never raise Arrival. On a device-change
 * message the window code calls OnArrival or OnRemoveComplete. Each call rereads the drives,
 * replaces DictDriveInfo, and compares the new set with the previous one by drive name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// U 盘插拔。窗口收到设备变更消息后调用 OnArrival / OnRemoveComplete，
    /// 这里比较前后的可移动磁盘列表，为每个新插入或拔出的盘各发一次事件。
    /// </summary>
    public class DeviceHelper
    {
        private static DeviceHelper instance;

        public static DeviceHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DeviceHelper();
                }
                return instance;
            }
        }

        private DeviceHelper()
        {
            DictDriveInfo = ReadRemovableDrives();
        }

        /// <summary>
        /// 当前的可移动磁盘，键为盘符如 "E:\"
        /// </summary>
        public Dictionary<string, DriveInfo> DictDriveInfo { get; private set; }

        public event EventHandler<DeviceEventArgs> Arrival;

        public event EventHandler<DeviceEventArgs> RemoveComplete;

        public void OnArrival()
        {
            Dictionary<string, DriveInfo> old = DictDriveInfo;
            // The dictionary is replaced before any event fires, so handlers already see the new
            // set.
            DictDriveInfo = ReadRemovableDrives();
            foreach (var pair in DictDriveInfo.Where(p => !old.ContainsKey(p.Key)))
            {
                Arrival?.Invoke(this, new DeviceEventArgs { DriveInfo = pair.Value });
            }
        }

        public void OnRemoveComplete()
        {
            Dictionary<string, DriveInfo> old = DictDriveInfo;
            DictDriveInfo = ReadRemovableDrives();
            foreach (var pair in old.Where(p => !DictDriveInfo.ContainsKey(p.Key)))
            {
                RemoveComplete?.Invoke(this, new DeviceEventArgs { DriveInfo = pair.Value });
            }
        }

        private static Dictionary<string, DriveInfo> ReadRemovableDrives()
        {
            // Drives that are not ready, such as a card reader with no card, are left out, so they
            // count as arriving only once they become ready.
            return DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Removable && d.IsReady)
                .ToDictionary(d => d.Name, d => d);
        }
    }
}
