/*
 * Defines the camera element, which only sets its element type and the display name shown for it.
 */
namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 摄像头
    /// </summary>
    public class SWCamera : SWElement
    {
        public SWCamera()
        {
            SwElementType = Enumerates.SWElementType.SWCamera;
            StrTypeName = "摄像头";
        }
    }
}
