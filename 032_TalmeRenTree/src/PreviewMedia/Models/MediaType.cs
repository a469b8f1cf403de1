/*
 * Kinds of previewed media; the player shows Image in an image and plays the others.
 */
namespace TalmeRen.PreviewMedia.Models
{
    /// <summary>
    /// 预览媒体的类型
    /// </summary>
    public enum MediaType
    {
        Image,
        Voice,
        Video
    }
}
