/*
 * A Stroke that fills its widened path with a tiled bitmap at the bitmap's native size. DrawCore
 * builds a polyline through the stylus points and widens it with round caps to the drawing width.
 * It then clips to that outline and paints the bounds with a brush whose tile grid is shifted by
 * OffsetX and OffsetY; UpdateOffset can change the shift between draws.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Input;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 贴图笔绘图
    /// </summary>
    public class TexturePenStroke : Stroke
    {
        /// <summary>
        /// 贴图笔路径
        /// </summary>
        public string PenFile { get; set; }

        /// <summary>
        /// 贴图笔资源
        /// </summary>
        protected ImageSource ImageSource;

        /// <summary>
        /// 贴图笔平移量
        /// </summary>
        private double OffsetX { get; set; }
        private double OffsetY { get; set; }

        public TexturePenStroke(StylusPointCollection stylusPoints, DrawingAttributes attributes, string file, ImageSource penSource)
            : base(stylusPoints, attributes)
        {
            PenFile = file;
            ImageSource = penSource;
        }

        public TexturePenStroke(StylusPointCollection stylusPoints, DrawingAttributes attributes, string file, ImageSource penSource,
            double offsetX, double offsetY)
            : base(stylusPoints, attributes)
        {
            PenFile = file;
            ImageSource = penSource;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>
        /// Moves the origin of the tile grid for the next draw; for example, (5, 0) shifts the
        /// texture 5 units to the right.
        /// </summary>
        public void UpdateOffset(double offsetX, double offsetY)
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            StreamGeometry data = new StreamGeometry();

            using (var cids = data.Open())
            {
                // The figure is neither filled nor closed. The loop draws a line to every point,
                // including the first, which adds a zero-length segment. At least one stylus point
                // is needed for the index.
                cids.BeginFigure(StylusPoints[0].ToPoint(), false, false);

                foreach (StylusPoint stylusPoint in StylusPoints)
                {
                    cids.LineTo(stylusPoint.ToPoint(), true, true);
                }

                cids.Close();
            }

            DrawingBrush brush = new DrawingBrush(
                                new ImageDrawing()
                                {
                                    Rect = new Rect(0, 0, ImageSource.Width, ImageSource.Height),
                                    ImageSource = ImageSource
                                });

            //设置画刷填充模式.
            brush.TileMode = TileMode.Tile;

            //设置笔尖, 画刷贴图的大小. (此处取原始大小)
            brush.Viewport = new Rect(OffsetX, OffsetY, ImageSource.Width, ImageSource.Height);
            brush.ViewportUnits = BrushMappingMode.Absolute;
            
            // The width comes from the stroke's own DrawingAttributes, not from the
            // drawingAttributes argument, and round caps make both ends semicircular.
            PathGeometry widePath = data.GetWidenedPathGeometry(new Pen(null, this.DrawingAttributes.Width)
            {
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round
            });

            Pen drawPen = new Pen(brush, DrawingAttributes.Width);

            drawingContext.PushClip(widePath);
            
            // Painting the whole bounds under the clip leaves the texture visible only inside the
            // widened path; Pop then removes the clip.
            drawingContext.DrawRectangle(brush, drawPen, data.Bounds);


            drawingContext.Pop();
        }
    }
}
