/*
 * Keeps a WPF Grid-based table's row heights and star column widths in step with border drags,
 * whole-table resizing and changes in cell content height. Each change to a row or column is
 * mirrored in the SwTable size and position fields (DblWidth, DblHeight, DblX, DblY). Row changes
 * also update the Recorder's per-row RowSizeRecord, where ManualSettingHeight holds the user-set
 * height and MaxDocumentHeight with MaxDocumentHeightColumn hold the tallest content and the
 * column it is in. Drag handlers clamp to COLUMN_MINWIDTH_D, RowMinHeight and content height,
 * return the change actually applied, and then record the definitions. Content handlers set a row
 * to the largest of its content, minimum and manual height.
 */
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Table.SizeService
{
    /// <summary>
    /// Holds no sizes of its own: every size lives in the grid definitions, in SwTable and in the
    /// Recorder's row records, and each method reads them back from there.
    /// </summary>
    public class TableSizeManager
    {
        /// <summary>
        /// The table whose tableGrid, SwTable and Recorder every method reads and writes; it is set
        /// once in the constructor.
        /// </summary>
        private Table _table;
        public TableSizeManager(Table table)
        {
            this._table = table;
        }

        /// <summary>
        /// Smallest pixel width a column may be dragged or scaled to. It is compared with
        /// ActualWidth and then turned into star units through the column's pixels-per-star ratio.
        /// </summary>
        private const double COLUMN_MINWIDTH_D = 40;
        /// <summary>
        /// 行边框拖动，行改变
        /// </summary>
        public double RowReSized(int rowIndex, double heightChange)
        {
            // rowIndex -1 stands for the table's top edge, which moves the table's Y as well as
            // the first row; any other index is the bottom border of that row. The returned value
            // is the change left after clamping.
            double result;
            if (rowIndex == -1)
            {
                //第一行上边框拖动
                result = this.SizeByTopBorder(heightChange);
            }
            else
            {
                result = this.SizeByRowBorder(rowIndex, heightChange);
            }
            // The snapshot is taken after every drag, even when clamping cut the change to zero.
            _table.Recorder.RecordTableDefinitions();
            return result;
        }
        /// <summary>
        /// heightChange is the vertical movement of the top border, so a negative value drags it up
        /// and grows row 0. The table's height and Y change by the same amount, so its bottom edge
        /// stays put.
        /// </summary>
        private double SizeByTopBorder(double heightChange)
        {
            if (heightChange < 0)
            {
                this._table.tableGrid.RowDefinitions[0].Height = new GridLength(this._table.tableGrid.RowDefinitions[0].Height.Value - heightChange);
                _table.SwTable.DblHeight -= heightChange;
                _table.SwTable.DblY += heightChange;
                // Storing the dragged height as ManualSettingHeight makes it the floor that
                // content-driven resizing keeps to later.
                _table.Recorder.GetRecord(0).ManualSettingHeight = _table.tableGrid.RowDefinitions[0].Height.Value;
                return heightChange;
            }
            // Shrinking is limited first by the tallest content in the row and then by
            // RowMinHeight. Example: row 60, RowMinHeight 20, no content record, drag 50 down: 20
            // > 10, so the row becomes 20 and 40 is returned.
            double rowHeight = this._table.tableGrid.RowDefinitions[0].Height.Value;
            RowSizeRecord row = this._table.Recorder.GetRecord(0);
            // The content check runs before the minimum check. Example: row 60, MaxDocumentHeight
            // 45, drag 30: 45 > 30, so moveHeight is 15 and the row stops at 45.
            if (row.MaxDocumentHeight > 0 && row.MaxDocumentHeight > rowHeight - heightChange) //如果有文字超出了行，行高要相应变大
            {
                double moveHeight = rowHeight - row.MaxDocumentHeight;
                // Only a positive moveHeight shifts SwTable; the row is set to MaxDocumentHeight
                // in either case and moveHeight is returned as it is.
                if (moveHeight > 0)
                {
                    _table.SwTable.DblHeight -= moveHeight;
                    _table.SwTable.DblY += moveHeight;
                }
                this._table.tableGrid.RowDefinitions[0].Height = new GridLength(row.MaxDocumentHeight);
                row.ManualSettingHeight = row.MaxDocumentHeight;
                return moveHeight;
            }
            if (this._table.RowMinHeight > rowHeight - heightChange)
            {
                this._table.tableGrid.RowDefinitions[0].Height = new GridLength(this._table.RowMinHeight);
                _table.SwTable.DblHeight -= (rowHeight - this._table.RowMinHeight);
                _table.SwTable.DblY += (rowHeight - this._table.RowMinHeight);
                _table.Recorder.GetRecord(0).ManualSettingHeight = _table.tableGrid.RowDefinitions[0].Height.Value;
                return rowHeight - this._table.RowMinHeight;
            }
            // Unclamped case: the whole drag is applied and kept as the manual height.
            this._table.tableGrid.RowDefinitions[0].Height = new GridLength(rowHeight - heightChange);
            _table.SwTable.DblHeight -= heightChange;
            _table.SwTable.DblY += heightChange;
            _table.Recorder.GetRecord(0).ManualSettingHeight = _table.tableGrid.RowDefinitions[0].Height.Value;
            return heightChange;
        }
        /// <summary>
        /// heightChange is the movement of the row's bottom border, so a positive value grows the
        /// row. Only DblHeight changes because the table's top does not move, and the return value
        /// keeps the sign of the applied change.
        /// </summary>
        private double SizeByRowBorder(int rowIndex, double heightChange)
        {
            if (heightChange > 0)
            {
                this._table.tableGrid.RowDefinitions[rowIndex].Height = new GridLength(this._table.tableGrid.RowDefinitions[rowIndex].Height.Value + heightChange);
                _table.SwTable.DblHeight += heightChange;
                _table.Recorder.GetRecord(rowIndex).ManualSettingHeight = _table.tableGrid.RowDefinitions[rowIndex].Height.Value;
                return heightChange;
            }
            double rowHeight = this._table.tableGrid.RowDefinitions[rowIndex].Height.Value;
            RowSizeRecord row = this._table.Recorder.GetRecord(rowIndex);
            // The content limit applies only while the requested height stays above RowMinHeight.
            // Example: row 60, MaxDocumentHeight 50, drag -20, minimum 20: 50 > 40 and 40 > 20, so
            // the row stops at 50 and -10 is returned. If the row is already at or below its
            // content height, nothing changes and 0 is returned.
            if (row.MaxDocumentHeight > 0 && row.MaxDocumentHeight > rowHeight + heightChange && rowHeight + heightChange > _table.RowMinHeight)
            {
                // 但是不能比最大字体的行的下边框区域还要小（如果都小于超出了部分，保持不变，如果达到了超出部分，就等于其超出部分的高度）
                double moveHeight = rowHeight - row.MaxDocumentHeight;
                if (moveHeight > 0)
                {
                    this._table.tableGrid.RowDefinitions[rowIndex].Height = new GridLength(row.MaxDocumentHeight);
                    _table.Recorder.GetRecord(rowIndex).ManualSettingHeight = row.MaxDocumentHeight;
                    _table.SwTable.DblHeight -= moveHeight;
                    return -moveHeight;
                }
                return 0;
            }
            // Reached when the requested height falls below RowMinHeight. The row is clamped to
            // the minimum and the negative shrink is returned. Example: row 60, drag -50, minimum
            // 20 gives a row of 20 and a result of -40.
            if (this._table.RowMinHeight > rowHeight + heightChange)
            {
                this._table.tableGrid.RowDefinitions[rowIndex].Height = new GridLength(this._table.RowMinHeight);
                _table.SwTable.DblHeight -= (rowHeight - this._table.RowMinHeight);
                _table.Recorder.GetRecord(rowIndex).ManualSettingHeight = _table.tableGrid.RowDefinitions[rowIndex].Height.Value;
                return this._table.RowMinHeight - rowHeight;
            }
            this._table.tableGrid.RowDefinitions[rowIndex].Height = new GridLength(rowHeight + heightChange);
            _table.SwTable.DblHeight += heightChange;
            this._table.Recorder.GetRecord(rowIndex).ManualSettingHeight = _table.tableGrid.RowDefinitions[rowIndex].Height.Value;
            return heightChange;
        }
        /// <summary>
        /// 列边框拖动，列宽改变
        /// </summary>
        public double ColumnReSized(int columndIndex, double widthChange)
        {
            // columndIndex -1 is the table's left edge, the last index is its right edge, and any
            // other value is the border between that column and the next. Only the two outer edges
            // change the table width; an inner border moves width between neighbours.
            double result;
            if (columndIndex == -1)
            {
                //边框拖动了第一列
                result = this.SizeByLeftBorder(widthChange);
            }
            else if (columndIndex == this._table.tableGrid.ColumnDefinitions.Count - 1)
            {

                //边框拖动了最后一列
                result = this.SizeByRightBorder(widthChange);
            }
            else
            {
                result = this.SizeByColumnBorder(columndIndex, widthChange);
            }
            _table.Recorder.RecordTableDefinitions();
            return result;
        }
        /// <summary>
        /// Columns are star-sized, so percent is column 0's pixels per star unit and turns pixel
        /// changes into star changes. widthChange is the left edge's movement: a negative value
        /// moves it left and widens the column, and s is the pixel width added.
        /// </summary>
        private double SizeByLeftBorder(double widthChange)
        {
            double colMinWidth = COLUMN_MINWIDTH_D;
            double percent = this._table.tableGrid.ColumnDefinitions[0].ActualWidth / this._table.tableGrid.ColumnDefinitions[0].Width.Value;
            double s = 0;
            double widthChange2 = widthChange;
            if (widthChange < 0)
            {
                s = -widthChange;
            }
            else if (this._table.tableGrid.ColumnDefinitions[0].ActualWidth - widthChange < colMinWidth)
            {
                // Shrinking past COLUMN_MINWIDTH_D is cut so the column ends at exactly that
                // width. Example: ActualWidth 100 and a drag of 80 to the right leave 20 < 40, so
                // s is -60 and the edge moves only 60.
                s = colMinWidth - this._table.tableGrid.ColumnDefinitions[0].ActualWidth;
                widthChange2 = this._table.tableGrid.ColumnDefinitions[0].ActualWidth - colMinWidth;
            }
            else
            {
                s = -widthChange;
            }
            // Adding s / percent stars while DblWidth grows by s keeps the pixels-per-star ratio
            // unchanged, so the other columns keep their pixel widths. Example: ActualWidth 200 at
            // 2* gives percent 100, and s = 50 adds 0.5*.
            double widthChange3 = s / percent;
            this._table.tableGrid.ColumnDefinitions[0].Width = new GridLength(this._table.tableGrid.ColumnDefinitions[0].Width.Value + widthChange3, GridUnitType.Star);
            this._table.SwTable.DblWidth += s;
            // X moves opposite to the width so the right edge stays in place.
            this._table.SwTable.DblX -= s;
            return widthChange2;
        }
        /// <summary>
        /// A positive widthChange widens the last column. X is untouched because the left edge does
        /// not move, and the clamp keeps the column at least COLUMN_MINWIDTH_D wide.
        /// </summary>
        private double SizeByRightBorder(double widthChange)
        {
            double colMinWidth = COLUMN_MINWIDTH_D;
            int columnIndex = this._table.tableGrid.ColumnDefinitions.Count - 1;
            double percent = this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth / this._table.tableGrid.ColumnDefinitions[columnIndex].Width.Value;
            double widthChange2 = widthChange;
            if (this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth + widthChange < colMinWidth)
            {
                widthChange2 = colMinWidth - this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth;
            }
            double widthChange3 = widthChange2 / percent;
            this._table.tableGrid.ColumnDefinitions[columnIndex].Width = new GridLength(this._table.tableGrid.ColumnDefinitions[columnIndex].Width.Value + widthChange3, GridUnitType.Star);
            this._table.SwTable.DblWidth += widthChange2;
            return widthChange2;
        }
        /// <summary>
        /// The star amount added to this column is taken from the next one, so the star total and
        /// the table width stay the same. One percent serves both columns because star columns in
        /// one grid share a pixels-per-star ratio.
        /// </summary>
        private double SizeByColumnBorder(int columnIndex, double widthChange)
        {
            double colMinWidth = COLUMN_MINWIDTH_D;
            double percent = this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth / this._table.tableGrid.ColumnDefinitions[columnIndex].Width.Value;
            double widthChange2 = widthChange;
            // Only one neighbour is clamped: the left column's limit is checked first, and the
            // right column's only when the left one passes. Example: next column 70 px and a drag
            // of +50 leave it 20 < 40, so the change is cut to 30.
            if (this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth + widthChange < colMinWidth)
            {
                widthChange2 = colMinWidth - this._table.tableGrid.ColumnDefinitions[columnIndex].ActualWidth;
            }
            else if (this._table.tableGrid.ColumnDefinitions[columnIndex + 1].ActualWidth - widthChange < colMinWidth)
            {
                widthChange2 = this._table.tableGrid.ColumnDefinitions[columnIndex + 1].ActualWidth - colMinWidth;
            }
            double widthChange3 = widthChange2 / percent;
            this._table.tableGrid.ColumnDefinitions[columnIndex].Width = new GridLength(this._table.tableGrid.ColumnDefinitions[columnIndex].Width.Value + widthChange3, GridUnitType.Star);
            this._table.tableGrid.ColumnDefinitions[columnIndex + 1].Width = new GridLength(this._table.tableGrid.ColumnDefinitions[columnIndex + 1].Width.Value - widthChange3, GridUnitType.Star);
            return widthChange2;
        }
        /// <summary>
        /// 表格大小改变
        /// </summary>
        public Tuple<double, double> TableSizeChange(Size newSize)
        {
            // A difference under 0.1 pixel in both directions counts as no change and returns (0,
            // 0) without raising the start and completed notifications.
            if (Math.Abs(newSize.Width - _table.tableGrid.ActualWidth) < 0.1 && Math.Abs(newSize.Height - _table.tableGrid.ActualHeight) < 0.1)
            {
                return new Tuple<double, double>(0, 0);
            }
            // The start and completed notifications bracket all the column, row and record changes
            // below.
            _table.OnDragTableSizeStart();
            double oldWidth = this._table.tableGrid.ActualWidth;
            double newWidth = newSize.Width;
            // percent is the new-to-old width ratio. startPercent is the pixels-per-star ratio
            // taken before any column changes, and it stays fixed while the loop rewrites the
            // widths.
            double percent = newWidth / oldWidth;
            double widthChange = newSize.Width - oldWidth;

            double startPercent = this._table.tableGrid.ColumnDefinitions[0].ActualWidth / this._table.tableGrid.ColumnDefinitions[0].Width.Value;
            // Shrinking scales each column's stars but lifts any column that would fall below
            // COLUMN_MINWIDTH_D, so the table can end up wider than asked. Example: three 1*
            // columns of 100 px and a new width of 90 give percent 0.3 and 30 px each; each is
            // lifted to 0.4* and loses 60, so the change is -180, not -210.
            if (newWidth < oldWidth)
            {
                double widthChange2 = 0;
                foreach (var col in this._table.tableGrid.ColumnDefinitions)
                {
                    double dw = col.Width.Value * percent;
                    if (dw * startPercent < COLUMN_MINWIDTH_D)
                    {
                        dw = COLUMN_MINWIDTH_D / startPercent;
                    }
                    widthChange2 += (dw - col.Width.Value) * startPercent;
                    col.Width = new GridLength(dw, GridUnitType.Star);
                }
                widthChange = widthChange2;
                this._table.SwTable.DblWidth += widthChange2;
            }
            else
            {
                // Growing leaves the star values alone, so every column scales in proportion to
                // the new width and the requested change is returned unchanged.
                this._table.SwTable.DblWidth = newWidth;
            }
            double oldHeight = this._table.tableGrid.ActualHeight;
            double newHeight = newSize.Height;
            // This starting value is replaced by the summed row changes whenever the heights
            // differ, so the returned height change is new minus old. It survives only when the
            // heights are exactly equal, where it is 0.
            double heightChange = oldHeight - newHeight;
            double heightChange2 = 0;

            // Growing scales every row by the same ratio and stores each result as that row's
            // manual height.
            if (newHeight > oldHeight)
            {
                for (int i = 0; i < this._table.tableGrid.RowDefinitions.Count; i++)
                {
                    RowDefinition row = this._table.tableGrid.RowDefinitions[i];
                    double dw = row.ActualHeight / oldHeight * newHeight;
                    heightChange2 += dw - row.ActualHeight;
                    row.Height = new GridLength(dw);
                    this._table.Recorder.GetRecord(i).ManualSettingHeight = dw;
                }
                this._table.SwTable.DblHeight += heightChange2;
                heightChange = heightChange2;
            }
            else if (newHeight < oldHeight)
            {
                // Shrinking skips rows already at or below RowMinHeight and clamps the rest to the
                // minimum and then to their content height, so the table may end up taller than
                // asked. Example: rows of 100 and 100, new height 100, minimum 20, row 0 content
                // 70, row 1 content under 50: row 0 becomes 70 and row 1 becomes 50, a change of
                // -80.
                for (int i = 0; i < this._table.tableGrid.RowDefinitions.Count; i++)
                {
                    RowDefinition row = this._table.tableGrid.RowDefinitions[i];
                    if (row.ActualHeight <= this._table.RowMinHeight)
                    {
                        continue;
                    }
                    double dw = row.ActualHeight / oldHeight * newHeight;
                    if (dw < this._table.RowMinHeight)
                    {
                        dw = this._table.RowMinHeight;
                    }
                    RowSizeRecord rowRecord = this._table.Recorder.GetRecord(i);
                    if (dw <= rowRecord.MaxDocumentHeight)
                    {
                        dw = rowRecord.MaxDocumentHeight;
                    }
                    heightChange2 += dw - row.ActualHeight;
                    row.Height = new GridLength(dw);
                    rowRecord.ManualSettingHeight = dw;
                }
                this._table.SwTable.DblHeight += heightChange2;
                heightChange = heightChange2;
            }
            this._table.Recorder.RecordTableDefinitions();
            _table.OnDragTableSizeCompeleted();
            return new Tuple<double, double>(widthChange, heightChange);
        }
        /// <summary>
        /// Only the last row spanned by the cell is resized, and heightChange is added to that
        /// row's actual height. The record's maximum is replaced when the new height is larger, or
        /// when the same column already holds it, which lets that column lower the maximum. The row
        /// then takes the larger of that maximum and the manual height.
        /// </summary>
        public void HandleDocumentHeightChanged(int rowIndex, int rowSpan, int columnIndex, double heightChange)
        {
            int lastRowIndex = rowIndex + rowSpan - 1;
            double oldHeight = this._table.tableGrid.RowDefinitions[lastRowIndex].ActualHeight;
            double newHeight = oldHeight + heightChange;
            if (newHeight < _table.RowMinHeight)
            {
                newHeight = _table.RowMinHeight;
            }
            RowSizeRecord rowRecord = this._table.Recorder.GetRecord(lastRowIndex);
            if (newHeight > rowRecord.MaxDocumentHeight || rowRecord.MaxDocumentHeightColumn == columnIndex)
            {
                rowRecord.MaxDocumentHeight = newHeight;
                rowRecord.MaxDocumentHeightColumn = columnIndex;
            }
            // Both branches add the new height minus the old actual height to DblHeight; the first
            // writes it as a subtraction.
            if (rowRecord.MaxDocumentHeight < rowRecord.ManualSettingHeight)
            {
                this._table.tableGrid.RowDefinitions[lastRowIndex].Height = new GridLength(rowRecord.ManualSettingHeight);//行高不能小于自己设定的行高
                double addHeight = oldHeight - rowRecord.ManualSettingHeight;
                this._table.SwTable.DblHeight -= addHeight;
            }
            else
            {
                this._table.tableGrid.RowDefinitions[lastRowIndex].Height = new GridLength(rowRecord.MaxDocumentHeight);
                double addHeight = rowRecord.MaxDocumentHeight - oldHeight;
                this._table.SwTable.DblHeight += addHeight;
            }
        }

        /// <summary>
        /// Returns whether the row height changed. It works on the last row the cell spans and on
        /// the share of the cell's content left for that row, so content 150 over rows of 40, 50
        /// and a last row counts as 60.
        /// </summary>
        public bool HandleDocumentHeightChanged1(TableCell tableCell, double changeValue)
        {
            if (changeValue == 0)
            {
                return false;
            }
            bool increase = changeValue > 0;
            int lastRowIndex = tableCell.RowIndex + tableCell.RowSpan - 1;
            double myLastHeight = this.GetMergedCellLastRowHeight(tableCell);
            RowSizeRecord rowRecord = this._table.Recorder.GetRecord(lastRowIndex);
            // If this cell holds the row's maximum, growing just raises the maximum, while
            // shrinking needs a full rescan of the row because another cell may now be tallest.
            // Any other cell takes over the maximum only by growing to at least its current value.
            if (tableCell.ColumnIndex == rowRecord.MaxDocumentHeightColumn)
            {
                //我是该行的最大书写高度
                if (increase)
                {
                    rowRecord.MaxDocumentHeight = myLastHeight;
                }
                else
                {
                    this.SetRowMaxContentHeightData(lastRowIndex);
                    return true;
                }
            }
            else
            {
                //我不是该行的最大书写高度
                if (increase && myLastHeight >= rowRecord.MaxDocumentHeight)
                {
                    rowRecord.MaxDocumentHeight = myLastHeight;
                    rowRecord.MaxDocumentHeightColumn = tableCell.ColumnIndex;
                }
                else
                {
                    // A cell that is not the maximum and shrinks or stays below it cannot change
                    // the row height.
                    return false;
                }
            }
            return CheckToSetRowHeight(lastRowIndex);
        }
        /// <summary>
        /// DblHeight is updated from the old ActualHeight before Height is written, so the table's
        /// size changes by the same difference as the row.
        /// </summary>
        private bool CheckToSetRowHeight(int rowIndex)
        {
            RowSizeRecord rowRecord = this._table.Recorder.GetRecord(rowIndex);
            double newHeight = VarifyNewHeight(rowRecord.MaxDocumentHeight, rowRecord.ManualSettingHeight);
            // The comparison is exact, so any difference rewrites the row and returns true.
            if (this._table.tableGrid.RowDefinitions[rowIndex].ActualHeight != newHeight)
            {
                this._table.SwTable.DblHeight += newHeight - this._table.tableGrid.RowDefinitions[rowIndex].ActualHeight;
                this._table.tableGrid.RowDefinitions[rowIndex].Height = new GridLength(newHeight);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the largest of height, RowMinHeight and manualSetHeight. Example: content 10,
        /// minimum 20 and manual 35 give 35.
        /// </summary>
        private double VarifyNewHeight(double height, double manualSetHeight)
        {
            if (height < _table.RowMinHeight)
            {
                height = _table.RowMinHeight;
            }
            if (height < manualSetHeight)
            {
                height = manualSetHeight;
            }
            return height;
        }

        /// <summary>
        /// Subtracts the heights of every spanned row except the last from the cell's content
        /// height. With RowSpan 1 the loop does not run and ContentHeight comes back unchanged. The
        /// result is zero or negative when earlier rows already hold all the content.
        /// </summary>
        private double GetMergedCellLastRowHeight(TableCell tableCell)
        {
            int lastRowIndex = tableCell.RowIndex + tableCell.RowSpan - 1;
            double containtHeight = tableCell.ContentHeight;
            for (int i = tableCell.RowIndex; i < lastRowIndex; i++)
            {
                containtHeight -= this._table.tableGrid.RowDefinitions[i].ActualHeight;
            }
            return containtHeight;
        }

        /// <summary>
        /// Rebuilds the row's maximum from scratch: single-row cells in the row first, then merged
        /// cells ending in it, measured by their last-row share. Because the comparisons use &gt;=,
        /// a later cell wins a tie and merged cells beat single-row ones. With no matching cells
        /// the maximum becomes 0 and the column -1, leaving the row at its minimum or manual
        /// height.
        /// </summary>
        public bool SetRowMaxContentHeightData(int rowIndex)
        {
            List<TableCell> cellList = this._table.tableGrid.Children.OfType<TableCell>().ToList();

            RowSizeRecord rowRecord = this._table.Recorder.GetRecord(rowIndex);

            int columnIndex = -1;
            double newMaxHeight = 0;
            foreach (var cell in cellList.Where(a => a.RowSpan == 1 && a.RowIndex == rowIndex))
            {
                if (cell.ContentHeight >= newMaxHeight)
                {
                    newMaxHeight = cell.ContentHeight;
                    columnIndex = cell.ColumnIndex;
                }
            }

            foreach (var cell in cellList.Where(a => a.RowSpan > 1 && a.RowIndex + a.RowSpan - 1 == rowIndex))
            {
                double lastHeight = this.GetMergedCellLastRowHeight(cell);
                if (lastHeight >= newMaxHeight)
                {
                    columnIndex = cell.ColumnIndex;
                    newMaxHeight = lastHeight;
                }
            }

            // The record is written before CheckToSetRowHeight because that method reads the
            // maximum back from the same record.
            rowRecord.MaxDocumentHeight = newMaxHeight;
            rowRecord.MaxDocumentHeightColumn = columnIndex;
            return this.CheckToSetRowHeight(rowIndex);
        }
    }
}
