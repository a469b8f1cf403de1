/*
 * Sets or restores the vertical alignment of content in one table cell, addressed by row and
 * column index. Undo and Redo parse the record, skip the step when the relevant Old or New
 * attribute is empty, and pass the matching alignment to a shared helper.
 */
using System;
using System.Windows;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Table
{
    /// <summary>
    /// 单元格内容垂直位置操作
    /// </summary>
    public class TableCellContentVerticalAlignOperater : OperaterBase
    {

        public override void Undo(OperaterParamBase record)
        {
            var param = record as TableCellContentVerticalAlignOprParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                SetCellContentVerticalAlign(param.ID, param.RowIndex, param.ColumnIndex,
                    param.OldVerticalAlign);
            }
        }

        public override void Redo(OperaterParamBase record)
        {
            var param = record as TableCellContentVerticalAlignOprParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                SetCellContentVerticalAlign(param.ID, param.RowIndex, param.ColumnIndex,
                    param.NewVerticalAlign);
            }
        }

        /// <summary>
        /// The helper looks up the item by ID and applies the alignment only if it is a TableItem;
        /// a missing item or any other item type is skipped by the null-conditional call.
        /// </summary>
        private void SetCellContentVerticalAlign(Guid id, int rowIndex, int columnIndex, VerticalAlignment verticalAlignment)
        {
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as TableItem;
            designerItem?.SetCellContentVerticalAlign(rowIndex, columnIndex, verticalAlignment);
        }
    }
}
