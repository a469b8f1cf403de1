/*
 * Undoes and redoes a change of a table's border by writing the recorded thickness, brush and
 * style onto the table's Theme. Both calls parse the record and look the table item up by ID. They
 * return silently on a wrong record type or a missing item. They then take the table model from
 * the item's DataContext.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity.Elements.Tables;

namespace BribeRex.HistoryCenter.Operaters.Table {
    /// <summary>
    /// 表格边框历史记录操作器
    /// </summary>
    public class TableBorderOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            TableBorderOperaterParam oprParam = record as TableBorderOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            SWTable swTable = tableItem.DataContext as SWTable;
            // The three border properties are written one by one, in the same order in both
            // directions. Redo uses the New values and Undo the Old ones, so a redo after an undo
            // puts back the recorded settings.
            swTable.Theme.BorderThickness = oprParam.NewTableBorderThiness;
            swTable.Theme.TableBorderBrush = oprParam.NewTableBorderBrush;
            swTable.Theme.BorderStyle = oprParam.NewTableBorderStyle;
        }

        public override void Undo(OperaterParamBase record) {
            TableBorderOperaterParam oprParam = record as TableBorderOperaterParam;
            if (null == oprParam) {
                return;
            }

            oprParam.Parse();
            var tableItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(oprParam.ID) as TableItem;
            if (null == tableItem) {
                return;
            }

            SWTable swTable = tableItem.DataContext as SWTable;
            swTable.Theme.BorderThickness = oprParam.OldTableBorderThiness;
            swTable.Theme.TableBorderBrush = oprParam.OldTableBorderBrush;
            swTable.Theme.BorderStyle = oprParam.OldTableBorderStyle;
        }

        #endregion
    }
}
