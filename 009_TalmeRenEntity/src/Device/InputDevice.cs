namespace TalmeRen.Entity.Device
{
    /// <summary>
    /// 输入设备
    /// </summary>
    public class InputDevice
    {
        /// <summary>
        /// 设备Id
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// x轴坐标
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// y轴坐标
        /// </summary>
        public double Y { get; set; }
    }
}
