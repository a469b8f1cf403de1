/*
 * Leaf that draws a vector image, looked up by using its text as a key in the application
 * resources. MeasureOverride reports a fixed size: 45×60 for one specific key and 50×60 for all
 * others. OnRender recolours a copy of the image with the foreground brush and draws it in a 90×90
 * rectangle at (-20,-15), larger than and offset from the measured box. Any exception during
 * lookup or drawing is caught, and nothing further is drawn.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SvgSymbol : BaseSymbol
    {
        private readonly string _text;

        public SvgSymbol(string text)
        {
            _text = text;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (_text.Contains("drawingImage_icon_xlzm"))
            {
                double width = 45;
                double height = 60;
                Width = width;
                Height = height;
                AlignY = Height / 2;
            }
            else
            {
                double width = 50;
                double height = 60;
                Width = width;
                Height = height;
                AlignY = Height / 2;
            }
            

            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            string str = _text;
            try
            {
                // FindResource throws when the key is missing; the catch below absorbs that.
                object result = System.Windows.Application.Current.FindResource(str);
                if (result != null)
                {
                    var drawingImage = result as DrawingImage;
                    // The clone is a modifiable copy, so recolouring does not change the shared
                    // resource. Freezing happens only after all brushes are set, because a frozen
                    // image cannot be changed.
                    DrawingImage image2 = drawingImage.Clone();
                    // Expects the Drawing to be a DrawingGroup whose children are
                    // GeometryDrawings; any other shape yields a null from the cast, and the
                    // resulting exception goes to the catch.
                    foreach (var item in (image2.Drawing as DrawingGroup).Children)
                    {
                        (item as GeometryDrawing).Brush = Context.Foreground;
                    }
                    image2.Freeze();
                    Rect rect = new Rect();
                    rect.Width = 90;
                    rect.Height = 90;
                    rect.X = -20;
                    rect.Y = -15;
                    drawingContext.DrawImage(image2, rect);
                }
            }
            catch (Exception) { }

        }
        public override string ToString()
        {
            return _text;
        }
    }
}
