/*
 * How an edit window closed; EditGame accepts only OK.
 */
namespace TalmeRen.Game.Entitys
{
    public enum WinEditCloseType
    {
        Return,
        Close,
        OK
    }
}
