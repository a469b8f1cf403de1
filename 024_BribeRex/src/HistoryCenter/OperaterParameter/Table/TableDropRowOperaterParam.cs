/*
 * Records a table row drag-and-drop as a map from integer to integer. The map is stored as JSON in
 * the old text after the base conversion runs, and rebuilt from the old text after the base parse.
 * CheckHasChanged always returns true.
 */
using System.Collections.Generic;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格拖放行操作历史  
    /// </summary>  
    public class TableDropRowOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 表格拖放行集合变化记录  
        /// </summary>  
        public Dictionary<int, int> RowChangeRecord { get; set; }

        public TableDropRowOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableRowDropOrDrag;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            base.ConvertToHistoryInfo();
            // Only the old text receives the map JSON; the new text keeps whatever the base method
            // set.
            OldAttribute = RowChangeRecord.ToJson();
        }

        public override void Parse()
        {
            base.Parse();
            RowChangeRecord = OldAttribute.ToObject<Dictionary<int, int>>();
        }
    }
}
