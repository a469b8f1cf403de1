/*
 * Undoes and redoes deleting rows from a table item. Each call parses the record, finds the table
 * item by ID, and returns silently on a wrong record type or a missing item. Redo removes the rows
 * again using the recorded OldHeight and DeleteRowInfo. Undo passes the whole HistoryInfo so the
 * table item can rebuild the rows.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格删除行的表格操作器
    /// </summary>
    public class TableDeleteRowOperater :  OperaterBase {

        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableDeleteRowOperaterParam oprParam = record as TableDeleteRowOperaterParam;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();

            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // Only these two parts of the history are passed on redo, while undo receives all of
            // HistoryInfo.
            tableItem.DeleteRowsForRedoDeleteRow(oprParam.HistoryInfo.OldHeight,
                oprParam.HistoryInfo.DeleteRowInfo);
        }

        public override void Undo(OperaterParamBase record) {
            TableDeleteRowOperaterParam oprParam = record as TableDeleteRowOperaterParam;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();

            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.AddRowsForUndoDeleteRows(oprParam.HistoryInfo);
        }

        #endregion
    }
}
