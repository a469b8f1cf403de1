/*
 * Replays or reverses a drag of a table border that resizes a row or column. Redo applies
 * ChangeValue to the row or column chosen by IsDragRow and LeftColumnOrTopRowIndex, and Undo
 * applies the negated value, so the record holds a change amount rather than absolute sizes. Both
 * methods act only when OldAttribute is non-empty and show any exception in an error message box.
 */
using System;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Table
{
    public class TableCellDragBorderResizeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var param = record as TableCellDragBorderResizeOperaterParam;
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
                    item?.SetRowColumnSize(param.IsDragRow, param.LeftColumnOrTopRowIndex, param.ChangeValue);
                }
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.Message, excp);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var param = record as TableCellDragBorderResizeOperaterParam;
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
                    // Negating the amount reverses the drag: a drag that added 12 to the left
                    // column or top row is undone by passing -12.
                    item?.SetRowColumnSize(param.IsDragRow, param.LeftColumnOrTopRowIndex, -param.ChangeValue);
                }
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.Message, excp);
            }
        }
    }
}
