/*
 * Records a table cell's rich text change as one TableCellDocumentRecord, serialized to JSON and
 * stored identically in both attribute texts. Parse rebuilds the record from the old text only.
 */
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    #region 表格单元格富文本改变

    /// <summary>  
    /// 表格单元格富文本改变传入参数基本类  
    /// </summary>  
    internal class TableCellDocumentOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 单元格富文本记录对象  
        /// </summary>  
        public TableCellDocumentRecord HistoryInfo { get; set; }

        public TableCellDocumentOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableCellDocumentChange;
            HistoryInfo = new TableCellDocumentRecord();
        }

        public override bool CheckHasChanged()
        {
            // With a null record both sides read as null, so no change is reported.
            if (HistoryInfo?.NewDocument != HistoryInfo?.OldDocument)
                return true;
            return false;
        }

        /// <summary>  
        /// 把历史记录对象转化成字符串  
        /// </summary>  
        public override void ConvertToHistoryInfo()
        {
            // Both texts hold the same JSON because the record itself carries both OldDocument and
            // NewDocument.
            OldAttribute = NewAttribute = HistoryInfo.ToJson();
        }

        /// <summary>  
        /// 把字符串转化成历史记录对象  
        /// </summary>  
        public override void Parse()
        {
            HistoryInfo = OldAttribute.ToObject<TableCellDocumentRecord>();
        }
    }

    #endregion
}
