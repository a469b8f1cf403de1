/*
 * Draws green guide marks above and to the right of the adorned element. Both marks are as long as
 * the larger of its desired width and height, so the two sides can be shown with the same length.
 * Each mark is a line with a short tick at each end, set off from the element by the border
 * half-width plus one unit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes.Adorner
{
    public class EqualLengthAdorner : System.Windows.Documents.Adorner
    {
        /// <summary>
        /// 图元边线的粗细
        /// </summary>
        private double borderThickness;
        /// <summary>
        /// 额外的间距
        /// </summary>
        private const double ADDITIONAL_SPACE = 1;
        /// <summary>
        /// 框的高度
        /// </summary>
        private const double ADORNER_HEIGHT = 10;
        //指示线的画笔
        private SolidColorBrush penBrush = Brushes.Green;
        public EqualLengthAdorner(UIElement adornedElement, double borderThickness)
            : base(adornedElement)
        {
            this.borderThickness = borderThickness;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Both marks use this single length. A desired size of 80x50 gives 80 for the top mark
            // and also for the right mark.
            var maxWidth = Math.Max(this.AdornedElement.DesiredSize.Width, this.AdornedElement.DesiredSize.Height);
            // With borderThickness 2, the ticks run from 2 (leftTopLineY) to 12 (leftBottomLineY)
            // away from the element, and the main line sits at 7 (horizonLineY).
            var leftBottomLineY = ADDITIONAL_SPACE + (borderThickness / 2.0) + ADORNER_HEIGHT;
            var leftTopLineY = ADDITIONAL_SPACE + (borderThickness / 2.0);

            var horizonLineY = ADDITIONAL_SPACE + (borderThickness / 2.0) + (ADORNER_HEIGHT / 2.0);

            // Negative Y places the top mark above the element's top edge. The ticks stand at x=0
            // and x=maxWidth.
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(0, -leftBottomLineY), new Point(0, -leftTopLineY));
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(0, -horizonLineY), new Point(maxWidth, -horizonLineY));
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(maxWidth, -leftBottomLineY), new Point(maxWidth, -leftTopLineY));

            // The right mark reuses the same offsets along X, starting from maxWidth rather than
            // the element's actual width, and runs from y=0 down to y=maxWidth.
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(maxWidth + leftTopLineY, 0), new Point(maxWidth + leftBottomLineY, 0));
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(maxWidth + horizonLineY, 0), new Point(maxWidth + horizonLineY, maxWidth));
            drawingContext.DrawLine(new Pen(this.penBrush, 1), new Point(maxWidth + leftTopLineY, maxWidth), new Point(maxWidth + leftBottomLineY, maxWidth));
        }
    }
}
