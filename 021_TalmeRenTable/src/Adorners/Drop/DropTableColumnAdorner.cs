/*
 * Draws the insert-column guide: a 70-wide box hanging below the mouse, with a circled count of
 * the columns being inserted at its top-right corner.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Tables;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners.Drop
{
    /// <summary>
    /// 插入列装饰
    /// </summary>
    public class DropTableColumnAdorner : DropTableAdorner
    {
        public DropTableColumnAdorner(Table element, List<int> columnList, double maxHeight) : base(element)
        {
            adornedElement = element;
            columnCount = columnList.Count;
            BorderBrush = new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF4884c7"));
            Background = new SolidColorBrush(
                       (Color)ColorConverter.ConvertFromString("#CC008BFF"));

            // DataContext must be an SWTable, or the cast yields null and reading Theme throws;
            // the pen is two units thicker than the theme border.
            borderThickness = (adornedElement.DataContext as SWTable).Theme.BorderThickness + 2;
            // Height is capped at 210, e.g. a table 300 high gives a guide 210 high.
            adornerHeight = maxHeight > 210 ? 210 : maxHeight;
        }

        private int columnCount;
        private double adornerHeight;
        private Typeface typeface = new Typeface(new FontFamily("微软雅黑"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The box spans X-35 to X+35 and runs adornerHeight down from the mouse Y, so the
            // pointer sits at its top centre.
            Rect rect = new Rect(new Point(MousePosition.X - 35, MousePosition.Y), new Point(MousePosition.X + 35, MousePosition.Y + adornerHeight));

            drawingContext.DrawRectangle(Background, new Pen(BorderBrush, borderThickness), rect);

            FormattedText number = new FormattedText(columnCount.ToString(),
                new System.Globalization.CultureInfo("zh-cn"),FlowDirection.LeftToRight,typeface,24,Brushes.White);

            // The radius-15 badge is centred on the box's top-right corner, and the text origin is
            // 7.5 left of and 16.5 above that centre.
            drawingContext.DrawEllipse(Background, new Pen(), new Point(MousePosition.X+35, MousePosition.Y), 15,15);
            drawingContext.DrawText(number, new Point(MousePosition.X + 27.5, MousePosition.Y-16.5));
        }
    }
}
