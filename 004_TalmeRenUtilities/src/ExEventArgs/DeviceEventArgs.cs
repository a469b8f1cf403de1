/*
 * Event data carrying one DriveInfo, assigned through its property after construction.
 */
using System;
using System.IO;
using TalmeRen.Enumerates;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class DeviceEventArgs : EventArgs
    {
        public DriveInfo DriveInfo
        {
            get;
            set;
        }
    }
}
