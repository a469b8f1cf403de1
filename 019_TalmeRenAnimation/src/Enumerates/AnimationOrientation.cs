/*
 * Two-value setting, Horizontal or Vertical, held by IOrientation's Orientation property.
 */
namespace TalmeRen.Animation.Enumerates
{
    public enum AnimationOrientation
    {
        Horizontal,

        Vertical
    }
}
