/*
 * Moves the selected rows or columns of a table by drag and drop. A start method captures the
 * mouse on the table, stores the selection, shows a drag adorner and subscribes preview mouse
 * handlers. Each move updates the adorner and recomputes a target gap; a mouse-up, or a move with
 * the button released, ends the drag. Ending removes the adorner, detaches every drag handler,
 * releases capture and hides the indicator line. It then reports the target unless the target is
 * -1 or falls within or just after the selection. The row and column paths mirror each other and
 * share ReSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TalmeRen.Table.Adorners;
using TalmeRen.Table.Adorners.Drop;

namespace TalmeRen.Table.Drop
{
    public class DropTableHandler
    {
        private Table table;

        internal DropTableAdornerManager AdornerManager;

        public Action<int, List<int>> DropRowCompleteCallback { get; set; }

        public Action<int, List<int>> DropColumnCompleteCallback { get; set; }

        /// <summary>
        /// These are gap indices from 0 to the row or column count, where gap i lies before row or
        /// column i; -1 means no valid target. ReSet does not clear them.
        /// </summary>
        private int targetRowIndex = -1;
        private int targetColumnIndex = -1;

        private List<int> selectedRowList = new List<int>();
        private List<int> selectedColumnList = new List<int>();

        public DropTableHandler(Table table)
        {
            this.table = table;
            AdornerManager = new DropTableAdornerManager(table);
        }

        /// <summary>
        /// 拖拽行
        /// </summary>
        #region

        /// <summary>
        /// 开始行拖拽事件
        /// </summary>
        /// <param name="selecteRowList"></param>
        /// <param name="e"></param>
        public void DropRowStarted(List<int> selecteRowList, MouseEventArgs e)
        {
            // Capturing on the table keeps move and up events coming to it even when the pointer
            // leaves its bounds.
            table.CaptureMouse();

            selectedRowList = selecteRowList;

            AdornerManager.AddDropRowAdorner(selecteRowList);

            var postion = e.GetPosition(table);

            AdornerManager.UpdateAdorner(postion);

            ComputTargetRow(postion.Y);

            // These handlers stay attached until ReSet runs at the end of the drag.
            table.PreviewMouseMove += TableRow_PreviewMouseMove;

            table.PreviewMouseUp += TableRow_PreviewMouseUp;
        }

        private void TableRow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point postion = e.GetPosition(table);

                AdornerManager.UpdateAdorner(postion);
                ComputTargetRow(postion.Y);
            }
            else
            {
                // A move seen with the button already released ends the drag the same way a
                // mouse-up would.
                TableRow_PreviewMouseUp(null, null);
            }
        }

        private void TableRow_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            AdornerManager.RemoveAdorner();
            ReSet();

            table.ReleaseMouseCapture();

            //移动动作结束，
            table.ShowRowLine(false, 0);

            if (targetRowIndex != -1)
            {
                // Dropping into the selection's own span changes nothing. For selected rows {2,
                // 3}, targets 2, 3 and 4 are ignored, while 0, 1 or 5 raise the callback.
                if (targetRowIndex < selectedRowList.Min() || targetRowIndex > selectedRowList.Max() +1)
                {
                    DropRowCompleteCallback?.Invoke(targetRowIndex, selectedRowList);
                }
            }
        }

        /// <summary>
        /// 计算目标位置
        /// </summary>
        /// <param name="mousePositionY"></param>
        /// <returns></returns>
        private void ComputTargetRow(double mousePositionY)
        {
            if(selectedRowList == null || selectedRowList.Count ==0)
            {
                return;
            }

            // Maps the pointer to the nearest gap by splitting at row midpoints, so gap i runs
            // from the middle of row i-1 to the middle of row i. With rows 40, 60 and 40 high, Y
            // below 20 gives 0, [20, 70) gives 1, [70, 120) gives 2, and Y past DblHeight minus 20
            // gives 3. The top test uses Height.Value and the bottom test uses DblHeight, while
            // the loop uses ActualHeight.
            if (mousePositionY < table.tableGrid.RowDefinitions[0].Height.Value / 2)
            {
                targetRowIndex = 0;
            }
            else if (mousePositionY > table.SwTable.DblHeight - table.tableGrid.RowDefinitions[table.tableGrid.RowDefinitions.Count-1].Height.Value / 2)
            {
                targetRowIndex = table.tableGrid.RowDefinitions.Count;
            }
            else
            {
                double tempHalfHeight = table.tableGrid.RowDefinitions[0].ActualHeight / 2;

                for (var i = 1; i < table.tableGrid.RowDefinitions.Count; i++)
                {
                    var hLastHeight = table.tableGrid.RowDefinitions[i - 1].ActualHeight;
                    var hCurrentHeight = table.tableGrid.RowDefinitions[i].ActualHeight;

                    double tempBegin = tempHalfHeight;
                    double tempEnd = tempHalfHeight + hLastHeight / 2 + hCurrentHeight / 2;

                    // If no interval matches, targetRowIndex keeps its previous value.
                    if (mousePositionY >= tempBegin && mousePositionY < tempEnd)
                    {
                        targetRowIndex = i;

                        break;
                    }

                    tempHalfHeight = tempEnd;
                }
            }

            // A gap cut by a vertical merge is rejected and clears the target, so no line is shown
            // and mouse-up drops nothing.
            if (!isValidRow(targetRowIndex))
            {
                targetRowIndex = -1;

                return;
            }
            
            //在目标行展示指示线，
            table.ShowRowLine(false, targetRowIndex - 1);
            table.ShowRowLine(true, targetRowIndex - 1);
        }

        private bool isValidRow(int index)
        {
            // The two outer gaps are always allowed. An inner gap is refused when the row above
            // has fewer cells with RowSpan under 2 than there are columns, and the row below also
            // has fewer cells than columns. For example, with 3 columns, a cell in row 1 spanning
            // 2 rows leaves row 1 with 2 unspanned cells; if row 2 then holds only 2 cells, gap 2
            // is refused.
            var swTable = table.DataContext as TalmeRen.Entity.Elements.Tables.SWTable;

            if (index == 0 || index == table.tableGrid.RowDefinitions.Count)
            {
                return true;
            }

            //判断有没有行合并
            if (swTable.Cells.Count(cell => cell.RowNo == index - 1 && cell.RowSpan < 2) < table.tableGrid.ColumnDefinitions.Count && swTable.Cells.Count(cell => cell.RowNo == index) < table.tableGrid.ColumnDefinitions.Count)
            {
                return false;
            }
            
            return true;
        }

        #endregion

        /// <summary>
        /// 拖拽列
        /// </summary>
        #region

        /// <summary>
        /// 开始拖拽列
        /// </summary>
        /// <param name="selecteColumnList"></param>
        /// <param name="e"></param>
        public void DropColumnStarted(List<int> selecteColumnList, MouseEventArgs e)
        {
            table.CaptureMouse();

            selectedColumnList = selecteColumnList;

            AdornerManager.AddDropColumnAdorner(selecteColumnList);

            var postion = e.GetPosition(table);

            AdornerManager.UpdateAdorner(postion);

            ComputTargetColumn(postion.X);

            table.PreviewMouseMove += Table_PreviewMouseMoveColumn;

            table.PreviewMouseUp += Table_PreviewColumnMouseUp;
        }

        private void Table_PreviewMouseMoveColumn(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point postion = e.GetPosition(table);

                AdornerManager.UpdateAdorner(postion);
                ComputTargetColumn(postion.X);

            }
            else
            {
                Table_PreviewColumnMouseUp(null,null);
            }
        }

        private void Table_PreviewColumnMouseUp(object sender, MouseButtonEventArgs e)
        {
            AdornerManager.RemoveAdorner();
            ReSet();

            table.ReleaseMouseCapture();
            
            //移动动作结束，
            table.ShowColumnLine(false, 0);

            if (targetColumnIndex != -1)
            {
                if(targetColumnIndex < selectedColumnList.Min() || targetColumnIndex > selectedColumnList.Max() + 1)
                {
                    DropColumnCompleteCallback?.Invoke(targetColumnIndex, selectedColumnList);
                }
            }
        }

        private void ComputTargetColumn(double mousePositionX)
        {
            if (selectedColumnList == null || selectedColumnList.Count == 0)
            {
                return;
            }
            
            // Uses the same midpoint scheme as rows, along X with ActualWidth and DblWidth.
            // Columns 100, 80 and 100 wide split at 50, 140 and DblWidth minus 50 (230 when
            // DblWidth is 280), giving gaps 0 to 3.
            if(mousePositionX < table.tableGrid.ColumnDefinitions[0].ActualWidth/2)
            {
                targetColumnIndex = 0;
            }
            else if(mousePositionX > table.SwTable.DblWidth - table.tableGrid.ColumnDefinitions[table.tableGrid.ColumnDefinitions.Count - 1].ActualWidth / 2)
            {
                targetColumnIndex = table.tableGrid.ColumnDefinitions.Count;
            }
            else
            {
                double tempHalfWidth = table.tableGrid.ColumnDefinitions[0].ActualWidth / 2;

                for (var i = 1; i < table.tableGrid.ColumnDefinitions.Count; i++)
                {
                    var hLastWidth = table.tableGrid.ColumnDefinitions[i - 1].ActualWidth;
                    var hCurrentWidth = table.tableGrid.ColumnDefinitions[i].ActualWidth;

                    double tempBegin = tempHalfWidth;
                    double tempEnd = tempHalfWidth + hLastWidth / 2 + hCurrentWidth / 2;

                    if (mousePositionX >= tempBegin && mousePositionX < tempEnd)
                    {
                        targetColumnIndex = i;
                        break;
                    }

                    tempHalfWidth = tempEnd;
                }
            }

            if (!isColumnValid(targetColumnIndex))
            {
                targetColumnIndex = -1;

                return;
            }

            //在目标列展示指示线，
            table.ShowColumnLine(false, targetColumnIndex - 1);
            table.ShowColumnLine(true, targetColumnIndex - 1);
        }

        private bool isColumnValid(int columnIndex)
        {
            // Mirrors isValidRow. An inner gap is refused when the column before it has fewer
            // ColumnSpan-under-2 cells than there are rows, and the column after it has fewer
            // cells than rows.
            var swTable = table.DataContext as TalmeRen.Entity.Elements.Tables.SWTable;

            if (columnIndex == 0 || columnIndex == table.tableGrid.ColumnDefinitions.Count)
            {
                return true;
            }

            //判断有没有列合并
            if (swTable.Cells.Count(cell => cell.ColumnNo == columnIndex - 1 && cell.ColumnSpan < 2)< table.tableGrid.RowDefinitions.Count && swTable.Cells.Count(cell => cell.ColumnNo == columnIndex) < table.tableGrid.RowDefinitions.Count)
            {
                return false;
            }
            
            return true;
        }

        #endregion

        private void ReSet()
        {
             // Detaches the row and column handlers alike, so one call ends either kind of drag.
             // Removing a handler that is not attached does nothing.
             table.PreviewMouseMove -= TableRow_PreviewMouseMove;

             table.PreviewMouseUp -= TableRow_PreviewMouseUp;

             table.PreviewMouseMove -= Table_PreviewMouseMoveColumn;

             table.PreviewMouseUp -= Table_PreviewColumnMouseUp;
        }
    }
}
