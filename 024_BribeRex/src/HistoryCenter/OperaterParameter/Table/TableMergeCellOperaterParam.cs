/*
 * Records a table cell merge as JSON texts of the merge data before and after, copied unchanged in
 * both directions. The entry is kept when the two texts differ by ordinal comparison, so the same
 * data serialized with different spacing or order still counts as a change.
 */
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格合并单元格传入参数  
    /// </summary>  
    public class TableMergeCellOperaterParam : OperaterParamBase
    {
        public TableMergeCellOperaterParam()
        {
            Action = SWOperationAction.TableMergeCell;
        }

        /// <summary>  
        /// 旧的合并单元格数据  
        /// </summary>  
        public string OldMergeCellDataJson { get; set; }

        /// <summary>  
        /// 新的合并单元格数据  
        /// </summary>  
        public string NewMergeCellDataJson { get; set; }

        public override bool CheckHasChanged()
        {
            return OldMergeCellDataJson != NewMergeCellDataJson;
        }

        /// <summary>
        ///     把历史记录对象转化成字符串
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldMergeCellDataJson;
            NewAttribute = NewMergeCellDataJson;
        }

        /// <summary>
        ///     把字符串转化成操作的集合
        /// </summary>
        public override void Parse()
        {
            // The texts are copied as they are, so the JSON is neither checked nor deserialized
            // here.
            OldMergeCellDataJson = OldAttribute;
            NewMergeCellDataJson = NewAttribute;
        }
    }
}
