/*
 * Draws a vertical guide line down the full table height while a column boundary is dragged. The
 * owning manager sets MousePos, and each render clamps the line between the bounds given at
 * construction. It then records in a ColumnLineResult how far the line has moved from the column
 * position where the drag began.
 */
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Table.Drag.Results;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// Column拖动指示线
    /// </summary>
    public class ColumnLineAdorner : TableAdorner
    {
        private ColumnLineResult lineResult => Result as ColumnLineResult;
        double minValue;
        double maxValue;

        public ColumnLineAdorner(Table adornedElement, double minValue, double maxValue, int columnIndex, double columnPos) : base(adornedElement)
        {
            Result = new ColumnLineResult() { ColumnIndex = columnIndex, OriginalPoc = columnPos };
            this.adornedElement = adornedElement;
            this.minValue = minValue;
            this.maxValue = maxValue;
            strokeColor = Application.Current.FindResource("C1_Brush") as SolidColorBrush;
            var theme = this.adornedElement.DataContext as SWTable;
            borderThickness = theme.Theme.BorderThickness + 2;
            MousePos = new Point(columnPos, 0);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (MousePos.X < minValue)
            {
                MousePos = new Point(minValue, MousePos.Y);
            }
            if (MousePos.X > maxValue)
            {
                MousePos = new Point(maxValue, MousePos.Y);
            }
            Point pt1 = new Point(MousePos.X, 0);
            Point pt2 = new Point(MousePos.X, adornedElement.ActualHeight);
            drawingContext.DrawLine(new Pen(strokeColor, borderThickness), pt1, pt2);
            // Offset is signed and follows the clamped position. Example: with OriginalPoc 120, a
            // mouse X clamped to 150 gives 30, and 90 gives -30.
            lineResult.Offset = MousePos.X - lineResult.OriginalPoc;
        }
    }
}
