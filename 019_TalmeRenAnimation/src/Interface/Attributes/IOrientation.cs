/*
 * Marks an animation with a settable Horizontal or Vertical orientation.
 */
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Interface.Attributes
{
    /// <summary>
    /// 动画水平/垂直属性
    /// </summary>
    public interface IOrientation
    {
        AnimationOrientation Orientation { get; set; }
    }
}
