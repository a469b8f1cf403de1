namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// Four directions only; SWDirection also carries the diagonals.
    /// </summary>
    public enum SWGameDirection
    {
        Left,
        Right,
        Up,
        Down,
        Center,
        // Names other parts use for the members above.
        SW_LEFT = Left,
        左 = Left,
        SW_RIGHT = Right,
        右 = Right,
        Top = Up,
        SW_TOP = Up,
        上 = Up,
        Under = Up,
        Bottom = Down,
        SW_BOTTOM = Down,
        下 = Down,
    }

}
