/*
 * Undoes and redoes shrinking a table by dropping rows. Both directions parse the record, find the
 * table item by ID and return silently on a wrong record type or a missing item. Both pass the
 * same RowChangeRecord to the table item, and only the choice between DropRowRedo and DropRowUndo
 * sets the direction.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格缩减行的历史记录操作器
    /// </summary>
    public class TableDropRowOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableDropRowOperaterParam oprParam = record as TableDropRowOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }
            
            // One record drives both calls, so it has to hold what is needed both to drop the rows
            // and to restore them.
            tableItem.DropRowRedo(oprParam.RowChangeRecord);
        }

        public override void Undo(OperaterParamBase record) {
            TableDropRowOperaterParam oprParam = record as TableDropRowOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.DropRowUndo(oprParam.RowChangeRecord);
        }

        #endregion
    }
}
