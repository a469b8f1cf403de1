/*
 * Draws a horizontal line across the table width at the clamped mouse Y while a row boundary is
 * dragged. It keeps RowLineResult.Offset equal to the distance from the start position. Clamping
 * and the offset update both happen inside OnRender, so the result reflects only positions that
 * have been rendered.
 */
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Table.Drag.Results;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// Row拖动指示线
    /// </summary>
    public class RowLineAdorner : TableAdorner
    {
        private RowLineResult lineResult => Result as RowLineResult;
        double minValue;
        double maxValue;

        public RowLineAdorner(Table adornedElement, double minValue, double maxValue, int rowIndex, double rowPos) : base(adornedElement)
        {
            Result = new RowLineResult() { RowIndex = rowIndex, OriginalPoc = rowPos };
            this.adornedElement = adornedElement;
            this.minValue = minValue;
            this.maxValue = maxValue;
            strokeColor = Application.Current.FindResource("C1_Brush") as SolidColorBrush;
            var theme = this.adornedElement.DataContext as SWTable;
            borderThickness = theme.Theme.BorderThickness + 2;
            MousePos = new Point(0, rowPos);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Example: with minValue 40 and maxValue 300, a mouse Y of 10 draws at 40 and one of
            // 350 draws at 300.
            if (MousePos.Y < minValue)
            {
                MousePos = new Point(MousePos.X, minValue);
            }
            if (MousePos.Y > maxValue)
            {
                MousePos = new Point(MousePos.X, maxValue);
            }
            Point pt1 = new Point(0, MousePos.Y);
            Point pt2 = new Point(adornedElement.ActualWidth, MousePos.Y);
            drawingContext.DrawLine(new Pen(strokeColor, borderThickness), pt1, pt2);
            lineResult.Offset = MousePos.Y - lineResult.OriginalPoc;
        }
    }
}
