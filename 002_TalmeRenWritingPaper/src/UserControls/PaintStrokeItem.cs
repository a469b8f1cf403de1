/*
 * Wraps a PaintStrokeElement as a displayable stroke item. The constructor stores the element,
 * copies its ID and sets up bindings. UpdateStrokeVisual rebuilds the visual's strokes from the
 * element's points, attributes and pen image.
 */
using TalmeRen.Ink;
using TalmeRen.WritingPaper.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// 线条元素
    /// </summary>
    public class PaintStrokeItem: StrokeItem
    {
        public Guid ID { get; set; }

        public PaintStrokeItem(PaintStrokeElement strokeElement)
        {
            base.Element = strokeElement;
            ID = Element.ID;
            //需要动态绑定的属性 例如：坐标、旋转、缩放、画刷
            SetBinding();
        }

        public override void UpdateStrokeVisual()
        {
            //绘制visual （这里采用自定义）
            visual.Width = Element.Width;
            visual.Height = Element.Height;
            var element = Element as PaintStrokeElement;
            InnerStroke = new PaintPenStroke(element.StylusPoints, element.DrawingAttributes, element.PenFile, element.PenImageSource);
            // A fresh collection holding only the new stroke, so each update replaces the earlier
            // stroke instead of adding one beside it.
            this.visual.Strokes = new StrokeCollection();
            this.visual.Strokes.Add(InnerStroke);

            UpdateVisual();
        }
    }
}
