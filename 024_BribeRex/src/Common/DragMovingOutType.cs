namespace BribeRex.Common
{
    /// <summary>
    /// Values of DesignerItem.IsDragToOtherWindows: whether an item is being thrown off the
    /// teaching window, and toward which screen.
    /// </summary>
    public static class DragMovingOutType
    {
        public const int None = 0;
        public const int OutOnMainScreen = 1;
        public const int OutOnSecondaryScreen = 2;
    }
}
