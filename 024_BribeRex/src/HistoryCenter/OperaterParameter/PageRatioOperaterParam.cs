/*
 * Marks a page ratio change in history; it overrides only CheckHasChanged, which reports every
 * record as changed.
 */
using TalmeRen.Utilities;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class PageRatioOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
