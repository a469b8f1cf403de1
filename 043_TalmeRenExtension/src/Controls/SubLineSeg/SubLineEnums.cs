/*
 * Enumerations for a line-segment control: control modes, drawing kinds, line styles, line types
 * and point kinds. LineStyle and LineType also carry alias names. Each alias has the same numeric
 * value as the member it points to, so casts and comparisons treat the two names as equal.
 */
namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public enum CtrlMode
    {
        MODE_DRAWING_SUBLINE = 1,
        MODE_ADJUST_SUBLINE = 2,
        MODE_FILL_CLOSED_REGION = 3,
        MODE_FOCUSED = 4,
        MODE_ZOOM = 5,
    }

    public enum DRAWTYPE
    {
        ADD_POS_DRAW = 1,
        MINUS_POS_DRAW = 2,
        ORG_DRAW = 3,
    }

    public enum LineStyle
    {
        StyleSolid = 1,
        StyleDot = 2,
        StyleDash = 3,
        StyleDashDot = 4,
        /// <summary>
        /// -1 is the only negative style value, and StyleNone below aliases it.
        /// </summary>
        StyleInvalid = -1,
        // Names other parts use for the members above.
        Style1 = StyleSolid,
        Style2 = StyleDot,
        Style3 = StyleDash,
        Style4 = StyleDashDot,
        StyleNone = StyleInvalid,
    }

    public enum LineType
    {
        TypeFirst = 1,
        TypeSecond = 2,
        TypeThird = 3,
        TypeForth = 4,
        TypeFifth = 5,
        /// <summary>
        /// The only negative type value.
        /// </summary>
        TypeInvalid = -1,
        // Names other parts use for the members above.
        JianTouBlackBegin = TypeFirst,
        JianTouBlackEnd = TypeSecond,
        Line = TypeThird,
        NotJianTouEnd = TypeForth,
        NotJianTouStart = TypeFifth,
        /// <summary>
        /// This alias has the value -1, the same as TypeInvalid, not a sixth type.
        /// </summary>
        TuiHuaNotJianTouStart = TypeInvalid,
    }

    public enum PointType
    {
        NORMAL_TYPE = 1,
        SEARCH_TYPE = 2,
        INTER_TYPE = 3,
    }
}
