/*
 * Draws a stroke live by stamping the pen image again and again along the stylus path, each stamp
 * turned to the direction of travel. OnStylusDown clears the anchor flag for a new stroke. OnDraw
 * then either seeds the anchor from a first single point or walks from the anchor toward each
 * incoming point in fixed steps. The anchor is a field, so a gap left over at the end of one
 * packet is covered by the next packet.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 图片渲染器
    /// </summary>
    public class ImagePenRenderer : TexturePenRenderer
    {
        /// <summary>
        ///图片画笔ID
        /// </summary>
        /// <param name="file"></param>
        /// <param name="penSource"></param>
        public ImagePenRenderer(string file, ImageSource penSource)
            : base(file, penSource)
        {
        }

        /// <summary>
        /// Where the next stamp starts; it moves forward one step per stamp, not to each raw point.
        /// </summary>
        private Point previousPoint;

        /// <summary>
        /// Whether previousPoint already belongs to the current stroke.
        /// </summary>
        private bool anchorSeeded;

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            // A down from another device while this renderer draws keeps the current anchor.
            if (DeviceID == null || rawStylusInput.StylusDeviceId == DeviceID) anchorSeeded = false;
            base.OnStylusDown(rawStylusInput);
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            // The first single point of a stroke only seeds the anchor for the next packets and draws nothing.
            if (stylusPoints.Count == 1 && !anchorSeeded)
            {
                previousPoint = (Point)stylusPoints[0];
                anchorSeeded = true;
                return;
            }
            if (stylusPoints.Count > 0)
            {
                // Once a packet is drawn, a later single-point packet is drawn from the anchor
                // rather than re-seeding it.
                anchorSeeded = true;
                drawingContext.PushOpacity(1);//设置绘图上下文的不透明度
                Size enameSize = new Size(DrawingAttributes.Width, DrawingAttributes.Height);

                for (int i = 0; i < stylusPoints.Count; i++)
                {
                    double dx = stylusPoints[i].X - previousPoint.X;
                    // Stamps while the squared gap exceeds Width*Height. For example, with
                    // Width=Height=10, anchor (0,0) and point (25,0), stamps are centred at (5,0)
                    // and (15,0), and the anchor stops at (20,0) with 5 units left for later.
                    for (double dy = stylusPoints[i].Y - previousPoint.Y; dx * dx + dy * dy > enameSize.Width * enameSize.Height; dy = stylusPoints[i].Y - previousPoint.Y)
                    {
                        double length = Math.Sqrt(dx * dx + dy * dy);
                        dx = dx / length * enameSize.Width;
                        dy = dy / length * enameSize.Height;

                        length = enameSize.Width;
                        double x = previousPoint.X + dx / 2;
                        double y = previousPoint.Y + dy / 2;

                        // Rotates and scales about the stamp centre (x,y) using dx/Width and
                        // dy/Width; when Width equals Height this is a pure rotation to the step
                        // direction, and the centre stays in place.
                        Transform transform = new MatrixTransform(dx / length, dy / length, -dy / length, dx / length, (dy / length) * y - (dx / length) * x + x, (-dx / length) * y - (dy / length) * x + y);
                        drawingContext.PushTransform(transform);

                        drawingContext.DrawImage(this.ImageSource, new Rect(x - enameSize.Width / 2, y - enameSize.Height / 2, enameSize.Width, enameSize.Height));

                        drawingContext.Pop();

                        previousPoint = new Point(previousPoint.X + dx, previousPoint.Y + dy);

                        dx = stylusPoints[i].X - previousPoint.X;
                    }
                }
                drawingContext.Pop();
            }
        }
    }
}
