/*
 * Undoes and redoes a table resize. Each call parses the record, finds the table item by ID, and
 * returns silently on a wrong record type or a missing item. It writes the recorded overall width
 * and height onto the element. It then calls RevertTableSize with the matching row heights, column
 * widths and row size records.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格大小的表格操作器
    /// </summary>
    public class TableSizeOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableSizeOperaterParameter oprParam = record as TableSizeOperaterParameter;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // The overall size is written before RevertTableSize runs, so that call already sees
            // the target width and height on the element. Redo uses the New set and Undo the Old
            // set.
            tableItem.SwElement.DblWidth = oprParam.NewWidth;
            tableItem.SwElement.DblHeight = oprParam.NewHeight;
            tableItem.RevertTableSize(oprParam.NewRowHeightRecords, oprParam.NewColumnWidthRecords,
                oprParam.NewRowSizeRecords);
        }

        public override void Undo(OperaterParamBase record) {
            TableSizeOperaterParameter oprParam = record as TableSizeOperaterParameter;
            if (null == oprParam) {
                return;
            }
            oprParam.Parse();

            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.SwElement.DblWidth = oprParam.OldWidth;
            tableItem.SwElement.DblHeight = oprParam.OldHeight;
            tableItem.RevertTableSize(oprParam.OldRowHeightRecords, oprParam.OldColumnWidthRecords,
                oprParam.OldRowSizeRecords);
        }

        #endregion
    }
}
