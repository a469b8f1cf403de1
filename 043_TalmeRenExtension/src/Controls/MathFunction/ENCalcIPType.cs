/*
 * An enumeration of four options, valued 0 to 3.
 */
namespace TalmeRen.Extension.Controls.MathFunction
{
    public enum ENCalcIPType
    {
        EN_RECALC = 0,
        EN_REPOS = 1,
        EN_UPDATEVAL = 2,
        EN_DONOTHING = 3,
    }
}
