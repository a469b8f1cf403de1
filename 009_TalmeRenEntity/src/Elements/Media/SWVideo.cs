/*
 * Defines a video media element whose constructor sets the element type and the type name.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 视频
    /// </summary>
    public class SWVideo : SWMedia
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SWVideo()
        {
            SwElementType = SWElementType.Video;
            StrTypeName = "视频";
        }

        public override SWElement Clone(bool newID = true)
        {
            // MemberwiseClone is used directly rather than base.Clone, so reference-type fields
            // stay shared with the original.
            var clone = MemberwiseClone() as SWVideo;
            clone.SetANewID(newID);
            return clone;
        }
    }
}
