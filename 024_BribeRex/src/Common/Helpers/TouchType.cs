/*
 * Names the two input kinds handled here: mouse and touch.
 */
namespace BribeRex.Common.Helpers
{
    public enum TouchType
    {
        Mouse,
        Touch
    };
}
