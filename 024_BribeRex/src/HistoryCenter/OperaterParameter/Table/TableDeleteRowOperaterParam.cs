/*
 * Records a table row deletion through a TableDeleteRowInfo, which is created empty in the
 * constructor, stored as the same JSON in both texts and rebuilt from the old text.
 * CheckHasChanged keeps the entry only when the record lists at least one deleted cell.
 */
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格删除行传入参数  
    /// </summary>  
    public class TableDeleteRowOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 表格删除行历史数据记录对象  
        /// </summary>  
        public TableDeleteRowInfo HistoryInfo { get; set; }

        public TableDeleteRowOperaterParam()
        {
            // Creating the record here means HistoryInfo is not null before a caller assigns one.
            HistoryInfo = new TableDeleteRowInfo();
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableDeleteRow;
        }

        public override bool CheckHasChanged()
        {
            if (HistoryInfo != null && HistoryInfo.DeleteCells.Count > 0)
                return true;
            return false;
        }

        /// <summary>  
        /// 把历史记录对象转化成字符串  
        /// </summary>  
        public override void ConvertToHistoryInfo()
        {
            base.ConvertToHistoryInfo();
            OldAttribute = NewAttribute = HistoryInfo.ToJson();
        }

        /// <summary>  
        /// 得到历史记录对象  
        /// </summary>  
        public override void Parse()
        {
            // Unlike ConvertToHistoryInfo, this method does not call the base method; the whole
            // record comes from the old JSON.
            HistoryInfo = OldAttribute.ToObject<TableDeleteRowInfo>();
        }
    }
}
