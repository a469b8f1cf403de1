/*
 * Undoes and redoes merging table cells. Each call parses the record, then checks that the
 * attribute string for its direction is non-empty and that the table item is found by ID. It then
 * deserializes two JSON payloads: the list of cells that were merged and the single merged cell.
 * Redo hands both to the table item to merge again, and undo hands them over to restore the
 * separate cells. Any exception in either call is caught and shown in an error box instead of
 * reaching the caller.
 */
using System;
using System.Collections.Generic;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格的合并单元格操作器
    /// </summary>
    public class TableMergeCellOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Undo(OperaterParamBase record) {
            try {
                TableMergeCellOperaterParam oprParam = record as TableMergeCellOperaterParam;
                oprParam.Parse();
                // Undo is skipped when OldAttribute is null or empty, and Redo when NewAttribute
                // is. A missing table item also skips the work, without a message.
                if (!string.IsNullOrEmpty(oprParam.OldAttribute)) {
                    var tableItem =
                        ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
                    if (null != tableItem) {
                        // The Old JSON holds the list of source cells and the New JSON holds the
                        // merged cell. Both directions read the same pair; only the table method
                        // differs.
                        List<SWTableCell> swTableCellsBeMerge = JsonHelper.ToObject<List<SWTableCell>>(oprParam.OldMergeCellDataJson);
                        SWTableCell mergedSwTableCell = JsonHelper.ToObject<SWTableCell>(oprParam.NewMergeCellDataJson);
                        RestroeMergedCells(swTableCellsBeMerge, mergedSwTableCell, tableItem);
                    }
                }
            }
            catch (Exception e) {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        public override void Redo(OperaterParamBase record) {
            try {
                TableMergeCellOperaterParam oprParam = record as TableMergeCellOperaterParam;
                oprParam.Parse();
                if (!string.IsNullOrEmpty(oprParam.NewAttribute)) {
                    var tableItem =
                        ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
                    if (null != tableItem) {
                        List<SWTableCell> swTableCellsBeMerge = JsonHelper.ToObject<List<SWTableCell>>(oprParam.OldMergeCellDataJson);
                        SWTableCell mergedSwTableCell = JsonHelper.ToObject<SWTableCell>(oprParam.NewMergeCellDataJson);
                        MergeCells(swTableCellsBeMerge, mergedSwTableCell, tableItem);
                    }
                }
            }
            catch (Exception e) {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        #endregion

        /// <summary>
        /// These thin wrappers keep the argument order of the table item's history methods: the
        /// list of source cells first, then the merged cell.
        /// </summary>
        private void MergeCells(List<SWTableCell> swTableCellsBeMerge, SWTableCell mergedSwTableCell,
            TableItem tableItem) {
               tableItem.MergeCellByHistory(swTableCellsBeMerge, mergedSwTableCell);
        }

        private void RestroeMergedCells(List<SWTableCell> swTableCellsBeMerge, SWTableCell mergedSwTableCell,
            TableItem tableItem) {
            tableItem.RestoreMergedCellsByHistory(swTableCellsBeMerge, mergedSwTableCell);
        }
    }
}
