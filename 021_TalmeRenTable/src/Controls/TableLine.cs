using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Enumerates;

namespace TalmeRen.Table.Controls
{
    /// <summary>
    /// 表格线：盖在表格格子上，按每个单元格（含合并单元格）的范围画边框，颜色、粗细和线型取自表格主题
    /// </summary>
    public class TableLine : FrameworkElement
    {
        private Table table;

        public TableLine()
        {
            // The lines lie over the cells, so hit testing is off to let clicks reach the cells
            // below.
            IsHitTestVisible = false;
        }

        public void SetTable(Table table)
        {
            this.table = table;
            // Border colour, thickness and style are changed on the theme itself, so the lines
            // follow its change notices.
            if (table.SwTable?.Theme != null)
            {
                table.SwTable.Theme.PropertyChanged += (s, e) => InvalidateVisual();
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var theme = table?.SwTable?.Theme;
            if (theme == null)
            {
                return;
            }
            var grid = table.tableGrid;
            var pen = new Pen(theme.TableBorderBrush ?? Brushes.Black, theme.BorderThickness);
            var dashes = GetDashes(theme.BorderStyle);
            if (dashes != null)
            {
                pen.DashStyle = new DashStyle(dashes, 0);
            }
            foreach (var cell in grid.Children.OfType<TableCell>())
            {
                int row = cell.RowIndex;
                int column = cell.ColumnIndex;
                // A span below 1 counts as 1, and the span is cut at the last grid row. Row 2 with
                // RowSpan 3 in a 4-row grid gives lastRow 3, not 4.
                int lastRow = Math.Min(row + Math.Max(cell.RowSpan, 1), grid.RowDefinitions.Count) - 1;
                int lastColumn = Math.Min(column + Math.Max(cell.ColumnSpan, 1), grid.ColumnDefinitions.Count) - 1;
                // A cell with a negative index, or one starting past the grid's last row or
                // column, is skipped.
                if (row < 0 || column < 0 || row > lastRow || column > lastColumn)
                {
                    continue;
                }
                double left = grid.ColumnDefinitions[column].Offset;
                double top = grid.RowDefinitions[row].Offset;
                double right = grid.ColumnDefinitions[lastColumn].Offset + grid.ColumnDefinitions[lastColumn].ActualWidth;
                double bottom = grid.RowDefinitions[lastRow].Offset + grid.RowDefinitions[lastRow].ActualHeight;
                // Neighbouring cells share an edge, so inner lines are drawn twice on the same
                // spot.
                drawingContext.DrawRectangle(null, pen, new Rect(new Point(left, top), new Point(right, bottom)));
            }
        }

        private static double[] GetDashes(SWDottedStyle style)
        {
            switch (style)
            {
                case SWDottedStyle.Type1:
                    // WPF dash lengths are multiples of the pen thickness, so thicker borders get
                    // longer dashes.
                    return new double[] { 4, 2 };
                case SWDottedStyle.Type2:
                    return new double[] { 6, 2 };
                case SWDottedStyle.Type3:
                    return new double[] { 6, 2, 2, 2 };
                default:
                    return null;
            }
        }
    }
}
