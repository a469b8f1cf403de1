/*
 * Marks an animation with a settable Weak, Medium or Strong magnitude.
 */
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Interface.Attributes
{
    /// <summary>
    /// 波浪缩放等等动画强度属性
    /// </summary>
    public interface IMagnitude
    {
        AnimationMagnitude Magnitude { get; set; }
    }
}
