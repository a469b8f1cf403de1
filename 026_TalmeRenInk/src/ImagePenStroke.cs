/*
 * Redraws a finished image-pen stroke by walking from its first point through every later point.
 * Along the way it stamps the pen image at fixed steps, each turned to the direction of travel, as
 * the live renderer does. If no gap is ever wide enough for one step, a single image is drawn at
 * the average of all points instead.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 图片渲染器
    /// </summary>
    public class ImagePenStroke : TexturePenStroke
    {
        /// <summary>
        ///图片画笔ID
        /// </summary>
        /// <param name="stylusPoints"></param>
        /// <param name="attributes"></param>
        /// <param name="file"></param>
        /// <param name="penSource"></param>
        public ImagePenStroke(StylusPointCollection stylusPoints, DrawingAttributes attributes, string file, ImageSource penSource)
            : base(stylusPoints, attributes, file, penSource)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            if (StylusPoints.Count > 0)
            {
                // Stays false when no gap in the stroke exceeded one step, which selects the
                // single-stamp fallback below.
                bool isDrawn = false;
                Size enameSize = new Size(DrawingAttributes.Width, DrawingAttributes.Height);

                drawingContext.PushOpacity(1);//设置绘图上下文的不透明度

                // Each redraw starts the anchor afresh at the first point, so the stamps fall in
                // the same places every time the stroke is drawn.
                Point previousPoint = (Point)StylusPoints[0];
                for (int i = 1; i < StylusPoints.Count; i++)
                {
                    StylusPoints[i].ToPoint();

                    double dx = StylusPoints[i].X - previousPoint.X;
                    // Each pass moves the anchor one step toward point i, its unit direction
                    // scaled by Width in x and Height in y, until the squared distance left is at
                    // most Width*Height.
                    for (double dy = StylusPoints[i].Y - previousPoint.Y; dx * dx + dy * dy > enameSize.Width * enameSize.Height; dy = StylusPoints[i].Y - previousPoint.Y)
                    {
                        double length = Math.Sqrt(dx * dx + dy * dy);
                        dx = dx / length * enameSize.Width;
                        dy = dy / length * enameSize.Height;

                        length = enameSize.Width;
                        double x = previousPoint.X + dx / 2;
                        double y = previousPoint.Y + dy / 2;

                        // Turns the image about the stamp centre (x,y) to the step direction
                        // without shifting it off the path; with unequal Width and Height it also
                        // scales.
                        Transform transform = new MatrixTransform(dx / length, dy / length, -dy / length, dx / length, (dy / length) * y - (dx / length) * x + x, (-dx / length) * y - (dy / length) * x + y);
                        drawingContext.PushTransform(transform);

                        drawingContext.DrawImage(this.ImageSource, new Rect(x - enameSize.Width / 2, y - enameSize.Height / 2, enameSize.Width, enameSize.Height));

                        drawingContext.Pop();

                        isDrawn = true;
                        previousPoint = new Point(previousPoint.X + dx, previousPoint.Y + dy);

                        dx = StylusPoints[i].X - previousPoint.X;
                    }
                }

                // For example, with Width=Height=10, points (0,0) and (4,0) are only 16 apart
                // squared, under 100, so one image is centred at their mean (2,0).
                if (!isDrawn)
                {
                    double x = default(double);

                    for (int i = 0; i < StylusPoints.Count; i++)
                        x += StylusPoints[i].X;
                    x = x / StylusPoints.Count;

                    double y = default(double);

                    for (int i = 0; i < StylusPoints.Count; i++)
                        y += StylusPoints[i].Y;
                    y = y / StylusPoints.Count;

                    drawingContext.DrawImage(this.ImageSource, new Rect(x - enameSize.Width / 2, y - enameSize.Height / 2, enameSize.Width, enameSize.Height));
                }
            }
            drawingContext.Pop();
        }
    }
}
