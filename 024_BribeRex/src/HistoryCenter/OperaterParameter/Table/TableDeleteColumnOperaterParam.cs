/*
 * Records a table column deletion through a TableDeleteColumnInfo, stored as the same JSON in both
 * texts and rebuilt from the old text. The base methods run first in both directions, and
 * CheckHasChanged keeps the entry only when at least one deleted cell is listed.
 */
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格删除列传入参数  
    /// </summary>  
    public class TableDeleteColumnOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 表格删除列历史数据记录对象  
        /// </summary>  
        public TableDeleteColumnInfo HistoryInfo { get; set; }

        public TableDeleteColumnOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableDeleteColumn;
        }

        public override bool CheckHasChanged()
        {
            // A null record and an empty DeleteCells list both mean there is nothing to record.
            if (HistoryInfo != null && HistoryInfo.DeleteCells.Count > 0)
                return true;
            return false;
        }

        /// <summary>  
        /// 得到历史记录对象  
        /// </summary>  
        public override void Parse()
        {
            base.Parse();
            HistoryInfo = OldAttribute.ToObject<TableDeleteColumnInfo>();
        }

        /// <summary>  
        /// 把历史记录对象转化成字符串  
        /// </summary>  
        public override void ConvertToHistoryInfo()
        {
            // The base call runs first, so the JSON assignment below sets the final attribute
            // values.
            base.ConvertToHistoryInfo();
            OldAttribute = NewAttribute = HistoryInfo.ToJson();
        }
    }
}
