/*
 * Records a table cell unmerge as JSON texts of the cell data before and after, copied unchanged
 * into and out of the stored attributes. CheckHasChanged compares the texts with ordinal string
 * equality, so two nulls mean no change and any difference in the text keeps the entry.
 */
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格取消合并单元格传入参数  
    /// </summary>  
    public class TableUnmergeCellOperaterParam : OperaterParamBase
    {
        public TableUnmergeCellOperaterParam()
        {
            Action = SWOperationAction.TableUnmergeCell;
        }

        /// <summary>  
        /// 旧的取消合并单元格数据  
        /// </summary>  
        public string OldUnmergeCellDataJson { get; set; }

        /// <summary>  
        /// 新的取消合并单元格数据  
        /// </summary>  
        public string NewUnmergeCellDataJson { get; set; }

        public override bool CheckHasChanged()
        {
            return OldUnmergeCellDataJson != NewUnmergeCellDataJson;
        }

        /// <summary>  
        /// 把历史记录对象转化成字符串  
        /// </summary>  
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldUnmergeCellDataJson;
            NewAttribute = NewUnmergeCellDataJson;
        }

        /// <summary>  
        /// 把字符串转化成操作的集合  
        /// </summary>  
        public override void Parse()
        {
            // Nothing is checked or deserialized here, and the texts come back exactly as they
            // were stored.
            OldUnmergeCellDataJson = OldAttribute;
            NewUnmergeCellDataJson = NewAttribute;
        }
    }
}
