/*
 * Undoes and redoes splitting a merged table cell, the mirror of the merge operator. Each call
 * parses the record, then checks that the attribute string for its direction is non-empty and that
 * the table item is found by ID. It deserializes the merged cell from OldUnmergeCellDataJson and
 * the resulting cells from NewUnmergeCellDataJson. Redo restores the separate cells and undo
 * merges them again, using the same two table item methods as merging but swapped. Exceptions in
 * either call are caught and shown in an error box.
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
    /// 表格的取消合并单元格操作器
    /// </summary>
    public class TableUnmergeCellOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Undo(OperaterParamBase record) {
            try {
                TableUnmergeCellOperaterParam oprParam = record as TableUnmergeCellOperaterParam;
                oprParam.Parse();
                if (!string.IsNullOrEmpty(oprParam.OldAttribute)) {
                    var tableItem =
                        ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
                    if (null != tableItem) {
                        // Here the Old JSON is the single merged cell and the New JSON is the
                        // list, the reverse of the merge record's layout.
                        SWTableCell mergedCell = JsonHelper.ToObject<SWTableCell>(oprParam.OldUnmergeCellDataJson);
                        List<SWTableCell> swTableCellsBeMerged = JsonHelper.ToObject<List<SWTableCell>>(oprParam.NewUnmergeCellDataJson);
                        MergeCells(mergedCell, swTableCellsBeMerged, tableItem);
                    }
                }
            }
            catch (Exception e) {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        public override void Redo(OperaterParamBase record) {
            try {
                TableUnmergeCellOperaterParam oprParam = record as TableUnmergeCellOperaterParam;
                oprParam.Parse();
                // Redo runs only when NewAttribute is non-empty, just as Undo requires
                // OldAttribute.
                if (!string.IsNullOrEmpty(oprParam.NewAttribute)) {
                    var tableItem =
                        ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
                    if (null != tableItem) {
                        SWTableCell mergedCell = JsonHelper.ToObject<SWTableCell>(oprParam.OldUnmergeCellDataJson);
                        List<SWTableCell> swTableCellsBeMerged = JsonHelper.ToObject<List<SWTableCell>>(oprParam.NewUnmergeCellDataJson);
                        UnmergeCells(mergedCell, swTableCellsBeMerged, tableItem);
                    }
                }
            }
            catch (Exception e) {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        #endregion

        /// <summary>
        /// The helpers take the merged cell first but pass the list first to the table item,
        /// because its history methods take that order.
        /// </summary>
        private void UnmergeCells(SWTableCell mergedCell, List<SWTableCell> swTableCellsBeMerged,
            TableItem tableItem) {
            tableItem.RestoreMergedCellsByHistory(swTableCellsBeMerged, mergedCell);
        }

        private void MergeCells(SWTableCell mergedCell, List<SWTableCell> swTableCellsBeMerged,
            TableItem tableItem) {
            tableItem.MergeCellByHistory(swTableCellsBeMerged, mergedCell);
        }
    }
}
