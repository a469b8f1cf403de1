/*
 * Undoes and redoes setting the background of one table cell. Each call parses the record, finds
 * the table item by ID and locates the cell by its row and column numbers in the table model's
 * Cells. It then writes either the New or the Old background onto that cell. A wrong record type,
 * a missing item or no matching cell ends the call with no change.
 */
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity.Elements.Tables;


namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 单元格的背景操作器
    /// </summary>
    public class TableCellBackgroundOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableCellBackgroundOperaterParam operaterParam =
                record as TableCellBackgroundOperaterParam;
            if (null == operaterParam) {
                return;
            }

            operaterParam.Parse();
            var tableItem =
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operaterParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // This picks the first cell whose RowNo and ColumnNo both match the recorded indexes.
            // A record for row 2, column 3 finds a cell only if one carries exactly those numbers;
            // otherwise the result is null.
            var swTableCell =
                (tableItem.SwElement as SWTable).Cells.Where(
                    p => p.RowNo == operaterParam.RowIndex && p.ColumnNo == operaterParam.ColumnIndex)
                    .FirstOrDefault();
            if (null != swTableCell) {
                swTableCell.Background = operaterParam.NewBackground;
            }
        }

        public override void Undo(OperaterParamBase record) {
            TableCellBackgroundOperaterParam operaterParam =
                record as TableCellBackgroundOperaterParam;
            if (null == operaterParam) {
                return;
            }

            operaterParam.Parse();
            var tableItem =
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operaterParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            var swTableCell =
                (tableItem.SwElement as SWTable).Cells.Where(
                    p => p.RowNo == operaterParam.RowIndex && p.ColumnNo == operaterParam.ColumnIndex)
                    .FirstOrDefault();
            // Undo repeats Redo's lookup and writes OldBackground instead.
            if (null != swTableCell) {
                swTableCell.Background = operaterParam.OldBackground;
            }
        }

        #endregion
    }
}
