/*
 * Marks a table drag resize for the history list; CheckHasChanged always returns true, so each
 * such drag is kept.
 */
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格拖动操作  
    /// </summary>  
    public class TableDragResizeOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
