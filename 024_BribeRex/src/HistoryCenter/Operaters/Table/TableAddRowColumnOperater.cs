/*
 * Undoes and redoes adding a row or column to a table item on the designer canvas. Each call
 * parses the record and finds the table item by its ID. It returns silently if the record is
 * another type or no table item has that ID. IsAddRow picks rows or columns: redo adds again at
 * the recorded Index with the recorded GridLength, and undo deletes at that same Index.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格添加行列历史记录操作器
    /// </summary>
    public class TableAddRowColumnOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableAddRowColumnOperaterParam oprParam = record as TableAddRowColumnOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            if (oprParam.IsAddRow)
                tableItem.AddRowByHistory(oprParam.Index, oprParam.GridLength);
            else
                tableItem.AddColumnByHistory(oprParam.Index, oprParam.GridLength);
        }

        public override void Undo(OperaterParamBase record) {
            TableAddRowColumnOperaterParam oprParam = record as TableAddRowColumnOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // Undo needs only the Index, because the row or column to remove sits where redo
            // inserts it.
            if (oprParam.IsAddRow)
                tableItem.DeleteRowByHistory(oprParam.Index);
            else
                tableItem.DeleteColumnByHistory(oprParam.Index);
        }

        #endregion
    }
}
