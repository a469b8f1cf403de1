/*
 * Plain holder for an erase's devices, marker element and active id; the constructor starts
 * Devices as an empty list, so a new instance never has a null Devices.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 擦除数据
    /// </summary>
    public class EraserData
    {
        /// <summary>
        /// 所有相关的设备
        /// </summary>
        public List<Entity.Device.EraserDevice> Devices { get; set; }

        internal System.Windows.FrameworkElement EraserVisual { get; set; }

        internal Guid ActiveID { get; set; }

        public EraserData()
        {
            this.Devices = new List<Entity.Device.EraserDevice>();
        }
    }
}
