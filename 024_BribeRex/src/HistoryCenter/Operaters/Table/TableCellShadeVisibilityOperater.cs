/*
 * Undoes and redoes toggling a table cell's shade visibility through one shared helper. Redo and
 * Undo only parse the record and pass a flag that says which recorded value to apply.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity.Elements.Tables;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格单元格阴影图操作器
    /// </summary>
    public class TableCellShadeVisibilityOperater : OperaterBase {

        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            var oprParam = record as TableCellShadeVisibilityOprParam;
            if(null == oprParam)
                return;
            oprParam.Parse();

            SetTableCellShadeVisibility(false, oprParam);}

        public override void Undo(OperaterParamBase record) {
            var oprParam = record as TableCellShadeVisibilityOprParam;
            if(null == oprParam)
                return;
            oprParam.Parse();

            SetTableCellShadeVisibility(true, oprParam);
        }

        #endregion


        /// <summary>
        /// The null-conditional chain turns a missing item, a non-table element or a null result
        /// from GetSwTableCell into null, and the check below then returns without writing. An
        /// isUndo of true applies OldShadeVisibility; false applies NewShadeVisibility.
        /// </summary>
        private void SetTableCellShadeVisibility(bool isUndo, TableCellShadeVisibilityOprParam oprParam) {
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            var tableCell = (tableItem?.SwElement as SWTable)?.GetSwTableCell(oprParam.RowIndex, oprParam.ColumnIndex);
            if(null == tableCell)
                return;
            tableCell.ShadeVisibility = isUndo ? oprParam.OldShadeVisibility : oprParam.NewShadeVisibility;
        }
    }
}
