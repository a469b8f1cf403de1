/*
 * Mutable width and height pair shown in the view model's resolution list.
 */
namespace TalmeRen.CameraLib.Mode
{
    /// <summary>
    /// 摄像头分辨率
    /// </summary>
    public class CameraResolution
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }
}
