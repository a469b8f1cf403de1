/*
 * Holds a finished paint-brush stroke and redraws it by stamping a brush image, tinted to the
 * stroke's colour, at interpolated points along the whole stroke.
 */
using TalmeRen.Ink.Helper;
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.Ink
{
    public class PaintPenStroke : Stroke
    {
        public Guid ID { get; set; }

        public string PenFile { get; set; }

        protected ImageSource ImageSource;

        public PaintPenStroke(StylusPointCollection stylusPoints, DrawingAttributes attributes, string file, ImageSource penSource) : base(stylusPoints, attributes)
        {
            PenFile = file;

            // PenFile is assigned first because UpdateColor builds the tinted image from it and
            // from the current DrawingAttributes colour.
            UpdateColor();

            this.ID = Guid.NewGuid();
        }

        private void UpdateColor()
        {
            Uri uri = new Uri(PenFile);
            var bitmapImage = PaintImageHelper.GetBitmapImage(uri, base.DrawingAttributes.Color);
            this.ImageSource = bitmapImage;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            if (StylusPoints.Count > 0)
            {
                // Points are interpolated over the whole collection on each redraw, and each stamp
                // is drawn at the image's own size.
                var points = PaintHelper.GetFormatPoints(StylusPoints);

                for (int i = 0; i < points.Count; i++)
                {
                    drawingContext.DrawImage(this.ImageSource, new Rect(points[i].X - this.ImageSource.Width / 2, points[i].Y - this.ImageSource.Height / 2, this.ImageSource.Width, this.ImageSource.Height));
                }
            }
        }
    }
}
