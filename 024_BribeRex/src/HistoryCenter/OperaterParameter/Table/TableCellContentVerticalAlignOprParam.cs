/*
 * Records a change to a table cell's vertical text alignment. The old text carries the row, the
 * column and the old alignment joined by SP, while the new text holds only the new alignment.
 * Parse reads each side only when it is non-empty and leaves the properties unchanged otherwise.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 单元格文本垂直对齐方式修改历史记录  
    /// </summary>  
    public class TableCellContentVerticalAlignOprParam : OperaterParamBase
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public VerticalAlignment OldVerticalAlign { get; set; }
        public VerticalAlignment NewVerticalAlign { get; set; }

        public TableCellContentVerticalAlignOprParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.CellContentVerticalAlignChanged;
        }

        public override bool CheckHasChanged()
        {
            // Only the alignment is compared; the row and column play no part.
            return OldVerticalAlign != NewVerticalAlign;
        }

        public override void ConvertToHistoryInfo()
        {
            // The row and column go only into the old text, and the alignment is written as its
            // enum name, for example Top.
            OldAttribute = RowIndex + SP + ColumnIndex + SP + OldVerticalAlign;
            NewAttribute = NewVerticalAlign.ToString();
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var attributes = OldAttribute.SplitArray();
                RowIndex = attributes[0].ToInt32();
                ColumnIndex = attributes[1].ToInt32();
                OldVerticalAlign = attributes[2].StringToEnum<VerticalAlignment>();
            }

            if (!string.IsNullOrEmpty(NewAttribute))
            {
                // The whole new text is one enum name, so it is converted directly without
                // splitting.
                NewVerticalAlign = NewAttribute.StringToEnum<VerticalAlignment>();
            }
        }
    }

}
