using System;
using System.Windows;

namespace TalmeRen.Entity.Device
{
    /// <summary>
    /// 橡皮设备
    /// </summary>
    public class EraserDevice : InputDevice
    {
        /// <summary>
        /// 关联的按下ID
        /// </summary>
        public Guid DownID { get; set; }
        /// <summary>
        /// 橡皮擦大小
        /// </summary>
        public Size EraseSize { get; set; }
        /// <summary>
        /// 橡皮擦使用是否激活
        /// </summary>
        public bool IsActive { get; set; }

    }
}
