/*
 * Switches the document of one table cell between its old and new content. Each method casts and
 * parses the record and finds the table item. It then passes the cell's row and column from
 * HistoryInfo, with the New document on redo or the Old one on undo, to RevertCellDocument. A
 * wrong record type or a missing table does nothing.
 */
using System.Windows.Documents;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Table
{
    /// <summary>
    /// 单元格文本操作
    /// </summary>
    public class TableCellDocumentOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as TableCellDocumentOperaterParam;
            if (param == null)
            {
                return;
            }
            param.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
            if (designerItem == null)
            {
                return;
            }
            // Row, column and document all come from the same HistoryInfo, so one record always
            // targets one cell.
            designerItem.RevertCellDocument(param.HistoryInfo.RowIndex, param.HistoryInfo.ColumnIndex,
                param.HistoryInfo.NewDocument);
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as TableCellDocumentOperaterParam;
            if (param == null)
            {
                return;
            }

            param.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
            if (designerItem == null)
            {
                return;
            }
            designerItem.RevertCellDocument(param.HistoryInfo.RowIndex, param.HistoryInfo.ColumnIndex,
                param.HistoryInfo.OldDocument);
        }
    }
}
