/*
 * Undoes and redoes applying a table theme. Each call parses the record, finds the table item by
 * ID, and returns silently on a wrong record type or a missing item. It then passes five recorded
 * values to ApplyThem: the border brush, the header background and foreground, and the backgrounds
 * for single and double rows.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity.Elements.Tables;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格主题
    /// </summary>
    public class TableThemeOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableThemeOperaterParam oprParam = record as TableThemeOperaterParam;

            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            tableItem.ApplyThem(oprParam.NewTableBorderBrush, oprParam.NewHeaderBackground,
                oprParam.NewHeaderForeground, oprParam.NewSingleRowBackground, oprParam.NewDoubleRowBackground);
        }

        public override void Undo(OperaterParamBase record) {
            TableThemeOperaterParam oprParam = record as TableThemeOperaterParam;

            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            // Undo passes the Old set in the same argument order as Redo's New set, so the two
            // calls differ only in which snapshot they apply.
            tableItem.ApplyThem(oprParam.OldTableBorderBrush, oprParam.OldHeaderBackground,
                oprParam.OldHeaderForeground, oprParam.OldSingleRowBackground, oprParam.OldDoubleRowBackground);
        }

        #endregion
    }
}
