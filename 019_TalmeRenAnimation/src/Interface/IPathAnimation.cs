/*
 * Contract with one method, GetOffsetPoint, which returns an offset Point.
 */
using System.Windows;

namespace TalmeRen.Animation.Interface
{
    public interface IPathAnimation
    {
        Point GetOffsetPoint();
    }
}
