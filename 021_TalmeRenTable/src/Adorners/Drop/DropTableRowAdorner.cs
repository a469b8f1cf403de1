/*
 * Draws the insert-row guide: a 300 by 50 box whose top-left corner follows the mouse, with a
 * circled count of the rows being inserted at its top-right corner.
 */
using TalmeRen.Entity.Elements.Tables;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners.Drop
{
    /// <summary>
    /// 新增行装饰
    /// </summary>
    public class DropTableRowAdorner : DropTableAdorner
    {
        public DropTableRowAdorner(Table element, List<int> rowList) : base(element)
        {
            adornedElement = element;
            rowCount = rowList.Count;
            BorderBrush = new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF4884c7"));
            Background = new SolidColorBrush(
                       (Color)ColorConverter.ConvertFromString("#CC008BFF"));

            // As in the column guide, DataContext must be an SWTable; the pen is two units thicker
            // than the theme border.
            borderThickness = (adornedElement.DataContext as SWTable).Theme.BorderThickness + 2;
        }

        private int rowCount;
        private Typeface typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Unlike the column guide, the box starts at the mouse point instead of being centred
            // on it, and its size is fixed.
            Rect rect = new Rect(MousePosition, new Point(MousePosition.X + 300, MousePosition.Y + 50));

            drawingContext.DrawRectangle(Background, new Pen(BorderBrush, borderThickness), rect);

            FormattedText number = new FormattedText(rowCount.ToString(),
                new System.Globalization.CultureInfo("zh-cn"), FlowDirection.LeftToRight, typeface, 24, Brushes.White);

            // The badge is centred at (X+300, Y), the box's top-right corner, and the count text
            // starts 7.5 left of and 16.5 above that centre.
            drawingContext.DrawEllipse(Background, new Pen(), new Point(MousePosition.X + 300, MousePosition.Y),15,15);
            drawingContext.DrawText(number, new Point(MousePosition.X + 292.5, MousePosition.Y-16.5));
        }
    }
}
