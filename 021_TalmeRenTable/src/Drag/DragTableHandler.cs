using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Table.Adorners;
using TalmeRen.Table.Drag.Results;

namespace TalmeRen.Table.Drag
{
    /// <summary>
    /// 拖拽改变表格大小、行高和列宽：捕获鼠标，移动装饰器，松开时按装饰器的结果调整表格
    /// </summary>
    public class DragTableHandler
    {
        private Table table;

        internal TableAdornerManager AdornerManager;

        /// <summary>
        /// 拖拽表格边框结束的回调
        /// </summary>
        public Action TableBorderDragEndCallback { get; set; }

        /// <summary>
        /// 拖拽单元格边框结束：是否为行，行或列的index，实际改变值
        /// </summary>
        public event Action<bool, int, double> DragTableCellBorderEndEvent;

        public DragTableHandler(Table table)
        {
            this.table = table;
            AdornerManager = new TableAdornerManager(table);
        }

        /// <summary>
        /// 开始拖拽表格边框
        /// </summary>
        public void TableBoderDragStarted(Brush visual, Size visualSize)
        {
            AdornerManager.AddTableBoderAdorner(visual, visualSize);
            Start();
        }

        /// <summary>
        /// 开始拖拽行边框
        /// </summary>
        public void RowLineDragStarted(double minValue, double maxValue, int rowIndex, double rowPos)
        {
            AdornerManager.AddTableRowAdorner(minValue, maxValue, rowIndex, rowPos);
            Start();
        }

        /// <summary>
        /// 开始拖拽列边框
        /// </summary>
        public void ColumnsLineDragStarted(double minValue, double maxValue, int columnIndex, double columnPos)
        {
            AdornerManager.AddTableColumnAdorner(minValue, maxValue, columnIndex, columnPos);
            Start();
        }

        private void Start()
        {
            table.CaptureMouse();
            table.PreviewMouseMove += Table_PreviewMouseMove;
            table.PreviewMouseUp += Table_PreviewMouseUp;
        }

        private void Table_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                AdornerManager.UpdateAdorner(e.GetPosition(table));
            }
            else
            {
                Table_PreviewMouseUp(null, null);
            }
        }

        private void Table_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The result lives on the adorner, so it is read before the adorner is removed.
            DragResult result = AdornerManager.GetDragResult();
            AdornerManager.RemoveAdorner();
            table.PreviewMouseMove -= Table_PreviewMouseMove;
            table.PreviewMouseUp -= Table_PreviewMouseUp;
            table.ReleaseMouseCapture();

            if (result is TableSizeResult sizeResult)
            {
                table.SizeManager.TableSizeChange(sizeResult.Size);
                TableBorderDragEndCallback?.Invoke();
                table.OnDragTableBorderCompleted();
            }
            else if (result is RowLineResult rowResult)
            {
                double change = table.SizeManager.RowReSized(rowResult.RowIndex, rowResult.Offset);
                TableBorderDragEndCallback?.Invoke();
                table.OnDragTableBorderCompleted();
                DragTableCellBorderEndEvent?.Invoke(true, rowResult.RowIndex, change);
            }
            else if (result is ColumnLineResult columnResult)
            {
                double change = table.SizeManager.ColumnReSized(columnResult.ColumnIndex, columnResult.Offset);
                TableBorderDragEndCallback?.Invoke();
                table.OnDragTableBorderCompleted();
                DragTableCellBorderEndEvent?.Invoke(false, columnResult.ColumnIndex, change);
            }
        }
    }
}
