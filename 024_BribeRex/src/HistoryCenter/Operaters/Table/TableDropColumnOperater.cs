/*
 * Undoes and redoes shrinking a table by dropping columns. Both directions parse the record, find
 * the table item by ID and return silently on a wrong record type or a missing item. Both pass the
 * same ColumnChangeRecord to the table item, and only the choice between DropColumnRedo and
 * DropColumnUndo sets the direction.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格缩减列的历史记录操作器
    /// </summary>
    public class TableDropColumnOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableDropColumnOperaterParam oprParam = record as TableDropColumnOperaterParam;
            if (null == oprParam) {
                return;
            }
            
            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if(null == tableItem) {
                return;
            }

            // One record drives both calls, so it has to hold what is needed both to drop the
            // columns and to restore them.
            tableItem.DropColumnRedo(oprParam.ColumnChangeRecord);
        }

        public override void Undo(OperaterParamBase record) {
            TableDropColumnOperaterParam oprParam = record as TableDropColumnOperaterParam;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.DropColumnUndo(oprParam.ColumnChangeRecord);
        }

        #endregion
    }
}
