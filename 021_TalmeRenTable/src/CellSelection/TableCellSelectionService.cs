/*
 * Tracks the cells registered with it and turns mouse presses, drags, releases and row or column
 * picks into IsSelected and IsMultiSelect flags on them. AddTableCell routes each cell's mouse
 * callbacks back here. A press records the pressed cell and, when empty, an anchor cell. Entering
 * another cell while both are set selects the rectangle between the pressed and entered cells. The
 * release applies a Shift range, a Ctrl addition or a single selection. Row and column picks keep
 * separate anchors. Most changes end by passing SelectedCells to
 * CellMouseSelectionChangedCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TalmeRen.Entity.Elements.Tables;
using Element = TalmeRen.Entity.Elements;

namespace TalmeRen.Table.CellSelection
{
    /// <summary>
    /// 表格单元格选择服务
    /// </summary>
    public class TableCellSelectionService
    {
        #region members
        /// <summary>
        /// Registration order is kept, and AddTableCell refuses a cell already in the list, so each
        /// cell appears once.
        /// </summary>
        private List<TableCell> _allTableCells = new List<TableCell>();
        private SWTable _tableDataContext;
        private Table _table;
        /// <summary>
        /// Pushed to each registered cell through SetSelectMode when it changes, and given to cells
        /// added later.
        /// </summary>
        private bool _isInSelectionMode;
        /// <summary>
        /// Anchor for Shift ranges on release. The first press sets it when empty, and SingleSelect
        /// moves it. RemoveTableCell and leaving selection mode clear it. Only Item1 and Item2 are
        /// read.
        /// </summary>
        private Tuple<int, int, int, int> _firstSelectedCellIndexTuple;//rowIndex,columnIndex,rowSpan,columnSpan
        /// <summary>
        /// Cell of the latest left-button press. Drag selection in CellMouseEnterCallback and the
        /// drag check on release both measure from it.
        /// </summary>
        private Tuple<int, int, int, int> _mouseDownCellIndexTuple;//rowIndex,columnIndex,rowSpan,columnSpan
        #endregion
        #region properties
        /// <summary>
        /// 单元格鼠标选择回调
        /// </summary>
        public System.Action<List<TableCell>> CellMouseSelectionChangedCallback { get; set; }
        #endregion
        #region constructor
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="table"></param>
        public TableCellSelectionService(Table table)
        {
            _table = table;
            _tableDataContext = table.DataContext as SWTable;
        }
        #endregion

        #region methods
        /// <summary>
        /// 把单元格添加到服务中
        /// </summary>
        /// <param name="tableCell"></param>
        public void AddTableCell(TableCell tableCell)
        {
            // A cell already registered is skipped, so its callbacks are not reassigned.
            if (_allTableCells.Contains(tableCell)) return;
            _allTableCells.Add(tableCell);
            // A late-added cell takes the current mode so it matches the cells already registered.
            tableCell.SetSelectMode(_isInSelectionMode);
            tableCell.MouseLeftButtonUpCallback = CellMouseLeftButtonUpCallback;
            tableCell.MouseEnterCallback = CellMouseEnterCallback;
            tableCell.MouseLeftButtonDownCallback = CellMouseLeftButtonDownCallback;
        }

        /// <summary>
        /// 从服务里移除指定的单元格
        /// </summary>
        /// <param name="tableCell"></param>
        public void RemoveTableCell(TableCell tableCell)
        {
            if (_allTableCells.Contains(tableCell))
            {
                _allTableCells.Remove(tableCell);
                // Both positions are dropped whenever a cell leaves, since either may have come
                // from it; the next press records them again.
                _firstSelectedCellIndexTuple = null;
                _mouseDownCellIndexTuple = null;
            }
        }

        /// <summary>
        /// 是否有已经选择的单元格
        /// </summary>
        public bool HasSelectedCells
        {
            get
            {
                return _allTableCells.Any(a => a.IsSelected);
            }
        }


        /// <summary>
        /// 已经选择的单元格的数据
        /// </summary>
        public List<SWTableCell> SelectedDataItems
        {
            get
            {
                var selectedTableCellData = new List<SWTableCell>();
                _allTableCells.ForEach(a =>
                {
                    if (a.IsSelected)
                        selectedTableCellData.Add(a.DataContext as SWTableCell);
                });

                // Sorted by the data's RowNo and ColumnNo, while SelectedCells sorts by the view's
                // RowIndex and ColumnIndex.
                return selectedTableCellData.OrderBy(a => a.RowNo).ThenBy(a => a.ColumnNo).ToList();
            }
        }

        /// <summary>
        /// 已经选择的单元格
        /// </summary>
        public List<TableCell> SelectedCells
        {
            get
            {
                return _allTableCells.Where(a => a.IsSelected).OrderBy(a => a.RowIndex).ThenBy(a => a.ColumnIndex).ToList();
            }
        }

        /// <summary>
        /// 设置在选择模式里(开启或关闭表格的选择模式)
        /// </summary>
        /// <param name="isItemSelected"></param>
        public void SetInSelectionMode(bool isItemSelected)
        {
            // Returns early when the mode is unchanged, so cells are not touched again.
            if (_isInSelectionMode == isItemSelected) return;
            _isInSelectionMode = isItemSelected;
            _allTableCells.ForEach(cell =>
            {
                cell.SetSelectMode(_isInSelectionMode);
            });
            // Turning the mode off drops both positions but leaves the cells' IsSelected flags as
            // they are.
            if (!isItemSelected)
            {
                _firstSelectedCellIndexTuple = null;
                _mouseDownCellIndexTuple = null;
            }
        }

        /// <summary>
        /// 鼠标在表格的单元格里按下左键之后的操作逻辑
        /// </summary>
        /// <param name="tableCell"></param>
        public void CellMouseLeftButtonDownCallback(TableCell tableCell)
        {
            var tableCellData = tableCell.DataContext as SWTableCell;
            _mouseDownCellIndexTuple = new Tuple<int, int, int, int>(tableCellData.RowNo, tableCellData.ColumnNo,
                tableCellData.RowSpan, tableCellData.ColumnSpan);
            // Set only when empty. After that the anchor moves only through SingleSelect, which a
            // plain click reaches on release.
            if (_firstSelectedCellIndexTuple == null)//记下第一次的选择的单元格的索引
                _firstSelectedCellIndexTuple = new Tuple<int, int, int, int>(tableCellData.RowNo, tableCellData.ColumnNo,
                    tableCellData.RowSpan, tableCellData.ColumnSpan);
            var isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            // With Shift or Ctrl held the press only records positions; the release handler
            // applies the modifier.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 || isCtrlPressed)
                return;
            _allTableCells.ForEach(cell =>
            {
                // A plain press selects just this cell at once and ends any multi-selection, so a
                // drag starts from a single cell.
                cell.IsSelected = cell == tableCell;
                cell.IsMultiSelect = false;
            });
            CellMouseSelectionChangedCallback?.Invoke(SelectedCells);
        }

        /// <summary>
        /// 鼠标经过表格单元格后的操作逻辑
        /// </summary>
        /// <param name="tableCell"></param>
        public void CellMouseEnterCallback(TableCell tableCell)
        {
            // Nothing happens until a press has been recorded here.
            if (_firstSelectedCellIndexTuple == null || _mouseDownCellIndexTuple == null) return;
            // Positive deltas mean the entered cell lies above or left of the pressed cell. Each
            // branch passes the smaller row and column as the start and the larger as the end,
            // because MultiSelectByShift tests start <= index <= end. Example: press at row 2,
            // column 3 and entering row 4, column 1 give deltaRow -2 and deltaColumn 2. The call
            // is then (2, 1, 4, 3): rows 2 to 4, columns 1 to 3.
            var deltaRow = _mouseDownCellIndexTuple.Item1 - tableCell.RowIndex;
            var deltaColumn = _mouseDownCellIndexTuple.Item2 - tableCell.ColumnIndex;
            // Entering the pressed cell itself lands here with both deltas zero and selects that
            // one cell, marked as multi-select.
            if (deltaRow == 0)
            {
                if (deltaColumn > 0)
                    MultiSelectByShift(tableCell.RowIndex, tableCell.ColumnIndex, _mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2);
                else
                    MultiSelectByShift(_mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2, tableCell.RowIndex, tableCell.ColumnIndex);
            }
            else if (deltaColumn == 0)
            {
                if (deltaRow > 0)
                    MultiSelectByShift(tableCell.RowIndex, tableCell.ColumnIndex, _mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2);
                else
                    MultiSelectByShift(_mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2, tableCell.RowIndex, tableCell.ColumnIndex);
            }
            else if (deltaRow > 0 && deltaColumn > 0)
            {
                MultiSelectByShift(tableCell.RowIndex, tableCell.ColumnIndex, _mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2);
            }
            else if (deltaRow > 0 && deltaColumn < 0)
            {
                MultiSelectByShift(tableCell.RowIndex, _mouseDownCellIndexTuple.Item2, _mouseDownCellIndexTuple.Item1, tableCell.ColumnIndex);
            }
            else if (deltaRow < 0 && deltaColumn > 0)
            {
                MultiSelectByShift(_mouseDownCellIndexTuple.Item1, tableCell.ColumnIndex, tableCell.RowIndex, _mouseDownCellIndexTuple.Item2);
            }
            else
            {
                MultiSelectByShift(_mouseDownCellIndexTuple.Item1, _mouseDownCellIndexTuple.Item2, tableCell.RowIndex, tableCell.ColumnIndex);
            }
            CellMouseSelectionChangedCallback?.Invoke(SelectedCells);
        }

        /// <summary>
        /// 鼠标在表格单元格里抬起左键之后的操作逻辑
        /// </summary>
        /// <param name="tableCell"></param>
        private void CellMouseLeftButtonUpCallback(TableCell tableCell)
        {
            var isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            var isShiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // With no modifier held, a release that differs from the press in row or column
            // ends a drag, and the range set during the drag is kept as is.
            if (_firstSelectedCellIndexTuple != null && _mouseDownCellIndexTuple != null && (_mouseDownCellIndexTuple.Item1 != tableCell.RowIndex ||
               _mouseDownCellIndexTuple.Item2 != tableCell.ColumnIndex) && !isCtrlPressed && !isShiftPressed) return;
            // Shift selects the rectangle between the anchor and the released cell. Example:
            // anchor at row 1, column 1 and release at row 3, column 0 give deltaRow -2 and
            // deltaColumn 1. The second branch then selects rows 1 to 3, columns 0 to 1.
            if (isShiftPressed)
            {
                var deltaRow = _firstSelectedCellIndexTuple.Item1 - tableCell.RowIndex;
                var deltaColumn = _firstSelectedCellIndexTuple.Item2 - tableCell.ColumnIndex;
                if (deltaRow >= 0 && deltaColumn >= 0)
                    MultiSelectByShift(tableCell.RowIndex, tableCell.ColumnIndex, _firstSelectedCellIndexTuple.Item1, _firstSelectedCellIndexTuple.Item2);
                else if (deltaColumn >= 0)
                    MultiSelectByShift(_firstSelectedCellIndexTuple.Item1, tableCell.ColumnIndex, tableCell.RowIndex, _firstSelectedCellIndexTuple.Item2);
                else if (deltaRow >= 0)
                    MultiSelectByShift(tableCell.RowIndex, _firstSelectedCellIndexTuple.Item2, _firstSelectedCellIndexTuple.Item1, tableCell.ColumnIndex);
                else
                    MultiSelectByShift(_firstSelectedCellIndexTuple.Item1, _firstSelectedCellIndexTuple.Item2, tableCell.RowIndex, tableCell.ColumnIndex);
            }
            else if (isCtrlPressed)
            {
                // Ctrl adds the released cell without clearing others and never deselects here.
                // The anchor cell, if found by view position, is also marked as part of the
                // multi-selection.
                tableCell.IsSelected = true;
                tableCell.IsMultiSelect = true;
                var firstCell = _allTableCells.FirstOrDefault(a => a.RowIndex == _firstSelectedCellIndexTuple.Item1 && a.ColumnIndex == _firstSelectedCellIndexTuple.Item2);
                if (firstCell != null && !firstCell.IsMultiSelect)
                    firstCell.IsMultiSelect = true;
            }
            else
            {
                // Reached without modifiers when the release is on the pressed cell or no press
                // position is recorded.
                SingleSelect(tableCell);
            }
            CellMouseSelectionChangedCallback(SelectedCells);
        }

        /// <summary>
        /// 对表格的单个单元格进行选择
        /// </summary>
        /// <param name="tableCell"></param>
        public void SingleSelect(TableCell tableCell)
        {
            _allTableCells.ForEach(cell =>
            {
                cell.IsMultiSelect = false;
                cell.IsSelected = cell == tableCell;
            });
            // The anchor moves to this cell. The header anchors go back to -1, so the next row or
            // column pick starts a new range.
            var tableCellData = tableCell.DataContext as SWTableCell;
            _firstSelectedCellIndexTuple = new Tuple<int, int, int, int>(tableCellData.RowNo, tableCellData.ColumnNo,
                tableCellData.RowSpan, tableCellData.ColumnSpan);
            _table.ClearAllSelectionInSelectBar();
            _firstSelectedColumn = -1;
            _firstSelectedRow = -1;
        }

        /// <summary>
        /// Rewrites every registered cell, so the result replaces the previous selection rather
        /// than adding to it. A cell is selected when any grid position it covers lies in the
        /// inclusive rectangle from start to end, and cleared otherwise. A merged cell counts as
        /// soon as one covered position is inside, and the rectangle is not grown to cover it
        /// whole. Example: a cell at row 1, column 1 spanning two rows and two columns is selected
        /// by rows 2 to 3, columns 2 to 4 through position (2, 2).
        /// </summary>
        private void MultiSelectByShift(int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex)
        {
            _allTableCells.ForEach(cell =>
            {
                if (cell.RowSpan == 1 && cell.ColumnSpan == 1)
                {
                    if (cell.RowIndex >= startRowIndex && cell.ColumnIndex >= startColumnIndex && cell.RowIndex <= endRowIndex && cell.ColumnIndex <= endColumnIndex)
                    {
                        cell.IsSelected = cell.IsMultiSelect = true;
                    }
                    else
                    {
                        cell.IsSelected = cell.IsMultiSelect = false;
                    }
                }
                else
                {
                    for (int i = 0; i <= cell.RowSpan - 1; i++)
                    {
                        for (int j = 0; j <= cell.ColumnSpan - 1; j++)
                        {
                            var row = cell.RowIndex + i;
                            var column = cell.ColumnIndex + j;
                            if (row >= startRowIndex && column >= startColumnIndex && row <= endRowIndex && column <= endColumnIndex)
                            {
                                cell.IsSelected = cell.IsMultiSelect = true;
                                // Returns from the lambda for this cell only, so ForEach moves on
                                // and the clearing line below is skipped.
                                return;
                            }
                        }
                    }
                    cell.IsSelected = cell.IsMultiSelect = false;
                }
            });
        }
        /// <summary>
        /// Anchor column for Shift column picks. -1 means none, and SingleSelect restores that
        /// value.
        /// </summary>
        private int _firstSelectedColumn = -1;

        /// <summary>
        /// 选中Column
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public List<int> SelectColumn(int columnIndex)
        {
            var isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            var isShiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // Holds the clicked column plus every column of any cell whose span covers it.
            // Clicking column 2 where a cell spans columns 1 to 3 gives [2, 1, 3].
            var columnIndexList = GetAllColumnIndex(columnIndex);
            if (_firstSelectedColumn == -1)
            {
                _firstSelectedColumn = columnIndexList.Min();
            }
            // Shift clears the selection, then selects every column from the anchor to the
            // farthest clicked column, leaving the anchor in place. Example: anchor 1 and a click
            // on column 4 give columns 1 to 4.
            if (isShiftPressed && _firstSelectedColumn != -1)
            {
                var max = Math.Max(_firstSelectedColumn, columnIndexList.Max());
                var min = Math.Min(_firstSelectedColumn, columnIndexList.Min());
                for (int i = min; i <= max; i++)
                {
                    columnIndexList.Add(i);
                }
                ClearSelection();
                // Removes repeats left by the span list and the range loop.
                columnIndexList = columnIndexList.Distinct().ToList();
                foreach (var item in columnIndexList)
                {
                    SelectColumnExecute(item);
                }
            }
            else if (isCtrlPressed && _firstSelectedColumn != -1)
            {
                // Ctrl toggles only the clicked column. The test looks at cells starting in that
                // column, and All is true when there are none, so a column where no cell starts is
                // treated as selected and cleared. Clearing uses the span test, so merged cells
                // covering the column clear too.
                if (_allTableCells.Where(p => p.ColumnIndex == columnIndex).All(p => p.IsSelected))
                {
                    SelectColumnExecute(columnIndex, false);
                }
                else
                {
                    SelectColumnExecute(columnIndex);
                }
            }
            else
            {
                // A plain pick replaces the selection and moves the anchor to the lowest column of
                // the span list.
                ClearSelection();
                foreach (var item in columnIndexList)
                {
                    SelectColumnExecute(item);
                }
                _firstSelectedColumn = columnIndexList.Min();
            }
            // The row anchor becomes 0 rather than -1, so a following Shift row pick ranges from
            // row 0.
            _firstSelectedRow = 0;
            CellMouseSelectionChangedCallback(SelectedCells);
            // One entry per selected cell in row-then-column order. Column indices therefore
            // repeat for columns with several cells, and a merged cell reports its starting
            // column.
            return SelectedCells.Select(p => p.ColumnIndex).ToList();
        }

        private void SelectColumnExecute(int columnIndex, bool isSelect = true)
        {
            foreach (var item in _allTableCells)
            {
                // The test is inclusive over the span: a cell at column 1 with ColumnSpan 3 is hit
                // by columns 1, 2 and 3.
                if (columnIndex >= item.ColumnIndex && columnIndex <= item.ColumnIndex + item.ColumnSpan - 1)
                {
                    item.IsSelected = item.IsMultiSelect = isSelect;
                }
            }
        }
        /// <summary>
        /// Anchor row for Shift row picks. -1 means none, and SingleSelect restores that value.
        /// </summary>
        private int _firstSelectedRow = -1;

        /// <summary>
        /// 选中Row
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public List<int> SelectRow(int rowIndex)
        {
            var isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            var isShiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // Rows follow the same steps as SelectColumn, with spans read from RowSpan.
            var rowIndexList = GetAllRowIndex(rowIndex);
            if (_firstSelectedRow == -1)
            {
                _firstSelectedRow = rowIndexList.Min();
            }
            if (isShiftPressed && _firstSelectedRow != -1)
            {
                var max = Math.Max(_firstSelectedRow, rowIndexList.Max());
                var min = Math.Min(_firstSelectedRow, rowIndexList.Min());
                for (int i = min; i <= max; i++)
                {
                    rowIndexList.Add(i);
                }
                ClearSelection();
                rowIndexList = rowIndexList.Distinct().ToList();
                foreach (var item in rowIndexList)
                {
                    SelectRowExecute(item);
                }
            }
            else if (isCtrlPressed && _firstSelectedRow != -1)
            {
                // Same toggle as for columns: a row where no cell starts counts as fully selected
                // and is cleared.
                if (_allTableCells.Where(p => p.RowIndex == rowIndex).All(p => p.IsSelected))
                {
                    SelectRowExecute(rowIndex, false);
                }
                else
                {
                    SelectRowExecute(rowIndex);
                }
            }
            else
            {
                ClearSelection();
                foreach (var item in rowIndexList)
                {
                    SelectRowExecute(item);
                }
                _firstSelectedRow = rowIndexList.Min();
            }
            // Mirrors the column case: the column anchor becomes 0, so the next Shift column pick
            // ranges from column 0.
            _firstSelectedColumn = 0;
            CellMouseSelectionChangedCallback(SelectedCells);
            // Row indices repeat once per selected cell in the row.
            return SelectedCells.Select(p => p.RowIndex).ToList();
        }

        private void SelectRowExecute(int rowIndex, bool isSelect = true)
        {
            foreach (var item in _allTableCells)
            {
                if (rowIndex >= item.RowIndex && rowIndex <= item.RowIndex + item.RowSpan - 1)
                {
                    item.IsSelected = item.IsMultiSelect = isSelect;
                }
            }
        }

        /// <summary>
        /// Clears both flags on every registered cell without invoking the callback; callers invoke
        /// it afterwards.
        /// </summary>
        private void ClearSelection()
        {
            _allTableCells.ForEach(p =>
            {
                p.IsSelected = p.IsMultiSelect = false;
            });
        }

        /// <summary>
        /// Makes one pass over the cells. A cell that covers the clicked row adds all its rows, but
        /// cells covering only those added rows are not followed. Example: clicking row 3 where a
        /// cell spans rows 2 to 4 gives [3, 2, 4].
        /// </summary>
        private List<int> GetAllRowIndex(int rowIndex)
        {
            var rowIndexList = new List<int>();
            rowIndexList.Add(rowIndex);
            foreach (var item in _allTableCells)
            {
                if (item.RowIndex <= rowIndex && rowIndex <= item.RowIndex + item.RowSpan - 1)
                {
                    for (int i = 0; i < item.RowSpan; i++)
                    {
                        if (!rowIndexList.Contains(item.RowIndex + i))
                        {
                            rowIndexList.Add(item.RowIndex + i);
                        }
                    }
                }
            }
            return rowIndexList;
        }

        /// <summary>
        /// Uses the same single pass as GetAllRowIndex, over column spans.
        /// </summary>
        private List<int> GetAllColumnIndex(int columnIndex)
        {
            var columnIndexList = new List<int>();
            columnIndexList.Add(columnIndex);

            foreach (var item in _allTableCells)
            {
                if (item.ColumnIndex <= columnIndex && columnIndex <= item.ColumnIndex + item.ColumnSpan - 1)
                {
                    for (int i = 0; i < item.ColumnSpan; i++)
                    {
                        if (!columnIndexList.Contains(item.ColumnIndex + i))
                        {
                            columnIndexList.Add(item.ColumnIndex + i);
                        }
                    }
                }
            }

            return columnIndexList;
        }

        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll()
        {
            // Sets both flags on every cell but leaves the anchors unchanged and does not invoke
            // CellMouseSelectionChangedCallback.
            _allTableCells.ForEach(p =>
            {
                p.IsSelected = p.IsMultiSelect = true;
            });
        }
        #endregion
    }
}
