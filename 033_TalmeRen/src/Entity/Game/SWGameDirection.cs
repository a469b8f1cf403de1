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
        Down
    }

}
