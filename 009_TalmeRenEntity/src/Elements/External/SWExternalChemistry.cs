/*
 * The SWExternalFormula constructor runs first, so these assignments replace its formula type and
 * name.
 */
namespace TalmeRen.Entity.Elements.External
{
    public class SWExternalChemistry : SWExternalFormula
    {
        public SWExternalChemistry()
        {
            this.SwElementType = Enumerates.SWElementType.Chemistry;
            this.StrTypeName = "化学公式";
        }
    }
}
