/*
 * Moves a page between two sort positions, which the record keeps as strings and converts with
 * ToInt32.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 页面排序操作
    /// </summary>
    public class PageSortOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ServiceRegistry.DocumentVM.PageControllerVM.UpdatePageSort(record.ID, record.OldAttribute.ToInt32(), record.NewAttribute.ToInt32());
        }

        public override void Undo(OperaterParamBase record)
        {
            // Undo swaps the two arguments, so a move from position 2 to 5 is reversed as a move
            // from 5 to 2.
            ServiceRegistry.DocumentVM.PageControllerVM.UpdatePageSort(record.ID, record.NewAttribute.ToInt32(), record.OldAttribute.ToInt32());
        }
    }
}
