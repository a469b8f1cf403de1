/*
 * Undoes and redoes deleting columns from a table item. After parsing the record and finding the
 * table item by ID, redo deletes again the columns named in the recorded history. Undo hands the
 * whole history to the table item so it can add them back. A wrong record type or a missing item
 * ends either call with no change.
 */
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格删除表格列的表格操作
    /// </summary>
    public class TableDeleteColumnOperater : OperaterBase {

        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableDeleteColumnOperaterParam oprParam = record as TableDeleteColumnOperaterParam;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();

            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // Redo needs only the keys of DeleteColumnWidthRecord, gathered in that collection's
            // enumeration order. The width values stay in HistoryInfo for undo.
            List<int> list = new List<int>();
            foreach (var e in oprParam.HistoryInfo.DeleteColumnWidthRecord) {
                list.Add(e.Key);
            }

            tableItem.DeleteColmnForRedoDeleteColumn(list);
        }

        public override void Undo(OperaterParamBase record) {
            TableDeleteColumnOperaterParam oprParam = record as TableDeleteColumnOperaterParam;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();

            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.AddColumnsForUndoDeleteColumn(oprParam.HistoryInfo);
        }
        #endregion
    }
}
