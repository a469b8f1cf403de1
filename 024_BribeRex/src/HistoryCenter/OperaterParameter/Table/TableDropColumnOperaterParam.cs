/*
 * Records a table column drag-and-drop as a map from integer to integer. The map is stored as JSON
 * in the old text after the base conversion runs, and rebuilt from the old text after the base
 * parse. CheckHasChanged always returns true.
 */
using System.Collections.Generic;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格拖放列操作历史  
    /// </summary>  
    public class TableDropColumnOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 表格拖放列集合变化记录  
        /// </summary>  
        public Dictionary<int, int> ColumnChangeRecord { get; set; }

        public TableDropColumnOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableColumnDropOrDrag;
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
            OldAttribute = ColumnChangeRecord.ToJson();
        }

        public override void Parse()
        {
            base.Parse();
            ColumnChangeRecord = OldAttribute.ToObject<Dictionary<int, int>>();
        }
    }
}
